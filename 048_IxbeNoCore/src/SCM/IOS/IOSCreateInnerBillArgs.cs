using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 创建下游单据参数对象
    /// </summary>
    public class IOSCreateInnerBillArgs
    {
        /// <summary>
        /// 源单标识
        /// </summary>
        public string SourceFormId;

        /// <summary>
        /// 下游单据标识
        /// </summary>
        public string InnerFormId;

        /// <summary>
        /// 下游单据类型
        /// </summary>
        public BusinessInfo InnerInfo;

        /// <summary>
        /// 下游单据数据包
        /// </summary>
        public DynamicObject[] InnerBillData;

        /// <summary>
        /// 下游单据批量保存笔数
        /// </summary>
        public int CreateInnerBillBach;
    }
}
