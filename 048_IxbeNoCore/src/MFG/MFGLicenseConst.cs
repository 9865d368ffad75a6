/*
 * String constants for production management license checks, grouped into nested classes for
 * subsystems, application groups and feature flags. In each class, every value is a short code
 * string.
 */
namespace IxbeNo.Core.MFG
{
    /// <summary>
    /// 生产管理License常量定义
    /// </summary>
    public static class MFGLicenseConst
    {
        /// <summary>
        /// 子系统
        /// </summary>
        public static class Const_SubSystem
        {
            /// <summary>
            /// For these subsystem codes, each value equals its constant's name.
            /// </summary>
            public const string SFC = "SFC";
            public const string SFS = "SFS";
            public const string OEE = "OEE";
        }

        /// <summary>
        /// 应用组
        /// </summary>
        public static class Const_AppGroup
        {
            public const string SFSFactory = "SFSFactory";
            /// <summary>
            /// This value differs from its name: SFSDevice holds SFS_Device, with an underscore.
            /// </summary>
            public const string SFSDevice = "SFS_Device";
            public const string WisdomWorkshop = "WisdomWorkshop";
            public const string DeviceCloud = "DeviceCloud";
            public const string MistSide = "MistSide";
            public const string MobileReport = "MobileReport";
            public const string EKanban = "EKanban";
        }

        /// <summary>
        /// 配置标识
        /// </summary>
        public static class Const_Feature
        {
            public const string PDB = "PDB";
            public const string ECN = "ECN";
            /// <summary>
            /// The same string is also defined as the SFS subsystem code, so the two constants
            /// compare equal.
            /// </summary>
            public const string SFS = "SFS";
            public const string QM = "QM";
            public const string QT = "QT";
            public const string WorkshopMobileQC = "WorkshopMobileQC";
            public const string InteractiveKanban = "InteractiveKanban";
            public const string OnLightCall = "OnLightCall";
        }
    }
}
