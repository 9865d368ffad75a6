/*
 * Configures the price-source priority list used for weighted costing of serial-number sales
 * returns, in which the "-1" entry (valuation-method costing) may only be first or last.
 * AfterCreateNewData builds DicPriceKey, then fills the FLevelEntity rows either from that
 * dictionary or from the user's saved personal parameters. It then wraps the model in
 * inStockEstiSetting, which ExchangeData reorders and renumbers. AfterBindData and DataChanged
 * lock the check box on the "-1" row, and ButtonClickOkCheck rejects the "-1" entry at sequence 2
 * or 3 before saving.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxbeNo.FIN.HS.Common.BusinessEntity.HS;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 出库序列退货方向加权计算取价规则
    /// </summary>
    [Description("出库序列退货方向加权计算取价规则")]
    public class AutoOutStockReturnEstiSetEdit : AutoInStockEstiSetEdit
    {
        /// <summary>
        /// 重写获取入库取价优先取价的字典 解决序列号退货入库表头加权的取价问题0060869
        /// </summary>
        /// <returns></returns>
        protected override Dictionary<string, string> GetPriceSourceDictionary()
        {
            // Four sources keyed by the level code stored in FImportLevel: "-1" valuation-method
            // costing, "3" latest outbound price, "2" latest inbound price and "1" opening
            // weighted average price. The values are localized display texts that end up in
            // FImportDesc.
            Dictionary<string, string> handlePriceDictionary = new Dictionary<string, string>()
                        {
                            { "-1",
                            (string)new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("计价方法核算","0034861030051610",Kingdee.BOS.Resource.SubSystemType.FIN))},
                            { "3",(string)new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("最新出库价（前两期）","003043000024038", Kingdee.BOS.Resource.SubSystemType.FIN), base.Context.UserLocale.LCID) },
                            { "2", (string)new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("最新入库价（前两期）", "003043000024039", Kingdee.BOS.Resource.SubSystemType.FIN), base.Context.UserLocale.LCID) },
                            { "1",(string)new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("期初加权平均价","003043000000898", Kingdee.BOS.Resource.SubSystemType.FIN), base.Context.UserLocale.LCID) }
                        };

            // A new dictionary is built on each call, so callers may keep the result without
            // sharing it.
            return handlePriceDictionary;
        }

        /// <summary>
        /// 重写转移上下行方法 解决序列号退货入库的取价问题0060867
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="bMoveUp"></param>
        public override void ExchangeData(int iRow, bool bMoveUp)
        {
            // The row at iRow in LevelEntityList is the one being moved, and its list position is
            // taken to match its grid row.
            var current = this.inStockEstiSetting.LevelEntityList[iRow];

            // The "-1" row does not step one place; it jumps straight to either end of the list.
            if (current.FImportLevel == "-1")
            {
                //当前是计价方式核算的时候 无需进行判断上下行切换
                this.inStockEstiSetting.LevelEntityList.Remove(current);
                // After Remove, Count is the index just past the end, so moving down appends the
                // row as last and moving up inserts it as first.
                this.inStockEstiSetting.LevelEntityList.Insert(bMoveUp ? 0 : this.inStockEstiSetting.LevelEntityList.Count, current);

            }
            else
            {
                // Finds where the "-1" row sits, using its FSeqId, which is 1-based after
                // renumbering.
                var levelEntity = this.inStockEstiSetting.LevelEntityList.FirstOrDefault(a => a.FImportLevel == "-1");
                int num = Convert.ToInt16(levelEntity.FSeqId);
                // Blocks any step that would swap a neighbour with the "-1" row and push it
                // inward. For example, with "-1" at seq 1, moving seq 2 up is refused; with "-1"
                // at seq 4, moving seq 3 down is refused.
                if ((num == 1 && bMoveUp == true && Convert.ToInt16(current.FSeqId) - 1 == num) ||
                   (num != 0 && bMoveUp == false && Convert.ToInt16(current.FSeqId) + 1 == num))
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("“计价方法核算”取价规则只能设置为第一个或者最后一个！", "0034861030051611", Kingdee.BOS.Resource.SubSystemType.FIN), "", 0);
                    // Returns before any change, so the list and its numbering stay as they were.
                    return;
                }
                this.inStockEstiSetting.LevelEntityList.Remove(current);
                // Steps the row one place up or down. It relies on the UI not offering a move past
                // either end.
                this.inStockEstiSetting.LevelEntityList.Insert(bMoveUp ? iRow - 1 : iRow + 1, current);
            }
            // Renumbers every entry 1..n in its new list order, so that FSeqId stays equal to
            // position + 1 for the next move check.
            int seqId = 1;
            foreach (var entity in this.inStockEstiSetting.LevelEntityList)
            {
                entity.FSeqId = seqId.ToString();
                seqId++;
            }
        }

        /// <summary>
        /// 重写确认按钮单击之后处理保存逻辑的数据校验问题0059807
        /// </summary>
        /// <param name="objLst"></param>
        /// <returns></returns>
        public override bool ButtonClickOkCheck(List<HS_AutoInStockEstiSetting.LevelEntity> objLst)
        {
            // The base check runs first, and its failure result is returned without the extra
            // check below.
            bool checkFailed = base.ButtonClickOkCheck(objLst);
            if (checkFailed)
            {
                return checkFailed;
            }
            foreach (var item in objLst)
            {
                if (item.FImportLevel == "-1")
                {
                    // With four entries, seq 2 or 3 is a middle position, so only 1 or 4 pass for
                    // the "-1" entry.
                    if (item.FSeqId == "2" || item.FSeqId == "3")
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("“计价方法核算”取价规则只能设置为第一个或者最后一个！", "0034861030051611", Kingdee.BOS.Resource.SubSystemType.FIN), "", 0);
                        checkFailed = true;
                    }
                }
            }
            // Every offending row shows the message, and true means the save is refused.
            return checkFailed;
        }

        /// <summary>
        /// 重写绑定数据完成后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Reapplies the lock once the rows are bound, because binding may reset control
            // states.
            SetLastAveragePriceNotEdit();
        }

        /// <summary>
        /// 重写数据改变后 解决控制“取价优先设置-计价方式核算”不可修改0060867
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Runs after the base handler so the lock survives any edit that rebuilds the row
            // styles.
            SetLastAveragePriceNotEdit();
        }

        /// <summary>
        /// 重写新增之后更新界面上的分录数据 解决取价优先的问题0060867
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            Kingdee.BOS.Orm.DataEntity.DynamicObject dynamicObject = null;
            // The dictionary must be set before either branch below, since both read DicPriceKey.
            this.DicPriceKey = GetPriceSourceDictionary();
            try
            {
                // Loads the current user's saved personal parameters for this form and works on a
                // copy of them. Any exception leaves dynamicObject null, so the defaults are
                // bound.
                Kingdee.BOS.Orm.DataEntity.DynamicObject savedParameters = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(base.Context, this.View.Model.BusinessInfo, base.Context.UserId, this.View.Model.BusinessInfo.GetForm().Id, "");
                dynamicObject = Kingdee.BOS.Util.ObjectUtils.CreateCopy(savedParameters) as Kingdee.BOS.Orm.DataEntity.DynamicObject;
            }
            catch
            {
            }
            // 没有保存过个性化，直接绑定默认数据
            if (dynamicObject == null || IxbeNo.FIN.Core.BillExtension.GetValue<Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection>(dynamicObject, "LevelEntity").Any(o => string.IsNullOrWhiteSpace(IxbeNo.FIN.Core.BillExtension.GetValue<string>(o, "FImportLevel", string.Empty))) || IxbeNo.FIN.Core.BillExtension.GetValue<Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection>(dynamicObject, "LevelEntity").Count == 0)
            {
                //不用更新模型 再次设置一遍即可
                this.BindEntryData();
            }
            else
            {
                // 保存了个性化，获取个性化数据
                var levelEntry = IxbeNo.FIN.Core.BillExtension.GetValue<Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection>(dynamicObject, "LevelEntity");
                // Collects the level codes kept from the saved rows, so that only the missing ones
                // get added afterwards.
                List<String> listkey = new List<string>();
                for (int i = 0; i < levelEntry.Count; i++)
                {//先继续更新 如果当前是新增的再次加入
                    // A saved row whose level is still offered gets its description refreshed in
                    // the current locale.
                    if (DicPriceKey.Keys.Contains(levelEntry[i]["FImportLevel"].ToString()))
                    {
                        levelEntry[i]["FImportDesc"] = DicPriceKey[levelEntry[i]["FImportLevel"].ToString()];
                        listkey.Add(levelEntry[i]["FImportLevel"].ToString());
                    }
                    else
                    {
                        // Rows for levels that are no longer offered are dropped. The i-- keeps
                        // the index on the element that shifted into this slot.
                        levelEntry.RemoveAt(i);
                        i--;
                    }
                }
                foreach (var dicItem in DicPriceKey)
                {
                    if (!listkey.Contains(dicItem.Key))
                    {
                        // New rows reuse the type of an existing row, and they use the key itself
                        // as FSeqId.
                        var state = new Kingdee.BOS.Orm.DataEntity.DynamicObject(levelEntry.FirstOrDefault().DynamicObjectType);
                        state["FSeqId"] = dicItem.Key;
                        state["FImportLevel"] = dicItem.Key;
                        state["FImportDesc"] = dicItem.Value;
                        levelEntry.Add(state);
                    }
                }
                // Forces the "-1" row's check box on before the object becomes the model's data.
                this.View.Model.DataObject = UpdateDefaultData(dynamicObject);
            }
            this.View.UpdateView();
            // Rebuilt after the view update, so that ExchangeData works on the list now shown.
            this.inStockEstiSetting = new HS_AutoInStockEstiSetting(this.View.Model, this.Model.DataObject);
        }

        /// <summary>
        /// Disables FCHOSE on each FLevelEntity row whose level is "-1", so valuation-method
        /// costing cannot be unchecked. Other rows are left as they are.
        /// </summary>
        private void SetLastAveragePriceNotEdit()
        {
            string entryKey = "FLevelEntity";
            var entryEntity = View.BusinessInfo.GetEntity(entryKey);
            int entryRowCount = this.View.Model.GetEntryRowCount(entryKey);
            for (int i = 0; i < entryRowCount; i++)
            {
                var entryData = Model.GetEntityDataObject(entryEntity, i);
                if (Convert.ToString(entryData["FImportLevel"]) == "-1")
                    View.StyleManager.SetEnabled("FCHOSE", entryData, null, false);
            }
        }

        /// <summary>
        /// Creates one row per dictionary entry, in the dictionary's enumeration order, with FSeqId
        /// numbered from 1.
        /// </summary>
        private void BindEntryData()
        {
            this.View.Model.BatchCreateNewEntryRow("FLevelEntity", this.DicPriceKey.Count);
            int num = 0;
            // The values are set between BeginIniti and EndIniti as initialization, not as user
            // edits that would fire DataChanged.
            this.View.Model.BeginIniti();
            foreach (var item in this.DicPriceKey)
            {
                this.View.Model.SetValue("FSeqId", num + 1, num);
                this.View.Model.SetValue("FImportDesc", item.Value, num);
                this.View.Model.SetValue("FImportLevel", item.Key, num);
                this.View.Model.SetValue("FCHOSE", UpdateTrueOrFalse(item), num);
                num++;
            }
            this.View.Model.EndIniti();
        }
        /// <summary>
        /// Only the "-1" entry starts checked.
        /// </summary>
        private bool UpdateTrueOrFalse(KeyValuePair<string, string> value)
        {
            if (value.Key == "-1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the object unchanged when it is empty; otherwise it sets FCHOSE to true on each
        /// saved row whose level is "-1".
        /// </summary>
        private Kingdee.BOS.Orm.DataEntity.DynamicObject UpdateDefaultData(Kingdee.BOS.Orm.DataEntity.DynamicObject dyUser)
        {
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyUser))
                return dyUser;
            foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject item in (dyUser["LevelEntity"] as Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection))
            {
                if (Convert.ToString(item["FImportLevel"]) == "-1") { item["FCHOSE"] = true; }
            }
            return dyUser;
        }
    }
}
