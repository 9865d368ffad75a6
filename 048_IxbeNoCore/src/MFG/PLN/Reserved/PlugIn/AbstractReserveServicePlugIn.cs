/*
 * Base plug-in for reserve services, with empty virtual handlers that run before links are
 * deleted, before links are saved and before outbound-stock rows are classified; subclasses
 * override the ones they need. Context, OperationResult and Option have private setters, and in
 * this class only the private SetContext assigns them, all three together. Handlers can read them,
 * but subclasses cannot assign them.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;

namespace IxbeNo.Core.MFG.PLN.Reserved.PlugIn
{
    public class AbstractReserveServicePlugIn : IReservekServicePlugIn
    {
        public Context Context { get; private set; }

        public ReserveOperationResult OperationResult { get; private set; }

        public OperateOption Option { get; private set; }

        /// <summary>
        /// 设置受影响的单据
        /// </summary>
        /// <param name="context">当前上下文</param>
        /// <param name="operationResult">需要处理供应和需求的单据</param>
        /// <param name="option">选项，可直接沿用上一个时间点的</param>
        private void SetContext(Context context, ReserveOperationResult operationResult, OperateOption option)
        {
            this.Context = context;
            this.OperationResult = operationResult;
            this.Option = option;
        }
        
        /// <summary>
        /// 删除关系预留前
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeforeDeleteLinks(ReserveLinkDeleteEvenArgs e)
        {
        }

        /// <summary>
        /// 保存关系预留前
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeforeSaveLinks(ReserveLinkSaveEvenArgs e)
        {
        }

        /// <summary>
        /// 出库同维处理前
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeforeOutStockDataClassify(ReserveLinkBeforeOutStockArgs e)
        {
        }
    }
}
