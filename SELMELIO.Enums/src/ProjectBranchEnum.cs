namespace SELMELIO.Enums
{
    /// <summary>
    /// The product line a build is for (SdkConstants.PROJECT_BRANCH_TYPE). JUXIAPING is 1: the
    /// reader compares the branch's number with 1 as well as with its name. The courseware module
    /// (lantevan.Brivenex) names some branches in several spellings; each spelling is the same branch.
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
        LocalClass,
        NetBook,
        OnlinePublish,
        RJGSWW,
        SdkUser,
        Student,
        WeiJia,
        YJY_GX_PHYSICS,
        兀典平台,
        中央,
        人教发十二册资源版,
        人教数字教材校园版,
        外研,
        字典词典,
        信息技术教学系统,
        武汉,
        英语,

        // The branches the reader (lantevan.sdk.reader) also tells apart.
        HeBei,
        HuBei,
        LANTEVAN,
        LLT,
        PebCampus,
        PebClass,
        PebEnglish,
        ShaanXi,

        // The same branches under the other names the courseware module (lantevan.Brivenex) uses.
        Guangxi = GuangXi,
        LantevanGuangXi = GuangXi,
        广西 = GuangXi,
        Weijia = WeiJia,
        LantevanWuHan = 武汉,
        LantevanWuhan = 武汉,
        LantevanEn = 英语,
        LantevanEnglish = 英语,
        Informatics = 信息技术教学系统,
        LantevanInformationTechnology = 信息技术教学系统
    }
}
