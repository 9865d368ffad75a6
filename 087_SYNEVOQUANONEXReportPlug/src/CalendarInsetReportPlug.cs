/*
 * Fills a bill's calendar entry with one row per day of a chosen year when FButton is clicked. The
 * click handler requires a bill opened as new and a non-blank FYear, takes the year from it and
 * passes it on. The generator replaces every existing entry row, marks weekends as type 2 and
 * weekdays as type 1, loads referenced data for the rows and refreshes the grid.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace SYNEVO.QUANONEX.ReportPlug
{
    [HotUpdate]
    [System.ComponentModel.Description("表单插件,工作日历时间")]
    public class CalendarInsetReportPlug : AbstractBillPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Keys are compared upper-cased, so any casing of FButton matches.
            if (e.Key.ToUpper().Equals("FButton".ToUpper()))
            {
                var status = this.View.OpenParameter.Status;
                if (!status.Equals(Kingdee.BOS.Core.Metadata.OperationStatus.ADDNEW))
                {
                    this.View.ShowErrMessage("仅新增状态下可用！");
                    return;
                }
                var yearObj = this.View.Model.GetValue("FYear");
                if (string.IsNullOrWhiteSpace(yearObj?.ToString()))
                {
                    this.View.ShowErrMessage("年份不能为空！");
                    return;
                }
                // FYear is parsed as a date and only its year kept, e.g. 2024-03-15 gives 2024.
                GeneratedData(int.Parse(DateTime.Parse(yearObj.ToString()).ToString("yyyy")));
            }
        }

        /// <summary>
        /// 生成数据
        /// </summary>
        private void GeneratedData(int year)
        {
            var entity = this.View.Model.DataObject["SYNEVO_Cust_CalendarEntry"] as DynamicObjectCollection;
            // Clearing first makes each click replace the rows instead of appending to them.
            entity.Clear();

            var begin = new DateTime(year, 1, 1);
            var end = new DateTime(year, 12, 31);

            // The end date is inclusive, so leap year 2024 yields 366 rows and other years 365.
            for (DateTime date = begin; date <= end; date = date.AddDays(1))
            {
                var newRow = entity.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject;
                newRow["FDate"] = date.ToString("yyyy-MM-dd");
                if (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday)
                {
                    newRow["FDateType"] = 2;
                }
                else
                {
                    newRow["FDateType"] = 1;
                }
                entity.Add(newRow);
            }
            // The loop always adds at least one row, so the first row can supply the row type.
            DBServiceHelper.LoadReferenceObject(this.Context, entity.ToArray(), entity.FirstOrDefault().DynamicObjectType, false);
            this.View.UpdateView("F_SYNEVO_CalendarEntry");

        }
    }
}
