/*
 * Restricts which bill types can be picked in the plan-order parameter form, both in the lookup
 * list and when a value is typed by number. Both selection events call GetFilter with the field
 * being edited, then merge its SQL condition into the filter already on the event arguments.
 * GetFilter builds an IN list of bill type ids fetched through BusinessDataServiceHelper for three
 * field keys. After data binding, FTrustTypeId is also passed to FormUtils.StdLockField when the
 * context reports standard edition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.PLNSystemParam
{
    [Description("系统参数－计划订单设置界面插件")]
    public class PlanOrderParamEdit : BaseMFGSysParamEditPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            // The base binding runs before the edition check.
            base.AfterBindData(e);
            if (this.Context.IsStandardEdition())
            {
                FormUtils.StdLockField(base.View, "FTrustTypeId");
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Example merge: an existing filter "X=1" and a result " FBillTypeId IN ('a','b')"
            // give "X=1 and  FBillTypeId IN ('a','b')".
            string filter = this.GetFilter(e.BaseDataField);
            // A blank existing filter is replaced outright by GetFilter's result, which is empty
            // for fields GetFilter does not handle. A non-blank filter is left unchanged when the
            // result is blank.
            if (!string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
            {
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    e.ListFilterParameter.Filter = (e.ListFilterParameter.Filter + " and ") + filter;
                }
            }
            else
            {
                e.ListFilterParameter.Filter = filter;
            }
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // Uses the same merge as BeforeF7Select, so typed numbers are held to the same
            // restriction as the lookup list.
            string filter = this.GetFilter(e.BaseDataField);
            if (!string.IsNullOrWhiteSpace(e.QueryBuilderParemeter.FilterClauseWihtKey))
            {
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    e.QueryBuilderParemeter.FilterClauseWihtKey = (e.QueryBuilderParemeter.FilterClauseWihtKey + " and ") + filter;
                }
            }
            else
            {
                e.QueryBuilderParemeter.FilterClauseWihtKey = filter;
            }
        }

        /// <summary>
        /// The returned condition depends only on the field's Key, and any other key yields an
        /// empty string.
        /// </summary>
        private string GetFilter(Field filterKey)
        {
            // 普通生产订单类型才可以作为计划订单的生产类型
            // 委外的生产订单类型才可以作为委托类型
            string sqlFilter = string.Empty;
            if (filterKey.Key.Equals("FMOBillTypeId"))
            {
                // 生产类型
                List<SimpleBillType> moBilltypeList = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "ProductType", "1", "MoBillTypeParaSetting");
                List<SimpleBillType> moBilltypeList2 = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "IsEntrust", "false", "MoBillTypeParaSetting");
                // The join keeps only ids present in both lists, giving types that have
                // ProductType 1 and are not entrusted. For example, {A,B,C} joined with {B,C,D}
                // yields {B,C}.
                List<string> mobillTypeIdList = (from p in moBilltypeList2 join o in moBilltypeList on p.Id equals o.Id select p.Id).ToList<string>();
                if (!ListUtils.IsEmpty<string>(mobillTypeIdList))
                {
                    sqlFilter = string.Format(" FBillTypeId IN ('{0}')", string.Join("','", mobillTypeIdList));
                }
                else
                {
                    // " 1=0 " matches no rows, so an empty result leaves nothing selectable rather
                    // than removing the restriction.
                    sqlFilter = " 1=0 ";
                }
            }
            else if (filterKey.Key.Equals("FSubBillTypeId"))
            {
                //委外订单类型
                List<SimpleBillType> submoBilltypeList = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "SUB_SUBREQORDER", "SubType", "1", "SubReqOrderParamSetting");
                if (!ListUtils.IsEmpty<SimpleBillType>(submoBilltypeList))
                {
                    // Every type with SubType 1 is accepted here, with no second list to
                    // intersect.
                    sqlFilter = string.Format(" FBillTypeId IN ('{0}')", string.Join("','", from o in submoBilltypeList select o.Id));
                }
                else
                {
                    sqlFilter = " 1=0 ";
                }
            }
            else if (filterKey.Key.Equals("FTrustTypeId"))
            {
                // 委托类型
                List<SimpleBillType> moBilltypeList2 = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "IsEntrust", "true", "MoBillTypeParaSetting");
                List<SimpleBillType> moBilltypeList = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "ProductType", "1", "MoBillTypeParaSetting");
                // This is the same intersection as for FMOBillTypeId, but with IsEntrust true, so
                // only entrusted types that have ProductType 1 remain.
                List<string> mobillTypeIdList = (from p in moBilltypeList2 join o in moBilltypeList on p.Id equals o.Id select p.Id).ToList<string>();
                if (!ListUtils.IsEmpty<string>(mobillTypeIdList))
                {
                    sqlFilter = string.Format(" FBillTypeId IN ('{0}')", string.Join("','", mobillTypeIdList));
                }
                else
                {
                    sqlFilter = " 1=0 ";
                }
            }
            return sqlFilter;
        }
    }
}
