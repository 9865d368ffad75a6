/*
 * Merges the forecast, sales and replenishment row collections supplied as inputs into one list,
 * which is exposed through CollectDataEntities. Do copies the rows in that fixed order and skips
 * any collection that is null. With every input null, the output is an empty list rather than
 * null. Rows are added by reference, so an edit to a collected row also shows in its source
 * collection.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy
{
    public class CollectDataAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        /// <summary>
        /// 插件代理
        /// </summary>
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 上下文对象
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }
        /// <summary>
        /// 操作参数
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 预测单数据
        /// </summary>
        [InputProperty]
        public DynamicObjectCollection FODataEntities { get; set; }
        /// <summary>
        /// 销售单单数据
        /// </summary>
        [InputProperty]
        public DynamicObjectCollection SODataEntities { get; set; }
        /// <summary>
        /// 自定义单据数据
        /// </summary>
        [InputProperty]
        public DynamicObjectCollection CustomBillDataEntities { get; set; }
        /// <summary>
        /// 补货单数据
        /// </summary>
        [InputProperty]
        public DynamicObjectCollection RODataEntities { get; set; }

        /// <summary>
        /// 收集的结果数据
        /// </summary>
        [OutputProperty]
        public IEnumerable<DynamicObject> CollectDataEntities { get; set; }
        /// <summary>
        /// Returns the class name, so renaming the class changes the name this unit reports.
        /// </summary>
        public override string Name
        {
            get
            {
                return nameof(CollectDataAction);
            }
        }

        public override void Do()
        {
            // A new list is built on each call, so calling Do again replaces the previous output
            // instead of appending to it.
            List<DynamicObject> tempResult = new List<DynamicObject>();
            if (this.FODataEntities != null)
            {
                tempResult.AddRange(this.FODataEntities);
            }
            if (this.SODataEntities != null)
            {
                tempResult.AddRange(this.SODataEntities);
            }
            if (this.RODataEntities != null)
            {
                tempResult.AddRange(this.RODataEntities);
            }

            this.CollectDataEntities = tempResult;
        }
    }
}
