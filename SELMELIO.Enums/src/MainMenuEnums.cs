namespace SELMELIO.Enums
{
    /// <summary>
    /// 主菜单项: the point-read client's menu pages. A page that is not shown by the client itself
    /// opens web/index.php?s={value} in its browser, so the values number the web pages.
    /// </summary>
    public enum MainMenuEnums
    {
        none = 0,
        Recite = 1,
        Subscribe = 2,
        MyCentral = 3,
        MyResources = 4,
        MyTextBooks = 5,
        ShareResource = 6,
        MyBnuSelf = 7,
        NewInfo = 8,
        PersonalInfo = 9,
        SupiorLogin = 10,
        MyTextBookResources = 11,
        NewTextBook = 12,
        MyRecite = 13,
        MyTextBook = 14,
        WindowAndDoor = 15,
        BeautifulRecite = 16,
        SchoolRegion = 17,
        Schoolction = 18,
        PreSchool = 19,
        Literacy = 20,
        Knowledge = 21,
        FieldArea = 22,
        Attendance = 23,
        ContainerTree = 24,
        SubscibeTextBook = 25,
        SubscibeCourse = 26,
        SubscibeSouce = 27,
        PhoneValidSet = 28,
        AccountPasswordSet = 29,
        Lock = 30,
        MainMenuVideo = 31,
        MainMenuSound = 32,
        MainMenuPicture = 33,
        MainMenuRecord = 34,
        MainMenuGame = 35,
        MainMenuMultipleAnswer = 36,
        MainMenuExpDocument = 37,
        MainMenuExpOther = 38,
        MainMenuMyVideo = 39,
        MainMenuMySound = 40,
        MainMenuMyPicture = 41,
        MainMenuMyFavourite = 42,

        /// <summary>
        /// The textbooks page, which the reader hands back when it closes (NavigateToMenue).
        /// </summary>
        MenuTextbook = MyTextBooks
    }
}
