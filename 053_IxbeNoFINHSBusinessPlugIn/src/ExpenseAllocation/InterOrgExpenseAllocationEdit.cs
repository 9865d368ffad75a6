/*
 * Drives a form for spreading inter-organisation expense amounts from payable rows over stock
 * rows. The user filters payable rows into fapEntity and stock rows into fisEntity and ticks rows,
 * which keeps weights and running quantity and amount totals up to date. The Allocate operation
 * then runs AllocationCheck, which fills the selected-row fields, and GotoAllocate, which runs
 * CheckAp and then AllocationAmount under a network mutex. AllocationAmount calls
 * WriteAllocationResult once per payable bill number; that method builds per-row shares through
 * DistributeAmtByKey and DistributeAmount and hands them to a service helper. State shared between
 * these steps lives in fields, so AllocationCheck must run before any allocation step, and
 * WriteAllocationResult must set roundTypeFor before DistributeAmount rounds with it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.Operation;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Contracts;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.HSHookObject;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Enu_RoundType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType;
using FieldFormatterUtil = Kingdee.BOS.Core.Util.FieldFormatterUtil;

namespace IxbeNo.FIN.HS.Business.PlugIn.ExpenseAllocation
{
    /// <summary>
    /// 采购费用分配
    /// </summary>
    [Description("跨组织采购费用分配")]
    public class InterOrgExpenseAllocationEdit : AbstractDynamicFormPlugIn
    {        
        #region 分录标识
        /// <summary>
        /// 应付单据
        /// </summary>
        private const string fapEntity = "fapEntity";

        /// <summary>
        /// 关联库存单据
        /// </summary>
        private const string fisEntity = "fisEntity";
        /// <summary>
        /// 分配权重
        /// </summary>
        private const string FISDistributeValue = "FISDistributeValue";

        /// <summary>
        /// 库存数量
        /// </summary>
        private const string FISQty = "FISQty";

        /// <summary>
        /// 原币金额
        /// </summary>
        private const string FISAmount = "FISAmount";

        /// <summary>
        /// 本位币金额
        /// </summary>
        private const string FISAmount_LC = "FISAmount_LC";

        /// <summary>
        /// 分配标准字段
        /// </summary>
        private const string FDistributeType = "FDistributeType";
        #endregion

        #region 保存选中的状态值
        /// <summary>
        /// Running totals of the ticked stock rows, shown in FISSumQty and FISSumAmount. They are
        /// changed one row at a time rather than recomputed from the entry, so every path that
        /// really changes a row's tick must call SumSelectedStockQtyAmount exactly once, and every
        /// rebind or clear must call ClearSelectedStockQtyAmount.
        /// </summary>
        private decimal sumStockQty;
        private decimal sumStockAmount;

        #endregion

        /// <summary>
        /// Filter results returned by the modal filter forms, one per target form. GetBillData
        /// casts them to FilterParameter. RefreshAfterAllocation reuses the payable one, so the
        /// last accepted filter is applied again without reopening the filter form.
        /// </summary>
        private object returnAPFilterObj = null;
        private object returnStockFilterObj = null;

        #region 分配操作使用字段
        /// <summary>
        /// 选中的应付单
        /// </summary>
        private List<DynamicObject> APSelectDynObjCol { get; set; }

        /// <summary>
        /// 选中库存单
        /// </summary>
        private List<DynamicObject> ISSelectDynObjCol { get; set; }

        /// <summary>
        /// 选中的应付单
        /// </summary>
        private Dictionary<String, List<DynamicObject>> dicAPSelectDynObjCol { get; set; }

        /// <summary>
        /// 舍入方法
        /// </summary>
        private Enu_RoundType roundTypeFor { get; set; }
        #endregion

        #region 成本金额计算调用的一些属性
        /// <summary>
        /// 单位换算Dic(考虑不同物料的形状等不同，需要按物料来区分基本单位换算比)
        /// </summary>
        private Dictionary<long, decimal> toBaseUnitDic;
        /// <summary>
        /// Maps each unit id to its conversion factor into the base unit of its unit group. It is
        /// filled by one BD_UNIT query on first access and reused for the life of this plug-in
        /// instance, so unit changes made later in the session are not seen.
        /// </summary>
        protected Dictionary<long, decimal> ToBaseUnitDic
        {
            get
            {
                if (this.toBaseUnitDic == null)
                {
                    this.toBaseUnitDic = new Dictionary<long, decimal>();
                    var querySqlPara = new QueryBuilderParemeter();
                    querySqlPara.FormId = "BD_UNIT";
                    querySqlPara.SelectItems = SelectorItemInfo.CreateItems("FUNITID", "FUnitGroupId", "FIsBaseUnit", "FCurrentUnitId", "FDestUnitId", "FConvertNumerator", "FConvertDenominator", "FPrecision", "FRoundType");
                    // Base units sort first so that baseUnit already holds the precision and
                    // rounding mode of every group before any non-base unit of that group is
                    // converted. Without this ordering, the lookup by unitGroupId on the non-base
                    // branch would find no entry and throw.
                    querySqlPara.OrderByClauseWihtKey = "FIsBaseUnit desc ";//基本单位排在前面
                    Dictionary<long, Tuple<int, Enu_RoundType>> baseUnit = new Dictionary<long, Tuple<int, Enu_RoundType>>();//组别、精度、舍入方式信息
                    var data = QueryServiceHelper.GetDynamicObjectCollection(this.Context, querySqlPara);
                    if (data is not null && data.Count > 0)
                    {
                        foreach (var d in data)
                        {
                            var unitId = Convert.ToInt64(d["FUNITID"]);
                            var unitGroupId = Convert.ToInt64(d["FUnitGroupId"]);
                            // A base unit converts to itself with factor 1. Its precision and
                            // rounding type are stored per group and reused to round the factors
                            // of the other units in that group.
                            if (Convert.ToBoolean(d["FIsBaseUnit"]))
                            {
                                int decimalCount = Convert.ToInt32(d["FPrecision"]);
                                Enu_RoundType roundType = (Enu_RoundType)Convert.ToInt32(d["FRoundType"]);
                                baseUnit[unitGroupId] = new Tuple<int, Enu_RoundType>(decimalCount, roundType);//记录基本单位的精度和舍入模式
                                this.toBaseUnitDic[unitId] = 1;
                            }
                            else
                            {
                                // The factor is numerator divided by denominator, rounded with the
                                // base unit's precision and rounding mode. For example, numerator
                                // 1000 and denominator 1 with base precision 2 gives 1000.00, so a
                                // quantity in this unit is multiplied by 1000 to reach the base
                                // unit.
                                decimal numerator = Convert.ToDecimal(d["FConvertNumerator"]);
                                decimal denominator = Convert.ToDecimal(d["FConvertDenominator"]);
                                decimal unitConvertNum = FieldFormatterUtil.MathRound(numerator / denominator, baseUnit[unitGroupId].Item2, baseUnit[unitGroupId].Item1);
                                this.toBaseUnitDic[unitId] = unitConvertNum;
                            }
                        }
                    }
                    // Unit id 0 maps to factor 0, so a material with no weight or volume unit gets
                    // weight 0 in SetDistributeValue instead of causing a missing-key exception.
                    this.toBaseUnitDic[0] = 0;
                }
                return this.toBaseUnitDic;
            }
        }
        #endregion

        #region "事件接口"

        /// <summary>
        /// 界面打开前事件
        /// </summary>
        /// <param name="e"></param>

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license verifier is consulted with the caption from the open parameters before
            // the base opening logic runs.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        /// <summary>
        /// 在创建新数据包之后触发 
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            //初始化时间
            DateTime dbTime = TimeServiceHelper.GetDateTime(base.Context, base.Context.CurrentUserTimeZone);
            // The hook date defaults to the server's current date in the user's time zone, written
            // as a short date string.
            this.View.Model.SetValue("FHookDate", dbTime.ToShortDateString());
        }

        /// <summary>
        /// 工具条点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Toolbar keys are upper-cased so the cases below match whatever casing the toolbar
            // items use.
            string barItemKey = e.BarItemKey.ToUpperInvariant();

            switch (barItemKey)
            {
                // Both entries are emptied and the running totals are reset together, so totals
                // from earlier ticks cannot carry over into the next selection.
                case "TBCLEAR":
                    //单据重过滤的时候删除应付单、关联库存明细数据重新绑定
                    this.Model.DeleteEntryData(fapEntity);
                    this.Model.DeleteEntryData(fisEntity);
                    ClearSelectedStockQtyAmount();
                    break;

                // Both filter buttons open a modal filter form. Its callback stores the result and
                // rebinds the matching entry.
                case "TBAPFILTER":
                    OpenFilter("AP_Payable");
                    break;

                case "TBISFILTER":
                    OpenFilter("HS_InterOrgStockView");
                    break;
                // The two bill buttons open the bill behind the first ticked row of the matching
                // entry, or show a notice when nothing is ticked.
                case "TBAPBILL":
                    this.ShowBill("AP_Payable");
                    break;

                case "TBISBILL":
                    this.ShowBill("HS_InterOrgStockView");
                    break;

                //费用分配结果
                case "TBHOOKLOG":
                    // Opens the allocation result list limited to the results of the ticked stock
                    // rows.
                    this.ShowBill("HS_InterOrgAllocationResult");
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 在操作执行以后被触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);

            // AllocationCheck both validates and fills APSelectDynObjCol, ISSelectDynObjCol and
            // dicAPSelectDynObjCol, which GotoAllocate relies on. When the check shows a yes/no
            // direction warning it returns false, and the Yes callback calls GotoAllocate itself
            // instead of this branch.
            if (e.Operation.Operation == "Allocate" && AllocationCheck())
            {
                GotoAllocate();
            }
        }

        /// <summary>
        /// 在数据发生变化以后触发，此时，应付单、原始库存单的数据已发生变化，包录的事件如下： 新赋值 -> DataChanged -> BeforeUpdateValue -> AfterUpdateValue -> DataChanged
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            bool checkValue = false;
            int index = 0;

            // Field keys are upper-cased before matching, so the case labels are written in upper
            // case.
            switch (e.Field.Key.ToUpperInvariant())
            {
                // Both tick columns share this path. The new tick value and the row index come
                // from the event, and the current row is fetched to test that it holds a bill.
                case "FISCHECKBOX":
                case "FALLBILLCHECKBOX":
                    checkValue = Convert.ToBoolean(e.NewValue);
                    index = e.Row;
                    Entity isBillEntity = this.View.Model.BusinessInfo.GetEntity(fisEntity);
                    //计算过程
                    var allISCol = this.View.Model.GetEntityDataObject(isBillEntity);
                    var currISObj = this.View.Model.GetEntityDataObject(isBillEntity, index);
                    //当前的费用项目一定不能为空
                    if (currISObj["ISBillNo"] is null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("当前并未选中数据，请先过滤出需要的单据再选择！", "003043000000958", SubSystemType.FIN), MessageBoxType.Notice);
                        return;
                    }
                    // FISCHECKBOX ticks the clicked row plus any rows highlighted in the grid. The
                    // other key ticks or unticks every row of the same stock bill.
                    if (e.Field.Key.ToUpperInvariant() == "FISCHECKBOX")
                    {
                        SetMultCheckForStock(index, allISCol, checkValue);
                    }
                    else
                    {
                        CheckAllBillForStock(allISCol, currISObj, checkValue);
                    }
                    break;
                // Changing the distribution standard recomputes the weight of every ticked row,
                // and locks or unlocks their weight editors to suit the new standard.
                case "FDISTRIBUTETYPE":
                    SetSelectedDistributeValue();
                    break;
            }
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private void ShowBill(string formId)
        {
            // Only these three form ids are handled; any other value does nothing.
            if (String.Compare(formId,"AP_Payable")==0)
            {
                Tuple<string, long> apId = GetFirstSelectBillId(formId);
                if (apId is null)
                {
                    //请先选择应付单据
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择应付单据！", "003043000000784", SubSystemType.FIN), MessageBoxType.Notice);
                    return;
                }
                BaseFunction.ShowBill(this.View, apId.Item1, apId.Item2);
            }
            else if(String.Compare(formId, "HS_InterOrgStockView") == 0)
            {
                // For the stock view the returned form id is the row's own object type, so the
                // actual source stock bill opens rather than the view form.
                Tuple<string, long> isId = GetFirstSelectBillId(formId);
                if (isId is null)
                {
                    //请先选择库存单据！
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择库存单据！", "003043000000787", SubSystemType.FIN), MessageBoxType.Notice);
                    return;
                }
                BaseFunction.ShowBill(this.View, isId.Item1, isId.Item2);
            }
            else if (String.Compare(formId, "HS_InterOrgAllocationResult") == 0) 
            {
                var entry = this.View.Model.BusinessInfo.GetEntity(fisEntity);
                var isDy = this.View.Model.GetEntityDataObject(entry);

                if (ListUtils.IsEmpty(isDy))
                {
                    //请先选择库存单据！
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择库存单据！", "003043000000787", SubSystemType.FIN), MessageBoxType.Notice);
                    return;
                }

                //已勾选的库存明细
                var selectedIsDy = isDy.Where(i => Convert.ToBoolean(i["ISCHECKBOX"]));

                if (ListUtils.IsEmpty(selectedIsDy))
                {
                    //请先选择库存单据！
                    this.View.ShowMessage(ResManager.LoadKDString("请先选择库存单据！", "003043000000787", SubSystemType.FIN), MessageBoxType.Notice);
                    return;
                }

                // Entry ids are grouped by the source form id of their stock bill, because a
                // result row is identified by its form id together with its stock entry id.
                Dictionary<string, List<long>> isDic = new Dictionary<string, List<long>>();
                foreach (var dy in selectedIsDy)
                {
                    var objid = Convert.ToString(dy["ISOBJECTTYPEID_ID"]);
                    if (isDic.ContainsKey(objid))
                    {
                        isDic[objid].Add(Convert.ToInt64(dy["ISBillENTRYID"]));
                    }
                    else
                    {
                        isDic[objid] = new List<long>() { Convert.ToInt64(dy["ISBillENTRYID"]) };
                    }
                }

                // Builds a filter such as " (FBILLFORMID = 'STK_InStock' and FSTOCKENTRYID in
                // (101,102)) or (FBILLFORMID = 'STK_TRANSFERIN' and FSTOCKENTRYID in (7)) ".
                // Single quotes in the form id are doubled; the entry ids are longs joined with
                // commas.
                StringBuilder wheretext = new StringBuilder();
                foreach (var objKey in isDic)
                {
                    if (wheretext.Length > 0)
                        wheretext.Append(" or ");
                    wheretext.AppendFormat(" (FBILLFORMID = '{0}' and FSTOCKENTRYID in ({1})) ", (objKey.Key ?? string.Empty).Replace("'", "''"), string.Join(",", objKey.Value));
                }

                var querySqlPara = new QueryBuilderParemeter();
                querySqlPara.FormId = "HS_InterOrgAllocationResult";
                querySqlPara.SelectItems = SelectorItemInfo.CreateItems("FEntity_FENTRYID,FSETTLEORGID");
                querySqlPara.FilterClauseWihtKey = wheretext.ToString();
                var data = QueryServiceHelper.GetDynamicObjectCollection(this.Context, querySqlPara);
                if (ListUtils.IsEmpty(data))
                { //没有找到对应的跨组织费用分配结果
                    this.View.ShowMessage(ResManager.LoadKDString("没有找到对应的跨组织费用分配结果！", "0034861000022194", SubSystemType.FIN), MessageBoxType.Notice);
                    return;
                }

                // The result list opens in a new tab. The matching result entry ids and the
                // distinct settlement org ids are passed as custom parameters named EntryIds and
                // OrgIds.
                ListShowParameter showparam = new ListShowParameter();
                showparam.FormId = "HS_InterOrgAllocationResult";
                showparam.OpenStyle.ShowType = ShowType.SwitchToTab;
                showparam.CustomComplexParams.Add("EntryIds", data.Select(i => Convert.ToInt64(i["FEntity_FENTRYID"])).ToList());
                showparam.CustomComplexParams.Add("OrgIds", data.Select(i => Convert.ToInt64(i["FSETTLEORGID"])).Distinct().ToList());
                this.View.ShowForm(showparam);
            }
        }

        /// <summary>
        /// 获取第一条选中的对应的应付明细或关联库存明细的billid
        /// </summary>
        /// <param name="billFormId"></param>
        /// <returns>Item1 billtype, Item2 billId</returns>
        private Tuple<string, long> GetFirstSelectBillId(string billFormId)
        {
            var apPayableFormId = "AP_Payable";
            var fiStockFormId = "HS_InterOrgStockView";

            string entityKey = string.Empty;
            string selectFieldEntityKey = string.Empty;
            string billIdFieldKey = string.Empty;
            string billType = string.Empty;

            // For the stock view billType stays empty here and is filled later from the row's
            // ISOBJECTTYPEID_ID. For payables it is the payable form id itself.
            if (billFormId == fiStockFormId)
            {
                entityKey = fisEntity;
                selectFieldEntityKey = "ISCHECKBOX";
                billIdFieldKey = "ISBILLID";
            }
            else if (billFormId == apPayableFormId)
            {
                entityKey = fapEntity;
                selectFieldEntityKey = "APCHECKBOX";
                billIdFieldKey = "APBILLID";
                billType = billFormId;
            }
            Entity entityEntity = this.View.Model.BusinessInfo.GetEntity(entityKey); 
            var dy = this.View.Model.GetEntityDataObject(entityEntity);
            if (ListUtils.IsEmpty(dy))
            {
                return null;
            }
            //第一条被选中的数据
            var firstSelectRows = dy.Where(i => Convert.ToBoolean(i[selectFieldEntityKey])).FirstOrDefault();
            if (firstSelectRows is null)
            {
                return null;
            }
            if (string.IsNullOrWhiteSpace(billType))
            {
                billType = Convert.ToString(firstSelectRows["ISOBJECTTYPEID_ID"]);
            }
           return Tuple.Create(billType, Convert.ToInt64(firstSelectRows[billIdFieldKey]));
        }

        /// <summary>
        /// 选中或者取消选中其它行的数量
        /// </summary>
        /// <param name="bills"></param>
        /// <param name="currISObj"></param>
        /// <param name="checkValue"></param>
        private void CheckAllBillForStock(DynamicObjectCollection bills, DynamicObject currISObj, bool checkValue)
        {
            // Collects every row whose bill number equals that of the clicked row, including the
            // clicked row itself.
            var allCheck = bills.Where(i=> Convert.ToString(i["ISBillNo"]) == Convert.ToString(currISObj["ISBillNo"]))
                                .Select(p=>p).ToList();
            foreach (var check in allCheck)
            {
                var setIndex = bills.IndexOf(check);
                // Only rows whose tick actually changes get a weight update and a change to the
                // running totals. Rows already in the wanted state are left alone, which keeps the
                // totals from counting a row twice.
                if (Convert.ToBoolean(check["ISCHECKBOX"]) != checkValue)  //处理后当前的勾选值和原始值不相同，则更新分配权重
                {
                    check["ISCHECKBOX"] = checkValue;
                    if (checkValue)
                    {
                        SetDistributeValue(setIndex);
                    }
                    else
                    {
                        this.View.GetFieldEditor(FISDistributeValue, setIndex).Enabled = false;
                    }
                    SumSelectedStockQtyAmount(check);
                }
                // The whole-bill tick is copied to every row of the bill whether or not its row
                // tick changed, and each row is redrawn one by one.
                check["ALLBILLCHECKBOX"] = checkValue;
                this.View.UpdateView(fisEntity, setIndex);
            }
        }

        /// <summary>
        /// 关联库存勾选事件
        /// </summary>
        /// <param name="index"></param>
        /// <param name="bills"></param>
        /// <param name="checkValue"></param>
        private void SetMultCheckForStock(int index, DynamicObjectCollection bills, bool checkValue)
        {
            // An untick affects only the clicked row. Its weight is zeroed and locked, and its
            // quantity and amount are subtracted, since SumSelectedStockQtyAmount reads the
            // already-cleared tick.
            if (!checkValue)
            {
                Model.SetValue(FISDistributeValue, 0, index);
                this.View.GetFieldEditor(FISDistributeValue, index).Enabled = false;
                SumSelectedStockQtyAmount(bills[index]);
                return;
            }
            var doubleRefField = "ISBillNo";
            //是否选中字段标识
            var checkValueField = "ISCheckBox";

            // The grid's highlighted rows let a single tick mark several rows at once.
            var selectedRows = this.View.GetControl<EntryGrid>(fisEntity).GetSelectedRows().ToList();
            //如果只是选中了当前的行，手动新增勾选，这里需要加上当前行  //只操作经过当前行点击的多选
            if (selectedRows.Count == 1)
            {
                selectedRows[0] = index;
            }
            // Makes sure the clicked row is always processed, even when it was not among the
            // highlighted rows.
            if (!selectedRows.Contains(index))
            {
                selectedRows.Add(index);
            }
            for (int i = 0; i < selectedRows.Count; i++)
            {
                //值为false时，则本次不需要计算
                if (!Convert.ToBoolean(bills[selectedRows[i]][checkValueField]) || selectedRows[i] == index)
                {
                    // Highlighted blank rows without a bill number are never ticked.
                    if (bills[selectedRows[i]][doubleRefField] is not null)
                    {
                        //设置其他点击行的数据
                        bills[selectedRows[i]][checkValueField] = true;
                        SetDistributeValue(selectedRows[i]);
                        SumSelectedStockQtyAmount(bills[selectedRows[i]]);
                        //当前行数据已经返回，所以之后需要主动更新
                        if (selectedRows[i] != index)
                        { 
                            this.View.UpdateView(fisEntity, selectedRows[i]);
                        }                     
                    }
                }
            }
        }
       
        /// <summary>
        /// 设置分配权重
        /// </summary>
        /// <param name="row"></param>
        private void SetDistributeValue(int row)
        {
            // Distribution standard codes, per the cases below: 0 quantity, 1 local amount, 2
            // custom, 3 gross weight, 4 net weight, 5 volume.
            var dType = Model.GetValue(FDistributeType).ToString();
            // With the custom standard the user types the weight, so the editor is unlocked and
            // any existing value is kept.
            if (dType == "2")   //自定义时采用用户录入的数值，不进行设置
            {
                this.View.GetFieldEditor(FISDistributeValue, row).Enabled = true;
                return;
            }
            decimal distributeValue = 0;
            //设置锁定
            var qty = Convert.ToDecimal(Model.GetValue(FISQty, row));
            // Every computed standard locks the editor, so the weight can only change through this
            // method.
            this.View.GetFieldEditor(FISDistributeValue, row).Enabled = false;
            switch (dType)
            {
                case "0":   //数量
                    distributeValue = qty;
                    break;
                case "1":   //金额
                    distributeValue = Convert.ToDecimal(Model.GetValue(FISAmount_LC, row));
                    break;
                // Gross weight is base quantity times the material's gross weight times the factor
                // of its weight unit, rounded to 4 decimals. For example, quantity 10, gross
                // weight 2.5 and factor 1000 give 25000.
                case "3":   //毛重
                    var grossMaterial = Model.GetValue("FISMaterialId", row) as DynamicObject;
                    var grossweiId = GetMaterialProperty<long>(grossMaterial, "WEIGHTUNITID_ID");
                    distributeValue = Math.Round(qty * GetMaterialProperty<Decimal>(grossMaterial, "GROSSWEIGHT") * ToBaseUnitDic[grossweiId], 4);   //公式根据计算成基本单位毛重质量
                    break;
                case "4":   //净重
                    var netWeighMaterial = Model.GetValue("FISMaterialId", row) as DynamicObject;
                    var netweightId = GetMaterialProperty<long>(netWeighMaterial, "WEIGHTUNITID_ID");
                    distributeValue = Math.Round(qty * GetMaterialProperty<Decimal>(netWeighMaterial, "NETWEIGHT") * ToBaseUnitDic[netweightId], 4); //公式根据计算成基本单位净重质量
                    break;
                // Volume multiplies the volume unit's factor in three times. For example, quantity
                // 4, volume 2 and factor 0.1 give 4 × 2 × 0.001 = 0.008.
                case "5":   //体积
                    var volMaterial = Model.GetValue("FISMaterialId", row) as DynamicObject;
                    var volumeId = GetMaterialProperty<long>(volMaterial, "VOLUMEUNITID_ID");
                    distributeValue = Math.Round(qty * GetMaterialProperty<Decimal>(volMaterial, "VOLUME") * ToBaseUnitDic[volumeId] * ToBaseUnitDic[volumeId] * ToBaseUnitDic[volumeId], 4);
                    break;
            }
            // A code that matches no case leaves distributeValue at 0, which is then written to
            // the row.
            Model.SetValue(FISDistributeValue, distributeValue, row);
        }

        /// <summary>
        /// 获取物料属性
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private T GetMaterialProperty<T>(DynamicObject dy, string propertyName)
        {
            // Reads from the first row of the material's MATERIALBASE collection. A null material,
            // or a material whose reference data was not loaded, throws here.
            var baseData = (dy["MATERIALBASE"] as DynamicObjectCollection)[0];
            return baseData.GetValue<T>(propertyName);
        }

        /// <summary>
        /// 选中或撤销选中的关联库存单据合计影汇总值
        /// </summary>
        /// <param name="currISObj"></param>
        private void SumSelectedStockQtyAmount(DynamicObject currISObj)
        {
            // The direction comes from the row's current tick, so callers must write the tick
            // before calling. For example, ticking a row with quantity 5 and local amount 100 adds
            // 5 and 100; unticking it subtracts the same values.
            if (Convert.ToBoolean(currISObj["ISCheckBox"]))
            {
                this.sumStockQty += Convert.ToDecimal(currISObj["ISQty"]);
                this.sumStockAmount += Convert.ToDecimal(currISObj["ISAmount_LC"]);
            }
            else
            {
                this.sumStockQty -= Convert.ToDecimal(currISObj["ISQty"]);
                this.sumStockAmount -= Convert.ToDecimal(currISObj["ISAmount_LC"]);
            }
            this.View.Model.SetValue("FISSumQty", this.sumStockQty);
            this.View.Model.SetValue("FISSumAmount", this.sumStockAmount);
        }
        #endregion

        #region 过滤功能
        /// <summary>
        /// 727 【费用分配】自定义过滤涉及动态表单和单据体过滤，需要特殊中转
        /// </summary>
        /// <param name="formId">过滤表单ID</param>
        private void OpenFilter(string formId)
        {
            var showFrom = new ListFilterShowParameter();
            var filterFormId = string.Empty;
            // Payables use their own filter form, and every other target uses the shared expense
            // allocation filter form.
            if (formId == "AP_Payable")
            {
                filterFormId = "HS_APExpenseAllocationFilter";
            }
            else
            {
                filterFormId = "HS_ExpenseAllocationFilter";
            }
            showFrom.BillFormId = formId;
            showFrom.FormId = filterFormId;//动态表单的ID
            showFrom.ParentPageId = View.PageId;
            // The page id joins the parent page id, "_Filter" and the target form id, so each
            // target gets its own page. The cache id is set to that same value.
            showFrom.PageId = View.PageId + "_Filter" + formId;
            showFrom.OpenStyle.CacheId = showFrom.PageId;//缓存ID
            showFrom.OpenStyle.ShowType = ShowType.Modal;
            // Runs after the modal form closes. The returned object is stored even when it is
            // null, but the entry is rebound only for a non-null filter, so a null return leaves
            // the entry as it was.
            View.ShowForm(showFrom, result =>
            {
                var filterObj = result.ReturnData;
                if (formId == "AP_Payable")
                {
                    this.returnAPFilterObj = filterObj;
                }
                else if (formId == "HS_InterOrgStockView")
                {
                    this.returnStockFilterObj = filterObj;
                }

                if (filterObj is not null) //处理过滤结果
                {
                    this.GetBillData(formId);
                }
            });
        }

        /// <summary>
        /// 获取符合过滤后的单据
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        private void GetBillData(string formId)
        {
            FilterParameter filterParam = null;
            DynamicObjectCollection col = null;
            string firstCol = Convert.ToString(2);
            if (formId == "AP_Payable")
            {
                // The stored filter object is cast to FilterParameter and passed to the service
                // helper, together with the form id and firstCol, to get the rows to bind.
                filterParam = (FilterParameter)this.returnAPFilterObj;
                col = PruchaseExpenseServiceHelper.GetEntryData(this.Context, filterParam, formId, firstCol);
                BindAPPayable(col);
            }
            else if (formId == "HS_InterOrgStockView")
            {
                filterParam = (FilterParameter)this.returnStockFilterObj;
                col = PruchaseExpenseServiceHelper.GetEntryData(this.Context, filterParam, formId, firstCol);
                // After the stock rows are rebound, every row is visited again to compute weights
                // for ticked rows and lock the weight editors of the rest.
                BindInstoock(col);
                //设置选中的行的权重值
                SetSelectedDistributeValue();
            }
        }

        /// <summary>
        /// 绑定应付单的数据到分录
        /// </summary>
        /// <param name="dyCol">单据集合</param>
        protected virtual void BindAPPayable(DynamicObjectCollection dyCol)
        {
            //需要先清除分录单据头内容，仅保留单据头内容
            this.Model.DeleteEntryData(fapEntity);
            ((IDynamicFormViewService)this.View).EntryGotoPage(fapEntity, 1);
            // The entry is cleared and moved to page 1 before this check, so an empty result
            // leaves an empty entry.
            if (dyCol is null || dyCol.Count == 0)
            {
                return;
            }
            // SEQ runs from 1 in query order. The validation messages report rows by this number.
            int i = 1;
            Entity apEntity = this.View.Model.BusinessInfo.GetEntity(fapEntity);
            DynamicObjectCollection entryCol = this.View.Model.GetEntityDataObject(apEntity);
            // New rows are appended straight to the entity data collection rather than through
            // SetValue, between BeginIniti and EndIniti, and the entry is redrawn once at the end.
            this.View.Model.BeginIniti();
            foreach (DynamicObject d in dyCol)
            {
                var apDyObj = new DynamicObject(apEntity.DynamicObjectType);
                apDyObj["SEQ"] = i++;
                apDyObj["APExpenseId_ID"] = d["FCOSTID"];
                apDyObj["APBillNo"] = d["FBillNo"];
                apDyObj["APBillSEQ"] = d["FEntityDetail_FSEQ"];
                // Quantity comes from the stock base quantity column. Foreign-currency no-tax and
                // tax-inclusive amounts go to APAmount and APInTaxAmount, and their local-currency
                // forms to APAmountLC and APInTaxAmountLC.
                apDyObj["APQty"] = d["fstockbaseqty"];
                apDyObj["APAmount"] = d["FNoTaxAmountFor_D"];
                apDyObj["APInTaxAmount"] = d["FAllAmountFor_D"];
                apDyObj["APCurrencyId_ID"] = d["FCURRENCYID"];
                apDyObj["APUNITID_ID"] = d["FPRICEUNITID"];
                apDyObj["APPrice"] = d["FPRICE"];
                apDyObj["APBillDate"] = d["FDATE"];
                apDyObj["APSettleOrgId_ID"] = d["FSETTLEORGID"];
                apDyObj["APSupplierId_ID"] = d["FSUPPLIERID"];
                apDyObj["APBillTypeId_ID"] = d["FBillTypeID"];
                apDyObj["APBillID"] = d["FID"];
                apDyObj["APBillENTRYID"] = d["FEntityDetail_FENTRYID"];
                apDyObj["APEXCHANGERATE"] = d["FExchangeRate"];
                apDyObj["APEXCHANGERATETYPEID_ID"] = d["FEXCHANGETYPE"];
                apDyObj["NOTE"] = d["FCOMMENT"];
                apDyObj["APLOCALCurrencyId_ID"] = d["FMAINBOOKSTDCURRID"];
                apDyObj["APAmountLC"] = d["FNOTAXAMOUNT_D"];
                apDyObj["APInTaxAmountLC"] = d["FALLAMOUNT_D"];
                // An overridable hook that lets a subclass add its own fields to each new row
                // before the row is added.
                this.BindAPPayableRow(d, apDyObj);
                entryCol.Add(apDyObj);
            }
            //加载引用对象数据包，防止打开应付单界面提示对象错误
            DBServiceHelper.LoadReferenceObject(this.Context, entryCol.ToArray(), apEntity.DynamicObjectType, false);
            this.View.Model.EndIniti();
            this.View.UpdateView(fapEntity);
        }

        /// <summary>
        /// 绑定应付分录单行的扩展(方便存货业务控件进行扩展)
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="newObj"></param>
        protected virtual void BindAPPayableRow(DynamicObject rowData, DynamicObject newObj)
        {
        }

        /// <summary>
        /// 绑定关联库存明细的数据到分录
        /// </summary>
        /// <param name="dyCol"></param>
        protected virtual void BindInstoock(DynamicObjectCollection dyCol)
        {
            //需要先清除分录单据头内容，仅保留单据头内容
            this.Model.DeleteEntryData(fisEntity);
            ((IDynamicFormViewService)this.View).EntryGotoPage(fisEntity, 1);
            //重新过滤的时候需要清除当前的统计
            this.ClearSelectedStockQtyAmount();

            // Like the payable bind, the entry and the running totals are cleared first, so an
            // empty result leaves no rows and zero totals.
            if (dyCol is null || dyCol.Count == 0)
            {
                return;
            }
            int i = 1;
            Entity apEntity = this.View.Model.BusinessInfo.GetEntity(fisEntity);
            DynamicObjectCollection entryCol = this.View.Model.GetEntityDataObject(apEntity);
            this.View.Model.BeginIniti();
            foreach (DynamicObject d in dyCol)
            {
                var isDyObj = new DynamicObject(apEntity.DynamicObjectType);
                isDyObj["SEQ"] = i++;
                isDyObj["ISMaterialId_Id"] = d["FMaterialId"];
                isDyObj["ISMaterialId_Id"] = d["FMaterialId"];
                isDyObj["ISBillNo"] = d["FBillNo"];
                isDyObj["ISBillSEQ"] = d["FINSTOCKENTRY_FSEQ"];
                // Quantity and price are in the base unit, so the weight formulas in
                // SetDistributeValue need no further quantity conversion.
                isDyObj["ISQty"] = d["FBaseUnitQty"];
                isDyObj["ISAmount"] = d["FAmount"];
                isDyObj["ISAmount_LC"] = d["FAMOUNT_LC"];
                // ISDistributeAmt holds only the amount from the current allocation run and starts
                // at 0. ISAllDistributeAmt carries the total already allocated, as returned by the
                // query.
                isDyObj["ISDistributeAmt"] = 0;
                isDyObj["ISAllDistributeAmt"] = d["FAllDistributeAmt"];
                isDyObj["ISCurrencyId_ID"] = d["FSettleCurrId"];
                isDyObj["ISUNITID_ID"] = d["FBaseUnitID"];
                isDyObj["ISPrice"] = d["FBaseUnitPrice"];
                isDyObj["ISBILLDate"] = d["FDATE"];
                isDyObj["ISSettleOrgId_ID"] = d["FSettleOrgId"];
                isDyObj["ISSupplierId_ID"] = d["FSupplierId"];
                isDyObj["ISBillTypeId_ID"] = d["FBillTypeID"];
                isDyObj["ISBILLID"] = d["FID"];
                isDyObj["ISBILLENTRYID"] = d["FINSTOCKENTRY_FENTRYID"];
                // The object type id is the source stock form id. It decides the inbound or
                // outbound direction, the result-list filter and which bill form ShowBill opens.
                isDyObj["ISOBJECTTYPEID_ID"] = d["FOBJECTTYPEID"];
                isDyObj["ISNOTE"] = d["FNOTE"];
                isDyObj["ISLOCALCURRID_ID"] = d["FLOCALCURRID"];
                isDyObj["ISLOTID_ID"] = d["FLOTID"];
                isDyObj["ISSTOCKID_ID"] = d["FSTOCKID"];
                this.BindInstoockRow(d, isDyObj);
                entryCol.Add(isDyObj);
            }
            // Loading references makes ISMaterialId an object with its MATERIALBASE data, which
            // SetDistributeValue and CheckMaterialAllocationType read.
            DBServiceHelper.LoadReferenceObject(this.Context, entryCol.ToArray(), apEntity.DynamicObjectType, false);
            this.View.Model.EndIniti();
            this.View.UpdateView(fisEntity);
        }

        /// <summary>
        /// 绑定关联库存明细的单行数据的扩展
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="newObj"></param>
        protected virtual void BindInstoockRow(DynamicObject rowData, DynamicObject newObj)
        {
        }

        /// <summary>
        /// 清除当前的库存单的统计
        /// </summary>
        private void ClearSelectedStockQtyAmount()
        {
            // Zeroes both running totals and writes them to the header fields, so those fields
            // match the freshly cleared tick state.
            this.sumStockQty = 0;
            this.sumStockAmount = 0;
            this.View.Model.SetValue("FISSumQty", this.sumStockQty);
            this.View.Model.SetValue("FISSumAmount", this.sumStockAmount);
        }
        /// <summary>
        /// 设置选中的行的分配权重
        /// </summary>
        private void SetSelectedDistributeValue()
        {
            Entity isBillEntity = this.View.Model.BusinessInfo.GetEntity(fisEntity);
            var allISCol = this.View.Model.GetEntityDataObject(isBillEntity);
            // With no stock rows there is nothing to weigh, so the method returns before touching
            // any editor.
            if (allISCol is null || allISCol.Count == 0)
            {
                return;
            }
           
            // The counter follows the collection's order, so it equals each row's index as used by
            // SetDistributeValue and GetFieldEditor.
            int smallIndex = 0;
            //设置选中行的权重值
            foreach (var data in allISCol)
            {
                bool checkValue= Convert.ToBoolean(data["ISCheckBox"]);
                if (checkValue)
                {
                    SetDistributeValue(smallIndex);
                }
                else
                {
                    this.View.GetFieldEditor(FISDistributeValue, smallIndex).Enabled = false;
                }
                smallIndex++;
            }
            
        }


        #endregion

        #region "分配核心逻辑"
        /// <summary>
        /// 分配校验
        /// </summary>
        /// <returns></returns>
       private bool AllocationCheck()
        {
            Entity isBillEntity = this.View.Model.BusinessInfo.GetEntity(fisEntity);
            var allISCol = this.View.Model.GetEntityDataObject(isBillEntity);

            Entity apBillEntity = this.View.Model.BusinessInfo.GetEntity(fapEntity);
            var allAPCol = this.View.Model.GetEntityDataObject(apBillEntity);
            // Both entries must hold rows before any tick is inspected.
            if (ListUtils.IsEmpty(allISCol) || ListUtils.IsEmpty(allAPCol))
            {
                //未选中应付单或者未选中库存单据
                this.View.ShowMessage(ResManager.LoadKDString("请先选择需要分配的应付单与库存单据！", "003043000000790", SubSystemType.FIN), MessageBoxType.Notice);
                return false;
            }
            //选中需要分配的应付单
            this.APSelectDynObjCol = allAPCol.Where(i => Convert.ToBoolean(i["APCheckBox"])).Select(v => v).ToList();
            //选中需要分配的库存单
            this.ISSelectDynObjCol = allISCol.Where(i => Convert.ToBoolean(i["ISCheckBox"])).Select(v => v).ToList();
            if (this.APSelectDynObjCol.Count == 0 || this.ISSelectDynObjCol.Count == 0)
            {
                //请先选择需要分配的应付单与库存单据
                this.View.ShowMessage(ResManager.LoadKDString("请先选择需要分配的应付单与库存单据！", "003043000000790", SubSystemType.FIN), MessageBoxType.Notice);
                return false;
            }
            // An expense item id of 0 counts as missing. The SEQs of all such rows are listed
            // together, for example "2,5".
            var missFeeCol = this.APSelectDynObjCol.Where(i => Convert.ToInt64(i["APEXPENSEID_ID"]) == 0).Select(k => Convert.ToInt32(k["SEQ"])).ToList();
            if (!ListUtils.IsEmpty(missFeeCol))
            {//选择的应付单中序号{0}的记录没有录入费用项目，请录入后再进行分配！
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为{0}的记录没有录入费用项目，请录入后再进行分配！", "003043000000982", SubSystemType.FIN), string.Join(",", missFeeCol)), MessageBoxType.Notice);
                return false;
            }

            // The raw weights of the ticked rows are summed before any sign change; if the sum is
            // zero the allocation is refused.
            if (this.ISSelectDynObjCol.Sum(i => Convert.ToDecimal(i["ISDistributeValue"])) == 0 )
            {
                //分配权重之和为0，不能进行分配！请更换分配标准或重新录入分配权重再进行分配
                this.View.ShowWarnningMessage(ResManager.LoadKDString("分配权重之和为0，不能进行分配！请更换分配标准或重新录入分配权重再进行分配！", "003043000000991", SubSystemType.FIN));
                return false;
            }

            // Each distinct payable settlement org is mapped to its main org. The inventory
            // costing module of that org must have finished initialisation under the default
            // accounting system and that system's default policy.
            var defaultSysId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);
            var APSettleOrgId = this.APSelectDynObjCol.Select(i => Convert.ToInt64(i["APSettleOrgId_Id"])).Distinct().ToList();
            foreach (var orgId in APSettleOrgId)
            {
                var org = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, orgId);
                var policy = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, org, defaultSysId);
                if (!CommonServiceHelper.IsEndInit(this.Context, org, defaultSysId, policy, "HS"))
                {//当前组织的核算组织的存货核算模块未结束初始化
                    this.View.ShowMessage(ResManager.LoadKDString("当前组织的核算组织的存货核算模块未结束初始化！", "003043000000967", SubSystemType.FIN), MessageBoxType.Notice);
                    return false;
                }
            }

            // All ticked payable rows must share a single settlement org.
            var apSelect = this.APSelectDynObjCol.Select(p => Convert.ToInt64(p["APSettleOrgId_Id"])).Distinct().ToList();
            if (apSelect is not null && apSelect.Count > 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("选择的应付单所属核算组织不相等，请重新选择！", "003043000000793", SubSystemType.FIN), MessageBoxType.Notice);
                return false;
            }
            //校验同一应付单的原币是否一致
            this.dicAPSelectDynObjCol = this.APSelectDynObjCol.GroupBy(p => Convert.ToString(p["APBillNo"])).ToDictionary(k => k.Key, v => v.ToList());
            foreach (var applicantAndLogin in this.dicAPSelectDynObjCol)
            {
                var apOrg = applicantAndLogin.Value.Select(p => Convert.ToInt64(p["APCurrencyId_Id"])).Distinct().ToList();
                if (apOrg is not null && apOrg.Count > 1)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("选择的应付单数据中原币不相等，请重新选择！", "003043000000796", SubSystemType.FIN), MessageBoxType.Notice);
                    return false;
                }
            }

            var isSelect = this.ISSelectDynObjCol.Select(p => Convert.ToInt64(p["ISSettleOrgId_Id"])).Distinct().ToList();
            List<long> orgList = new List<long>();
            // Stock rows may carry several settlement orgs as long as they all map to one main
            // org. With a single distinct org no lookup is made.
            if (isSelect is not null && isSelect.Count > 1)
            {
                foreach (var isSettleOrgId in isSelect)
                {
                    var isSOrg = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, Convert.ToInt64(isSettleOrgId));
                    if (!orgList.Contains(isSOrg))
                    {
                        orgList.Add(isSOrg);
                    }
                }
            }
            if (orgList is not null && orgList.Count > 1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("选择的库存单据所属核算组织不相等，请重新选择！", "003043000000799", SubSystemType.FIN), MessageBoxType.Notice);
                return false;
            }

            //有应付单金额不为0才能进行分配
            foreach (var dy in this.APSelectDynObjCol)
            {
                var amount = Convert.ToDecimal(dy["APAmount"]);
                if (amount == 0)
                {
                    //应付单金额不能为0！
                    this.View.ShowMessage(ResManager.LoadKDString("应付单金额不能为0！", "003043000000811", SubSystemType.FIN), MessageBoxType.Notice);
                    return false;
                }
            }

            if (this.APSelectDynObjCol.Count > 0 && this.ISSelectDynObjCol.Count > 0)
            {
                //数量分正负，退货需要体现负的数量在单身，金额方向由正负来控制，且不能单边退货
                decimal allinQty = 0;
                decimal alloutQty = 0;
                decimal allIndistributeV = 0;
                decimal allOutdistributeV = 0;
                //是否继续分配标志
                bool iscontinue = false;
                // STK_InStock and STK_TRANSFERIN rows count as inbound. Every other form id,
                // including unlisted ones, falls into the outbound totals. Quantities are summed
                // as stored.
                foreach (var dataISobj in this.ISSelectDynObjCol)
                {
                    var isBillNature = (dataISobj["ISOBJECTTYPEID_ID"]).ToString();
                    var quty = Convert.ToDecimal((dataISobj["ISQty"]).ToString());
                    decimal distributeV = Convert.ToDecimal(dataISobj["ISDistributeValue"]);
                    switch (isBillNature)
                    {
                        case "STK_InStock":
                        case "STK_TRANSFERIN":
                            allinQty += quty;
                            allIndistributeV += distributeV;
                            break;
                        case "SAL_RETURNSTOCK":
                        case "STK_MISCELLANEOUS":
                        case "STK_TRANSFEROUT":
                        default:
                            alloutQty += quty;
                            allOutdistributeV += distributeV;
                            break;
                    }
                }
                var disNature = (Model.GetValue(FDistributeType)).ToString();
                //自定义权重时，权重之和不应为0
                if (disNature == "2" && allIndistributeV == allOutdistributeV)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("按自定义权重分配费用时，各方向自定义分配权重总和不能为0!", "003043000000970", SubSystemType.FIN), MessageBoxType.Notice);
                    return false;
                }

                //如果是材料相关选择重量和体积，对相关的关联库存明细的单位的判断进行检查
                var chkRes = CheckMaterialAllocationType();
                if (!chkRes)
                {
                    return chkRes;
                }
                // The first payable row's amount sign gives the payable direction: "1" for
                // positive, "2" for negative.
                var apBillNature = Convert.ToDecimal(this.APSelectDynObjCol[0]["APAmount"]) > 0 ? "1" : "2";
                var message = ResManager.LoadKDString("应付单金额与库存单据数量方向不一致！若进行分配，极有可能造成入库单费用项目金额小于0,或退货单费用项目金额大于0的异常情况，请检查确定是否继续进行？", "003043000000973", SubSystemType.FIN);
                switch (apBillNature)
                {
                    case "1":
                        // Example: a positive payable with inbound quantity 10 and outbound
                        // quantity 15 gets the warning. iscontinue stays false, so the caller does
                        // not allocate; Yes in the message box calls GotoAllocate directly.
                        if (allinQty < alloutQty)
                        {
                            this.View.ShowWarnningMessage(message, "", MessageBoxOptions.YesNo, result =>
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    this.GotoAllocate();
                                }
                            });
                            return iscontinue;
                        }
                        else if (allinQty == alloutQty)
                        {
                            //并选中明细的总数量为0，不允许进行分配
                            this.View.ShowMessage(ResManager.LoadKDString("选中的库存单据各方向数量总和为0，不允许进行分配！", "003043000000976", SubSystemType.FIN), MessageBoxType.Notice);
                            return false;
                        }
                        break;
                    case "2":
                        if (allinQty > alloutQty)
                        {
                            this.View.ShowWarnningMessage(message, "", MessageBoxOptions.YesNo, result =>
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    this.GotoAllocate();
                                }
                            });
                            return iscontinue;
                        }
                        else if (allinQty == alloutQty)
                        {
                            //并选中明细的总数量为0，不允许进行分配
                            this.View.ShowMessage(ResManager.LoadKDString("选中的库存单据各方向数量总和为0，不允许进行分配！", "003043000000976", SubSystemType.FIN), MessageBoxType.Notice);
                            return false;
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the weight and volume standards are checked. The unit of each selected row's
        /// material is collected, keyed by unit id, with the SEQs that use it.
        /// </summary>
        private bool CheckMaterialAllocationType()
        {
            var disTyp = (Model.GetValue(FDistributeType)).ToString();
            Dictionary<long, List<int>> unitDic = new Dictionary<long, List<int>>();
            bool returnValue = true;
            switch (disTyp)
            {
                case "3":
                case "4":
                case "5":
                    string qtyField = String.Empty;
                    string unitField = String.Empty;
                    string emptyUnitMessage = String.Empty;
                    string unitGroupMessage = String.Empty;
                    if (disTyp == "3")
                    {//毛重
                        qtyField = "GROSSWEIGHT";
                        unitField = "WEIGHTUNITID_ID";
                        emptyUnitMessage = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据行号[{0}]物料重量单位为空，不允许进行分配！", "003043000022619", SubSystemType.FIN);
                        unitGroupMessage = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据物料重量单位不属于同一个组别，不允许进行分配！", "003043000022620", SubSystemType.FIN);
                    }
                    else if (disTyp == "4")
                    {//净重
                        qtyField = "NETWEIGHT";
                        unitField = "WEIGHTUNITID_ID";
                        emptyUnitMessage = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据行号[{0}]物料重量单位为空，不允许进行分配！", "003043000022619", SubSystemType.FIN);
                        unitGroupMessage = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据物料重量单位不属于同一个组别，不允许进行分配！", "003043000022620", SubSystemType.FIN);
                    }
                    else
                    {//体积
                        qtyField = "VOLUME";
                        unitField = "VOLUMEUNITID_ID";
                        emptyUnitMessage = ResManager.LoadKDString("按体积分配费用时，选中的库存单据行号[{0}]物料尺寸单位为空，不允许进行分配！", "003043000022621", SubSystemType.FIN);
                        unitGroupMessage = ResManager.LoadKDString("按体积分配费用时，选中的库存单据物料尺寸单位不属于同一个组别，不允许进行分配！", "003043000022622", SubSystemType.FIN);
                    }
                    foreach (var data in this.ISSelectDynObjCol)
                    {
                        var unitId = GetMaterialProperty<long>(data["ISMaterialId"] as DynamicObject, unitField);
                        var materialDis = (decimal)GetMaterialProperty<long>(data["ISMaterialId"] as DynamicObject, qtyField);
                        if (unitDic.ContainsKey(unitId))
                        {
                            unitDic[unitId].Add(Convert.ToInt32(data["SEQ"]));
                        }
                        else
                        {
                            unitDic[unitId] = new List<int> { Convert.ToInt32(data["SEQ"]) };
                        }
                    }
                    // Unit id 0 means the material has no unit set. Every SEQ using it is listed
                    // in one warning.
                    if (unitDic.ContainsKey(0))
                    {   //毛重或净重
                        this.View.ShowWarnningMessage(string.Format(emptyUnitMessage, string.Join(",", unitDic[0].ToList())));
                        return false;
                    }
                    // Several distinct units are allowed only when BD_UNIT places them all in one
                    // unit group. A single unit passes without a query.
                    if (unitDic.Keys.Count > 1)
                    {//按重量测体积分配的单位不属于同一个单位组
                        var querySqlPara = new QueryBuilderParemeter();
                        querySqlPara.FormId = "BD_UNIT";
                        querySqlPara.SelectItems = SelectorItemInfo.CreateItems("FUNITID", "FUnitGroupId");
                        querySqlPara.FilterClauseWihtKey = $"FUNITID in ({string.Join(",", unitDic.Keys)})";
                        var data = QueryServiceHelper.GetDynamicObjectCollection(this.Context, querySqlPara);
                        if (data is not null && data.Count > 0)
                        {
                            if (data.GroupBy(g => Convert.ToInt64(g["FUnitGroupId"])).Count() > 1)
                            {
                                this.View.ShowWarnningMessage(unitGroupMessage);
                                return false;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// 分配的操作-调用服务
        /// 分配核心逻辑
        /// </summary>
        private void GotoAllocate()
        {
            // CheckAp runs before the zero-weight prompt, so payable rows that were already
            // allocated are refused before the user is asked anything.
            if (!this.CheckAp())
            {
                return;
            }

            // Rows with weight 0 would receive nothing. Their SEQs are listed, and only Yes
            // continues to the allocation.
            var zero = this.ISSelectDynObjCol.Where(i => Convert.ToDecimal(i["ISDistributeValue"]) == 0).Select(k => Convert.ToInt32(k["SEQ"])).ToList();
            if (zero is not null && zero.Count > 0)
            {
                //选中的库存单据行号{0}分配权重值为0，将分配不到费用，请确认是否继续？
                var message = string.Format(ResManager.LoadKDString("选中的库存单据行号[{0}]分配权重值为0，将分配不到费用，请确认是否继续？", "003043000022623", SubSystemType.FIN), string.Join(",", zero));
                this.View.ShowWarnningMessage(message, "", MessageBoxOptions.YesNo, result =>
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        this.DoAllocalNetworkControl();
                    }
                });
                return;
            }

            this.DoAllocalNetworkControl();

        }

        /// <summary>
        /// 检查被选中的应付单是否已经在采购费用分配或跨组织费用分配中进行过分配
        /// </summary>
        /// <returns></returns>
        private bool CheckAp()
        {
            // Maps each payable entry id to its SEQ, so the entry ids that the queries return can
            // be reported as row numbers.
            Dictionary<long, int> apEntrySeqDic = APSelectDynObjCol.ToDictionary(i => Convert.ToInt64(i["APBILLENTRYID"]), k => Convert.ToInt32(k["SEQ"]));
            // Builds the IN fragment for parameter @FID. Its value is the array of entry ids,
            // passed as an integer table parameter and shared by both queries below.
            var inList = StringUtils.GetSqlWithCardinality(apEntrySeqDic.Keys.Count, "@FID");
            var querySqlPara = new QueryBuilderParemeter();
            querySqlPara.FormId = "HS_HookSearch";
            querySqlPara.SelectItems = SelectorItemInfo.CreateItems("FHOOKEDBILLENTRYID");
            querySqlPara.FilterClauseWihtKey = $" FHOOKTYPE=3 and FIBTAG = '0' and FHOOKEDBILLENTRYID in {inList} ";
            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FID", KDDbType.udt_inttable, apEntrySeqDic.Keys.ToArray()));
            var data = QueryServiceHelper.GetDynamicObjectCollection(this.Context, querySqlPara, parameters);
            if (!ListUtils.IsEmpty(data))
            {
                //应付单中已经在采购费用分配中进行过分配……
                var apSeq = data.Select(i => apEntrySeqDic[Convert.ToInt64(i["FHOOKEDBILLENTRYID"])]).ToList();
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为[{0}]的记录已经在“采购费用分配”中进行过分配，请重新选择！", "0034861000022195", SubSystemType.FIN), string.Join(",", apSeq)), MessageBoxType.Notice);
                return false;
            }

            // The same parameter list is reused to look for payable entries that already appear in
            // inter-org allocation results.
            var resultQueryPara = new QueryBuilderParemeter();
            resultQueryPara.FormId = "HS_InterOrgAllocationResult";
            resultQueryPara.SelectItems = SelectorItemInfo.CreateItems("FAPENTRYID");
            resultQueryPara.FilterClauseWihtKey = $" FAPENTRYID in {inList} ";
            resultQueryPara.IsDistincted = true;
            var allocatedRows = QueryServiceHelper.GetDynamicObjectCollection(this.Context, resultQueryPara, parameters);
            if (!ListUtils.IsEmpty(allocatedRows))
            {
                //应付单的记录已经在跨组织费用分配中进行过分配，请重新选择
                var apSeq = allocatedRows.Select(i => apEntrySeqDic[Convert.ToInt64(i["FAPENTRYID"])]).ToList();
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为[{0}]的记录已经在“跨组织费用分配”中进行过分配，请重新选择！", "0034861000022196", SubSystemType.FIN), string.Join(",", apSeq)), MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 关联库存的费用按照财务调汇方式进行分配，需要传入分配结果给到更新应付的核销综合视图
        /// </summary>
        private void AllocationAmount()
        {
            //写入界面显示
            Entity apBillEntity = this.View.Model.BusinessInfo.GetEntity(fapEntity);
            var allAPCol = this.View.Model.GetEntityDataObject(apBillEntity);

            Entity isBillEntity = this.View.Model.BusinessInfo.GetEntity(fisEntity);
            var allISCol = this.View.Model.GetEntityDataObject(isBillEntity);

            //分配标准
            var disNature = (Model.GetValue(FDistributeType)).ToString();
            //先把分配金额清空
            if (disNature == "1" || disNature == "0")
            {
                //根据数量或者金额分配时，忽略权重的设置，部分权重会为0，分配的金额才正常
                foreach (var obj in this.ISSelectDynObjCol)
                {
                    obj["ISDistributeValue"] = 0;
                    obj["ISDistributeAmt"] = 0;
                }
            }
            else
            {
                foreach (var obj in this.ISSelectDynObjCol)
                {
                    obj["ISDistributeAmt"] = 0;
                }
            }
            OperateResultCollection operateResult = new OperateResultCollection();
            // One service call is made per payable bill, and all their results are gathered. A
            // bill that fails validation returns null and adds nothing.
            foreach (var selectA in this.dicAPSelectDynObjCol)
            {
                var allocT = this.WriteAllocationResult(selectA.Value, this.ISSelectDynObjCol, disNature);
                if (allocT != null)
                {
                    foreach (var single in allocT.OperateResult)
                    {
                        operateResult.Add(single);
                    }
                }
            }
            //把结果赋值到界面上面去…
            foreach (var dy in this.ISSelectDynObjCol)
            {
                // SetColValue may have made some rows negative, so quantity, amount and
                // distributed amount are shown as absolute values. PUR_PropertyConvert rows keep
                // their signs, and with no results the distributed amount is zeroed.
                if (operateResult is null || operateResult.Count == 0)
                {
                    dy["ISDistributeAmt"] = 0;
                }
                else
                {
                    if (Convert.ToString(dy["ISOBJECTTYPEID_ID"]) == "PUR_PropertyConvert")
                    {
                        continue;
                    }
                    dy["ISQty"] = Math.Abs(Convert.ToDecimal(dy["ISQty"]));
                    dy["ISAmount"] = Math.Abs(Convert.ToDecimal(dy["ISAmount"]));
                    dy["ISDistributeAmt"] = Math.Abs(Convert.ToDecimal(dy["ISDistributeAmt"]));
                }
            }
            if (operateResult is null || operateResult.Count == 0)
            {
                return;
            }
            // The entries are refreshed only when the first result succeeded.
            if (operateResult[0].SuccessStatus)
            {
                //并刷新分录
                this.RefreshAfterAllocation(allISCol);
            }
            // A single result is shown as a plain message, and several results in the operation
            // result dialog.
            if (operateResult.Count == 1)
            {
                this.View.ShowMessage(operateResult[0].Message);
                return;
            }
            this.View.ShowOperateResult(operateResult);
        }

        /// <summary>
        /// 分配后，刷新界面行
        /// </summary>
        /// <param name="allISCol"></param>
        private void RefreshAfterAllocation(DynamicObjectCollection allISCol)
        {
            // Redraws the stock entry, re-queries payables with the stored filter, then recomputes
            // weights and editor locks for the ticked stock rows.
            this.View.UpdateView(fisEntity);
            this.GetBillData("AP_Payable");
            SetSelectedDistributeValue();
        }

        /// <summary>
        /// 写入分配结果
        /// </summary>
        /// <param name="apSelectCol"></param>
        /// <param name="isSelectCol"></param>
        /// <param name="distributeType"></param>
        /// <returns></returns>
        private IOperationResult WriteAllocationResult(List<DynamicObject> apSelectCol, List<DynamicObject> isSelectCol, string distributeType)
        {
            if (ListUtils.IsEmpty(apSelectCol) || ListUtils.IsEmpty(isSelectCol))
            {
                return null;
            }

            // Currency, rate type and rate come from the bill's first row. AllocationCheck has
            // ensured that all rows of one bill share a currency.
            long currencyId = Convert.ToInt64(apSelectCol[0]["APCurrencyId_Id"]);
            var currency = apSelectCol[0]["APCurrencyId"] as DynamicObject;
            long rateType = Convert.ToInt64(apSelectCol[0]["APEXCHANGERATETYPEID_ID"]);
            decimal exRate = Convert.ToDecimal(apSelectCol[0]["APEXCHANGERATE"]);

            int amoutForDecimal = CommonServiceHelper.GetCurrencyDecimal(Context, currencyId);
            // Sets the field that DistributeAmount uses for rounding, so it has to be set before
            // any DistributeAmtByKey call below.
            roundTypeFor = CurrencyServiceHelper.GetCurrencyRoundType(Context, currencyId);

            string apBillNature = Convert.ToDecimal(apSelectCol[0]["APAmount"]) > 0 ? "1" : "2";

            Dictionary<long, InvoiceExp> dicInvoice = new Dictionary<long, InvoiceExp>();
            List<StockBillExp> lisStockBillExp = new List<StockBillExp>();

            foreach (var dy in apSelectCol)
            {
                var invExp = new InvoiceExp();
                invExp.SettleOrg = Convert.ToInt64(dy["APSettleOrgId_ID"]);
                invExp.BillType = Convert.ToString(dy["APBillTypeId_Id"]);
                invExp.InterID = Convert.ToInt64(dy["APBILLID"]);
                invExp.EntryID = Convert.ToInt64(dy["APBILLENTRYID"]);
                invExp.HookQty = Convert.ToDecimal(dy["APQty"]);
                invExp.HookAmount = Convert.ToDecimal(dy["APAmount"]);
                invExp.HookAPAllAmount = Convert.ToDecimal(dy["APInTaxAmount"]);
                invExp.InvoicePrice = Convert.ToDecimal(dy["APPrice"]);
                invExp.ExpenseId = Convert.ToInt64(dy["APExpenseId_ID"]);
                invExp.CurrencyId = currencyId;
                invExp.ExchangeRate = exRate;
                invExp.ExchangeRateType = rateType;
                invExp.BillDate = Convert.ToDateTime(dy["APBillDate"]);
                invExp.BillNo = Convert.ToString(dy["APBillNo"]);
                invExp.BillSeq = Convert.ToInt32(dy["APBILLSEQ"]);
                invExp.SupplierId = Convert.ToInt64(dy["APSupplierId_ID"]);
                invExp.LocalCurrencyId = Convert.ToInt64(dy["APLOCALCurrencyId_ID"]);
                invExp.AmountLC = Convert.ToDecimal(dy["APAmountLC"]);
                invExp.InTaxAmountLC = Convert.ToDecimal(dy["APInTaxAmountLC"]);
                invExp.AllocationCriterion = (ExpAllocCriterion)Convert.ToInt32(distributeType);
                invExp.AllocationSource = ExpAllocSource.InterOrgSrcAllocation;

                // Four splits are made: foreign no-tax, foreign tax-inclusive, and their
                // local-currency forms. Only the first passes true, so the displayed
                // ISDistributeAmt adds up the foreign no-tax shares across all payable rows.
                var disAmountByValueByExchangeType = DistributeAmtByKey(apBillNature, invExp.HookAmount, isSelectCol, amoutForDecimal, true);
                var disAmountByValueByExchangeTypeAPAll = DistributeAmtByKey(apBillNature, invExp.HookAPAllAmount, isSelectCol, amoutForDecimal, false);
                Dictionary<int, decimal> disAmountByValueByCompanyExchangeTypeLC = null, disAmountByValueByCompanyExchangeTypeAPAllLC = null;
                // When the foreign and local currency match, the foreign splits are reused for the
                // local ones instead of being computed again.
                if (invExp.CurrencyId == invExp.LocalCurrencyId)
                {
                    //两者相同的情况下，复制原始数据
                    disAmountByValueByCompanyExchangeTypeLC = disAmountByValueByExchangeType;
                    disAmountByValueByCompanyExchangeTypeAPAllLC = disAmountByValueByExchangeTypeAPAll;
                }
                else
                {
                    //如果原币与本位币不一致，则需要按权重基数金额或含税基数金额算出本位币价税合计
                    disAmountByValueByCompanyExchangeTypeLC = DistributeAmtByKey(apBillNature, invExp.AmountLC, isSelectCol, amoutForDecimal, false);
                    disAmountByValueByCompanyExchangeTypeAPAllLC = DistributeAmtByKey(apBillNature, invExp.InTaxAmountLC, isSelectCol, amoutForDecimal, false);
                }

                // The dictionaries are keyed by position in isSelectCol, so this counter must move
                // forward for every row, including rows skipped below.
                int detailSeq = 0;
                foreach (var data in isSelectCol)
                {
                    // A stock row with another settlement org stops the whole bill with a message
                    // and returns null, so no service call is made for that bill.
                    if (Convert.ToInt64(data["ISSettleOrgId_ID"]) != invExp.SettleOrg)
                    {
                        //应付单的结算组织和库存单据的结算组织不一致，不能进行分配，请重新选择！"
                        this.View.ShowMessage(ResManager.LoadKDString("应付单的结算组织和库存单据的结算组织不一致，不能进行分配，请重新选择！", "003043000000997", SubSystemType.FIN), MessageBoxType.Notice);
                        return null;
                    }
                    //这里开始计算分配的费用部分
                    var amountByValueByExchangeType = disAmountByValueByExchangeType[detailSeq];
                    var AmountByValueByExchangeTypeForAPAll = disAmountByValueByExchangeTypeAPAll[detailSeq];
                    var amountByValueByCompanyExchangeType = disAmountByValueByCompanyExchangeTypeLC[detailSeq];
                    var AmountByValueByCompanyExchangeTypeForAPAll = disAmountByValueByCompanyExchangeTypeAPAllLC[detailSeq];

                    detailSeq++;
                    data["APISCurrencyId"] = currency;
                    // Rows whose no-tax share is zero get no stock expense record, but still get
                    // the currency assigned above.
                    if (amountByValueByExchangeType == 0)
                    {
                        continue;
                    }

                    var stockBillExp = new StockBillExp();
                    stockBillExp.ExpenseId = invExp.ExpenseId;
                    stockBillExp.SettleOrg = Convert.ToInt64(data["ISSettleOrgId_ID"]);
                    stockBillExp.BillType = Convert.ToString(data["ISBillTypeID_ID"]);
                    stockBillExp.InterID = Convert.ToInt64(data["ISBILLID"]);
                    stockBillExp.EntryID = Convert.ToInt64(data["ISBILLENTRYID"]);
                    stockBillExp.HookQty = Convert.ToDecimal(data["ISQty"]);
                    stockBillExp.SrcExchangeRate = exRate;
                    stockBillExp.SrcExchangeRateType = rateType;
                    stockBillExp.SrcCurrencyID = currencyId;
                    stockBillExp.SrcEntryID = invExp.EntryID;
                    stockBillExp.SrcHookAmount = amountByValueByExchangeType;
                    stockBillExp.SrcHookAPAllAmount = AmountByValueByExchangeTypeForAPAll;
                    stockBillExp.AmountLC = amountByValueByCompanyExchangeType;
                    stockBillExp.InTaxAmountLC = AmountByValueByCompanyExchangeTypeForAPAll;
                    stockBillExp.BillDate = Convert.ToDateTime(data["ISBILLDate"]);
                    stockBillExp.BillNo = Convert.ToString(data["ISBillNo"]);
                    stockBillExp.BillSeq = Convert.ToInt32(data["ISBILLSEQ"]);
                    stockBillExp.BillFormId = Convert.ToString(data["ISOBJECTTYPEID_ID"]);
                    stockBillExp.MaterialId = Convert.ToInt64(data["ISMaterialId_ID"]);
                    stockBillExp.SupplierId = Convert.ToInt64(data["ISSupplierId_ID"]);
                    stockBillExp.UnitId = Convert.ToInt64(data["ISUNITID_ID"]);
                    lisStockBillExp.Add(stockBillExp);
                }

                // Keyed by payable entry id, so each payable row appears once in the map passed to
                // the service.
                dicInvoice.Add(invExp.EntryID, invExp);
            }

            // The invoice map and the stock expense list go to the service helper, and its
            // operation result is returned to AllocationAmount.
            var res = PruchaseExpenseServiceHelper.AllocationInterOrgExpensAmount(Context, dicInvoice, lisStockBillExp);

            return res;
        }

        /// <summary>
        /// 根据计算关键运算列进行分配(按采购数量分配）
        /// </summary>
        /// <param name="isDyoCol"></param>
        /// <returns></returns>
        private Dictionary<int, decimal> DistributeAmtByKey(string apBillNature, decimal apSumAmt, List<DynamicObject> isDyoCol, int amoutForDecimal, bool addDisAmount)
        {
            Dictionary<int, decimal> apAllocCol = new Dictionary<int, decimal>();

            string allocType = (Model.GetValue(FDistributeType)).ToString();

            //根据费用分配标准的类型获取分配标准
            decimal sumQty = 0;
            decimal sumAmout = 0;
            //加权重的汇总
            decimal sumWeight= 0;
            //不管实际的分配方式是什么，统一的取
            for (int i = 0; i < isDyoCol.Count; i++)
            {
                //计算单据明细
                SetColValue(apBillNature, isDyoCol, i);
                sumQty += Convert.ToDecimal(isDyoCol[i]["ISQty"]);
                sumAmout += Convert.ToDecimal(isDyoCol[i]["ISAmount_LC"]);
                sumWeight+= Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
            }
            // Codes 2 to 5 all split by ISDistributeValue with isCustomer true, so stored weights
            // are not replaced by ratios. A code that matches no case returns an empty dictionary.
            switch (allocType)
            {
                case "0":
                    apAllocCol = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISQty", sumQty, false, addDisAmount);
                    break;
                case "1":
                    apAllocCol = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISAmount_LC", sumAmout, false, addDisAmount);
                    break;
                case "2":
                    apAllocCol = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISDistributeValue", sumWeight, true, addDisAmount);
                    break;
                case "3":
                case "4":
                case "5":
                    apAllocCol = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISDistributeValue", sumWeight, true, addDisAmount);
                    break;
            }
            return apAllocCol;
        }

        /// <summary>
        /// 分配算法
        /// </summary>
        /// <param name="apSumAmt"></param>
        /// <param name="isDyoCol"></param>
        /// <param name="amoutForDecimal"></param>
        /// <param name="allocKey"></param>
        /// <param name="sumQty"></param>
        /// <param name="isCustomer"></param>
        /// <param name="addDisAmount"></param>
        /// <returns></returns>
        private Dictionary<int, decimal> DistributeAmount(decimal apSumAmt, List<DynamicObject> isDyoCol, int amoutForDecimal, string allocKey, decimal sumQty, bool isCustomer, bool addDisAmount)
        {
            //分配后的数值DIC
            Dictionary<int, decimal> DisCol = new Dictionary<int, decimal>();
            //记录分配后的总金额
            decimal sumAllocAmout = 0;
            //记录已经分配比例
            decimal sumAllocRate = 0;
            decimal currRate = 0;
            for (int i = 0; i < isDyoCol.Count; i++)
            {
                var dyValue = Convert.ToDecimal(isDyoCol[i][allocKey]);
                //计算当前权重基数
                currRate = dyValue / sumQty;
                decimal tempAmount = 0;
                // The last row takes 1 minus the ratios already given, so the ratios add up to
                // exactly 1 whatever the rounding of the earlier divisions.
                if (i == isDyoCol.Count - 1)
                {
                    currRate = 1 - sumAllocRate;
                }
                sumAllocRate += currRate;
                // Example: 100 split by values 1, 1 and 1 gives ratios of one third each, which
                // round to 33.33, 33.33 and 33.33 at 2 decimals, for an allocated total of 99.99.
                tempAmount = FieldFormatterUtil.MathRound(apSumAmt * currRate, roundTypeFor, amoutForDecimal);
                sumAllocAmout += tempAmount;

                //非自定义权重时，回写分配比例
                if (!isCustomer)
                {
                    // For the quantity and amount standards the row's ratio is written back as its
                    // weight. For example, 1/3 replaces the previous weight of that row.
                    isDyoCol[i]["ISDistributeValue"] = currRate;
                }
                if (addDisAmount)//費用分配金額
                {
                    isDyoCol[i]["ISDistributeAmt"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeAmt"]) + tempAmount;
                }
                DisCol.Add(i, tempAmount);
            }
            //修正尾差
            if (apSumAmt != sumAllocAmout)
            {
                // The leftover difference goes to the share with the largest absolute value, and
                // on a tie to the first such row. In the example, 0.01 is added to row 0, giving
                // 33.34.
                decimal maxAmount = DisCol.Max(k => Math.Abs(k.Value));
                var key = DisCol.First(k => Math.Abs(k.Value) == maxAmount);
                int maxKey = key.Key;
                DisCol[maxKey] += (apSumAmt - sumAllocAmout);
                if (addDisAmount)
                {
                    isDyoCol[maxKey]["ISDistributeAmt"] = Convert.ToDecimal(isDyoCol[maxKey]["ISDistributeAmt"]) + apSumAmt - sumAllocAmout;
                }
            }
            return DisCol;
        }

        /// <summary>
        /// Makes quantity, amount and weight negative for rows whose direction opposes the payable
        /// bill, and leaves matching rows unchanged. A value that is already negative stays as it
        /// is, so repeated calls per payable row give the same result.
        /// </summary>
        private void SetColValue(string apBillNature, List<DynamicObject> isDyoCol, int i)
        {
            var isBillNature = Convert.ToString(isDyoCol[i]["ISOBJECTTYPEID_ID"]);
            switch (apBillNature)
            {
                // For a positive payable, inbound rows (STK_InStock, STK_TRANSFERIN) keep their
                // values and all other rows are made negative.
                case "1":
                    if (isBillNature == "STK_InStock" || isBillNature == "STK_TRANSFERIN")
                    {
                        //应付单数量分配
                        isDyoCol[i]["ISQty"] = Convert.ToDecimal(isDyoCol[i]["ISQty"]);
                        isDyoCol[i]["ISAmount"] = Convert.ToDecimal(isDyoCol[i]["ISAmount"]);
                        isDyoCol[i]["ISDistributeValue"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
                    }
                    else
                    {
                        //应付单数量分配
                        isDyoCol[i]["ISQty"] = Convert.ToDecimal(isDyoCol[i]["ISQty"]) < 0 ? Convert.ToDecimal(isDyoCol[i]["ISQty"]) : -Convert.ToDecimal(isDyoCol[i]["ISQty"]);
                        isDyoCol[i]["ISAmount"] = Convert.ToDecimal(isDyoCol[i]["ISAmount"]) < 0 ? Convert.ToDecimal(isDyoCol[i]["ISAmount"]) : -Convert.ToDecimal(isDyoCol[i]["ISAmount"]);
                        isDyoCol[i]["ISDistributeValue"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) < 0 ? Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) : -Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
                    }
                    break;
                // For a negative payable it is the other way round: inbound rows are made negative
                // and all other rows keep their values.
                case "2":
                    if (isBillNature == "STK_InStock" || isBillNature == "STK_TRANSFERIN")
                    {
                        //应付单数量分配
                        isDyoCol[i]["ISQty"] = Convert.ToDecimal(isDyoCol[i]["ISQty"]) < 0 ? Convert.ToDecimal(isDyoCol[i]["ISQty"]) : -Convert.ToDecimal(isDyoCol[i]["ISQty"]);
                        isDyoCol[i]["ISAmount"] = Convert.ToDecimal(isDyoCol[i]["ISAmount"]) < 0 ? Convert.ToDecimal(isDyoCol[i]["ISAmount"]) : -Convert.ToDecimal(isDyoCol[i]["ISAmount"]);
                        isDyoCol[i]["ISDistributeValue"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) < 0 ? Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]) : -Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
                    }
                    else
                    {
                        //应付单数量分配
                        isDyoCol[i]["ISQty"] = Convert.ToDecimal(isDyoCol[i]["ISQty"]);
                        isDyoCol[i]["ISAmount"] = Convert.ToDecimal(isDyoCol[i]["ISAmount"]);
                        isDyoCol[i]["ISDistributeValue"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
                    }
                    break;
            }
        }
        #endregion
        #region "工作流程"
        private void DoAllocalNetworkControl()
        {
            NetworkCtrlResult customerCtlResult = new NetworkCtrlResult();
            // The network control is requested against the metadata of
            // HS_PurchaseExpenseAllocation, with the Allocate operation listed as mutually
            // exclusive with itself.
            var formMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_PurchaseExpenseAllocation", true);
            customerCtlResult = NetControlServiceHelper.GetMutexOperationNetCtlResult(this.Context, formMeta, this.AllocateOP, new List<FormOperation>() { this.AllocateOP }, " ");
            // Allocation runs only when the control starts. Any exception is shown with its full
            // text, and the finally block commits the control whether or not allocation failed.
            if (customerCtlResult.StartSuccess == true)
            {
                try
                {
                    AllocationAmount();
                }
                catch (Exception e)
                {
                    this.View.ShowErrMessage(e.ToString());
                }
                finally
                {
                    NetControlServiceHelper.CommitNetCtrl(this.Context, customerCtlResult);
                }
            }
            else
            {
                // When the control cannot start, its message is shown and nothing is allocated.
                this.View.ShowWarnningMessage(customerCtlResult.Message, "", MessageBoxOptions.OK);
                return;
            }
        }
        private FormOperation allocateOP;
        /// <summary>
        /// Built on first use and cached. The operation id and code are both "Allocate", with a
        /// localized display name.
        /// </summary>
        private FormOperation AllocateOP
        {
            get
            {
                if (this.allocateOP is null)
                {
                    this.allocateOP = new FormOperation()
                    {
                        Id = "Allocate",
                        Name = ResManager.LoadKDString("分配", "003043000000814", SubSystemType.FIN),
                        Operation = "Allocate",
                        OperationName = new LocaleValue(ResManager.LoadKDString("分配", "003043000000814", SubSystemType.FIN), this.Context.UserLocale.LCID)
                    };
                }
                return this.allocateOP;
            }
        }
        #endregion


    }

}
