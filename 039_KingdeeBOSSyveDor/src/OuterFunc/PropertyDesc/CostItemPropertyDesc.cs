/*
 * Configures the multi-select base-data property for cost items. The form id, table and primary
 * key set here feed the lookup object and the reference entity type that
 * MultBaseDataPropertyDesc.CreateDescriptorControl builds.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 成本项目
    /// </summary>
    public class CostItemPropertyDesc : MultBaseDataPropertyDesc
    {
        public override string DBPrimaryKey => "FCOSTITEMID";

        public override string DBTableName => "T_HS_COSTITEM";

        public override string BaseDataFormID => "HS_CostItem";
    }
}
