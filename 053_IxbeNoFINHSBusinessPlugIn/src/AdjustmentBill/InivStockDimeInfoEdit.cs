/*
 * Fills a grid of inventory stock-dimension balances from a service query and hands the rows the
 * user ticks back to the parent form. When the form is opened from a parent, AfterCreateNewData
 * copies the parent's accounting system, organization, policy, currency and any dimension filters
 * into the header, and runs the query if a filter arrived. Both search buttons first check the
 * price and amount ranges, then refresh the visible columns, then query. BindEntryData packs the
 * header into an OperateOption, calls the service, and works out each row's adjustment under two
 * auto-adjust options that exclude each other. SHowHideFields loads the user's saved column list
 * and row limit; maxRow carries that limit into the query, and showField caches the last column
 * set applied. The ReturnData operation returns only checked rows and asks for confirmation when
 * any adjusted price is negative.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.FIN.HS.Business.PlugIn.AdjustmentBill
{
    /// <summary>
    /// 存货库存维度余额查询客户端插件
    /// </summary>
    
    [Description("存货库存维度余额查询客户端插件")]
    public class InivStockDimeInfoEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Key of the result grid. BindEntryData clears and refills it, ReturnData reads the
        /// checked rows from it, and SHowHideFields walks its fields to set column visibility.
        /// </summary>
        const string entityKey = "FEntity";
        /// <summary>
        /// 最大查询行数
        /// </summary>
        int maxRow = 1000;
        /// <summary>
        /// Upper-case keys of the columns last made visible. It stays null until the first
        /// SHowHideFields call, which compares against it so column styles are only reapplied when
        /// the set changes.
        /// </summary>
        HashSet<string> showField;
        /// <summary>
        /// 初始化事件，基类函数一套完整的流程开始前被调用，可以修改基类函数的一些参数设置，比如是否显示销售组织
        /// </summary>
        /// <param name="e">参数事件对象</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Binds the form to the parameter form whose per-user settings SHowHideFields later
            // loads for the column list and the row limit.
            View.BusinessInfo.GetForm().ParameterObjectId = "HS_InIvStockDimeInfoPara";
        }
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e">参数事件对象</param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            //点击过滤按钮
            base.ButtonClick(e);
            switch (e.Key)
            {
                // Both search buttons take one path. The range check comes first, so an inverted
                // range stops the query. SHowHideFields runs before BindEntryData because it may
                // reload maxRow, which the query sends as its row limit.
                case "FBUTTONSEARCH":
                case "FBUTTONSENIORSEARCH":
                    if (CheckBeginEndAmount())
                    {
                        SHowHideFields();
                        BindEntryData();
                    }

                    break;
                // FMOREFILTER switches to the expanded filter layout and FFILTER switches back to
                // the compact one.
                case "FMOREFILTER":
                    ShowMoreFilter(true);
                    break;
                case "FFILTER":
                    ShowMoreFilter(false);
                    break;

                default:
                    break;
            }
        }
        /// <summary>
        /// 新建后事件
        /// </summary>
        /// <param name="e">参数事件对象</param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            //如果是从列表界面过来，可以直接获取核算维度查询
            if (View.OpenParameter == null || View.ParentFormView == null)
            {
                // Defaults are only taken from the parent when the form is opened from a parent
                // view with open parameters; otherwise the user fills the header by hand.
                return;
            }
            //根据参数设置默认值
            var systemId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("FACCTGSYSTEMID"));
            var orgId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("FACCTGORGID"));
            var policyId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("FACCTPOLICYID"));
            var currencyId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("FCURRENCYID"));
            var busType = Convert.ToString(View.OpenParameter.GetCustomParameter("FBUSINESSTYPE"));
            int curYear = 0;
            int curPeriod = 0;
            // The current year and period come back through the out parameters for the given
            // system, organization and policy, and are written to FYEAR and FPERIOD below.
            CommonBusinessUtils.GetSystemCurYearPeriod(this.Context,systemId,orgId, policyId, out curYear, out curPeriod);
            View.Model.SetValue("FACCTGSYSTEMID", systemId);
            View.Model.SetValue("FACCTGORGID", orgId);
            View.Model.SetValue("FACCTPOLICYID", policyId);
            View.Model.SetValue("FYEAR", curYear);
            View.Model.SetValue("FPERIOD", curPeriod);
            View.Model.SetValue("FCURRENCYID", currencyId);
            // The parent's business type is stored in FENDINITKEY, which BindEntryData later sends
            // to the service as the closing flag.
            View.Model.SetValue("FENDINITKEY", busType);
            //根据是否有维度相关条件，系统自动查询
            var parameters = View.OpenParameter.GetCustomParameters();
            // Records whether any dimension filter arrived. Material and stock are written to both
            // their single and multi-select fields, lot and BOM only to the multi-select field,
            // and the MTO number only to the text field.
            bool isHaveFilter = false;
            if (parameters.ContainsKey("FMATERIALID"))
            {
                isHaveFilter = true;
                View.Model.SetValue("FMATERIALIDS", parameters["FMATERIALID"]);
                View.Model.SetValue("FMATERIALIDS_MORE", parameters["FMATERIALID"]);
            }
            if (parameters.ContainsKey("FLOTID"))
            {
                isHaveFilter = true;
                View.Model.SetValue("FLOTIDS_MORE", parameters["FLOTID"]);
            }
            if (parameters.ContainsKey("FSTOCKID"))
            {
                isHaveFilter = true;
                View.Model.SetValue("FSTOCKIDS", parameters["FSTOCKID"]);
                View.Model.SetValue("FSTOCKIDS_MORE", parameters["FSTOCKID"]);
            }
            if (parameters.ContainsKey("FBOMID"))
            {
                isHaveFilter = true;
                View.Model.SetValue("FBOMIDS_MORE", parameters["FBOMID"]);
            }
            if (parameters.ContainsKey("FMTONO"))
            {
                isHaveFilter = true;
                View.Model.SetValue("FMTONOS", parameters["FMTONO"]);
            }
            // The automatic query runs only when at least one filter was passed in, which matches
            // BindEntryData's own rule that material, stock, lot, BOM or MTO number must be set.
            if (isHaveFilter)
            {
                //有过滤条件于是就触发回车查询
                BindEntryData();

            }
        }
        /// <summary>
        /// 界面模型的数据加载完执行的事件(在加载视图数据的方法中，先触发）
        /// </summary>
        /// <param name="e">参数事件对象</param>
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            // Column visibility is applied when the model is built, so the saved layout shows
            // before any search. The call can also replace maxRow.
            this.SHowHideFields();
            var button = View.GetControl<Button>("FBUTTONSEARCH");
            button.SetCustomPropertyValue("StyleKey", "BlueButtonStyle");
            var seniorSearchButton = View.GetControl<Button>("FBUTTONSENIORSEARCH");
            seniorSearchButton.SetCustomPropertyValue("StyleKey", "BlueButtonStyle");
            // The form starts in the compact filter layout.
            this.ShowMoreFilter(false);
            //关联属性组
            View.GetControl("FAUXPROPIDS").Enabled = false;
            View.GetControl("FSTOCKLOCIDS").Enabled = false;
        }
        /// <summary>
        /// 操作成功后事件，只有在操作成功后才会被触发；如果操作失败，则不会触发。
        /// </summary>
        /// <param name="e">参数事件对象</param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Only the ReturnData operation is handled here; every other operation passes through
            // to the base class.
            if (e.Operation.Operation == "ReturnData")
            {
                #region 检查分录有值
                Entity entity = View.Model.BusinessInfo.GetEntity(entityKey);
                DynamicObjectCollection datas = View.Model.GetEntityDataObject(entity);
                if (ListUtils.IsEmpty(datas))
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("请您先选择需要调整的维度行，再点击返回数据。", "0034861000027174", SubSystemType.FIN), "");
                    return;
                }
                // A row counts as chosen only when its CHECKBOX value converts to true.
                List<DynamicObject> selectRows = datas.Where(i => Convert.ToBoolean(i["CHECKBOX"])).Select(v => v).ToList();
                if (ListUtils.IsEmpty(selectRows))
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("请您先选择需要调整的维度行，再点击返回数据。", "0034861000027174", SubSystemType.FIN), "");
                    return;
                }
                // Collects the SEQ numbers of checked rows whose adjusted price is below zero. For
                // example, rows 2 and 5 appear in the message as "2,5".
                var priceRangeEnd = selectRows.Where(i => Convert.ToDecimal(i["AfterAdjPrice"])<0).Select(k => Convert.ToInt32(k["SEQ"])).ToList();
                if (!ListUtils.IsEmpty(priceRangeEnd))
                {                  
                    string msg = string.Format(ResManager.LoadKDString("所选数据行号[{0}]调整后单价小于0，调整后可能导致存货余额异常，请确认是否继续？", "0034861000021659", SubSystemType.FIN), String.Join(",", priceRangeEnd));
                    // The confirmation is asynchronous. The callback returns the rows and closes
                    // the form only on Yes. The return after this call keeps the unconditional
                    // return-and-close below from running while the user decides.
                    this.View.ShowWarnningMessage(msg, string.Empty,  MessageBoxOptions.YesNo,
                        result =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                this.View.ReturnToParentWindow(selectRows);
                                this.View.Close();
                                return;
                            }
                            return;
                        }, MessageBoxType.Advise);
                    return;
                }
                #endregion
                // When no checked row has a negative adjusted price, the checked rows go straight
                // back and the form closes.
                this.View.ReturnToParentWindow(selectRows);                

                this.View.Close();
            }
        }
        /// <summary>
        /// 列表类基础资料F7字段在弹窗页面选择基础资料之前触发的事件
        /// </summary>
        /// <param name="e">参数事件对象</param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            //添加动态过滤条件
            var filterString = string.Empty;
            // Each case narrows the lookup list. filterString is applied only if a case set it, so
            // the stock case changes only the display options.
            switch (e.FieldKey)
            {
                case "FMATERIALIDS_MORE"://物料
                case "FBOMIDS_MORE"://BOM版本
                    // For material and BOM lookups, the used-only view is turned off and
                    // UseMutiOrg sets the organization scope from the accounting system and
                    // organization. BOMs are also limited to FBOMCATEGORY '1'.
                    e.IsShowUsed = false;
                    long systemId = this.View.Model.GetBaseDataID("FACCTGSYSTEMID", 0);
                    long orgId = this.View.Model.GetBaseDataID("FACCTGORGID", 0);
                    CommonBusinessUtils.UseMutiOrg(this.Context, systemId, orgId, e, e.FieldKey);
                    if (e.FieldKey == "FBOMIDS_MORE")
                    {
                        filterString = " FBOMCATEGORY = '1' ";
                    }
                    break;
                case "FLOTIDS_MORE"://批号
                    //辅助资料帐簿查询业务组织中允许使用该帐簿的业务组织
                    long acctSystemIdValue = this.View.Model.GetBaseDataID("FACCTGSYSTEMID", 0);
                    long acctOrgIdValue = this.View.Model.GetBaseDataID("FACCTGORGID", 0);
                    // Lots are limited to the business organizations that the helper returns for
                    // the accounting system and organization. An empty list gives " 1=2 ", which
                    // matches nothing, so no lots are offered. Organizations 100 and 101 give
                    // "FBIZTYPE = '1' and FUSEORGID in (100,101)".
                    List<long> allowInOrgId = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetOrgIdsdByAccountOrgId(this.Context, acctSystemIdValue, acctOrgIdValue);
                    if (ListUtils.IsEmpty(allowInOrgId))
                    {
                        filterString = " 1=2 ";
                        break;
                    }
                    filterString = string.Format(" FBIZTYPE = '1' and FUSEORGID in ({0})", string.Join(",", allowInOrgId));                    
                    break;
                case "FSTOCKIDS_MORE"://仓库
                    // Organization isolation is switched off for the stock lookup so that stocks
                    // are not limited to one organization. The cast expects the lookup to be shown
                    // through a list show parameter.
                    e.IsShowUsed = false;
                    ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;
                    break;
                default:
                    break;
            }
            if (!string.IsNullOrWhiteSpace(filterString))
            {
                e.ListFilterParameter.Filter = filterString;
            }
        }
        /// <summary>
        /// 字段值改变事件
        /// </summary>
        /// <param name="e">一个包含事件数据的对象</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The two auto-adjust flags exclude each other. Ticking one clears the other, and
            // unticking one leaves the other as it is.
            if (e.Field.Key == "FAutoAdjByPrice")
            {
                //根据价格自动调整金额 与根据核算维度价格自动调整金额不能共用
                if (Convert.ToBoolean(e.NewValue))
                {
                    this.View.Model.SetValue("FAutoAdjByDimePrice", false);
                }                
            }
            else if (e.Field.Key == "FAutoAdjByDimePrice")
            {
                if (Convert.ToBoolean(e.NewValue))
                {
                    this.View.Model.SetValue("FAutoAdjByPrice",false);            
                    
                }
            }
            // If exactly one material is chosen, its id is copied into FMATERIALIDS and the
            // auxiliary property is enabled and cleared. If none or several are chosen, the
            // auxiliary property is cleared and disabled, so it can only filter a single material.
            if (e.Field.Key == "FMATERIALIDS_MORE") //="物料",2022-7-4提出：物料控制单选 
            {
                var materials = (DynamicObjectCollection)this.View.Model.GetValue("FMATERIALIDS_MORE");
                if (!ListUtils.IsEmpty(materials))
                {
                    if (materials.Count == 1)
                    {
                        this.View.Model.SetValue("FMATERIALIDS", materials[0]["MATERIALIDS_MORE_Id"]);
                        //物料单选时，辅助属性可启用
                        this.View.GetControl("FAUXPROPIDS").Enabled = true;
                        //清空辅助属性，避免辅助属性录入物料不是选中物料的辅助属性
                        View.Model.SetValue("FAUXPROPIDS", null);
                    }
                    else
                    {
                        this.View.Model.SetValue("FAUXPROPIDS", null);
                        this.View.GetControl("FAUXPROPIDS").Enabled = false;
                    }
                }
                else
                {
                    this.View.Model.SetValue("FAUXPROPIDS", null);
                    this.View.GetControl("FAUXPROPIDS").Enabled = false;
                }
            }
            // Stock location follows the same rule on stock: one stock copies its id into
            // FSTOCKIDS and clears and enables the location; none or several clear and disable it.
            if (e.Field.Key == "FSTOCKIDS_MORE") //="仓库",2022-7-6提出：仓库控制单选 
            {
                var stocks = (DynamicObjectCollection)this.View.Model.GetValue("FSTOCKIDS_MORE");
                if (!ListUtils.IsEmpty(stocks))
                {
                    if (stocks.Count == 1)
                    {
                        this.View.Model.SetValue("FSTOCKIDS", stocks[0]["STOCKIDS_MORE_ID"]);
                        //增加默认带出仓位清空
                        this.View.Model.SetValue("FSTOCKLOCIDS", null);
                        //单选时，仓位可启用
                        this.View.GetControl("FSTOCKLOCIDS").Enabled = true;
                    }
                    else
                    {
                        this.View.Model.SetValue("FSTOCKLOCIDS", null);
                        this.View.GetControl("FSTOCKLOCIDS").Enabled = false;
                    }
                }
                else
                {
                    this.View.Model.SetValue("FSTOCKLOCIDS", null);
                    this.View.GetControl("FSTOCKLOCIDS").Enabled = false;
                }
            }
        }
        /// <summary>
        /// 绑定分录数据
        /// </summary>
        private void BindEntryData()
        {
            //构造变量传入
            OperateOption op = OperateOption.Create();
            //核算体系
            var systemId = this.View.Model.GetBaseDataID("FACCTGSYSTEMID", 0);
            //组织
            var orgId = this.View.Model.GetBaseDataID("FACCTGORGID", 0);
            //核算策略
            var policyId = this.View.Model.GetBaseDataID("FACCTPOLICYID", 0);
            //期末标识
            string closeKey = Convert.ToString(this.View.Model.GetValue("FENDINITKEY"));
            // Every header value travels to GetInivStockDimeInfo as an OperateOption variable.
            // MAXROWCOUNT carries maxRow, which is 1000 unless SHowHideFields loaded the user's
            // MaxCount.
            op.SetVariableValue("FACCTGSYSTEMID", systemId);
            op.SetVariableValue("FACCTGORGID", orgId);
            op.SetVariableValue("FACCTPOLICYID", policyId);
            op.SetVariableValue("FENDINITKEY", closeKey);
            op.SetVariableValue("MAXROWCOUNT", maxRow);

            string errMsg = string.Empty;
            #region 多选的字段
            //物料
            var materialIds = (DynamicObjectCollection)this.View.Model.GetValue("FMATERIALIDS_MORE");
            // Materials are sent as numbers read from each referenced material's Number. Stocks,
            // lots and BOMs are sent as ids.
            if (!ListUtils.IsEmpty(materialIds))
            {
                List<string> ids = new List<string>();
                foreach (DynamicObject dy in materialIds)
                {
                    var obj = dy["MATERIALIDS_MORE"] as DynamicObject;
                    ids.Add(obj["Number"].ToString());
                }
                op.SetVariableValue("FMATNUMBER", ids);
            }
            //仓库
            var stockIds = (DynamicObjectCollection)this.View.Model.GetValue("FSTOCKIDS_MORE");
            if (!ListUtils.IsEmpty(stockIds))
            {
                List<long> ids = new List<long>();
                foreach (DynamicObject dy in stockIds)
                {
                    ids.Add(Convert.ToInt64(dy["STOCKIDS_MORE_Id"]));
                }
                op.SetVariableValue("FSTOCKID", ids);
            }
            //批号FLOTIDS
            var lotIds = (DynamicObjectCollection)this.View.Model.GetValue("FLOTIDS_MORE");
            if (!ListUtils.IsEmpty(lotIds))
            {
                List<long> ids = new List<long>();
                foreach (DynamicObject dy in lotIds)
                {
                    ids.Add(Convert.ToInt64(dy["LOTIDS_MORE_Id"]));
                }
                op.SetVariableValue("FLOTID", ids);
            }
            //物料清单"FBOMIDS"
            var bomIds = (DynamicObjectCollection)this.View.Model.GetValue("FBOMIDS_MORE");
            if (!ListUtils.IsEmpty(bomIds))
            {
                List<long> ids = new List<long>();
                foreach (DynamicObject dy in bomIds)
                {
                    ids.Add(Convert.ToInt64(dy["BOMIDS_MORE_Id"]));
                }
                op.SetVariableValue("FBOMID", ids);
            } 
            #endregion
            //仓位
            var stocloc = this.View.Model.GetValue("FSTOCKLOCIDS") as DynamicObject;
            // Stock location and auxiliary property hold single values and are sent only when they
            // are set.
            if (stocloc != null)
            {
                op.SetVariableValue("FSTOCKLOCID", Convert.ToInt64(stocloc["ID"]));
            }
            //属性
            var audxPrId = this.View.Model.GetValue("FAUXPROPIDS") as DynamicObject;
            if (audxPrId != null)
            {
                op.SetVariableValue("FAUXPROPID", Convert.ToInt64(audxPrId["ID"]));
            }
            //计划跟踪号
            var planTrackNoString = Convert.ToString(this.View.Model.GetValue("FMTONOS"));
            if (!string.IsNullOrWhiteSpace(planTrackNoString))
            {
                op.SetVariableValue("FMTONO", planTrackNoString);
            }
            // If none of the five dimension filters is set, a message is shown and no query runs.
            // The grid keeps its old rows because DeleteEntryData has not been reached yet.
            if (ListUtils.IsEmpty(materialIds) && ListUtils.IsEmpty(stockIds) && ListUtils.IsEmpty(lotIds)&& ListUtils.IsEmpty(bomIds)&& string.IsNullOrWhiteSpace(planTrackNoString))
            {
                View.ShowMessage(ResManager.LoadKDString("请至少在[物料、仓库、批号、BOM版本、计划跟踪号]中设置一个过滤条件查询！", "0034861000022190", SubSystemType.FIN));
                return;
            }
            //结存金额
            decimal amountRangeEnd = Convert.ToDecimal(this.View.Model.GetValue("FAmountRangeEnd"));
            decimal amountRange = Convert.ToDecimal(this.View.Model.GetValue("FAmountRange"));
            //结存单价
            decimal priceRangeEnd = Convert.ToDecimal(this.View.Model.GetValue("FPriceRangeEnd"));
            decimal priceRange = Convert.ToDecimal(this.View.Model.GetValue("FPriceRange"));
            // A range pair is sent only when at least one of its bounds is non-zero, so both
            // bounds at 0 mean no range filter.
            if (amountRange != 0 || amountRangeEnd != 0)
            {
                op.SetVariableValue("FAMOUNTRANGE", amountRange);
                op.SetVariableValue("FAMOUNTRANGEEND", amountRangeEnd);
            }
            if (priceRange != 0 || priceRangeEnd != 0)
            {
                op.SetVariableValue("FPRICERANGE", priceRange);
                op.SetVariableValue("FPRICERANGEEND", priceRangeEnd);
            }
            
            bool isCalAfterPriceByAmountAndQty = Convert.ToBoolean(this.View.Model.GetValue("FAutoAdjByDimePrice"));
            // The dimension-price flag is sent to the service and is also read below to choose how
            // each row is calculated.
            op.SetVariableValue("FAUTOADJBYDIMEPRICE", isCalAfterPriceByAmountAndQty);
            //存货库存维度信息
            DynamicObjectCollection col = HS.ServiceHelper.InivStockDimeInfoServiceHelper.GetInivStockDimeInfo(this.Context, op);
            // Old rows are removed before the result is checked, so an empty result leaves an
            // empty grid.
            this.Model.DeleteEntryData(entityKey);
            if (ListUtils.IsEmpty(col))
            {
                return;
            }
            var entity = this.View.Model.BusinessInfo.GetEntity(entityKey);
            var datas = this.View.Model.GetEntityDataObject(entity);
            // Rows are added straight to the entity collection between BeginIniti and EndIniti.
            // After that, references are loaded and the grid view is refreshed.
            this.View.Model.BeginIniti();
            int seq = 1;
            var currencyId = this.View.Model.GetBaseDataID("FCurrencyID", 0);
            int dpQty = 0;
            // The method returns the price precision and gives the quantity-side precision through
            // dpQty. Prices are rounded with currencyPrecision and amounts with dpQty, both using
            // the currency's round type.
            int currencyPrecision = PublicServiceHelper.GetCurrencyDecimal(this.Context, currencyId, out dpQty);
            var currencyRound = CurrencyServiceHelper.GetCurrencyRoundType(this.Context, currencyId);
            //填充数据到模型
            bool isAutoAdjAccount = Convert.ToBoolean(this.View.Model.GetValue("FAutoAdjAmount"));//自动调整金额
            bool isAutoAdjPrice = Convert.ToBoolean(this.View.Model.GetValue("FAutoAdjByPrice"));//根据价格自动调整金额
            decimal setAfterPrice = Convert.ToDecimal(this.View.Model.GetValue("FSetAfterPrice"));//设置调整后的存货单价
            foreach (var item in col)
            {
                var dy = new DynamicObject(entity.DynamicObjectType);
                // SEQ numbers rows from 1 in the order the service returns them. The
                // negative-price warning in ReturnData shows this number.
                dy["SEQ"] = seq++;

                dy["MATERIALID_ID"] = item["FMATERIALID"];
                dy["CARGOOWNERID_ID"] = item["FCARGOOWNERID"];
                dy["STOCKORGID_ID"] = item["FSTOCKORGID"];
                dy["STOCKID_ID"] = item["FSTOCKID"];
                dy["LOTID_ID"] = item["FLOT"];
                dy["BOMID_ID"] = item["FBOMID"];
                dy["MTONO"] = item["FMTONO"];
                dy["UTILID_ID"] = item["FBASEUNITID"];
                dy["STOCKSTATUSID_ID"] = item["FSTOCKSTATUSID"];
                decimal qty = Convert.ToDecimal(item["FQTY"]);
                decimal amount =  Convert.ToDecimal(item["FAMOUNT"]) ;
                decimal adjAmount = 0;
                // Without an adjustment option the row stays unadjusted: the adjusted amount
                // equals the balance amount, and the price is amount divided by quantity, or 0
                // when the quantity is 0. For amount 100, quantity 3 and 2-decimal round-half-up,
                // the price is 33.33.
                decimal afterAdjAmount = amount;
                decimal afterAdjPrice = qty == 0 ? 0 : FieldFormatterUtil.MathRound(afterAdjAmount / qty, currencyRound, currencyPrecision);
                // Dimension-price mode is checked first. A zero quantity moves the whole amount
                // into the adjustment and sets the adjusted amount and price to 0.
                if (isCalAfterPriceByAmountAndQty)
                {
                    if (qty==0)
                    {
                        adjAmount = amount;
                        afterAdjAmount = 0;
                        afterAdjPrice = 0;
                    }
                    else
                    {
                        // The dimension price is dimeAmount divided by dimeQty, rounded. Only a
                        // positive value replaces the defaults. For dimeAmount 500 and dimeQty 50
                        // the price is 10, so with quantity 3 and amount 36 the adjusted amount is
                        // 30 and the adjustment is 6.
                        var dimeQty = Convert.ToDecimal(item["FDimeQTY"]);
                        var dimeAmount = Convert.ToDecimal(item["FDimeAmount"]);
                        if (dimeQty != 0)
                        {
                            //维度单价=SUM(维度金额)/SUM(维度数量)，取值分录【期初/期末库存余额表】
                            //如果维度单价>0则取值为调整后单价，调整后金额=调整后单价*余额数量；     
                            decimal afterAdjPriceByDime = FieldFormatterUtil.MathRound(dimeAmount / dimeQty, currencyRound, currencyPrecision);  
                            //如果维度单价=0则取调整后单价=存货核算余额明细单价=结存金额/结存数量，调整后金额=调整后单价*余额数量
                            if (afterAdjPriceByDime > 0)
                            {
                                afterAdjAmount = FieldFormatterUtil.MathRound(afterAdjPriceByDime * qty, currencyRound, dpQty);
                                adjAmount = amount - afterAdjAmount;//调整金额=余额金额-调整后金额
                                afterAdjPrice = afterAdjPriceByDime;
                            }
                        }
                    }
                }
                else if (isAutoAdjPrice)
                {
                    // Set-price mode uses FSetAfterPrice times the quantity. For set price 12,
                    // quantity 3 and amount 40, the adjusted amount is 36 and the adjustment is 4.
                    // A negative set price gives a negative adjusted price, which ReturnData
                    // flags.
                    if (qty == 0)
                    {
                        adjAmount = amount;
                        afterAdjAmount = 0;
                        afterAdjPrice = 0;
                    }
                    else
                    {
                        afterAdjAmount = FieldFormatterUtil.MathRound(setAfterPrice * qty, currencyRound, dpQty);
                        adjAmount = amount - afterAdjAmount;//调整金额=余额金额-调整后金额
                        afterAdjPrice = setAfterPrice;
                    }
                }
                dy["QTY"] = qty;
                dy["AMOUNT"] = amount;
                // PRICE is always the original balance price, whichever branch set the adjusted
                // values.
                dy["PRICE"] = qty == 0 ? 0 : FieldFormatterUtil.MathRound(amount / qty, currencyRound, currencyPrecision);
                dy["ADJAMOUNT"] = adjAmount;
                dy["AFTERADJAMOUNT"] = afterAdjAmount;
                dy["AFTERADJPRICE"] = afterAdjPrice;
                dy["AUXPROPID_ID"] = item["FAUXPROPID"];
                dy["STOCKLOCID_ID"] = item["FSTOCKLOCID"];
                dy["ACCTGRANGEID_ID"] = item["FACCTGRANGEID"];
                datas.Add(dy);
            }
            //根据基础资料列表获取其关联属性
            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.Context, datas.ToArray(), entity.DynamicObjectType, false);
            this.View.Model.EndIniti();
            //更新界面
            this.View.UpdateView(entityKey);
            
           
        }
        /// <summary>
        /// hide field
        /// </summary>
        private void SHowHideFields()
        {
            //获取参数
            var metaObj = MetaDataServiceHelper.Load(this.Context, "HS_InIvStockDimeInfoPara", true) as FormMetadata;
            // Despite its name, this set holds the upper-case keys of the columns to show; every
            // other grid column is hidden.
            HashSet<string> hide = null;
            if (metaObj != null)
            {
                // The user parameter is loaded for the current user and this form. ShowHiddenField
                // holds a comma-separated list of column keys, and MaxCount holds the row limit.
                var userObj = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(this.Context, metaObj.BusinessInfo, Context.UserId, View.BusinessInfo.GetForm().Id, "UserParameter");
                if (userObj != null)
                {
                    var ss = Convert.ToString(userObj["ShowHiddenField"]);
                    // When no user parameter exists, hide stays null and the defaults below apply.
                    hide = new HashSet<string>(ss.Split(','));
                    // The saved MaxCount replaces the default row limit and is sent as MAXROWCOUNT
                    // on the next query.
                    this.maxRow = Convert.ToInt32(userObj["MaxCount"]);
                }
            }
            if (hide == null)
            {
                // The defaults are used when the parameter metadata or the user's saved parameter cannot be loaded.
                hide = new HashSet<string>() {
                    "FMATERIALID",
                    "FCARGOOWNERID",
                    "FSTOCKID",
                    "FLOTID",
                    "FUTILID",
                    "FQTY",
                    "FAMOUNT",
                    " FADJAMOUNT",
                    "FAFTERADJPRICE",
                    "FAFTERADJAMOUNT"
                };
            }
            // The checkbox column is always shown, because ReturnData works only on ticked rows.
            hide.Add("FCHECKBOX");
            // SequenceEqual compares the two sets in enumeration order, so the same keys in a
            // different order count as a change and the styles are simply applied again.
            if (showField != null && showField.SequenceEqual(hide))
            {
                return;
            }
            showField = hide;
            var fieldkeys = this.View.BusinessInfo.GetEntity(entityKey).Fields;
            foreach (var item in fieldkeys)
            {
                // Keys are upper-cased before the lookup, so entries must be upper-case: "FQTY"
                // shows a column keyed "FQty".
                if (showField.Contains(item.Key.ToUpperInvariant()))
                {
                    this.View.StyleManager.SetVisible(item.Key, "Visible", true);
                }
                else
                {
                    this.View.StyleManager.SetVisible(item.Key, "Visible", false);
                }
            }
            // Auxiliary property and stock location are flex-group fields, so their sub-columns
            // also need SetVisibleForAuxProp beyond the plain visibility set above.
            var field = fieldkeys.FirstOrDefault(i => i.Key.ToUpperInvariant() == "FAUXPROPID") as RelatedFlexGroupField;
            if (field != null)
            {
                if (showField.Contains(field.Key.ToUpperInvariant()))
                {
                     BaseFunction.SetVisibleForAuxProp(this.View, field, "Visible", true);
                }
                else
                {
                     BaseFunction.SetVisibleForAuxProp(this.View, field, "Visible", false);
                }
            }
            var stockLocField = fieldkeys.FirstOrDefault(i => i.Key.ToUpperInvariant() == "FSTOCKLOCID") as RelatedFlexGroupField;
            if (stockLocField != null)
            {
                if (showField.Contains(stockLocField.Key.ToUpperInvariant()))
                {
                    BaseFunction.SetVisibleForAuxProp(this.View, stockLocField, "Visible", true);
                }
                else
                {
                    BaseFunction.SetVisibleForAuxProp(this.View, stockLocField, "Visible", false);
                }
            }
           
        }
        /// <summary>
        /// 检查金额大小
        /// </summary>
        /// <returns></returns>
        private bool CheckBeginEndAmount()
        {
            // The first pair is the unit-price range and the second is the balance-amount range,
            // even though the variable names both say amount.
            decimal beginAmount = Convert.ToDecimal(this.Model.GetValue("FPriceRange"));
            decimal endAmount = Convert.ToDecimal(this.Model.GetValue("FPriceRangeEnd"));

            decimal rangeBeginAmount = Convert.ToDecimal(this.Model.GetValue("FAmountRange"));
            decimal rangeEndAmount = Convert.ToDecimal(this.Model.GetValue("FAmountRangeEnd"));

            // Only the order of the bounds is checked, so 0 and 0 pass. A begin value of 10 with
            // an end value of 5 fails and blocks the search.
            if (beginAmount > endAmount)
            {
                View.ShowMessage(ResManager.LoadKDString("开始单价不能大于结束单价！", "0034861000021660", SubSystemType.FIN));
                return false;
            }
            if (rangeBeginAmount > rangeEndAmount)
            {
                View.ShowMessage(ResManager.LoadKDString("开始金额不能大于结束金额！", "0034861000021661", SubSystemType.FIN));
                return false;
            }
            return true;
        }
        /// <summary>
        /// 更多查询条件
        /// </summary>
        /// <param name="show"></param>
        private void ShowMoreFilter(bool show)
        {
            if (show)
            {
                // Expanded layout: the base panel is 115 high and the outer panel 260. The
                // more-filter button and the basic search button are hidden, and
                // FBUTTONSENIORSEARCH is not touched here.
                View.GetControl<Panel>("FPanelBase").SetHeight(115);
                View.GetControl<Panel>("FPanelAll").SetHeight(260);
                View.GetControl("FMOREFILTER").Visible = false;
                View.GetControl("FBUTTONSEARCH").Visible = false;
            }
            else
            {
                // Compact layout: both panels are 145 high, and the more-filter and basic search
                // buttons are shown again.
                View.GetControl<Panel>("FPanelBase").SetHeight(145);
                View.GetControl<Panel>("FPanelAll").SetHeight(145);
                View.GetControl("FMOREFILTER").Visible = true;
                View.GetControl("FBUTTONSEARCH").Visible = true;
            }
        }
    }
}
