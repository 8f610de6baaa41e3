namespace SELMELIO.Enums
{
    /// <summary>
    /// The product line a build is for (SdkConstants.PROJECT_BRANCH_TYPE). JUXIAPING is 1: the
    /// reader compares the branch's number with 1 as well as with its name.
    /// </summary>
    public enum ProjectBranchEnum
    {
        Publish_Branch = 0,
        JUXIAPING = 1,
        BZKJSH,
        BeiJiao,
        BeiJiao_Single,
        BriveNex,
        CADALX,
        CG,
        F2,
        GuangXi,
        Guangxi,
        Informatics,
        LantevanEn,
        LantevanEnglish,
        LantevanGuangXi,
        LantevanInformationTechnology,
        LantevanWuHan,
        LantevanWuhan,
        LocalClass,
        NetBook,
        OnlinePublish,
        RJGSWW,
        SdkUser,
        Student,
        WeiJia,
        Weijia,
        YJY_GX_PHYSICS,
        兀典平台,
        中央,
        人教发十二册资源版,
        人教数字教材校园版,
        信息技术教学系统,
        外研,
        字典词典,
        广西,
        武汉,
        英语,

        // The branches the reader (048) also tells apart.
        HeBei,
        HuBei,
        LANTEVAN,
        LLT,
        PebCampus,
        PebClass,
        PebEnglish,
        ShaanXi
    }
}
