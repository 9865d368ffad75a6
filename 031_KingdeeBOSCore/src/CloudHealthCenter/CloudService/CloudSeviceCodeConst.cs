/*
 * Holds the code string that identifies the data clearing cloud service.
 */
namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    public class CloudSeviceCodeConst
    {
        /// <summary>
        /// 数据清理
        /// </summary>
        public const string ClearService = "ClearService";
    }
}
