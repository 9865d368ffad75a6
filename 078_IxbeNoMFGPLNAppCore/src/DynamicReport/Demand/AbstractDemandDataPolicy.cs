/*
 * Base for demand-side data policies built on AbstractDataPolicy. The field and form hooks return
 * null or empty values here for subclasses to override, and every selected row gets a constant 'D'
 * type column. BillTypeId and DSBillInfos take the query parameter's demand bill maps and keep
 * only the entries whose key matches TargetFormId, ignoring case.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// Subclasses set TargetFormId to choose which demand bill's types and infos flow through
    /// BillTypeId and DSBillInfos.
    /// </summary>
    public class AbstractDemandDataPolicy : AbstractDataPolicy
    {
        public AbstractDemandDataPolicy(DataPolicyContext context) : base(context)
        {

        }

        protected override Field BillTypeField
        {
            get { return null; }
        }

        protected override Field DateField
        {
            get { return null; }
        }

        /// <summary>
        /// 字段物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get
            {
                return null;
            }
        }

        protected override Field OrgField
        {
            get
            {
                return null;
            }
        }

        protected override List<string> FilterFields
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// This property returns FilterFields, so a subclass that overrides FilterFields changes
        /// both lists.
        /// </summary>
        protected override List<string> NeedSelectFilterFields
        {
            get { return this.FilterFields; }
        }

        protected override string TargetFormId
        {
            get { return string.Empty; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                // The column is appended to the list the base returns. For example, it adds "'D'
                // AS " followed by the ResultStandar.Type alias, so every demand row carries D in
                // that column.
                var result = base.SelectedItems;
                result.Add(string.Format("{0} AS {1}", @"'D'", ResultStandar.Type));
                return result;
            }
        }

        protected override List<string> BillTypeId
        {
            get
            {
                List<string> billTypeIds = new List<string>();
                // The code walks every key instead of doing a direct lookup, so that the
                // comparison can ignore case. If several keys differ only in case, all of their
                // bill type lists are merged.
                foreach (string key in this.DataPolicyContext.QueryParameter.DemandBill.Keys)
                {
                    if (StringUtils.EqualsIgnoreCase(key, TargetFormId))
                    {
                        billTypeIds.AddRange(this.DataPolicyContext.QueryParameter.DemandBill[key]);
                    }
                }
                return billTypeIds;
            }
        }

        protected override List<DynamicObject> DSBillInfos
        {
            get
            {
                List<DynamicObject> dsBillInfos = new List<DynamicObject>();
                // The key matching is the same as in BillTypeId, applied to the bill info rows.
                foreach (string key in this.DataPolicyContext.QueryParameter.DemandBillInfos.Keys)
                {
                    if (StringUtils.EqualsIgnoreCase(key, TargetFormId))
                    {
                        dsBillInfos.AddRange(this.DataPolicyContext.QueryParameter.DemandBillInfos[key]);
                    }
                }
                return dsBillInfos;
            }
        }

        /// <summary>
        /// 是否启用了嵌套委外
        /// </summary>
        protected bool IsConsign
        {
            get
            {
                // The MFG_PLNParam IsConsign profile is read with organization 0 and defaults to
                // false. It is read again on every access because nothing caches it.
                return AppServiceContext.CommonService.GetSystemProfile<bool>(this.DataPolicyContext.Context, 0, "MFG_PLNParam", "IsConsign", false);
            }
        }
    }
}
