/*
 * Edits a list of consecutive stagnant-day ranges. Each row's IntervalDay sets the span of its
 * range, and the rows are renumbered into from-to texts followed by one open-ended closing row.
 * The first list comes from a comma-separated STOCKAGE parameter or, when none is passed, from a
 * default first row. Each change to a day count recomputes every range. OK sends the day counts,
 * without the closing row, back to the parent as a comma-separated string and closes the form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.HS.Business.PlugIn.ProvisionPrepare
{
    [Description("呆滞期天数划分设置插件"), HotUpdate]
    public class PerovisionStagnantPeriod : AbstractDynamicFormPlugIn
    {
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 设置区间段值
            string stockAge = Convert.ToString(View.OpenParameter.GetCustomParameter("STOCKAGE"));
            // 判断是否是:输入框调过来的还是:行操作调过来的
            if (string.IsNullOrWhiteSpace(stockAge))
            {
                object obj = View.Model.GetValue("FINTERVALDAY", 0);
                if (Convert.ToInt32(obj) == 0)
                {
                    InitAgeEntity(31);
                    // 计算区间 
                    SetInterValValue(0);
                }
            }
            else
            {
                // Each item sets row i's day count, and the ranges are recomputed after each one.
                // An item that is not an integer makes Convert.ToInt32 throw.
                List<string> result = ((IEnumerable<string>)stockAge.Split(new char[]
                {
                    ','
                })).ToList<string>();
                if (result == null || result.Count == 0)
                {
                    InitAgeEntity(30);
                    SetInterValValue(0);
                    return;
                }
                else
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        View.Model.SetValue("FINTERVALDAY", Convert.ToInt32(result[i]), i);
                        // 计算区间 
                        SetInterValValue(i);
                    }
                }
            }
            View.UpdateView("FInvAgeEntity");
        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FINTERVALDAY":
                    // Any edit to a day count recomputes every row's range, not only the edited
                    // row.
                    SetInterValValue(e.Row);
                    break;
            }
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key.ToUpperInvariant())
            {
                case "FCMDOK":
                    Entity entity = View.BusinessInfo.GetEntity("FInvAgeEntity");
                    string returnDayIntervalStr = string.Empty;
                    DynamicObjectCollection rows = View.Model.GetEntityDataObject(entity);
                    if (rows != null && rows.Count > 0)
                    {
                        // The count includes the closing open-ended row, so at most nine bounded
                        // ranges pass this check.
                        if (rows.Count > 10)
                        {
                            // K3最大的呆滞期不能超过10个区间
                            View.ShowWarnningMessage(ResManager.LoadKDString("到期天数划分最大支持十个区段，请重新选择！", "0034861000022617", SubSystemType.FI, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        var dayList = rows.Select(i => Convert.ToInt32(i["IntervalDay"])).ToList();
                        // The last row is the open-ended one with no day count, so it is dropped.
                        // Rows of 30, 60 and the closing row return "30,60".
                        dayList.RemoveAt(dayList.Count - 1);
                        returnDayIntervalStr = string.Join(",", dayList);
                    }
                    View.ReturnToParentWindow(returnDayIntervalStr);
                    View.Close();
                    break;
            }
        }
        private void SetInterValValue(int row)
        {
            string format = ResManager.LoadKDString("{0}天到{1}天", "0034861000022618", SubSystemType.FI, new object[0]);
            int startDay = 0;
            Entity entity = View.BusinessInfo.GetEntity("FInvAgeEntity");
            DynamicObjectCollection rows = this.Model.GetEntityDataObject(entity);
            // Rows are copied and then re-added, so rows with a day count of 0 or less are dropped
            // while the rest keep their order. This includes the previous closing row.
            List<DynamicObject> bakRows = new List<DynamicObject>(rows);
            rows.Clear();
            foreach (var item in bakRows)
            {
                if (Convert.ToInt32(item["IntervalDay"]) > 0)
                {
                    // Ranges run back to back from day 0. Counts of 30 and 60 give 0 to 29 and 30
                    // to 89, and the closing row then reads 90 and above.
                    item["DownDay"] = startDay;
                    startDay += Convert.ToInt32(item["IntervalDay"]);
                    item["UpperDay"] = startDay - 1;
                    item["IntervalTxt"] = string.Format(format, item["DownDay"], item["UpperDay"]);
                    rows.Add(item);
                }
            }
            DynamicObject newRow = new DynamicObject(rows.DynamicCollectionItemPropertyType);
            newRow["IntervalTxt"] = string.Format(ResManager.LoadKDString("{0}天以上", "0034861000022615", SubSystemType.FI, new object[0]), startDay);
            newRow["DownDay"] = startDay;
            // The closing row has UpperDay 0 and no day count, so the next recompute removes it
            // and builds it again.
            newRow["UpperDay"] = 0;
            rows.Add(newRow);
            View.UpdateView("FInvAgeEntity");
            // Focus moves to the row after the edited one.
            View.SetEntityFocusRow("FInvAgeEntity", row + 1);
            // 初始化一行
            if (rows.Count == 1)
            {
                InitAgeEntity(1);
            }
        }
        private void InitAgeEntity(int day)
        {
            View.Model.SetValue("FINTERVALDAY", day, 0);
        }
    }
}
