/*
 * Lets a user edit expiry-day ranges as a grid in which each row's FINTERVALDAY is the width of a
 * range. SetInterValValue rebuilds the whole grid after each change: a fixed "expired" row first,
 * then one row per positive width with running lower and upper bounds, then an open-ended "and
 * above" row. AfterBindData seeds the grid from a comma-separated STOCKAGE parameter or from a
 * default width. DataChanged rebuilds the grid on every width edit. The OK button returns the
 * inner widths to the parent as a comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS;

namespace IxbeNo.FIN.HS.Business.PlugIn.ProvisionPrepare
{
    /// <summary>
    /// 到期天数设置 插件
    /// </summary>
    [Description("到期天数划分设置插件插件")]
    [HotUpdate]
    public class ProvisionExpirationDaysSettings : AbstractDynamicFormPlugIn
    {

        /// <summary>
        /// Without a STOCKAGE parameter, a default width of 31 is written into row 0 only when that
        /// row's width is still 0, and the grid is rebuilt. With the parameter, each value is
        /// placed and the grid is rebuilt in turn.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            var stockagestr = Convert.ToString(this.View.OpenParameter.GetCustomParameter("STOCKAGE"));
            if (string.IsNullOrWhiteSpace(stockagestr))
            {
                object finterval = this.View.Model.GetValue("FINTERVALDAY", 0);
                if (Convert.ToInt32(finterval) == 0)
                {
                    this.InitAgeEntity(31);
                    this.SetInterValValue(0);
                }
            }
            else
            {
                // Each comma-separated part is converted with Convert.ToInt32, so a part that is
                // not an integer throws.
                List<string> stockageparamlist = stockagestr.Split(',').ToList();
                if (stockageparamlist == null || stockageparamlist.Count == 0)
                {
                    this.InitAgeEntity(30);
                    this.SetInterValValue(0);
                    return;
                }
                for (int i = 0; i < stockageparamlist.Count; i++)
                {
                    // The first passed value goes into grid row 0; each later value goes into the
                    // open-ended row at index i + 1, after the expired row and the ranges built so far.
                    // The ranges are rebuilt straight away, so later rows are built on the rows before them.
                    this.View.Model.SetValue("FINTERVALDAY",Convert.ToInt32(stockageparamlist[i]),i == 0 ? 0 : i + 1);
                    this.SetInterValValue(i);
                }
            }

            this.View.UpdateView("FInvAgeEntity");
            // The width editor of row 0 is disabled after binding and again after each width
            // change.
            this.View.GetFieldEditor("FIntervalDay", 0).Enabled = false;
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FINTERVALDAY":
                    // Rebuilding rewrites the bounds and labels of every row; a width set to 0 or
                    // below removes that row from the grid.
                    this.SetInterValValue(e.Row);
                    this.View.GetFieldEditor("FIntervalDay",0).Enabled = false;
                    break;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            
            switch (e.Key.ToUpperInvariant())
            {
                case "FCMDOK":
                    var entity = this.View.BusinessInfo.GetEntity("FInvAgeEntity");
                    string returnValue = string.Empty;
                    var dataEntity = this.View.Model.GetEntityDataObject(entity);

                    if (dataEntity != null && dataEntity.Count > 0)
                    {
                        // The limit of ten counts the whole grid, including the fixed expired row
                        // and the open-ended row.
                        if (dataEntity.Count>10)
                        {
                            this.View.ShowWarnningMessage(ResManager.LoadKDString("到期天数划分最大支持十个区段，请重新选择！", "0034861000030524",
                                SubSystemType.FIN));
                            e.Cancel = true;
                            return;
                        }

                        var lstInValue = dataEntity.Select(i => Convert.ToInt32(i["IntervalDay"])).ToList();
                        // The first row, the expired row, and the last row, the open-ended row,
                        // are dropped, leaving the user's widths: a grid of expired, 30, 60, "90
                        // and above" returns "30,60".
                        lstInValue.RemoveAt(0);
                        lstInValue.RemoveAt(lstInValue.Count-1);
                        returnValue = string.Join(",", lstInValue);
                    }
                    // With an empty grid the parent receives an empty string.
                    this.View.ReturnToParentWindow(returnValue);

                    this.View.Close();
                    break;
            }

        }

        /// <summary>
        /// 到日天数触发
        /// </summary>
        /// <param name="row"></param>
        private void SetInterValValue(int row)
        {
            // Trace for widths 30 and 60: "0 to 29" has DownDay 0 and UpperDay 29, "30 to 89" has
            // DownDay 30 and UpperDay 89, and the final row "90 and above" has DownDay 90.
            var intervalTxt = ResManager.LoadKDString("{0}天到{1}天", "0034861000022618", SubSystemType.FIN);
            int downDay = 0;
            var entity = this.View.BusinessInfo.GetEntity("FInvAgeEntity");
            var dataEntity = this.Model.GetEntityDataObject(entity);
            // The old rows are copied before Clear so that they can be re-added after the new
            // expired row.
            var olddate = new List<DynamicObject>(dataEntity);

            dataEntity.Clear();

            DynamicObject po = new DynamicObject(dataEntity.DynamicCollectionItemPropertyType)
            {
                ["IntervalTxt"] = string.Format(ResManager.LoadKDString("过期（小于0天）", "0034861000030525",
                    SubSystemType.FIN), downDay),
                ["DownDay"] = 0,
                ["UpperDay"] = 0
            };
            dataEntity.Add(po);
            foreach (var dynamicObject in olddate)
            {
                // Rows with a width of 0 or less are not re-added, so they disappear from the
                // grid.
                if (Convert.ToInt32(dynamicObject["IntervalDay"]) > 0)
                {
                    dynamicObject["DownDay"] = downDay;
                    downDay = downDay + Convert.ToInt32(dynamicObject["IntervalDay"]);
                    dynamicObject["UpperDay"] = downDay - 1;
                    dynamicObject["IntervalTxt"] = string.Format(intervalTxt, dynamicObject["DownDay"], dynamicObject["UpperDay"]);
                    dataEntity.Add(dynamicObject);
                }
            }

            DynamicObject newdynamic = new DynamicObject(dataEntity.DynamicCollectionItemPropertyType)
            {
                ["IntervalTxt"] = string.Format(ResManager.LoadKDString("{0}天以上", "0034861000022615",
                    SubSystemType.FIN), downDay),
                ["DownDay"] = downDay,
                ["UpperDay"] = 0
            };
            dataEntity.Add(newdynamic);

            this.View.UpdateView("FInvAgeEntity");
            // The focus moves to row + 1 because the expired row is inserted above the edited
            // rows.
            this.View.SetEntityFocusRow("FInvAgeEntity", row + 1);

            if (dataEntity.Count == 1)
            {
                this.InitAgeEntity(1);
            }
        }

        private void InitAgeEntity(int day)
        {

            // Writes the width into the first grid row only; each caller rebuilds the ranges
            // afterwards.
            this.View.Model.SetValue("FINTERVALDAY", day, 0);
        }

    }
}
