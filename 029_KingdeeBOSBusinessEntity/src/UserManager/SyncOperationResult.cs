/*
 * Result of a batch operation: an error code, two description strings and a data object whose only
 * field is a key string.
 */
namespace Kingdee.BOS.BusinessEntity.UserManager
{
    //批量设置禁注册返回实体
    public class SyncOperationResult
    {
        public int errcode { get; set; }

        public string description { get; set; }

        public string description_cn { get; set; }

        public SyncRegUserDataInfo data { get; set; }
    }

    public class SyncRegUserDataInfo
    {
        public string key { get; set; }
    }
}
