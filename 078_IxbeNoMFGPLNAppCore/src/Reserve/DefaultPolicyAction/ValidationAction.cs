using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyAction
{
    /// <summary>
    /// 默认逻辑单元：校验操作
    /// </summary>
    public class ValidationAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 事件代理
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 联动源数据元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 联动数据源模型
        /// </summary>
        [InputProperty]
        public DynamicFormModelProxy LinkModelProxy { get; set; }

        /// <summary>
        /// 联动源数据
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        

        /// <summary>
        /// Name of this step. Its Do does nothing: it only exposes the inputs
        /// below to the validation stage. ReservelinkData is both an input and an output, so a
        /// later step receives whatever list this one holds.
        /// </summary>
        public override string Name => "ValidationAction";

        public override void Do()
        {
        }
    }
}
