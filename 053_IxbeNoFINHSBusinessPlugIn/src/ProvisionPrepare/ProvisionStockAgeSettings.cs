/*
 * Dialog for editing stock-age brackets as a list of day lengths, where each row shows its derived
 * from/to day range and a final open-ended row follows them. Incoming lengths arrive as a comma
 * list and are written row by row. Every edit of a length rebuilds the ranges of the whole grid.
 * OK sends the lengths, without the open-ended row, back to the caller in the same comma format.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.ProvisionPrepare
{
    [Description("库龄划分设置插件插件")]
    [HotUpdate]
    public class ProvisionStockAgeSettings : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //将库龄区间 转换成 天数差值
            var strParam = this.View.OpenParameter.GetCustomParameter("STOCKAGE").ToString();
            if (string.IsNullOrWhiteSpace(strParam))
            {
                //粗放式库龄分设置
                var IntervalDay = this.View.Model.GetValue("FINTERVALDAY", 0);
                if (Convert.ToInt32(IntervalDay) == 0)
                {
                    // With no incoming lengths and an empty first row, the grid starts with a
                    // single 31-day bracket.
                    InitAgeEntity(31);
                    SetInterValValue(0);
                }
            }
            else
            {
                var lstDayIntervalValues = strParam.Split(',').ToList();
                if (lstDayIntervalValues == null || lstDayIntervalValues.Count == 0)
                {
                    InitAgeEntity(30);
                    SetInterValValue(0);
                    return;
                }
                for (int i = 0; i < lstDayIntervalValues.Count; i++)
                {
                    // Each value lands on the open-ended row left by the previous rebuild, which
                    // is why the rebuild runs once per value: "30,60" first gives 0–29 and 30 and
                    // above, then 0–29, 30–89 and 90 and above.
                    this.View.Model.SetValue("FINTERVALDAY", Convert.ToInt32(lstDayIntervalValues[i]), i);
                    SetInterValValue(i);
                }
            }
            View.UpdateView("FInvAgeEntity");
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FINTERVALDAY":
                    SetInterValValue(e.Row);
                    break;
            }
        }

        /// <summary>
        /// 按钮单击
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key.ToUpperInvariant())
            {
                case "FCMDOK":
                    Entity entity = View.BusinessInfo.GetEntity("FInvAgeEntity");
                    string strValues = string.Empty;
                    var entityData = View.Model.GetEntityDataObject(entity);
                    if (entityData != null && entityData.Count > 0)
                    {
                        // The count includes the open-ended row, so at most nine explicit brackets
                        // pass.
                        if (entityData.Count > 10)
                        {
                            this.View.ShowWarnningMessage(ResManager.LoadKDString("库龄划分最大支持十个区段，请重新选择！","0034861000022617", SubSystemType.FIN, new object[0]));
                            e.Cancel = true;
                            return;
                        }
                        var lstData = entityData.Select(i => Convert.ToInt32(i["IntervalDay"])).ToList();
                        // Drops the open-ended row so the returned list matches what the dialog
                        // reads when it opens.
                        lstData.RemoveAt(lstData.Count - 1);
                        strValues = string.Join(",", lstData);
                    }
                    this.View.ReturnToParentWindow(strValues);
                    this.View.Close();
                    break;
            }
        }

        private void SetInterValValue(int row)
        {
            string IntervalTxt = ResManager.LoadKDString("{0}天到{1}天", "0034861000022618", SubSystemType.FIN, new object[0]);
            int dayMarker = 0;
            Entity entity = View.BusinessInfo.GetEntity("FInvAgeEntity");
            DynamicObjectCollection entityData = Model.GetEntityDataObject(entity);
            var lstData = new List<DynamicObject>(entityData);
            // Rows are rebuilt in order and only positive lengths are kept, which also discards
            // the previous open-ended row before a new one is appended.
            entityData.Clear();
            foreach (var item in lstData)
            {
                if (Convert.ToInt32(item["IntervalDay"]) > 0)
                {
                    item["DownDay"] = dayMarker;
                    // Ranges run back to back from day 0: lengths 30 and 60 give 0–29 and 30–89,
                    // leaving the marker at 90.
                    dayMarker += Convert.ToInt32(item["IntervalDay"]);
                    item["UpperDay"] = dayMarker - 1;
                    item["IntervalTxt"] = string.Format(IntervalTxt, item["DownDay"], item["UpperDay"]);
                    entityData.Add(item);
                }
            }
            DynamicObject dynamicObject = new DynamicObject(entityData.DynamicCollectionItemPropertyType);
            dynamicObject["IntervalTxt"] = string.Format(ResManager.LoadKDString("{0}天以上", "0034861000022615", SubSystemType.FIN, new object[0]), dayMarker);
            dynamicObject["DownDay"] = dayMarker;
            // The open-ended row starts at the marker, uses 0 as its upper day and is given no
            // IntervalDay here.
            dynamicObject["UpperDay"] = 0;
            entityData.Add(dynamicObject);
            View.UpdateView("FInvAgeEntity");
            // Moves focus to the row after the edited one.
            View.SetEntityFocusRow("FInvAgeEntity", row + 1);
            // If only the open-ended row is left, there are no positive lengths, so that row
            // becomes a 1-day bracket.
            if (entityData.Count == 1)
            {
                this.InitAgeEntity(1);
            }
        }

        private void InitAgeEntity(int day)
        {
            this.View.Model.SetValue("FINTERVALDAY", day, 0);
        }
    }
}
