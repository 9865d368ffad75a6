using System;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.FIN.Core.PlugIn.Arg;
using Kingdee.BOS;

namespace IxbeNo.FIN.Core.PlugIn
{
    /// <summary>
    /// 生成凭证变更插件接口
    /// </summary>
    [Serializable]
    public abstract class AbstractBuildVoucherPlugIn : IBuildVoucherPlugIn
    {
        /// <summary>
        /// 批量取数据之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeLoadBatchSourceData(BuildVoucherArgs e)
        {
        }

        /// <summary>
        /// 批量取数据之后
        /// </summary>
        /// <param name="e"></param>
        public virtual void AfterLoadBatchSourceData(BuildVoucherArgs e)
        {
        }

        /// <summary>
        /// 批量网控检查之前
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeBatchNetWorkCtrl(NetWorkCtrlArgs e)
        {
        }

        /// <summary>
        /// 加载单据处理之后
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeLoadTplGroupSrcBillIds(DataPreFilterArgs e)
        {
        }

        /// <summary>
        /// 加载单据处理之后(后台)
        /// </summary>
        /// <param name="e"></param>
        public virtual void BeforeLoadTplEntryEntryIds(DataPreFilterArgs e)
        {
        }

        /// <summary>
        /// 重置批量生成凭证的查询条数,值小于100则不用批量
        /// </summary>
        public virtual int ResetBatchCount()
        {
            // Default batch size for batch voucher generation. Per the summary, an override
            // returning less than 100 turns batching off.
            return 500;
        }
    }
}
