/*
 * Lets a user pick payable expense rows and stock document rows in two grids and splits each
 * payable row's amounts across the chosen stock rows. Two modal filter forms return filter
 * objects, and a service call uses them to fill the grids. Ticking stock rows sets each row's
 * weight from the chosen allocation basis and keeps running quantity and amount totals. When the
 * Allocate operation finishes, AllocationCheck validates the selection and caches the selected
 * rows and the payable rows grouped by bill number, and GotoAllocate, AllocationAmount and
 * WriteAllocationResult then read that cache. The split pushes rounding remainders onto the
 * largest share, and the results go to a service call made under a network-control mutex, after
 * which the grids are reloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.HSHookObject;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using Enu_RoundType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_RoundType;

namespace IxbeNo.FIN.HS.Business.PlugIn.ExpenseAllocation
{
    /// <summary>
    /// 合同履约成本分配单
    /// </summary>
    [Description("合同履约成本分配")]
    public class HS_ContractCompAllocationEdit : AbstractDynamicFormPlugIn
    {
        #region 实体和字段标识
        /// <summary>
        /// Keys of the two entry grids (payable expense rows and stock rows) and of the stock-row
        /// fields and header field that this plug-in reads and writes by key through the model and
        /// view.
        /// </summary>
        private const string fapEntity = "fapEntity";
        private const string fisEntity = "fisEntity";
        private const string FISDistributeValue = "FISDistributeValue";
        private const string FISQty = "FISQty";
        private const string FISAmount = "FISAmount";
        private const string FISAmount_LC = "FISAmount_LC";
        private const string FDistributeType = "FDistributeType";
        #endregion

        #region 属性
        /// <summary>
        /// 选中的待分配应付
        /// </summary>
        private List<DynamicObject> APSelectDynObjCol { get; set; }

        /// <summary>
        /// 选中要分配的存货
        /// </summary>
        private List<DynamicObject> ISSelectDynObjCol { get; set; }

        /// <summary>
        /// 待分配的应付 (按应付单据编号分组)
        /// </summary>
        private Dictionary<string, List<DynamicObject>> dicAPSelectDynObjCol { get; set; }

        /// <summary>
        /// 库存单据被选中的物料的数量/金额合计
        /// </summary>
        private decimal sumStockQty = 0;

        /// <summary>
        /// Adjusted only by SumSelectedStockQtyAmount and reset by ClearSelectedStockQtyAmount, so
        /// it stays right only while every checkbox change on a stock row passes through one of
        /// those two methods exactly once.
        /// </summary>
        private decimal sumStockAmount = 0;

        /// <summary>
        /// 取应付单据
        /// </summary>
        private object returnAPFilterObj = null;

        /// <summary>
        /// 取库存单据
        /// </summary>
        private object returnStockFilterObj = null;

        /// <summary>
        /// 金额舍入方式
        /// </summary>
        private Enu_RoundType roundTypeFor { get; set; }

        /// <summary>
        /// 计量单位换算系数字典
        /// </summary>
        private Dictionary<long, decimal> toBaseUnitDic;

        /// <summary>
        /// 计量单位换算系数字典
        /// </summary>
        protected Dictionary<long, decimal> ToBaseUnitDic
        {
            get
            {
                // Built lazily on first read and then reused for the plug-in's lifetime, so unit
                // changes made after the first read are not picked up until the form is reopened.
                if (toBaseUnitDic == null)
                {
                    toBaseUnitDic = new Dictionary<long, decimal>();
                    // The descending sort on the base-unit flag makes every base unit come before
                    // the other units, so each unit group's precision and round type are stored
                    // before any non-base unit of that group needs them.
                    QueryBuilderParemeter para = new QueryBuilderParemeter()
                    {
                        FormId = "BD_UNIT",
                        SelectItems = SelectorItemInfo.CreateItems("FUNITID,FUnitGroupId,FIsBaseUnit,FCurrentUnitId,FDestUnitId,FConvertNumerator,FConvertDenominator,FPrecision,FRoundType"),
                        OrderByClauseWihtKey = "FIsBaseUnit desc "
                    };
                    // Maps a unit group id to the precision and round type of that group's base
                    // unit; non-base units use it to round their conversion factors.
                    Dictionary<long, Tuple<int, Enu_RoundType>> unitGroupFieldDic = new Dictionary<long, Tuple<int, Enu_RoundType>>();   // 计量单位基本单位精度字典

                    DynamicObjectCollection objectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, para, null); // 查询
                    if (objectCollection != null && objectCollection.Count > 0)     // 不为空
                    {
                        foreach (DynamicObject dy in objectCollection)      // 遍历计量单位
                        {
                            long unitId = Convert.ToInt64(dy["FUNITID"]);   // 当前单位
                            long unitGroupId = Convert.ToInt64(dy["FUnitGroupId"]); // 当前单位组

                            // A base unit converts to itself, so its factor is 1, and its
                            // precision and round type become the rounding rule for the rest of
                            // its group.
                            if (Convert.ToBoolean(dy["FIsBaseUnit"]))   // 是否为基本单位
                            {
                                int precision = Convert.ToInt32(dy["FPrecision"]);  // 取基本单位的数量精度
                                Enu_RoundType roundType = (Enu_RoundType)Convert.ToInt32(dy["FRoundType"]); // 取基本单位的舍入方式

                                unitGroupFieldDic[unitGroupId] = new Tuple<int, Enu_RoundType>(precision, roundType);    // 保存计量单位组精度字典
                                toBaseUnitDic[unitId] = new decimal(1);    // 装载- 换算成基本单位用到的转换系数
                            }
                            else    // 非 基本单位
                            {
                                // The factor is numerator divided by denominator, rounded with the
                                // group's base-unit precision and round type; for example 1/3 at
                                // precision 4 gives 0.3333. A zero denominator throws
                                // DivideByZeroException, and a group with no base unit makes the
                                // lookup into unitGroupFieldDic throw KeyNotFoundException.
                                decimal ConvertNumerator = Convert.ToDecimal(dy["FConvertNumerator"]);  // 分子
                                decimal ConvertDenominator = Convert.ToDecimal(dy["FConvertDenominator"]); // 分母
                                                                                                           // 按精度计算结果
                                decimal result = FieldFormatterUtil.MathRound(ConvertNumerator / ConvertDenominator, unitGroupFieldDic[unitGroupId].Item2, unitGroupFieldDic[unitGroupId].Item1);

                                toBaseUnitDic[unitId] = result; // 保存
                            }
                        }
                    }
                    // Key 0 stands for a material with no weight or volume unit; mapping it to 0
                    // makes the weight-based values in SetDistributeValue come out as 0 instead of
                    // failing the dictionary lookup.
                    toBaseUnitDic[0] = new decimal(0);  // 对空置为0
                }

                return toBaseUnitDic;
            }
        }
        #endregion

        #region 接收参数及初始化
        /// <summary>
        /// 打开界面事件（初始化后即触发该事件）
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // Runs the license verifier's view-only check with the form caption before the base
            // class opens the form.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        /// <summary>
        /// 界面初始化后触发的插件事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Ties the form to the HS_ContractCompParaSetting parameter object when none is
            // configured, which is the same form id GetContractCompParaSettingBillPara later loads
            // to read user parameters.
            if (string.IsNullOrWhiteSpace(View.BusinessInfo.GetForm().ParameterObjectId)) //参数账套视图 View.BusinessInfo.GetForm().ParameterObjectId 为视图对象 ID
            {
                View.BusinessInfo.GetForm().ParameterObjectId = "HS_ContractCompParaSetting";
            }
        }
        #endregion

        #region 数据事件（需要绑定）
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // 将系统当前时间赋值给表单上的钩稽日期字段
            DateTime dt = TimeServiceHelper.GetDateTime(this.Context, this.Context.CurrentUserTimeZone);
            // The hook date is the server time converted to the user's time zone, written as a
            // short date string.
            View.Model.SetValue("FHookDate", dt.ToShortDateString());
        }
        #endregion

        #region 事件监听
        #region 按钮点击
        // 工具栏点击（需要绑定）
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Upper-casing the key lets the switch match toolbar keys whatever their case in the
            // form metadata.
            string barItemKay = e.BarItemKey.ToUpperInvariant();
            // 应付费用过滤
            // 存货过滤
            // 查看应付
            // 查看库存
            // 钩稽记录
            switch (barItemKay)
            {
                // Clearing both grids makes the running totals stale, so they are reset to zero
                // along with the grids.
                case "TBCLEAR":  // 清空
                    this.Model.DeleteEntryData(fapEntity);
                    this.Model.DeleteEntryData(fisEntity);
                    ClearSelectedStockQtyAmount();  // 清空页面库存存货选中的数量/金额显示
                    return;
                case "TBAPFILTER":  // 应付费用过滤
                    OpenFilter("AP_Payable");
                    return;
                case "TBISFILTER":  // 存货过滤
                    OpenFilter("SAL_V_OUTRETURNSTOCK");
                    return;
                case "TBAPBILL":
                    ShowBill("AP_Payable");
                    return;
                case "TBISBILL":
                    ShowBill("SAL_V_OUTRETURNSTOCK");
                    return;
                case "TBHOOKLOG":   //查看钩稽记录
                    ShowBill("HS_ContractCompAllocationResult");
                    // break and return behave the same here because nothing follows the switch.
                    break;
            }
        }
        #endregion

        #region 操作完成后事件
        // 操作完成后
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.Operation.Operation == "Allocate" && AllocationCheck())    // 分配
            {
                GotoAllocate();
            }
        }
        #endregion

        #region 值更新事件
        // 数据改变
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            bool checkValue = false;    // 将要设置的值
            int rowIdx = 0;             // 发生改变的行
            Entity entity;
            DynamicObjectCollection entityObjs;      // 库存单实体
            DynamicObject currIsobj;    // 当前库存单行
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FISCHECKBOX":    // 存货被选中事件（库存）
                case "FALLBILLCHECKBOX":    // 同类全选
                    // Both the per-row checkbox and the same-bill-number checkbox take this path;
                    // the new value and the row are read once and used by whichever helper runs
                    // below.
                    checkValue = Convert.ToBoolean(e.NewValue);
                    rowIdx = e.Row;
                    entity = View.Model.BusinessInfo.GetEntity(fisEntity);
                    entityObjs = View.Model.GetEntityDataObject(entity);
                    currIsobj = View.Model.GetEntityDataObject(entity, rowIdx);
                    // 判断库存存货选中是否有问题（未执行过筛选时，则点击会报错，提示执行完筛选才可选）
                    if (currIsobj["ISBillNo"] == null)
                    {
                        // A row with no bill number is an empty placeholder that no filter has
                        // filled, so checking it is refused before any totals or weights change.
                        View.ShowMessage(ResManager.LoadKDString("当前并未选中数据，请先过滤出需要的单据再选择！", "003043000000958", SubSystemType.FI), MessageBoxType.Notice);
                        return;
                    }
                    // 点击库存存货选择框
                    if (e.Field.Key.ToUpperInvariant() == "FISCHECKBOX")   // 点击选中触发
                    {
                        // The platform has already written the new checkbox value into the row, so
                        // the helper only has to deal with the other grid rows that are selected
                        // and with the totals.
                        SetMultCheckForStock(rowIdx, entityObjs, checkValue);   // 相除发料单中点击“选择”框,选中一行需要是按住alt，连续的几行需要按住shift，不连续的几行需要按住ctrl+alt
                    }
                    else
                    {
                        // Sets every row that shares this row's bill number to the same checked
                        // state.
                        CheckAllBillForStock(entityObjs, currIsobj, checkValue);
                    }
                    break;
                case "FDISTRIBUTETYPE": // 分配标准
                    // A new allocation basis changes how every checked row's weight is derived, so
                    // all rows are recomputed.
                    SetSelectedDistributeValue();
                    break;
            }
        }
        #endregion
        #endregion

        #region 用户自定义方法
        private void ShowBill(string formId)
        {
            // A_打开应付单据 B_打开存货单据 C_钩稽历史记录
            switch (formId)
            {
                case "AP_Payable": // 打开应付单据
                    // Only the first checked payable row is opened; null means the grid is empty
                    // or no row is checked.
                    var apTuple = GetFirstSelectBillId(formId);
                    if (apTuple == null)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先选择应付单据！", "003043000000784", SubSystemType.FI), MessageBoxType.Notice);
                        return;
                    }
                    IxbeNo.FIN.Business.PlugIn.BaseFunction.ShowBill(View, apTuple.Item1, apTuple.Item2);
                    break;
                case "SAL_V_OUTRETURNSTOCK": // 打开存货单据
                    var salStockTuple = GetFirstSelectBillId(formId);
                    if (salStockTuple == null)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先选择库存单据！", "003043000000787", SubSystemType.FI), MessageBoxType.Notice);
                        return;
                    }
                    IxbeNo.FIN.Business.PlugIn.BaseFunction.ShowBill(View, salStockTuple.Item1, salStockTuple.Item2);
                    break;
                case "HS_ContractCompAllocationResult": // 查看钩稽记录
                    // The hook-log view looks up allocation results by the checked stock rows, not
                    // by the payable rows.
                    Entity isEntity = View.Model.BusinessInfo.GetEntity(fisEntity);
                    DynamicObjectCollection isEntityObjs = View.Model.GetEntityDataObject(isEntity);
                    if (ListUtils.IsEmpty(isEntityObjs))
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先选择库存单据！", "003043000000787", SubSystemType.FI), MessageBoxType.Notice);
                        return;
                    }
                    // 获取库存单分录ID和对应的单据标识
                    var checkedIsRows = isEntityObjs.Where(i => Convert.ToBoolean(i["ISCHECKBOX"]));
                    // A non-empty grid with nothing checked gets the same notice as an empty grid.
                    if (ListUtils.IsEmpty(checkedIsRows))
                    {
                        View.ShowMessage(ResManager.LoadKDString("请先选择库存单据！", "003043000000787", SubSystemType.FI), MessageBoxType.Notice);
                        return;
                    }
                    // Groups the checked stock entry ids by their source form id, because each
                    // filter clause below must match both the form id and the entry ids of that
                    // form.
                    Dictionary<string, List<long>> isBillIdsDic = new Dictionary<string, List<long>>(); // 待钩稽的单据，key = 库存单据标识 , value  = 库存单单据分录ID 
                    foreach (DynamicObject isRow in checkedIsRows)
                    {
                        string billFormId = Convert.ToString(isRow["ISOBJECTTYPEID_ID"]);
                        if (isBillIdsDic.ContainsKey(billFormId))
                        {
                            isBillIdsDic[billFormId].Add(Convert.ToInt64(isRow["ISBillENTRYID"]));
                        }
                        else
                        {
                            isBillIdsDic[billFormId] = new List<long>() { Convert.ToInt64(isRow["ISBillENTRYID"]) };
                        }
                    }
                    // 将应付的钩稽记录查询出来
                    StringBuilder sb = new StringBuilder();
                    foreach (KeyValuePair<string, List<long>> pair in isBillIdsDic)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(" or ");
                        }
                        // Each group becomes one parenthesized clause joined with or; single
                        // quotes in the form id are doubled to fit inside the SQL literal. For
                        // example, two forms give "(FBILLFORMID = 'A' and FSTOCKENTRYID in (1,2))
                        // or (FBILLFORMID = 'B' and FSTOCKENTRYID in (3))".
                        sb.AppendFormat(" (FBILLFORMID = '{0}' and FSTOCKENTRYID in ({1})) ", pair.Key.Replace("'", "''"), string.Join(",", pair.Value));
                    }
                    QueryBuilderParemeter paramete = new QueryBuilderParemeter()
                    {
                        FormId = "HS_ContractCompAllocationResult", // 合同履约成本分配结果
                        SelectItems = SelectorItemInfo.CreateItems("FEntity_FENTRYID,FSETTLEORGID")
                    };
                    // The filter is attached after the object initializer because it is built from
                    // the loop above.
                    paramete.FilterClauseWihtKey = sb.ToString();
                    DynamicObjectCollection hookObjectColl = QueryServiceHelper.GetDynamicObjectCollection(Context, paramete, null);
                    if (ListUtils.IsEmpty(hookObjectColl))
                    {
                        View.ShowMessage(ResManager.LoadKDString("没有找到对应的合同履约成本分配结果！","0034861000024438",SubSystemType.FI));
                        return;
                    }
                    ListShowParameter showParameter = new ListShowParameter();
                    showParameter.FormId = "HS_ContractCompAllocationResult"; // 合同履约成本分配结果
                    showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                    // The list form gets the matching result entry ids and the distinct settlement
                    // org ids through custom parameters instead of a filter string.
                    showParameter.CustomComplexParams.Add("EntryIds", hookObjectColl.Select(i => Convert.ToInt64(i["FEntity_FENTRYID"])).ToList());
                    showParameter.CustomComplexParams.Add("OrgIds", hookObjectColl.Select(i => Convert.ToInt64(i["FSETTLEORGID"])).Distinct().ToList());
                    View.ShowForm(showParameter);
                    break;
            }
        }
        /// <summary>
        /// 获取第一个选中的单据标识和单据ID
        /// </summary>
        /// <param name="billFormId"></param>
        /// <returns></returns>
        private Tuple<string, long> GetFirstSelectBillId(string billFormId)
        {
            // Each case picks the grid, the checkbox field and the bill-id field; payable rows
            // always use the AP_Payable form id, while stock rows carry their own form id in each
            // row.
            string entryKey = string.Empty; // 单据的分录标识
            string selectFieldEntityKey = string.Empty; // 将被选中的行的单据（应付/存货）
            string billIdFieldKey = string.Empty; // 单据上ID标识
            string strBillFormId = string.Empty; // 单据标识
            switch (billFormId)
            {
                case "SAL_V_OUTRETURNSTOCK":   // 存货单
                    entryKey = fisEntity;
                    selectFieldEntityKey = "ISCHECKBOX";
                    billIdFieldKey = "ISBILLID";
                    break;
                case "AP_Payable":    // 应付单
                    entryKey = fapEntity;
                    selectFieldEntityKey = "APCHECKBOX";
                    billIdFieldKey = "APBILLID";
                    strBillFormId = billFormId;
                    break;
            }
            Entity entity = View.Model.BusinessInfo.GetEntity(entryKey);
            DynamicObjectCollection entityObjs = View.Model.GetEntityDataObject(entity);
            if (ListUtils.IsEmpty(entityObjs))
            {
                return null;
            }
            // 选中的第一行数据
            DynamicObject selectRow = entityObjs.Where(i => Convert.ToBoolean(i[selectFieldEntityKey])).FirstOrDefault();
            // Returns null when no row is checked, which callers turn into a "select a bill first"
            // notice.
            if (selectRow == null)
            {
                return null;
            }
            // The form id is still empty only for stock rows, whose rows can come from different
            // source forms, so it is read from the row's object type.
            if (string.IsNullOrWhiteSpace(strBillFormId))
            {
                strBillFormId = Convert.ToString(selectRow["ISOBJECTTYPEID_ID"]);   // 取单据标识
            }

            // Item1 is the form id and Item2 the bill's internal id, which is what
            // BaseFunction.ShowBill receives.
            return Tuple.Create<string, long>(strBillFormId, Convert.ToInt64(selectRow[billIdFieldKey]));    // 返回
        }

        /// <summary>
        /// 同类全选时选中其它行
        /// </summary>
        /// <param name="bills"></param>
        /// <param name="currISObj"></param>
        /// <param name="checkValue"></param>
        private void CheckAllBillForStock(DynamicObjectCollection bills, DynamicObject currISObj, bool checkValue)
        {
            // 要处理的行
            List<DynamicObject> updateBills = bills
                .Where(i => Convert.ToString(i["ISBillNo"]) == Convert.ToString(currISObj["ISBillNo"]))
                .Select(p => p).ToList();
            // The index is looked up in the full collection because the view and the field editors
            // are addressed by grid row index, not by the filtered list position.
            int idx;
            foreach (DynamicObject bill in updateBills)
            {
                idx = bills.IndexOf(bill);
                // Rows already in the target state are skipped for totals and weights, so pressing
                // group-select twice does not count a row twice in the running totals.
                if (Convert.ToBoolean(bill["ISCHECKBOX"]) != checkValue)
                {
                    // 需要改变分配数量 
                    bill["ISCHECKBOX"] = checkValue;
                    // Checking computes the row's weight from the current allocation basis;
                    // unchecking only locks the weight cell.
                    if (checkValue)
                    {
                        SetDistributeValue(idx);
                    }
                    else
                    {
                        View.GetFieldEditor(FISDistributeValue, idx).Enabled = false;
                    }
                    SumSelectedStockQtyAmount(bill);    // 选中和取消时，合计数量信息，取消则数量减去当前行
                }
                bill["ALLBILLCHECKBOX"] = checkValue;   // 同类全选 (执行了上面语句会触发 DataChange 事件，此事件单是无法同时修改两个字段，导致下一个 刷新语句无效)
                View.UpdateView(fisEntity, idx);    // 刷新
            }
        }

        /// <summary>
        /// 相除发料单中点击“选择”框,选中一行需要是按住alt，连续的几行需要按住shift，不连续的几行需要按住ctrl+alt
        /// </summary>
        /// <param name="index"></param>
        /// <param name="bills"></param>
        /// <param name="checkValue"></param>
        private void SetMultCheckForStock(int index, DynamicObjectCollection bills, bool checkValue)
        {
            // Field keys used to read the bill number and the checkbox of the grid rows by index.
            string fieldKey_Number = "ISBillNo"; // 单据编号字段
            string fieldKey_SelectValue = "ISCheckBox";      // 是否选中
            // On uncheck only the clicked row changes: its weight goes to 0, the cell is locked,
            // and its quantity and amount are taken off the totals because its checkbox is already
            // false.
            if (!checkValue)    // 取消选中
            {
                View.Model.SetValue(FISDistributeValue, 0, index);  //取消选中后将分配数量的值设为0 
                View.GetFieldEditor(FISDistributeValue, index).Enabled = false; // 将分配数量字段置灰 
                SumSelectedStockQtyAmount(bills[index]);    // 选中和取消时，合计数量信息，取消则数量减去当前行
                return;
            }
            // Rows highlighted in the grid by modifier-key selection are checked together with the
            // clicked row.
            List<int> rows = this.View.GetControl<EntryGrid>(fisEntity).GetSelectedRows().ToList();    // 选中的行
            // With a single highlighted row, the grid's selection may point to a different row
            // from the one whose checkbox was clicked, so it is replaced with the clicked index.
            if (rows.Count == 1)    // 只选中了一行
            {
                rows[0] = index;
            }
            // Makes sure the clicked row is processed even when it is not part of the grid's
            // highlighted set.
            if (!rows.Contains(index))
            {
                rows.Add(index);
            }

            for (int i = 0; i < rows.Count; i++)
            {
                // The clicked row is processed even though its checkbox is already true, so that
                // its weight and totals get set; other rows are processed only if not yet checked,
                // which stops them being added to the totals twice.
                if (!Convert.ToBoolean(bills[rows[i]][fieldKey_SelectValue]) || rows[i] == index)   // 当 选中了多行时 ，之前点击行1被震掉了，这里保留了原有的行1，但没有真正的设置为选中，因此需要再处理一下
                {
                    // Placeholder rows without a bill number are skipped so they never become
                    // checked.
                    if (bills[rows[i]][fieldKey_Number] != null)    // 第一行需要特别判断，不然用当前值写会报错
                    {
                        bills[rows[i]][fieldKey_SelectValue] = true;
                        SetDistributeValue(rows[i]);    // 分配数量赋值
                        SumSelectedStockQtyAmount(bills[rows[i]]);    // 选中时，合计数量信息
                        // The clicked row is refreshed by the platform's own change handling; the
                        // other rows were changed directly on the data object and need an explicit
                        // view update.
                        if (rows[i] != index)   // 重新真正的选中后，设置页面值，否则页面值未变化
                        {
                            View.UpdateView(fisEntity, rows[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据行，分配权重和数量金额按权重分配情况，动态设置分配数量
        /// </summary>
        /// <param name="row"></param>
        private void SetDistributeValue(int row)
        {
            string strType = this.Model.GetValue(FDistributeType).ToString();    // 分配方式：0-数量;1-金额;2-自定义权重;3-毛重;4-净重;5-体积;6-辅助核算对应单据金额（本位币）
            // Custom weight keeps whatever the user typed and unlocks the cell; every other basis
            // computes the value and locks the cell.
            if (strType == "2")
            {
                View.GetFieldEditor(FISDistributeValue, row).Enabled = true;
                return;
            }
            // Stays 0 if the basis value is not one of the cases below, so such rows get a zero
            // weight.
            decimal amt = new decimal(0);
            decimal qty = Convert.ToDecimal(this.Model.GetValue(FISQty, row));
            // Locked because the value is derived and would be overwritten on the next recompute.
            this.View.GetFieldEditor(FISDistributeValue, row).Enabled = false;
            switch (strType)
            {
                case "0":
                    // Quantity basis uses the row quantity directly as its weight.
                    amt = qty;
                    break;
                case "1":
                    // Amount basis uses the row's local-currency amount.
                    amt = Convert.ToDecimal(this.Model.GetValue(FISAmount_LC, row));
                    break;
                case "3":
                    DynamicObject grossWeightMaterial = this.Model.GetValue("FISMaterialId", row) as DynamicObject;
                    long grossWeightUnitId = GetMaterialProperty<long>(grossWeightMaterial, "WEIGHTUNITID_ID");
                    // Weight is quantity times the material's gross weight times its weight unit's
                    // factor to the base unit, rounded to 4 places; for example 10 × 2.5 × 0.001 =
                    // 0.025. A unit id missing from ToBaseUnitDic throws KeyNotFoundException.
                    amt = Math.Round(qty * GetMaterialProperty<decimal>(grossWeightMaterial, "GROSSWEIGHT") * this.ToBaseUnitDic[grossWeightUnitId], 4);//数量*毛重
                    break;
                case "4":
                    DynamicObject netWeightMaterial = this.Model.GetValue("FISMaterialId", row) as DynamicObject;
                    long netWeightUnitId = GetMaterialProperty<long>(netWeightMaterial, "WEIGHTUNITID_ID");
                    amt = Math.Round(qty * GetMaterialProperty<decimal>(netWeightMaterial, "NETWEIGHT") * this.ToBaseUnitDic[netWeightUnitId], 4);//数量*净重
                    break;
                case "5":
                    DynamicObject volumeMaterial = this.Model.GetValue("FISMaterialId", row) as DynamicObject;
                    long vUnitId = GetMaterialProperty<long>(volumeMaterial, "VOLUMEUNITID_ID");
                    // Volume multiplies the unit factor three times; for example a factor of 0.01
                    // scales the volume by 0.000001. Quantity 4, volume 2 and factor 0.1 give 4 ×
                    // 2 × 0.001 = 0.008.
                    amt = Math.Round(qty * GetMaterialProperty<decimal>(volumeMaterial, "VOLUME") * this.ToBaseUnitDic[vUnitId] * this.ToBaseUnitDic[vUnitId] * this.ToBaseUnitDic[vUnitId], 4);//数量*体积
                    break;
                case "6":
                    // This basis uses the row's bill amount in local currency taken from the
                    // source data.
                    amt = Convert.ToDecimal(this.Model.GetValue("FISBILLAMOUNT_LC", row));
                    break;
            }
            // Written through the model so the weight shows in the grid and later triggers the
            // usual change handling.
            this.Model.SetValue(FISDistributeValue, amt, row);
        }

        /// <summary>
        /// 获取物料属性值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dy"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private T GetMaterialProperty<T>(DynamicObject dy, string propertyName)
        {
            // Reads the first element of the material's MATERIALBASE collection; a null material
            // or an empty collection throws, so material references must be loaded before weight
            // or volume bases are used.
            DynamicObject materialBaseDy = (dy["MATERIALBASE"] as DynamicObjectCollection)[0];
            return materialBaseDy.GetValue<T>(propertyName);
        }

        /// <summary>
        /// 合计数量信息 （由于界面只展示2种单位，因此这里和页面汇总计算不一致）
        /// </summary>
        /// <param name="currISObj"></param>
        private void SumSelectedStockQtyAmount(DynamicObject currISObj)
        {
            // The row's checkbox must already hold its new value: a checked row adds its quantity
            // and amount, and an unchecked one subtracts them. For example, checking a row with
            // quantity 5 and amount 50 moves the totals from 0/0 to 5/50, and unchecking it
            // returns them to 0/0.
            if (Convert.ToBoolean(currISObj["ISCheckBox"]))     // 选中
            {
                sumStockQty += Convert.ToDecimal(currISObj["ISQty"]);   // 合计 数量
                sumStockAmount += Convert.ToDecimal(currISObj["ISAmount_LC"]); // 合计 金额
            }
            else
            {
                sumStockQty -= Convert.ToDecimal(currISObj["ISQty"]);   // 合计 数量
                sumStockAmount -= Convert.ToDecimal(currISObj["ISAmount_LC"]); // 合计 金额
            }
            // The header totals show the running fields, not a fresh sum over the grid, so they
            // depend on every check and uncheck passing through here.
            this.View.Model.SetValue("FISSumQty", sumStockQty);
            this.View.Model.SetValue("FISSumAmount", sumStockAmount);
        }


        /// <summary>
        /// 打开过滤条件界面
        /// </summary>
        private void OpenFilter(string formId)
        {
            // Payable lists use one filter form and all other lists use the stock filter form; the
            // BillFormId tells the filter which list it builds conditions for.
            ListFilterShowParameter parameter = new ListFilterShowParameter();
            string filterFormId = string.Empty;
            if (formId == "AP_Payable")
            {
                filterFormId = "HS_APExpenseAllocationFilter";    // 应付过滤 
            }
            else
            {
                filterFormId = "HS_ContractCompAllocationFilter";    // 存货过滤  
            }
            parameter.BillFormId = formId;  // 待取数的单据标识
            parameter.FormId = filterFormId;    // 过滤界面标识

            parameter.ParentPageId = this.View.PageId;
            // The page id combines the parent page and the target form id, so each filter has its
            // own cached page and reopening it keeps the last conditions.
            parameter.PageId = this.View.PageId + "_Filter" + formId;
            parameter.OpenStyle.CacheId = parameter.PageId; // 传入缓存ID 
            parameter.OpenStyle.ShowType = ShowType.Modal;
            // 回调返回到客户端界面
            this.View.ShowForm(parameter, (result) =>
            {
                // The returned filter is stored even when it is null, so cancelling a dialog
                // replaces any earlier stored filter for that grid.
                object objReturn = result.ReturnData;
                if (formId == "AP_Payable")
                {
                    this.returnAPFilterObj = objReturn;
                }
                else if (formId == "SAL_V_OUTRETURNSTOCK")
                {
                    this.returnStockFilterObj = objReturn;
                }
                // A null return means no conditions came back, and the grid is left as it was.
                if (objReturn != null)
                {
                    GetBillData(formId);
                }
            });

        }

        /// <summary>
        /// 根据过滤条件取到单据数据，并填充到分录
        /// </summary>
        /// <param name="formId"></param>
        private void GetBillData(string formId)
        {
            // Reuses the filter stored by OpenFilter, which also lets RefreshAfterAllocation
            // reload both grids without reopening the dialogs.
            FilterParameter filter = null;
            DynamicObjectCollection dyCol = null;
            // A fixed purpose value is passed to the data service for both grids.
            string fpurposeID = Convert.ToString(3);
            if (formId == "AP_Payable")
            {
                filter = (FilterParameter)this.returnAPFilterObj;
                dyCol = PruchaseExpenseServiceHelper.GetEntryData(this.Context, filter, formId, fpurposeID);
                BindAPPayable(dyCol);
            }
            else if (formId == "SAL_V_OUTRETURNSTOCK")
            {
                filter = (FilterParameter)this.returnStockFilterObj;
                dyCol = PruchaseExpenseServiceHelper.GetEntryData(this.Context, filter, formId, fpurposeID);
                BindSalStock(dyCol);
                // Runs after binding because weights live on stock rows, and the rows just created
                // need their weight cells set or locked.
                SetSelectedDistributeValue();   // 取完库存数据后自动设置分配数量（分配数量在库存上，应付取数时便没有）
            }

        }

        /// <summary>
        /// 绑定应付费用
        /// </summary>
        /// <param name="dyCol"></param>
        protected virtual void BindAPPayable(DynamicObjectCollection dyCol)
        {
            // The old rows are removed and paging is reset first, so an empty result leaves an
            // empty grid on page 1.
            Model.DeleteEntryData(fapEntity);
            ((IDynamicFormViewService)View).EntryGotoPage(fapEntity, 1);   // 重取数据后重置到1页

            if (dyCol == null || dyCol.Count == 0)
            {
                return;
            }

            // SEQ starts at 1 and is the row number shown in validation messages such as missing
            // expense items.
            int seq = 1;
            Entity entity = View.Model.BusinessInfo.GetEntity(fapEntity);
            DynamicObjectCollection dyObjs = View.Model.GetEntityDataObject(entity);//
            // Rows are added straight to the entity collection between BeginIniti and EndIniti,
            // with one view refresh afterwards, instead of per-field SetValue calls.
            View.Model.BeginIniti();
            DynamicObject newObj;
            foreach (DynamicObject rowData in dyCol)
            {
                // Each new row maps service columns onto grid fields; the _ID fields hold only ids
                // until references are loaded below.
                newObj = new DynamicObject(entity.DynamicObjectType);
                newObj["SEQ"] = seq++;
                newObj["APExpenseId_ID"] = rowData["FCOSTID"];
                newObj["APBillNo"] = rowData["FBillNo"];
                newObj["APBillSEQ"] = rowData["FEntityDetail_FSEQ"];
                newObj["APQty"] = rowData["fstockbaseqty"];
                newObj["APAmount"] = rowData["FNoTaxAmountFor_D"];
                newObj["APInTaxAmount"] = rowData["FAllAmountFor_D"];
                newObj["APCurrencyId_ID"] = rowData["FCURRENCYID"];
                newObj["APUNITID_ID"] = rowData["FPRICEUNITID"];
                newObj["APPrice"] = rowData["FPRICE"];
                newObj["APBillDate"] = rowData["FDATE"];   // 单据日期
                newObj["APSettleOrgId_ID"] = rowData["FSETTLEORGID"];
                newObj["APSupplierId_ID"] = rowData["FSUPPLIERID"];
                newObj["APBillTypeId_ID"] = rowData["FBillTypeID"];
                newObj["APBillID"] = rowData["FID"];
                newObj["APBillENTRYID"] = rowData["FEntityDetail_FENTRYID"];
                newObj["APEXCHANGERATE"] = rowData["FExchangeRate"];
                newObj["APEXCHANGERATETYPEID_ID"] = rowData["FEXCHANGETYPE"];
                newObj["APNOTE"] = rowData["FCOMMENT"];
                newObj["APLOCALCurrencyId_ID"] = rowData["FMAINBOOKSTDCURRID"];
                newObj["APAmountLC"] = rowData["FNOTAXAMOUNT_D"];   // 分配金额本位币 
                newObj["APInTaxAmountLC"] = rowData["FALLAMOUNT_D"];   // 分配金额含税本位币
                newObj["OUTSTOCKBILLNO"] = rowData["FOUTSTOCKFBILLNOS"]; // 关联发料单据
                newObj["COSTDEPARTMENTID_ID"] = rowData["FCOSTDEPARTMENTID"];
                // Extension point for derived classes to copy extra columns; the base version does
                // nothing.
                BindAPPayableRow(rowData, newObj); // 绑定过八项额外字段
                dyObjs.Add(newObj);
            }
            // Fills the reference objects from the ids just set, such as the currency object that
            // WriteAllocationResult reads from the first payable row.
            DBServiceHelper.LoadReferenceObject(this.Context, dyObjs.ToArray(), entity.DynamicObjectType, false); // 加载引用属性 最后一个参数为true，则不会读取辅助属性。
            View.Model.EndIniti();

            // Refreshes the whole payable grid once after the bulk load.
            View.UpdateView(fapEntity);

        }

        /// <summary>
        /// 应付费用绑定初简单类型值（八项不赋值）
        /// </summary>
        /// <param name="rowData">取数返回行数据</param>
        /// <param name="newObj">绑定返回行数据</param>
        protected virtual void BindAPPayableRow(DynamicObject rowData, DynamicObject newObj)
        {
        }

        /// <summary>
        /// 绑定存货相关数据
        /// </summary>
        /// <param name="dyCol"></param>
        protected virtual void BindSalStock(DynamicObjectCollection dyCol)
        {
            // Clears the grid, returns to page 1 and resets the running totals, because every
            // newly bound row starts unchecked.
            Model.DeleteEntryData(fisEntity);
            ((IDynamicFormViewService)View).EntryGotoPage(fisEntity, 1);   // 重取数据后重置到1页
            ClearSelectedStockQtyAmount();  // 清空页面库存存货选中的数量/金额显示

            if (dyCol == null || dyCol.Count == 0)
            {
                return;
            }

            Entity entity = View.Model.BusinessInfo.GetEntity(fisEntity);
            DynamicObjectCollection dyObjs = View.Model.GetEntityDataObject(entity);//
            int seq = 1;
            View.Model.BeginIniti();
            DynamicObject newObj;
            // Called once before the loop; its result is handed to BindSalStockRowNew for every
            // row so derived classes can prepare shared data once.
            var jsonObj = BeforeBindSalStockRowNew(dyCol);
            foreach (DynamicObject rowData in dyCol)
            {
                newObj = new DynamicObject(entity.DynamicObjectType);
                newObj["SEQ"] = seq++;
                newObj["ISMaterialId_Id"] = rowData["FMaterialId"];
                newObj["ISBillNo"] = rowData["FBillNo"];
                newObj["ISBillSEQ"] = rowData["FENTITY_FSEQ"];
                // Quantity is the base-unit quantity, which is what the weight bases multiply by
                // the per-unit gross weight, net weight or volume.
                decimal qty = Convert.ToDecimal(rowData["FBaseUnitQty"]);
                decimal amt = Convert.ToDecimal(rowData["FAmount"]);
                newObj["ISQty"] = qty;
                newObj["ISAmount"] = amt;
                // Unit price is amount divided by quantity, rounded to 10 places, and 0 for a zero
                // quantity to avoid dividing by zero; for example 100 / 3 gives 33.3333333333.
                newObj["ISPrice"] = qty == 0 ? 0 : Math.Round(amt / qty, 10);
                newObj["ISAmount_LC"] = rowData["FAMOUNT_LC"];
                newObj["ISDistributeAmt"] = 0;  // 分配金额，应付指定分配后实际分配到的金额-累计
                newObj["ISAllDistributeAmt"] = rowData["FAllDistributeAmt"];       // 已分配金额
                newObj["ISCurrencyId_ID"] = rowData["FSettleCurrId"];       //结算币别
                newObj["ISUNITID_ID"] = rowData["FBaseUnitID"];// 取的 单位ID 是 基本单位ID 但取名字时和物料一直的默认计量单位匹配，因此这里写基本单位id
                newObj["ISBILLDate"] = rowData["FDATE"];
                newObj["ISSettleOrgId_ID"] = rowData["FSettleOrgId"];
                newObj["ISBillTypeId_ID"] = rowData["FBillTypeID"];
                newObj["ISBILLID"] = rowData["FID"];
                newObj["ISBILLENTRYID"] = rowData["FENTITY_FENTRYID"];
                newObj["ISOBJECTTYPEID_ID"] = rowData["FOBJECTTYPEID"];
                newObj["ISNOTE"] = rowData["FNOTE"];
                newObj["ISLOCALCURRID_ID"] = rowData["FLOCALCURRID"];
                newObj["ISLOTID_ID"] = rowData["FLOTID"];
                newObj["ISBOMID_ID"] = rowData["FBOMID"];
                newObj["ISSTOCKID_ID"] = rowData["FSTOCKID"];
                newObj["ISSTOCKLOCID_ID"] = rowData["FSTOCKLOCID"];
                newObj["ISMTONO"] = rowData["FMTONO"];
                newObj["ISAUXPROPID_ID"] = rowData["FAUXPROPID"];
                newObj["ISSOORDERNO"] = rowData["FSOORDERNO"];
                newObj["ISCUSTOMERID_ID"] = rowData["FCUSTOMERID"];
                newObj["ISCUSTMATID_ID"] = rowData["FCUSTMATID"];
                newObj["ISSALEORGID_ID"] = rowData["FSALEORGID"];
                newObj["ISCARRIERID_ID"] = rowData["FCARRIERID"];
                newObj["ISCARRIAGENO"] = rowData["FCARRIAGENO"];
                // The source gives the free flag as an integer; any nonzero value becomes true.
                newObj["ISISFREE"] = Convert.ToBoolean(Convert.ToInt32(rowData["FISFREE"]));
                newObj["ISSALEDEPTID_ID"] = rowData["FSALEDEPTID"];
                newObj["ISSALESGROUPID_ID"] = rowData["FSALESGROUPID"];
                newObj["ISSALESMANID_ID"] = rowData["FSALESMANID"];
                newObj["ISBILLAMOUNT_LC"] = rowData["FISBILLAMOUNT_LC"];
                // Two extension points for derived classes, called in this order for each row;
                // both are empty here.
                BindSalStockRow(rowData, newObj); // 绑定过七项额外字段
                BindSalStockRowNew(rowData, newObj, jsonObj);  // 绑定扩展字段
                dyObjs.Add(newObj);
            }
            // Loads reference objects such as materials, which GetMaterialProperty needs for the
            // weight and volume bases.
            DBServiceHelper.LoadReferenceObject(this.Context, dyObjs.ToArray(), entity.DynamicObjectType, false); // 加载引用属性 最后一个参数为true，则不会读取辅助属性。
            View.Model.EndIniti();

            View.UpdateView(fisEntity);

        }

        /// <summary>
        /// 绑定存货附加字段
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="newObj"></param>
        /// <param name="customerData"></param>
        protected virtual void BindSalStockRowNew(DynamicObject rowData, DynamicObject newObj, JSONObject customerData)
        {

        }

        /// <summary>
        /// 获取绑定存货附加字段初始化一些参数
        /// </summary>
        /// <param name="stockDatas"></param>
        protected virtual JSONObject BeforeBindSalStockRowNew(DynamicObjectCollection stockDatas)
        {
            // Returns no shared data by default, so BindSalStockRowNew receives null unless a
            // derived class overrides this.
            return null;
        }

        /// <summary>
        /// 绑定存货七项字段
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="newObj"></param>
        protected virtual void BindSalStockRow(DynamicObject rowData, DynamicObject newObj)
        {

        }

        /// <summary>
        /// 清空页面库存存货选中的数量/金额显示
        /// </summary>
        private void ClearSelectedStockQtyAmount()
        {
            // Both the fields and the header values are reset so later increments start from zero.
            sumStockQty = 0;
            sumStockAmount = 0;
            this.View.Model.SetValue("FISSumQty", sumStockQty);
            this.View.Model.SetValue("FISSumAmount", sumStockAmount);
        }

        /// <summary>
        /// 刷新分配数量的显示
        /// </summary>
        private void SetSelectedDistributeValue()
        {
            // Recomputes every stock row's weight cell from the current allocation basis; checked
            // rows get a value and the rest are locked.
            Entity entity = View.Model.BusinessInfo.GetEntity(fisEntity);  // 库存存货实体
            DynamicObjectCollection stockObjs = View.Model.GetEntityDataObject(entity);    // 存货存货实体集

            if (ListUtils.IsEmpty(stockObjs))
            {
                return;
            }
            int idx = 0;    // 定位数据
            bool isCheck;   // 是否选中
            // idx follows the row position in the collection, which matches the grid row index
            // used by the field editors.
            foreach (DynamicObject stockObj in stockObjs)
            {
                isCheck = Convert.ToBoolean(stockObj["ISCheckBox"]);
                // Unchecked rows keep their stored value but their cell is locked.
                if (isCheck)
                {
                    SetDistributeValue(idx);
                }
                else
                {
                    this.View.GetFieldEditor(FISDistributeValue, idx).Enabled = false;
                }
                idx++;
            }
        }

        /// <summary>
        /// 分配前的校验
        /// </summary>
        private bool AllocationCheck()
        {
            // Validates the selection and, as a side effect, fills APSelectDynObjCol,
            // ISSelectDynObjCol and dicAPSelectDynObjCol, which GotoAllocate and the allocation
            // methods read afterwards, so it must run before them.
            Entity isEntity = View.Model.BusinessInfo.GetEntity(fisEntity);  // 库存存货实体
            DynamicObjectCollection isEntityObjs = View.Model.GetEntityDataObject(isEntity);    // 存货存货实体集
            Entity apEntity = View.Model.BusinessInfo.GetEntity(fapEntity);  // 应付实体
            DynamicObjectCollection apEntityObjs = View.Model.GetEntityDataObject(apEntity);    // 应付实体集

            // Both grids must have rows and at least one checked row each before any field checks
            // run.
            if (ListUtils.IsEmpty(isEntityObjs) || ListUtils.IsEmpty(apEntityObjs))
            {
                View.ShowMessage(ResManager.LoadKDString("请先选择需要分配的应付单与库存单据！", "003043000000790", SubSystemType.FI), MessageBoxType.Notice);
                return false;
            }
            // The Select(v => v) is only an identity projection; the lists keep references to the
            // grid rows, so later writes to them change the grid data.
            APSelectDynObjCol = apEntityObjs.Where(i => Convert.ToBoolean(i["APCheckBox"])).Select(v => v).ToList();
            ISSelectDynObjCol = isEntityObjs.Where(i => Convert.ToBoolean(i["ISCheckBox"])).Select(v => v).ToList();

            if (APSelectDynObjCol.Count == 0 || ISSelectDynObjCol.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("请先选择需要分配的应付单与库存单据！", "003043000000790", SubSystemType.FI), MessageBoxType.Notice);
                return false;
            }
            // Payable rows with no expense item are reported by their SEQ values, for example
            // "2,5".
            List<int> lackAPItemRow = APSelectDynObjCol.Where(i => Convert.ToInt64(i["APEXPENSEID_ID"]) == 0).Select(k => Convert.ToInt32(k["SEQ"])).ToList();    // 缺少费用项目的行
            if (!ListUtils.IsEmpty(lackAPItemRow))
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为{0}的记录没有录入费用项目，请录入后再进行分配！", "003043000000982", SubSystemType.FI), string.Join(",", lackAPItemRow)), MessageBoxType.Notice);
                return false;
            }
            // A zero total weight would make the proportional split divide by zero, so it is
            // refused here.
            if (ISSelectDynObjCol.Sum(i => Convert.ToDecimal(i["ISDistributeValue"])) == decimal.Zero)  // 选中的存货分配权重总和为0
            {
                // With the "do not show allocation" parameter on, the cached stock selection is
                // emptied before the warning; the method still returns false.
                if (GetContractCompParaSettingBillPara(this.Context, "NOSHOWALLOCATION_CONTRACT"))
                {
                    ISSelectDynObjCol.Clear();  // 如果不需要分配直接调过校验 
                }
                this.View.ShowWarnningMessage(ResManager.LoadKDString(
  "分配权重之和为0，不能进行分配！请更换分配标准或重新录入分配权重再进行分配！",
  "003043000000991", SubSystemType.FI));
                return false;
            }



            // 当选中的应付单不为空时，继续下面校验 
            // 各应付单组织对应的核算组织需已结束初始化
            long accountSysId = CommonServiceHelper.GetDefaultAccountSystemID(this.Context);    // 获取默认账簿
            // Every distinct payable settlement org is mapped to its main finance org, and the
            // default accounting policy of that org in the default accounting system must have
            // finished HS initialization.
            List<long> apOrgIds = APSelectDynObjCol.Select(i => Convert.ToInt64(i["APSettleOrgId_Id"])).Distinct().ToList();
            long mainOrgId;
            foreach (long apOrgId in apOrgIds)
            {
                mainOrgId = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, apOrgId); // 核算组织对应财务主组织
                long accPolicyId = CommonServiceHelper.GetDefaultAccountPolicyID(this.Context, mainOrgId, accountSysId);//当前核算组织默认会计准则

                if (!CommonServiceHelper.IsEndInit(this.Context, mainOrgId, accountSysId, accPolicyId, "HS"))    // 判断初始化是否完成
                {
                    View.ShowMessage(ResManager.LoadKDString("当前组织的核算组织的存货核算模块未结束初始化！", "003043000000967", SubSystemType.FI), MessageBoxType.Notice);
                    return false;
                }
            }

            // All checked payable rows must share one settlement org; index 0 of this list is used
            // as the reference org below.
            List<long> apSettleOrgList = APSelectDynObjCol.Select(p => Convert.ToInt64(p["APSettleOrgId_Id"])).Distinct().ToList();//应付单结算组织 
            if (apSettleOrgList != null && apSettleOrgList.Count > 1)
            {
                View.ShowMessage(ResManager.LoadKDString("选择的应付单所属核算组织不相等，请重新选择！", "003043000000793", SubSystemType.FI), MessageBoxType.Notice);
                return false;
            }

            // Payable rows are grouped by bill number, and each group later becomes one
            // WriteAllocationResult call.
            dicAPSelectDynObjCol = APSelectDynObjCol.GroupBy(p => Convert.ToString(p["APBillNo"])).ToDictionary(k => k.Key, v => v.ToList());
            // 同一单据的多行应付费用不能存在多种原币
            foreach (var pair in dicAPSelectDynObjCol)
            {
                // A bill's rows must share one currency because WriteAllocationResult uses the
                // first row's currency, rate type and rate for the whole group.
                var orgIds = pair.Value.Select(p => Convert.ToInt64(p["APCurrencyId_Id"])).Distinct().ToList();
                if (orgIds != null && orgIds.Count > 1)
                {
                    View.ShowMessage(ResManager.LoadKDString("选择的应付单数据中原币不相等，请重新选择！", "003043000000796", SubSystemType.FI), MessageBoxType.Notice);
                    return false;
                }
            }

            // Stock settlement orgs are mapped to main orgs only when there is more than one, so a
            // single org skips the lookups.
            List<long> isSettleOrgIds = ISSelectDynObjCol.Select(p => Convert.ToInt64(p["ISSettleOrgId_Id"])).Distinct().ToList();  //存货单结算组织
            List<long> isOrgIds = new List<long>();
            // Each distinct main org is added once; two settlement orgs under the same main org
            // pass this check.
            if (isSettleOrgIds != null && isSettleOrgIds.Count > 1)
            {
                foreach (long isSettleOrgId in isSettleOrgIds)
                {
                    long mainOrgID = CommonServiceHelper.GetMainOrgIDBySubOrgID(this.Context, Convert.ToInt64(isSettleOrgId));
                    if (!isOrgIds.Contains(mainOrgID))
                    {
                        isOrgIds.Add(mainOrgID);  //取被选择存货核算组织
                    }
                }
            }
            // More than one main org among the checked stock rows stops the allocation.
            if (isOrgIds != null && isOrgIds.Count > 1)  // 存在多条存货核算组织 进行提示
            {
                View.ShowMessage(ResManager.LoadKDString("选择的库存单据所属核算组织不相等，请重新选择！", "003043000000799", SubSystemType.FI), MessageBoxType.Notice);
                return false;
            }

            // 判断钩稽组织是否一致
            if (isSettleOrgIds.Any(i => i != apSettleOrgList[0]))
            {
                // Any checked stock row whose settlement org differs from the single payable
                // settlement org stops the allocation.
                View.ShowMessage(ResManager.LoadKDString("应付单的结算组织和库存单据的结算组织不一致，不能进行分配，请重新选择！", "003043000000997", SubSystemType.FI), MessageBoxType.Notice);
                return false;
            }

            //校验应付停留金额不为0
            foreach (DynamicObject apObj in APSelectDynObjCol)
            {
                // A zero payable amount would give nothing to split and makes no bill direction,
                // so it is refused.
                decimal amount = Convert.ToDecimal(apObj["APAmount"]);
                if (amount == decimal.Zero)
                {
                    View.ShowMessage(ResManager.LoadKDString("应付单金额不能为0！", "003043000000811", SubSystemType.FI), MessageBoxType.Notice);
                    return false;
                }
            }

            if (APSelectDynObjCol.Count > 0 && ISSelectDynObjCol.Count > 0)
            {
                // Rows from SAL_OUTSTOCK count as the positive direction and all other source
                // forms as the reverse direction.
                decimal reverseQty = 0;     // 反向选中可分配数量
                decimal positiveQty = 0;    // 正向选中可分配数量
                decimal reverseValue = 0;   // 反向选中分配权重值
                decimal positiveValue = 0;  // 正方选中分配权重值
                foreach (DynamicObject dyIs in ISSelectDynObjCol)
                {
                    string objectType = dyIs["ISOBJECTTYPEID_ID"].ToString();
                    decimal isQty = Convert.ToDecimal(dyIs["ISQty"].ToString());
                    decimal isDistributeValue = Convert.ToDecimal(dyIs["ISDistributeValue"]);
                    if (objectType == "SAL_OUTSTOCK")
                    {
                        positiveQty += isQty;
                        positiveValue += isDistributeValue;
                    }
                    else
                    {
                        reverseQty += isQty;
                        reverseValue += isDistributeValue;
                    }
                }
                string strType = this.Model.GetValue(FDistributeType).ToString();   // 分配方式
                // With custom weights, equal totals in the two directions are refused; for example
                // 5 outbound and 5 return weight.
                if (strType == "2" && reverseValue == positiveValue)  // 按指定权重时，正退总和不能为0
                {
                    View.ShowMessage(ResManager.LoadKDString("按自定义权重分配费用时，各方向自定义分配权重总和不能为0!", "003043000000970", SubSystemType.FI), MessageBoxType.Notice);
                    return false;

                }
                // For gross weight, net weight or volume, every selected material needs a unit and
                // all units must be in one unit group.
                if (!CheckMaterialAllocationType())
                {
                    return false;
                }
                // Equal totals in the two directions are refused; for example an out-stock row of
                // 10 and a return row of 10.
                if (positiveQty == reverseQty)
                {
                    View.ShowMessage(ResManager.LoadKDString("选中的库存单据各方向数量总和为0，不允许进行分配！", "003043000000976", SubSystemType.FI), MessageBoxType.Notice);
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// 取参数账套界面控件值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool GetContractCompParaSettingBillPara(Context ctx, string key)
        {

            // Reads a user parameter from the parameter form's metadata; the result is false when
            // the metadata cannot be loaded or no user parameter is stored.
            var form = MetaDataServiceHelper.Load(ctx, "HS_ContractCompParaSetting", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            bool noShowAllocation = false;
            if (form != null)
            {
                // The user parameter is keyed by the current user and this form, so each user has
                // their own setting.
                DynamicObject userPara = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(ctx, form.BusinessInfo, ctx.UserId, "HS_ContractCompAllocation", "UserParameter");
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(userPara))
                {
                    noShowAllocation = Convert.ToBoolean(userPara[key]);
                }
            }
            return noShowAllocation;
        }

        /// <summary>
        /// 根据物料重量、体积、分配方式校验物料重量/体积是否为空
        /// </summary>
        /// <returns></returns>
        private bool CheckMaterialAllocationType()
        {
            // Runs only for the gross weight, net weight and volume bases; every other basis
            // returns true.
            string alloctionType = this.Model.GetValue(FDistributeType).ToString();
            Dictionary<long, List<int>> errMaterialIdList = new Dictionary<long, List<int>>();
            var flag = true;
            // Each branch picks the material property, its unit field and the two warning texts;
            // gross and net weight use the same unit field and the same messages.
            if (alloctionType == "3" || alloctionType == "4" || alloctionType == "5")
            {
                string fieldKey = string.Empty;
                string unitIdFiled = string.Empty;
                string strMsg = string.Empty;
                string strMsgG = string.Empty;
                if (alloctionType == "3")
                {
                    fieldKey = "GROSSWEIGHT";
                    unitIdFiled = "WEIGHTUNITID_ID";
                    strMsg = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据行号[{0}]物料重量单位为空，不允许进行分配！", "003043000022619", SubSystemType.FI);
                    strMsgG = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据物料重量单位不属于同一个组别，不允许进行分配！", "003043000022620", SubSystemType.FI);
                }
                else if (alloctionType == "4")
                {
                    fieldKey = "NETWEIGHT";
                    unitIdFiled = "WEIGHTUNITID_ID";
                    strMsg = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据行号[{0}]物料重量单位为空，不允许进行分配！", "003043000022619", SubSystemType.FI);
                    strMsgG = ResManager.LoadKDString("按毛重或净重分配费用时，选中的库存单据物料重量单位不属于同一个组别，不允许进行分配！", "003043000022620", SubSystemType.FI);
                }
                else
                {
                    fieldKey = "VOLUME";
                    unitIdFiled = "VOLUMEUNITID_ID";
                    strMsg = ResManager.LoadKDString("按体积分配费用时，选中的库存单据行号[{0}]物料尺寸单位为空，不允许进行分配！", "003043000022621", SubSystemType.FI);
                    strMsgG = ResManager.LoadKDString("按体积分配费用时，选中的库存单据物料尺寸单位不属于同一个组别，不允许进行分配！", "003043000022622", SubSystemType.FI);
                }
                // Groups the selected rows' SEQ values by their material's unit id; for example
                // rows 1 and 3 with unit 7 and row 2 with no unit give {7: [1,3], 0: [2]}.
                foreach (var itemdy in ISSelectDynObjCol)
                {
                    long weightUintId = GetMaterialProperty<long>(itemdy["ISMaterialId"] as DynamicObject, unitIdFiled);
                    decimal weight = GetMaterialProperty<decimal>(itemdy["ISMaterialId"] as DynamicObject, fieldKey);
                    if (!errMaterialIdList.ContainsKey(weightUintId))
                    {
                        errMaterialIdList[weightUintId] = new List<int>() { Convert.ToInt32(itemdy["SEQ"]) };
                    }
                    else
                    {
                        errMaterialIdList[weightUintId].Add(Convert.ToInt32(itemdy["SEQ"]));
                    }
                }

                // Unit id 0 means the material has no unit, and the rows under that key are listed
                // in the warning.
                if (errMaterialIdList.ContainsKey(0) == true)
                {
                    this.View.ShowWarnningMessage(
                        string.Format(strMsg, string.Join(",", errMaterialIdList[0].ToList())));
                    return false;
                }

                // One distinct unit passes at once; several units are allowed only if they belong
                // to the same unit group, which needs a lookup of their groups.
                if (errMaterialIdList.Keys.Count > 1)
                {
                    QueryBuilderParemeter queryParameter = new QueryBuilderParemeter()
                    {
                        FormId = "BD_UNIT",
                        SelectItems = SelectorItemInfo.CreateItems("FUNITID,FUnitGroupId"),
                        FilterClauseWihtKey = string.Format("FUNITID in ({0})", string.Join(",", errMaterialIdList.Keys))
                    };
                    var untiObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParameter, null);
                    if (untiObjectCollection != null && untiObjectCollection.Count > 0)
                    { 
                        // Units from more than one group cannot be converted to a common base, so
                        // the allocation is refused.
                        if (untiObjectCollection.GroupBy(g => Convert.ToInt64(g["FUnitGroupId"])).Count() > 1)

                        {
                             this.View.ShowWarnningMessage(strMsgG);
                            return false;

                        }

                    }
               }
            }
           return flag;
        }

        /// <summary>
        /// 执行分配
        /// </summary>
        private void GotoAllocate()
        {
            // Stops if any selected payable row is already allocated, before asking about
            // zero-weight rows.
            if (!CheckAp())
            {
                return;
            }

            // Rows with zero weight get no share of any payable amount, so the user is warned and
            // can cancel.
            List<int> rowIdxs = ISSelectDynObjCol.Where(i => Convert.ToDecimal(i["ISDistributeValue"]) == decimal.Zero).Select(k => Convert.ToInt32(k["SEQ"])).ToList();    // 可分配量权重为零的行
            if (rowIdxs != null && rowIdxs.Count > 0)
            {
                var strMsg = string.Format(ResManager.LoadKDString("选中的库存单据行号[{0}]分配权重值为0，将分配不到费用，请确认是否继续？", "003043000022623", SubSystemType.FI), string.Join(",", rowIdxs));
                // The allocation only runs inside the callback after the user answers Yes; No
                // leaves everything unchanged.
                this.View.ShowWarnningMessage(strMsg,
                    "", MessageBoxOptions.YesNo, (result) =>
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            // After allocating, the stock grid is reloaded when the parameter is
                            // on, using the stored stock filter.
                            DoAllocalNetworkControl();
                            // 设置了不自动显示钩稽信息
                            if (GetContractCompParaSettingBillPara(this.Context, "NOSHOWALLOCATION_CONTRACT"))
                            {
                                // 填充表体数据
                                GetBillData("SAL_V_OUTRETURNSTOCK"); // 重新获取库存数据
                            }
                        }
                    });
            }
            else
            {
                // Same steps as the Yes branch when no row has a zero weight.
                DoAllocalNetworkControl();
                // 设置了不自动显示钩稽信息
                if (GetContractCompParaSettingBillPara(this.Context, "NOSHOWALLOCATION_CONTRACT"))
                {
                    // 填充表体数据
                    GetBillData("SAL_V_OUTRETURNSTOCK"); // 重新获取库存数据
                }
            }

        }

        private bool CheckAp()
        {
            //判断应付费用是否已经分配 
            if (APSelectDynObjCol.Count > 0)
            {
                // Maps payable entry id to SEQ so that already allocated entries can be reported
                // by row number; duplicate entry ids among the checked rows would make
                // ToDictionary throw.
                Dictionary<long, int> apEntrySeqDic = APSelectDynObjCol.ToDictionary(i => Convert.ToInt64(i["APBILLENTRYID"]), k => Convert.ToInt32(k["SEQ"]));

                // Builds a placeholder for the table-valued parameter @FID, so the entry ids are
                // passed as one parameter instead of being written into the SQL.
                String strIdsPlaceHolder = StringUtils.GetSqlWithCardinality(apEntrySeqDic.Keys.Count, "@FID", 1, true);
                // Looks for hook records with the fixed type and tag values in the filter whose
                // hooked entry id is one of the checked payable entries.
                QueryBuilderParemeter queryPara = new QueryBuilderParemeter()
                {
                    FormId = "HS_HookSearch",    // 钩稽关系
                    SelectItems = SelectorItemInfo.CreateItems("FHOOKEDBILLENTRYID"),   // 被钩稽分录ID
                    FilterClauseWihtKey = string.Format(" FHOOKTYPE=3 and FIBTAG = '0' and FHOOKEDBILLENTRYID in {0} ", strIdsPlaceHolder)
                };
                // 如果有空格时，处理单据时会带上前面的空格，导致拼sql返回错误，因此必须写完整 
                List<SqlParam> sqlParams = new List<SqlParam>();
                // The same parameter list is reused by the second query, which uses the same
                // placeholder.
                sqlParams.Add(new SqlParam("@FID", KDDbType.udt_inttable, apEntrySeqDic.Keys.ToArray()));// 被钩稽分录ID

                DynamicObjectCollection checkObjColl = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryPara, sqlParams);
                if (!ListUtils.IsEmpty(checkObjColl)) // 存在已被钩稽的行
                {
                    // Each returned entry id is turned back into its grid SEQ for the message.
                    List<int> rows = checkObjColl.Select(i => apEntrySeqDic[Convert.ToInt64(i["FHOOKEDBILLENTRYID"])]).ToList();  // 取重复行的序号
                    View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为[{0}]的记录已经在“采购费用分配”中进行过分配，请重新选择！", "0034861000022195", SubSystemType.FI),
                                   string.Join(",", rows)), MessageBoxType.Notice);   //已分配
                    return false;
                }

                // 合同履约成本结果
                QueryBuilderParemeter resultQueryPara = new QueryBuilderParemeter()
                {
                    FormId = "HS_ContractCompAllocationResult",    // 合同履约成本结果
                    SelectItems = SelectorItemInfo.CreateItems("FAPENTRYID"),   // 被钩稽分录ID
                    FilterClauseWihtKey = string.Format(" FAPENTRYID in {0} ", strIdsPlaceHolder),
                    IsDistincted = true
                };
                // A payable entry that already appears in a contract performance cost result is
                // refused as well.
                DynamicObjectCollection resultCheckColl = QueryServiceHelper.GetDynamicObjectCollection(this.Context, resultQueryPara, sqlParams);
                if (!ListUtils.IsEmpty(resultCheckColl)) // 存在已被钩稽的行
                {
                    List<int> rows = resultCheckColl.Select(i => apEntrySeqDic[Convert.ToInt64(i["FAPENTRYID"])]).ToList();  // 取重复行的序号
                    View.ShowMessage(string.Format(ResManager.LoadKDString("选择的应付单中序号为[{0}]的记录已经在“合同履约成本分配”中进行过分配，请重新选择！", "0034861000027510", SubSystemType.FI),
                                   string.Join(",", rows)), MessageBoxType.Notice);   //已分配
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 分配金额
        /// </summary>
        private void AllocationAmount()
        {
            // The full stock collection is kept so RefreshAfterAllocation can refresh the grid,
            // while the split itself works only on the cached selected rows.
            Entity entity = View.Model.BusinessInfo.GetEntity(fapEntity);
            DynamicObjectCollection dyObjCol = View.Model.GetEntityDataObject(entity);
            // 计算 每个存货分的所有分配金额
            Entity stockEntity = View.Model.BusinessInfo.GetEntity(fisEntity);
            DynamicObjectCollection allISCol = View.Model.GetEntityDataObject(stockEntity);
            string distributeType = this.Model.GetValue(FDistributeType).ToString();
            // For quantity and amount bases the weights are reset as well, because
            // DistributeAmount writes each row's rate into ISDistributeValue for bases that are
            // not custom; the distributed amount is always reset so accumulation starts from zero.
            if (distributeType == "1" || distributeType == "0")
            {
                foreach (DynamicObject dyISBaseQty in ISSelectDynObjCol)
                {
                    dyISBaseQty["ISDistributeValue"] = 0;
                    dyISBaseQty["ISDistributeAmt"] = 0;
                }
            }
            else
            {
                foreach (DynamicObject dyISBaseQty in ISSelectDynObjCol)
                {
                    dyISBaseQty["ISDistributeAmt"] = 0;
                }
            }
            // Collects the operation results of every bill-number group so they can be shown
            // together.
            OperateResultCollection resTotal = new OperateResultCollection();
            // Each payable bill group is split over the same selected stock rows, so
            // ISDistributeAmt adds up across groups.
            foreach (KeyValuePair<string, List<DynamicObject>> pair in dicAPSelectDynObjCol)
            {
                var dyISCol = ISSelectDynObjCol;
                IOperationResult res = WriteAllocationResult(pair.Value, dyISCol, distributeType);

                if (res != null)
                {
                    foreach (OperateResult item in res.OperateResult)
                    {
                        resTotal.Add(item);
                    }
                }
            }
            // With results, every row except PUR_PropertyConvert rows gets absolute quantity,
            // amount and distributed amount; with no result, the distributed amount is set back to
            // 0.
            foreach (DynamicObject obj in ISSelectDynObjCol)
            {
                if (resTotal == null || resTotal.Count == 0)
                {
                    obj["ISDistributeAmt"] = 0;
                }
                else
                {
                    if (Convert.ToString(obj["ISOBJECTTYPEID_ID"]) != "PUR_PropertyConvert")
                    {
                        obj["ISQty"] = Math.Abs(Convert.ToDecimal(obj["ISQty"]));
                        obj["ISAmount"] = Math.Abs(Convert.ToDecimal(obj["ISAmount"]));
                        obj["ISDistributeAmt"] = Math.Abs(Convert.ToDecimal(obj["ISDistributeAmt"]));
                    }
                }
            }
            // Nothing to refresh or show when no group produced a result.
            if (resTotal == null || resTotal.Count == 0)
            {
                return;
            }

            // Only the first result's success status decides whether the grids are reloaded.
            if (resTotal[0].SuccessStatus)
            {
                // 重新刷新界面上的数据 (停留 存货 和 分配合计)
                RefreshAfterAllocation(allISCol);
            }
            // A single result is shown as a plain message; several go to the batch result form.
            if (resTotal.Count == 1)
            {
                View.ShowMessage(resTotal[0].Message, MessageBoxType.Notice);
                return;
            }
            this.View.ShowOperateResult(resTotal, "BOS_BatchTips");

        }

        /// <summary>
        /// 更新界面上的数据
        /// </summary>
        /// <param name="allISCol"></param>
        private void RefreshAfterAllocation(DynamicObjectCollection allISCol)
        {
            // 刷新库存存货页面
            View.UpdateView(fisEntity);


            // 设置了不自动显示钩稽信息
            if (GetContractCompParaSettingBillPara(this.Context, "NOSHOWALLOCATION_CONTRACT"))
            {
                // 填充表体数据
                GetBillData("SAL_V_OUTRETURNSTOCK"); // 重新获取库存数据
            }

            // Reloads the payable grid with the stored payable filter so the rows just allocated
            // show their new state.
            GetBillData("AP_Payable");    // 即刷新页面上的 库存对应的和应付对应的值
            // Recomputes weights on the reloaded stock rows; rows bound fresh are unchecked, so
            // their weight cells are locked.
            SetSelectedDistributeValue();    // 取完库存数据后自动设置分配数量（分配数量在库存上，应付取数时便没有）

        }

        /// <summary>
        /// 写入合同结果
        /// </summary>
        /// <param name="apSelectCol"></param>
        /// <param name="isSelectCol"></param>
        /// <param name="distributeType"></param>
        private IOperationResult WriteAllocationResult(List<DynamicObject> apSelectCol, List<DynamicObject> isSelectCol, string distributeType)
        {
            // Returns null for an empty group or an empty stock selection, and AllocationAmount
            // ignores null results.
            if (ListUtils.IsEmpty(apSelectCol) || ListUtils.IsEmpty(isSelectCol))
            {
                return null;
            }
            // 组织单个应付单的钩稽信息对象
            long currFirstId = Convert.ToInt64(apSelectCol[0]["APCurrencyId_Id"]);     // 第一行应付币别
            // 应付单币别
            DynamicObject apCurrency = apSelectCol[0]["APCurrencyId"] as DynamicObject;
            // Rate type and rate come from the first row, which the currency check in
            // AllocationCheck relies on being shared within the bill.
            long rateTypeId = Convert.ToInt64(apSelectCol[0]["APEXCHANGERATETYPEID_ID"]);   // 第一行应付汇率类型（后面判断不允许不同）
            decimal exRate = Convert.ToDecimal(apSelectCol[0]["APEXCHANGERATE"]); // 第一行应付汇率（后面判断不允许不同）
            // The currency precision is used for every split below, including the local-currency
            // ones.
            int amoutForDecimal = CommonServiceHelper.GetCurrencyDecimal(this.Context, currFirstId);// 币别对应金额精度
            // Stored in a field because DistributeAmount reads it for rounding, so it must be set
            // before any DistributeAmtByKey call.
            roundTypeFor = CurrencyServiceHelper.GetCurrencyRoundType(this.Context, currFirstId); // 钩稽金额舍入方式
            // Positive first-row amount gives "1", anything else "2"; the value is passed to every
            // split call.
            string apBillNature = Convert.ToDecimal(apSelectCol[0]["APAmount"]) > 0 ? "1" : "2"; //单据方向，蓝字、红字

            Dictionary<long, InvoiceExp> expInvoiceDic = new Dictionary<long, InvoiceExp>(); // 应付钩稽对象  Key  =应付单分录ID
            List<StockBillComp> stocksList = new List<StockBillComp>(); // 库存钩稽对象

            InvoiceExp invoice;
            Dictionary<int, decimal> hookAmountDic, hookInTaxAmountDic;  // 分配金额/分配含税金额
            Dictionary<int, decimal> hookAmountLCDic, hookInTaxAmountLCDic;  // 分配本位币金额/分配含税本位币金额
            // Each payable row becomes one InvoiceExp and one StockBillComp for each selected
            // stock row, so 2 payable rows and 3 stock rows give 6 stock entries.
            foreach (DynamicObject apObj in apSelectCol)
            {

                invoice = new InvoiceExp();
                invoice.SettleOrg = Convert.ToInt64(apObj["APSettleOrgId_ID"]);
                invoice.BillType = Convert.ToString(apObj["APBillTypeId_Id"]);
                invoice.InterID = Convert.ToInt64(apObj["APBILLID"]);
                invoice.EntryID = Convert.ToInt64(apObj["APBILLENTRYID"]);
                invoice.HookQty = Convert.ToDecimal(apObj["APQty"]);
                invoice.HookAmount = Convert.ToDecimal(apObj["APAmount"]);
                invoice.HookAPAllAmount = Convert.ToDecimal(apObj["APInTaxAmount"]);
                invoice.InvoicePrice = Convert.ToDecimal(apObj["APPrice"]);
                invoice.ExpenseId = Convert.ToInt64(apObj["APExpenseId_ID"]);
                invoice.CurrencyId = currFirstId;
                invoice.ExchangeRate = exRate;
                invoice.ExchangeRateType = rateTypeId;
                invoice.BillDate = Convert.ToDateTime(apObj["APBillDate"]);
                invoice.BillNo = Convert.ToString(apObj["APBillNo"]);
                invoice.BillSeq = Convert.ToInt32(apObj["APBILLSEQ"]);   // 应付行号
                invoice.SupplierId = Convert.ToInt64(apObj["APSupplierId_ID"]);
                invoice.LocalCurrencyId = Convert.ToInt64(apObj["APLOCALCurrencyId_ID"]);
                invoice.AmountLC = Convert.ToDecimal(apObj["APAmountLC"]);
                invoice.InTaxAmountLC = Convert.ToDecimal(apObj["APInTaxAmountLC"]);
                invoice.CostDepartmentId = Convert.ToInt64(apObj["COSTDEPARTMENTID_ID"]);
                invoice.AllocationSource = ExpAllocSource.HsContractComp;
                invoice.AllocationCriterion = (ExpAllocCriterion)Convert.ToInt32(distributeType);   // 分配标准

                // Only the original-currency pre-tax split passes true, so ISDistributeAmt adds up
                // pre-tax original amounts and not the tax-inclusive or local ones.
                hookAmountDic = DistributeAmtByKey(apBillNature, invoice.HookAmount, isSelectCol, amoutForDecimal, true); // 分配金额，原币
                hookInTaxAmountDic = DistributeAmtByKey(apBillNature, invoice.HookAPAllAmount, isSelectCol, amoutForDecimal, false);    // 分配含税金额，原币 
                hookAmountLCDic = null;
                hookInTaxAmountLCDic = null;

                // When the payable is already in local currency the original splits are reused,
                // avoiding a second rounding that could differ.
                if (invoice.CurrencyId == invoice.LocalCurrencyId)
                {
                    hookAmountLCDic = hookAmountDic;
                    hookInTaxAmountLCDic = hookInTaxAmountDic;
                }
                else
                {
                    // Local amounts are split separately by the same weights, so their rounding
                    // remainder lands on the largest local share.
                    hookAmountLCDic = DistributeAmtByKey(apBillNature, invoice.AmountLC, isSelectCol, amoutForDecimal, false);    // 分配金额，本位币
                    hookInTaxAmountLCDic = DistributeAmtByKey(apBillNature, invoice.InTaxAmountLC, isSelectCol, amoutForDecimal, false);    // 分配含税金额，本位币
                }

                // Split dictionaries are keyed by the position of each row in isSelectCol, so
                // isIdx must advance in the same order.
                int isIdx = 0;
                foreach (DynamicObject isObj in isSelectCol)
                {

                    decimal hookAmount = hookAmountDic[isIdx];
                    decimal hookInTaxAmount = hookInTaxAmountDic[isIdx];
                    decimal hookAmountLC = hookAmountLCDic[isIdx];
                    decimal hookInTaxAmountLC = hookInTaxAmountLCDic[isIdx];
                    isIdx++;    // 累加到下一行，最后面才能insert
                    // Stores the payable currency object on the stock row.
                    isObj["APISCurrencyId"] = apCurrency;
                    // 组织存货钩稽对象
                    StockBillComp currStockComp = new StockBillComp();
                    // 扩展字段
                    currStockComp.ExpenseId = invoice.ExpenseId; // 费用项目
                    currStockComp.SettleOrg = Convert.ToInt64(isObj["ISSettleOrgId_ID"]);
                    currStockComp.BillType = Convert.ToString(isObj["ISBillTypeID_ID"]);
                    currStockComp.InterID = Convert.ToInt64(isObj["ISBILLID"]);
                    currStockComp.EntryID = Convert.ToInt64(isObj["ISBILLENTRYID"]);
                    currStockComp.HookQty = Convert.ToDecimal(isObj["ISQty"]);

                    currStockComp.SrcExchangeRate = exRate;
                    currStockComp.SrcExchangeRateType = rateTypeId;
                    currStockComp.SrcCurrencyID = currFirstId;
                    // SrcEntryID links each stock entry to the payable entry it was split from, in
                    // both directions.
                    currStockComp.SrcEntryID = invoice.EntryID; // 正负向时，都应统一为应付单分录
                    currStockComp.SrcHookAmount = hookAmount;
                    currStockComp.SrcHookAPAllAmount = hookInTaxAmount;
                    currStockComp.AmountLC = hookAmountLC;
                    currStockComp.InTaxAmountLC = hookInTaxAmountLC;
                    currStockComp.BillDate = Convert.ToDateTime(isObj["ISBILLDate"]);
                    currStockComp.BillNo = Convert.ToString(isObj["ISBillNo"]);
                    currStockComp.BillSeq = Convert.ToInt32(isObj["ISBILLSEQ"]);    // 存货行号
                    currStockComp.BillFormId = Convert.ToString(isObj["ISOBJECTTYPEID_ID"]);

                    currStockComp.MaterialId = Convert.ToInt64(isObj["ISMaterialId_ID"]);
                    currStockComp.UnitId = Convert.ToInt64(isObj["ISUNITID_ID"]);
                    currStockComp.CustomerId = Convert.ToInt64(isObj["ISCUSTOMERID_ID"]);
                    currStockComp.BomId = Convert.ToInt64(isObj["ISBOMID_ID"]);
                    currStockComp.MtoNo = Convert.ToString(isObj["ISMTONO"]);
                    currStockComp.LotId = Convert.ToInt64(isObj["ISLOTID_ID"]);
                    currStockComp.AuxPropId = Convert.ToInt64(isObj["ISAUXPROPID_ID"]);
                    currStockComp.SaleOrgId = Convert.ToInt64(isObj["ISSALEORGID_ID"]);
                    currStockComp.SaleDeptId = Convert.ToInt64(isObj["ISSALEDEPTID_ID"]);
                    currStockComp.SalesGroupId = Convert.ToInt64(isObj["ISSALESGROUPID_ID"]);
                    currStockComp.SalesManId = Convert.ToInt64(isObj["ISSALESMANID_ID"]);
                    currStockComp.SoorDerno = Convert.ToString(isObj["ISSOORDERNO"]);
                    // The allocation basis is passed both as an enum on the invoice and as a
                    // number on each stock entry.
                    currStockComp.RealAllocaCriterion = Convert.ToInt64(distributeType); //实物分配标准
                    // 加入
                    stocksList.Add(currStockComp);
                }

                // Keyed by payable entry id; a repeated entry id in one group would make Add throw
                // ArgumentException.
                expInvoiceDic.Add(invoice.EntryID, invoice);
            }

            // 调用服务进行钩稽
            return PruchaseExpenseServiceHelper.AllocationContractCompCostAmount(this.Context, expInvoiceDic, stocksList);
        }

        /// <summary>
        /// 根据选中的分配标准计算应收分配金额
        /// </summary>
        /// <param name="apBillNature">应付单据方向</param>
        /// <param name="apSumAmt">应付合计</param>
        /// <param name="isDyoCol">选中的库存</param>
        /// <param name="amoutForDecimal">分配金额精度</param>
        /// <param name="addDisAmount">是否将结果叠加到isDyo上</param>
        /// <returns></returns>
        private Dictionary<int, decimal> DistributeAmtByKey(string apBillNature, decimal apSumAmt, List<DynamicObject> isDyoCol, int amoutForDecimal, bool addDisAmount)
        {
            // Keys run from 0 to count minus 1 in the order of isDyoCol, and WriteAllocationResult
            // reads them by the same position.
            Dictionary<int, decimal> resDic = new Dictionary<int, decimal>();   // key=行号-1 value=核算
            string distributeType = this.Model.GetValue(FDistributeType).ToString();    // 分配方式
            decimal sumQty = new decimal(0);    // 所选存货数量 合计
            decimal sumAmt = new decimal(0);    // 所选存货金额 合计

            decimal sumDistributeValue = new decimal(0);    // 分配数量合计
            decimal sumInAmt = new decimal(0);    // 所选存货金额(含税) 合计

            int i;
            // All four totals are summed every time, though only the one matching the basis is
            // used below.
            for (i = 0; i < isDyoCol.Count; i++)    // 合计
            {
                sumQty += Convert.ToDecimal(isDyoCol[i]["ISQty"]);
                sumAmt += Convert.ToDecimal(isDyoCol[i]["ISAmount_LC"]);
                sumDistributeValue += Convert.ToDecimal(isDyoCol[i]["ISDistributeValue"]);
                sumInAmt += Convert.ToDecimal(isDyoCol[i]["ISBILLAMOUNT_LC"]);
            }

            // An unknown basis leaves the dictionary empty.
            switch (distributeType)
            {
                case "0":   // 数量方式 (库存基本数量)
                    resDic = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISQty", sumQty, false, addDisAmount);
                    break;
                case "1":   // 金额方式
                    resDic = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISAmount_LC", sumAmt, false, addDisAmount);
                    break;
                case "2":   // 指定权重
                case "3":   // 毛重方式
                case "4":   // 净重方式
                case "5":   // 体积方式
                    // These bases use the weight already in ISDistributeValue and pass isCustomer
                    // true, so the stored weights are not overwritten with rates.
                    resDic = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISDistributeValue", sumDistributeValue, true, addDisAmount);    // 不同类型计算在赋值时计算
                    break;
                case "6":   // 辅助核算对应单据金额（本位币）
                    resDic = DistributeAmount(apSumAmt, isDyoCol, amoutForDecimal, "ISBILLAMOUNT_LC", sumInAmt, false, addDisAmount);
                    break;
            }

            return resDic;
        }

        /// <summary>
        /// 分摊具体方法
        /// </summary>
        /// <param name="apSumAmt">应付合计</param>
        /// <param name="isDyoCol">存货集合</param>
        /// <param name="amoutForDecimal">分配金额精度</param>
        /// <param name="allocKey">分配判断标准字段</param>
        /// <param name="sumQty">合计</param>
        /// <param name="isCustomer">是否是自定义，自定义将不对自定义分配权重修改</param>
        /// <param name="addDisAmount">汇总金额，[false：直接插入金额，true：将RESULT金额叠加到ISDISTRIBUTEAMT ]</param>
        /// <returns></returns>
        private Dictionary<int, decimal> DistributeAmount(decimal apSumAmt, List<DynamicObject> isDyoCol, int amoutForDecimal, string allocKey, decimal sumQty, bool isCustomer, bool addDisAmount)
        {
            // Each row gets amount × (row value / total), rounded with roundTypeFor and the given
            // precision; the remainder goes to the largest share. A zero total throws
            // DivideByZeroException, which DoAllocalNetworkControl catches and shows.
            Dictionary<int, decimal> resDic = new Dictionary<int, decimal>();
            decimal totalDisAmount = new decimal(0);
            decimal sumPercent = new decimal(0);
            decimal currRate = new decimal(0);
            int i;
            // Example with rounding to nearest: 100 over three rows of 1 gives rates of one third,
            // amounts 33.33 each and a total of 99.99.
            for (i = 0; i < isDyoCol.Count; i++)    // 合计
            {
                decimal currQty = Convert.ToDecimal(isDyoCol[i][allocKey]);
                // Row rates use full decimal precision before any rounding.
                currRate = currQty / sumQty;
                decimal currAmt = new decimal(0);
                // The last row takes 1 minus the rates so far, so the rates always sum to exactly
                // 1.
                if (i == isDyoCol.Count - 1)
                {
                    currRate = new decimal(1) - sumPercent;
                }
                sumPercent += currRate;
                // Rounding each share on its own can make the shares differ from the total by a
                // few units of the last decimal place.
                currAmt = FieldFormatterUtil.MathRound(apSumAmt * currRate, roundTypeFor, amoutForDecimal);
                totalDisAmount += currAmt;
                // For bases that are not custom, the row's rate replaces its weight; for example
                // each row in the 100-over-three case gets about 0.3333.
                if (!isCustomer)
                {
                    isDyoCol[i]["ISDistributeValue"] = currRate;
                }
                // Adds this share to the running distributed amount instead of replacing it, so
                // several payable rows and groups add up on one stock row.
                if (addDisAmount)
                {
                    isDyoCol[i]["ISDistributeAmt"] = Convert.ToDecimal(isDyoCol[i]["ISDistributeAmt"]) + currAmt;
                }

                resDic.Add(i, currAmt); // 将结果插入到dictionary中
            }
            // Any rounding difference is added to the share with the largest absolute value; in
            // the example it is 0.01, and row 0 goes from 33.33 to 34.
            if (apSumAmt != totalDisAmount)
            {
                // With several equal largest shares, First picks the one with the lowest index.
                decimal maxAmount = resDic.Max(k => Math.Abs(k.Value));
                KeyValuePair<int, decimal> pair = resDic.First(k => Math.Abs(k.Value) == maxAmount);
                int maxKey = pair.Key;
                // The same difference is added to the row's accumulated distributed amount so it
                // matches the returned share.
                resDic[maxKey] += apSumAmt - totalDisAmount;
                if (addDisAmount)
                {
                    isDyoCol[maxKey]["ISDistributeAmt"] = Convert.ToDecimal(isDyoCol[maxKey]["ISDistributeAmt"]) + apSumAmt - totalDisAmount; // 舍差后的插入金额
                }
            }
            return resDic;
        }

        /// <summary>
        /// 执行钩稽网控
        /// </summary>
        private void DoAllocalNetworkControl()
        {
            // The mutex covers the Allocate operation of this form's metadata, so only one
            // allocation can run at a time under network control.
            NetworkCtrlResult result = new NetworkCtrlResult();
            Kingdee.BOS.Core.Metadata.FormMetadata srcMeta = (Kingdee.BOS.Core.Metadata.FormMetadata)MetaDataServiceHelper.Load(this.Context, "HS_ContractCompAllocation", true);
            // The same operation object is passed as the operation and as the only member of the
            // mutex list.
            result = NetControlServiceHelper.GetMutexOperationNetCtlResult(this.Context, srcMeta, AllocateOP, new List<FormOperation>() { AllocateOP }, " ");
            // When net control cannot start, nothing is allocated and the message from net control
            // is shown.
            if (result.StartSuccess)
            {
                try
                {
                    AllocationAmount();
                }
                catch (Exception ex)
                {
                    // The full exception text, including the stack, is shown to the user.
                    this.View.ShowErrMessage(ex.ToString());
                }
                finally
                {
                    // The net control is committed in finally, so it is released even when the
                    // allocation throws.
                    NetControlServiceHelper.CommitNetCtrl(this.Context, result);
                }
            }
            else
            {
                this.View.ShowWarnningMessage(result.Message);
            }
        }


        #region "网控相关属性"

        /// <summary>
        /// Created once per plug-in instance by the property below and reused for every net-control
        /// call.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.FormElement.FormOperation allocateOP;
        private Kingdee.BOS.Core.Metadata.FormElement.FormOperation AllocateOP
        {
            get
            {
                // Id and Operation are both "Allocate", the same operation name AfterDoOperation
                // checks.
                if (allocateOP == null)
                {
                    allocateOP = new Kingdee.BOS.Core.Metadata.FormElement.FormOperation()
                    {
                        Id = "Allocate",
                        Name = ResManager.LoadKDString("分配", "003043000000814", SubSystemType.FI),
                        Operation = "Allocate",
                        OperationName = new LocaleValue(ResManager.LoadKDString("分配", "003043000000814", SubSystemType.FI), this.Context.UserLocale.LCID)
                    };
                }
                return allocateOP;
            }
        }
        #endregion
        #endregion
    }
}
