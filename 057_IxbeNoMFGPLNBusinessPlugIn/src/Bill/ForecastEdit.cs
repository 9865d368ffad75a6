/*
 * Drives the editing form of a planning forecast bill. It defaults BOMs from material, supply org
 * and aux property, keeps material and customer material codes in step, maintains suite parent and
 * child entry rows, and runs the entry tools: split, averaging, reservation checks and the plan
 * calculation wizard. OnInitialize loads parameters and any import cache into fields that the
 * later handlers read. BeforeUpdateValue and DataChanged pass control between the material,
 * customer code, aux property and BOM fields, and the flags isFromMapId, isFromMaterial and
 * param_MaterialFromBom stop each write from echoing back. A child row is linked to its parent
 * when its ParentRowId equals the parent's RowId, so every operation that adds, removes or copies
 * rows renumbers Seq or issues new RowIds to keep those links consistent.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.SCM.Args;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
    /// <summary>
    /// 预测单编辑单据动态插件
    /// </summary>
    [Description("预测单单据插件")]
    public class ForecastEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Aux property id of the row, captured in BeforeFlexSelect before the aux property dialog
        /// opens. AuxpropDataChanged(int) compares the row's current value against it to skip an
        /// unneeded BOM lookup, then stores the new value for the next comparison.
        /// </summary>
        private long lastAuxpropId;//上次分录辅助属性的ID
        /// <summary>
        /// Set in AfterBindData from the forecast organization's sales parameter. When it is false,
        /// BeforeUpdateValue queries the parameter again, so it can become true during editing;
        /// nothing after AfterBindData sets it back to false.
        /// </summary>
        private bool isUseCustMatMapping = false;     // 启用客户物料 
        /// <summary>
        /// Raised by SetMaterialIdAndAuxpropIdByCustMatId just before it writes the material. The
        /// FMaterialID case of DataChanged then skips deriving a customer code from that material
        /// and clears the flag, so a code picked by the user is not replaced by a reverse lookup.
        /// </summary>
        private bool isFromMapId = false;             // 由客户物料反写物料
        /// <summary>
        /// Raised by SetRelativeCodeByMaterialId before it writes FMapId. While it is set,
        /// BeforeUpdateValue and DataChanged do not derive the material from the code. DataChanged
        /// clears it at the end of its FMapId case, so it covers a single code change.
        /// </summary>
        private bool isFromMaterial = false;          // 由物料反写客户物料

        #region 由BOM反写物料

        //由BOM反写物料时，不再重新取默认BOM
        private bool param_MaterialFromBom = false;

        #endregion

        #region 参数 自动加载默认BOM

        /// <summary>
        /// Starts as true. OnInitialize turns it off when the forecast parameter reads "0", and
        /// both GetDefaultBomKeyByAutoLoadBomPama overloads then return 0, so callers clear FBomID
        /// instead of filling in a default.
        /// </summary>
        private bool isAutoLoadDefaultBomId = true;

        #endregion

        /// <summary>
        /// OnInitialize replaces this with the server date without its time part. Avera passes it
        /// to the averaging validation service as the reference date.
        /// </summary>
        private DateTime currentDate = DateTime.Now;
        /// <summary>
        /// Shared between BeforeDeleteRow and AfterDeleteRow. It holds the deleted row's own RowId
        /// when that row was a suite parent, and the row's ParentRowId otherwise.
        /// </summary>
        private string parentRowId = string.Empty;
        /// <summary>
        /// Product type of the row being deleted, captured by BeforeDeleteRow. AfterDeleteRow
        /// removes linked child rows only when this is "1".
        /// </summary>
        private string productType = "0";
        /// <summary>
        /// Mirrors the sales UseSuiteProduct parameter as read in AfterBindData. When false,
        /// SetProductTypeEnable returns at once, row deletion does no suite cleanup, and
        /// GetMaterialFilter admits only non-suite materials.
        /// </summary>
        private bool isSuiteEnable = true;
        /// <summary>
        /// Entry row that had focus when Save started. AfterSave restores focus to it and resets
        /// the field to -1, which means there is no row to restore.
        /// </summary>
        private int focusRow = -1;
        /// <summary>
        /// Key of the last entry toolbar button clicked. AfterCreateNewEntryRow reads it so that
        /// rows made by the copy-row button keep their copied supply org. The value is never
        /// cleared, so it stays until another entry button is clicked.
        /// </summary>
        private string barItemKey = string.Empty;
        /// <summary>
        /// Import cache loaded in OnInitialize. The inner map goes from a customer number to the
        /// customer material id to use for that customer; the outer key is what DctMapIds points
        /// back to.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> DctCustMapIds = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Reverse index built in OnInitialize. Each customer material id found among the inner
        /// values of DctCustMapIds maps to the first outer key that contained it; later duplicates
        /// are ignored.
        /// </summary>
        private Dictionary<string, string> DctMapIds = new Dictionary<string, string>();
        /// <summary>
        /// Customer material rows fetched for the cached ids, keyed by FID with the first row kept
        /// for each FID. Import mode reads this when material base data is not org-controlled.
        /// </summary>
        private Dictionary<string, DynamicObject> CustomMaterialInfoGroups = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// The same rows keyed by "FID|FUSEORGID". For FID "A" and use org 100 the key is "A|100".
        /// Import mode reads this when material base data is org-controlled.
        /// </summary>
        private Dictionary<string, DynamicObject> CustomMaterialInfoGroups2 = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// Maps a base data form id to true when its control type is 2 or 3 (see
        /// GetSalBaseDataCtrolType). Only the ids returned by the service are present, so a direct
        /// indexer read such as ["BD_MATERIAL"] needs that key to exist.
        /// </summary>
        private Dictionary<string, bool> BDCtrlTypes = new Dictionary<string, bool>();
        /// <summary>
        /// Column and entity names inside the form's parameter data. SetDefaultBillTypeByParam uses
        /// them to find the bill type row flagged as the default.
        /// </summary>
        private readonly string option_field_isDefault = "ISDEFAULT";
        private readonly string option_field_billTypeId = "BILLTYPEID";
        private readonly string option_entity_billType = "BillTypeEntity";

        /// <summary>
        /// 初始化插件时触发（只会被触发一次）
        /// </summary>
        /// <param name="e">初始化事件参数</param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Registers SetFieldLock to run whenever the data of an FEntity row changes, with
            // FMaterialID as the source field. This way the lock states of the MTO number and the
            // reservation type follow each row's material.
            this.View.RuleContainer.AddPluginRule<PlnForecastBillView>("FEntity", RaiseEventType.RowDataModified, SetFieldLock, new string[] { "FMaterialID" });

            this.currentDate = MFGServiceHelper.GetSysDate(this.View.Context).Date;

            //SAL相关的BaseData的管理控制方式,true单一使用，false共用
            this.BDCtrlTypes = GetSalBaseDataCtrolType(base.Context);

            // The fallback value is "1", so only an explicit "0" in the forecast bill settings
            // turns off automatic loading of the default BOM.
            string defaultApprovedBom = MFGServiceHelper.GetMfgCommonParamByMeta<string>(View.Context, "PLN_FORECAST", "ForecasBillSet", "IsAutoLoadDefaultBom", "1");

            if (defaultApprovedBom.Equals("0"))
            {
                isAutoLoadDefaultBomId = false;
            }

            #region 导入时处理

            // The import cache is scoped by database and user. key3 names the entry that holds the
            // nested customer material map used when rows are imported.
            string key2 = string.Format("{0}_{1}_{2}", base.Context.DBId, "MFG_PLN_FOImprot", base.Context.UserId);
            string key3 = "MFG_PLN_FOImprot_DICCUSTMAPID";
            var dictCache = CacheUtil.GetCache(base.Context.GetAreaCacheKey(), key2, key3);
            // Runs only when the cache holds data. It copies the nested map, builds the reverse
            // index, and fetches every referenced customer material in one call, so imported rows
            // can resolve material and aux property from memory.
            if (!ObjectUtils.IsNullOrEmpty(dictCache))
            {
                DctCustMapIds = dictCache as Dictionary<string, Dictionary<string, string>>;
                List<string> idlist = new List<string>();
                foreach (KeyValuePair<string, Dictionary<string, string>> info in DctCustMapIds)
                {
                    foreach (string mapID in info.Value.Values)
                    {
                        // A map id listed under several outer keys keeps only the first one and is
                        // added to the query list only once.
                        if (!DctMapIds.Keys.Contains(mapID))
                        {
                            DctMapIds.Add(mapID, info.Key);
                            idlist.Add(mapID);
                        }
                    }
                }

                if (!ListUtils.IsEmpty(idlist))
                {
                    DynamicObjectCollection dycCustomerMaterial = PlanForecastServiceHelper.GetCustomMaterialInfo(base.Context, idlist);
                    // Grouping before ToDictionary lets duplicate FIDs through without a
                    // duplicate-key exception, and the first row of each group wins.
                    CustomMaterialInfoGroups = dycCustomerMaterial.GroupBy(g => DataEntityExtend.GetDynamicValue<string>(g, "FID")).ToDictionary(d => d.Key, v => v.First());

                    CustomMaterialInfoGroups2 = dycCustomerMaterial.GroupBy(g => string.Format("{0}|{1}", DataEntityExtend.GetDynamicValue<string>(g, "FID"), DataEntityExtend.GetDynamicValue<long>(g, "FUSEORGID"))).ToDictionary(d => d.Key, v => v.First());
                }
            }
            // The cache entry is cleared whether or not it was found, so a later opening of the
            // form by the same user does not pick up the same import data again.
            CacheUtil.ClearCache(base.Context.GetAreaCacheKey(), key2, key3);

            #endregion
        }

        /// <summary>
        /// F7字段选择后触发
        /// </summary>
        /// <param name="e">F7字段选择后事件参数</param>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            #region ATO090166030-样板型号产品的模特BOM字段支持多选
            // For a multi-select BOM lookup, only the first selected BOM is written to the current
            // row. The field's update service is then run for that row, and the event is cancelled
            // so the framework does not apply the whole selection.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FBomID"))
            {
                if (e.SelectRows.Count > 1)
                {
                    var selectRow = e.SelectRows[0];

                    // 只让选中一个数据到附属属性  
                    int iRow = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    var forecastEntryObject = this.View.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FEntity"), iRow);

                    MFGBillUtil.SetValue(this.View, "FBomID", forecastEntryObject, selectRow.PrimaryKeyValue);
                    this.View.InvokeFieldUpdateService("FBomID", iRow);

                    // 当选中多行时，只让选中一个数据到附属属性
                    e.Cancel = true;
                    return;
                }
            }
            #endregion

            base.AfterF7Select(e);
        }

        /// <summary>
        /// 在加载单据数据之后触发（用于数据已绑定到了界面之后的一些处理）
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The suite parameter is read for the login organization. Both null and the string
            // "false" count as disabled and hide the suite columns. Any other value shows the
            // columns and recomputes the lock states of parent rows.
            object objValue = SystemParameterServiceHelper.GetParamter(base.Context, base.Context.CurrentOrganizationInfo.ID, 0L, "SAL_SystemParameter", "UseSuiteProduct", 0L);
            if (objValue == null)
            {
                // 未启用
                this.isSuiteEnable = false;
                // P00-ATO090255475 套件产品类型、套件父项可控，都不控 
                this.View.GetControl("FProductType").Visible = false;
                this.View.GetControl("FParentMtrlId").Visible = false;
            }
            else if (StringUtils.EqualsIgnoreCase(objValue.ToString(), "false"))
            {
                // 未启用
                this.isSuiteEnable = false;
                // P00-ATO090255475 套件产品类型、套件父项可控，都不控 
                this.View.GetControl("FProductType").Visible = false;
                this.View.GetControl("FParentMtrlId").Visible = false;
            }
            else
            {
                this.isSuiteEnable = true;
                // P00-ATO090255475 套件产品类型、套件父项可控，都不控 
                this.View.GetControl("FProductType").Visible = true;
                this.View.GetControl("FParentMtrlId").Visible = true;
                SetProductTypeEnable(this.isSuiteEnable);
            }

            // P00-ATO090238878  表头 交货组织 建议可控

            bool isCanWriteOrg = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>(base.Context, 0L, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));
            // The supply org stays editable only when the planning parameter for multi-org
            // write-off is non-zero; a zero value locks it for the whole bill.
            if (!isCanWriteOrg)
            {
                this.View.GetControl("FSupplyOrgId").Enabled = false;
            }

            // 获取是否启用客户型号映射
            long foreOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId");
            // Unlike the suite switch, customer material mapping is read for the bill's forecast
            // organization. When it is off, both customer code columns are hidden and the FMapId
            // logic in DataChanged is never reached from material or customer changes.
            objValue = SystemParameterServiceHelper.GetParamter(base.Context, foreOrgId, 0L, "SAL_SystemParameter", "UseCustMatMapping", 0L);
            this.isUseCustMatMapping = objValue != null && Convert.ToBoolean(objValue);

            if (!this.isUseCustMatMapping)
            {
                this.View.GetControl("FMapId").Visible = false;
                this.View.GetControl("FMapName").Visible = false;
            }
        }

        /// <summary>
        /// Recomputes the edit locks of suite parent rows. If no child row links to any parent,
        /// every parent has its product type and material unlocked. If links exist, only the
        /// parents that are referenced get locked, and the other parents keep their current state.
        /// Example: rows P1, C1 (linked to P1) and P2 lock P1 and leave P2 unchanged.
        /// </summary>
        private void SetProductTypeEnable(bool isSuiteEnable)
        {
            if (!isSuiteEnable)
            {
                return;
            }
            //明细
            var entryKey = View.BusinessInfo.GetEntity("FEntity");
            //明细数据
            var entryData = this.View.Model.GetEntityDataObject(entryKey);
            if (ListUtils.IsEmpty(entryData))
            {
                return;
            }
            // A row counts as a registered child only when its ProductType is "2" and its
            // ParentRowId is not blank; unlinked children do not lock any parent.
            var registedSuiteEntry = entryData.Where(x => DataEntityExtend.GetDynamicValue<string>(x, "ProductType") == "2" && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(x, "ParentRowId"))).ToList();
            List<string> registedParentSuiteRowIds = new List<string>();
            if (!ListUtils.IsEmpty(registedSuiteEntry))
            {
                registedParentSuiteRowIds = registedSuiteEntry.Select(s => DataEntityExtend.GetDynamicValue<string>(s, "ParentRowId")).ToList();
            }

            bool entryStauts = false;

            if (ListUtils.IsEmpty(registedParentSuiteRowIds))//未登记套件需求父项时，套件父项行可编辑
            {
                foreach (DynamicObject eData in entryData)
                {
                    //产品类型
                    string productType = DataEntityExtend.GetDynamicValue<string>(eData, "ProductType");
                    if (productType.Equals("1"))
                    {
                        MFGBillUtil.SetEnabled(this.View, "FProductType", eData, true);
                        MFGBillUtil.SetEnabled(this.View, "FMaterialID", eData, true);
                        entryStauts = true;
                    }
                }
            }
            else
            {
                // Duplicates come from parents with several children; removing them keeps each
                // Contains check short.
                registedParentSuiteRowIds = registedParentSuiteRowIds.Distinct().ToList();
                //完善已登记套件父项信息
                foreach (DynamicObject eData in entryData)
                {
                    //产品类型
                    string productType = DataEntityExtend.GetDynamicValue<string>(eData, "ProductType");
                    //行编码
                    string rowId = DataEntityExtend.GetDynamicValue<string>(eData, "RowId");
                    if (productType.Equals("1") && registedParentSuiteRowIds.Contains(rowId))
                    {
                        MFGBillUtil.SetEnabled(this.View, "FProductType", eData, false);
                        MFGBillUtil.SetEnabled(this.View, "FMaterialID", eData, false);
                        entryStauts = true;
                    }
                }
            }
            //如果有设置刷新
            if (entryStauts)
            {
                // Each column is refreshed once, and only when at least one row's lock state was
                // set in the loops above.
                this.View.UpdateView("FProductType");
                this.View.UpdateView("FMaterialID");
            }

        }

        /// <summary>
        /// For a suite child row, walks upward to the nearest parent row. If that parent has a
        /// material, the child gets the parent's RowId and material id, and the parent's type,
        /// material and the header supply org are locked. With checkParentIsNull true, a child that
        /// already has a ParentRowId is left alone; DataChanged passes false to force relinking.
        /// The walk stops at the first parent it finds, so a parent without material blocks linking
        /// to any parent higher up.
        /// </summary>
        private void SetParentMatForSonEntry(int iRow, bool checkParentIsNull = true)
        {
            string productType = Convert.ToString(this.View.Model.GetValue("FProductType", iRow));
            string parentRowId = Convert.ToString(this.View.Model.GetValue("FParentRowId", iRow));
            if (productType.Equals("2"))//套件子项
            {
                //套图子项-父项行编码为空时
                if (!checkParentIsNull || (checkParentIsNull && ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowId)))
                {
                    // Stays 0 when no parent with material is found, and then the child's parent
                    // fields are not written.
                    long parentMtrlId = 0;
                    //查找当前行上面第一个套件父项
                    for (int i = iRow - 1; i >= 0; i--)
                    {
                        productType = Convert.ToString(this.View.Model.GetValue("FProductType", i));//获取上面行产品类型
                        if (productType.Equals("1"))//为套件父项时
                        {
                            parentRowId = Convert.ToString(this.View.Model.GetValue("FRowId", i));//获取上面行的行编码
                            // A parent with no material reads as 0, which ends the search without
                            // linking.
                            parentMtrlId = (this.View.Model.GetValue("FMaterialID", i) as DynamicObject) == null ? 0 : Convert.ToInt64((this.View.Model.GetValue("FMaterialID", i) as DynamicObject)["Id"]);//获取上面套件父项的物料信息
                            if (parentMtrlId <= 0)//套件父项行物料为空时不处理
                            {
                                break;
                            }
                            else
                            {
                                // Locking the parent row keeps its material and type fixed while a
                                // child depends on them.
                                this.View.GetControl("FSupplyOrgId").Enabled = false;
                                //更改套件父项行为不可编辑
                                var entryKey = View.BusinessInfo.GetEntity("FEntity");
                                var tmpdata = this.View.Model.GetEntityDataObject(entryKey, i);
                                MFGBillUtil.SetEnabled(this.View, "FProductType", tmpdata, false);
                                MFGBillUtil.SetEnabled(this.View, "FMaterialID", tmpdata, false);
                                this.View.UpdateView("FProductType", i);
                                this.View.UpdateView("FMaterialID", i);
                                break;
                            }
                        }
                    }
                    if (parentMtrlId > 0)
                    {
                        this.View.Model.SetValue("FParentMtrlId", parentMtrlId, iRow);
                        this.View.Model.SetValue("FParentRowId", parentRowId, iRow);
                        this.View.UpdateView("FParentMtrlId", iRow);
                        this.View.UpdateView("FParentRowId", iRow);
                    }
                }
            }
        }

        /// <summary>
        /// F7操作之前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            string filter;
            // Builds the lookup filter for owner, BOM and material. A true result means the lookup
            // must not open; in that case the filter has already been replaced by a condition that
            // matches nothing.
            bool cancelF7 = this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out filter);
            switch (e.FieldKey)
            {
                case "FBomID":
                case "FOwnerId":
                case "FMaterialID":
                    if (cancelF7)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (!string.IsNullOrWhiteSpace(filter))
                    {
                        // Joined with AND so the framework's own list filter is kept.
                        e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, filter);
                    }
                    break;
                case "FSupplyOrgId":
                    // This filter replaces the framework filter instead of being appended. It
                    // keeps only orgs whose function text contains 104, or contains both 102 and
                    // 103, the same test UpdateSupplyOrg uses.
                    e.ListFilterParameter.Filter = this.GetSupplyOrgFilterSqlString();
                    break;
                case "FMapId":
                    // Passed to GetMapIdFilter in the position of its materialId parameter, and
                    // the sale org goes in the position of its mainOrgId. It holds the material's
                    // Id when the material has MaterialBase rows and 0 otherwise, and 0 switches
                    // the filter from codes of that material to any code of the customer.
                    long mainOrgId = 0L;
                    long saleOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                    long custId = MFGBillUtil.GetValue<long>(this.View.Model, "FCustID", e.Row, 0L);
                    DynamicObject material = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialID", e.Row, null);
                    if (!ObjectUtils.IsNullOrEmpty(material))
                    {
                        DynamicObjectCollection materialBase = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(material, "MaterialBase", null);
                        if (!ListUtils.IsEmpty(materialBase))
                        {
                            mainOrgId = Convert.ToInt64(material["Id"]);
                        }
                    }
                    e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, this.GetMapIdFilter(saleOrgId, custId, mainOrgId, this.BDCtrlTypes));
                    break;
            }
        }

        /// <summary>
        /// F7设置过滤条件之前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            #region 录入编码时的过滤

            // A customer code typed as a number is filtered the same way as the lookup. In import
            // mode the number match is cancelled, and imported strings are handled by the import
            // branch of BeforeUpdateValue.
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FMapId"))
            {
                var isImportForm = this.View.OpenParameter.GetCustomParameter("IsImport");
                if (!ObjectUtils.IsNullOrEmpty(isImportForm) && StringUtils.EqualsIgnoreCase(isImportForm.ToString(), "TRUE"))
                {
                    e.Cancel = true;
                    return;
                }
                long mainOrgId = 0L;
                long saleOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                long custId = MFGBillUtil.GetValue<long>(this.View.Model, "FCustID", e.Row, 0L);
                DynamicObject tmpData = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialID", e.Row, null);
                if (!ObjectUtils.IsNullOrEmpty(tmpData))
                {
                    var master = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(tmpData, "MaterialBase");
                    if (!ListUtils.IsEmpty(master))
                    {
                        mainOrgId = Convert.ToInt64(tmpData["Id"]);
                    }
                }
                e.Filter = base.SqlAppendAnd(e.Filter, this.GetMapIdFilter(saleOrgId, custId, mainOrgId, this.BDCtrlTypes));
            }
            else
            {
                string tmpFilter;
                // The return value is ignored, so typing a number is never cancelled here, but an
                // always-false filter from the owner check still prevents any match.
                this.GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out tmpFilter);
                if (!string.IsNullOrWhiteSpace(tmpFilter))
                {
                    e.Filter = base.SqlAppendAnd(e.Filter, tmpFilter);
                }
            }

            #endregion
        }

        /// <summary>
        /// 值改变前触发（通过插件代码给字段赋值不触发）
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            #region 客户物料构建赋值处理

            // Applies only when the customer code changes while the row has no material and the
            // change did not come from material syncing. If a material is already present, the
            // method returns right away.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMapId") && !this.isFromMaterial)
            {
                // 如果物料编码字段未赋值，则按客户型号赋值
                var valMaterial = this.View.Model.GetValue("FMaterialID", e.Row) as DynamicObject;
                if (!ObjectUtils.IsNullOrEmpty(valMaterial))
                {
                    return;
                }
                long mainOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                // A false flag is checked again because the forecast org may have been chosen
                // after AfterBindData ran.
                if (!this.isUseCustMatMapping)
                {
                    var isUseMat = SystemParameterServiceHelper.GetParamter(base.Context, mainOrgId, 0L, "SAL_SystemParameter", "UseCustMatMapping", 0L);
                    this.isUseCustMatMapping = isUseMat != null && Convert.ToBoolean(isUseMat);
                }
                // 如果启用客户物料，则按客户型号赋值
                if (this.isUseCustMatMapping)
                {
                    // e.Value is either a data object or a string, and each branch below handles
                    // one of the two forms.
                    var mapVal = e.Value as DynamicObject;
                    var custVal = this.View.Model.GetValue("FCustID", e.Row) as DynamicObject;
                    if (!ObjectUtils.IsNullOrEmpty(custVal))
                    {
                        if (!ObjectUtils.IsNullOrEmpty(e.Value))
                        {
                            if (e.Value.GetType() != typeof(string))
                            {
                                // If the picked code belongs to a different customer than the
                                // row's (compared by master id), it is replaced by the code with
                                // the same number under the row's customer, in the code's use org.
                                var custId = DataEntityExtend.GetDynamicValue<DynamicObject>(mapVal, "CustomerId");
                                if (!ObjectUtils.IsNullOrEmpty(custId) && DataEntityExtend.GetDynamicValue<string>(custId, "msterID") != DataEntityExtend.GetDynamicValue<string>(custVal, "msterID"))
                                {
                                    // 地址簿/客户型号编码 对应的 客户物料 如不匹配，则匹配新的
                                    var custMatId = PlanForecastServiceHelper.GetCustMaterialId(base.Context, DataEntityExtend.GetDynamicValue<string>(mapVal, "Number"), DataEntityExtend.GetDynamicValue<long>(custVal, "msterID"), DataEntityExtend.GetDynamicValue<long>(mapVal, "UseOrgId_Id"));
                                    e.Value = custMatId;
                                }
                                else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(mapVal, "ID")))
                                {
                                    // 新的对应客户物料唯一性，不能在判断
                                    var id = DataEntityExtend.GetDynamicValue<string>(mapVal, "ID").Split('&');
                                    // Otherwise the '&'-separated id is rebuilt with the forecast
                                    // org as its third part, and a fourth part is kept if present.
                                    // Example: "a&b&x&d" with forecast org 100 becomes
                                    // "a&b&100&d", and "a&b&x" becomes "a&b&100".
                                    e.Value = id[0] + "&" + id[1] + "&" + Convert.ToString(mainOrgId);
                                    if (id.Count() == 4)
                                    {
                                        e.Value = e.Value + "&" + id[3];
                                    }
                                }
                            }
                            else
                            {
                                //如果是导入的时候，不需要校验客户型号编码是否匹配客户物料
                                var isImportForm = this.View.OpenParameter.GetCustomParameter("IsImport");
                                // Outside import, a typed code is replaced by the id the service
                                // returns for this code and customer whenever the two differ.
                                if (ObjectUtils.IsNullOrEmpty(isImportForm) || !StringUtils.EqualsIgnoreCase(isImportForm.ToString(), "TRUE"))
                                {
                                    var checkedMap = PlanForecastServiceHelper.GetrightCustmtrlId(base.Context, Convert.ToString(e.Value), DataEntityExtend.GetDynamicValue<long>(custVal, "msterID"));
                                    if (Convert.ToString(e.Value) != checkedMap)
                                    {
                                        e.Value = checkedMap;
                                    }
                                }
                                else
                                {
                                    // 按照导入编码反写
                                    string strMapId = Convert.ToString(e.Value);
                                    string strCusId = string.Empty;
                                    var subCustIdDic = new Dictionary<string, string>();
                                    // In import mode the typed code is resolved through the cache:
                                    // code, then its outer key, then the per-customer-number map,
                                    // then the code to use for the row's customer number. If any
                                    // step misses, the value is left unchanged.
                                    if (DctMapIds.TryGetValue(strMapId, out strCusId) &&
                                        DctCustMapIds.TryGetValue(strCusId, out subCustIdDic) &&
                                        subCustIdDic.ContainsKey(DataEntityExtend.GetDynamicValue<string>(custVal, "Number")))
                                    {
                                        var newMapId = subCustIdDic[Convert.ToString(DataEntityExtend.GetDynamicValue<string>(custVal, "Number"))];

                                        // The resolved code is written straight into the row and
                                        // the event is cancelled. Material and aux property are
                                        // then filled from the import cache through
                                        // SetMaterialIdAndAuxpropIdByCustMatId.
                                        e.Value = string.Empty;
                                        e.Cancel = true; //不触发物料、辅助属性的更新逻辑
                                        var tmpData = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "PLN_FORECASTENTRY")[e.Row];
                                        tmpData["MapId_Id"] = newMapId;

                                        CustomerMaterialMappingArgs args = new CustomerMaterialMappingArgs();
                                        args.CustMatId = newMapId;
                                        args.MainOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                                        // Selects which of the two import cache dictionaries is
                                        // used to look up the code.
                                        args.NeedOrgCtrl = this.BDCtrlTypes["BD_MATERIAL"];
                                        args.MaterialIdKey = "FMaterialId";
                                        args.AuxpropIdKey = "FAuxpropId";
                                        args.Row = e.Row;

                                        SetMaterialIdAndAuxpropIdByCustMatId(args);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no customer on the row, an object value is only re-keyed to the
                        // forecast org. A string value is checked against the customer that the
                        // service returns for it.
                        if (!ObjectUtils.IsNullOrEmpty(e.Value))
                        {
                            if (e.Value.GetType() != typeof(string))
                            {
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(mapVal, "ID")))
                                {
                                    var id = DataEntityExtend.GetDynamicValue<string>(mapVal, "ID").Split('&');
                                    e.Value = id[0] + "&" + id[1] + "&" + Convert.ToString(mainOrgId);
                                    if (id.Count() == 4)
                                    {
                                        e.Value = e.Value + "&" + id[3];
                                    }
                                }
                            }
                            else
                            {
                                // The service result is split on commas, and only its first part
                                // is compared with the row material's Id. A non-blank mismatch
                                // clears the value.
                                var cusVal = PlanForecastServiceHelper.GetCustMaterialCustId(base.Context, Convert.ToString(e.Value));
                                var customer = cusVal.Split(',');
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customer[0]) && customer[0] != DataEntityExtend.GetDynamicValue<string>(valMaterial, "Id"))
                                {
                                    // 地址簿/客户物料编码 对应的客户  如不匹配，则清空号码
                                    e.Value = null;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region 修改套件产品类型
            // Guards suite parents. A parent row that has a material cannot change to another
            // product type while any row's ParentRowId equals its RowId. Rows without material, or
            // with a blank RowId, are not guarded.
            switch (e.Key.ToUpper())
            {
                case "FPRODUCTTYPE":
                    var oldProType = Convert.ToString(this.View.Model.GetValue("FProductType", e.Row));
                    var newProType = Convert.ToString(e.Value);
                    var entryMaterial = this.View.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
                    var meid = entryMaterial != null ? Convert.ToInt64(entryMaterial["Id"]) : 0;
                    var rowId = Convert.ToString(this.View.Model.GetValue("FRowId", e.Row));
                    if (meid > 0 && StringUtils.EqualsIgnoreCase(oldProType, "1") && !StringUtils.EqualsIgnoreCase(newProType, "1"))//套件父项行
                    {
                        bool isExitsSonEntry = false;
                        string parentRowId = string.Empty;
                        var entryData = this.View.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;
                        foreach (DynamicObject item in entryData)
                        {
                            parentRowId = Convert.ToString(item["ParentRowId"]);
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowId) && StringUtils.EqualsIgnoreCase(parentRowId, rowId))
                            {
                                isExitsSonEntry = true;
                                break;
                            }
                        }
                        if (isExitsSonEntry)
                        {
                            e.Cancel = true;
                            this.View.ShowNotificationMessage("此套件父项行已存在展开的套件子项分录，不允许变更产品类型，如不需要此套件父项行，请使用删除分录行操作！");
                        }
                    }
                    break;
            }
            #endregion
        }

        /// <summary>
        /// 创建新数据，并已执行初始化默认值之后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateModelData(System.EventArgs e)
        {
            base.AfterCreateModelData(e);
            // The parameter-based default bill type applies only to new bills that were not
            // created by conversion from another bill.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW && this.View.OpenParameter.CreateFrom != CreateFrom.BOTP)
            {
                SetDefaultBillTypeByParam();
            }
        }

        /// <summary>
        /// 单据数据改变后触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Read before the switch, so in the FMaterialID case it already holds the newly set
            // material.
            var MaterialID = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialID", e.Row, null);
            // Stays 0 when no BOM applies, which makes the FSupplyOrgId and FMaterialID cases
            // clear FBomID.
            long defaultBomId = 0L;

            switch (e.Field.Key)
            {
                // The owner is cleared first so that SetOwnerDefValue can fill it again from the
                // new stock org.
                case "FStockOrgId":
                    // 所属货主清空
                    this.Model.SetValue("FOwnerId", 0, e.Row);
                    // 所属货主默认值设置为使用组织
                    base.SetOwnerDefValue("FStockOrgId", e.Row, "FOwnerTypeId", "FOwnerId", 112L);
                    break;
                // A new supply org recomputes the default TYBOM BOM for the row's material and
                // current aux property in that org. Without a material, or without MaterialBase
                // data, the BOM is cleared.
                case "FSupplyOrgId":
                    if (!ObjectUtils.IsNullOrEmpty(MaterialID))
                    {
                        var master = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(MaterialID, "MaterialBase");
                        if (!ListUtils.IsEmpty(master))
                        {
                            #region 默认BOM
                            long masterId = DataEntityExtend.GetDynamicValue<long>(MaterialID, "msterID");
                            long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", e.Row, 0L);
                            long auxPropId = MFGBillUtil.GetValue<long>(this.View.Model, "FAuxPropId", e.Row, 0L);
                            defaultBomId = this.GetDefaultBomKeyByAutoLoadBomPama(base.Context, masterId, supplyOrgId, auxPropId, IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse.TYBOM);
                            #endregion
                        }
                    }
                    this.View.Model.SetValue("FBomID", defaultBomId, e.Row);
                    break;
                case "FCustID":
                    if (!ObjectUtils.IsNullOrEmpty(MaterialID))
                    {
                        var master = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(MaterialID, "MaterialBase");
                        if (!ListUtils.IsEmpty(master))
                        {
                            // Despite its name, this reads the value now in the model, which is
                            // the newly chosen customer. The customer code is then derived again
                            // for that customer.
                            var OldCustId = this.View.Model.GetValue("FCustID", e.Row) as DynamicObject;
                            var mCode = Convert.ToInt64(MaterialID["Id"]);

                            long OCustId = ObjectUtils.IsNullOrEmpty(OldCustId) ? 0
                                : Convert.ToInt64(OldCustId["Id"]);
                            long foreOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                            if (this.isUseCustMatMapping)
                            {
                                SetRelativeCodeByMaterialId("FMapId", mCode, OCustId, foreOrgId, e.Row);
                            }
                        }
                    }
                    break;
                // A new material first resets the aux property, then syncs the customer code
                // unless the material came from a code, then loads a default BOM. Because
                // FAuxPropId is reset before auxPropId is read, the BOM lookup always uses aux
                // property 0.
                case "FMaterialID":
                    this.View.Model.SetValue("FAuxPropId", 0, e.Row);
                    if (!ObjectUtils.IsNullOrEmpty(MaterialID))
                    {
                        var materialBase = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(MaterialID, "MaterialBase");
                        if (!ListUtils.IsEmpty(materialBase))
                        {
                            long masterId = DataEntityExtend.GetDynamicValue<long>(MaterialID, "msterID");
                            long supplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", e.Row, 0L);
                            long auxPropId = MFGBillUtil.GetValue<long>(this.View.Model, "FAuxPropId", e.Row, 0L);
                            var custObj = this.View.Model.GetValue("FCustID", e.Row) as DynamicObject;
                            long materialId = Convert.ToInt64(MaterialID["Id"]);
                            long custId = custObj == null ? 0 : Convert.ToInt64(custObj["Id"]);
                            long foreOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                            if (this.isUseCustMatMapping && !this.isFromMapId)
                            {
                                SetRelativeCodeByMaterialId("FMapId", materialId, custId, foreOrgId, e.Row);
                            }
                            // Cleared in every case, so the suppression applies to one material
                            // change only.
                            this.isFromMapId = false;

                            // 由BOM反写物料时，不再重新取默认BOM
                            if (param_MaterialFromBom)
                            {
                                // A material set from a BOM keeps that BOM: the flag is consumed,
                                // and the method returns before FBomID can be overwritten.
                                param_MaterialFromBom = false;
                                return;
                            }
                            bool autoCfgBom = MFGBillUtil.GetUserParam<bool>(this.View, "AutoCfgBom", true);
                            // The first MaterialBase row decides the BOM use: ErpClsID 3 asks for
                            // WWBOM, any other value for TYBOM. With ErpClsID 9 and AutoCfgBom
                            // off, FBomID is left as it is.
                            int erpClsId = DataEntityExtend.GetDynamicObjectItemValue<int>(materialBase.FirstOrDefault(), "ErpClsID", 0);
                            // 配置件不自动配置BOM时不取默认BOM
                            if (erpClsId == 9 && !autoCfgBom)
                            {
                                return;
                            }
                            defaultBomId = this.GetDefaultBomKeyByAutoLoadBomPama(base.Context, masterId, supplyOrgId, auxPropId, erpClsId == 3 ? IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse.WWBOM : IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse.TYBOM);
                        }
                    }
                    // Reached with 0 when the material was cleared or has no MaterialBase, which
                    // clears the BOM.
                    this.View.Model.SetValue("FBomID", defaultBomId, e.Row);
                    break;
                case "FAuxPropId":
                    // A null new value makes the overload read the aux property object from the
                    // row.
                    AuxpropDataChanged(e.NewValue as DynamicObject, e.Row);
                    break;
                // If the row has no material and the code change did not come from material
                // syncing, the material and aux property are derived from the code id stored on
                // the row. Then, for any non-empty new code, the code's aux property is applied
                // when it is positive. isFromMaterial is cleared at the end.
                case "FMapId":
                    #region 客户物料处理
                    CustomerMaterialMappingArgs args = null;
                    if (ObjectUtils.IsNullOrEmpty(MaterialID) && !this.isFromMaterial)// 物料编码为空
                    {
                        args = new CustomerMaterialMappingArgs();
                        args.CustMatId = DataEntityExtend.GetDynamicValue<string>(DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "PLN_FORECASTENTRY")[e.Row], "MapId_Id");
                        args.MainOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                        args.NeedOrgCtrl = this.BDCtrlTypes["BD_MATERIAL"];
                        args.MaterialIdKey = "FMaterialId";
                        args.AuxpropIdKey = "FAuxpropId";
                        args.Row = e.Row;

                        SetMaterialIdAndAuxpropIdByCustMatId(args);
                    }

                    if (!ObjectUtils.IsNullOrEmpty(e.NewValue) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((object)e.NewValue).ToString()))
                    {
                        if (args == null)
                        {
                            args = new CustomerMaterialMappingArgs();
                            args.CustMatId = ((object)e.NewValue).ToString();
                            args.MainOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FForeOrgId", -1, 0L);
                            args.NeedOrgCtrl = this.BDCtrlTypes["BD_MATERIAL"];
                            args.MaterialIdKey = "FMaterialId";
                            args.AuxpropIdKey = "FAuxpropId";
                            args.Row = e.Row;
                        }

                        // This lookup runs for every non-empty code, even when the row already had
                        // a material, so a code's positive aux property overrides the row's
                        // current one.
                        var cmObject = SCGaldeRoHelperForBD.GetCustomMaterialInfo(base.Context, args);
                        if (!ObjectUtils.IsNullOrEmpty(cmObject) && cmObject.FAuxpropId > 0)
                        {
                            this.View.Model.SetValue("FAuxPropId", cmObject.FAuxpropId, e.Row);
                        }
                    }

                    isFromMaterial = false;
                    #endregion
                    break;
                // Changing a suite parent's quantity rescales its BOM-expanded children: new child
                // = new parent × old child ÷ old parent. Example: parent 10 to 15 and child 4 give
                // 15 × 4 / 10 = 6. Nothing is rescaled when the old parent quantity was 0, and
                // children with BomEntryId 0 keep their quantity.
                case "FQty":
                    if (!ObjectUtils.IsNullOrEmpty(MaterialID))//物料非空时触发
                    {
                        var productType = MFGBillUtil.GetValue<string>(this.Model, "FProductType", e.Row, null, null);
                        // 套件父件相应的数量等比修改子项的数量
                        if (StringUtils.EqualsIgnoreCase("1", productType))
                        {

                            string parentRowId = MFGBillUtil.GetValue<string>(this.Model, "FRowId", e.Row, null, null);
                            var entrydatas = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FEntity"));
                            var sonEntryDatas = entrydatas.Where(s =>
                                DataEntityExtend.GetDynamicValue<string>(s, "ParentRowId") == parentRowId
                                && DataEntityExtend.GetDynamicValue<string>(s, "ProductType") == "2"
                                && DataEntityExtend.GetDynamicValue<long>(s, "BomEntryId") > 0
                                ).ToList();
                            decimal newValue = Convert.ToDecimal(e.NewValue);
                            decimal oldValue = Convert.ToDecimal(e.OldValue);
                            if (oldValue != 0)
                            {
                                foreach (var sonData in sonEntryDatas)
                                {
                                    #region 重新计算子项分录数量
                                    // SetValue addresses rows by index, so each child's position
                                    // in the entry collection is looked up first.
                                    int index = entrydatas.IndexOf(sonData);
                                    decimal sonOldqty = Convert.ToDecimal(DataEntityExtend.GetDynamicValue<decimal>(sonData, "Qty", 0M));
                                    // 新子项数量 = 新父项数量 * 旧的子项数量 / 旧的父项数量
                                    decimal sonNewqty = newValue * sonOldqty / oldValue;
                                    this.Model.SetValue("FQty", sonNewqty, index);
                                    #endregion
                                }
                            }
                        }
                    }
                    break;
                // Picking a BOM on a row without material fills the material from the BOM.
                // param_MaterialFromBom is set first so that the FMaterialID case keeps this BOM
                // instead of loading a default.
                case "FBomID":
                    if (ObjectUtils.IsNullOrEmpty(MaterialID))//物料为空时触发
                    {
                        var oldBom = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FBomID", e.Row, null);
                        if (!ObjectUtils.IsNullOrEmpty(oldBom))
                        {
                            // 取Bom关联的物料
                            var matbomId = DataEntityExtend.GetDynamicValue<long>(oldBom, "MATERIALID_ID");
                            // 重新设置物料将重新赋值BOM值，已处理过BOM的就不必做处理
                            param_MaterialFromBom = true;
                            this.View.Model.SetValue("FMaterialID", matbomId, e.Row);
                        }
                    }
                    break;
                // Becoming a parent, or ceasing to be one, clears the material. Becoming a child
                // links the row to the nearest parent above it. Ceasing to be a child clears its
                // parent link and BOM entry and recomputes parent locks. The checks are
                // independent, so a change from "1" to "2" both clears the material and relinks
                // the row.
                case "FProductType":
                    var oldProType = Convert.ToString(e.OldValue);
                    var newProType = Convert.ToString(e.NewValue);
                    if (oldProType.Equals(newProType))//跳过新无改变，产生无影响
                    {
                        return;
                    }
                    if (StringUtils.EqualsIgnoreCase(newProType, "1"))//为套件父项行时需清空物料信息
                    {
                        this.View.Model.SetValue("FMaterialId", 0, e.Row);
                        // Runs the field's configured update rules for the cleared material, as a
                        // user edit would.
                        this.View.InvokeFieldUpdateService("FMaterialId", e.Row);
                    }
                    if (StringUtils.EqualsIgnoreCase(newProType, "2"))//为套件子项行时，自动默认查找往上第一个套件父项行作为自己的父项行
                    {
                        SetParentMatForSonEntry(e.Row, false);
                    }
                    if (StringUtils.EqualsIgnoreCase(oldProType, "1"))//原来是套件父项行
                    {
                        this.View.Model.SetValue("FMaterialId", 0, e.Row);
                        this.View.InvokeFieldUpdateService("FMaterialId", e.Row);//清空物料
                    }
                    if (StringUtils.EqualsIgnoreCase(oldProType, "2"))//原来是套件子项行
                    {
                        this.View.Model.SetValue("FParentMtrlId", 0, e.Row);
                        this.View.Model.SetValue("FParentRowId", "", e.Row);//清空父项套件信息
                        this.View.Model.SetValue("FBomEntryId", 0, e.Row);//清空BOM分录
                        // Recomputed because this child's parent may no longer have any linked
                        // children.
                        SetProductTypeEnable(this.isSuiteEnable);
                    }
                    break;
            }
        }

        #region 客户物料构建赋值逻辑
        /// <summary>
        /// 通过客户物料反写物料编码和辅助属性
        /// </summary>
        /// <param name="args"></param>
        private void SetMaterialIdAndAuxpropIdByCustMatId(CustomerMaterialMappingArgs args)
        {
            // Outside import, the customer material is looked up through the service. In import
            // mode it comes from the cache built in OnInitialize, keyed by code and use org when
            // material is org-controlled and by code alone otherwise. A missing entry leaves the
            // row unchanged.
            var isImportForm = this.View.OpenParameter.GetCustomParameter("IsImport");
            if (ObjectUtils.IsNullOrEmpty(isImportForm) || !StringUtils.EqualsIgnoreCase(isImportForm.ToString(), "TRUE"))
            {
                var custMatInfo = SCGaldeRoHelperForBD.GetCustomMaterialInfo(base.Context, args);
                if (custMatInfo != null)
                {
                    //在触发客户物料编码赋值逻辑时，忽略客户型号字段变更的赋值逻辑
                    this.isFromMapId = true; //客户物料与客户型号无法循环赋值

                    // A non-positive material id clears the material. The aux property is written
                    // after the material, and only when positive, because the material's own
                    // change handling resets the aux property to 0.
                    this.View.Model.SetValue(args.MaterialIdKey, custMatInfo.FMaterialId > 0 ? custMatInfo.FMaterialId : 0, args.Row);
                    if (custMatInfo.FAuxpropId > 0)
                    {
                        this.View.Model.SetValue(args.AuxpropIdKey, custMatInfo.FAuxpropId, args.Row);
                    }
                }
            }
            else
            {
                if (args.NeedOrgCtrl)
                {
                    // Uses the same "code|use org" key format that OnInitialize used to build
                    // CustomMaterialInfoGroups2.
                    string keyStrforTmp2 = string.Format("{0}|{1}", args.CustMatId, args.MainOrgId);
                    CustomMaterialInfoGroups2.TryGetValue(keyStrforTmp2, out DynamicObject tmpData3);
                    if (ObjectUtils.IsNullOrEmpty(tmpData3))
                    {
                        return;
                    }
                    else
                    {
                        DynamicObjectCollection ForeCastEntrys = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "PLN_FORECASTENTRY");
                        var curForeCastEntry = ForeCastEntrys[args.Row];

                        long _MaterialId = DataEntityExtend.GetDynamicValue<long>(tmpData3, "FMaterialId");
                        long _AuxpropId = DataEntityExtend.GetDynamicValue<long>(tmpData3, "FAuxpropId");
                        this.View.Model.SetValue(args.MaterialIdKey, _MaterialId, args.Row);
                        if (_AuxpropId > 0)
                        {
                            this.View.Model.SetValue(args.AuxpropIdKey, _AuxpropId, args.Row);
                        }
                    }
                }
                else
                {
                    CustomMaterialInfoGroups.TryGetValue(args.CustMatId, out DynamicObject tmpData2);
                    if (ObjectUtils.IsNullOrEmpty(tmpData2))
                    {
                        return;
                    }
                    else
                    {
                        DynamicObjectCollection ForeCastEntrys = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "PLN_FORECASTENTRY");
                        var curForeCastEntry = ForeCastEntrys[args.Row];

                        long _MaterialId = DataEntityExtend.GetDynamicValue<long>(tmpData2, "FMaterialId");
                        long _AuxpropId = DataEntityExtend.GetDynamicValue<long>(tmpData2, "FAuxpropId");
                        this.View.Model.SetValue(args.MaterialIdKey, _MaterialId, args.Row);
                        if (_AuxpropId > 0)
                        {
                            this.View.Model.SetValue(args.AuxpropIdKey, _AuxpropId, args.Row);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 删除套件父项自动生成的 子项计划条目
        /// </summary>
        private void DeleteChildEntrys()
        {
            // Runs after a bill is copied. It removes every suite child row and gives each
            // remaining row a new RowId, so no parent link from the source bill survives.
            // Iterating from the end keeps the indexes valid while rows are removed.
            DynamicObjectCollection entityRows = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(base.View.Model.DataObject, "PLN_FORECASTENTRY", null);
            if (ListUtils.IsEmpty(entityRows))
            {
                return;
            }
            bool needRefresh = false;

            for (int i = entityRows.Count - 1; i >= 0; i--)//从后往前循环，依次处理套件子项
            {
                string productType = DataEntityExtend.GetDynamicValue<string>(entityRows[i], "ProductType");
                if (productType == "2")
                {
                    entityRows.RemoveAt(i);
                    needRefresh = true;
                }

                // 更新分录行标识
                else
                {
                    DataEntityExtend.SetDynamicObjectItemValue(entityRows[i], "RowId", SequentialGuid.NewGuid().ToString());
                }
            }
            // Only a removal triggers the grid and Seq refresh; new RowIds alone are written to
            // the data without redrawing.
            if (needRefresh)
            {
                MFGBillUtil.UpdateViewAndSeq(View, "FEntity", "PLN_FORECASTENTRY", true);
            }
        }

        /// <summary>
        /// 创建新行后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // Only when the first row is created: a blank owner whose owner type is BD_OwnerOrg is
            // filled with the login organization.
            if (e.Row == 0)
            {
                #region 处理货主
                var entity = this.View.BusinessInfo.GetEntity("FEntity");
                var entryObject = this.View.Model.GetEntityDataObject(entity);
                if (ListUtils.IsEmpty(entryObject))
                {
                    return;
                }
                // 取分录第一行的数据
                string firstOwnerTypeId = Convert.ToString(entryObject.First()["OwnerTypeId"]);
                // 所属货主类型为组织，且所属货主字段为空时触发
                if (StringUtils.EqualsIgnoreCase(firstOwnerTypeId, "BD_OwnerOrg") && ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(entryObject.First()["OwnerId"])))
                {
                    // 将第一行的所属货主字段的默认填充组织。后续行通过系统规则赋值为第一行 所属货主
                    this.View.Model.SetValue("FOwnerId", base.Context.CurrentOrganizationInfo.ID, 0);
                }
                #endregion
            }
            if (e.Entity.Key == "FEntity") //分录行为“计划条目”
            {
                // Copied rows keep their source supply org, and other new rows take the forecast
                // org as supply org when its functions qualify.
                if (!StringUtils.EqualsIgnoreCase(this.barItemKey, "tbCopyEntryRow"))//非复制分录行操作
                {
                    UpdateSupplyOrg(e.Row);
                }
            }

            // Every new row, copied or not, gets a fresh sequential GUID as RowId, so a copied
            // parent never matches the children of its source row.
            this.Model.SetValue("FRowId", SequentialGuid.NewGuid().ToString(), e.Row);
        }

        /// <summary>
        /// 工具栏-单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            //工具栏-操作-计划运算向导
            string text;
            // Only the plan calculation wizard button is handled. The user needs the given
            // function permission on PLN_MRPCALCWIZARD, or the click is cancelled with a notice.
            if ((text = e.BarItemKey.ToUpperInvariant()) != null)
            {
                if (!(text == "TBMRPCALCULATEBILL"))
                {
                    return;
                }

                if (!PermissionServiceHelper.FuncPermissionAuth(base.Context, new BusinessObject
                {
                    Id = "PLN_MRPCALCWIZARD"
                }, "6e44119a58cb4a8e86f6c385e14a17ad").Passed)
                {
                    e.Cancel = true;
                    this.View.ShowMessage(ResManager.LoadKDString("没有计划运算向导查询权限！", "015098000013207", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                    return;
                }
                this.ShowMrpCalGuid(e);
            }
        }

        /// <summary>
        /// Collects the entries that are eligible for plan calculation: the bill is audited ("C")
        /// and not voided ("A"), and each entry is open ("A") and not a suite parent. They are
        /// handed to the wizard through the view session under FormInputParam. If no entry
        /// qualifies, the click is cancelled and one message lists every condition.
        /// </summary>
        private void ShowMrpCalGuid(BarItemClickEventArgs e)
        {
            ShowMRPWizardOption showMRPWizardOption = new ShowMRPWizardOption();
            showMRPWizardOption.BillInfos = new List<OriBillInfo>();
            DynamicObject dataObject = this.View.Model.DataObject;
            string docStatus = dataObject.GetDynamicValue<string>("DocumentStatus", null);
            string cancelStatus = dataObject.GetDynamicValue<string>("CancelStatus", null);
            if (StringUtils.EqualsIgnoreCase(docStatus, "C") && StringUtils.EqualsIgnoreCase(cancelStatus, "A"))
            {
                string billId = dataObject.GetDynamicValue<string>("Id", null);
                DynamicObjectCollection entryRows = dataObject.GetDynamicValue<DynamicObjectCollection>("PLN_FORECASTENTRY", null);
                foreach (DynamicObject current in entryRows)
                {
                    string closeStatus = current.GetDynamicValue<string>("FCloseStatus", null);
                    string entryProductType = current.GetDynamicObjectItemValue<string>("ProductType", null);
                    if (StringUtils.EqualsIgnoreCase(closeStatus, "A") && !entryProductType.Equals("1"))
                    {
                        string entryId = Convert.ToString(current["Id"]);
                        OriBillInfo item = new OriBillInfo
                        {
                            FormID = "PLN_FORECAST",
                            InterID = billId,
                            EntryID = entryId
                        };
                        showMRPWizardOption.BillInfos.Add(item);
                    }
                }
            }
            if (ListUtils.IsEmpty<OriBillInfo>(showMRPWizardOption.BillInfos))
            {
                e.Cancel = true;
                //P00-ATO090142596 预测单计划运算条件校验，只能选择分录关闭状态为未关闭的且单据状态已审核单据的分录
                string message = ResManager.LoadKDString("请选择满足以下条件的预测单分录进行计划运算：\r\n1、单据是审核状态。\r\n2、单据没有作废。\r\n3、单据分录未关闭。", "015098000013209", SubSystemType.MFG, new object[0]);
                message += "\r\n4、";
                message += ResManager.LoadKDString("产品类型不为套件父项。", "015098000014060", SubSystemType.MFG, new object[0]);
                this.View.ShowErrMessage(message, "", MessageBoxType.Notice);
                return;
            }
            showMRPWizardOption.SceneKey = "PLN_FORECAST";
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.ParentPageId = this.View.PageId;
            dynamicFormShowParameter.FormId = "PLN_MRPCALCWIZARD";
            // The session entry is written before ShowForm so that it is already present when the
            // wizard opens.
            this.View.Session["FormInputParam"] = showMRPWizardOption;
            this.View.ShowForm(dynamicFormShowParameter);
        }

        /// <summary>
        /// 分录工具栏-单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Stored before CheckUpdateOrNot runs, so AfterCreateNewEntryRow can tell which button
            // created new rows.
            barItemKey = e.BarItemKey;
            // Batch fill, averaging and split are checked or carried out here; only the reserve
            // button goes on past this point.
            this.CheckUpdateOrNot(ref e);
            string itemKey;
            if ((itemKey = e.BarItemKey) != null)
            {
                if (!(itemKey == "tbReserve"))
                {
                    return;
                }
                // View-only users stop here; for everyone else, ReserveCreateCheck may still
                // cancel the click.
                if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                {
                    return;
                }
                this.ReserveCreateCheck(e);
            }
        }

        /// <summary>
        /// 单据操作执行之前触发（继承者必须先调用基类的方法——base.BeforeDoOperation(e)）
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            #region 保存，记录客户端当前焦点行
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, "Save"))
            {
                // The focused row is recorded before Save so that AfterSave can restore it after
                // the grid is redrawn.
                this.View.Model.TryGetEntryCurrentRow("FEntity", out var oRow, out this.focusRow);
            }
            #endregion

            #region 规则配置
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, "ModelConfig"))
            {
                int iRow = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                // The default "A" means an unreadable close status still allows configuration.
                string closeStatus = MFGBillUtil.GetValue<string>(this.View.Model, "FCloseStatus", iRow, "A", "FEntity");
                // 当为已关闭时，不能进行参数配置
                if (closeStatus != "A")
                {
                    this.View.ShowMessage(ResManager.LoadKDString("当前焦点行的关闭状态是关闭状态，不允许进行配置操作", "015098000013521", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                    e.Cancel = true;
                }
            }
            #endregion

            #region "新增"操作
            if (StringUtils.EqualsIgnoreCase(e.Operation.FormOperation.Operation, "NEW"))
            {
                // For New, the default bill type is set in initialization mode, and a BillTypeId
                // passed in the open parameters takes priority over the parameter default.
                SetDefaultBillTypeByParam(isUpdate: false);
            }
            #endregion

            #region 预留相关操作
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "RESERVE":
                case "MANUALRELEASERESERVE":
                case "RESERVEEDIT":
                    // The helper receives the event args; its return value is not used here.
                    MFGBillUtil.IsViewOnlyUser(this.View, e);
                    break;
            }

            #endregion
        }

        /// <summary>
        /// 单据保存之后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterSave(AfterSaveEventArgs e)
        {
            base.AfterSave(e);

            // The grid is redrawn first, then the parent locks are recomputed and the focus
            // restored.
            this.View.UpdateView("FEntity");

            SetProductTypeEnable(this.isSuiteEnable);

            // One priority record per entry, made from the bill id, the entry id and Priority. All
            // records are sent in a single cascade call.
            List<BillInfoWithPrioriyt> billid = new List<BillInfoWithPrioriyt>();
            long fid = MFGBillUtil.GetValue<long>(this.View.Model, "FID", -1);
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            var data = this.View.Model.GetEntityDataObject(entity);
            foreach (var l in data)
            {
                billid.Add(new BillInfoWithPrioriyt("PLN_FORECAST", Convert.ToString(fid), Convert.ToString(l["Id"]), Convert.ToInt32(l["Priority"])));
            }

            if (this.focusRow > -1)
            {
                this.View.GetControl<EntryGrid>("FEntity").SetFocusRowIndex(this.focusRow);
                this.focusRow = -1;
            }

            if (billid.Count >= 1)
            {
                // P00-ATO090233962  保存预测单分录所有优先级发生变化级联更新到计划
                PriorityCalcServiceHelper.FlushPrioriytCascade(base.Context, billid);
            }
        }

        /// <summary>
        /// 单据操作执行完成之后触发（继承者必须先调用基类的方法——base.AfterDoOperation(e)）
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            string operationKey;
            if ((operationKey = e.Operation.Operation) != null)
            {
                if (!(operationKey == "Audit"))
                {
                    return;
                }

                // After a successful Audit, the form refreshes only when the bill type parameter
                // FExpTimeRadioGroup is "2"; it defaults to "1".
                if (e.OperationResult.IsSuccess)
                {
                    string billtype = DataEntityExtend.GetDynamicValue<string>(this.View.Model.DataObject, "BillTypeID_Id");
                    var data = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "PLN_ForecastBillTypeParam", billtype, true);
                    string dynamicObjectItemValue = DataEntityExtend.GetDynamicObjectItemValue(data, "FExpTimeRadioGroup", "1");
                    if (StringUtils.EqualsIgnoreCase(dynamicObjectItemValue, "2"))
                    {
                        this.View.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// 分录行已删除之后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Uses the type and link id captured in BeforeDeleteRow. Deleting a parent removes
            // every row whose ParentRowId equals its RowId and renumbers Seq from 1. Deleting any
            // other row needs no more work.
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity") && isSuiteEnable) //分录行为“计划条目”
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowId)) //删除数据非空
                {
                    var entryData = DataEntityExtend.GetDynamicValue<DynamicObjectCollection>(this.View.Model.DataObject, "PLN_FORECASTENTRY");
                    if (productType == "1")//如果被删除的是套件父项才查找子项
                    {
                        List<DynamicObject> sons = entryData.Where(w => StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(w, "ParentRowId"), parentRowId)).ToList();
                        // The children are gathered into a list first, so the collection is not
                        // changed while it is being enumerated.
                        sons.ForEach(f => entryData.Remove(f));//删除套件子项分录
                        int index = 1;
                        //更改计划条目的行SEQ
                        foreach (DynamicObject item in entryData)
                        {
                            DataEntityExtend.SetDynamicObjectItemValue(item, "Seq", index);
                            index++;
                        }
                        this.View.UpdateView("FEntity");
                    }
                }
            }
        }

        /// <summary>
        /// 复制数据触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCopyData(CopyDataEventArgs e)
        {
            base.AfterCopyData(e);
            // The copy keeps suite parents but drops their children and issues new RowIds.
            DeleteChildEntrys();
        }

        /// <summary>
        /// 分录行删除前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
        {
            base.BeforeDeleteRow(e);
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity") && isSuiteEnable) //分录行为“计划条目”
            {
                // For a parent row, parentRowId takes the row's own RowId; for any other row it
                // takes the row's ParentRowId, which is usually blank for non-suite rows and makes
                // AfterDeleteRow skip.
                productType = MFGBillUtil.GetValue<string>(this.View.Model, "FProductType", e.Row, null);
                if (productType == "1")//删除为父项时找父项行编码
                {
                    parentRowId = MFGBillUtil.GetValue<string>(this.View.Model, "FRowId", e.Row, null);
                    return;
                }
                parentRowId = MFGBillUtil.GetValue<string>(this.View.Model, "FParentRowId", e.Row, null);
            }
        }

        #region 辅助属性赋值联动
        /// <summary>
        /// 在辅助属性值选择前触发
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxPropId"))
            {
                DynamicObjectCollection ForeCastEntrys = this.View.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;

                // Remembers the aux property before the dialog opens, so that AfterShowFlexForm
                // can tell whether it changed.
                lastAuxpropId = ForeCastEntrys[e.Row].GetDynamicValue<long>("AuxPropId_Id");
            }
        }

        /// <summary>
        /// 在辅助属性值选择后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropId"))
            {
                // Runs only when the dialog is confirmed with OK on FAuxPropId; a cancelled dialog
                // leaves the BOM unchanged.
                AuxpropDataChanged(e.Row);
            }
        }
        #endregion
        #region 计划BOM
        /// <summary>
        /// The key used for pushing is the form's first entity.
        /// </summary>
        protected override string PushEnityKey
        {
            get
            {
                return base.GetFirstEntityKey();
            }
        }

        /// <summary>自定义事件
        /// ATO090150986-BOM取PLM数据，BOM单相关自定义事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            IDynamicFormView dynamicFormView = this.View.GetView(e.Key);
            if (dynamicFormView == null)
            {
                return;
            }
            // 从物料清单分配BOM
            if (dynamicFormView.BusinessInfo.GetForm().Id == "ENG_BOMCONFIG" && e.EventName == "ReflashBomConfigData")
            {
                // Setting 0 first guarantees a value change, and the change handlers run, even
                // when the returned BOM id equals the current one.
                int row = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                this.View.Model.SetValue("FBomID", 0, row);
                this.View.Model.SetValue("FBomID", Convert.ToInt64(e.EventArgs), row);
            }
        }

        #endregion
        /// <summary>
        /// 创建预留检查
        /// </summary>
        /// <param name="e"></param>
        private void ReserveCreateCheck(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            // Collects every failed condition into one numbered message instead of stopping at the
            // first one. The header checks cover audit and void status; the row checks cover
            // selected rows that are closed or already overdue. Row numbers are shown 1-based, so
            // selected indexes 0 and 2 both closed are listed as "1,3".
            var sbFail = new System.Text.StringBuilder(50);
            sbFail.AppendLine("创建预留条件不满足：");
            int index = 0;

            // 标准检查不通过时，不需要增加到此方法中检查
            string docStatus = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FDocumentStatus", -1);
            string cancelStatus = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FCancelStatus", -1);
            if (!Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase("C", docStatus))
            {
                e.Cancel = true;
                sbFail.AppendFormat("{0}、预测单未审核", ++index).AppendLine();
            }
            if (!Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase("A", cancelStatus))
            {
                e.Cancel = true;
                sbFail.AppendFormat("{0}、预测单已作废", ++index).AppendLine();
            }

            var curTime = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(this.View.Context);
            // 需进一步检查的条件
            int[] rows = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>("FEntity").GetSelectedRows();
            var selRows = rows.OrderBy(o => o).ToList();
            List<int> closedRows = new List<int>(rows.Length);
            List<int> postponeRows = new List<int>(rows.Length);
            foreach (int row in selRows)
            {
                var closeStatus = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FCloseStatus", row);
                if (!Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase("A", closeStatus))
                {
                    closedRows.Add(row + 1);
                }
                var reqDate = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<DateTime>(this.Model, "FEndDate", row);
                // Compared with the full server date and time, so an end date earlier than the
                // current moment, including earlier on the same day, counts as overdue.
                if (reqDate < curTime)
                {
                    postponeRows.Add(row + 1);
                }
            }
            if (!ListUtils.IsEmpty(closedRows))
            {
                e.Cancel = true;
                sbFail.AppendFormat("{0}、第{1}行分录已关闭", ++index, string.Join(",", closedRows));
                sbFail.AppendLine();
            }
            if (!ListUtils.IsEmpty(postponeRows))
            {
                e.Cancel = true;
                sbFail.AppendFormat("{0}、第{1}行分录已拖期", ++index, string.Join(",", postponeRows));
                sbFail.AppendLine();
            }

            // index is above 0 exactly when one of the checks above set e.Cancel.
            if (index > 0)
            {
                this.View.ShowErrMessage(sbFail.ToString());
            }
        }

        /// <summary>
        /// Dispatches to the filter builder for each field. Of the three builders, only the owner
        /// filter can return true, since GetBomIdFilter and GetMaterialFilter always return false.
        /// A true result replaces the built filter with " 1 = 0 ", which matches no rows.
        /// </summary>
        private bool GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
        {
            bool ret = false;
            filter = null;
            switch (fieldKey)
            {
                case "FOwnerId":
                    ret = base.GetOwnerFilterStr("FOwnerTypeId", "FStockOrgId", 112L, out filter, false, eRow);
                    break;
                case "FBomID":
                    ret = this.GetBomIdFilter(eRow, out filter);
                    break;
                case "FMaterialID":
                    ret = this.GetMaterialFilter(out filter, eRow);
                    break;
            }

            if (ret)
            {
                filter = " 1 = 0 ";
            }
            return ret;
        }

        #region GetMaterialFilter
        /// <summary>
        /// 物料代码F7输入的时候的过滤
        /// </summary>
        /// <param name="filter"></param>
        private bool GetMaterialFilter(out string filter, int eRow)
        {
            // Suite condition: with suites disabled, only FSUITE '0' is allowed. With suites
            // enabled, product type "1" allows suite materials, "0" allows non-suite materials,
            // and any other type, such as a child "2", adds no suite condition.
            filter = null;


            //是否启用套件          
            if (!isSuiteEnable)
            {
                filter = SqlAppendAnd(filter, " FSUITE = '0' ");
            }
            else// 常规过滤
            {
                var productType = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(this.Model, "FProductType", eRow);
                if (productType.Equals("1"))
                {
                    filter = SqlAppendAnd(filter, " FSUITE = '1' ");
                }
                else if (productType.Equals("0"))
                {
                    filter = SqlAppendAnd(filter, " FSUITE = '0' ");
                }
            }
            var billTypeID = IxbeNo.Core.MFG.Utils.MFGBillUtil.GetValue<string>(View.Model, "FBillTypeID");
            var typeobj = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadBillTypePara(Context, "PLN_ForecastBillTypeParam", billTypeID, true);
            var mfgPlicyId = DataEntityExtend.GetDynamicValue<string>(typeobj, "MfgPolicyId");
            // The bill type's MfgPolicyId "0" restricts materials to ATO manufacture policies, and
            // any other value excludes them.
            if (mfgPlicyId == "0")// 仅ATO生产策略
            {
                filter = SqlAppendAnd(filter, "FMFGPOLICYID IN (select FID from T_PLN_MANUFACTUREPOLICY " +
                    "WHERE FISATO='1')");
            }
            else//非ATO生产策略
            {
                filter = SqlAppendAnd(filter, "FMFGPOLICYID NOT IN (select FID from T_PLN_MANUFACTUREPOLICY " +
                    "WHERE FISATO='1')");
            }
            return false;
        }
        #endregion

        #region UpdateSupplyOrg
        /// <summary>
        ///             交货组织 = 主组织 或 交货组织的职能有 库存组织、生产制造组织两项 或交货组织的职能有 库存组织、BOMT设计组织两项；
        /// </summary>
        /// <param name="row"></param>
        private void UpdateSupplyOrg(int row)
        {
            // With no forecast org on the header, the row keeps its supply org.
            DynamicObject foreOrgId = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FForeOrgId", -1, null);
            if (foreOrgId == null)
            {
                return;
            }
            // OrgFunctions is matched as plain text with Contains, the same test
            // GetSupplyOrgFilterSqlString applies in SQL with LIKE, so the default value stays
            // within the lookup's choices.
            string str = ((object)foreOrgId["OrgFunctions"]).ToString();

            if (str.Contains("104") || (str.Contains("102") && str.Contains("103")))
            {
                this.Model.SetValue("FSupplyOrgId", MFGBillUtil.GetValue<long>(this.Model, "FForeOrgId", -1, 0L), row);
                this.View.UpdateView("FSupplyOrgId", row);
            }
        }
        #endregion

        #region GetSupplyOrgFilterSqlString
        /// <summary>
        ///生产组织					生产制造组织、BOMT设计组织、库存组织		合法性校验 
        /// </summary>
        /// <returns></returns>
        private string GetSupplyOrgFilterSqlString()
        {

            // Returned as the complete lookup filter; BeforeF7Select assigns it in place of the
            // framework's filter.
            return "FORGFUNCTIONS like '%104%' or (FORGFUNCTIONS like '%102%' and FORGFUNCTIONS like '%103%')";
        }
        #endregion

        #region 检查修改
        /// <summary>
        /// Gate for entry toolbar buttons. Batch fill is refused when the focused column is FBomID.
        /// Averaging and splitting run at once, and the click is cancelled when they report
        /// failure.
        /// </summary>
        private void CheckUpdateOrNot(ref BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbBatchFill"))//批量填充点击事件
            {
                var cutReport = this.View.GetControl<EntryGrid>("FEntity");
                var currentColumn = cutReport.GetFocusField().ToString();
                if (StringUtils.EqualsIgnoreCase(currentColumn, "FBomID"))//焦点列为BOM时不允许批量填充
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbAvera"))//均化
            {
                e.Cancel = !Avera();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbSplit"))//拆分
            {
                e.Cancel = !Split();
            }
        }
        #endregion

        /// <summary>
        /// Rule callback registered in OnInitialize. Plan mode "0" clears and locks the MTO number,
        /// and other modes unlock it. The reservation type is editable only when the planning org
        /// enables reservation. A material with no plan strategy clears and locks the MTO number
        /// and locks the reservation type. Import mode skips all of this.
        /// </summary>
        private void SetFieldLock(PlnForecastBillView row)
        {
            //导入时，保存会触发该代码，由于导入时行焦点已经删除，会导致取不到对应物料的计划策略
            var isImportForm = this.View.OpenParameter.GetCustomParameter("IsImport");
            if (!ObjectUtils.IsNullOrEmpty(isImportForm) && StringUtils.EqualsIgnoreCase(isImportForm.ToString(), "TRUE"))
            {
                return;
            }
            //锁定计划模式为MTS时的计划跟踪号
            long materialId = MFGBillUtil.GetValue<long>(this.View, "FMaterialID", row);
            var materialMpObj = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, materialId);
            if (materialMpObj != null)
            {
                // A null or empty FPLANMODE is treated as "0".
                var strPlanMode = ObjectUtils.IsNullOrEmpty(materialMpObj["FPLANMODE"]) ? "0" : ((object)materialMpObj["FPLANMODE"]).ToString();

                if (strPlanMode.Equals("0"))//计划模式=MTS
                {
                    MFGBillUtil.SetValue(this.View, "FMtoNo", row, "");
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", row, false);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FMtoNo", row, true);
                }

                if (this.IsEnableReserve())
                {
                    MFGBillUtil.SetEnabled(this.View, "FReserveType", row, true);
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FReserveType", row, false);
                }
            }
            else
            {
                MFGBillUtil.SetValue(this.View, "FMtoNo", row, "");
                MFGBillUtil.SetEnabled(this.View, "FMtoNo", row, false);
                MFGBillUtil.SetEnabled(this.View, "FReserveType", row, false);
            }
        }

        /// <summary>
        /// 判断是否启用预留
        /// </summary>
        /// <returns></returns>
        private bool IsEnableReserve()
        {
            // Read for the planning main organization, with false as the default.
            long PlnOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
            bool reserveEnabled = MFGServiceHelper.GetSystemProfile<bool>(Context, PlnOrgId, "MFG_PLNParam", "IsEnableReserve", false);

            return reserveEnabled;
        }

        #region 拆分
        /// <summary>
        /// 分录拆分条件校验，通过后进行拆分操作
        /// </summary>
        /// <returns></returns>
        private bool Split()
        {
            #region  1. 分录拆分编辑界面维护

            // Opens a modal dialog for the split count and split mode. The split itself runs in
            // the callback once the dialog returns data; a dialog closed without data splits
            // nothing. RowIds of selected suite parents are collected now, so their children can
            // be removed after the split.
            bool isOk = true;
            List<DynamicObject> rows = GetSplitRows();
            List<string> rowIds = rows.Where(w => DataEntityExtend.GetDynamicValue<string>(w, "ProductType") == "1" && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(w, "RowId"))).Select(s => DataEntityExtend.GetDynamicValue<string>(s, "RowId")).ToList();
            // 如果没有符合条件的行，弹框提示后，不触动拆分分录方法
            if (ListUtils.IsEmpty(rows))
            {
                View.ShowMessage(ResManager.LoadKDString("没有符合可拆分条件的行,请选择有物料信息的行进行操作!", "015098000018782", SubSystemType.MFG, new object[0]));
                isOk = false;
                return isOk;
            }
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "PLN_FORECASTENTRYSPLIT";
            parameter.ParentPageId = this.View.PageId;
            parameter.OpenStyle.ShowType = ShowType.Modal;
            View.ShowForm(parameter, new Action<FormResult>((FormResult formResult) =>
            {
                if (formResult.ReturnData != null)//OK按钮点击后触发拆分操作
                {
                    SplitOperation(formResult, rowIds);
                }
                else
                {
                    isOk = false;
                    return;
                }
            }));

            return isOk;
            #endregion
        }

        /// <summary>
        /// 按拆分界面返回的拆分个数与拆分方式拆分选中的分录，并删除被拆分套件父项关联的套件子项
        /// </summary>
        /// <param name="result"></param>
        /// <param name="rowIds"></param>
        private void SplitOperation(FormResult result, List<string> rowIds)
        {
            // RadioGroupSplit 1 means every new row copies the full quantity; any other value
            // divides the quantity. The rows to split are read again from the current grid
            // selection.
            int splitCount = 0;//拆分数
            bool copySplit = true;//是否复制数量
            var returnData = result.ReturnData as DynamicObject;
            splitCount = Convert.ToInt32(returnData["SplitCount"]);
            copySplit = Convert.ToInt32(returnData["RadioGroupSplit"]) == 1;
            List<DynamicObject> splitRows = GetSplitRows();
            var splitEntrys = SplitEntry(splitRows, splitCount, copySplit);
            var entrys = this.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;
            foreach (var item in splitEntrys)
            {
                // Inserting at the original row's index pushes the original down one place each
                // time, so it ends up right after its new rows and is removed by reference in the
                // next loop.
                var index = entrys.IndexOf(item.Key);
                foreach (var newEntry in item.Value)
                {
                    entrys.Insert(index, newEntry);
                    index++;
                }
            }
            foreach (var item in splitEntrys)//在原有数据上去除拆分数据
            {
                entrys.Remove(item.Key);
            }
            if (!ListUtils.IsEmpty(rowIds))//若存在套件父项的物料行被拆分，则删除全部关联套件子项
            {
                for (int i = entrys.Count - 1; i >= 0; i--)
                {
                    string parentRowId = DataEntityExtend.GetDynamicValue<string>(entrys[i], "ParentRowId");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowId) && rowIds.Contains(parentRowId))
                    {
                        entrys.RemoveAt(i);
                    }
                }
            }
            int index2 = 1;
            //更改计划条目的行SEQ
            foreach (DynamicObject item in entrys)
            {
                item["Seq"] = index2;
                index2++;
            }
            // Rows were edited directly in the collection, so the model is marked dirty by hand
            // before the grid is redrawn.
            this.View.Model.DataChanged = true;
            this.View.UpdateView("FEntity");
        }
        #endregion

        #region 均化
        /// <summary>
        /// 均化相关业务逻辑校验，通过后进行均化操作；
        /// </summary>
        /// <returns></returns>
        private bool Avera()
        {
            #region  1. 按物料均化-均化校验

            // The selected rows go to the averaging validation service first, and all returned
            // messages are shown if there are any. Otherwise the service returns, for each source
            // row, the rows that replace it. These are inserted the same way as in SplitOperation,
            // then children of averaged parents are removed and Seq is renumbered.
            bool isOk = true;

            List<DynamicObject> rows = GetAveraRows();
            List<string> rowIds = rows.Where(w => DataEntityExtend.GetDynamicValue<string>(w, "ProductType") == "1" && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(w, "RowId"))).Select(s => DataEntityExtend.GetDynamicValue<string>(s, "RowId")).ToList();
            // 如果没有符合条件的行，弹框提示后，不触动均化分录方法
            if (ListUtils.IsEmpty(rows))
            {
                View.ShowMessage(ResManager.LoadKDString("没有符合可均化条件的行,请选择非【不均化】或非【关闭】的行进行操作!", "015098000017211", SubSystemType.MFG, new object[0]));
                isOk = false;
                return isOk;
            }
            long fOrgId = Convert.ToInt64(this.View.Model.DataObject["ForeOrgId_Id"]);

            OperateResultCollection operateResultCollections = PlanForecastServiceHelper.AveraValidation(this.View.Context, rows, fOrgId, this.currentDate);
            if (!ListUtils.IsEmpty(operateResultCollections))
            {
                isOk = false;
                this.View.ShowOperateResult(operateResultCollections, "BOS_BatchTips");
                return isOk;
            }
            #endregion

            #region 按物料均化-均化分录

            // Insertion at each source row's index leaves the source row just after its new rows,
            // ready for removal below.
            Dictionary<DynamicObject, List<DynamicObject>> rowsData = PlanForecastServiceHelper.ForecastAvera(this.View.Context, fOrgId, rows);
            var entrys = this.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;
            // 插入分录
            foreach (var item in rowsData)
            {
                var index = entrys.IndexOf(item.Key);
                foreach (var newEntry in item.Value)
                {
                    entrys.Insert(index, newEntry);
                    index++;
                }
            }
            // 去除源分录
            foreach (var item in rowsData)
            {
                entrys.Remove(item.Key);
            }
            if (!ListUtils.IsEmpty(rowIds))//均化时若存在套件父项的物料行被均化，则删除全部关联套件子项
            {
                for (int i = entrys.Count - 1; i >= 0; i--)
                {
                    string parentRowId = DataEntityExtend.GetDynamicValue<string>(entrys[i], "ParentRowId");
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRowId) && rowIds.Contains(parentRowId))
                    {
                        entrys.RemoveAt(i);
                    }
                }
            }
            int index2 = 1;
            //更改计划条目的行SEQ
            foreach (DynamicObject item in entrys)
            {
                item["Seq"] = index2;
                index2++;
            }
            this.View.Model.DataChanged = true;
            this.View.UpdateView("FEntity");
            #endregion

            return isOk;
        }

        /// <summary>
        /// Collects the selected rows in ascending order, skipping rows marked not to average ("N")
        /// and rows that are not open. A suite parent and its children count as one unit: whichever
        /// is met first is kept and the other is skipped. Example: a parent at row 1 and its child
        /// at row 2, both selected, keep only the parent.
        /// </summary>
        private List<DynamicObject> GetAveraRows()
        {
            List<DynamicObject> data = new List<DynamicObject>();

            int[] rows = View.GetControl<EntryGrid>("FEntity").GetSelectedRows();

            if (ListUtils.IsEmpty(rows))
            {
                return data;
            }

            List<int> selRows = rows.OrderBy(o => o).ToList();
            //存储父项行ID
            List<string> iDs = new List<string>();
            //存储子项行ID（套件父项与套件子项选择一个，则兼容所有）
            List<string> sonIDs = new List<string>();
            var entryData = this.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;
            foreach (var r in selRows)
            {
                var dobject = entryData[r];
                var donCH = Convert.ToString(dobject["AveraType"]);
                var dCloseStatus = Convert.ToString(dobject["FCloseStatus"]);
                if (StringUtils.EqualsIgnoreCase(donCH, "N") || !StringUtils.EqualsIgnoreCase(dCloseStatus, "A")) continue;
                string productType = DataEntityExtend.GetDynamicValue<string>(dobject, "ProductType");
                if (productType == "1")
                {
                    string rowId = DataEntityExtend.GetDynamicValue<string>(dobject, "RowId");
                    if (sonIDs.Contains(rowId))//当前套件父项的套件子项行已被选中，直接跳过，无需再添加其行ID
                    {
                        continue;
                    }
                    iDs.Add(rowId);
                }
                if (productType == "2")
                {
                    string parentRowId = DataEntityExtend.GetDynamicValue<string>(dobject, "ParentRowId");
                    if (iDs.Contains(parentRowId))//当前套件子项的父项行已被选中，直接跳过，无需再添加其父项行ID
                    {
                        continue;
                    }
                    sonIDs.Add(parentRowId);
                }
                data.Add(dobject);
            }
            return data;
        }

        /// <summary>
        /// Uses the same parent and child rule as GetAveraRows, but the only row filter is a
        /// material id of "0" instead of averaging type and close status.
        /// </summary>
        private List<DynamicObject> GetSplitRows()
        {
            List<DynamicObject> data = new List<DynamicObject>();

            int[] rows = View.GetControl<EntryGrid>("FEntity").GetSelectedRows();

            if (ListUtils.IsEmpty(rows))
            {
                return data;
            }

            List<int> selRows = rows.OrderBy(o => o).ToList();
            List<string> iDs = new List<string>();
            List<string> sonIDs = new List<string>();
            var entryData = this.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;

            foreach (var r in selRows)
            {
                var dobject = entryData[r];
                if (StringUtils.EqualsIgnoreCase(Convert.ToString(dobject["MaterialID_Id"]), "0")) continue;
                string productType = DataEntityExtend.GetDynamicValue<string>(dobject, "ProductType");
                if (productType == "1")
                {
                    string rowId = DataEntityExtend.GetDynamicValue<string>(dobject, "RowId");
                    if (sonIDs.Contains(rowId))//当前套件父项的套件子项行已被选中，直接跳过，无需再添加其行ID
                    {
                        continue;
                    }
                    iDs.Add(rowId);
                }
                if (productType == "2")
                {
                    string parentRowId = DataEntityExtend.GetDynamicValue<string>(dobject, "ParentRowId");
                    if (iDs.Contains(parentRowId))//当前套件子项的父项行已被选中，直接跳过，无需再添加其父项行ID
                    {
                        continue;
                    }
                    sonIDs.Add(parentRowId);
                }
                data.Add(dobject);
            }
            return data;
        }
        #endregion

        #region 拆分分录
        /// <summary>
        /// 按用户维护的参数进行预测分录的拆分
        /// </summary>
        /// <param name="splitRows">等待拆分的行</param>
        /// <param name="splitCount">拆分个数</param>
        /// <param name="copySplit">是否复制拆分</param>
        public Dictionary<DynamicObject, List<DynamicObject>> SplitEntry(List<DynamicObject> splitRows, int splitCount, bool copySplit)
        {
            // Returns splitCount clones for each source row. In divide mode, the quantity is
            // divided, rounded with the unit's precision and rounding type, and the base quantity
            // is recomputed through the unit conversion rate. Example: quantity 10, count 3 and
            // precision 2 give about 3.33 per row, so rounded parts may not add back to the
            // original.
            Dictionary<DynamicObject, List<DynamicObject>> data = new Dictionary<DynamicObject, List<DynamicObject>>();
            List<DynamicObject> values = new List<DynamicObject>();
            DynamicObject copyRow = null;
            foreach (var row in splitRows)
            {
                values = new List<DynamicObject>();
                // The base clone carries the adjusted quantities, and each loop clone is taken
                // from the previous one, so all of them share those values.
                copyRow = OrmUtils.Clone(row, false, true) as DynamicObject; // 复制行
                if (!copySplit) // 不复制拆分
                {
                    decimal qty = Convert.ToDecimal(row["QTY"]);
                    var qtyUnit = row["UnitID"] as DynamicObject;
                    int digit = Convert.ToInt32(qtyUnit["Precision"]);
                    string roundType = Convert.ToString(qtyUnit["RoundType"]);
                    qty = UnitConvert.RoundQty(qty / splitCount, digit, roundType);

                    var serviceArgs = new GetUnitConvertRateArgs
                    {
                        DestUnitId = Convert.ToInt64(row["BaseUnitID_Id"]),
                        SourceUnitId = Convert.ToInt64(row["UnitID_Id"]),
                        MaterialId = Convert.ToInt64(row["MaterialID_Id"])
                    };

                    var tmp = UnitConvertServiceHelper.GetUnitConvertRate(Context, serviceArgs);
                    decimal baseQty = tmp.ConvertQty(qty, "");

                    copyRow["BASEQTY"] = baseQty;
                    copyRow["QTY"] = qty;
                }

                for (int i = 0; i < splitCount; i++) // 拆分
                {
                    copyRow = OrmUtils.Clone(copyRow, false, true) as DynamicObject;
                    values.Add(copyRow);
                }
                data.Add(row, values);
            }
            return data;
        }
        #endregion
        #region 物料清单F7 
        /// <summary>
        /// 物料清单F7过滤：取交货组织下已审核的该物料BOM
        /// </summary>
        /// <param name="eRow"></param>
        /// <param name="filter"></param>
        /// <returns>返回过滤条件是否存在</returns>
        private bool GetBomIdFilter(int eRow, out string filter)
        {
            // Limits BOM choices to approved BOMs of the row material's master in the row's supply
            // org that match its aux property. When none are found the filter matches nothing.
            // Without a material no filter is added. Always returns false.
            filter = null;
            DynamicObjectCollection dySonEntry = this.View.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;
            DynamicObject dymMaterial = dySonEntry[eRow]["MaterialID"] as DynamicObject;
            if (dymMaterial == null)
            {
                return false;
            }
            // Despite its name, this local holds the material master id, which is passed to the
            // BOM lookup.
            long foreOrgId = 0;

            //物料主档ID
            foreOrgId = dymMaterial.GetDynamicValue<long>("msterID", 0);

            // 供货使用组织
            long supplyOrgId = dySonEntry[eRow].GetDynamicValue<long>("SupplyOrgId_Id", 0);

            List<long> bomIdFilter = new List<long>();
            DynamicObject dymAuxpropId = dySonEntry[eRow]["AuxPropId"] as DynamicObject;
            //获取BOM条件
            bomIdFilter = IxbeNo.MFG.ServiceHelper.ENG.BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, foreOrgId, supplyOrgId, dymAuxpropId);
            // The ids are joined into an IN list.
            if (!ListUtils.IsEmpty(bomIdFilter))
            {
                filter = string.Format(" FID IN ({0}) ", string.Join(",", bomIdFilter));
            }
            else
            {
                //没有可用BOM时不显示数据
                filter = string.Format(" FID = {0} ", 0);
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 根据辅助属性匹配BOM赋值
        /// </summary>
        /// <param name="row">行</param>
        private void AuxpropDataChanged(int row)
        {
            // Used after the aux property dialog. If the value equals the one captured before the
            // dialog, nothing happens. Otherwise the default TYBOM BOM for the material master,
            // supply org and aux property is looked up and written only when it differs from the
            // current BOM, inside BeginIniti/EndIniti, and the cell is refreshed.
            DynamicObjectCollection ForeCastEntrys = this.View.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;

            long auxpropId = ForeCastEntrys[row].GetDynamicValue<long>("AuxPropId_Id");
            if (auxpropId == lastAuxpropId)
            {
                return;
            }
            var oldBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomID", row);
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID", row);
            long fsupplyOrgId = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", row);

            var mateObj = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            long masterId = mateObj[0];

            long defaultBomId = this.GetDefaultBomKeyByAutoLoadBomPama(base.View.Context, masterId, fsupplyOrgId, auxpropId, IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse.TYBOM);
            if (defaultBomId != oldBomId)
            {
                // 解决为插件赋值是不触发
                this.View.Model.BeginIniti();
                this.View.Model.SetValue("FBomID", defaultBomId, row);
                this.View.Model.EndIniti();
                this.View.UpdateView("FBomID", row);
            }

            lastAuxpropId = auxpropId;
        }

        /// <summary>
        /// Variant used by DataChanged. It has no last-value check and passes the aux property
        /// object, falling back to the row's own, to the object overload of the BOM lookup.
        /// </summary>
        private void AuxpropDataChanged(DynamicObject newAuxpropData, int row)
        {
            DynamicObjectCollection ForeCastEntrys = this.View.Model.DataObject["PLN_FORECASTENTRY"] as DynamicObjectCollection;
            if (newAuxpropData == null)
            {
                newAuxpropData = ForeCastEntrys[row]["AuxPropId"] as DynamicObject;
            }
            var oldBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomID", row);
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID", row);
            long fsupplyOrgId = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", row);
            var mateObj = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            long masterId = mateObj[0];
            long defaultBomId = this.GetDefaultBomKeyByAutoLoadBomPama(View.Context, masterId, fsupplyOrgId, newAuxpropData, IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse.TYBOM);
            if (defaultBomId != oldBomId)
            {
                // 解决为插件赋值是不触发
                this.View.Model.BeginIniti();
                this.View.Model.SetValue("FBomID", defaultBomId, row);
                this.View.Model.EndIniti();
                this.View.UpdateView("FBomID", row);
            }
        }

        /// <summary>
        /// Builds the SQL for customer code lookups. Codes must always be effective, and are
        /// limited to the use org when the code data is org-controlled. With a material, codes of
        /// that material are allowed for no customer or for the master of the row's customer.
        /// Without one, codes for no customer or that customer are allowed, limited to materials of
        /// the org when material is org-controlled.
        /// </summary>
        private string GetMapIdFilter(long mainOrgId, long custId, long materialId, Dictionary<string, bool> baseDataNeedOrgCtrl)
        {
            bool invalid;
            // 管控组织的只能选择当前组织的
            string ret = " FEFFECTIVE='1' And ";

            // TryGetValue leaves invalid false for a missing key, so base data the service did not
            // report adds no org restriction.
            baseDataNeedOrgCtrl.TryGetValue("Sal_CustMatMappingView", out invalid);
            ret += invalid ? string.Format(" FUseOrgId={0} And ", mainOrgId) : string.Empty;

            // 客户物料只能更换同客户下的客户型号 （同技术规范）
            if (materialId > 0)
            {
                baseDataNeedOrgCtrl.TryGetValue("BD_Customer", out invalid);

                // ATO090265551客户物料只能更换同客户且客户物料有关联的且是生效的客户型号信息时
                ret += string.Format("FMATERIALID={0} AND (FCUSTOMERID=0 Or FCUSTOMERID=(SELECT FMasterId FROM t_bd_Customer WHERE FCustID={1}))", materialId, custId);
            }
            else
            {
                baseDataNeedOrgCtrl.TryGetValue("BD_MATERIAL", out invalid);
                if (invalid)
                {
                    ret += string.Format(" FMATERIALID IN ( SELECT FMATERIALID FROM t_bd_Material WHERE FUseOrgId = {0} ) AND ", mainOrgId);
                }
                baseDataNeedOrgCtrl.TryGetValue("BD_Customer", out invalid);
                ret += string.Format(" (FCUSTOMERID=0 Or FCUSTOMERID=(SELECT FMasterId FROM t_bd_Customer WHERE FCustID={0}))", custId);
            }
            return ret;
        }

        private Dictionary<string, bool> GetSalBaseDataCtrolType(Context ctx)
        {
            List<string> arrNames = new List<string>();
            arrNames.Add("BD_MATERIAL");
            arrNames.Add("BD_Customer");
            arrNames.Add("Sal_CustMatMappingView");
            var ctrolTypes = BDCommonServiceHelper.GetBaseDataControlType(ctx, arrNames);
            Dictionary<string, bool> data = new Dictionary<string, bool>();
            foreach (var item in ctrolTypes.Keys)
            {
                // Control type 2 or 3 maps to true, and any other value maps to false.
                data[item] = ctrolTypes[item] == 2 || ctrolTypes[item] == 3;
            }
            return data;
        }

        /// <summary>
        /// 通过物料反写客户型号
        /// </summary>
        /// <param name="materialId">物料</param>
        /// <param name="customerId">客户</param>
        /// <param name="saleOrgId">销售组织</param>
        private void SetRelativeCodeByMaterialId(string CustMatCodeKey, long materialId, long customerId, long saleOrgId, int row)
        {
            // Picks one customer code for the material and customer in the sales org. Codes with a
            // customer come first: among them the one flagged default, otherwise the first. Only
            // when no code has a customer is the default among all codes used, otherwise the
            // first. An empty result clears the field.
            List<CustomerMaterialResult> habe = SCGaldeRoHelperForBD.GetRelativeCodeByMaterial(base.Context, materialId, customerId, saleOrgId);
            if (habe.Count > 0)
            {
                string obj = "";
                List<CustomerMaterialResult> listCustomerMaterialResult = new List<CustomerMaterialResult>();
                foreach (CustomerMaterialResult group in habe)
                {
                    if (group.FCustId > 0)
                    {
                        listCustomerMaterialResult.Add(group);
                    }
                }

                if (!ListUtils.IsEmpty(listCustomerMaterialResult))
                {
                    foreach (CustomerMaterialResult data in listCustomerMaterialResult)
                    {
                        if (data.FDefCarry)
                        {
                            obj = data.Fid;
                            break;
                        }
                    }

                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
                    {
                        obj = listCustomerMaterialResult[0].Fid;
                    }
                }

                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
                {
                    foreach (CustomerMaterialResult serviceHelper in habe)
                    {
                        if (serviceHelper.FDefCarry)
                        {
                            obj = serviceHelper.Fid;
                            break;
                        }
                    }
                }

                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
                {
                    obj = habe[0].Fid;
                }
                // Raised before writing, so the code's change handlers do not derive the material
                // back from it.
                this.isFromMaterial = true;
                var isImportForm = this.View.OpenParameter.GetCustomParameter("IsImport");
                // In import mode, the id is stored on the row directly, without change events, and
                // only when the row index lies within the entries.
                if (!ObjectUtils.IsNullOrEmpty(isImportForm) && StringUtils.EqualsIgnoreCase(isImportForm.ToString(), "TRUE"))
                {
                    var entryKey = View.BusinessInfo.GetEntity("FEntity");
                    var tmpdata = this.View.Model.GetEntityDataObject(entryKey);
                    if(tmpdata.Count > row)//物料异常时，计划跟踪号计算异常超出分录行之后，无法获取而出错
                    {
                        DataEntityExtend.SetDynamicObjectItemValue(tmpdata[row], "MapId_Id", obj);
                    }
                }
                else
                {
                    this.View.Model.SetValue(CustMatCodeKey, obj, row);
                }                
            }
            else
            {
                this.View.Model.SetValue(CustMatCodeKey, null, row);
            }
        }

        /// <summary>
        /// 按参数自动加载默认BOM，未启用时返回0
        /// </summary>
        protected virtual long GetDefaultBomKeyByAutoLoadBomPama(Context ctx, long masterId, long lOrgId, long auxpropId, IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse firstBomUse)
        {
            // Returns 0 when automatic loading is off, and callers write that value to FBomID,
            // which clears it.
            if (!isAutoLoadDefaultBomId)
            {
                return 0L;
            }
            return IxbeNo.MFG.ServiceHelper.ENG.BOGaldeRoHelper.GetDefaultBomKey(ctx, masterId, lOrgId, auxpropId, firstBomUse);
        }

        /// <summary>
        /// 按参数自动加载默认BOM（按辅助属性数据），未启用时返回0
        /// </summary>
        protected virtual long GetDefaultBomKeyByAutoLoadBomPama(Context ctx, long masterId, long lOrgId, DynamicObject auxpropObject, IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMUse firstBomUse)
        {
            // Same gate as the id overload, for lookups by aux property object.
            if (!isAutoLoadDefaultBomId)
            {
                return 0L;
            }
            return IxbeNo.MFG.ServiceHelper.ENG.BOGaldeRoHelper.GetDefaultBomKey(ctx, masterId, lOrgId, auxpropObject, firstBomUse);
        }

        // 默认值优先级规则：用户选择 > 交易类型最近数据 
        // 用户变更交易类型时，需要刷新单据类型，且保留用户变更值
        private void SetDefaultBillTypeByParam(bool isUpdate = true)
        {
            // Finds the first bill type row flagged default in the form's parameter data; with
            // none, nothing changes. After model creation, it gives way to a DefaultBillTypeId or
            // BillTypeId passed on opening. Before the New operation, a passed BillTypeId wins,
            // and the value is set in initialization mode.
            var billTypeIdParam = this.View.OpenParameter.GetCustomParameter("BillTypeId");

            var billTypeParams = this.View.Model.ParameterData.GetDynamicObjectItemValue<DynamicObjectCollection>(option_entity_billType);
            if (ListUtils.IsEmpty(billTypeParams))
            {
                return;
            }

            // 获取默认单据类型参数列
            var defaultBillTypes = billTypeParams.Where<DynamicObject>(item => System.Convert.ToBoolean(item[this.option_field_isDefault]));
            var defaultBillType = defaultBillTypes.FirstOrDefault();
            if (defaultBillType == null)
            {
                return;
            }
            string billTypeId = defaultBillType.GetDynamicObjectItemValue<string>(option_field_billTypeId);

            if (isUpdate)
            {
                // 使用默认单据类型参数更新单据类型
                if (!string.IsNullOrWhiteSpace(this.View.OpenParameter.DefaultBillTypeId))
                {
                    // 单据带了默认参数时，不做处理
                    return;
                }
                if (billTypeIdParam != null)
                {
                    // 新增单据时参数传入了单据类型ID，不做处理
                    return;
                }

                this.View.Model.SetValue("FBillTypeID", billTypeId);
            }
            else
            {
                if (billTypeIdParam != null)
                {
                    // 新增单据时参数传入了单据类型ID，使用传入的单据类型
                    billTypeId = billTypeIdParam.ToString();
                }

                this.Model.BeginIniti();
                // 使用默认单据类型参数新建单据类型
                this.View.Model.SetValue("FBillTypeID", billTypeId);
                this.Model.EndIniti();
            }
        }
    }
}
