/*
 * Turns demand rows passed in by the form's opener into saved stock transfer bills. OnInitialize
 * gathers the transfer bill types for the NORMAL and OUTSOURCING business types into combo items
 * and a map from type ID to type parameters. OnLoad hands the rows to BindRowsToView, which fills
 * the FEntity grid, looks up in-side org, stock and inventory data in batches, and stores the
 * inventory data in invDateInfo for later use. AfterBindData attaches the combo items to every
 * row. The OK button runs CreateTransApply, which sorts grid rows by demand form and transfer type
 * and calls PushTransferDirect for each conversion rule and out-org group. PushTransferDirect
 * converts the source lines, overwrites the target entries with grid values, then saves or drafts
 * them and collects every message in optResults.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 库存调配申请单动态表单插件
    /// </summary>
    public class InvTransApply : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        private OperateResultCollection optResults = new OperateResultCollection();

        /// <summary>
        /// 存放库存日期信息，key存放库存ID，value以+分隔存放生产日期、有效期至、货主和计划跟踪号
        /// </summary>
        private Dictionary<string, string> invDateInfo = new Dictionary<string, string>();

        /// <summary>
        /// 存放单据类型枚举数据
        /// </summary>
        private List<EnumItem> enumList = new List<EnumItem>();

        /// <summary>
        /// 存放单据类型参数
        /// </summary>
        private Dictionary<string, DynamicObject> sBillTypeDict = new Dictionary<string, DynamicObject>();

        #region 引用事件
        /// <summary>
        /// 初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Gets the bill types of STK_TransferDirect whose BusinessType is NORMAL. Each
            // returned item carries an Id and a BillTypePara object, and both are used below.
            List<SimpleBillType> billTypes = BusinessDataServiceHelper.GetBillTypeInfos(
                this.Context, "STK_TransferDirect", 
                "BusinessType", 
                "NORMAL", 
                "STK_TransDrtBillTypeParmSetting");
            // An empty or null result is replaced by a new list so that AddRange below always has
            // a list to append to.
            if (ListUtils.IsEmpty(billTypes))
            {
                billTypes = new List<SimpleBillType>();
            }
            // Appends the OUTSOURCING bill types, so the combo offers both business types.
            // SUB_PPBOM rows in BindRowsToView depend on the OUTSOURCING business type.
            billTypes.AddRange(BusinessDataServiceHelper.GetBillTypeInfos(
                this.Context, "STK_TransferDirect", 
                "BusinessType", 
                "OUTSOURCING", 
                "STK_TransDrtBillTypeParmSetting"));
            // 加载单据类型信息
            FormMetadata billTypeMeta = (FormMetadata)MetaDataServiceHelper.Load(
                this.Context, "BOS_BillType", true);
            // Limits the bill type metadata to the ID, number and name fields, so the batch load
            // below only fetches what is needed to build captions.
            BusinessInfo billTypeInfo = billTypeMeta.BusinessInfo.GetSubBusinessInfo(
                new List<string> { 
                    "FBILLTYPEID", 
                    "FNumber", 
                    "FName" });
            // Loads all bill type records in one call, keyed by the IDs of the list built above.
            DynamicObject[] dyObjects = BusinessDataServiceHelper.Load(
                base.Context, billTypes.Select(o => o.Id).ToArray(), 
                billTypeInfo.GetDynamicObjectType());
            // Grouping by Id before ToDictionary means a type ID that appears more than once
            // yields a single entry (the first one) instead of a duplicate-key exception.
            Dictionary<string, DynamicObject> dictBillType = dyObjects.GroupBy(g => g.GetDynamicValue("Id", (string)null))
                .ToDictionary(x => x.Key, y => y.FirstOrDefault());
            DynamicObject dyBillType = null;
            foreach (SimpleBillType simpleBillType in billTypes)
            {
                // Each combo item gets a fresh EnumId, but its Value is the bill type ID, which is
                // what FBillTypeID stores and what DataChanged receives as NewValue. If the record
                // was not loaded, the caption stays unset.
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                {
                    EnumId = SequentialGuid.NewGuid().ToString(),
                    Value = simpleBillType.Id
                };
                if (dictBillType.TryGetValue(simpleBillType.Id, out dyBillType))
                {
                    enumItem.Caption = dyBillType.GetDynamicValue("Name", (LocaleValue)null);
                }
                enumList.Add(enumItem);
            }
            // Maps each bill type ID to its BillTypePara object, keeping the first one when an ID
            // repeats. DataChanged reads BusinessType from this object.
            sBillTypeDict = billTypes.GroupBy(g => g.Id).ToDictionary(x => x.Key, y => y.FirstOrDefault().BillTypePara);
        }
        #endregion

        #region 引用事件
        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The rows arrive as a custom open parameter named TransApplyRow, expected to hold a
            // sequence of DataRow.
            Dictionary<string, object> customParameters = this.View.OpenParameter.GetCustomParameters();
            object data;
            List<DataRow> transApplyRow = new List<DataRow>();
            // The grid is filled only when the parameter exists and holds at least one row.
            // Otherwise the form keeps whatever the model created by default.
            if (!ListUtils.IsEmpty(customParameters) && customParameters.TryGetValue("TransApplyRow", out data))
            {
                transApplyRow = (data as IEnumerable<DataRow>).ToList();
                if (ListUtils.IsEmpty(transApplyRow))
                {
                    return;
                }
                this.BindRowsToView(transApplyRow);
            }
        }
        #endregion

        #region 引用事件
        /// <summary>
        /// 值更新事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            // The key is upper-cased so that the case label matches whatever casing the field key
            // uses.
            switch (e.Field.Key.ToUpper())
            {
                case "FBILLTYPEID":
                    string key = Convert.ToString(e.NewValue);
                    DynamicObject dyBillType = null;
                    // The business type follows the selected bill type. For example, choosing an
                    // OUTSOURCING type writes OUTSOURCING into FBusinessType on the same row. An
                    // ID that is not in sBillTypeDict leaves FBusinessType unchanged.
                    if (sBillTypeDict.TryGetValue(key, out dyBillType))
                    {
                        string transferType = dyBillType.GetDynamicValue("BusinessType", (string)null);
                        this.View.Model.SetValue("FBusinessType", 
                            (object)transferType, 
                            e.Row);
                    }
                    break;
            }
        }
        #endregion

        #region 引用事件
        /// <summary>
        /// 数据填充后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The combo editor belongs to a single row, so the item list is applied to each
            // existing row after the data is bound.
            int rowCount = this.Model.GetEntryRowCount("FEntity");
            for (int i = 0; i < rowCount; i++)
            {
                this.View.GetFieldEditor<ComboFieldEditor>("FBillTypeID", i).SetComboItems(enumList);
            }
        }
        #endregion

        #region 引用事件
        /// <summary>
        /// 工具栏按钮事件
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbnOK":
                    // An empty grid produces no push and no result dialog.
                    if (this.View.Model.GetEntryRowCount("FEntity") > 0)
                    {
                        this.CreateTransApply();
                    }
                    break;
            }
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 绑定数据到界面
        /// </summary>
        /// <param name="transApplyRow"></param>
        private void BindRowsToView(List<DataRow> transApplyRow)
        {
            // Fills the grid in two passes over the same rows. The first pass creates rows and
            // collects IDs. Batch service lookups then run once per demand type. The second pass
            // writes the in-side org, stock, MTO number and transfer type into the rows created by
            // the first pass.
            int index = 0;
            // Clearing the entry first means new rows start at index 0. The second pass's rowIndex
            // relies on this to address the same rows.
            this.View.Model.DeleteEntryData("FEntity");
            List<long> interIds = new List<long>();
            Dictionary<long, string> salResult = new Dictionary<long, string>();
            List<long> pbomLinkIds = new List<long>();
            Dictionary<long, string> pbomResult = new Dictionary<long, string>();
            List<long> mutilSubLinkids = new List<long>();
            Dictionary<long, string> mutiSubResult = new Dictionary<long, string>();
            //存放库存ID列表，用于获取库存日期信息
            List<string> mtoNoIds = new List<string>();

            foreach (DataRow oRow in transApplyRow)
            {
                string sDemandFormID = Convert.ToString(oRow["FDEMANDFORMID"]);
                // Forecast and plan order demands get no grid row. The second pass skips them with
                // the same test so that the two passes stay aligned.
                if (!StringUtils.EqualsIgnoreCase(sDemandFormID, "PLN_FORECAST")
                    && !StringUtils.EqualsIgnoreCase(sDemandFormID, "PLN_PLANORDER"))
                {
                    // 因为存在换行的情况，强制使用当前行索引，防止添加行索引不一致
                    index = this.AddNewRowToEntity("FEntity");
                    // SUB_PPBOM demands get one fixed bill type ID and the OUTSOURCING business
                    // type. Every other demand gets a different fixed bill type ID and keeps the
                    // business type the model supplies.
                    if (StringUtils.EqualsIgnoreCase(sDemandFormID, "SUB_PPBOM"))
                    {
                        this.View.Model.SetValue(
                            "FBillTypeID", 
                            "a7c7f20d5faa46ecbeb88ee4e207390e", 
                            index);
                        this.View.Model.SetValue(
                            "FBusinessType", 
                            "OUTSOURCING", 
                            index);
                    }
                    else
                    {
                        this.View.Model.SetValue(
                            "FBillTypeID", 
                            "ce8f49055c5c4782b65463a3f863bb4a", 
                            index);
                    }
                    // The row sequence is 1-based, so the row at index 0 shows 1.
                    this.View.Model.SetValue("FBillSeq", (object)(index + 1), index);
                    #region 设置源单信息
                    this.View.Model.SetValue("FMATERIALID", Convert.ToInt64(oRow["FMATERIALID"]), index);
                    this.View.Model.SetValue("FBaseUnitID", Convert.ToInt64(oRow["FBASEUNITID"]), index);
                    this.View.Model.SetValue("FUnitID", Convert.ToInt64(oRow["FSTOCKUNITID"]), index);
                    this.View.Model.SetValue("FBaseQty", Convert.ToDecimal(oRow["FBASEDEMANDQTY"]), index);
                    this.View.Model.SetValue("FQty", Convert.ToDecimal(oRow["FSECQTY"]), index);
                    this.View.Model.SetValue("FStockOrgId", Convert.ToInt64(oRow["FSTOCKORGID"]), index);
                    this.View.Model.SetValue("FStockId", Convert.ToInt64(oRow["FSTOCKID"]), index);
                    this.View.Model.SetValue("FStockLocId", Convert.ToInt64(oRow["FSTOCKLOCID"]), index);
                    this.View.Model.SetValue("FLot", Convert.ToString(oRow["FLOTNO"]), index);
                    this.View.Model.SetValue("FAuxPropId", Convert.ToInt64(oRow["FAUXPROPID"]), index);
                    // The out owner starts as the out stock org. PushTransferDirect may later
                    // replace the owner on the target with the one from the inventory data.
                    this.View.Model.SetValue("FOwnerOutId", Convert.ToInt64(oRow["FSTOCKORGID"]), index);
                    this.View.Model.SetValue("FSRCFORMID", Convert.ToString(oRow["FSRCFORMID"]), index);
                    this.View.Model.SetValue("FSRCBILLNO", Convert.ToString(oRow["FSRCBILLNO"]), index);
                    this.View.Model.SetValue("FSRCENTRYSEQ", Convert.ToInt64(oRow["FSRCENTRYSEQ"]), index);
                    this.View.Model.SetValue("FDEMANDFORMID", Convert.ToString(oRow["FDEMANDFORMID"]), index);
                    this.View.Model.SetValue("FDEMANDBILLNO", Convert.ToString(oRow["FDEMANDBILLNO"]), index);
                    this.View.Model.SetValue("FDEMANDENTRYSEQ", Convert.ToInt64(oRow["FDEMANDBILLNOENTRYSEQ"]), index);
                    this.View.Model.SetValue("FINTDEMANDID", Convert.ToString(oRow["FINTDEMANDID"]), index);
                    this.View.Model.SetValue("FINTDEMANDENTRYID", Convert.ToString(oRow["FINTDEMANDENTRYID"]), index);
                    this.View.Model.SetValue("FINVENTORYID", Convert.ToString(oRow["FINVENTORYID"]), index);
                    // Only non-blank inventory IDs are collected, so the date lookup below runs
                    // only when at least one row refers to inventory.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(oRow["FINVENTORYID"])))
                    {
                        mtoNoIds.Add(Convert.ToString(oRow["FINVENTORYID"]));
                    }
                    #endregion
                    #region 获取反关联推送成功后调入仓库使用的数据
                    // Reserve link IDs are split by demand form because each form has its own
                    // lookup service. Any other demand form gets a row but no in-side lookup.
                    switch (Convert.ToString(oRow["FDEMANDFORMID"]))
                    {
                        case "SAL_SaleOrder":
                            interIds.Add(Convert.ToInt64(oRow["FRESERVELINKID"]));
                            break;
                        case "PRD_PPBOM":
                            pbomLinkIds.Add(Convert.ToInt64(oRow["FRESERVELINKID"]));
                            break;
                        case "SUB_PPBOM":
                            mutilSubLinkids.Add(Convert.ToInt64(oRow["FRESERVELINKID"]));
                            break;
                    }
                    #endregion
                }
            }
            #region 获取反关联推送成功后调入仓库使用的数据
            // Each lookup is skipped when its list is empty. Its result dictionary then stays
            // empty, and every TryGetValue in the second pass misses.
            if (!ListUtils.IsEmpty(interIds))
            {
                salResult = InvReserveLinkServiceHelper.GetSalStockInfo(
                    this.Context, 
                    interIds);
            }
            if (!ListUtils.IsEmpty(pbomLinkIds))
            {
                pbomResult = InvReserveLinkServiceHelper.GetPbomStockInfo(
                    this.Context, 
                    pbomLinkIds);
            }
            if (!ListUtils.IsEmpty(mutilSubLinkids))
            {
                mutiSubResult = InvReserveLinkServiceHelper.GetSubPStockInfo(
                    this.Context, 
                    mutilSubLinkids);
            }
            // invDateInfo is replaced only when there are inventory IDs. Each value holds
            // production date, expiry date, owner and MTO number joined by '+', and
            // PushTransferDirect reads it again later.
            if (!ListUtils.IsEmpty(mtoNoIds))
            {
                this.invDateInfo = InvReserveLinkServiceHelper.GetInvDateInfo(
                    this.Context, 
                    mtoNoIds);
            }
            // rowIndex counts only rows that were not skipped, mirroring the index returned by
            // AddNewRowToEntity in the first pass.
            int rowIndex = 0;
            #endregion

            foreach (DataRow oRow in transApplyRow)
            {
                string sDemandFormID = Convert.ToString(oRow["FDEMANDFORMID"]);
                // Example: for incoming rows [SAL_SaleOrder, PLN_FORECAST, PRD_PPBOM], the first
                // pass creates rows 0 and 1. Here the sale order uses rowIndex 0, the forecast is
                // skipped without advancing, and the PPBOM uses rowIndex 1.
                if (StringUtils.EqualsIgnoreCase(sDemandFormID, "PLN_FORECAST")
                    || StringUtils.EqualsIgnoreCase(sDemandFormID, "PLN_PLANORDER"))
                {
                    continue;
                }
                #region 设置调入方信息
                List<long> sourceInList = new List<long>();
                switch (Convert.ToString(oRow["FDEMANDFORMID"]))
                {
                    case "SAL_SaleOrder":
                        {
                            string result = string.Empty;
                            if (salResult.TryGetValue(Convert.ToInt64(oRow["FRESERVELINKID"]), out result))
                            {
                                // The lookup value is "inOrg+inStock+inLoc" for a reserve link ID.
                                // For example, "101+202+303" gives in-org 101, in-stock 202 and
                                // in-location 303.
                                string[] resultList = result.Split('+');
                                sourceInList = resultList.Select(s => Convert.ToInt64(s)).ToList();
                            }
                        }
                        break;
                    case "PRD_PPBOM":
                        {
                            string result = string.Empty;
                            if (pbomResult.TryGetValue(Convert.ToInt64(oRow["FRESERVELINKID"]), out result))
                            {
                                string[] resultList = result.Split('+');
                                sourceInList = resultList.Select(s => Convert.ToInt64(s)).ToList();
                            }
                        }
                        break;
                    case "SUB_PPBOM":
                        {
                            string result = string.Empty;
                            if (mutiSubResult.TryGetValue(Convert.ToInt64(oRow["FRESERVELINKID"]), out result))
                            {
                                string[] resultList = result.Split('+');
                                sourceInList = resultList.Select(s => Convert.ToInt64(s)).ToList();
                            }
                        }
                        break;
                }
                #endregion
                // A row with no lookup hit gets no in-side org, stock, MTO number or transfer type
                // here. CreateTransApply only pushes rows whose FTRANSTYPE is InnerOrgTransfer or
                // OverOrgTransfer.
                if (!ListUtils.IsEmpty(sourceInList))
                {
                    // A non-zero first value becomes both the in stock org and the owner. A zero
                    // falls back to the demand row's FDEMANDORGID for both.
                    if (sourceInList[0] != 0)
                    {
                        this.View.Model.SetValue(
                            "FStockOrgInId", 
                            sourceInList[0], 
                            rowIndex);
                        this.View.Model.SetValue(
                            "FOwnerId", 
                            sourceInList[0], 
                            rowIndex);
                    }
                    else
                    {
                        //没启用MTO返回0
                        this.View.Model.SetValue(
                            "FStockOrgInId", 
                            Convert.ToInt64(oRow["FDEMANDORGID"]), 
                            rowIndex);
                        this.View.Model.SetValue(
                            "FOwnerId", 
                            Convert.ToInt64(oRow["FDEMANDORGID"]), 
                            rowIndex);
                    }
                    // The in-stock and in-location are written only when the in-stock value is
                    // non-zero. For "101+0+0", the row's in stock fields are not set from the
                    // lookup.
                    if (sourceInList[1] != 0)
                    {
                        this.View.Model.SetValue("FStockInId", sourceInList[1], rowIndex);
                        this.View.Model.SetValue("FStockLocInId", sourceInList[2], rowIndex);
                    }
                    #region 设置计划跟踪号
                    List<string> InvTagDate = new List<string>();
                    string addDate = string.Empty;
                    // The fourth '+' part of the inventory data is the MTO number. For example,
                    // "p+e+100+M1" sets FMtoNo to "M1".
                    if (this.invDateInfo.TryGetValue(Convert.ToString(oRow["FINVENTORYID"]), out addDate))
                    {
                        InvTagDate = addDate.Split('+').Select(s => Convert.ToString(s)).ToList();
                        if (!ListUtils.IsEmpty(InvTagDate))
                        {
                            this.View.Model.SetValue(
                                "FMtoNo", 
                                Convert.ToString(InvTagDate[3]),rowIndex);
                        }
                    }
                    #endregion
                    //比较调出方和调入方组织，判断是否跨组织调拨
                    if (MFGBillUtil.GetValue<long>(
                            this.View.Model, 
                            "FStockOrgId", 
                            rowIndex, 
                            0L, 
                            null) != 
                        MFGBillUtil.GetValue<long>(
                            this.View.Model, 
                            "FStockOrgInId", 
                            rowIndex, 
                            0L, 
                            null))
                    {
                        this.View.Model.SetValue("FTRANSTYPE", "OverOrgTransfer", rowIndex);
                    }
                    else
                    {
                        this.View.Model.SetValue("FTRANSTYPE","InnerOrgTransfer",rowIndex);
                    }
                }
                rowIndex += 1;
            }
        }
        /// <summary>
        /// 新增单据体行，返回新行索引
        /// </summary>
        /// <param name="entryKey"></param>
        /// <returns></returns>
        protected int AddNewRowToEntity(string entryKey)
        {
            // After a new row is appended, the row count minus one is its index. The first call
            // after the entry is cleared returns 0.
            this.View.Model.CreateNewEntryRow(entryKey);
            return this.View.Model.GetEntryRowCount(entryKey) - 1;
        }
        /// <summary>
        /// 创建调拨单事件方法
        /// </summary>
        private void CreateTransApply()
        {
            // The collection is reset so that the dialog shown at the end of this click lists only
            // this click's push and save messages.
            this.optResults = new OperateResultCollection();
            //获取明细节点
            Entity entityVal = this.View.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityData = this.View.Model.GetEntityDataObject(entityVal);
            if (!ListUtils.IsEmpty(entityData))
            {
                List<ListSelectedRow> innerRowInteSale = new List<ListSelectedRow>();
                List<ListSelectedRow> overRowInteSale = new List<ListSelectedRow>();
                Dictionary<long, List<ListSelectedRow>> overRowInteSaleByOrg = new Dictionary<long, List<ListSelectedRow>>();
                List<ListSelectedRow> innerRowPbom = new List<ListSelectedRow>();
                List<ListSelectedRow> overRowPbom = new List<ListSelectedRow>();
                Dictionary<long, List<ListSelectedRow>> overRowPbomByOrg = new Dictionary<long, List<ListSelectedRow>>();
                List<ListSelectedRow> innerRowMutlaPbom = new List<ListSelectedRow>();
                List<ListSelectedRow> overRowMutlaPbom = new List<ListSelectedRow>();
                Dictionary<long, List<ListSelectedRow>> overRowMutlaPbomByOrg = new Dictionary<long, List<ListSelectedRow>>();

                // Each grid row is sorted by transfer type and demand form. Rows with any other
                // transfer type or demand form are not pushed.
                foreach (DynamicObject entityRow in entityData)
                {
                    if (StringUtils.EqualsIgnoreCase(entityRow.GetDynamicValue("FTRANSTYPE", (string)null), "InnerOrgTransfer"))
                    {
                        if (Convert.ToString(entityRow["DEMANDFORMID"]) == "SAL_SaleOrder")
                        {
                            // The selected row points at the internal demand bill and entry IDs,
                            // with the demand entry sequence and source form ID. targetBillTypeId
                            // travels in FieldValues so that PushTransferDirect can push each
                            // target bill type separately.
                            ListSelectedRow inteSaleLink = new ListSelectedRow(
                                Convert.ToString(entityRow["INTDEMANDID"]), 
                                Convert.ToString(entityRow["INTDEMANDENTRYID"]), 
                                entityRow.GetDynamicValue("DEMANDENTRYSEQ", 0), 
                                "SAL_SaleOrder");
                            // EntryEntityKey names the source form's entry: FSaleOrderEntry for
                            // sale orders, and FEntity for the two PPBOM forms below.
                            inteSaleLink.EntryEntityKey = "FSaleOrderEntry";
                            inteSaleLink.BillNo = Convert.ToString(entityRow["DEMANDBILLNO"]);
                            inteSaleLink.FieldValues.Add(
                                "targetBillTypeId", 
                                Convert.ToString(entityRow["BillTypeID"]));
                            innerRowInteSale.Add(inteSaleLink);
                        }
                        else if (Convert.ToString(entityRow["DEMANDFORMID"]) == "PRD_PPBOM")
                        {
                            ListSelectedRow pbomLink = new ListSelectedRow(
                                Convert.ToString(entityRow["INTDEMANDID"]), 
                                Convert.ToString(entityRow["INTDEMANDENTRYID"]), 
                                entityRow.GetDynamicValue("DEMANDENTRYSEQ", 0), 
                                "PRD_PPBOM");
                            pbomLink.EntryEntityKey = "FEntity";
                            pbomLink.BillNo = Convert.ToString(entityRow["DEMANDBILLNO"]);
                            pbomLink.FieldValues.Add(
                                "targetBillTypeId", 
                                Convert.ToString(entityRow["BillTypeID"]));
                            innerRowPbom.Add(pbomLink);
                        }
                        else if (Convert.ToString(entityRow["DEMANDFORMID"]) == "SUB_PPBOM")
                        {
                            ListSelectedRow mutilSubLink = new ListSelectedRow(
                                Convert.ToString(entityRow["INTDEMANDID"]), 
                                Convert.ToString(entityRow["INTDEMANDENTRYID"]), 
                                entityRow.GetDynamicValue("DEMANDENTRYSEQ", 0), 
                                "SUB_PPBOM");
                            mutilSubLink.EntryEntityKey = "FEntity";
                            mutilSubLink.BillNo = Convert.ToString(entityRow["DEMANDBILLNO"]);
                            mutilSubLink.FieldValues.Add(
                                "targetBillTypeId", 
                                Convert.ToString(entityRow["BillTypeID"]));
                            innerRowMutlaPbom.Add(mutilSubLink);
                        }
                    }
                    if (StringUtils.EqualsIgnoreCase(entityRow.GetDynamicValue("FTRANSTYPE", (string)null), "OverOrgTransfer"))
                    {
                        switch (Convert.ToString(entityRow["DEMANDFORMID"]))
                        {
                            case "SAL_SaleOrder":
                                {
                                    ListSelectedRow inteSaleLink = new ListSelectedRow(
                                        Convert.ToString(entityRow["INTDEMANDID"]), 
                                        Convert.ToString(entityRow["INTDEMANDENTRYID"]), 
                                        entityRow.GetDynamicValue("DEMANDENTRYSEQ", 0), 
                                        "SAL_SaleOrder");
                                    inteSaleLink.EntryEntityKey = "FSaleOrderEntry";
                                    inteSaleLink.FieldValues.Add(
                                        "targetBillTypeId", 
                                        Convert.ToString(entityRow["BillTypeID"]));
                                    // Cross-org rows are grouped by out stock org
                                    // (FStockOrgId_Id), with the out variable reused to reach the
                                    // existing list. For example, rows with out orgs 1, 1 and 2
                                    // give {1: [r1, r2], 2: [r3]}, which means two pushes.
                                    if (overRowInteSaleByOrg.TryGetValue(
                                            entityRow.GetDynamicValue("FStockOrgId_Id", 0L), 
                                            out overRowInteSale))
                                    {
                                        overRowInteSale.Add(inteSaleLink);
                                    }
                                    else
                                    {
                                        overRowInteSale = new List<ListSelectedRow>();
                                        overRowInteSale.Add(inteSaleLink);
                                        overRowInteSaleByOrg.Add(
                                            entityRow.GetDynamicValue("FStockOrgId_Id", 0L), 
                                            overRowInteSale);
                                    }
                                }
                                break;
                            case "PRD_PPBOM":
                                {
                                    ListSelectedRow pbomLink = new ListSelectedRow(
                                        Convert.ToString(entityRow["INTDEMANDID"]), 
                                        Convert.ToString(entityRow["INTDEMANDENTRYID"]), 
                                        entityRow.GetDynamicValue("DEMANDENTRYSEQ", 0), 
                                        "PRD_PPBOM");
                                    pbomLink.EntryEntityKey = "FEntity";
                                    pbomLink.BillNo = Convert.ToString(entityRow["DEMANDBILLNO"]);
                                    pbomLink.FieldValues.Add(
                                        "targetBillTypeId", 
                                        Convert.ToString(entityRow["BillTypeID"]));
                                    if (overRowPbomByOrg.TryGetValue(
                                            entityRow.GetDynamicValue("FStockOrgId_Id", 0L), 
                                            out overRowPbom))
                                    {
                                        overRowPbom.Add(pbomLink);
                                    }
                                    else
                                    {
                                        overRowPbom = new List<ListSelectedRow>();
                                        overRowPbom.Add(pbomLink);
                                        overRowPbomByOrg.Add(
                                            entityRow.GetDynamicValue("FStockOrgId_Id", 0L), 
                                            overRowPbom);
                                    }
                                }
                                break;
                            case "SUB_PPBOM":
                                {
                                    ListSelectedRow mutilSubLink = new ListSelectedRow(
                                        Convert.ToString(entityRow["INTDEMANDID"]), 
                                        Convert.ToString(entityRow["INTDEMANDENTRYID"]),
                                        entityRow.GetDynamicValue("DEMANDENTRYSEQ", 0),
                                        "SUB_PPBOM");
                                    mutilSubLink.EntryEntityKey = "FEntity";
                                    mutilSubLink.BillNo = Convert.ToString(entityRow["DEMANDBILLNO"]);
                                    mutilSubLink.FieldValues.Add(
                                        "targetBillTypeId", 
                                        Convert.ToString(entityRow["BillTypeID"]));
                                    if (overRowMutlaPbomByOrg.TryGetValue(
                                            entityRow.GetDynamicValue("FStockOrgId_Id", 0L), 
                                            out overRowMutlaPbom))
                                    {
                                        overRowMutlaPbom.Add(mutilSubLink);
                                    }
                                    else
                                    {
                                        overRowMutlaPbom = new List<ListSelectedRow>();
                                        overRowMutlaPbom.Add(mutilSubLink);
                                        overRowMutlaPbomByOrg.Add(
                                            entityRow.GetDynamicValue("FStockOrgId_Id", 0L), 
                                            overRowMutlaPbom);
                                    }
                                }
                                break;
                        }
                    }

                }
                #region 生成调拨单据
                // Sale-order rows use two different rules. SaleOrder-StkTransferDirect is used for
                // inner rows in a single push. SaleOrder-StkTransferDirectForPlan is used for
                // cross-org rows, with one push per out org.
                List<ConvertRuleElement> interConvert = ConvertServiceHelper.GetConvertRules(
                    base.Context, 
                    "SAL_SaleOrder", 
                    "STK_TransferDirect");
                // If the inner rule is not found, inner sale-order rows are not pushed. The
                // cross-org branch below only checks for its own rule.
                ConvertRuleElement oRule = interConvert.Where(e => e.Id.Equals("SaleOrder-StkTransferDirect")).FirstOrDefault();
                if (oRule != null)
                {
                    if (!ListUtils.IsEmpty(innerRowInteSale))
                    {
                        this.PushTransferDirect(oRule, innerRowInteSale, true);
                    }
                }
                // Each cross-org push passes the out org as stockOrgOutId. PushTransferDirect then
                // adds that org to its matching key so it only reaches grid rows of that org.
                if (!ListUtils.IsEmpty(overRowInteSaleByOrg))
                {
                    ConvertRuleElement oTransPlanRule = interConvert.Where(
                        w => StringUtils.EqualsIgnoreCase(
                            "SaleOrder-StkTransferDirectForPlan", 
                            w.Id)).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(oTransPlanRule))
                    {
                        foreach (var overSaleRow in overRowInteSaleByOrg)
                        {
                            long stockOrgOutId = overSaleRow.Key;
                            this.PushTransferDirect(oTransPlanRule, overSaleRow.Value, false, stockOrgOutId);
                        }
                    }
                }
                #endregion
                // PPBOM rows use PRD_PPBOM2STK_TFDForMTOINV for both inner and cross-org pushes.
                // If that rule is not found, no PPBOM row is pushed.
                List<ConvertRuleElement> pbomConvert = ConvertServiceHelper.GetConvertRules(
                    base.Context, 
                    "PRD_PPBOM", 
                    "STK_TransferDirect");
                ConvertRuleElement oRulePbom = pbomConvert.Where(e => e.Id.Equals("PRD_PPBOM2STK_TFDForMTOINV")).FirstOrDefault();
                if (oRulePbom != null)
                {
                    if (!ListUtils.IsEmpty(innerRowPbom))
                    {
                        this.PushTransferDirect(oRulePbom, innerRowPbom, true);
                    }
                    if (!ListUtils.IsEmpty(overRowPbomByOrg))
                    {
                        foreach (var overPbomRow in overRowPbomByOrg)
                        {
                            long stockOrgOutId = overPbomRow.Key;
                            this.PushTransferDirect(oRulePbom, overPbomRow.Value, false, stockOrgOutId);
                        }
                    }
                }
                List<ConvertRuleElement> subpbomConvert = ConvertServiceHelper.GetConvertRules(
                    base.Context, "SUB_PPBOM", 
                    "STK_TransferDirect");
                // SUB_PPBOM rows likewise share the single rule SUB_PPBOM2STK_TFDForMTOINV for
                // inner and cross-org pushes.
                ConvertRuleElement oRuleMutiSub = subpbomConvert.Where(e => e.Id.Equals("SUB_PPBOM2STK_TFDForMTOINV")).FirstOrDefault();
                if (oRuleMutiSub != null)
                {
                    if (!ListUtils.IsEmpty(innerRowMutlaPbom))
                    {
                        this.PushTransferDirect(oRuleMutiSub, innerRowMutlaPbom, true);
                    }
                    if (!ListUtils.IsEmpty(overRowMutlaPbomByOrg))
                    {
                        foreach (var overRowMutlaPbomRow in overRowMutlaPbomByOrg)
                        {
                            long stockOrgOutId = overRowMutlaPbomRow.Key;
                            this.PushTransferDirect(oRuleMutiSub, overRowMutlaPbomRow.Value, false, stockOrgOutId);
                        }
                    }
                }
                // All pushes of this click have added their messages to optResults by this point,
                // so a single batch dialog shows them together.
                if (!ListUtils.IsEmpty(optResults))
                {
                    this.View.ShowOperateResult(optResults, "BOS_BatchTips");
                }
            }
        }
        /// <summary>
        /// 执行单据转换
        /// </summary>
        /// <param name="convertRule"></param>
        /// <param name="selectRows"></param>
        /// <param name="isInner"></param>
        /// <param name="stockOrgOutId"></param>
        private void PushTransferDirect(ConvertRuleElement convertRule, List<ListSelectedRow> selectRows, bool isInner, long stockOrgOutId = 0)
        {
            // Converts the selected source lines into transfer bills, copies the grid's values
            // onto the converted entries, and saves them. isInner selects the transfer business
            // type and the in-side keeper. A positive stockOrgOutId adds the out org to the
            // matching key.
            ConvertOperationResult convertResult = new ConvertOperationResult();
            FormMetadata transFormMetadata = MetaDataServiceHelper.GetFormMetaData(
                base.Context, 
                "STK_TransferDirect");
            FormMetadata fmdMater = MetaDataServiceHelper.GetFormMetaData(base.Context, "BD_MATERIAL");
            try
            {
                // Rows are grouped by their carried target bill type, because a push takes a
                // single TargetBillTypeId. For example, rows with types A, A and B become two
                // pushes.
                var pushArgsDict = selectRows.GroupBy(g => g.FieldValues["targetBillTypeId"])
                    .ToDictionary(x => x.Key, y => y);
                foreach (var entry in pushArgsDict)
                {
                    PushArgs pushArgs = new PushArgs(convertRule, entry.Value.ToArray());
                    pushArgs.TargetBillTypeId = entry.Key;
                    OperateOption option = OperateOption.Create();
                    // The push runs with permission validation switched on in its option.
                    option.SetVariableValue("ValidatePermission", true);
                    ConvertOperationResult pushResult = ConvertServiceHelper.Push(
                        base.Context, 
                        pushArgs, 
                        option);
                    // Results and target entities of every group are combined into one
                    // ConvertOperationResult. The target entities are concatenated, so the groups'
                    // bills are saved together below.
                    convertResult.MergeResult(pushResult);
                    if (ListUtils.IsEmpty(convertResult.TargetDataEntities))
                    {
                        convertResult.TargetDataEntities = pushResult.TargetDataEntities;
                    }
                    else
                    {
                        List<ExtendedDataEntity> tempResults = convertResult.TargetDataEntities.ToList();
                        tempResults.AddRange(pushResult.TargetDataEntities);
                        convertResult.TargetDataEntities = tempResults.AsEnumerable();
                    }
                }
            }
            catch (KDException ex)
            {
                this.optResults.Add(
                    new OperateResult
                    {
                        SuccessStatus = false,
                        Message = ex.Message
                    });
                return;
            }
            // The push messages and validation errors are copied only when the combined result
            // reports success.
            if (convertResult.IsSuccess)
            {
                foreach (OperateResult oRet in convertResult.OperateResult)
                {
                    this.optResults.Add(oRet);
                }
                if (!ListUtils.IsEmpty(convertResult.ValidationErrors))
                {
                    foreach (ValidationErrorInfo error in convertResult.ValidationErrors)
                    {
                        this.optResults.Add(
                            new OperateResult
                            {
                                PKValue = error.BillPKID,
                                SuccessStatus = false,
                                Message = error.Message,
                                Name = error.Title
                            });
                    }
                }
            }
            // With nothing converted, there is nothing to adjust or save.
            if (ListUtils.IsEmpty(convertResult.TargetDataEntities))
            {
                return;
            }
            DynamicObject[] convertData =  convertResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();
            #region 复制目标单据体行
            Entity entityVal = this.View.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityData = this.View.Model.GetEntityDataObject(entityVal);
            // Grid rows are indexed by "billType|transferType|demandId|demandEntryId". This
            // matches the key built from each converted entry's first link row further down.
            Dictionary<string, IGrouping<string, DynamicObject>> dictDataByInto = 
                entityData.GroupBy(g => string.Format("{0}|{1}|{2}|{3}", 
                g.GetDynamicValue("BillTypeID", (string)null), 
                g.GetDynamicValue("FTRANSTYPE", (string)null), 
                g.GetDynamicValue("INTDEMANDID", (string)null), 
                g.GetDynamicValue("INTDEMANDENTRYID", (string)null))).
                ToDictionary(d => d.Key, d => d);
            // For a cross-org push, the out stock org becomes the second part of the key. This
            // keeps grid rows of other out orgs, which are pushed in separate calls, from
            // matching.
            if (stockOrgOutId > 0)
            {
                dictDataByInto = entityData.GroupBy(g => string.Format("{0}|{1}|{2}|{3}|{4}",
                    g.GetDynamicValue("BillTypeID", (string)null), 
                    g.GetDynamicValue("FStockOrgId_Id", (string)null),
                    g.GetDynamicValue("FTRANSTYPE", (string)null),
                    g.GetDynamicValue("INTDEMANDID", (string)null),
                    g.GetDynamicValue("INTDEMANDENTRYID", (string)null))).
                    ToDictionary(d => d.Key, d => d);
            }
            foreach (DynamicObject targetData in convertData)
            {
                // Writes the same InnerOrgTransfer or OverOrgTransfer text the grid uses, because
                // the key below reads it back from TransferBizType.
                if (isInner)
                {
                    targetData.SetDynamicObjectItemValue("TransferBizType","InnerOrgTransfer");
                }
                else
                {
                    targetData.SetDynamicObjectItemValue("TransferBizType", "OverOrgTransfer");
                }
                DynamicObjectCollection linkDyns = targetData.GetDynamicValue<DynamicObjectCollection>(
                    "TransferDirectEntry", 
                    null);
                // The source form is taken from the first converted entry. It decides
                // IsInvTransPlan, the owner handling and SalBaseQty for the whole bill.
                string srcBillTypeID = linkDyns.Select(s => s.GetDynamicValue("SrcBillTypeId", (string)null)).FirstOrDefault();
                // Only cross-org bills converted from sale orders are flagged IsInvTransPlan.
                if (StringUtils.EqualsIgnoreCase("SAL_SaleOrder", srcBillTypeID) && !isInner)
                {
                    targetData.SetDynamicObjectItemValue("IsInvTransPlan", true);
                }
                // The entries are walked from the end. Clones appended for extra grid rows land
                // past index i, so they are never revisited or matched again.
                for (int i = linkDyns.Count - 1; i >= 0; i--)
                {
                    DynamicObjectCollection linkDy = linkDyns[i].GetDynamicValue<DynamicObjectCollection>(
                        "FBillEntry_Link", 
                        null);
                    // Entries without link rows cannot be matched to a grid row and stay as the
                    // conversion produced them.
                    if (ListUtils.IsEmpty(linkDy))
                    {
                        continue;
                    }
                    DynamicObject interLinkRow = linkDy.First();
                    // SBillId and SId of the link row are the source bill and entry IDs, which
                    // correspond to the grid's INTDEMANDID and INTDEMANDENTRYID. Example key:
                    // "typeA|InnerOrgTransfer|1001|2002".
                    string key = string.Format("{0}|{1}|{2}|{3}", 
                        targetData.GetDynamicValue("BillTypeId_Id", (string)null), 
                        targetData.GetDynamicValue("TransferBizType", (string)null), 
                        interLinkRow.GetDynamicValue("SBillId", (string)null), 
                        interLinkRow.GetDynamicValue("SId", (string)null));
                    if (stockOrgOutId > 0)
                    {
                        // The cross-org form of the key, for example
                        // "typeA|5|OverOrgTransfer|1001|2002" for out org 5, lines up with the
                        // five-part grid key.
                        key = string.Format("{0}|{1}|{2}|{3}|{4}", 
                            targetData.GetDynamicValue("BillTypeId_Id", (string)null), 
                            stockOrgOutId,
                            targetData.GetDynamicValue("TransferBizType", (string)null),
                            interLinkRow.GetDynamicValue("SBillId", (string)null),
                            interLinkRow.GetDynamicValue("SId", (string)null));
                    }
                    IGrouping<string, DynamicObject> dataGa;
                    // All grid rows sharing the key are applied to this entry. When there is no
                    // match, the converted entry is kept unchanged.
                    if (dictDataByInto.TryGetValue(key, out dataGa))
                    {
                        // isFirst is false while the first grid row of the group is processed.
                        // That first row fills the header and reuses the converted entry. Every
                        // later row works on a clone that is appended as a new entry.
                        bool isFirst = false;
                        foreach (DynamicObject dyData in dataGa)
                        {
                            if (!isFirst)
                            {
                                // 根据跨组织类型反填表头的库存组织
                                targetData.SetDynamicObjectItemValue("OwnerTypeOutIdHead", "BD_OwnerOrg");
                                targetData.SetDynamicObjectItemValue("OwnerTypeIdHead", "BD_OwnerOrg");
                                targetData.SetDynamicObjectItemValue("StockOutOrgId_Id", dyData.GetDynamicValue("FStockOrgId_Id", 0L));
                                targetData.SetDynamicObjectItemValue("StockOrgId_Id", dyData.GetDynamicValue("FStockOrgInId_Id", 0L));                              
                                // For sale-order sources, the header owner becomes the in stock
                                // org. PPBOM and SUB_PPBOM sources keep the owner the conversion
                                // set.
                                if (!(StringUtils.EqualsIgnoreCase("PRD_PPBOM", srcBillTypeID)
                                    || StringUtils.EqualsIgnoreCase("SUB_PPBOM", srcBillTypeID)))
                                {

                                    targetData.SetDynamicObjectItemValue("OwnerIdHead_Id", dyData.GetDynamicValue("FStockOrgInId_Id", 0L));
                                }

                            }
                            // The clone is taken from linkDyns[i] after the first grid row has
                            // already overwritten it. Values that a later row does not set are
                            // therefore inherited from the first row.
                            DynamicObject dyTarget = isFirst ? (OrmUtils.Clone(linkDyns[i], false, true) as DynamicObject) : linkDyns[i];
                            #region 复制明细基本数据
                            //按调出组织获取对应物料
                            long destId = PlanOrderServiceHelper.GetMtrl(
                                this.Context,
                                dyData.GetDynamicValue("FStockOrgId_Id", 0L),
                                dyData.GetDynamicValue("FMATERIALID_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue("MATERIALID_Id",destId);
                            // Loads the out-side material so its stock settings can decide whether
                            // production and expiry dates are copied.
                            DynamicObject fmDy = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(this.View.Context,
                                destId,
                                fmdMater.BusinessInfo.GetDynamicObjectType());
                            if (null!=fmDy)
                            {
                                DynamicObject materialStock = fmDy.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).First();
                                if(null!= materialStock)
                                {
                                    // When IsKFPeriod is set on the material's first stock record,
                                    // the first two inventory data parts become ProduceDate and
                                    // ExpiryDate. Blank parts are skipped.
                                    if (Convert.ToBoolean(materialStock["IsKFPeriod"]))
                                    {
                                        List <string> kfTagDate = new List<string>();
                                        string kfAddDate = string.Empty;
                                        if (this.invDateInfo.TryGetValue(Convert.ToString(dyData["INVENTORYID"]), out kfAddDate))
                                        {
                                            kfTagDate = kfAddDate.Split('+').Select(s => Convert.ToString(s)).ToList();
                                        }
                                        if (!ListUtils.IsEmpty(kfTagDate))
                                        {
                                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(kfTagDate[0]))
                                            {
                                                dyTarget.SetDynamicObjectItemValue(
                                                    "ProduceDate",
                                                    Convert.ToDateTime(kfTagDate[0]));
                                            }
                                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(kfTagDate[1]))
                                            {
                                                dyTarget.SetDynamicObjectItemValue(
                                                    "ExpiryDate",
                                                    Convert.ToDateTime(kfTagDate[1]));
                                            }
                                        }
                                    }
                                } 
                            }
                            long dest = PlanOrderServiceHelper.GetMtrl(
                                this.Context,
                                dyData.GetDynamicValue("FStockOrgInId_Id", 0L),
                                dyData.GetDynamicValue("FMATERIALID_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue("DestMaterialId_Id",dest);
                            dyTarget.SetDynamicObjectItemValue(
                                "BaseUnitID_Id", 
                                dyData.GetDynamicValue("FBaseUnitID_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue(
                                "UNITID_Id", 
                                dyData.GetDynamicValue("FUnitID_Id", 0L));
                            // The grid's base quantity replaces the converted quantity on the
                            // entry and on its first link row, including BaseQtyOld.
                            decimal baseQty = dyData.GetDynamicValue("FBaseQty", new decimal(0));
                            DynamicObject dyLink = dyTarget.GetDynamicValue<DynamicObjectCollection>(
                                "FBillEntry_Link", 
                                null).FirstOrDefault();
                            if (!ObjectUtils.IsNullOrEmpty(dyLink))
                            {
                                dyLink.SetDynamicObjectItemValue("BaseQty", baseQty);
                                dyLink.SetDynamicObjectItemValue("BaseQtyOld", baseQty);
                            }
                            dyTarget.SetDynamicObjectItemValue("BASEQTY", baseQty);
                            dyTarget.SetDynamicObjectItemValue(
                                "Qty", 
                                dyData.GetDynamicValue("FQty", new decimal(0)));
                            // SalBaseQty is filled only when the source form is a sale order.
                            if (StringUtils.EqualsIgnoreCase("SAL_SaleOrder", srcBillTypeID))
                            {
                                dyTarget.SetDynamicObjectItemValue("SalBaseQty", baseQty);
                            }
                            dyTarget.SetDynamicObjectItemValue(
                                "SrcStockId_Id", 
                                dyData.GetDynamicValue("FStockId_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue(
                                "SrcStockLocId_Id", 
                                dyData.GetDynamicValue("FStockLocId_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue(
                                "DestStockId_Id", 
                                dyData.GetDynamicValue("FStockInId_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue(
                                "DestStockLocId_Id", 
                                dyData.GetDynamicValue("FStockLocInId_Id", 0L));
                            // The grid's lot text is used for both the out lot and the in lot.
                            dyTarget.SetDynamicObjectItemValue(
                                "Lot_Text", 
                                dyData.GetDynamicValue("Lot_Text", (string)null));
                            dyTarget.SetDynamicObjectItemValue(
                                "DestLot_Text", 
                                dyData.GetDynamicValue("Lot_Text", (string)null));
                            dyTarget.SetDynamicObjectItemValue(
                                "OwnerTypeOutId", 
                                "BD_OwnerOrg");
                            dyTarget.SetDynamicObjectItemValue(
                                "OwnerTypeId", 
                                "BD_OwnerOrg");
                            #region 设置货主和计划跟踪号
                            List<string> InvTagDate = new List<string>();
                            string addDate = string.Empty;
                            // From the inventory data "p+e+100+M1", a non-blank third part sets
                            // the entry's out owner and the header's out owner to 100, and the
                            // fourth part sets MtoNo to "M1".
                            if (this.invDateInfo.TryGetValue(Convert.ToString(dyData["INVENTORYID"]), out addDate))
                            {
                                InvTagDate = addDate.Split('+').Select(s => Convert.ToString(s)).ToList();
                                if (!ListUtils.IsEmpty(InvTagDate))
                                {
                                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(InvTagDate[2]))
                                    {
                                        dyTarget.SetDynamicObjectItemValue(
                                            "FOwnerOutId_Id",
                                            Convert.ToInt64(InvTagDate[2]));
                                        //追加赋值表头中的调出货主
                                        targetData.SetDynamicObjectItemValue(
                                            "OwnerOutIdHead_Id",
                                            Convert.ToInt64(InvTagDate[2])
                                            );
                                    }
                                    dyTarget.SetDynamicObjectItemValue(
                                        "MtoNo",
                                        Convert.ToString(InvTagDate[3]));

                                }
                            }
                            // As on the header, the in stock org becomes the entry owner only for
                            // non-PPBOM sources.
                            if (!(StringUtils.EqualsIgnoreCase("PRD_PPBOM", srcBillTypeID) 
                                || StringUtils.EqualsIgnoreCase("SUB_PPBOM", srcBillTypeID)))
                            {

                                dyTarget.SetDynamicObjectItemValue(
                                    "OwnerId_Id",
                                    dyData.GetDynamicValue("FStockOrgInId_Id", 0L));
                            }
                            #endregion
                            // Both keepers start as the out stock org. For a cross-org push, the
                            // in keeper is then switched to the in stock org.
                            dyTarget.SetDynamicObjectItemValue(
                                "KeeperTypeOutId", 
                                "BD_KeeperOrg");
                            dyTarget.SetDynamicObjectItemValue(
                                "KeeperOutId_Id", 
                                dyData.GetDynamicValue("FStockOrgId_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue(
                                "KeeperTypeId", 
                                "BD_KeeperOrg");
                            dyTarget.SetDynamicObjectItemValue(
                                "KeeperId_Id", 
                                dyData.GetDynamicValue("FStockOrgId_Id", 0L));
                            // 跨组织时，保管者设置为是调入组织
                            if (!isInner)
                            {
                                dyTarget.SetDynamicObjectItemValue(
                                    "KeeperId_Id", 
                                    dyData.GetDynamicValue("FStockOrgInId_Id", 0L));
                            }
                            dyTarget.SetDynamicObjectItemValue(
                                "SrcStockStatusId_Id", 
                                dyData.GetDynamicValue("SrcStockStatusId_Id", 0L));
                            dyTarget.SetDynamicObjectItemValue(
                                "DestStockStatusId_Id", 
                                dyData.GetDynamicValue("DestStockStatusId_Id", 0L));
                            // The auxiliary property is copied both as an ID and as an object, and
                            // only when the grid row has a positive ID.
                            long auxpropId = dyData.GetDynamicValue("FAuxPropId_Id", 0L);
                            if (auxpropId > 0)
                            {
                                dyTarget.SetDynamicObjectItemValue(
                                    "AuxPropId_Id", 
                                    dyData.GetDynamicValue("FAuxPropId_Id", 0L));
                                DynamicObject dyProp = dyData.GetDynamicObjectItemValue<DynamicObject>("FAuxPropId", null);
                                dyTarget.SetDynamicObjectItemValue("AuxPropId", dyProp);
                            }
                            #endregion
                            // Only clones are appended. The first grid row's changes already sit
                            // in the existing entry.
                            if (isFirst)
                            {
                                linkDyns.Add(dyTarget);
                            }
                            isFirst = true;
                        }
                    }
                }
            }
            #endregion
            #region 保存创建的调拨申请单
            // The save ignores warnings and interaction prompts except the one flag added below,
            // so only that service's interaction can stop the save for user input.
            OperateOption saveOption = OperateOption.Create();
            OperateOptionUtils.SetIgnoreWarning(saveOption, true);
            saveOption.SetIgnoreInteractionFlag(true);
            saveOption.AddInteractionFlag(
                "IxbeNo.SCM.App.Core.AppBusinessService."
                + "UpdateStockService,IxbeNo.SCM.App.Core");
            // Loads the referenced objects behind the *_Id values set above into the bills before
            // they are saved.
            DBServiceHelper.LoadReferenceObject(
                base.Context, 
                convertData, 
                transFormMetadata.BusinessInfo.GetDynamicObjectType(), 
                true);
            // All bills converted in this call are saved in one operation.
            IOperationResult result = BusinessDataServiceHelper.Save(
                    base.Context, 
                    transFormMetadata.BusinessInfo, 
                    convertData, 
                    saveOption, 
                    "");
            if (result.IsSuccess)
            {
                foreach (OperateResult intResult in result.OperateResult)
                {
                    this.optResults.Add(intResult);
                }
            }
            else if (result.InteractionContext != null)
            {
                // When the save stopped for the allowed interaction, the user is asked. The
                // callback runs only after the user answers, and nothing is saved again if the
                // answer is not OK.
                OperateOption option = OperateOption.Create();
                InteractionUtil.DoInteraction(
                    this.View,
                    result,
                    option,
                    delegate(FormResult O, IInteractionResult Result, OperateOption Option)
                    {
                        if (O is InteractionFormResult && (O as InteractionFormResult).IsOK)
                        {
                            // After the user confirms, confirmation info is suppressed and the
                            // same bills are saved again with the same options.
                            OperateOptionUtils.SetNotShowConfirmInfo(saveOption, true);
                            result = BusinessDataServiceHelper.Save(
                                    base.Context,
                                    transFormMetadata.BusinessInfo,
                                    convertData,
                                    saveOption,
                                    "");
                            if (result.IsSuccess)
                            {
                                foreach (OperateResult intResult in result.OperateResult)
                                {
                                    this.optResults.Add(intResult);
                                }
                            }
                            else
                            {
                                // If the second save fails, the bills are kept as drafts. Only the
                                // first draft message is reported, followed by every validation
                                // error from the failed save.
                                IOperationResult resultDraft = BusinessDataServiceHelper.Draft(
                                    base.Context,
                                    transFormMetadata.BusinessInfo,
                                    convertData,
                                    saveOption,
                                    "");
                                if (!ObjectUtils.IsNullOrEmpty(resultDraft) && 
                                    !ListUtils.IsEmpty(resultDraft.OperateResult))
                                {
                                    this.optResults.Add(resultDraft.OperateResult.First());
                                }
                                if (!ListUtils.IsEmpty(result.ValidationErrors))
                                {
                                    foreach (ValidationErrorInfo error in result.ValidationErrors)
                                    {
                                        this.optResults.Add(
                                            new OperateResult
                                            {
                                                PKValue = error.BillPKID,
                                                SuccessStatus = false,
                                                Message = error.Message,
                                                Name = error.Title
                                            });
                                    }
                                }
                            }
                        }
                    });
            } 
            else
            {
                // 非交互问题转为暂存
                foreach (OperateResult intResult in result.OperateResult)
                {
                    this.optResults.Add(intResult);
                }
                // A failure without an interaction records the save messages, keeps the bills as
                // drafts, and reports the first draft message and all validation errors.
                IOperationResult resultDraft = BusinessDataServiceHelper.Draft(
                    base.Context,
                    transFormMetadata.BusinessInfo,
                    convertData,
                    saveOption,
                    "");
                if (!ObjectUtils.IsNullOrEmpty(resultDraft) && 
                    !ListUtils.IsEmpty(resultDraft.OperateResult))
                {
                    this.optResults.Add(resultDraft.OperateResult.First());
                }
                if (!ListUtils.IsEmpty(result.ValidationErrors))
                {
                    foreach (ValidationErrorInfo error in result.ValidationErrors)
                    {
                        this.optResults.Add(
                            new OperateResult
                            {
                                PKValue = error.BillPKID,
                                SuccessStatus = false,
                                Message = error.Message,
                                Name = error.Title
                            });
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
