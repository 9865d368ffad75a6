/*
 * Configures the parameter form of a scheduled job that clears closed planned orders. The scheme
 * field is limited to planned-order schemes the user may see, both in the lookup list and when a
 * number is typed. Saved job parameters are loaded into the fields, and the fields are written
 * back as one JSON string when the form is saved.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.ComponentModel;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("清理已关闭计划订单调度插件")]
    public class DeleteClosedPOEdit : ScheduleParamEdit
    {
        /// <summary>
        /// The base handler runs first and can cancel the lookup. Only the scheme field gets a
        /// filter; any other field is joined with an empty string.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.Cancel)
            {
                return;
            }

            string fitler = string.Empty;
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FSCHSELSCHEMEID":
                    // Only one scheme can be picked, because the parameter stores a single scheme
                    // id.
                    e.DynamicFormShowParameter.MultiSelect = false;
                    fitler = this.GetSchSelSchemeIdFilter();
                    break;
            }
            e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, fitler, "AND");
        }

        /// <summary>
        /// Typing a number applies the same filter as the lookup list, so a scheme hidden from the
        /// list can't be entered by hand either.
        /// </summary>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (e.Cancel)
            {
                return;
            }

            string filter = string.Empty;
            switch (e.BaseDataFieldKey.ToUpperInvariant())
            {
                case "FSCHSELSCHEMEID":
                    filter = this.GetSchSelSchemeIdFilter();
                    break;
            }

            e.Filter = StringUtils.JoinFilterString(e.Filter, filter, "AND");
        }

        /// <summary>
        /// 计划订单调度参数过滤条件
        /// </summary>
        private string GetSchSelSchemeIdFilter()
        {
            // 计划订单调度参数，是除“默认方案”外自己可看的参数方案
            string filter = string.Format(
                " FFormID='{0}' " +
                "AND FSchemeName<>'Default Scheme' " +
                "AND FSchemeId<>'5aa26c9089045d' " +
                "AND (FUserID<=0 OR FUserID={1} OR (FUserID<>{1} AND FIsShare='1' AND ISNULL(FShareUser, ' ') LIKE '%{1}%')) ",
                "PLN_PLANORDER",
                base.Context.UserId);
            return filter;
        }

        /// <summary>
        /// 将调度任务参数（保留区间、计划订单调度参数方案）加载到界面
        /// </summary>
        protected override void SetChScheduleInfo(JSONObject paramData)
        {
            base.SetChScheduleInfo(paramData);
            if (paramData != null)
            {
                // 保留区间
                long reserveMonth = 12;
                // If the saved JSON has no ReserveMonth, the field shows 12.
                paramData.TryGetValue("ReserveMonth", reserveMonth, out reserveMonth);
                this.View.Model.SetValue("FReserveMonth", reserveMonth);

                // 计划订单调度参数方案Id
                string schSelSchemeId = string.Empty;
                // A missing scheme id becomes an empty string, so the scheme field is cleared
                // rather than left unchanged.
                paramData.TryGetValue("SchSelSchemeId", string.Empty, out schSelSchemeId);
                this.View.Model.SetValue("FSchSelSchemeId", schSelSchemeId);
            }
        }

        /// <summary>
        /// 保存数据到调度中心参数，将参数（包括保留区间、每次删除数量、计划订单调度参数方案）保存到调度任务参数列中
        /// </summary>
        protected override void UpdateDataBeforeSave(DynamicObject sourceData, DynamicObject targetData)
        {
            base.UpdateDataBeforeSave(sourceData, targetData);

            JSONObject json = new JSONObject();
            json.Put("ReserveMonth", sourceData.GetDynamicValue<long>("ReserveMonth", 0));
            json.Put("EveryTimeDelCount", sourceData.GetDynamicValue<long>("EveryTimeDelCount", 0));
            // This reads the id column of the scheme field. It is null when no scheme is chosen.
            json.Put("SchSelSchemeId", sourceData.GetDynamicValue<string>("SchSelSchemeId_Id", null));

            // The whole Parameters column is replaced by this JSON, so only the three keys put
            // above are kept. Their names must match the keys that SetChScheduleInfo reads.
            targetData.SetDynamicObjectItemValue("Parameters", json.ToJSONString());
        }
    }
}
