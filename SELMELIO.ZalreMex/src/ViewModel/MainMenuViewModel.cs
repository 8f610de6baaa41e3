/*
 * Builds two fixed menu lists, a "my" list and a centre list, for the main display panel. The
 * constructor creates both collections empty, and InitData then appends six MenuItemModel entries
 * to each. Every entry gets a normal image, a pressed image, a MainMenuEnums value and the number
 * 20. InitData only adds and never clears, so a second call would list each entry twice.
 */
using System.Collections.ObjectModel;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.ZalreMex.Paramter;

using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 中间主显示面板菜单项
    /// </summary>
    public class MainMenuViewModel : BaseModel
    {
        /// <summary>
        /// 中间主菜单数据源
        /// </summary>
        private ObservableCollection<MenuItemModel> mMyMenuLst;
        /// <summary>
        /// Holds the MySound, MyPicture, MyVideo, ExpDocument, ExpOther and MyFavourite entries, in
        /// that order, after InitData.
        /// </summary>
        public ObservableCollection<MenuItemModel> MyMenuLst
        {
            get
            {
                return mMyMenuLst;
            }
            set
            {
                // Unlike the MainWindowViewModel properties, this setter does not call
                // OnPropertyChanged. Additions to the existing collection reach bindings through
                // ObservableCollection's own events, but a replaced collection raises no property
                // change here.
                mMyMenuLst = value;
            }
        }

        /// <summary>
        /// 中间主显示菜单数据源
        /// </summary>
        private ObservableCollection<MenuItemModel> mCentreMenuLst;
        public ObservableCollection<MenuItemModel> CentreMenuLst
        {
            get
            {
                return mCentreMenuLst;
            }
            set
            {
                mCentreMenuLst = value;
            }
        }

        public MainMenuViewModel()
        {
            // Both collections must exist before InitData runs, because it calls Add on them with
            // no null check.
            mMyMenuLst = new ObservableCollection<MenuItemModel>();
            mCentreMenuLst = new ObservableCollection<MenuItemModel>();
        }

        /// <summary>
        /// 初始化菜单栏数据
        /// </summary>
        public void InitData()
        {
            // The order of the Add calls is the order a bound list shows the items. Each item is
            // passed the same trailing value of 20.
            MyMenuLst.Add(new MenuItemModel(CommonParamter.SPAEKER_IMAGE,
                                            CommonParamter.SPAEKER_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuMySound,
                                            20));
            MyMenuLst.Add(new MenuItemModel(CommonParamter.PICTURE_IMAGE,
                                            CommonParamter.PICTURE_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuMyPicture,
                                            20));
            
            MyMenuLst.Add(new MenuItemModel(CommonParamter.VIDEO_IMAGE,
                                            CommonParamter.VIDEO_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuMyVideo,
                                            20));

            // From here on, the entries use the Exp enum values instead of the My values, with the
            // same constructor pattern.
            MyMenuLst.Add(new MenuItemModel(CommonParamter.DOCUMENT_IMAGE,
                                            CommonParamter.DOCUMENT_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuExpDocument,
                                            20));
            MyMenuLst.Add(new MenuItemModel(CommonParamter.OTHER_IMAGE,
                                            CommonParamter.OTHER_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuExpOther,
                                            20));
            
            MyMenuLst.Add(new MenuItemModel(CommonParamter.FAVOURITE_IMAGE,
                                            CommonParamter.FAVOURITE_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuMyFavourite,
                                            20));


            //--- 中心显示菜单
            CentreMenuLst.Add(new MenuItemModel(CommonParamter.SPAEKER_IMAGE,
                                            CommonParamter.SPAEKER_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuSound,
                                            20));
            // The first three centre items reuse the image pairs of the first three "my" items but
            // carry different enum values. The images alone therefore do not tell the two lists'
            // items apart.
            CentreMenuLst.Add(new MenuItemModel(CommonParamter.PICTURE_IMAGE,
                                            CommonParamter.PICTURE_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuPicture,
                                            20));
            CentreMenuLst.Add(new MenuItemModel(CommonParamter.VIDEO_IMAGE,
                                            CommonParamter.VIDEO_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuVideo,
                                            20));
            // The MEDIA image pair is tied to MainMenuRecord, so the image name and the enum name
            // differ for this entry.
            CentreMenuLst.Add(new MenuItemModel(CommonParamter.MEDIA_IMAGE,
                                            CommonParamter.MEDIA_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuRecord,
                                            20));
            CentreMenuLst.Add(new MenuItemModel(CommonParamter.INTERLOCUTION_IMAGE,
                                            CommonParamter.INTERLOCUTION_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuMultipleAnswer,
                                            20));

            // This is the sixth and last centre item, so after InitData both lists hold six
            // entries each.
            CentreMenuLst.Add(new MenuItemModel(CommonParamter.GAME_IMAGE,
                                            CommonParamter.GAME_IMAGE_PRESS,
                                            MainMenuEnums.MainMenuGame,
                                            20));
        }
    }
}
