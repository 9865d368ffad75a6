/*
 * Supplies MRP demand from a user-defined source bill. Instead of fixed field keys, it finds the
 * demand organization and demand material fields through the field map in FieldMapDataObject. Each
 * lookup scans the LinkEntity rows for a fixed source key, reads the paired destination key, and
 * resolves that key against the target form's business info. The field map must therefore be
 * loaded before either property is read.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using Kingdee.BOS.Resource;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.ComStrategy.SubPolicy;
using ObjectUtils = Kingdee.BOS.Util.ObjectUtils;
using Kingdee.BOS.Core.Metadata.FormElement;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 默认的按表数据源策略
    /// </summary>
    [MrpProgressItem("P0011", "10")]
    public class DefaultDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 日志头里面需要显示的表名
        /// </summary>
        protected override string LogKeyString { get { return ResManager.LoadKDString("自定义单据", "015095000003471", SubSystemType.PLN); } }

        /// <summary>
        /// 日志详细记录的类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.CustomBill; }
        }
 

        /// <summary>
        /// 需求方组织字段
        /// </summary>
        protected override Field DemandOrgField
        {
            get 
            {
                // Each LinkEntity row pairs a SrcFieldKey with a DstFieldKey, and the match on
                // FDDemandOrgId ignores case. The map must contain such a row, because its
                // DstFieldKey is read without checking the row for null.
                var entry = FieldMapDataObject["LinkEntity"] as DynamicObjectCollection;
                var row = entry.FirstOrDefault(p => "FDDemandOrgId".EqualsIgnoreCase(Convert.ToString(p["SrcFieldKey"])));
                var fieldKey = Convert.ToString(row["DstFieldKey"]);                
                return this.TargetFormMetadata.BusinessInfo.GetField(fieldKey);
            }
        }
        /// <summary>
        /// 需求产品字段
        /// </summary>
        protected override BaseDataField MaterialField
        {
            get 
            {
                var entry = FieldMapDataObject["LinkEntity"] as DynamicObjectCollection;
                var row = entry.FirstOrDefault(p => "FDMaterialId".EqualsIgnoreCase(Convert.ToString(p["SrcFieldKey"])));
                var fieldKey = Convert.ToString(row["DstFieldKey"]);
                // Same lookup, keyed on FDMaterialId. The cast yields null when the mapped field
                // is not a base data field.
                return this.TargetFormMetadata.BusinessInfo.GetField(fieldKey) as BaseDataField;

            }
        }
    }
}
