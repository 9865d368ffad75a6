/*
 * Lets the user choose and order the price sources used to estimate inbound stock cost, then hands
 * the chosen level codes back to the calling form. AfterCreateNewData builds the
 * level-to-description map and loads the user's saved parameter object. It either rebuilds default
 * rows or reconciles the saved rows with the map, then wraps the final data object in
 * HS_AutoInStockEstiSetting. The row-move buttons reorder that wrapper's list and renumber it, so
 * AfterCreateNewData must run before ExchangeData or ButtonClick. On OK, at least one ticked row
 * is required; the ticked codes go to the parent in list order, the data object is saved as a user
 * parameter, and the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity.HS;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    [Description("入库成本暂估取价优先级参数设置")]
    public class AutoInStockEstiSetEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 页面上的Model对象
        /// </summary>
        protected HS_AutoInStockEstiSetting inStockEstiSetting;
        /// <summary>
        /// Level code to localized description, filled from GetPriceSourceDictionary; it both seeds
        /// fresh rows and decides which saved rows survive.
        /// </summary>
        protected Dictionary<string, string> DicPriceKey;

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK": // 确定
                    List<string> importLevels = new List<string>();
                    // Only ticked rows go on, in the wrapper list's current order, which the
                    // up/down buttons change; so the returned codes carry the user's priority.
                    List<HS_AutoInStockEstiSetting.LevelEntity> list = this.inStockEstiSetting.LevelEntityList.Where(o => o.FCHOSE).ToList();
                    bool checkFailed = this.ButtonClickOkCheck(list);
                    if (checkFailed)
                    {
                        // Cancelling the click keeps the dialog open so the user can tick a row
                        // after reading the error.
                        e.Cancel = checkFailed;
                    }
                    else
                    {
                        foreach (HS_AutoInStockEstiSetting.LevelEntity entity in list)
                        {
                            importLevels.Add(entity.FImportLevel);
                        }
                        // The parent receives the codes in row order, e.g. ticked rows "4" then
                        // "1" give ["4","1"]; the data object is saved for this user and form only
                        // after that.
                        View.ReturnToParentWindow(importLevels);
                        // 缓存设置到数据库
                        UserParamterServiceHelper.Save(this.Context, View.Model.BusinessInfo, this.Model.DataObject, View.Model.BusinessInfo.GetForm().Id, this.Context.UserId);
                        this.View.Close();
                    }
                    break;
                case "FBTNCANCLE": // 取消
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// Returns true when OK must be stopped; being virtual, a derived plugin can replace or
        /// extend the rule.
        /// </summary>
        public virtual bool ButtonClickOkCheck(List<HS_AutoInStockEstiSetting.LevelEntity> objLst)
        {
            bool flag = false;
            // An empty selection is the only failure here; the message is shown in this method and
            // the caller just cancels.
            if (objLst.Count == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("必须选择引入单价参数！", "003043000013401", SubSystemType.FIN), "", MessageBoxType.Notice);
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 基础资料单据取价优先顺序
        /// </summary>
        protected virtual Dictionary<string, string> GetPriceSourceDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // BindEntryData numbers fresh rows in the order this map enumerates, so "3" placed
            // before "2" shows outbound price ahead of inbound price by default.
            result.Add("1", (string)new LocaleValue(ResManager.LoadKDString("期初加权平均价", "003043000000898", SubSystemType.FIN), this.Context.UserLocale.LCID));
            result.Add("3", (string)new LocaleValue(ResManager.LoadKDString("最新出库价（前两期）", "003043000024038", SubSystemType.FIN), this.Context.UserLocale.LCID));
            result.Add("2", (string)new LocaleValue(ResManager.LoadKDString("最新入库价（前两期）", "003043000024039", SubSystemType.FIN), this.Context.UserLocale.LCID));
            result.Add("4", (string)new LocaleValue(ResManager.LoadKDString("物料参考成本", "003043000000904", SubSystemType.FIN), this.Context.UserLocale.LCID));
            result.Add("5", (string)new LocaleValue(ResManager.LoadKDString("最新采购订单成本", "003043000000907", SubSystemType.FIN), this.Context.UserLocale.LCID));
            result.Add("7", (string)new LocaleValue(ResManager.LoadKDString("零成本批量维护", "003043000018778", SubSystemType.FIN), this.Context.UserLocale.LCID));
            // Level "8" exists only outside the standard edition, so there a saved row with "8" is
            // dropped when reconciling.
            if (!Context.IsStandardEdition())
            {
                result.Add("8", (string)new LocaleValue(ResManager.LoadKDString("组织间结算价目表（不支持外币价目表）", "003043000023069", SubSystemType.FIN), this.Context.UserLocale.LCID));
            }

            return result;
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // 1、取缓存
            DynamicObject saveObj = null;
            this.DicPriceKey = GetPriceSourceDictionary();
            try
            {
                // Any load error is swallowed by the empty catch, leaving saveObj null so default
                // rows are built.
                DynamicObject cacheObj = UserParamterServiceHelper.Load(this.Context, View.Model.BusinessInfo, this.Context.UserId, View.Model.BusinessInfo.GetForm().Id);
                saveObj = ObjectUtils.CreateCopy(cacheObj) as DynamicObject;
            }
            catch
            {
            }

            // Saved data is discarded and rows rebuilt when nothing loaded, any row has a blank
            // level code, or there are no rows at all.
            if (saveObj == null || saveObj.GetValue<DynamicObjectCollection>("LevelEntity").Any(o => string.IsNullOrWhiteSpace(o.GetValue<string>("FImportLevel"))) || saveObj.GetValue<DynamicObjectCollection>("LevelEntity").Count() == 0)
            {
                // 绑定分录数据
                this.BindEntryData();
            }
            else
            {
                // 2、分录取缓存，并对应生成
                DynamicObjectCollection levelEntity = saveObj.GetValue<DynamicObjectCollection>("LevelEntity");
                List<string> hasKeyLst = new List<string>();
                // Rows whose level is not in the map are removed; i is stepped back so the row
                // that shifts into slot i is still checked, e.g. ["1","9","2"] drops "9" and then
                // checks "2".
                for (int i = 0; i < levelEntity.Count(); i++)
                {
                    // 存在取价参数级别
                    if (DicPriceKey.Keys.Contains(levelEntity[i]["FImportLevel"].ToString()))
                    {
                        // The description is refreshed from the map, so saved rows show the
                        // current user's language.
                        levelEntity[i]["FImportDesc"] = DicPriceKey[levelEntity[i]["FImportLevel"].ToString()];
                        hasKeyLst.Add(levelEntity[i]["FImportLevel"].ToString());
                        continue;
                    }
                    levelEntity.RemoveAt(i);
                    i--;
                }

                foreach (KeyValuePair<string, string> item in DicPriceKey)
                {
                    // 缓存中缺少的取价参数补充新行
                    if (!hasKeyLst.Contains(item.Key))
                    {
                        // New rows reuse the type of the first remaining row; FSeqId here gets the
                        // level code rather than a 1-based position.
                        DynamicObject newRow = new DynamicObject(levelEntity.FirstOrDefault().DynamicObjectType);
                        newRow["FSeqId"] = item.Key;
                        newRow["FImportLevel"] = item.Key;
                        newRow["FImportDesc"] = item.Value;
                        levelEntity.Add(newRow);
                    }
                }
                // Swapping in the reconciled object makes the saved ticks and order appear in the
                // grid.
                View.Model.DataObject = saveObj;
            }
            this.View.UpdateView();
            // Built last so its LevelEntityList reflects whichever rows were bound or reconciled
            // above.
            this.inStockEstiSetting = new HS_AutoInStockEstiSetting(View.Model, this.Model.DataObject);
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // 当前单据体行, 从0开始
            int iRow = View.Model.GetEntryCurrentRowIndex("FLevelEntity");
            switch (e.BarItemKey.ToUpperInvariant())
            {
                // 向上移动
                case "TBBTNUPROW":
                    // Row 0 cannot move up and the last row cannot move down, so ExchangeData
                    // always gets a target index inside the list.
                    if (iRow > 0)
                    {
                        this.ExchangeData(iRow, true);
                    }
                    break;
                // 向下移动
                case "TBBTNDOWNROW":
                    if (iRow < View.Model.GetEntryRowCount("FLevelEntity") - 1)
                    {
                        this.ExchangeData(iRow, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// 绑定分录数据
        /// </summary>
        protected void BindEntryData()
        {
            // One row per map entry; each gets a 1-based FSeqId, its description and code, and
            // starts unticked, written between BeginIniti and EndIniti.
            View.Model.BatchCreateNewEntryRow("FLevelEntity", DicPriceKey.Count);
            // 绑定数据
            int indexNum = 0;
            View.Model.BeginIniti();
            foreach (KeyValuePair<string, string> item in DicPriceKey)
            {
                View.Model.SetValue("FSeqId", indexNum + 1, indexNum);
                View.Model.SetValue("FImportDesc", item.Value, indexNum);
                View.Model.SetValue("FImportLevel", item.Key, indexNum);
                this.View.Model.SetValue("FCHOSE", false, indexNum);
                indexNum++;
            }
            View.Model.EndIniti();
        }

        /// <summary>
        /// 移动行
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="bMoveUp">向上移动，如果为false，则向下移动</param>
        public virtual void ExchangeData(int iRow, bool bMoveUp)
        {
            // Removes the entry and reinserts it one slot up or down, e.g. moving index 2 up puts
            // it at 1 and pushes the old index 1 to 2; every FSeqId is then renumbered 1..n in
            // list order.
            HS_AutoInStockEstiSetting.LevelEntity entity = this.inStockEstiSetting.LevelEntityList[iRow];
            this.inStockEstiSetting.LevelEntityList.Remove(entity);
            this.inStockEstiSetting.LevelEntityList.Insert(bMoveUp ? iRow - 1 : iRow + 1, entity);
            //改变序号的值
            int indexNum = 1;
            foreach (HS_AutoInStockEstiSetting.LevelEntity newEntry in this.inStockEstiSetting.LevelEntityList)
            {
                newEntry.FSeqId = indexNum.ToString();
                indexNum++;
            }
        }
    }
}
