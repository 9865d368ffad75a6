using System;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 判断单据体单据是否允许下推的参数
    /// </summary>
    [Serializable]
    public class IsPushArgs
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="info">源单元数据信息</param>
        /// <param name="entityKey">单据体标识</param>
        /// <param name="activeRow">源单行对象</param>
        public IsPushArgs(BusinessInfo info, String entityKey, Orm.DataEntity.DynamicObject activeRow)
        {
            // Stores the source metadata, entry key and row as given; nothing is validated here.
            this.BusinessInfo = info;
            this.EntityKey = entityKey;
            // ActiveRow is the one source row that is tested to see whether it may be pushed.
            this.ActiveRow = activeRow;
        }

        /// <summary>
        /// 源单
        /// </summary>
        public BusinessInfo BusinessInfo { get; set; }

        /// <summary>
        /// 源单单据体
        /// </summary>
        public String EntityKey { get; set; }


        /// <summary>
        /// 源单行对象
        /// </summary>
        public Orm.DataEntity.DynamicObject ActiveRow { get; set; }
    }
}
