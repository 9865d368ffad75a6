/*
 * Edit-form plug-in for a price table whose entry rows hold a material, currency, exchange rate
 * type, exchange rate, quantities and prices. Edits to the price, quantity and rate columns are
 * passed to the platform's field update service for that row. A change of currency or rate type
 * instead recomputes the row's exchange rate against DefaultCurrency. New rows get a default rate
 * type and currency first and then one rate calculation, coordinated through changedRateFlag.
 * Toolbar buttons collect the material, batch and rate type of qualifying rows, send them to an
 * ImportPriceHelper source through the ImportMode delegate, and write back currency, source price
 * and pricing unit per row, reporting rows without results as warnings.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 单价表编辑界面插件
    /// 定义根据存价取价方案的取价规则和只能修改部分字段的值
    /// </summary>
    [HotUpdate]
    [Description("单价表编辑插件")]
    public class StoragePriceEdit : AbstractBillPlugIn
    {
        #region 全局变量
        /// <summary>
        /// 业务操作对象:当前组织默认汇率类型
        /// </summary>
        long _defaultExchangeRateType;
        /// <summary>
        /// 业务操作对象:本位币
        /// </summary>
        long _defaultCurrency;
        /// <summary>
        /// Gate read by SetExchangeRate. The two default setters clear it before assigning rate
        /// type or currency, so change handling raised by those assignments skips the rate lookup.
        /// AfterCreateNewEntryRow sets it back to true once both defaults are in place, and nothing
        /// else clears it, so later user edits do recompute the rate.
        /// </summary>
        private bool changedRateFlag = true;
        #endregion

        /// <summary>
        /// Shared signature of GetPriceFromPurchase, GetPriceFromPurchaseTable and
        /// GetPriceFromSellTable, so ImportPrice can run one collection and write-back routine
        /// against any of them. The lists are parallel, and ImportPrice reads the result by row
        /// index, which is the same value it places in seqs.
        /// </summary>
        private delegate Dictionary<int, JSONObject> ImportMode(Context ctx, List<int> seqs, List<long> materialIDs, List<string> batchNOs, List<long> assPropertysList, List<long> rateType, DateTime billTime);

        //当币别改变或者日期发生改变时变动汇率
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Field keys are upper-cased before matching, so the case labels must be written in
            // upper case whatever casing the metadata uses.
            switch (e.Field.Key.ToUpperInvariant())
            {
                // A source price change runs its own update rules and also re-runs the base
                // quantity rules on the same row.
                case "FSRCPRICE":
                    {
                        this.View.InvokeFieldUpdateService("FSrcPrice", e.Row);
                        this.View.InvokeFieldUpdateService("FBaseQty", e.Row);
                        break;
                    }
                case "FSRCBASEPRICE":
                    {
                        this.View.InvokeFieldUpdateService("FSrcBasePrice", e.Row);
                        break;
                    }
                case "FBASEQTY":
                    {
                        this.View.InvokeFieldUpdateService("FBaseQty", e.Row);
                        break;
                    }
                // Currency and rate type changes both go to SetExchangeRate, which does nothing
                // while changedRateFlag is false.
                case "FCURRENCY":
                    {
                        SetExchangeRate(e.Row, changedRateFlag);
                        break;
                    }
                case "FEXCHANGERATE":
                    {
                        this.View.InvokeFieldUpdateService("FExchangeRate", e.Row);
                        break;
                    }
                case "FPRICE":
                    {
                        this.View.InvokeFieldUpdateService("FPRICE", e.Row);
                        break;
                    }
                case "FCONFIRMEDPRICE":
                    {
                        this.View.InvokeFieldUpdateService("FCONFIRMEDPRICE", e.Row);
                        break;
                    }
                case "FFEEOFSELL":
                    {
                        this.View.InvokeFieldUpdateService("FFEEOFSELL", e.Row);
                        break;
                    }
                case "FNETVALUE":
                    {
                        this.View.InvokeFieldUpdateService("FNETVALUE", e.Row);
                        break;
                    }
                case "FEXCHANGERATETYPEID":
                    {
                        SetExchangeRate(e.Row, changedRateFlag);
                        break;
                    }
            }
        }


        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            // The two working import buttons pass a different price source and a source code (1
            // for purchase, 2 for purchase price table), which ImportPrice writes to FSOURCE.
            switch (e.BarItemKey)
            {
                case "tbImportFromPurchase":
                    {
                        ImportPrice(this.Context, GetPriceFromPurchase, 1);
                        break;
                    }
                case "tbImportFromPurchaseTable":
                    {
                        ImportPrice(this.Context, GetPriceFromPurchaseTable, 2);
                        break;
                    }
                // The sales price table button only shows an informational notice that this import
                // is not implemented, and no row is changed.
                case "tbtbImportFromSellTable":
                    {
                        OperateResultCollection result = new OperateResultCollection();
                        result.Add(new OperateResult()
                        {
                            Message = ResManager.LoadKDString("按销售价目表导入尚未实现", "003043000000829", SubSystemType.ARAPFORSCM),
                            MessageType = MessageType.Normal
                        });
                        this.View.ShowOperateResult(result, "BOS_BatchTips");
                        break;
                    }

            }
        }

        [Obsolete]
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            //设置汇率类型为默认值
            SetDefaultExchangeRateType(e.Row);
            //设置币别为默认值
            SetDefaultCurrency(e.Row);
            //设置汇率
            changedRateFlag = true;
            // Rate type and currency were defaulted with the flag cleared, so their change
            // handling skipped the lookup. The flag was set true just above, so this single call
            // computes the rate from both defaults.
            SetExchangeRate(e.Row, changedRateFlag);
        }
        /// <summary>
        /// 批量新增时需要初始化,特别是基本数量大于0
        /// </summary>
        /// <param name="e"></param>
        [Obsolete]
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            int rowCount = this.Model.GetEntryRowCount("FEntity");
            // The writes are bracketed by BeginIniti and EndIniti so they are made in the model's
            // initialization mode rather than as ordinary edits.
            this.Model.BeginIniti();

            for (int i = 0; i < rowCount; i++)
            {
                // Every row, including rows that already hold quantities, is overwritten with the
                // same fixed quantity and base quantity and gets DefaultCurrency as its base
                // currency.
                this.View.Model.SetValue("FQty", 10000000, i);
                this.View.Model.SetValue("FBaseQty", 10000000, i);
                this.View.Model.SetValue("FBaseCurrency", DefaultCurrency, i);
            }

            this.Model.EndIniti();
            this.View.UpdateView("FBaseCurrency");
            // Only the base currency column is refreshed explicitly. The dirty state and the
            // DataChanged flag are then reset so this initialization does not count as a
            // modification of the bill.
            this.View.Model.ClearDirty();
            this.View.Model.DataChanged = false;
        }


        #region 动态可变属性

        /// <summary>
        /// Maps the current organization to its main organization through a service call on every
        /// read, with no caching.
        /// </summary>
        private long acctOrg => CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, this.Context.CurrentOrganizationInfo.ID);
        /// <summary>
        /// 当前组织的默认汇率类型
        /// </summary>
        private long DefaultExchangeRateType
        {
            get
            {
                // Zero counts as not loaded, so a zero lookup result is fetched again on the next
                // read, while a nonzero result is cached for the plug-in's lifetime.
                if (_defaultExchangeRateType == 0)
                {
                    _defaultExchangeRateType = GetDefaultExchangeRateType();
                }
                return _defaultExchangeRateType;
            }
        }
        /// <summary>
        /// 当前组织的本位币
        /// </summary>
        private long DefaultCurrency
        {
            get
            {
                // Returns the stored field without any lookup. This value is the target currency
                // of every rate lookup and the base currency written in AfterBindData.
                return _defaultCurrency;
            }
        }
        #endregion

        #region 根据不同的汇率类型和币别设置汇率
        /// <summary>
        /// 根据不同的汇率类型和币别设置汇率
        /// </summary>
        /// <param name="row"></param>
        /// <param name="changed"></param>
        [Obsolete]
        private void SetExchangeRate(int row, bool changed)
        {
            // With changed false, the row keeps whatever rate it already has.
            if (!changed)
            {
                return;
            }
            object currencyValue = this.View.Model.GetValue("FCURRENCY", row);
            object rateTypeValue = this.View.Model.GetValue("FExchangeRateTypeID", row);
            // Both a currency and a rate type must be selected; if either is empty, the rate is
            // left untouched.
            if (currencyValue != null && rateTypeValue != null)
            {
                // Converts from the row currency to DefaultCurrency with the selected rate type,
                // passing the current system date for both date arguments, so the bill date plays
                // no part. The result carries the rate as Key and its decimal places as Value.
                KeyValuePair<decimal, int> exchangeRate = CommonServiceHelper.GetExchangeBusRateAndDecimal(this.Context,
                    Convert.ToInt64((currencyValue as DynamicObject)["Id"]), DefaultCurrency,
                    Convert.ToInt64((rateTypeValue as DynamicObject)["Id"]), TimeServiceHelper.GetSystemDateTime(this.View.Context), TimeServiceHelper.GetSystemDateTime(this.View.Context));
                this.View.Model.SetValue("FExchangeRate", exchangeRate.Key, row);
                // For example, a result of (7.1234, 4) sets FExchangeRate to 7.1234 and makes that
                // row's editor show four decimals.
                this.View.GetFieldEditor<DecimalFieldEditor>("FExchangeRate", row).Scale = Convert.ToInt16(exchangeRate.Value);
            }
        }
        #endregion





        /// <summary>
        /// 导入市价
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mode"></param>
        /// <param name="modeEnum"></param>
        [Obsolete]
        private void ImportPrice(Context ctx, ImportMode mode,int modeEnum)
        {
            // Builds parallel lists for the rows to price: seqs holds the zero-based row index,
            // and materialIDs, batchNOs and rateTypes hold that row's values at the same position.
            int rowCount = this.Model.GetEntryRowCount("FEntity");

            List<int> seqs = new List<int>();
            List<long> materialIDs = new List<long>();
            List<string> batchNOs = new List<string>();
            List<long> rateTypes = new List<long>();


            //需求如果只导入新增物料的时候处理、
            if (Convert.ToBoolean(this.Model.GetValue("FOnlyImportNewMaterial")))
            {
                // With the only-new-material option set, a row is sent only if it has a material
                // and its price is still zero. Otherwise every row with a material is sent, and
                // rows without a material are never sent.
                for (int i = 0; i < rowCount; i++)
                {
                    DynamicObject material = this.Model.GetValue("FMaterialID",i) as DynamicObject;
                    if (material != null && Convert.ToDecimal(this.View.Model.GetValue("FPrice",i)) == 0)
                    {
                        seqs.Add(i);
                        materialIDs.Add(Convert.ToInt64(material["Id"]));
                        object batchNOValue = this.Model.GetValue("FBatchNO",i);
                        // A missing batch number is sent as an empty string so that all lists keep
                        // the same length.
                        batchNOs.Add(batchNOValue == null ? string.Empty : batchNOValue.ToString());
                        object rateTypeValue = this.Model.GetValue("FExchangeRateType",i);
                        // An empty rate type falls back to DefaultExchangeRateType.
                        long rateType = rateTypeValue == null ? this.DefaultExchangeRateType : Convert.ToInt64(rateTypeValue);

                        rateTypes.Add(rateType);
                    }
                }
            }
            else
            {
                for (int i = 0; i < rowCount; i++)
                {
                    DynamicObject material = this.Model.GetValue("FMaterialID",i) as DynamicObject;
                    if (material != null)
                    {
                        seqs.Add(i);
                        materialIDs.Add(Convert.ToInt64(material["Id"]));
                        object batchNOValue = this.Model.GetValue("FBatchNO", i);
                        batchNOs.Add(batchNOValue == null ? string.Empty : batchNOValue.ToString());
                        object rateTypeValue = this.Model.GetValue("FExchangeRateType", i);
                        long rateType = rateTypeValue == null ? this.DefaultExchangeRateType : Convert.ToInt64(rateTypeValue);
                        rateTypes.Add(rateType);
                    }
                   
                }
            }

            // If no row qualifies, the method returns without calling the source or showing any
            // message.
            if (materialIDs.Count > 0)
            {
                // The auxiliary property list is always sent empty, and the header date FDate is
                // used as the pricing date.
                Dictionary<int, JSONObject> resultList = mode(ctx, seqs, materialIDs, batchNOs, new List<long>(), rateTypes, Convert.ToDateTime(this.Model.GetValue("FDate")));

                OperateResultCollection results = new OperateResultCollection();
                if (resultList != null)
                {
                    // The write-back walks every row, not only the submitted ones. A row skipped
                    // during collection therefore also gets a "no price information" warning
                    // unless the source returns an entry for its index.
                    for (int i = 0; i < rowCount; i++)
                    {
                        if (resultList.ContainsKey(i))
                        {
                            // A zero pricing unit adds a warning but still lets currency, price
                            // and unit be written. Messages show i + 1, so index 0 appears as row
                            // 1.
                            long unitID = (long)resultList[i]["UnitID"];
                            if (unitID == 0)
                            {
                                results.Add(new OperateResult()
                                {
                                    Message = string.Format(ResManager.LoadKDString("此次导入操作中,第{0}行市价未被导入,可能原因:数据源没有该物料的计价单位", "003043000000832", SubSystemType.ARAPFORSCM), i + 1),
                                    MessageType = MessageType.Warning
                                });
                            }


                            this.Model.SetValue("FCURRENCY", resultList[i]["CurrencyID"], i);
                            this.Model.SetValue("FSrcPrice", resultList[i]["Price"], i);
                            this.Model.SetValue("FCalUnit", unitID, i);
                            // After the unit's own update rules run, FSOURCE is assigned without a
                            // row index, so each imported row writes the mode code to the same
                            // target rather than to its own row.
                            this.View.InvokeFieldUpdateService("FCalUnit", i);
                            //赋值价格来自
                            this.Model.SetValue("FSOURCE", modeEnum);
                        }
                        else
                        {
                            // A row with no entry in the result keeps its current values and is
                            // reported as lacking price information.
                            results.Add(new OperateResult()
                            {
                                Message = string.Format(ResManager.LoadKDString("此次导入操作中,第{0}行市价未被导入,可能原因:数据源没有该物料的价格信息", "003043000000835", SubSystemType.ARAPFORSCM), i + 1),
                                MessageType = MessageType.Warning
                            });
                        }
                    }
                }
                else
                {
                    // A null result from the source means no prices at all, and every row of the
                    // entry gets a warning.
                    for (int i = 0; i < rowCount; i++)
                    {
                        results.Add(new OperateResult()
                        {
                            Message = string.Format(ResManager.LoadKDString("此次导入操作中,第{0}行市价未被导入,可能原因:数据源没有该物料的价格信息", "003043000000835", SubSystemType.ARAPFORSCM), i + 1),
                            MessageType = MessageType.Warning
                        });
                    }
                }

                // All warnings are shown together in one batch tips dialog, and only if there is
                // at least one.
                if (results.Count > 0)
                {
                    this.View.ShowOperateResult(results, "BOS_BatchTips");
                }
            }
        }

        /// <summary>
        /// 从采购获取计价单位，币别，价格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="seqs"></param>
        /// <param name="materialIDs"></param>
        /// <param name="batchNOs"></param>
        /// <param name="assPropertysList"></param>
        /// <param name="rateType"></param>
        /// <param name="billTime"></param>
        private Dictionary<int, JSONObject> GetPriceFromPurchase(Context ctx, List<int> seqs, List<long> materialIDs, List<string> batchNOs, List<long> assPropertysList, List<long> rateType, DateTime billTime)
        {
            // Passes all arguments unchanged to ImportPriceHelper; the purchase import button
            // binds it with source code 1.
            return ImportPriceHelper.GetPriceFromPurchase(ctx, seqs, materialIDs, batchNOs, assPropertysList, rateType, billTime);
        }
        /// <summary>
        ///  从采购价目表获取计价单位，币别，价格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="seqs"></param>
        /// <param name="materialIDs"></param>
        /// <param name="batchNOs"></param>
        /// <param name="assPropertysList"></param>
        /// <param name="rateType"></param>
        /// <param name="billTime"></param>
        private Dictionary<int, JSONObject> GetPriceFromPurchaseTable(Context ctx, List<int> seqs, List<long> materialIDs, List<string> batchNOs, List<long> assPropertysList, List<long> rateType, DateTime billTime)
        {
            // Passes all arguments unchanged to ImportPriceHelper; the purchase price table button
            // binds it with source code 2.
            return ImportPriceHelper.GetPriceFromPurchaseTable(ctx, seqs, materialIDs, batchNOs, assPropertysList, rateType, billTime);
        }

        /// <summary>
        /// 从销售价目表获取计价单位，币别，价格
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="seqs"></param>
        /// <param name="materialIDs"></param>
        /// <param name="batchNOs"></param>
        /// <param name="assPropertysList"></param>
        /// <param name="rateType"></param>
        /// <param name="billTime"></param>
        private Dictionary<int, JSONObject> GetPriceFromSellTable(Context ctx, List<int> seqs, List<long> materialIDs, List<string> batchNOs, List<long> assPropertysList, List<long> rateType, DateTime billTime)
        {
            // Passes all arguments unchanged to ImportPriceHelper.GetPriceFromSellTable and
            // matches the ImportMode signature.
            return ImportPriceHelper.GetPriceFromSellTable(ctx, seqs, materialIDs, batchNOs, assPropertysList, rateType, billTime);
        }

        #region  本位币处理


        /// <summary>
        /// 设置新增或者导入时的默认币别（本位币）
        /// </summary>
        /// <param name="row"></param>
        private void SetDefaultCurrency(int row)
        {
            long currencyID = this.DefaultCurrency;

            // The flag is cleared before the currency is assigned so the resulting change handling
            // skips the rate lookup. AfterCreateNewEntryRow restores the flag afterwards.
            changedRateFlag = false;
            this.View.Model.SetValue("FCURRENCY", currencyID, row);
        }
        #endregion

        #region 汇率类型
        /// <summary>
        /// 获得当前组织常用的汇率类型
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        private long GetDefaultExchangeRateType()
        {
            // Returns zero in all cases, which DefaultExchangeRateType treats as not yet loaded.
            return 0;
        }


        /// <summary>
        /// 设置新增或者导入时的默认汇率类型（当前组织的常用汇率类型）
        /// </summary>
        /// <param name="row"></param>
        private void SetDefaultExchangeRateType(int row)
        {
            // The flag is cleared for the same reason as in SetDefaultCurrency.
            // AfterCreateNewEntryRow calls this method first, then SetDefaultCurrency, and then
            // sets the flag back to true.
            changedRateFlag = false;
            this.View.Model.SetValue("FExchangeRateTypeID", DefaultExchangeRateType, row);
        }
        #endregion








    }
}
