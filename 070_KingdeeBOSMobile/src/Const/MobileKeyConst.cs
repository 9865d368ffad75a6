namespace Kingdee.BOS.Mobile.Const
{
    public class MobileKeyConst
    {
        /// <summary>
        /// 文件夹
        /// </summary>
        public const string FILEFOLDER = "filefolder";

        /// <summary>
        /// Control keys share the "Mob$" prefix.
        /// </summary>
        public const string ADVANCEDFILTERPANEL = "Mob$AdvancedFilterPanel";

        public const string GROUPCATALOGCRUMBNAV = "Mob$GroupCatalogCrumbNav";

        public const string COLUMNMENU = "Mob$ColumnMenu";
    }

    /// <summary>
    ///照片,获取方式
    /// </summary>
    public class PicProvider
    {
        /// <summary>
        /// 直接拍摄
        /// </summary>
        public const string TAKE_PHOTO = "take";
        /// <summary>
        /// 直接拉取
        /// </summary>
        public const string PICK_PHOTO = "pick";
        /// <summary>
        /// 二者都有
        /// </summary>
        public const string BOTH_PROVIDER = "both";
    }

    /// <summary>
    ///位置,获取方式
    /// </summary>
    public class LocationProvider
    {
        /// <summary>
        /// GPS定位
        /// </summary>
        public const string GPS_PROVIDER = "gps";
        /// <summary>
        /// 网题定位
        /// </summary>
        public const string NETWORK_PROVIDER = "network";
        /// <summary>
        /// LBS定位
        /// </summary>
        public const string LBS_PROVIDER = "lbs";
    }

}
