/*
 * Defines the four string keys that identify each kind of collected information.
 */
namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 信息收集key常量字典
    /// </summary>
    public class InfoCollectorKeyConst
    {
        public const string BaseDataInfo = "BaseDataInfo";

        public const string IDEBehavior = "IDEBehavior";

        public const string LicInfo = "LicInfo";

        public const string TimeCost = "TimeCost";
    }
}
