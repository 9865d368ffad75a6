/*
 * Edits a change bill for production material lists whose detail grid, FEntity, holds rows tagged
 * by change type, and reacts to form events to lock, colour and fill those rows. Rows take order
 * and list data from a chosen production material list: typed by number (checked in
 * BeforeUpdateValue, applied in DataChanged through suitPPBomInfo), picked from a list, pushed in
 * by the replace conversion, or batch-filled from the focused row. A new row can be expanded one
 * BOM level into child rows, using fields that BomExpand sets before FillBomChildData runs.
 * ppbomIsogeny carries paired rows from the delete click to the after-click handler that removes
 * their partners.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Common.BusinessEntity.PRD;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using BomExpandResult = IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BomExpandResult;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// 生产用料清单变更单插件
	/// </summary>
	[Description("生产用料清单变更单维护插件")]
	public class PPBOMChangeEdit : BasePPBOMCommonEdit
	{
        /// <summary>
        /// 符合条件的生产用料清单
        /// </summary>
        private DynamicObjectCollection suitPPBomInfo;

        /// <summary>
        /// BOM展开参数
        /// </summary>
        protected IxbeNo.Core.MFG.ENG.ParamOption.MemBomExpandOption_ForPSV memBomExpandOption;

        /// <summary>
        /// 是否正在展开
        /// </summary>
        private bool IsExpand;

        /// <summary>
        /// 是否正在替换
        /// </summary>
        private bool isReplace;

        /// <summary>
        /// 生产订单类型集合缓存
        /// </summary>
        private DynamicObjectCollection _moTypeCollection;

        /// <summary>
        /// 待删除的同位行（用料清单分录ID，用料清单分录序号）
        /// </summary>
        private Dictionary<long, int> ppbomIsogeny = new Dictionary<long, int>();

        /// <summary>
        /// BOM展开子项集合
        /// </summary>
        protected List<BomExpandResult> bomQueryChildItems = new List<BomExpandResult>();

		/// <summary>
		/// 生产用料清单变更单类型集合
		/// </summary>
		private DynamicObjectCollection MoTypeCollection { get { return GetMoTypeCollection(); } }
        
        /// <summary>
        /// 需要展开的物料ID
        /// </summary>
        private long materialId
        {
            // Holds the material of the row being expanded. BomExpand sets it, and
            // RefreshPPBomEntityDetail skips any expansion result with this same material, so the
            // parent does not come back among its own children.
            get; set;
        }  
      
        /// <summary>
        /// 生产用料清单编号
        /// </summary>
        private string ppbomNo
        {
            // Holds the production material list number of the row being expanded. GetPPBomEntity
            // reads it for each child row that the expansion adds, so every child row is looked up
            // against the same list number as the parent row.
            get; set;
        }
                                                                                                                                                                                  
        /// <summary>
        /// 是否存在空行
        /// </summary>
        private bool isValidateEmptyRow
        {
            // Set by BomExpand before any child row is created and read by AddExpandRToPPBOMEntrys
            // to pick the row that receives mapped data. It is true when any row had no material
            // at that moment.
            get; set;
        }

        /// <summary>
        /// 重写初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The base class initialises first; the BOM expansion option built below then lives
            // for this form instance and is reused by every expansion on it.
            base.OnInitialize(e);
            // ExpandLevelTo 1 limits results to direct children. Virtual materials are neither
            // expanded nor removed, outsourced parts are not shown, parent and child yield rates
            // are taken into account and substitution is not. The expansion id is a new sequential
            // GUID, so each form instance has its own id.
            this.memBomExpandOption = new IxbeNo.Core.MFG.ENG.ParamOption.MemBomExpandOption_ForPSV();
            this.memBomExpandOption.ExpandLevelTo = 1;
            this.memBomExpandOption.ExpandVirtualMaterial = false;
            this.memBomExpandOption.DeleteVirtualMaterial = false;
            this.memBomExpandOption.IsShowOutSource = false;
            this.memBomExpandOption.BomExpandId = SequentialGuid.NewGuid().ToString();
            this.memBomExpandOption.ParentCsdYieldRate = true;
            this.memBomExpandOption.ChildCsdYieldRate = true;
            this.memBomExpandOption.CsdSubstitution = false;
            DateTime needDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FNeedDate2");
            // The validity date is the server's system date rather than the bill's need date, so
            // BOM versions are chosen by what is valid on the current day.
            this.memBomExpandOption.ValidDate = new DateTime?(MFGServiceHelper.GetSysDate(this.Context));
        }

        /// <summary>
        /// 重写数据绑定前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // FChangeType is handed to the grid's simplified-column setting before data is bound
            // to the grid.
            this.View.GetControl<EntryGrid>("FEntity").SetSimplizationColumns(new List<string>
            {
                "FChangeType"
            });
            // Rows without material but with a list entry sequence are removed before binding, so
            // the grid is bound without them.
            DelInvalidRow();
        }

        /// <summary>
        /// 删除无效行
        /// </summary>
        private void DelInvalidRow()
        {
            // A bill with zero or one row returns here, so a single row stays even when it has no
            // material.
            int rowCount = this.Model.GetEntryRowCount("FEntity");
            if (rowCount <= 1)
            {
                return;
            }
            DynamicObjectCollection ppbomEntity = this.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            // A row counts as invalid when its material id is zero or missing and its list entry
            // sequence is positive; rows with no material and no sequence stay. The query is
            // deferred, so Count and each ElementAt re-read the live entry collection.
            var invalidRows = from w in ppbomEntity
                              where w.GetDynamicObjectItemValue<long>("MaterialID_Id", 0) <= 0 && w.GetDynamicObjectItemValue<int>("PPBOMEntrySeq", 0) > 0
                              select w;

            //loop all invalid row and delete them
            for (int row = invalidRows.Count() - 1; row >= 0; row--)
            {
                // Seq is 1-based, so Seq minus one is the grid index. Example: matches at Seq 3
                // and Seq 7 are deleted at index 6 first and then at index 2; walking from the
                // last match backwards means each deletion only touches rows after the ones still
                // to be deleted.
                var seq = invalidRows.ElementAt(row).GetDynamicObjectItemValue<int>("Seq", 0) - 1;
                this.Model.DeleteEntryRow("FEntity", seq);
            }
        }

        /// <summary>
        /// 重写数据绑定后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The header workshop can be edited only while no row carries a production material
            // list number. The same line runs again after every action that can add or clear such
            // numbers, so this lock follows the rows.
            this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
            // Editors are locked first and row colours set after, on the freshly bound data.
            this.LockEntity();
            SetEntityColor();
            string documentStatus = MFGBillUtil.GetValue<string>(this.Model, "FDocumentStatus");
            // Difference marking between paired rows runs only when the document status is "C" or
            // "B"; in other statuses only the row colouring from SetEntityColor applies.
            if (StringUtils.EqualsIgnoreCase(documentStatus, "C") || StringUtils.EqualsIgnoreCase(documentStatus, "B"))
            {
                this.SetColorForEntry();
            }
        }
     
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
            // The operation code is upper-cased before matching, so the case labels below match
            // however the code is written in the form's metadata.
            switch (e.Operation.FormOperation.Operation.ToUpperInvariant())
            {
                case "RESERVELINKQUERYOP":
                    // The standard reservation link query is cancelled and a form is opened
                    // instead, given the row material field FMaterialID2, the PRD_PPBOM form id,
                    // the grid key and the row fields holding list id and list entry id.
                    e.Cancel = true;
                    ReserveLinkQueryPlugIn reserveLinkQueryPlugIn = new ReserveLinkQueryPlugIn(this.View, "FMaterialID2", "PRD_PPBOM", "FEntity", "PPBOMId", "PPBOMEntryId");
                    reserveLinkQueryPlugIn.ShowForm();
                    break;
                case "SAVE":
                    // Dirty tags gathered by RecordEntityDataDirtyTag in DataChanged are handed to
                    // the save operation through the option variable DataDirtyTagList.
                    e.Option.SetVariableValue("DataDirtyTagList", this.DataDirtyTagList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 重写操作后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Runs after every operation, whether it succeeded or not, so the header workshop lock
            // matches the rows after saves, submits and other actions.
            this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
            if (StringUtils.EqualsIgnoreCase(e.Operation.Operation, "Submit") || StringUtils.EqualsIgnoreCase(e.Operation.Operation, "Audit"))
            {
                // Difference colours are reapplied only after a Submit or Audit that succeeded; a
                // failed one leaves the grid as it was.
                if(e.OperationResult.IsSuccess)
                {
                    this.SetColorForEntry();
                }                
            }
        }

        /// <summary>
        /// 判断一张用料清单变更单是否存在已录入生产用料清单编号的数据
        /// </summary>
        /// <returns></returns>
        private bool IsExistData()
        {
            // Returns true as soon as one row of the first entry entity has a non-empty list
            // number; an empty collection, or rows that all have blank numbers, give false, which
            // re-enables the header workshop.
            DynamicObjectCollection ppbomCollection = this.GetFirstEntityData();
            if(ListUtils.IsEmpty(ppbomCollection))
            {
                return false;
            }
            var data = from w in ppbomCollection
                       where !StringUtils.IsEmpty(w.GetDynamicObjectItemValue<string>("PPBOMNo", null))
                       select w;
            if (ListUtils.IsEmpty(data))
            {
                return false;
            }
            return true;
        }

        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            //除了替换物料外其它情况都能加行
            if (!this.isReplace)
            {
                LockEntity();
            }
        }

        /// <summary>
        /// 锁定分录
        /// </summary>
        private void LockEntity()
        {
            // Sets editor states row by row from each row's change type. It is called after
            // binding and after every action that adds, fills or copies rows, so locks follow the
            // current data.
            Entity ppBomEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection ppBomEntityData = this.Model.GetEntityDataObject(ppBomEntity);
            // Plan strategies are fetched only for the distinct materials on rows whose ChangeType
            // is the string "3", in one call. When there are none the dictionary stays empty, and
            // the MTO number editor is left as it was in the loop below.
            List<DynamicObject> entryDatas = ppBomEntityData.Where(w => w.GetDynamicValue<string>("ChangeType", null) == "3").ToList();
            var dicMfgPolicy = new Dictionary<long, DynamicObject>();
            if (!ListUtils.IsEmpty(ppBomEntityData))
            {
                var materialIds = entryDatas.Select(s => s.GetDynamicValue<long>("MaterialID_Id", 0)).Distinct().ToList();
                if (!ListUtils.IsEmpty(materialIds))
                {
                    dicMfgPolicy = PlanForecastServiceHelper.GetMaterialPlanStratgy(this.Context, materialIds);
                }
            }
            int count = this.Model.GetEntryRowCount("FEntity");
            Enu_CHType changeType = Enu_CHType.AddNew;
            for (int i = 0; i < count; i++)
            {
                // The change type is read as an int and cast to Enu_CHType; a row whose type
                // matches none of the three branches is not touched.
                changeType = (Enu_CHType)MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", i, 0, null);
                if (changeType == Enu_CHType.AddNew)
                {
                    // An AddNew row has material and unit locked only when it was loaded from the
                    // database and the document status is not "Z"; rows added in this session, or
                    // any row while the status is "Z", stay editable.
                    bool fromDatabase = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity"), i).DataEntityState.FromDatabase;
                    if (fromDatabase && !MFGBillUtil.GetValue<string>(this.View.Model, "FDocumentStatus").Equals("Z", StringComparison.OrdinalIgnoreCase))
                    {
                        this.View.GetFieldEditor("FMaterialID2", i).Enabled = false;
                        this.View.GetFieldEditor("FUnitID2", i).Enabled = false;
                    }
                }
                else if (changeType == Enu_CHType.Change)
                {
                    // A Change row is locked as a whole through LockEntityRow, with an empty list
                    // passed for the field list argument.
                    MFGBillUtil.LockEntityRow(this.View, i, "FEntity", new List<string>());
                }
                else if (changeType == Enu_CHType.Changed)
                {
                    // A Changed row keeps material, list number, unit and the insert-row field
                    // read-only.
                    this.View.GetFieldEditor("FMaterialID2", i).Enabled = false;
                    this.View.GetFieldEditor("FPPBOMNo", i).Enabled = false;
                    this.View.GetFieldEditor("FUnitID2", i).Enabled = false;
                    this.View.GetFieldEditor("FInsertRow", i).Enabled = false;
                    long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID2", i);
                    DynamicObject dicPolicy;
                    if (dicMfgPolicy.TryGetValue(materialId, out dicPolicy) && dicPolicy != null)
                    {
                        // A missing FPLANMODE counts as "0". Plan mode "0" disables the MTO number
                        // editor and any other value enables it; for example plan mode "1" lets
                        // the user type an MTO number on that row. Rows whose material has no
                        // fetched policy keep the editor state they had.
                        string planmode = dicPolicy["FPLANMODE"].IsNullOrEmpty() ? (0).ToString() : dicPolicy["FPLANMODE"].ToString();
                        if (planmode.Equals((0).ToString()))
                        {
                            this.View.GetFieldEditor("FMTONO", i).Enabled = false;
                        }
                        else
                        {
                            this.View.GetFieldEditor("FMTONO", i).Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置分录颜色
        /// </summary>
        private void SetEntityColor()
        {
            // Collects pairs of row index and colour for every row whose change type reads as 3
            // and sets them in one grid call. With no such rows the grid is not called, so colours
            // set earlier are not cleared.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            int totalRows = this.Model.GetEntryRowCount("FEntity");
            for (int i = 0; i < totalRows; i++)
            {
                int changeType = MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", i, 0, null);
                if (changeType == 3)
                {
                    list.Add(new KeyValuePair<int, string>(i, "#FFFFC0"));
                }
            }
            if (list.Count<KeyValuePair<int, string>>() > 0)
            {
                EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FEntity");
                entryGrid.SetRowBackcolor(list);
            }
        }

        /// <summary>
        /// 工具栏按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string barItemKey = e.BarItemKey;
            // Only the pull button is checked here: without a production organisation
            // ValidatePrdOrg shows its message and the pull is cancelled.
            if (barItemKey != null && barItemKey == "tbPull")
            {
                //必填项验证未通过
                if (!this.ValidateMustInputField())
                {
                    e.Cancel = true;
                }
            }
        }

        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // tbChange and tbDeleteEntry let the default action run after their own checks; batch
            // fill cancels the default only when it handled the focused column itself.
            switch (e.BarItemKey)
            {
                case "tbExpand":
                    this.BomExpand();
                    break;
                case "tbReplace":
                    // Replace needs a production organisation because the list picker's filter is
                    // built from it.
                    if (this.ValidateMustInputField())
                    {
                        this.Repalce();
                    }
                    break;
                case "tbMustModify":
                    this.MustQtyModify(e);
                    break;
                case "tbCopyRow":
                    this.CopyEntryRow();
                    break;
                case "tbChange":
                    // The change action goes ahead only when the production organisation is
                    // filled; otherwise the click is cancelled.
                    e.Cancel = !this.ValidateMustInputField();
                    break;
                case "tbDeleteEntry":
                    // Paired rows are recorded before the default delete removes the selection;
                    // AfterEntryBarItemClick then deletes their partners from what was recorded
                    // here.
                    this.SetIsogenyRow();
                    break;
                case "tbEntryBatchFill":
                // 当列为物料编码、分子、分母、固定损耗、损耗率、生产用料清单编号时，进行批量填充                               
                var barItemKey = this.View.GetControl<EntryGrid>("FEntity").GetFocusField().ToString();    // 当前列的ID                  
                    // Batch fill is handled here only for material, numerator, denominator, fixed
                    // scrap, scrap rate and list number columns; for any other focused column the
                    // click is not cancelled and the default batch fill applies.
                    if (StringUtils.EqualsIgnoreCase(barItemKey, "FMaterialID2") || StringUtils.EqualsIgnoreCase(barItemKey, "FNumerator") || StringUtils.EqualsIgnoreCase(barItemKey, "FDenominator") || StringUtils.EqualsIgnoreCase(barItemKey, "FFixScrapQty") || StringUtils.EqualsIgnoreCase(barItemKey, "FScrapRate") || StringUtils.EqualsIgnoreCase(barItemKey, "FPPBOMNo"))
                    {
                        int currentRow = this.View.GetControl<EntryGrid>("FEntity").GetFocusRowIndex();
                        // Seq is 1-based, so the focused index plus one is the focused row's Seq.
                        // Example: focus on index 2 gives Seq 3, and the candidates are rows with
                        // Seq 4 and higher.
                        int currentBatchFillSeq = currentRow + 1;                    // 当前行序号                          
                        Enu_CHType changeType = (Enu_CHType)MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", currentRow, 0, null);    // 当前行类型
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");       // 生产用料清单变更单子项明细分录
                        DynamicObjectCollection entityData = this.Model.GetEntityDataObject(entity);    // 生产用料清单变更单子项明细分录数据集
                        // The default candidates are later rows with the same change type as the
                        // focused one; the material and list number branches replace this set with
                        // narrower ones.
                        List<DynamicObject> entryData = entityData.Where(w => w.GetDynamicValue<int>("Seq", 0) > currentBatchFillSeq 
                        && w.GetDynamicValue<int>("ChangeType", 0) == (int)changeType).ToList(); // 批量填充数据集，保存的是序号在当前行序号之后且类型相同的分录数据
                        long lastFMaterialID2 = 0;      // 物料 
                        decimal lastValue = 0;          // 分子，分母，分子分母， 固定损耗，损耗率
                        DynamicObject ppbomData = null; // 生产用料清单数据 
                        if (StringUtils.EqualsIgnoreCase(barItemKey, "FMaterialID2"))
                        {
                            long srcPPBOMID = MFGBillUtil.GetValue<long>(this.View.Model, "FSrcPPBOMID", currentRow, 0, null);
                            // Material fill works only from an AddNew row that has a source list
                            // id, such as rows made by CopyEntryRow or Repalce, which set
                            // FSrcPPBOMID; its targets are later AddNew rows that also carry a
                            // source list id.
                            if (changeType != Enu_CHType.AddNew || srcPPBOMID == 0)
                            {
                                this.View.ShowMessage(ResManager.LoadKDString("焦点所在行的子项明细分录变更类型不为新增且不是替换物料，不允许批量填充", "015078000038965", SubSystemType.MFG, new object[0]), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                                return;
                            }
                            lastFMaterialID2 = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID2", currentRow, 0, null);
                            entryData = entityData.Where(w => w.GetDynamicValue<int>("Seq", 0) > currentBatchFillSeq 
                            && w.GetDynamicValue<int>("ChangeType", 0) == (int)Enu_CHType.AddNew && w.GetDynamicValue<long>("SrcPPBOMID", 0)!=0).ToList();
                        }
                        else if (StringUtils.EqualsIgnoreCase(barItemKey, "FPPBOMNo"))
                        {
                            // List number fill loads the whole list bill named by the focused
                            // row's FPPBOMId and applies it to later AddNew rows without a source
                            // list id, so rows from copy or replace keep their own list.
                            var lastFPPBOMId = MFGBillUtil.GetValue<long>(this.Model, "FPPBOMId", currentRow, 0, null);    // 生产用料清单编号ID
                            var formMeta = MetaDataServiceHelper.GetFormMetaData(this.Context, "PRD_PPBOM");                // 生产用料清单编辑界面元数据
                            ppbomData = BusinessDataServiceHelper.LoadSingle(this.Context, lastFPPBOMId, formMeta.BusinessInfo.GetDynamicObjectType());   // 生产用料清单编号数据 
                            entryData = entityData.Where(w => w.GetDynamicValue<int>("Seq", 0) > currentBatchFillSeq 
                             && w.GetDynamicValue<int>("ChangeType", 0) == (int)Enu_CHType.AddNew && w.GetDynamicValue<long>("SrcPPBOMID", 0) == 0).ToList();
                        }
                        else
                        {
                            // For the numeric columns a Change row may not be the source;
                            // otherwise the focused value is read as a decimal and written to
                            // every candidate row.
                            if (changeType == Enu_CHType.Change)   // 焦点所在行的子项明细分录变更类型是变更前，不允许批量填充                             
                            {
                                this.View.ShowMessage(ResManager.LoadKDString("焦点所在行的子项明细分录变更类型是变更前，不允许批量填充", "015078000039200", SubSystemType.MFG, new object[0]), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                                return;
                            }
                            lastValue = MFGBillUtil.GetValue<decimal>(this.View.Model, barItemKey, currentRow);             // 对象：选中的分录         
                        }
                        foreach (DynamicObject changeEntryData in entryData)
                        {
                            // Candidate rows without material are skipped in all three variants.
                            if (changeEntryData.GetDynamicObjectItemValue<long>("MaterialID_Id", 0) != 0)
                            {
                                // IndexOf gives the row's position in the live entry collection,
                                // which is the index SetValue expects.
                                int fillingIndex = entityData.IndexOf(changeEntryData);
                                if (StringUtils.EqualsIgnoreCase(barItemKey, "FMaterialID2"))
                                {
                                    this.Model.SetValue("FMaterialID2", lastFMaterialID2, fillingIndex);
                                }
                                else if (StringUtils.EqualsIgnoreCase(barItemKey, "FPPBOMNo"))
                                {
                                    this.SetValueForSelectedPPBom(ppbomData, fillingIndex);
                                }
                                else
                                {
                                    this.Model.SetValue(barItemKey, lastValue, fillingIndex);
                                }
                            }
                        }
                        // Cancelling stops the default batch fill from also running after the
                        // custom one.
                        e.Cancel = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 根据分录序号填充生产用料清单数据
        /// </summary>
        /// <param name="ppbomData"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private void SetValueForSelectedPPBom(DynamicObject ppbomData, int row)
        {
            // Copies header data of the given list bill onto one row: order number, entry,
            // sequence and id, parent material, entrust organisation, list number and id, produce
            // quantity, unit and workshop.
            PPBomBillView ppbomEntrty = new PPBomBillView(ppbomData);
            // 设置生产订单信息
            this.Model.SetValue("FMoBillNo1", ppbomEntrty.MOBillNO, row);
            this.Model.SetValue("FMoEntryId1", ppbomEntrty.MOEntryID, row);
            this.Model.SetValue("FMoEntrySeq1", ppbomEntrty.MOEntrySeq, row);
            this.Model.SetValue("FMoId1", ppbomEntrty.MoId, row);
            this.Model.SetValue("FParentMaterial", ppbomEntrty.MaterialID_Id, row);
            this.Model.SetValue("FPEntrustOrgId", ppbomEntrty.EntrustOrgId_Id, row);
            // The order type's bill-type parameters decide IsEntrust, with false when the flag is
            // missing; entrust order types set the supply mode to "B".
            var moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", ppbomEntrty.MOType_Id);
            var isEntrust = moTypeEntity.GetDynamicValue<bool>("IsEntrust", false);
            if (isEntrust)
            {
                this.Model.SetValue("FSupplyMode", "B", row);
            }
            this.Model.SetValue("FPPBOMNo", ppbomEntrty.BillNo, row);
            this.Model.SetValue("FPPBOMId", ppbomEntrty.Id, row);
            this.Model.SetValue("FProduceQty", ppbomEntrty.Qty, row);
            this.Model.SetValue("FProduceUnit", ppbomEntrty.UnitID_Id, row);
            this.Model.SetValue("FWorkshopID1", ppbomEntrty.WorkshopID_Id, row);
            // After the values are written, the need date default is set, the grid is redrawn and
            // row locks are reapplied.
            this.SetNeedDateDef(row);
            this.View.UpdateView("FEntity");
            LockEntity();
        }

        /// <summary>
        /// 子项明细复制行处理
        /// </summary>
        private void CopyEntryRow()
        {
            Entity ppBomEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            // Works on the grid selection: a negative first index stops the copy, and more than
            // one selected row is refused with a message.
            int[] rows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            if(rows[0] < 0)
            {
                return;
            }
            if(rows.Length>1)
            {
                this.View.ShowMessage(ResManager.LoadKDString("不支持批量复制行操作", "015078000038966", SubSystemType.MFG), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return;
            }
            
            int row = rows[0];
            int focusRow = 0;
            int changeType = MFGBillUtil.GetValue<int>(this.Model, "FChangeType", row, 0, "FEntity");
            var masterId = MFGBillUtil.GetValue<long>(this.Model, "FPPBOMId", row, 0, "FEntity");
            var masterEntryId = MFGBillUtil.GetValue<long>(this.Model, "FPPBOMEntryId", row, 0, "FEntity");
            // Rows whose change type is 1 are copied directly below themselves, and the focus
            // later moves to that new index.
            if (changeType == 1)
            {
                focusRow = row+1;
                this.Model.BeginIniti();
                this.Model.CopyEntryRow("FEntity", row, row + 1);
                this.Model.EndIniti();
                // The copy's index is read as the current row after CopyEntryRow. Its must
                // quantity comes from the source row, and FSrcPPBOMID and FSrcPPBOMEntryId point
                // to the source row's list and list entry, linking the copy back to them.
                int copyIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                decimal mustQty = MFGBillUtil.GetValue<decimal>(this.Model, "FMustQty", row, 0, "FEntity");
                this.Model.SetValue("FMustQty", mustQty, copyIndex);
                this.Model.SetValue("FSrcPPBOMID", masterId, copyIndex);
                this.Model.SetValue("FSrcPPBOMEntryId", masterEntryId, copyIndex);
                decimal numerator = MFGBillUtil.GetValue<decimal>(this.Model, "FNumerator", row);//分子
                decimal denominator = MFGBillUtil.GetValue<decimal>(this.Model, "FDenominator", row);//分母
                // After CopyEntryRow the copy already holds the numerator; writing zero and then
                // the numerator makes the last write a change from zero rather than a repeat of
                // the same value, and the denominator follows.
                this.Model.SetValue("FNumerator", 0, copyIndex);
                this.Model.SetValue("FNumerator", numerator, copyIndex);
                this.Model.SetValue("FDenominator", denominator, copyIndex);
            }
            else
            {
                // Other rows are placed after their group. All rows with the same list entry id
                // and entry sequence are collected, and the largest Seq, being 1-based, equals the
                // index just past the last of them. Example: group rows at Seq 4 and 5 give
                // copyToRow 5, so the copy lands at index 5, after both.
                var seq = MFGBillUtil.GetValue<int>(this.Model, "FPPBOMEntrySeq", row, 0, "FEntity");
                var insertRows = this.Model.GetEntityDataObject(ppBomEntity).Where(w => w.GetDynamicValue<long>("PPBOMEntryId", 0) == masterEntryId && w.GetDynamicValue<int>("PPBOMEntrySeq", 0) == seq).ToList();
                int copyToRow = insertRows.Max(m => m.GetDynamicValue<int>("Seq", 0));
                focusRow = copyToRow;
                this.Model.BeginIniti();
                this.Model.CopyEntryRow("FEntity", row, copyToRow);
                this.Model.EndIniti();
                // Same follow-up as the first branch: must quantity, source list links, numerator
                // and denominator are written to the copied row.
                int copyIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                decimal mustQty = MFGBillUtil.GetValue<decimal>(this.Model, "FMustQty", row, 0, "FEntity");
                this.Model.SetValue("FMustQty", mustQty, copyIndex);
                this.Model.SetValue("FSrcPPBOMID", masterId, copyIndex);
                this.Model.SetValue("FSrcPPBOMEntryId", masterEntryId, copyIndex);
                decimal numerator = MFGBillUtil.GetValue<decimal>(this.Model, "FNumerator", row);//分子
                decimal denominator = MFGBillUtil.GetValue<decimal>(this.Model, "FDenominator", row);//分母
                this.Model.SetValue("FNumerator", 0, copyIndex);
                this.Model.SetValue("FNumerator", numerator, copyIndex);
                this.Model.SetValue("FDenominator", denominator, copyIndex);
            }
            // Redraw, header workshop lock, row locks and colours are recomputed once, then focus
            // moves to where the copy was inserted.
            this.View.UpdateView("FEntity");
            this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
            this.LockEntity();
            this.SetEntityColor();
            this.View.SetEntityFocusRow("FEntity", focusRow);
        }

        /// <summary>
        /// 替换
        /// </summary>
        private void Repalce()
        {
            // The picker lists only bills in status "C" of this production organisation, limited
            // to the header workshop when one is set, and to the order types and order entry
            // states from the filter helpers. The rework clause here is the overload without a
            // row.
            long workShop = MFGBillUtil.GetValue<long>(this.Model, "FWorkshopID", -1, 0, null);
            ListSelBillShowParameter parameter = new ListSelBillShowParameter
            {
                FormId = "PRD_PPBOM",
                ParentPageId = this.View.PageId,
                IsShowApproved = true,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                IsLookUp = true,
                UseOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null),
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format("FDocumentStatus='{0}' AND FPrdOrgId={1} AND {2} AND {3} AND {4} AND {5}", new object[]
                    {
                        'C',
                        MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null),
                        workShop>0 ? " FWorkshopID = "+ workShop : " 1=1 ",
                        this.GetMoReworkTypeFilter(),
                        this.GetMoTypeFilter(),
                        this.GetMoEntryStatusFilter()
                    }),
                    OrderBy = " FBILLNO DESC "
                }
            };
            // The callback runs after the picker closes; a null result, null data or zero rows do
            // nothing.
            this.View.ShowForm(parameter, delegate (FormResult result)
            {
                if (result != null && result.ReturnData != null && ((ListSelectedRowCollection)result.ReturnData).Count > 0)
                {
                    ListSelectedRowCollection rows = (ListSelectedRowCollection)result.ReturnData;
                    if (ListUtils.IsEmpty<ListSelectedRow>(rows))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择生产用料清单", "015078000038967", SubSystemType.MFG, new object[0]), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                        return;
                    }
                    long pk = 0L;
                    // When the first row's entry key parses to zero or less, the list was used
                    // without entry detail and nothing is pushed; a key that does not parse passes
                    // this check.
                    if (long.TryParse(rows[0].EntryPrimaryKeyValue, out pk) && pk <= 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("生产用料清单列表过滤界面未勾选子项明细", "015078000038968", SubSystemType.MFG, new object[0]), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                        return;
                    }
                    List<DynamicObject> expandData = new List<DynamicObject>();
                    // The selected entries are converted by the rule with id PRD_PPBOM2PPBOMCHANGE
                    // into new change bills of this bill's type, with permission checked during
                    // the push. Without that rule expandData stays empty and the callback ends.
                    List<ConvertRuleElement> rules = ConvertServiceHelper.GetConvertRules(this.Context, "PRD_PPBOM", "PRD_PPBOMChange");
                    var convertRuleElement = rules.Where(e => e.Id.Equals("PRD_PPBOM2PPBOMCHANGE")).FirstOrDefault();
                    if (convertRuleElement != null && !ListUtils.IsEmpty(rows))
                    {
                        string targetBillType = MFGBillUtil.GetValue<string>(this.Model, "FBillType");
                        PushArgs args = new PushArgs(convertRuleElement, rows.ToArray())
                        {
                            TargetBillTypeId = targetBillType
                        };
                        OperateOption option = OperateOption.Create();
                        option.SetVariableValue("ValidatePermission", true);
                        ConvertOperationResult pushResult = ConvertServiceHelper.Push(this.Context, args, option);
                        DynamicObject[] mtrList = pushResult.TargetDataEntities.Select((ExtendedDataEntity p) => p.DataEntity).ToArray<DynamicObject>();
                        expandData.AddRange(mtrList);
                    }
                    if (!ListUtils.IsEmpty(expandData))
                    {
                        this.isReplace = true;
                        // Rows of each generated bill are moved into this bill's entry collection.
                        // totalRow starts at the current row count and gives each added row the
                        // next Seq; for example with 4 rows the first added row gets Seq 5.
                        var ppbomChangeEntry = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                        var ppbomEntityInfo = this.View.BusinessInfo.GetEntity("FEntity");
                        int totalRow = this.Model.GetEntryRowCount("FEntity");
                        foreach (DynamicObject dyEnt in expandData)
                        {
                            DynamicObjectCollection ppbomChEntrty = dyEnt.GetDynamicValue<DynamicObjectCollection>("PPBomEntry", null);
                            foreach (DynamicObject ppbomChEntryDynamic in ppbomChEntrty)
                            {
                                ppbomChEntryDynamic.SetDynamicObjectItemValue("Seq", totalRow + 1);
                                ppbomChangeEntry.Add(ppbomChEntryDynamic);

                                totalRow = totalRow + 1;

                                string changeType = ppbomChEntryDynamic.GetDynamicValue<string>("ChangeType", null);

                                // For each added row whose ChangeType is "3", a copy is placed
                                // after the last row and linked back through FSrcPPBOMID and
                                // FSrcPPBOMEntryId to that row's list and entry; the numerator
                                // moves to the copy and the added row's numerator is set to zero.
                                if (changeType == "3")
                                {
                                    long srcPPBOMID = ppbomChEntryDynamic.GetDynamicValue<long>("PPBOMId", 0);
                                    long srcPPBOMEntryId = ppbomChEntryDynamic.GetDynamicValue<long>("PPBOMEntryId", 0);
                                    int curIdx = ppbomChangeEntry.IndexOf(ppbomChEntryDynamic);
                                    this.Model.BeginIniti();
                                    this.Model.CopyEntryRow("FEntity", curIdx, ppbomChangeEntry.Count + 1);
                                    this.Model.EndIniti();
                                    int copyIndex = this.Model.GetEntryCurrentRowIndex("FEntity");
                                    this.Model.SetValue("FSrcPPBOMID", srcPPBOMID, copyIndex);
                                    this.Model.SetValue("FSrcPPBOMEntryId", srcPPBOMEntryId, copyIndex);
                                    decimal numerator = MFGBillUtil.GetValue<decimal>(this.Model, "FNumerator", curIdx);//分子
                                    decimal denominator = MFGBillUtil.GetValue<decimal>(this.Model, "FDenominator", curIdx);//分母
                                    this.Model.SetValue("FNumerator", 0, copyIndex);
                                    this.Model.SetValue("FNumerator", numerator, copyIndex);
                                    this.Model.SetValue("FDenominator", denominator, copyIndex);
                                    // The copy is one more row, so totalRow counts it too; at the
                                    // end focus goes to index totalRow minus one, the last row
                                    // added.
                                    totalRow = totalRow + 1;
                                    this.Model.SetValue("FNumerator", 0, curIdx);
                                }
                            }
                        }
                        this.View.UpdateView("FEntity");
                        this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
                        this.LockEntity();
                        this.SetEntityColor();
                        this.View.SetEntityFocusRow("FEntity", totalRow - 1);
                        // isReplace goes back to false only on this path, after LockEntity has run
                        // once for all rows.
                        this.isReplace = false;
                    }
                }
            });
        }

        /// <summary>
        /// 子项明细应发修改处理
        /// </summary>
        private void MustQtyModify(BarItemClickEventArgs e)
        {
            Entity ppBomEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            // The must quantity change works on the selected rows; a negative first index stops
            // it, and a bill with unsaved edits is cancelled with a message to save first.
            int[] rows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            if (rows[0] < 0)
            {
                return;
            }
            if (this.Model.DataChanged)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("界面有变动,请先保存单据", "015078000038969", SubSystemType.MFG, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            List<DynamicObject> ppBomEntryDatas = this.View.GetSelectedRowDatas(ppBomEntity.Key).ToList<DynamicObject>();
            // Rows kept for the change have ChangeType other than "2" and "4", MaterialType other
            // than "2" and a blank ReplacePolicy; if none remain, the three conditions are shown
            // together in one message.
            List<DynamicObject> mdEntryDatas = (from w in ppBomEntryDatas
                                                where w.GetDynamicValue<string>("ChangeType", null) != "2" &&
                                                w.GetDynamicValue<string>("ChangeType", null) != "4" && w.GetDynamicValue<string>("MaterialType", null) != "2" && string.IsNullOrWhiteSpace(w.GetDynamicValue<string>("ReplacePolicy", null))
                                                select w).ToList<DynamicObject>();
            if (ListUtils.IsEmpty<DynamicObject>(mdEntryDatas))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ResManager.LoadKDString("1.用料清单变更单选中行的变更类型不为变更前和取消", "015078000038970", SubSystemType.MFG, new object[0]));
                sb.AppendLine(ResManager.LoadKDString("2.用料清单变更单选中行的子项类型不为返还件", "015078000038971", SubSystemType.MFG, new object[0]));
                sb.AppendLine(ResManager.LoadKDString("3.用料清单变更单选中行不存在替代关系", "015078000038972", SubSystemType.MFG, new object[0]));
                this.View.ShowErrMessage(sb.ToString(), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            // Entry ids of the kept rows go to the modal form. When every id is zero the rows were
            // never saved, and the form is not opened.
            List<long> childEntryId = (from s in mdEntryDatas
                                       select s.GetDynamicValue<long>("Id", 0L)).ToList<long>();
            bool isEntryUnsave = childEntryId.All((long a) => a == 0L);
            if (isEntryUnsave)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("数据从未保存,请先保存单据", "015078000038973", SubSystemType.MFG, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return;
            }
            List<DynamicObject> items = new List<DynamicObject>();
            items.Add(this.Model.DataObject);
            string billNo = this.Model.DataObject.GetDynamicValue<string>("BillNo", null);
            // The modal form PRD_PPBPOMMQMODIFY receives the kept entry ids and the whole bill
            // object as complex parameters, and this form's id as FORMID.
            DynamicFormShowParameter p = new DynamicFormShowParameter
            {
                OpenStyle =
                {
                    ShowType = ShowType.Modal
                },
                FormId = "PRD_PPBPOMMQMODIFY",
                CustomComplexParams = 
                {
                    {
                        "PPBOMCHENTRYIDS",
                        childEntryId
                    },
                    {
                        "ppbomDatas",
                        items
                    }
                }
            };
            p.CustomParams.Add("FORMID", this.Model.BusinessInfo.GetForm().Id);
            // The callback expects an IOperationResult. On success the grid is redrawn, locks and
            // colours recomputed and one log line written per kept row; on failure operate
            // messages and validation messages are joined line by line and shown when there are
            // any.
            this.View.ShowForm(p, delegate (FormResult result)
            {
                if (ObjectUtils.IsNullOrEmpty(result.ReturnData))
                {
                    return;
                }
                IOperationResult iOpResult = result.ReturnData as IOperationResult;
                if (iOpResult.IsSuccess)
                {
                    this.View.UpdateView("FEntity");
                    this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
                    this.LockEntity();
                    this.SetEntityColor();
                    this.WriteLog(mdEntryDatas, billNo);
                    return;
                }
                StringBuilder sb2 = new StringBuilder();
                if (!ListUtils.IsEmpty<OperateResult>(iOpResult.OperateResult))
                {
                    foreach (OperateResult or in iOpResult.OperateResult)
                    {
                        sb2.AppendLine(or.Message);
                    }
                }
                if (!ListUtils.IsEmpty<ValidationErrorInfo>(iOpResult.ValidationErrors))
                {
                    foreach (ValidationErrorInfo ve in iOpResult.ValidationErrors)
                    {
                        sb2.AppendLine(ve.Message);
                    }
                }
                if (sb2.Length > 0)
                {
                    this.View.ShowErrMessage(sb2.ToString(), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                }
            });
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="entryDatas">变更单子项明细分录</param>
        /// <param name="billNo"></param>
        private void WriteLog(List<DynamicObject> entryDatas, string billNo)
        {
            // One log object per row, its description carrying the bill number and the row's Seq;
            // the batch write is skipped when the list is empty.
            List<LogObject> list = new List<LogObject>();
            foreach (DynamicObject entryData in entryDatas)
            {
                int seq = entryData.GetDynamicValue<int>("Seq", 0);
                string description = string.Format(ResManager.LoadKDString("生产用料清单变更单{0}第{1}行分录应发修改成功", "015078000038974", SubSystemType.MFG, new object[0]), billNo, seq);
                list.Add(new LogObject
                {
                    Description = description,
                    Environment = OperatingEnvironment.BizOperate,
                    OperateName = ResManager.LoadKDString("应发修改", "015078000038975", SubSystemType.MFG, new object[0]),
                    ObjectTypeId = "PRD_PPBOMChange",
                    SubSystemId = "47"
                });
            }
            if (list.Count > 0)
            {
                LogServiceHelper.BatchWriteLog(this.Context, list);
            }
        }

        /// <summary>
        /// 子项明细分录BOM展开
        /// </summary>
        private void BomExpand()
        {
            // IsExpand is set before any check and is set nowhere else in this class, so from now
            // on ValidateEntryMtrl does not reject rows without material on this form.
            this.IsExpand = true;
            Entity ppBomEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
            int[] rows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            // Expansion works on exactly one selected row; a negative first index or a multiple
            // selection returns silently.
            if (rows[0] < 0 || rows.Length > 1)
            {
                return;
            }

            DynamicObject ppBomEntryData = this.View.GetSelectedRowDatas(ppBomEntity.Key).FirstOrDefault<DynamicObject>();

            //获取选中行的所有变更数据
            materialId = ppBomEntryData.GetDynamicObjectItemValue<long>("MaterialID_Id", 0);
            long auxPropId = ppBomEntryData.GetDynamicObjectItemValue<long>("AuxPropID", 0);
            // The material's master id is read from the row's material object for the unit
            // conversion in BuildBomExpandSourceData.
            long msterId = ppBomEntryData.GetDynamicObjectItemValue<DynamicObject>("MaterialID", null).GetDynamicObjectItemValue<long>("msterID", 0);
            // A row without material ends here; materialId already holds the zero read from that
            // row.
            if (materialId == 0)
            {
                return;
            }

            Enu_CHType changeType = (Enu_CHType)ppBomEntryData.GetDynamicObjectItemValue<int>("ChangeType", 0);
            this.ppbomNo = ppBomEntryData.GetDynamicObjectItemValue<string>("PPBOMNo", null);
            decimal mustQty = ppBomEntryData.GetDynamicObjectItemValue<decimal>("MustQty", 0);
            // The empty-row flag is captured before any child row is created, so it reflects the
            // grid as it was before the expansion.
            this.isValidateEmptyRow = this.ValidateEmptyRow();
            // Only AddNew rows can be expanded; other change types get a message.
            if (changeType != Enu_CHType.AddNew)
            {
                this.View.ShowMessage(ResManager.LoadKDString("变更类型的分录不允许展开!", "015078000015044", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }

            // Expansion is refused only when the list number is blank and the must quantity is
            // zero; either one present is enough, for example a blank number with must quantity 5
            // goes ahead.
            if (this.ppbomNo.IsNullOrEmptyOrWhiteSpace() && mustQty == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("生产用料清单编号为空，不允许展开!", "015078000015045", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                return;
            }

            DynamicObject bomDynamic = ppBomEntryData.GetDynamicObjectItemValue<DynamicObject>("BOMID", null);
            // The row's own BOM is passed when set; BuildBomExpandSourceData falls back to the
            // highest BOM version when it is empty.
            this.FillBomChildData(this.materialId, auxPropId, msterId, bomDynamic, mustQty);
            WriteBomExpandLog(ppBomEntryData, MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo"));
        }

        /// <summary>
        /// 写入BOM展开日志
        /// </summary>
        /// <param name="entryData"></param>
        /// <param name="billNo"></param>
        private void WriteBomExpandLog(DynamicObject entryData, string billNo)
        {
            // Writes one log entry naming the bill number and the Seq of the expanded row, read
            // from the row object passed in.
            LogObject logObject = new LogObject();
            int seq = entryData.GetDynamicValue<int>("Seq", 0);
            string description = string.Format(ResManager.LoadKDString("生产用料清单变更单{0}第{1}行分录BOM展开成功", "015078000025210", SubSystemType.MFG, new object[0]), billNo, seq);
            logObject = new LogObject
            {
                Description = description,
                Environment = OperatingEnvironment.BizOperate,
                OperateName = ResManager.LoadKDString("BOM展开", "015078000025211", SubSystemType.MFG, new object[0]),
                ObjectTypeId = "PRD_PPBOMChange",
                SubSystemId = "47"
            };
            LogServiceHelper.WriteLog(this.Context, logObject);
        }
                
        /// <summary>
        /// 填入BOM子项数据并更新界面
        /// </summary>
        protected virtual void FillBomChildData(long materialId, long auxPropId, long msterId, DynamicObject bomDynamic, decimal mustQty)
        {
            //1，构造BOM展开的原始数据
            List<DynamicObject> lstExpandSource = this.BuildBomExpandSourceData(materialId, auxPropId, msterId, bomDynamic, mustQty);
            // A null or empty source means no BOM was found for the material, which is reported as
            // a failed expansion.
            if (ListUtils.IsEmpty<DynamicObject>(lstExpandSource))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("BOM不存在，展开失败！", "015078000015046", SubSystemType.MFG, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return;
            }

            //2，获取BOM子项集合数据
            this.bomQueryChildItems = this.GetBomChildData(lstExpandSource, this.memBomExpandOption);
            if (this.bomQueryChildItems.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }

            // 刷新生产用料清单分录
            RefreshPPBomEntityDetail(bomQueryChildItems);
        }

        /// <summary>
        /// 构造BOM展开的原始数据
        /// </summary>
        /// <param name="materialId"></param>
        /// <param name="auxPropId"></param>
        /// <param name="msterId"></param>
        /// <param name="bomDynamic"></param>
        /// <param name="mustQty"></param>
        /// <returns></returns>
        protected virtual List<DynamicObject> BuildBomExpandSourceData(long materialId, long auxPropId, long msterId, DynamicObject bomDynamic, decimal mustQty)
        {
            // BOM lookup order: the row's BOM when present, otherwise the highest version for
            // material, production organisation and auxiliary property; when neither exists null
            // is returned.
            if (bomDynamic.IsNullOrEmptyOrWhiteSpace())
            {
                bomDynamic = BOGaldeRoHelper.GetHightVersionBom(this.Context, materialId, MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0, null), auxPropId);
            }
            if (bomDynamic.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            DateTime needDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FNeedDate2");
            DateTime curDate = MFGServiceHelper.GetSysDate(this.Context);
            // Id, unit, base unit and use organisation are read directly from the BOM object; the
            // BOM's use organisation becomes the supply organisation of the source row.
            long paramBomId = Convert.ToInt64(bomDynamic["Id"]);
            long bomUnitId = Convert.ToInt64(bomDynamic["FUNITID_Id"]);
            long bomBaseUnitID = Convert.ToInt64(bomDynamic["BaseUnitId_Id"]);
            long orgId = Convert.ToInt64(bomDynamic["UseOrgId_Id"]);//取得BOM的使用组织
            List<DynamicObject> lstExpandSource = new List<DynamicObject>();
            BomForwardSourceDynamicRow bomForwardSourceDynamicRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
            //获取物料转换率
            UnitConvert convert = UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context,
                new GetUnitConvertRateArgs
                {
                    MaterialId = materialId,
                    MasterId = msterId,
                    SourceUnitId = bomUnitId,
                    DestUnitId = bomBaseUnitID
                });
            // The must quantity is converted from the BOM unit to the BOM base unit when a rate
            // exists; with a rate of 1 to 12, a must quantity of 10 becomes 120. Without a rate it
            // passes unchanged.
            if (convert != null)
            {
                mustQty = convert.ConvertQty(mustQty, "");
            }
            // One source row is built with material, BOM, auxiliary property, converted quantity,
            // system date as need date, BOM unit and base unit, supply organisation and time unit
            // "1"; the returned list holds only this row.
            bomForwardSourceDynamicRow.MaterialId_Id = materialId;
            bomForwardSourceDynamicRow.BomId_Id = paramBomId;
            bomForwardSourceDynamicRow.AuxPropId = auxPropId;
            bomForwardSourceDynamicRow.NeedQty = mustQty;
            bomForwardSourceDynamicRow.NeedDate = new DateTime?(curDate);
            bomForwardSourceDynamicRow.UnitId_Id = bomUnitId;
            bomForwardSourceDynamicRow.BaseUnitId_Id = bomBaseUnitID;
            bomForwardSourceDynamicRow.SupplyOrgId_Id = orgId;
            bomForwardSourceDynamicRow.TimeUnit = "1";
            lstExpandSource.Add(bomForwardSourceDynamicRow.DataEntity);
            return lstExpandSource;
        }

        /// <summary>
        /// 获取BOM子项集合数据
        /// </summary>
        /// <param name="lstExpandSource"></param>
        /// <param name="memBomExpandOption"></param>
        /// <returns></returns>
        protected virtual List<BomExpandResult> GetBomChildData(List<DynamicObject> lstExpandSource, IxbeNo.Core.MFG.ENG.ParamOption.MemBomExpandOption_ForPSV memBomExpandOption)
        {
            // Unit conversion is switched on in the shared option object itself, so it stays on
            // for every later expansion on this form.
            memBomExpandOption.IsConvertUnitQty = true;
            BomExpandView bomExpandResultList;
            // The expansion runs in memory over the source rows; its result list is copied into a
            // new list for the caller.
            bomExpandResultList = (BomExpandView)BomExpandServiceHelper.ExpandBomForwardMen(
                base.Context, lstExpandSource, memBomExpandOption);
            return bomExpandResultList.BomExpandResultList.ToList<BomExpandResult>();
        }

        /// <summary>
        /// 刷新生产用料清单分录
        /// </summary>
        /// <param name="bomExpandResults"></param>
        private void RefreshPPBomEntityDetail(List<BomExpandResult> bomExpandResults)
        {
            PPBomBillView ppbomchEntityData;
            // The bill data object is viewed as PPBomBillView so AddExpandRToPPBOMEntrys can work
            // with it.
            ppbomchEntityData = (PPBomBillView)this.View.Model.DataObject;
            if (bomExpandResults == null || bomExpandResults.Count < 0)
            {
                return;
            }
            // The PRD_PPBOM_SAVE field mapping is loaded once and applied to every result row.
            DynamicObject ppBom_changeFieldMap = MFGServiceHelper.GetFieldMapping(this.Context, "PRD_PPBOM_SAVE");
            bomExpandResults.ForEach(delegate (BomExpandResult bomExpandResult)
            {
                // Results for the parent material itself are skipped; every other result gets its
                // own new row.
                if (bomExpandResult.MaterialId_Id != this.materialId)
                {
                    this.AddExpandRToPPBOMEntrys(ppbomchEntityData, bomExpandResult, ppBom_changeFieldMap);
                }
            });
            DynamicObjectCollection ppBOMChEntryData = this.Model.GetEntityDataObject(this.Model.BusinessInfo.GetEntity("FEntity"));
            Entity ppbomEntryEntity = this.Model.BusinessInfo.GetEntryEntity("FEntity");
            // After the rows are added, referenced objects of all rows are loaded, so material and
            // other reference fields on the new rows hold full objects.
            DBServiceHelper.LoadReferenceObject(this.Context, ppBOMChEntryData.ToArray<DynamicObject>(), ppbomEntryEntity.DynamicObjectType, true);
            // The row at the first selected index, the row that was expanded, is removed last;
            // then the grid is redrawn, locked and coloured.
            this.Model.DeleteEntryRow("FEntity", this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows()[0]);
            this.View.UpdateView("FEntity");
            this.LockEntity();
            SetEntityColor();
        }

        /// <summary>
        /// 新增行
        /// </summary>
        /// <param name="ppbomchEntityData"></param>
        /// <param name="bomExpandResult"></param>
        /// <param name="ppBom_changeFieldMap"></param>
        private void AddExpandRToPPBOMEntrys(PPBomBillView ppbomchEntityData, BomExpandResult bomExpandResult, DynamicObject ppBom_changeFieldMap)
        {
            string entityKey = "FEntity";
            PPBomBillView.PPBomEntry ppbomEntry = ppbomchEntityData.PPBomEntryList.FirstOrDefault<PPBomBillView.PPBomEntry>();
            // A new row is created and its index read as the current row. When an empty row
            // existed before expansion, data goes to the index before it: current index 6 with the
            // flag set writes to row 5.
            this.Model.CreateNewEntryRow(entityKey);
            int rows = this.Model.GetEntryCurrentRowIndex(entityKey);
            int curRow = this.isValidateEmptyRow ? rows - 1 : rows;
            DynamicObject ppbomEntryData = this.Model.GetEntityDataObject(this.Model.BusinessInfo.GetEntity(entityKey), curRow);
            PPBomBillView.PPBomEntry curEntrty = (PPBomBillView.PPBomEntry)ppbomEntryData;
            // The mapping copies result fields into the row; the unit and base unit left on the
            // row by the mapping give the conversion rate used below.
            MFGServiceHelper.DoFieldMapping(this.Context, ppBom_changeFieldMap, ppbomEntryData, bomExpandResult.DataEntity);
            long bomUnitId = ppbomEntryData.GetDynamicObjectItemValue<long>("UnitID_Id", 0);
            long bomBaseUnitId = ppbomEntryData.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
            UnitConvert convert = UnitConvertServiceHelper.GetUnitConvertRate(this.View.Context,
                new GetUnitConvertRateArgs
                {
                    MaterialId = bomExpandResult.MaterialId_Id,
                    MasterId = bomExpandResult.MaterialId.MsterID,
                    SourceUnitId = bomUnitId,
                    DestUnitId = bomBaseUnitId
                });
            // The mapped numerator is converted and stored as BaseNumerator only when a rate
            // exists; otherwise BaseNumerator keeps whatever the mapping wrote.
            decimal numerator = ppbomEntryData.GetDynamicObjectItemValue<decimal>("Numerator", 0);//基础分子
            if (convert != null)
            {
                numerator = convert.ConvertQty(numerator, "");
                ppbomEntryData.SetDynamicObjectItemValue("BaseNumerator", numerator);
            }
            // The supply organisation defaults to the production organisation when the mapping
            // left none.
            var supplyOrgId = ppbomEntryData.GetDynamicObjectItemValue<long>("SupplyOrg_Id", 0);
            if (supplyOrgId <= 0)
            {
                ppbomEntryData.SetDynamicObjectItemValue("SupplyOrg_Id", MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0, null));
            }
            long prdOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0, null);            
            // Operation inheritance is an engineering parameter of the production organisation,
            // false when not set.
            bool openInher = MFGServiceHelper.GetSystemProfile<bool>(this.Context, prdOrgId, "MFG_EngParameter", "OpeInherit", false);                                    
            // 工序继承
            if (openInher)
            {
                // 获取选择的生产用料清单
                DynamicObject lastPPBOMInfo = this.View.GetSelectedRowDatas(entityKey).FirstOrDefault<DynamicObject>();
                // The selected row is the parent being expanded; when it is marked as skipped, its
                // operation queue, operation number and process are copied onto the child row.
                bool IsSkip = lastPPBOMInfo.GetDynamicValue<bool>("IsSkip", false);           
                if (IsSkip)  // 选择的生产用料清单是否跳过
                {
                    ppbomEntryData.SetDynamicObjectItemValue("OptQueue", lastPPBOMInfo.GetDynamicValue<string>("OptQueue", null));  
                    ppbomEntryData.SetDynamicObjectItemValue("OperID", lastPPBOMInfo.GetDynamicValue<int>("OperID", 0)); 
                    ppbomEntryData.SetDynamicObjectItemValue("ProcessID_Id", lastPPBOMInfo.GetDynamicValue<long>("ProcessID_Id", 0));                                                                                               
                }
            }  
            // Links the new row to the list number stored by BomExpand, when the production
            // organisation is filled and a list matches.
            this.GetPPBomEntity(curRow);
            decimal mustQty = ppbomEntryData.GetDynamicValue<decimal>("MustQty", 0);
            decimal stdQty = ppbomEntryData.GetDynamicValue<decimal>("StdQty", 0);
            decimal needQty = ppbomEntryData.GetDynamicValue<decimal>("NeedQty", 0);
            decimal fixScrapQty = ppbomEntryData.GetDynamicValue<decimal>("FixScrapQty", 0);
            decimal pickQty = ppbomEntryData.GetDynamicValue<decimal>("PickedQty", 0);
            decimal wipQty = ppbomEntryData.GetDynamicValue<decimal>("WipQty", 0);
            decimal consumeQty = ppbomEntryData.GetDynamicValue<decimal>("ConsumeQty", 0);
            // All seven quantities are converted with the same rate into their base fields;
            // without a rate they are copied as they are, so must quantity 8 gives base must
            // quantity 8.
            if (!ObjectUtils.IsNullOrEmpty(convert))
            {
                decimal baseMustQty = convert.ConvertQty(mustQty, "");
                this.View.Model.SetValue("FBaseMustQty", baseMustQty, curRow);
                decimal baseStdQty = convert.ConvertQty(stdQty, "");
                this.View.Model.SetValue("FBaseStdQty", baseStdQty, curRow);
                decimal baseNeedQty = convert.ConvertQty(needQty, "");
                this.View.Model.SetValue("FBaseNeedQty", baseNeedQty, curRow);
                decimal baseFixScrapQty = convert.ConvertQty(fixScrapQty, "");
                this.View.Model.SetValue("FBaseFixScrapQTY", baseFixScrapQty, curRow);
                decimal basePickQty = convert.ConvertQty(pickQty, "");
                this.View.Model.SetValue("FBasePickedQty", basePickQty, curRow);
                decimal baseWipQty = convert.ConvertQty(wipQty, "");
                this.View.Model.SetValue("FBaseWipQty", baseWipQty, curRow);
                decimal baseConsumeQty = convert.ConvertQty(consumeQty, "");
                this.View.Model.SetValue("FBaseConsumeQty", baseConsumeQty, curRow);
            }
            else
            {
                this.View.Model.SetValue("FBaseMustQty", mustQty, curRow);
                this.View.Model.SetValue("FBaseStdQty", stdQty, curRow);
                this.View.Model.SetValue("FBaseNeedQty", needQty, curRow);
                this.View.Model.SetValue("FBaseFixScrapQTY", fixScrapQty, curRow);
                this.View.Model.SetValue("FBasePickedQty", pickQty, curRow);
                this.View.Model.SetValue("FBaseWipQty", wipQty, curRow);
                this.View.Model.SetValue("FBaseConsumeQty", consumeQty, curRow);
            }
            // The row's must quantity handling runs last, after every base quantity is in place.
            this.MustQtyChanged(curRow);
        }

        /// <summary>
        /// 验证是否有空行
        /// </summary>
        /// <returns></returns>
        private bool ValidateEmptyRow()
        {
            // True when any row has a material id of zero or less; an empty collection gives
            // false.
            bool result = false;
            DynamicObjectCollection ppbomEntity = this.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            var enumerableList = ppbomEntity.AsEnumerable().Where(w => w.GetDynamicObjectItemValue<long>("MaterialID_Id", 0) <= 0);
            int totalRows = enumerableList.Count();
            if (totalRows > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 获取生产用料清单
        /// </summary>
        /// <param name="row"></param>
        private void GetPPBomEntity(int row)
        {
            // Without a production organisation nothing is queried; otherwise the stored ppbomNo
            // is looked up and the match is written to the row only when at least one list was
            // found.
            if (this.ValidateMustInputField() == true)
            {
                // 获取符合过滤条件的生产用料清单
                this.GetSuitPPBom(ppbomNo, row);
                if (!ListUtils.IsEmpty<DynamicObject>(this.suitPPBomInfo))
                {
                    // 设置生产用料清单
                    this.SetSuitPPBom(row);
                }
            }
        }

        /// <summary>
        /// 标记子项明细行
        /// </summary>
        private void SetIsogenyRow()
        {
            // For each selected row that is not AddNew, its list entry id and sequence are
            // recorded; rows missing either are skipped, and the first record for an entry id
            // wins.
            int[] rows = this.View.GetControl<EntryGrid>("FEntity").GetSelectedRows();
            foreach (int row in rows)
            {
                int changeType = MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", row, 0, "FEntity");
                if (changeType != (int)Enu_CHType.AddNew)
                {
                    long masterEntryId = MFGBillUtil.GetValue<long>(this.Model, "FPPBOMEntryId", row, 0, "FEntity");
                    int masterSeq = MFGBillUtil.GetValue<int>(this.Model, "FPPBOMEntrySeq", row, 0, "FEntity");
                    if (masterEntryId > 0 && masterSeq > 0 && !ppbomIsogeny.ContainsKey(masterEntryId))           
                    {                        
                        ppbomIsogeny.Add(masterEntryId, masterSeq);                        
                    }
                }
            }
        }

        /// <summary>
        /// 删除同位行
        /// </summary>
        private void DelIsogenyRow()
        {
            // Nothing recorded means nothing to delete; otherwise rows are walked from the last to
            // the first so deletions leave lower indexes unchanged.
            if (ppbomIsogeny.Count() == 0) return;
            int ppbomEntryCount = this.Model.GetEntryRowCount("FEntity");
            for (int i = ppbomEntryCount - 1; i >= 0; i--)
            {
                // Reads each row's list entry id and sequence to compare with what SetIsogenyRow
                // recorded.
                long masterEntryID = MFGBillUtil.GetValue<long>(this.Model, "FPPBOMEntryId", i, 0, "FEntity");
                int masterEntrySeq = MFGBillUtil.GetValue<int>(this.Model, "FPPBOMEntrySeq", i, 0, "FEntity");
                // 判断第i行是否为同位行
                if (ppbomIsogeny.ContainsKey(masterEntryID) && ppbomIsogeny[masterEntryID] == masterEntrySeq)
                {
                    // A row goes when its entry id is recorded with the same sequence, for example
                    // the remaining partner of a pair with entry id 1001 and sequence 3. The
                    // record is then cleared, so each delete uses only its own selection.
                    this.Model.DeleteEntryRow("FEntity", i);
                }                    

            }
            ppbomIsogeny.Clear();
        }

        /// <summary>
        /// 数据值变更事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Handles a few fields by key; every change, handled here or not, is recorded as dirty
            // at the end for the save operation.
            string key = e.Field.Key;
            switch (key)
            {
                case "FPPBOMNo":
                    // A blank number clears the row workshop; a non-blank number then applies
                    // suitPPBomInfo, which BeforeUpdateValue filled for this same value.
                    this.SetWorkshop(e);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue))
                    {
                        this.SetSuitPPBom(e.Row);
                    }
                    break;
                case "FProduceQty":
                    // A produce quantity change runs the numerator handling for the row.
                    this.NummeratorChanged(e.Row);
                    break;
                case "FWorkshopID1":
                    this.SetStockId(e);
                    // A row workshop change can reset the issue and transfer-out stocks, see
                    // SetStockId.
                    break;
                case "FIssueType":
                    this.ChangeStockDataByIssueType(e);
                    break;
                case "FSrcTransOrgId":
                    // Changing the transfer-out organisation clears its stock and location, and
                    // changing the stock clears the location, so no stale pair remains.
                    this.Model.SetValue("FSrcTransStockId", 0, e.Row);
                    this.Model.SetValue("FSrcTransStockLocId", 0, e.Row);
                    break;
                case "FSrcTransStockId":
                    this.Model.SetValue("FSrcTransStockLocId", 0, e.Row);
                    break;
            }
            // Records the changed field and row, which BeforeDoOperation passes to Save.
            this.RecordEntityDataDirtyTag(e.Field, e.Row);
        }

        /// <summary>
        /// 根据发料方式改变库存信息
        /// </summary>
        /// <param name="e"></param>
        private void ChangeStockDataByIssueType(DataChangedEventArgs e)
        {
            int row = e.Row;
            // The new issue type is read as an int, 0 when it cannot be converted; values other
            // than 1 to 4 change nothing.
            switch (e.NewValue.ConvertTo<int>(0))
            {
                case 1:  // 直接领料
                case 2:  // 直接倒冲
                    SetOrgAndStockByDirect(row);
                    break;
                case 3:  // 调拨领料
                case 4:  // 调拨倒冲
                    SetSupplyOrgAndStockWithAllocate(row);
                    SetTransOrgAndStockWithAllocate(row);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据直接发料设置库存组织及库存信息
        /// </summary>
        /// <param name="row"></param>
        private void SetOrgAndStockByDirect(int row)
        {
            // Direct issue: the supply organisation comes from GetOrgId and the issue stock and
            // location from GetSubMtrlStockInfo.
            long orgId = GetOrgId(row);
            this.Model.SetValue("FSupplyOrg", orgId, row);
            long stock;
            long stockloc;
            GetSubMtrlStockInfo(row, out stock, out stockloc);
            SetStock("FStockID", "FStockLOCID", stock, stockloc, row);
        }

        /// <summary>
        /// 根据调拨发料设置发料方库存组织及库存信息
        /// </summary>
        /// <param name="row"></param>
        private void SetSupplyOrgAndStockWithAllocate(int row)
        {
            // Transfer issue: the production organisation supplies, and the issue stock is the WIP
            // stock and location of the row's workshop; without a workshop both are zero.
            this.Model.SetValue("FSupplyOrg", MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null), row);
            long stock = 0;
            long stockloc = 0;
            var workshopData = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FWorkshopID1", row);
            if (workshopData != null)
            {
                stock = workshopData.GetDynamicValue<long>("WIPStockID_Id", 0);
                stockloc = workshopData.GetDynamicValue<long>("WIPLocationID_Id", 0);
            }
            SetStock("FStockID", "FStockLOCID", stock, stockloc, row);
        }

        /// <summary>
        /// 获取子项明细物料或物料清单的库存信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="stock"></param>
        /// <param name="stockloc"></param>
        private void GetSubMtrlStockInfo(int row, out long stock, out long stockloc)
        {
            stock = 0;
            stockloc = 0;
            // Rows with no BOM entry, or marked as skipped, use the material's stocks; others try
            // the BOM line's stock first and fall back to the material's. Whatever the last
            // attempt left in the out values is the result.
            bool isSkip = MFGBillUtil.GetValue<bool>(this.Model, "FIsSkip", row, false, null);
            long bomEntryId = MFGBillUtil.GetValue<long>(this.Model, "FBOMEntryID", row);
            if (bomEntryId == 0 || isSkip)
            {
                if (TryGetMtrlStockInfo(row, out stock, out stockloc))
                {
                    return;
                }
            }
            else
            {
                if (TryGetBomStockInfo(row, out stock, out stockloc))
                {
                    return;
                }
                if (TryGetMtrlStockInfo(row, out stock, out stockloc))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 获取子项物料表的库存信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="stock"></param>
        /// <param name="stockloc"></param>
        /// <returns></returns>
        private bool TryGetMtrlStockInfo(int row, out long stock, out long stockloc)
        {
            stock = 0;
            stockloc = 0;
            // A row without material leaves stock and location at zero.
            DynamicObject material = this.Model.GetValue("FMaterialID2", row) as DynamicObject;
            if (material == null)
            {
                return true;
            }
            DynamicObject mtrlProduce = (material["MaterialProduce"] as DynamicObjectCollection)[0];
            // The pick stock and bin from the material's first production record come first; a
            // zero pick stock switches to the stock and place of its first stock record, so pick
            // stock 0 with stock 88 yields 88.
            stock = mtrlProduce.GetDynamicValue<long>("PickStockId_Id", 0);
            stockloc = mtrlProduce.GetDynamicValue<long>("PickBinId_Id", 0);
            if (stock > 0)
            {
                return true;
            }
            else
            {
                DynamicObject mtrlStock = (material["MaterialStock"] as DynamicObjectCollection)[0];
                stock = mtrlStock.GetDynamicValue<long>("StockId_Id", 0);
                stockloc = mtrlStock.GetDynamicValue<long>("StockPlaceId_Id", 0);
            }
            return true;
        }

        /// <summary>
        /// 获取物料清单的库存信息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="stock"></param>
        /// <param name="stockloc"></param>
        /// <returns></returns>
        private bool TryGetBomStockInfo(int row, out long stock, out long stockloc)
        {
            stock = 0;
            stockloc = 0;
            // Looks up the child entry with the row's BOM entry id in the BOM's TreeEntity; a zero
            // entry id or a zero stock returns false so the caller falls back to the material.
            DynamicObject bomData = this.Model.GetValue("FBOMID", row) as DynamicObject;
            long bomEntryId = MFGBillUtil.GetValue<long>(this.Model, "FBOMEntryID", row, 0, null);
            if (bomEntryId == 0)
            {
                return false;
            }
            var items = bomData["TreeEntity"] as DynamicObjectCollection;
            var bomChild = items.Where(x => x.GetDynamicValue<long>("Id", 0) == bomEntryId).FirstOrDefault();
            stock = bomChild.GetDynamicValue<long>("STOCKID_Id", 0);
            stockloc = bomChild.GetDynamicValue<long>("STOCKLOCID_Id", 0);
            if (stock == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据调拨发料设置调出方库存组织及库存信息
        /// </summary>
        /// <param name="row"></param>
        private void SetTransOrgAndStockWithAllocate(int row)
        {            
            // Transfer-out side: organisation from GetOrgId and stock from the BOM line or
            // material, written to the transfer-out fields.
            long orgId = GetOrgId(row);
            this.Model.SetValue("FSrcTransOrgId", orgId, row);
            long stock;
            long stockloc;
            GetSubMtrlStockInfo(row, out stock, out stockloc);
            SetStock("FSrcTransStockId", "FSrcTransStockLocId", stock, stockloc, row);
        }

        /// <summary>
        /// 设置仓库及仓位
        /// </summary>
        /// <param name="row"></param>
        private void SetStock(string stockKey, string stockLocKey, long stock, long stockLoc, int row)
        {
            // The location is written only when the stock read back is non-zero; with stock 0 the
            // previous location stays in place.
            this.Model.SetValue(stockKey, stock, row);
            if (MFGBillUtil.GetValue<long>(this.Model, stockKey, row) != 0)
            {
                this.Model.SetValue(stockLocKey, stockLoc, row);
            }
        }


        /// <summary>
        /// 获取供货组织
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private long GetOrgId(int row)
        {
            // Skipped rows and rows without a BOM entry use the production organisation.
            bool isSkip = MFGBillUtil.GetValue<bool>(this.Model, "FIsSkip", row, false, null);
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null);
            long masterId = MFGBillUtil.GetValue<long>(this.Model, "FBOMEntryID", row);
            if (isSkip || masterId == 0)
            {
                return orgId;
            }
            // Otherwise FSUPPLYORG of that BOM entry is queried with a bound parameter; no row or
            // a zero organisation also falls back to the production organisation.
            QueryBuilderParemeter qParam = new QueryBuilderParemeter()
            {
                FormId = "ENG_BOM",
                SelectItems = SelectorItemInfo.CreateItems("FSUPPLYORG"),
                FilterClauseWihtKey = string.Format("FEntryID=@FEntryID")
            };
            List<SqlParam> para = new List<SqlParam> { new SqlParam("@FEntryID", KDDbType.Int64, masterId) };
            var supInfo = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, qParam, para).FirstOrDefault();
            if (supInfo != null)
            {
                long supOrgId = supInfo.GetDynamicValue<long>("FSUPPLYORG", 0);
                if (supOrgId != 0)
                {
                    return supOrgId;
                }
                else
                {
                    return orgId;
                }
            }else
            {
                return orgId;
            }
        }

        /// <summary>
        /// 生产用料清单编号变化时处理车间
        /// </summary>
        /// <param name="e"></param>
        private void SetWorkshop(DataChangedEventArgs e)
        {
            // 生产用料清单编号为空时，则车间置为空
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue))
            {
                // Clearing the list number clears the row workshop too; a non-blank number leaves
                // it for SetSuitPPBom to set.
                this.Model.SetValue("FWorkshopID1", 0, e.Row);
            }
        }

        /// <summary>
        /// 重写AfterEntryBarItemClick事件，实现删除子项行时删除同位行数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterEntryBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterEntryBarItemClick(e);
            string barItemKey = e.BarItemKey;
            // After a delete, partners recorded by SetIsogenyRow are removed; the header workshop
            // lock is refreshed after every row button.
            if (barItemKey == "tbDeleteEntry")
            {
                this.DelIsogenyRow();
            }
            this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
        }

        /// <summary>
        /// 重写单据体F7选择前事件，用于实现F7控件通过过滤条件拒绝弹清单的问题
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string filter = e.ListFilterParameter.Filter;
            // GetF7AndSetNumberEvent may cancel the picker or return an extra filter; when not
            // cancelled, a non-blank filter is joined to the existing one with AND.
            if (this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out filter))
            {
                e.Cancel = true;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, filter);
                }
            }
            // The BOM version picker is single-select and limited to approved BOMs from
            // GetBomId2Filter.
            if (e.FieldKey == "FBomId2")
            {
                e.DynamicFormShowParameter.MultiSelect = false;
                e.ListFilterParameter.Filter = this.GetBomId2Filter(e.ListFilterParameter.Filter, e.Row);
            }
            // The supply organisation picker is limited to the production organisation and its
            // related organisations.
            if (e.FieldKey == "FChildSupplyOrgId")
            {
                e.ListFilterParameter.Filter = this.GetChildSupplyOrgFilter(e.ListFilterParameter.Filter, e.Row);
            }
            // For a row with a list number whose order type has ProductType JointMO, the parent
            // material is excluded from the material picker.
            if (e.FieldKey.Equals("FMaterialID2", StringComparison.OrdinalIgnoreCase))
            {
                var ppBomNo = MFGBillUtil.GetValue<string>(this.Model, "FPPBOMNo", e.Row, "");
                if (!ppBomNo.IsNullOrEmptyOrWhiteSpace())
                {
                    var moType = MFGBillUtil.GetValue<string>(this.Model, "FMoType1", e.Row, "");
                    DynamicObject moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", moType);
                    Enu_MoBillType moBillType = (Enu_MoBillType)moTypeEntity.GetDynamicObjectItemValue<int>("ProductType", 0);
                    if (moBillType == Enu_MoBillType.JointMO)
                    {
                        var masterId = MFGBillUtil.GetValue<long>(this.View.Model, "FParentMaterial", e.Row);
                        // AND is added only when there is already a filter, so the clause is never
                        // joined to an empty string with a leading AND.
                        if (e.ListFilterParameter.Filter.Length > 0)
                        {
                            e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND t0.FMATERIALID <> " + masterId.ToString();
                        }
                        else
                        {
                            e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " t0.FMATERIALID <> " + masterId.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 重写根据编码输入设置基础资料值前事件，用于实现清单编码不能设置基础资料值的情况下采用过滤条件进行过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            // 设置子项明细分录供应组织过滤条件
            if (e.BaseDataFieldKey == "FChildSupplyOrgId")
            {
                // Typed input for the supply organisation gets the same organisation limit as the
                // picker.
                e.Filter = this.GetChildSupplyOrgFilter(e.Filter, e.Row);
            }
            if (e.BaseDataFieldKey.Equals("FMaterialID2", StringComparison.OrdinalIgnoreCase))
            {
                // Without a production organisation the filter "1 = 0" matches nothing, so typed
                // input cannot set a material.
                if (!this.ValidatePrdOrg())
                {
                    string filter = " 1 = 0 ";
                    e.Filter = this.SqlAppendAnd(e.Filter, filter);
                }
                else
                {
                    var ppBomNo = MFGBillUtil.GetValue<string>(this.Model, "FPPBOMNo", e.Row, "");
                    if (!ppBomNo.IsNullOrEmptyOrWhiteSpace())
                    {
                        var moType = MFGBillUtil.GetValue<string>(this.Model, "FMoType1", e.Row, "");
                        DynamicObject moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", moType);
                        Enu_MoBillType moBillType = (Enu_MoBillType)moTypeEntity.GetDynamicObjectItemValue<int>("ProductType", 0);
                        // Same JointMO rule as in BeforeF7Select, joined through SqlAppendAnd.
                        if (moBillType == Enu_MoBillType.JointMO)
                        {
                            var masterId = MFGBillUtil.GetValue<long>(this.View.Model, "FParentMaterial", e.Row);
                            e.Filter = this.SqlAppendAnd(e.Filter, " t0.FMATERIALID <> " + masterId.ToString());
                        }
                    }
                }   
            }

            // 设置子项BOM版本过滤条件
            if(e.BaseDataFieldKey.Equals("FBomId2",StringComparison.OrdinalIgnoreCase))
            {
                // Typed BOM version input gets the same approved-BOM limit as the picker.
                e.Filter = this.GetBomId2Filter(e.Filter, e.Row);
            }        
            
        }

        /// <summary>
        /// 重写值更新前事件，用于实现部分逻辑，如F7弹出清单进行值确认之前对某一项目进行验证
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            string key = e.Key;
            switch (key)
            {
                case "FPPBOMNo":
                    // A list number is accepted only with a production organisation and row
                    // material, and only when the query finds a list; otherwise the value is
                    // cancelled. suitPPBomInfo filled here is what DataChanged then applies.
                    if (!this.ValidateMustInputField() || !this.ValidateEntryMtrl(e.Row))
                    {
                        e.Cancel = true;
                        return;
                    }
                    this.GetSuitPPBom(Convert.ToString(e.Value), e.Row);
                    if (ListUtils.IsEmpty<DynamicObject>(this.suitPPBomInfo))
                    {
                        e.Cancel = true;
                        return;
                    }
                    // The produce unit is cleared before the new number is written; SetSuitPPBom
                    // fills it again from the matched list.
                    this.Model.SetValue("FProduceUnit", 0, e.Row);
                    break;
                case "FNumerator":
                    // A positive numerator on a row that has material but no unit is refused; a
                    // zero numerator, or a row without material, passes.
                    if (Convert.ToDecimal(e.Value) > 0m)
                    {
                        Entity ppbomEntryEntity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObject ppbomEntryData = this.Model.GetEntityDataObject(ppbomEntryEntity, e.Row);
                       
                        long entryUnitId = ppbomEntryData.GetDynamicObjectItemValue<long>("UnitID_Id", 0);
                        long entryMtlId = ppbomEntryData.GetDynamicObjectItemValue<long>("MaterialID_Id", 0);
                        if (entryUnitId <= 0 && entryMtlId > 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("请先录入子项单位！", "015078000012681", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                            e.Cancel = true;
                        }
                    }
                    break;
                case "FUnitID2":
                    // A null or blank unit is refused, so an existing unit can be replaced but not
                    // cleared.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("子项单位不能清空！", "015078000012682", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                        e.Cancel = true;
                    }
                    break;
            }
            // On cancel the cell is redrawn, so the grid shows the value still held in the model.
            if (e.Cancel)
            {
                this.View.UpdateView(e.Key, e.Row);
            }
        }

        public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
        {
            base.OnShowConvertOpForm(e);
            // Only the multi-replace convert gets a replace relation.
            if (e.ConvertOperation != FormOperationEnum.MultiReplace)
            {
                return;
            }
            IEnumerable<DynamicObject> ppBomEntryDatas = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("PPBomEntry", null).Where(w => w.GetDynamicObjectItemValue<int>("ChangeType", 0) != 1);
            // It is added when the status is "C", or when any row has a change type other than 1
            // and the status is not "Z".
            if (MFGBillUtil.GetValue<string>(this.Model, "FDocumentStatus", -1, null, null).ToUpperInvariant() == "C" || (!ListUtils.IsEmpty<DynamicObject>(ppBomEntryDatas) && MFGBillUtil.GetValue<string>(this.Model, "FDocumentStatus", -1, null, null).ToUpperInvariant() != "Z"))
            {
                e.AddReplaceRelation("PRD_PPBOM", "PRD_PPBOMChange");
            }
        }
        
        /// <summary>
        /// 获取符合条件的生产用料清单
        /// </summary>
        /// <param name="targetPPBomNo">用料清单编号</param>
        /// <param name="row">行</param>
        private void GetSuitPPBom(string targetPPBomNo, int row)
        {
            // An empty number returns early, and suitPPBomInfo keeps the previous query's result.
            if (targetPPBomNo == string.Empty)
            {
                return;
            }

            var workshop = MFGBillUtil.GetValue<long>(this.View.Model, "FWorkshopID", -1, 0, null);
            // Filter parts: status "C", production organisation, exact bill number with single
            // quotes doubled so a quote stays inside the literal (A'1 becomes 'A''1'), the header
            // workshop when set, then the rework, order type and order entry status clauses.
            string filter = string.Format(" FDocumentStatus='{0}'" + 
                "AND FPrdOrgId={1}" +
                " AND {2}='{3}' " +
                " AND {4}" +
                " AND {5}" +
                " AND {6}" +
                " AND {7}",
                'C',
                MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null),
                "FBillNo",
                (targetPPBomNo ?? string.Empty).Replace("'", "''"),
                workshop>0 ? " FWorkshopID = "+ workshop : " 1=1 ",
                this.GetMoReworkTypeFilter(row),
                this.GetMoTypeFilter(),
                this.GetMoEntryStatusFilter()
                );
            // Selects list header, order and entry fields; the result replaces suitPPBomInfo for
            // SetSuitPPBom to use.
            QueryBuilderParemeter qParam = new QueryBuilderParemeter()
            {
                FormId = "PRD_PPBOM",
                SelectItems = SelectorItemInfo.CreateItems(new string[]
                    {
                        "FBillNo", "FID", "FMaterialID", "FMOBillNO", "FMOEntryID",
                        "FMOEntrySeq", "FMoId", "FUnitID", "FMOType", "FQty", "FEntrustOrgId", "FBaseUnitID", "FBFLowId",
                        "FID AS FID", "FEntity_FENTRYID AS FENTRYID", "FEntity_FSeq AS FSeq", "FWorkshopID AS FWorkshopID","FMaterialID2",
                        "FMaterialType","FMoBillNo1","FMoEntryId1","FMoEntrySeq1","FMoId1","FMoType1"
                    }),
                FilterClauseWihtKey = filter
            };
            this.suitPPBomInfo = MFGServiceHelper.GetDynamicObjectCollection(this.Context, qParam, null);
        }

        /// <summary>
        /// 设置生产用料清单编号
        /// </summary>
        /// <param name="row"></param>
        private void SetSuitPPBom(int row)
        {
            // Nothing matched means nothing is written; only the first match is used below.
            if (ListUtils.IsEmpty<DynamicObject>(this.suitPPBomInfo))
            {
                return;
            }
            (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoBillNO"] = this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMoBillNO"];
            (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoEntryId"] = this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMoEntryId"];
            (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoEntrySeq"] = this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMoEntrySeq"];
            (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoId"] = this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMoId"];
            (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["BFLowId_Id"] = this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FBFlowId"];
            // The order fields above were written directly to the entry object rather than through
            // SetValue; the UpdateView calls at the end redraw those cells.
            this.Model.SetValue("FMoType1", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMOType"], row); // 用料清单表头带出生产订单类型
            // 设置父项物料
            this.Model.SetValue("FParentMaterial", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMaterialID"], row);
            this.Model.SetValue("FPPBOMNo", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FBillNO"], row);//设置生产用料清单编号
            this.Model.SetValue("FProduceUnit", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FUnitID"], row);
            this.Model.SetValue("FPEntrustOrgId", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FEntrustOrgId"], row);
            this.Model.SetValue("FBaseProduceUnit", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FBaseUnitID"], row);
            // 设置生产用料清单ID
            this.Model.SetValue("FPPBOMId", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FID"], row);

            // 设置产量
            this.Model.SetValue("FProduceQty", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FQty"], row);
            // 设置车间
            this.Model.SetValue("FWorkshopID1", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FWorkshopID"], row);            

            // Entrust order types set the supply mode to "A" and copy the entrust organisation to
            // the pick organisation and owner.
            string moType = Convert.ToString(this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMOType"]);
            DynamicObject moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", moType);
            bool isEntrust = moTypeEntity.GetDynamicValue<bool>("IsEntrust");
            if (isEntrust)
            {
                this.Model.SetValue("FSupplyMode", "A", row);// 若是委外订单，则供料方式默认为直接发料
                this.Model.SetValue("FEntrustPickOrgId", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FEntrustOrgId"], row);
                this.Model.SetValue("FOwnerID", this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FEntrustOrgId"], row);
            }
            Entity ppbomEntryEntity = this.Model.BillBusinessInfo.GetEntryEntity("FEntity");
            DynamicObject ppbomEeyrData = this.Model.GetEntityDataObject(ppbomEntryEntity, row);
            DynamicObject material = ppbomEeyrData.GetDynamicObjectItemValue<DynamicObject>("MaterialID", null); //子项物料
            // A row without material returns here, which also skips the MTO number, need date
            // default, redraw and locks below.
            if (ObjectUtils.IsNullOrEmpty(material))
            {
                return;
            }
            DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan")
                .FirstOrDefault();//物料计划
            // The material's first plan record gives its manufacturing policy; plan mode "1" or
            // "2" fetches the order entry through GetMoData and copies its MTO number.
            DynamicObject dynPolicy = materialPlan.GetDynamicValue<DynamicObject>("MfgPolicyId", null);
            string strPolicyId = dynPolicy.GetDynamicValue<string>("Id", null);
            if (!ObjectUtils.IsNullOrEmpty(strPolicyId))
            {
                FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "PLN_MANUFACTUREPOLICY", true) as FormMetadata;
                DynamicObject dynMfgPolicy = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { strPolicyId }, meta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();
                string planmode = dynMfgPolicy.GetDynamicValue<string>("PlanMode", null);
                if (planmode.Equals("1") || planmode.Equals("2"))
                {
                    DynamicObject prdEntryData = GetMoData((long)this.suitPPBomInfo.FirstOrDefault<DynamicObject>()["FMoEntryId"]);
                    this.Model.SetValue("FMTONO", prdEntryData.GetDynamicValue<string>("FMTONO", null), row);
                }
            }
            // Need date default, redraw of the directly written cells, header workshop lock, row
            // locks and colours follow.
            this.SetNeedDateDef(row);
            this.View.UpdateView("FMoBillNo1", row);
            this.View.UpdateView("FMoEntryId1", row);
            this.View.UpdateView("FMoEntrySeq1", row);
            this.View.UpdateView("FMoId1", row);
            this.View.UpdateView("FBFLowId", row);
            this.View.UpdateView("FPPBOMEntrySeq", row);
            this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
            this.LockEntity();
            this.SetEntityColor();
        }

        /// <summary>
        /// 监听F7控件值设置前事件
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="eRow"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private bool GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
        {
            // Returns true to cancel the picker, with the filter " 1 = 0 ".
            bool cancel = false;
            filter = null;
            switch (fieldKey)
            {
                case "FPPBOMNo":
                    // FPPBOMNo opens the custom list picker and does not cancel.
                    this.ShowPPBOMListForm(eRow);
                    break;
                case "FMaterialID2":
                    if (!this.ValidatePrdOrg())
                    {
                        cancel = true;
                    }
                    break;
                case "FOwnerID":
                    // Owner filter is built by GetOwnerFilterStr from owner type and production
                    // organisation; its return value decides the cancel.
                    cancel = this.GetOwnerFilterStr("FOwnerTypeId", "FPrdOrgId", 112L, out filter, false, -1);
                    break;
            }
            if (cancel)
            {
                filter = " 1 = 0 ";
            }
            return cancel;
        }

        /// <summary>
        /// 显示生产用料清单选择列表
        /// </summary>
        /// <param name="row"></param>
        private void ShowPPBOMListForm(int row)
        {
            // 校验必填项
            if (!this.ValidateMustInputField())
            {
                // Production organisation, view permission and row material are checked in turn,
                // each showing its own message on failure.
                return;
            }

            // 权限验证           
            if (!this.ValidatePPBomPermission())
            {
                return;
            }

            // 验证子项物料
            if (!this.ValidateEntryMtrl(row))
            {
                return;
            }
            // Same picker filter as Repalce, except that the rework clause uses this row's
            // material.
            long workshop = MFGBillUtil.GetValue<long>(this.View.Model, "FWorkshopID", -1, 0, null);
            ListSelBillShowParameter showParam = new ListSelBillShowParameter
            {
                FormId = "PRD_PPBOM",
                ParentPageId = this.View.PageId,
                IsShowApproved = true,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                IsLookUp = true,
                UseOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null),
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = string.Format("FDocumentStatus='{0}' AND FPrdOrgId={1} AND {2} AND {3} AND {4} AND {5}",
                        new object[]
                        {
                            'C',
                            MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0, null),
                            workshop>0 ? " FWorkshopID = "+ workshop : " 1=1 ",
                            this.GetMoReworkTypeFilter(row),
                            this.GetMoTypeFilter(),
                            this.GetMoEntryStatusFilter()
                        }),
                    OrderBy = " FBILLNO DESC "
                }
            };
            this.View.ShowForm(showParam, delegate (FormResult result)
            {
                if (result != null && result.ReturnData != null && ((ListSelectedRowCollection)result.ReturnData).Count > 0)
                {
                    ListSelectedRowCollection rows = (ListSelectedRowCollection)result.ReturnData;
                    long pk = 0L;                            
                    // Uses the first selected row's header key; a key that is zero or does not
                    // parse shows the selection message.
                    if (long.TryParse(rows[0].PrimaryKeyValue, out pk) && pk > 0L)
                    {
                        var ppBomFormMeta = MetaDataServiceHelper.GetFormMetaData(this.Context, "PRD_PPBOM");   // 元数据
                        // Loads the full list bill and copies its data onto the row, writing the
                        // order fields directly into the entry object.
                        var ppbomData = BusinessDataServiceHelper.LoadSingle(this.Context, pk.ToString(), ppBomFormMeta.BusinessInfo.GetDynamicObjectType());   // 生产用料清单编号数据 
                        PPBomBillView ppbomEntrty = new PPBomBillView(ppbomData);
                        // 设置生产订单信息
                        (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoBillNo"] = ppbomEntrty.MOBillNO;
                        (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoEntryId"] = ppbomEntrty.MOEntryID;
                        (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoEntrySeq"] = ppbomEntrty.MOEntrySeq;
                        (((this.Model.DataObject)["PPBomEntry"] as DynamicObjectCollection)[row])["MoId"] = ppbomEntrty.MoId;
                        this.Model.SetValue("FPEntrustOrgId", ppbomEntrty.EntrustOrgId_Id, row);
                        var moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", ppbomEntrty.MOType_Id);
                        var isEntrust = moTypeEntity.GetDynamicValue<bool>("IsEntrust", false);
                        if (isEntrust)
                        {
                            this.Model.SetValue("FSupplyMode", "B", row);
                        }
                        // 设置父项物料
                        this.Model.SetValue("FParentMaterial", ppbomEntrty.MaterialID_Id, row);
                        this.Model.SetValue("FPPBOMNo", ppbomEntrty.BillNo, row);
                        this.Model.SetValue("FPPBOMId", ppbomEntrty.Id, row);
                        this.Model.SetValue("FProduceQty", ppbomEntrty.Qty, row);
                        this.Model.SetValue("FProduceUnit", ppbomEntrty.UnitID_Id, row);
                        this.Model.SetValue("FWorkshopID1", ppbomEntrty.WorkshopID_Id, row);

                        // Need date default, redraw, header workshop lock and row locks follow,
                        // and focus returns to the row.
                        this.SetNeedDateDef(row);

                        this.View.UpdateView("FEntity");
                        this.View.GetFieldEditor("FWorkshopID", -1).Enabled = !this.IsExistData();
                        this.LockEntity();
                        this.View.SetEntityFocusRow("FEntity", row);
                    }
                    else
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择一张生产用料清单!", "015078000002375", SubSystemType.MFG, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                    }
                }
            });
        }

        /// <summary>
        /// 获取返工生产类型过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetMoReworkTypeFilter(int row)
        {
            // Rework order types are those whose ProductType parameter reads "2"; each call loads
            // the parameters of every order type again.
            var canUseRework = new List<string>();
            foreach (var type in this.MoTypeCollection)
            {
                var typeId = type.GetDynamicObjectItemValue<string>("FBILLTYPEID");
                DynamicObject moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", typeId);
                var isMoReworkType = moTypeEntity["ProductType"];
                if (((object)isMoReworkType).ToString().Equals("2"))
                {
                    canUseRework.Add(typeId);
                }
            }
            var masterId = MFGBillUtil.GetValue<long>(this.Model, "FMaterialID2", row);
            // Example: types 'a' and 'b' with row material 500 give "(FMOType IN('a','b') OR
            // (FMOType NOT IN ('a','b') AND t0.FMATERIALID<>500))".
            return this.GetExtReworkTypeFilter(canUseRework, masterId);
        }

        /// <summary>
        /// 获取返工生产类型过滤条件（不区分子项物料）
        /// </summary>
        /// <returns></returns>
        private string GetMoReworkTypeFilter()
        {
            var canUseRework = new List<string>();
            foreach (var type in this.MoTypeCollection)
            {
                var typeId = type.GetDynamicObjectItemValue<string>("FBILLTYPEID");
                DynamicObject moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", typeId);
                var isMoReworkType = moTypeEntity["ProductType"];
                if (((object)isMoReworkType).ToString().Equals("2"))
                {
                    canUseRework.Add(typeId);
                }
            }
            // This overload has no row, so its clause takes types both in and outside the rework
            // list and adds no material condition.
            return string.Format("(FMOType IN('{0}') OR (FMOType NOT IN ('{0}') ))", string.Join("','", canUseRework));
        }

        protected virtual string GetExtReworkTypeFilter(List<string> listIsMoReworkType, long entryMtrlId)
        {
            // Rework types pass as they are; other types pass only when the list's header material
            // differs from the row material.
            return string.Format("(FMOType IN('{0}') OR (FMOType NOT IN ('{0}') AND t0.FMATERIALID<>{1}))", string.Join("','", listIsMoReworkType), entryMtrlId);
        }

        /// <summary>
        /// 获取允许使用生产用料清单变更的生产订单类型KEY集合
        /// </summary>
        /// <returns></returns>
        private List<string> GetCanUseMoType()
        {
            // Order types whose IsUsePPBOMCH parameter reads "True" are the ones allowed in the
            // pickers and queries.
            var useTypeList = new List<string>();
            foreach (var type in this.MoTypeCollection)
            {
                var typeId = type.GetDynamicObjectItemValue<string>("FBILLTYPEID");
                DynamicObject moTypeEntity = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", typeId);
                var isPPbomUserType = moTypeEntity["IsUsePPBOMCH"];
                if (((object)isPPbomUserType).ToString().Equals("True"))
                {
                    useTypeList.Add(typeId);
                }
            }
            return useTypeList;
        }

        /// <summary>
        /// 获取所有生产订单类型的集合
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetMoTypeCollection()
        {
            // All bill types of PRD_MO are queried once per plugin instance and cached in
            // _moTypeCollection.
            if (this._moTypeCollection == null)
            {
                var qParam = new QueryBuilderParemeter()
                {
                    FormId = "BOS_BillType",
                    SelectItems = SelectorItemInfo.CreateItems("FBILLTYPEID"),
                    FilterClauseWihtKey = "FBILLFORMID='PRD_MO'"
                };
                this._moTypeCollection = MFGServiceHelper.GetDynamicObjectCollection(this.Context, qParam, null);
            }
            return this._moTypeCollection;
        }

        /// <summary>
        /// 获取生产订单类型过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetMoTypeFilter()
        {
            // With no allowed type the clause " 1=0 " matches nothing, so pickers and number
            // lookup return no lists.
            if (!ListUtils.IsEmpty<string>(this.GetCanUseMoType()))
            {
                return string.Format(" FMOType IN ('{0}')", string.Join("','", this.GetCanUseMoType()));
            }
            return " 1=0 ";
        }

        /// <summary>
        /// 获取生产订单过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetMoEntryStatusFilter()
        {
            // Produces "FMOENTRYID IN (SELECT FENTRYID FROM T_PRD_MOENTRY_A WHERE FSTATUS IN
            // ('2','3','5','4'))".
            return string.Format("FMOENTRYID IN (SELECT FENTRYID FROM T_PRD_MOENTRY_A WHERE FSTATUS IN ('{0}','{1}','{2}','{3}'))", 2, 3, 5, 4);
        }

        /// <summary>
        /// 必填项验证
        /// </summary>
        /// <returns></returns>
        private bool ValidateMustInputField()
        {
            // The only required field checked is the production organisation.
            bool prdOrgValid = true;
            prdOrgValid = this.ValidatePrdOrg();
            return prdOrgValid;
        }

        /// <summary>
        /// 验证生产组织
        /// </summary>
        /// <returns></returns>
        private bool ValidatePrdOrg()
        {
            long prdOrg = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0, null);
            if (prdOrg <= 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证是否录入生产车间
        /// </summary>
        /// <returns></returns>
        private bool ValidateWorkShop()
        {
            // Reports a missing header workshop; a workshop id of zero or below fails.
            long workShop = MFGBillUtil.GetValue<long>(this.View.Model, "FWorkshopID", -1, 0, null);
            if (workShop <= 0L)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产车间！", "015078000002377", SubSystemType.MFG, new object[0]), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证子项物料是否为空
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool ValidateEntryMtrl(int row)
        {
            long entryMtrlId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialID2", row, 0, null);
            // Once IsExpand is true the check passes even without material; the message shows row
            // plus one, the 1-based row number.
            if (entryMtrlId <= 0L && !this.IsExpand)
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("请先录入第{0}行分录的物料编码!", "015078000002378", SubSystemType.MFG, new object[0]), row + 1), "", Kingdee.BOS.Core.DynamicForm.MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证生产用料清单查看权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePPBomPermission()
        {
            bool hasPermission = true;
            // Checks view permission on PRD_PPBOM for the given permission item before the list
            // picker is shown.
            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_PPBOM", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!hasPermission)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015078000002334", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
                hasPermission = false;
            }
            return hasPermission;
        }

        /// <summary>
        /// 设置子项明细分录供应组织的过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetChildSupplyOrgFilter(string filter, int row)
        {
            if (filter == null)
            {
                filter = string.Empty;
            }
            // Allows the production organisation plus the organisations linked to it through the
            // listed business relation types.
            long prdOrg = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", -1, 0, null);
            List<long> supRel = new List<long>
            {
                102L,
                112L,
                101L,
                104L,
                103L,
                109L                                                                           
            };
            List<long> orgList = new List<long>();
            List<long> supOrgList = MFGServiceHelper.GetOrgByBizRelationOrgs(this.Context, prdOrg, supRel);
            // With no related organisations the filter is returned unchanged, adding no
            // organisation limit.
            if (supOrgList == null || supOrgList.Count < 1)
            {
                return filter;
            }
            orgList.AddRange(supOrgList);
            orgList.Add(prdOrg);
            // Example: related 3 and 4 with production organisation 1 add "FORGID in (3,4,1)".
            filter += ((filter.Length > 0) ? (" AND " + string.Format("FORGID in ({0})", string.Join<long>(",", orgList))) : string.Format("FORGID in ({0})", string.Join<long>(",", orgList)));
            return filter;
        }

        /// <summary>
        /// 设置子项BOM版本的过滤条件    
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetBomId2Filter(string filter, int row)
        {
            if (filter == null)
            {
                filter = string.Empty;
            }
            string noBomHolder = string.Empty;
            DynamicObjectCollection ppBOMChEntryData = this.Model.DataObject["PPBomEntry"] as DynamicObjectCollection;
            DynamicObject mtrlData = (ppBOMChEntryData[row]["MaterialID"] as DynamicObject);
            long mtrl = 0L;
            if (mtrlData == null)
            {
                noBomHolder = string.Format("FMATERIALID={0}", 0);
            }
            // The material's master id, the row's supply organisation and the auxiliary property
            // select approved BOMs.
            mtrl = mtrlData.GetDynamicValue<long>("msterID", 0);
            long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FChildSupplyOrgId", row, 0, "FEntity");      //子项供应组织
            long auxPropId = ppBOMChEntryData[row].GetDynamicValue<long>("AuxPropID_Id", 0);      //子项辅助属性
            List<long> approveBomId = new List<long>();
            // An auxiliary property id above zero is passed as the id; otherwise the auxiliary
            // property object is passed.
            if (auxPropId > 0)  // 子项辅助属性
            {
                approveBomId = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, mtrl, orgId, auxPropId);
            }
            else
            {
                DynamicObject auxProp = (ppBOMChEntryData[row]["AuxPropID"] as DynamicObject);
                approveBomId = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, mtrl, orgId, auxProp);
            }
            // No approved BOM gives " FID=0", so the picker lists nothing.
            if (!ListUtils.IsEmpty<long>(approveBomId))
            {
                noBomHolder = string.Format(" FID IN ({0}) ", string.Join<long>(",", approveBomId));
            }
            else
            {
                noBomHolder = string.Format(" FID={0}", 0);
            }
            filter += ((filter.Length > 0) ? " AND " + noBomHolder : noBomHolder);
            return filter;
        }

        /// <summary>
        /// 车间改变时更新子项发料仓库及调出仓库
        /// </summary>
        private void SetStockId(DataChangedEventArgs e)
        {
            // A blank or zero workshop leaves stocks unchanged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) || Convert.ToInt64(e.NewValue) == 0)
            {
                return;
            }
            Enu_CHType subMtrlChgType = Enu_CHType.AddNew;
            subMtrlChgType = (Enu_CHType)MFGBillUtil.GetValue<int>(this.View.Model, "FChangeType", e.Row, 0, null);
            // 如果子项是新增状态，则设置子项相关库存信息
            if (subMtrlChgType == Enu_CHType.AddNew)
            {
                int issueType = MFGBillUtil.GetValue<int>(this.View.Model, "FIssueType", e.Row, 0, null);
                // 调拨领料、调拨倒冲
                if (issueType == 3 || issueType == 4)
                {
                    long workshopID = Convert.ToInt64(e.NewValue);
                    if (workshopID == 0)
                    {
                        return;
                    }
                    // The issue stock and location become the workshop department's WIP stock and
                    // location; no department row leaves stocks unchanged.
                    QueryBuilderParemeter qParam = new QueryBuilderParemeter();
                    qParam.FormId = "BD_Department";
                    qParam.FilterClauseWihtKey = string.Format("FDEPTID={0}", workshopID);
                    qParam.SelectItems = SelectorItemInfo.CreateItems("FWIPSTOCKID", "FWIPLOCATIONID");
                    DynamicObjectCollection stockInfo = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, qParam, null);
                    if (ListUtils.IsEmpty<DynamicObject>(stockInfo))
                    {
                        return;
                    }
                    // 发料方设置：生产车间线边仓
                    long wipStockId = stockInfo.FirstOrDefault<DynamicObject>().GetDynamicValue<long>("FWIPSTOCKID", 0);
                    // Second half of the WIP pair for the issue side.
                    long wipLocationId = stockInfo.FirstOrDefault<DynamicObject>().GetDynamicValue<long>("FWIPLOCATIONID", 0);
                    this.Model.SetValue("FStockID", wipStockId, e.Row);
                    this.Model.SetValue("FStockLOCID", wipLocationId, e.Row);

                    // 调出方设置：子项物料的发料仓
                    Entity entryEntity = this.Model.BillBusinessInfo.GetEntryEntity("FEntity");
                    DynamicObject entryData = this.Model.GetEntityDataObject(entryEntity, e.Row);
                    // The transfer-out stock and location come from the material's first
                    // production record; a row without material keeps its transfer-out stock.
                    DynamicObject material = entryData.GetDynamicObjectItemValue<DynamicObject>("MaterialID", null);
                    if (material == null)
                    {
                        return;
                    }
                    DynamicObject mtrlProduce = material.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault();
                    long pickStockId = mtrlProduce.GetDynamicValue<long>("PickStockId_Id", 0);
                    long pickStockLocId = mtrlProduce.GetDynamicValue<long>("PickBinId_Id", 0);
                    this.Model.SetValue("FSrcTransStockId", pickStockId, e.Row);
                    this.Model.SetValue("FSrcTransStockLocId", pickStockLocId, e.Row);
                }
            }
        }

        /// <summary>
        /// 分录按钮单元格点击事件，点击生产订单编号时打开生产订单
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Clicking the order number cell opens that order in PRD_MO by the row's MoId.
            if (e.FieldKey.ToUpper() == "FMOBILLNO1")
            {
                MFGBillUtil.ShowBillFormByNumber(this.View, e.Row, "PPBomEntry", "MoId", "PRD_MO", "");
            }
        }

        /// <summary>
        /// 标记变更前后差异字段颜色
        /// </summary>
        private void SetColorForEntry()
        {
            // Redraws the grid, restores the focused row and reapplies row colours before marking
            // field differences.
            int currentRow = this.View.Model.GetEntryCurrentRowIndex("FEntity");
            this.View.UpdateView("FEntity");
            this.View.SetEntityFocusRow("FEntity", currentRow);
            this.SetEntityColor();
            // Key, sequence, change type, auxiliary property and row tree fields are left out of
            // the comparison.
            Func<DynamicProperty, bool> ignoreProperty = prop => StringUtils.EqualsIgnoreCase(prop.Name, "Id")
                || StringUtils.EqualsIgnoreCase(prop.Name, "Seq")
                || StringUtils.EqualsIgnoreCase(prop.Name, "ChangeType")
                || StringUtils.EqualsIgnoreCase(prop.Name, "AuxPropId")
                || StringUtils.EqualsIgnoreCase(prop.Name, "RowId")
                || StringUtils.EqualsIgnoreCase(prop.Name, "RowExpandType")
                || StringUtils.EqualsIgnoreCase(prop.Name, "ParentRowId");
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityData = this.Model.GetEntityDataObject(entity);
            if (ListUtils.IsEmpty<DynamicObject>(entityData))
            {
                return;
            }
            // Rows with ChangeType "2" or "3" are grouped by list entry id.
            List<DynamicObject> changeRows = entityData.Where(i => i.GetDynamicValue<string>("ChangeType", null) == "2" || i.GetDynamicObjectItemValue<string>("ChangeType", null) == "3").ToList();
            Dictionary<string, List<DynamicObject>> changeGroups = changeRows.GroupBy(k => k.GetDynamicObjectItemValue<string>("PPBOMEntryId", null)).ToDictionary(i => i.Key, v => v.ToList());
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>("FEntity");
            Dictionary<string, Field> fieldsByProperty = entity.Fields.ToDictionary(x => x.PropertyName);
            foreach (KeyValuePair<string, List<DynamicObject>> changeGroup in changeGroups)
            {
                // Only groups of exactly two rows are compared; fields that differ are coloured on
                // the second row, so a group with a changed numerator shows that cell highlighted.
                if (!ListUtils.IsEmpty<DynamicObject>(changeGroup.Value) && changeGroup.Value.Count() == 2)
                {
                    int afterRow = entityData.IndexOf(changeGroup.Value[1]);
                    List<string> diffPropNames = MFGBillUtil.GetDiffValuePropName(changeGroup.Value[0], changeGroup.Value[1], entity.DynamicObjectType, ignoreProperty);
                    foreach (string propName in diffPropNames)
                    {
                        Field field;
                        if (fieldsByProperty.TryGetValue(propName, out field))
                        {
                            entryGrid.SetBackcolor(field.Key, "#FF0000", afterRow);
                        }
                    }
                }
            }
        }
    }
}
