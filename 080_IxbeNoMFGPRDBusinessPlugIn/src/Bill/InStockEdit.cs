/*
 * Drives the entry form of a production stock-in bill, reacting to field changes, row edits,
 * toolbar clicks, lookup lists and bill operations on the FEntity detail rows and their
 * FSerialSubEntity serial rows. Rows the user deletes are collected in BeforeDeleteRow, handed to
 * Save and Submit through option variables in BeforeDoOperation, and cleared in AfterDoOperation
 * only when those operations succeed. Production order links reach a row from the order list
 * (ShowMoListForm, then SetReturnValue) or are copied down to later rows by batch fill. A change
 * to a main product's quantity is spread to co-product rows in proportion to the order's base
 * quantities. Auxiliary property changes re-derive the default BOM, using the auxiliary id and BOM
 * id recorded in BeforeFlexSelect. Per-form caches for order types and permission results live as
 * long as the plug-in instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EnumConst;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.QM;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// Event handlers for the stock-in bill form, built on BaseControlEdit; the instance fields
	/// below carry state between separate events, such as the scan flag set in AfterDoOperation and
	/// read in EntityRowClick.
	/// </summary>
	public class InStockEdit : BaseControlEdit
	{
		/// <summary>
		/// 是否已扫描回来的序列号
		/// </summary>
		private bool IsScanSNBack = false;
		/// <summary>
		/// Cache from production order id to its bill type id, filled by ControlMenu so that each
		/// order's type is asked of the server only once; this class only adds to it and never
		/// removes entries.
		/// </summary>
		private Dictionary<long, string> MoIdMapTypes = new Dictionary<long, string>();

        /// <summary>
        /// Entry rows removed since the last successful Save or Submit: BeforeDeleteRow adds to it,
        /// BeforeDoOperation passes a copy to the save services, and AfterDoOperation clears it
        /// only on success, so a failed save keeps the list for the next attempt.
        /// </summary>
        private List<DynamicObject> deleteEntrys = new List<DynamicObject>();

        /// <summary>
        /// 是否屏蔽辅助属性值改变事件
        /// </summary>
        private bool needShieldAuxChangeEvent;

        /// <summary>
        /// 生产订单查看权限校验结果
        /// </summary>
        private bool? IsValidatedPermission = null;

        /// <summary>
        /// BOMID
        /// </summary>
        private long lastBomId;
		#region 单据锁定表示的辅助资料版本的字段
        /// <summary>
        /// Values read by BaseControlEdit for its MTO-number locking: FMaterialId is both the
        /// material key and the only dependency field, and FMtoNo is the single field in the list.
        /// </summary>
        protected override string LockMtoNoField_MaterialFieldKey => "FMaterialId";

        protected override string[] LockMtoNoField_FieldList => new string[] { "FMtoNo" };

        protected override string[] LockMtoNoField_DependencyFields => new string[] { "FMaterialId" };
		#endregion

		/// <summary>
		/// 复制行之后
		/// </summary>
		/// <param name="e"></param>
		public override void AfterCopyRow(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.AfterCopyRowEventArgs e)
		{
			base.AfterCopyRow(e);
			// Only copies within the main detail entry need fixing; e.Row is the source row and
			// e.NewRow the copy, and both helpers read from the first and write to the second.
			if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
			{
				// 复制行之后，处理QAIP标识
				this.SetQAIPLabel(e);
                // 设置相关订单字段
                this.SetMoOrSrcBillFieldValue(e);
			}
		}

		/// <summary>
		/// 取消“合并下推生成的行复制按钮”
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeCreateNewEntryRow(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeCreateNewEntryEventArgs e)
		{
			base.BeforeCreateNewEntryRow(e);
			// The check uses the grid's focused row rather than a row carried by the event, so it
			// applies to whichever detail row has focus when a new row is about to be created.
			int entryCurRowIndex = View.Model.GetEntryCurrentRowIndex("FEntity");
			DynamicObject item = View.Model.GetEntityDataObject(View.BillBusinessInfo.GetEntryEntity("FEntity"), entryCurRowIndex);
			if (item != null && item["SrcBillType"].ToString() == "SFC_OperationReport" && e.Entity.EntryName == "Entity")
			{
				// FEntity_Link holds one link record per upstream row, so a count above 1 marks a
				// row merged from several operation-report entries; creation is cancelled only for
				// those rows, while single-link rows from the same source can still be copied.
				if (((item["FEntity_Link"] as DynamicObjectCollection).Count > 1))
				{
					// 工序汇报多条分录合并下推时，不允许复制行
					View.ShowErrMessage(ResManager.LoadKDString("工序汇报多条分录合并下推时，不允许复制行", "015078000015085", SubSystemType.MFG));
					e.Cancel = true;
				}
			}
		}
		/// <summary>
		/// 界面加载完成后
		/// </summary>
		/// <param name="e"></param>
		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// Row 0 sets the initial menu state; ControlMenu returns at once if that row has no
			// production order. The stocker is then defaulted for new bills.
			ControlMenu(0);
			SetStockerId();
		}

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Only a freshly created bill gets this default, while copied or pushed bills keep the
            // cost rate they arrived with. Example: a focused row with FProductType 2 and
            // FCostRate 0 becomes FCostRate 100, and a row with rate 40 is left as it is.
            if (View.OpenParameter.Status == OperationStatus.ADDNEW && View.OpenParameter.CreateFrom != CreateFrom.Copy && View.OpenParameter.CreateFrom != CreateFrom.Push)
            {
                int productRow = this.Model.GetEntryCurrentRowIndex("FEntity");
                if (productRow != -1 && this.Model.GetValue<int>("FProductType", productRow) == 2 && this.Model.GetValue<long>("FCostRate", productRow) == 0)
                {
                    this.Model.SetValue("FCostRate", 100, productRow);
                }
            }
        }
		/// <summary>
		/// 操作之后
		/// </summary>
		/// <param name="e"></param>
		public override void AfterDoOperation(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.AfterDoOperationEventArgs e)
		{
			base.AfterDoOperation(e);
			// A ScanSerial operation only raises the flag and returns; the scanned serial numbers
			// are checked later in EntityRowClick, on the next click in the serial sub-entry grid.
			if (e.Operation.IsEqualOperation("ScanSerial"))
			{
				//扫描序列号返回标志记为TRUE
				IsScanSNBack = true;
				return;
			}
			if ((e.Operation.IsEqualOperation("Save") || (e.Operation.IsEqualOperation("CancelAssign"))))
			{
				//重新锁定生产订单相关字段
				int ecount = this.Model.GetEntryRowCount("FEntity");
				// After Save or CancelAssign the cell styles are rebuilt row by row: rows linked
				// to an order entry (nonzero FMoEntryId) get FMoBillNo disabled, product type 2
				// rows also get FCostRate disabled, and every row gets FProductType and
				// FMaterialId disabled whatever its link.
				for (int i = 0; i < ecount; i++)
				{
					DynamicObject iEntity = View.Model.GetEntityDataObject(View.BillBusinessInfo.GetEntryEntity("FEntity"), i);
					if (this.Model.GetValue<long>("FMoEntryId", i) != 0 && this.Model.GetValue<int>("FProductType", i) == 2)
					{
						this.View.StyleManager.SetEnabled("FCostRate", iEntity, "locked", false);
						this.View.StyleManager.SetEnabled("FMoBillNo", iEntity, "locked", false);
					}
					if (this.Model.GetValue<long>("FMoEntryId", i) != 0 && this.Model.GetValue<int>("FProductType", i) == 3)
					{
						this.View.StyleManager.SetEnabled("FMoBillNo", iEntity, "locked", false);
					}

					this.View.StyleManager.SetEnabled("FProductType", iEntity, "locked", false);
					this.View.StyleManager.SetEnabled("FMaterialId", iEntity, "locked", false);
				}
			}
			// Save and Submit clear the deleted-row list only when they succeed; on failure the
			// same rows are sent again next time.
			if (e.Operation.IsEqualOperation("Save") || e.Operation.IsEqualOperation("Submit"))
			{
				if (e.OperationResult.IsSuccess)
				{
					//清空已删除分录的记录
					deleteEntrys.Clear();
				}
			}
		}

        public override void AfterUpdateViewState(EventArgs e)
        {
            base.AfterUpdateViewState(e);
            string billStatus = this.Model.GetValue<string>("FDocumentStatus");
            DynamicObject row;
            int index;
            // Menu state is refreshed only while the bill is editable; statuses C and B are
            // skipped, and nothing happens when the entry has no current row.
            if (this.Model.TryGetEntryCurrentRow("FEntity", out row, out index) && billStatus != "C" && billStatus != "B")
            {
                ControlMenu(index);
            }
        }

		/// <summary>
		/// 删除行时记录被删除的分录
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeDeleteRow(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeDeleteRowEventArgs e)
		{
			base.BeforeDeleteRow(e);
			DynamicObject row = null;
			int index = 0;
			// Only deletions in FEntity are tracked, and the row object is captured here, while it
			// is still in the entry collection.
			if (!StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntity"))
			{
				return;
			}
			row = this.Model.GetEntityDataObject(this.View.BillBusinessInfo.GetEntryEntity("FEntity"), e.Row);

			// Records the receipt row being deleted, and the save services receive it.
			deleteEntrys.Add(row);
		}
		/// <summary>
		/// 分录行单击事件
		/// </summary>
		/// <param name="e"></param>
		public override void EntityRowClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.EntityRowClickEventArgs e)
		{
			base.EntityRowClick(e);
			// Serial validation runs on the first click in FSerialSubEntity after a scan because
			// the flag is reset here; later clicks only refresh the menu and the serial
			// quantities.
			if (StringUtils.EqualsIgnoreCase(e.Key, "FSerialSubEntity"))
			{
				int row = this.Model.GetEntryCurrentRowIndex("FEntity");
				ControlMenu(row);
				if (IsScanSNBack)
				{
					IsScanSNBack = false;
					// 校验所扫描序列号是否在上游单据中存在且与入库类型匹配，不匹配则清空并提示
					Entity seriaEntity = View.BusinessInfo.Entrys.Where(en => StringUtils.EqualsIgnoreCase(en.Key, "FSerialSubEntity")).FirstOrDefault();
					DynamicObjectCollection entitys = View.Model.GetEntityDataObject(seriaEntity);
					// The serial sub-entry collection's Parent is the FEntity row it belongs to,
					// which supplies the production order id for the type lookup.
					DynamicObject instockEntry = entitys.Parent as DynamicObject;
					long moId = instockEntry.GetDynamicValue<long>("MoId", 0);
					List<long> moIds = new List<long>();
					moIds.Add(moId);

					Dictionary<long, string> moType = MFGServiceHelperForBD.GetMoTypeByMoId(Context, moIds);
					string billType;
					// Validation stops early when the order type cannot be resolved, when the
					// type's parameters require neither MoConfirmSN nor MoRptConfirmSN, or when
					// the service returns no allowed serials, so an empty allowed list never
					// clears scanned serials.
					if (!moType.TryGetValue(moId, out billType))
					{
						return;
					}
					DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", billType, true);
					if (moBillTypePara == null || (!Convert.ToBoolean(moBillTypePara["MoConfirmSN"]) && !Convert.ToBoolean(moBillTypePara["MoRptConfirmSN"])))
					{
						return;
					}
					List<string> canScanSerial = InStockServiceHelper.GetCanScanSerials(Context, instockEntry, moBillTypePara);
					if (ListUtils.IsEmpty(canScanSerial))
					{
						return;
					}
					List<string> errorSerial = new List<string>();
					List<int> errorSeq = new List<int>();
					List<DynamicObject> orderSeriesentitys = new List<DynamicObject>();
					// Blank serial rows are ignored and the rest are walked in Seq order,
					// collecting each serial number missing from the allowed list together with
					// its Seq.
					orderSeriesentitys = entitys.OrderBy(o => o.GetDynamicValue<int>("Seq")).Where(obj=>!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj.GetDynamicValue<string>("SerialNo"))).ToList();
					foreach (DynamicObject serialEntrys in orderSeriesentitys)
					{
						string seialNo = serialEntrys.GetDynamicValue<string>("SerialNo");
						if (!canScanSerial.Contains(seialNo))
						{
							int seq = serialEntrys.GetDynamicValue<int>("Seq");
							errorSerial.Add(seialNo);
							errorSeq.Add(seq);
						}
					}
					if (!ListUtils.IsEmpty(errorSeq))
					{
						// Seq is taken as 1-based and turned into a row index by subtracting one;
						// for example a rejected serial at Seq 3 clears FSerialId and FSerialNo on
						// row index 2. Repeated serials are named once in the message through
						// Distinct.
						foreach (int serilaNoRow in errorSeq)
						{
							View.Model.SetValue("FSerialId", 0, serilaNoRow - 1);
							View.Model.SetValue("FSerialNo", "", serilaNoRow - 1);
						}
						string errorInfo = string.Format(ResManager.LoadKDString("序列号{0}在上游单据不存在或者与当前分录入库类型不匹配，请重新扫描！", "015078000021014", SubSystemType.MFG), string.Join(",", errorSerial.Distinct()));
						View.ShowErrMessage(errorInfo);
					}
				}
				// Runs on every FSerialSubEntity click, scanned or not, so serial rows that carry
				// a number but no positive quantity are given one.
				SetSnQty();
			}
		}
		private void SetSnQty()
		{
			Entity seriaEntity = View.BusinessInfo.Entrys.Where(en => StringUtils.EqualsIgnoreCase(en.Key, "FSerialSubEntity")).FirstOrDefault();
			DynamicObjectCollection entitys = View.Model.GetEntityDataObject(seriaEntity);
			if (ListUtils.IsEmpty(entitys))
			{
				return;
			}
			// Only rows with a serial number and a quantity of zero or below are changed, each
			// getting quantity 1. Example: rows (SN-A, 0), (blank, 0) and (SN-B, 2) change only
			// the first.
			List<DynamicObject> setQtyEntity = entitys.Where(o => o.GetDynamicValue<decimal>("Qty") <= 0 && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(o.GetDynamicValue<string>("SerialNo"))).ToList();
			if(ListUtils.IsEmpty(setQtyEntity))
			{
				return;
			}

			foreach (DynamicObject iSeriaEntity in setQtyEntity)
			{
					// The grid index is looked up from the data object because positions in the
					// filtered list differ from grid positions; FQty is read again through the
					// model before it is written.
					int seriaRow = this.Model.GetRowIndex(seriaEntity, iSeriaEntity);
					decimal qty = this.Model.GetValue<decimal>("FQty", seriaRow);

					if (qty <= 0)
					{
						this.View.Model.SetValue("FQty", 1, seriaRow);
						this.View.UpdateView(StringUtils.EqualsIgnoreCase(seriaEntity.Key, "FSerialSubEntity") ? "FSerialSubEntity" : "FEntity", seriaRow);
					}
			}

        }
        /// <summary>
        /// 是否存在启用了产品检验的分录
        /// </summary>
        /// <returns></returns>
        private bool IsContainCheckProcuct()
        {
            // Returns true when at least one detail row has CheckProduct set; an empty entry
            // yields false.
            bool isContain = false;
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entrys = this.Model.GetEntityDataObject(entryEntity);

            List<bool> bEnableCheckProducts = entrys.Select(s => s.GetDynamicValue<bool>("CheckProduct")).ToList();
            if (bEnableCheckProducts.Contains(true))
            {
                isContain = true;
            }

            return isContain;
        }
        /// <summary>
        /// 是否主产品
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool IsMasterProduct(int rowIndex)
        {
            // A negative index means no row and counts as not master; otherwise only rows whose
            // FProductType casts to Enu_ProductType.KeyPart count as master.
            if (rowIndex < 0)
            {
                return false;
            }

            bool isMaster = true;
            Enu_ProductType productType = Enu_ProductType.KeyPart;

            productType = (Enu_ProductType)this.Model.GetValue<int>("FProductType", rowIndex);
            if (productType != Enu_ProductType.KeyPart)
            {
                isMaster = false;
            }
            return isMaster;
        }

        /// <summary>
        /// 主产品实收数量变化时，按生产订单比例联动联副产品实收数量
        /// </summary>
        /// <param name="e"></param>
        private void SyncMasterProductQty(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            string fieldKey = e.Field.Key;
            int rowIndex = e.Row;
            decimal oldRealQty = 0m;
            decimal newRealQty = 0m;
            // Only the new value is forwarded and the old quantity is passed as zero; the overload
            // treats a zero new quantity as a cue to read FBasePrdRealQty from the row instead.
            newRealQty = Convert.ToDecimal(e.NewValue);
            SyncMasterProductQty(fieldKey, rowIndex, newRealQty, oldRealQty);
        }

        private void SyncMasterProductQty(string fieldKey, int rowIndex, decimal dNewRealQty = 0m, decimal dOldRealQty = 0m)
        {
            // Works only from a row whose FProductType is 1 and that has an order number;
            // co-product rows and rows without an order return at once.
            if (this.View.Model.GetValue<int>("FProductType", rowIndex, 1, "FEntity") != 1 || StringUtils.IsEmpty(this.View.Model.GetValue<string>("FMoBillNo", rowIndex)))
            {
                return;
            }
            long masterMoEntryId = this.View.Model.GetValue<long>("FMoEntryId", rowIndex);
            DynamicObjectCollection moEntrys = MOServiceHelper.GetDetailMoInfoByMoEntryId(Context, new List<long>() { masterMoEntryId });
            // 生产订单上的联副产品分录
            List<DynamicObject> coProductEntrys = moEntrys.Where(w => w.GetDynamicObjectItemValue<int>("FProductType") != 1).ToList();
            List<long> coProductEntryIds = coProductEntrys.Select(s => s.GetDynamicValue<long>("FENTRYID")).Distinct().ToList();

            // A zero argument falls back to the row's stored FBasePrdRealQty as the master
            // quantity.
            decimal masterRealQty = dNewRealQty;
            if (masterRealQty == 0)
            {
                masterRealQty = this.View.Model.GetValue<decimal>("FBasePrdRealQty", rowIndex, 0m, "FEntity");
            }
            int rowCount = this.Model.GetEntryRowCount("FEntity");
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FEntity");
            DynamicObjectCollection entrys = this.Model.GetEntityDataObject(entryEntity);
            Dictionary<long, UnitConvert> unitConverts = new Dictionary<long, UnitConvert>();
            unitConverts = GetBaseUnitConvertRateList(Context, entrys.ToList());
            Dictionary<long, IGrouping<long, DynamicObject>> moEntryGroups = moEntrys.GroupBy(g => g.GetDynamicValue<long>("FENTRYID")).ToDictionary(d => d.Key);

            // Each detail row is matched against the co-product entry ids; hand-entered rows
            // (FIsNew) are skipped even when they carry a matching order entry.
            for (int i = 0; i < rowCount; i++)
            {
                if (!coProductEntryIds.Contains((long)this.View.Model.GetValue<int>("FMoEntryId", i)) || this.View.Model.GetValue<bool>("FIsNew", i))
                {
                    continue;
                }
                // The co-product base quantity defaults to 1 when its order entry is missing, but
                // the master's entry must be found, or the row is left unchanged.
                decimal coProductBaseQty = 1.0m;
                decimal masterBaseQty = 1.0m;
                long coProductMoEntryId = entrys[i].GetDynamicValue<long>("MoEntryId");
                IGrouping<long, DynamicObject> coProductGroup;
                if (moEntryGroups.TryGetValue(coProductMoEntryId, out coProductGroup))
                {
                    coProductBaseQty = coProductGroup.FirstOrDefault().GetDynamicValue<decimal>("FBASEUNITQTY");
                }
                IGrouping<long, DynamicObject> masterGroup;
                if (moEntryGroups.TryGetValue(masterMoEntryId, out masterGroup))
                {
                    masterBaseQty = masterGroup.FirstOrDefault().GetDynamicValue<decimal>("FBASEUNITQTY");
                    UnitConvert unitConvert;
                    if (unitConverts.TryGetValue(coProductMoEntryId, out unitConvert))
                    {
                        // New quantity = master quantity × co-product base quantity ÷ master base
                        // quantity, converted from the base unit to the row's unit. Example:
                        // master 50, co-product base 20 and master base 100 give 10 base units,
                        // and if one row unit is 5 base units, 2 is written. The field's update
                        // service then runs for that row.
                        this.Model.SetValue("FRealQty", unitConvert.ConvertQtyEx(masterRealQty * coProductBaseQty / masterBaseQty, ""), i);
                        this.View.InvokeFieldUpdateService("FRealQty", i);
                    }
                }
            }
        }

        /// <summary>
        /// 获取分录基本单位到单位的换算关系，按生产订单分录内码索引
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="EntryDatas"></param>
        /// <returns></returns>
        private Dictionary<long, UnitConvert> GetBaseUnitConvertRateList(Context ctx, List<DynamicObject> EntryDatas)
        {
            Dictionary<long, UnitConvert> unitConverts = new Dictionary<long, UnitConvert>();
            List<GetUnitConvertRateArgs> convertArgs = new List<GetUnitConvertRateArgs>();
            foreach (DynamicObject entryData in EntryDatas)
            {
                // Arguments are keyed by the row's MoEntryId and only the first row for each key
                // is sent, so rows sharing an order entry share one conversion, and all rows
                // without an order share the key 0.
                List<long> addedKeys = convertArgs.Select(s => s.PrimaryKey).ToList();
                long moEntryId = entryData.GetDynamicValue<long>("MoEntryId");
                if (addedKeys.Contains(moEntryId))
                {
                    continue;
                }
                long materialId = entryData.GetDynamicValue<long>("MaterialId_Id");
                // Each request converts from the row's base unit to its own unit (FUnitID) for the
                // row's material and the master id read from the material object.
                long masterId = entryData.GetDynamicValue<DynamicObject>("MaterialId").GetDynamicValue<long>("MsterId");
                long baseUnitId = entryData.GetDynamicValue<long>("BaseUnitId_Id");
                long unitId = entryData.GetDynamicValue<long>("FUnitID_Id");
                convertArgs.Add(new GetUnitConvertRateArgs()
                {
                    PrimaryKey = moEntryId,
                    MaterialId = materialId,
                    MasterId = masterId,
                    SourceUnitId = baseUnitId,
                    DestUnitId = unitId
                });
            }
            // No service call is made when no arguments were built, and an empty dictionary is
            // returned.
            if (convertArgs.Count > 0)
            {
                unitConverts = UnitConvertServiceHelper.GetUnitConvertRateList(ctx, convertArgs);
            }
            return unitConverts;
        }
        /// <summary>
        /// 数据变更后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FOwnerId0": //货主联动改变币别
                    // Changing the owner calls the base helper with FPrdOrgId as the source org
                    // and FCurrId as the field to set.
                    SetCurrId("FPrdOrgId", "FCurrId");
                    break;
                case "FBasePrdRealQty":
                    // Co-product sync is on unless the user parameter IsChangeCBProductQty is
                    // switched off, and it only starts from a master row in FEntity.
                    bool isChangeCBProductQty = MFGBillUtil.GetUserParam<bool>(this.View, "IsChangeCBProductQty", true);
                    if (!isChangeCBProductQty)
                    {
                        break;
                    }
                    if (StringUtils.EqualsIgnoreCase(e.Field.EntityKey, "FEntity") && IsMasterProduct(e.Row))
                    {
                        SyncMasterProductQty(e);
                    }
                    break;
                case "FAuxpropId":
                    // Both values null means nothing changed; the shield flag lets other code
                    // suppress this handler while the property is being set.
                    if (e.NewValue == null && e.OldValue == null)
                    {
                        return;
                    }
                    if (needShieldAuxChangeEvent)
                    {
                        return;
                    }
                    DynamicObject baseProperty = this.Model.GetValue("FMaterialId", e.Row) as DynamicObject;
                    if (baseProperty != null)
                    {
                        DynamicObjectCollection auxProperty = baseProperty["MaterialAuxPty"] as DynamicObjectCollection;
                        DynamicObjectCollection invPropertys = baseProperty["MaterialInvPty"] as DynamicObjectCollection;
                        // The first auxiliary property with IsEnable1 decides whether the default
                        // BOM is recomputed; with none enabled the BOM is left as it is.
                        DynamicObject auxInfo = auxProperty.FirstOrDefault(x => x.GetDynamicValue<bool>("IsEnable1"));

                        // Reads the material's inventory-property entry whose InvPtyId_Id is
                        // 10003; First requires such an entry to exist on the material, and when
                        // it is not enabled the row's BOM is reset to 0.
                        bool isEnable = invPropertys.First(w => w.GetDynamicObjectItemValue<int>("InvPtyId_Id") == 10003).GetDynamicObjectItemValue<bool>("IsEnable");
                        if (!isEnable)
                        {
                            // BOM未启用为库存属性时，重置BOM为空
                            this.Model.SetValue("FBomId", 0, e.Row);
                            break;
                        }
                        if (auxInfo != null)
                        {
                            // The new auxiliary property object is read straight from the entry
                            // collection and handed to the overload that looks up the production
                            // default BOM.
                            DynamicObjectCollection rowData = (this.View.Model.DataObject["Entity"]) as DynamicObjectCollection;
                            DynamicObject NewAuxpropData = rowData[e.Row]["AuxpropId"] as DynamicObject;
                            AuxpropDataChanged(NewAuxpropData, e.Row);
                        }
                    }

                    break;
                case "FInStockType":
                case "FStockId":
                    // Stock status is re-linked when FInStockType changes to 2, 3 or 5, or
                    // whenever FStockId changes, whatever the in-stock type.
                    bool needLinkStockStatus = (StringUtils.EqualsIgnoreCase(e.Field.Key, "FInStockType") && (e.NewValue.ToString().Equals("2") || e.NewValue.ToString().Equals("3") || e.NewValue.ToString().Equals("5"))) || (StringUtils.EqualsIgnoreCase(e.Field.Key, "FStockId"));
                    if (needLinkStockStatus)
                    {
                        // 联动库存状态
                        long stockOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1);
                        DynamicObject systemProfit = null;
                        int selectedRowIndex = e.Row;
                        // Reads the changed row e.Row, and the result is written to e.Row.
                        DynamicObject entitys = this.View.Model.GetEntityDataObject(this.View.BillBusinessInfo.GetEntryEntity("FEntity"), selectedRowIndex);
                        // The profile key follows the row's current InStockType: "2" reads
                        // StockInFailState, "3" reads StockInScrapState, and every other value
                        // reads StockInReMadeState, including types left in place when only the
                        // warehouse changed.
                        if (entitys.GetDynamicObjectItemValue<string>("InStockType").Equals("2"))
                        {
                            systemProfit = MFGServiceHelper.GetSystemProfile<DynamicObject>(Context, stockOrgId, "MFG_ProducutonParameter", "StockInFailState", null);

                        }
                        else if (entitys.GetDynamicObjectItemValue<string>("InStockType").Equals("3"))
                        {
                            systemProfit = MFGServiceHelper.GetSystemProfile<DynamicObject>(Context, stockOrgId, "MFG_ProducutonParameter", "StockInScrapState", null);
                        }
                        else
                        {
                            systemProfit = MFGServiceHelper.GetSystemProfile<DynamicObject>(Context, stockOrgId, "MFG_ProducutonParameter", "StockInReMadeState", null);
                        }
                        // The warehouse's StockStatusType is a comma-separated list of allowed
                        // status types, and its default status id is the fallback value.
                        var stockstatus = entitys.GetDynamicObjectItemValue<DynamicObject>("StockId").GetDynamicObjectItemValue<string>("StockStatusType");
                        var stockstatusdefault = entitys.GetDynamicObjectItemValue<DynamicObject>("StockId").GetDynamicObjectItemValue<long>("DefStockStatusId_Id");
                        // Outcome: a profile status whose Type is in the warehouse list is used;
                        // one not in the list gives the warehouse default; with no warehouse list
                        // the profile status is used when present, else the default. Example: list
                        // "0,1" and profile Type "2" gives the default.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(systemProfit) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(stockstatus))
                        {
                            string[] stockstatuss = stockstatus.Split(',');
                            string type = systemProfit.GetDynamicObjectItemValue<string>("Type");
                            if (!stockstatuss.Contains(type))
                            {
                                this.Model.SetValue("FStockStatusId", stockstatusdefault, e.Row);
                            }
                            else
                            {
                                this.Model.SetValue("FStockStatusId", systemProfit, e.Row);
                            }
                        }
                        else
                        {
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(systemProfit))
                            {
                                this.Model.SetValue("FStockStatusId", stockstatusdefault, e.Row);
                            }
                            else
                            {
                                this.Model.SetValue("FStockStatusId", systemProfit, e.Row);
                            }
                        }
                    }
                    break;
                case "FProductType":   //产品类型变化，设置成本权重
                    // The cost rate becomes 100 only when it is still 0 and the row is
                    // hand-entered or of product type 2, so a nonzero rate is never overwritten
                    // here. Example: an order-linked row switched to type 2 with rate 0 gets 100,
                    // while switched to type 3 it keeps 0.
                    if ((!MFGBillUtil.GetValue<bool>(this.Model, "FISNEW", e.Row) && MFGBillUtil.GetValue<int>(this.Model, "FProductType", e.Row) != 2) || MFGBillUtil.GetValue<long>(this.Model, "FCostRate", e.Row) != 0)
                    {
                        break;
                    }
                    this.Model.SetValue("FCostRate", 100, e.Row);
                    break;
                case "FMaterialId":
                    // A new material replaces the row's BOM with the default BOM found for that
                    // material in the stock org FStockOrgId, with 0 as the last argument.
                    long ststockOrgIdForbom = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1);
                    long bomIDForMaterialId = BOGaldeRoHelper.GetDefaultBomKey
                        (
                            View.Context,
                            MFGBillUtil.GetValue<DynamicObject>(View.Model, "FMaterialId", e.Row),
                            ststockOrgIdForbom,
                            0
                        );
                    this.Model.SetValue("FBomId", bomIDForMaterialId, e.Row);
                    break;
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Keys are upper-cased so the checks match whatever case the framework reports for the
            // field key.
            switch (e.Key.ToUpper())
            {
                case "FPRODUCTTYPE":
                    bool isNew = MFGBillUtil.GetValue<bool>(this.Model, "FISNEW", e.Row, false);
                    // Hand-entered rows (FISNEW) may not take an empty product type or type 1; the
                    // edit is cancelled before the value is stored.
                    if (isNew && (e.Value == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(e.Value)) || Convert.ToString(e.Value) == "1"))
                    {
                        View.ShowMessage(ResManager.LoadKDString("手工录入行产品类型只能为联副产品。", "015078000014429", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    break;
                case "FREALQTY":
                    string moStatus = MFGBillUtil.GetValue<string>(this.Model, "FDocumentStatus");
                    // Real quantity is guarded only while the bill status is B: the order's bill
                    // type is loaded to read GENEPICKMTRLTIME, which defaults to "2", and only "1"
                    // cancels the edit. No order or no bill-type parameters leaves the edit
                    // allowed.
                    if (StringUtils.Equals(moStatus, "B"))
                    {
                        long moId = MFGBillUtil.GetValue<long>(this.Model, "FMoId", e.Row);
                        List<string> selectFields = new List<string>();
                        selectFields.Add("FID");
                        selectFields.Add("FBILLTYPE");
                        QueryBuilderParemeter paramInfo = new QueryBuilderParemeter
                        {
                            FormId = "PRD_MO",
                            SelectItems = SelectorItemInfo.CreateItems(selectFields.ToArray()),
                            FilterClauseWihtKey = string.Format(" FID={0} ", moId),
                        };
                        DynamicObjectCollection moObjs = MFGServiceHelper.GetDynamicObjectCollection(Context, paramInfo, null);
                        if (!ListUtils.IsEmpty(moObjs))
                        {
                            string billType = moObjs.FirstOrDefault().GetDynamicValue<string>("FBILLTYPE");
                            DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(Context, "MoBillTypeParaSetting", billType, true);
                            if (!ObjectUtils.IsNullOrEmpty(moBillTypePara))
                            {
                                string genePickMtrlTime = moBillTypePara.GetDynamicValue<string>("GENEPICKMTRLTIME", "2");
                                if (genePickMtrlTime == "1")
                                {
                                    View.ShowMessage("当前分录对应生产订单单据类型中领料单生成时机为入库提交时，审核中状态下不允许修改实收数量");
                                    e.Cancel = true;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 打开时，锁定字段
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Org fields are locked before the data is bound to the view, based on the rows loaded
            // at that point.
            LockedFieldAfterDraw();
        }

		/// <summary>
		/// 权限校验
		/// </summary>
		private PermissionAuthResult authResult;

		#region 生产订单、生产订单分录带出相关字段
		/// <summary>
		/// 单据操作之前，记录本次删除的分录
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeDoOperation(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeDoOperationEventArgs e)
		{
			base.BeforeDoOperation(e);
			// The operation code is upper-cased so DeleteEntry, Save and Submit are matched
			// without regard to case.
			string operation = e.Operation.FormOperation.Operation.ToString().ToUpperInvariant();
			switch (operation)
			{
				case "DELETEENTRY":
					this.ValidateCloseDate(e);
					break;
				case "SAVE":
				case "SUBMIT":
					// A new list is passed rather than the field itself, and the same list is set
					// under both DelInstockEntryInfo and DelInstockEntryInfoForMORPT.
					List<DynamicObject> delEntryInfo = new List<DynamicObject>();
					delEntryInfo.AddRange(deleteEntrys);
					e.Option.SetVariableValue("DelInstockEntryInfo", delEntryInfo);
					e.Option.SetVariableValue("DelInstockEntryInfoForMORPT", delEntryInfo);
					break;
				default:
					break;
			}
		}
		private void ValidateCloseDate(BeforeDoOperationEventArgs e)
		{
			// Only selected rows that are hand-entered, not of product type "1" and already saved
			// (Id above 0) are checked; other rows are deleted without a date check.
			List<DynamicObject> entrys = this.View.GetSelectedRowDatas("FEntity").Where(w =>
			{
				//新增行、产品类型不为“1”且有入库ID
				return w.GetDynamicValue<bool>("IsNew") && w.GetDynamicValue<string>("ProductType") != "1" && w.GetDynamicValue<long>("Id") > 0;
			}).ToList();
			Dictionary<long, DateTime> planOrgDatetimeMap = new Dictionary<long, DateTime>();
            Dictionary<long, long> planOrgMap = new Dictionary<long, long>();
            if (!ListUtils.IsEmpty(entrys))
			{
				List<long> moEntryIds = entrys.Select(s => s.GetDynamicValue<long>("MoEntryId")).ToList();
				// Builds maps keyed by order entry: FCONVEYDATE converted to the user's time zone
				// (left at the minimum date when empty) and the entrust org when it is nonzero.
				DynamicObjectCollection orgDateTimes = MOServiceHelper.GetConveryDateByMoEntryIds(this.Context, moEntryIds);

				KDTimeZone systemTimeZone = this.Context.SystemTimeZone;
                foreach (var info in orgDateTimes)
                {
                    long moEntryId = info.GetDynamicObjectItemValue<long>("FENTRYID");
                    if (moEntryId <= 0)
                    {
                        continue;
                    }
                    DateTime conveyDateTime = info.GetDynamicObjectItemValue<DateTime>("FCONVEYDATE", KDTimeZone.MinSystemDateTime);
                    planOrgDatetimeMap.Add(moEntryId, conveyDateTime);
                    if (conveyDateTime != DateTime.MinValue)
                    {
                        DateTime newConveyTime = systemTimeZone.ConvertTime(conveyDateTime, Context.CurrentUserTimeZone);
                        planOrgDatetimeMap[moEntryId] = newConveyTime;
                    }
                    // 获取明细的委托组织，若为空，则为0
                    long planOrgId = info.GetDynamicValue<long>("FENTRUSTORGID");
                    if (planOrgId != 0)
                    {
                        planOrgMap.Add(moEntryId, planOrgId);
                    }
                }

                // 货主列表
                List<long> ownerIds = entrys.Select(s => s.GetDynamicValue<long>("OwnerId_Id")).ToList();
                // Closed dates are fetched once for the distinct owners; entrust orgs are looked
                // up in the same list, so an entrust org that is not also an owner finds no entry
                // and gets the default date.
                List<KeyValuePair<long, string>> datetimeList = FINServiceHelperForMFG.GetHSLastClosedDate(this.Context, ownerIds.Distinct().ToList());

                bool iflag = true;
                string errorRows = string.Empty;
                foreach (DynamicObject selectedData in entrys)
                {
                    long ownerId = selectedData.GetDynamicValue<long>("OwnerId_Id");
                    KeyValuePair<long, string> obj = datetimeList.Where(x => x.Key == ownerId).FirstOrDefault();
                    DateTime closedDate = obj.Value.ConvertTo<DateTime>(default(DateTime));
                    closedDate = systemTimeZone.ConvertTime(closedDate, Context.CurrentUserTimeZone);

                    long moEntryId = selectedData.GetDynamicValue<long>("MoEntryId");
					if (moEntryId > 0)
					{
						DateTime conveyDateTime = KDTimeZone.MinSystemDateTime;
						planOrgDatetimeMap.TryGetValue(moEntryId, out conveyDateTime);
						int seq = selectedData.GetDynamicValue<int>("Seq");
						// A row fails when the start of its order's convey day falls before the
						// owner's closed date. Example: convey at 10:00 on day 5 with a closed
						// date on day 6 fails, while a closed date at the start of day 5 passes.
						if (DateTimeFormatUtils.BeginDateTimeOfDay(conveyDateTime) < closedDate)
						{
							errorRows += $"{seq},";
							iflag = false;
						}

						long entrustOrgId = 0;
						planOrgMap.TryGetValue(moEntryId, out entrustOrgId);
						// When the order has an entrust org different from the owner, that org's
						// closed date is checked as well, so one row's Seq can appear twice in the
						// message.
						if (entrustOrgId != 0 && entrustOrgId != ownerId)
						{
							DateTime closetime = KDTimeZone.MinSystemDateTime;
							closetime = datetimeList.Where(x => x.Key == entrustOrgId).FirstOrDefault().Value.ConvertTo<DateTime>(default(DateTime));
							closetime = systemTimeZone.ConvertTime(closetime, Context.CurrentUserTimeZone);
							if (DateTimeFormatUtils.BeginDateTimeOfDay(conveyDateTime) < closetime)
							{
								errorRows += $"{seq},";
								iflag = false;
							}
						}
					}
                }
                // All failing Seq values are joined into one message and the whole delete is
                // cancelled, not just the failing rows.
                if (iflag == false)
                {
                    View.ShowMessage(string.Format(ResManager.LoadKDString("生产入库单明细第{0}行对应的生产订单的下达日期小于成本关账日期,无法删除", "015078000012872", SubSystemType.MFG), errorRows.TrimEnd(',')));
                    e.Cancel = true;
                }
            }
        }

		/// <summary>
		/// 工具栏按钮的执行
		/// </summary>
		/// <param name="e"></param>
		public override void BarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			switch (e.BarItemKey)
			{
                // Both pull buttons need the stock org and production org filled in first;
                // otherwise the click is cancelled.
                case "tbSplitPull":
                case "tbPull":
                    // 倒冲控制前校验
                    if (!this.ValidatePush())
                    {
                        e.Cancel = true;
                    }
                    break;
				case "tbBackFlush":
					// 打开倒冲领料工作台
					this.ShowBackFlush();
					break;
			}
		}

		/// <summary>
		/// F7字段值改变前 控制F7过滤
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeF7Select(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			string filter = e.ListFilterParameter.Filter;
			// When the helper handled the field itself (hashode) the standard list is cancelled;
			// otherwise any filter it built is ANDed onto the existing one.
			bool hashode = this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out filter);

			if (hashode)
			{
				e.Cancel = true;
			}
			else if (!string.IsNullOrWhiteSpace(filter))
			{
				e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, filter);
			}

			// 在生产入库单分录上的 BOM字段F7 增加物料、组织和辅助属性的过滤
			if (e.FieldKey == "FBomId")
			{
				// The BOM list is further limited to approved BOMs for the row's material, stock
				// org and auxiliary property, and multi-select is turned off so that one BOM is
				// chosen.
				this.GetBomFilterSql(e.Row, e, out filter);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
				{
					e.ListFilterParameter.Filter = this.SqlAppendAnd(e.ListFilterParameter.Filter, filter);
				}
				e.DynamicFormShowParameter.MultiSelect = false;
			}
		}

		/// <summary>
		/// F7字段值改变前 控制F7过滤
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeSetItemValueByNumber(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeSetItemValueByNumberArgs e)
		{
			base.BeforeSetItemValueByNumber(e);

			// 设置过滤条件
			string filter = e.Filter;
			// Typed-in numbers go through the same helper so they meet the same filter as the
			// lookup list; the return value is ignored, but a handled field's filter " 1 = 0 "
			// makes the number match nothing.
			this.GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out filter);

			if (!string.IsNullOrWhiteSpace(filter))
			{
				e.Filter = this.SqlAppendAnd(e.Filter, filter);
			}
		}

		private void ShowBackFlush()
		{
			// The function-permission result is kept in authResult, so the first click asks the
			// server and later clicks reuse that answer.
			if (this.authResult == null)
			{
				var tmpPermissionKey = new BusinessObject();
				tmpPermissionKey.Id = "PRD_BackFlush";
				this.authResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, tmpPermissionKey, "6e44119a58cb4a8e86f6c385e14a17ad");
			}
			if (!this.authResult.Passed)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有倒冲领料工作台的查看权限！", "015078000002339", SubSystemType.MFG));
				return;
			}
			Context context = this.Context;
			var permissionKey = new BusinessObject();
			permissionKey.Id = "PRD_BackFlush";
			permissionKey.SubSystemId = this.View.Model.SubSytemId;
			List<long> permissionOrgList = PermissionServiceHelper.GetPermissionOrg(context, permissionKey, "6e44119a58cb4a8e86f6c385e14a17ad");

			// The user must also hold the permission in this bill's production org; that org list
			// is queried on every click.
			if (!permissionOrgList.Contains(MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FPrdOrgId", -1).GetDynamicValue<long>("Id")))
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前用户在该生产入库单对应的生产组织下没有查看倒冲工作台的权限，不允许将该入库单携带至倒冲工作台！", "015078000028446", SubSystemType.MFG));
				return;
			}

			Entity instockEntity = this.View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection instockEntitys = this.View.Model.GetEntityDataObject(instockEntity);
			List<string> entryIdList = new List<string>(); // 单据体ID集合
			List<string> billIdList = new List<string>();  // 单据头ID集合
			// Collects each saved entry id and the parent bill id; the bill id is added once per
			// row, so it is made distinct before the bills are loaded.
			foreach (DynamicObject billData in instockEntitys)
			{
				if (!string.IsNullOrWhiteSpace(billData.GetDynamicValue<string>("id")))
				{
					entryIdList.Add(OrmUtils.GetPrimaryKeyValue(billData, true).ToString());
				}
				if (!string.IsNullOrWhiteSpace(OrmUtils.GetPrimaryKeyValue(billData.Parent.ConvertTo<DynamicObject>(null), true).ToString()))
				{
					billIdList.Add(OrmUtils.GetPrimaryKeyValue(billData.Parent.ConvertTo<DynamicObject>(null), true).ToString());
				}
			}
			if (entryIdList.Count <= 0 && billIdList.Count <= 0)
			{
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查看的数据！", "015078000002340", SubSystemType.MFG));
				return;
			}

			DynamicObject[] Items = BusinessDataServiceHelper.Load(Context, billIdList.Distinct().ToArray(), this.View.BillBusinessInfo.GetDynamicObjectType());
			List<DynamicObject> billObjs = Items.ToList();

			if (entryIdList.Count > 0)
			{
				// Keeps an entry id only when, in the loaded bill data, that entry is of product
				// type "1" or flagged ISBACKFLUSH; if none remain the user is told and the
				// workbench does not open.
				entryIdList.RemoveAll(e =>
				{
					foreach (DynamicObject data in Items)
					{
						DynamicObjectCollection dyobjs = data["Entity"] as DynamicObjectCollection;
						DynamicObject entity = dyobjs.Where(o => o["Id"].ToString().Equals(e)).FirstOrDefault();
						if (entity != null && (entity["ProductType"].ToString().Equals("1") || Convert.ToBoolean(entity["ISBACKFLUSH"].ToString())))
						{
							return false;
						}
					}
					return true;
                });
                if (entryIdList.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("当前选择分录【倒冲领料】为否，无法下推倒冲领料单！", "015078000025176", SubSystemType.MFG));
                    return;
                }
			}
			else
			{
				// With no entry ids, whole bills are kept when any of their rows qualifies in the
				// same way; if none does, the method returns without a message.
				billObjs.RemoveAll(e =>
				{
					DynamicObjectCollection entitys = e["Entity"] as DynamicObjectCollection;
					foreach (var entity in entitys)
					{
						if (entity["ProductType"].ToString().Equals("1") || System.Convert.ToBoolean(entity["ISBACKFLUSH"].ToString()))
						{
							return false;
						}
					}
					return true;
				});
				if (billObjs.Count <= 0)
				{
					return;
				}
			}


			// The workbench gets a single ids string: "e," followed by entry ids when any exist,
			// else "b," followed by bill ids. Example: entries 11 and 12 give "e,11,12".
			string pks = entryIdList.Count > 0 ? "e," + string.Join(",", entryIdList) : "b," + string.Join(",", billIdList);
			DynamicFormShowParameter showPara = new DynamicFormShowParameter();
			showPara.FormId = "PRD_BackFlush";
			showPara.OpenStyle.ShowType = ShowType.NewTabPage;
			showPara.CustomParams.Add("ids", pks);
			this.View.ShowForm(showPara);
		}

        /// <summary>
        /// 设置界面的控制菜单和序列号是否参与扫描
        /// </summary>
        private void ControlMenu(int row)
        {
            // Nothing changes for a row without a production order.
            long moId = MFGBillUtil.GetValue<long>(this.View.Model, "FMoId", row);
            if (moId <= 0)
            {
                return;
            }

            // The order's bill type is fetched once per MoId and cached; an empty answer leaves
            // the menu as it was.
            if (moId > 0 && !(MoIdMapTypes.Keys.Contains(moId)))
            {
                Dictionary<long, string> moType = MOServiceHelper.GetMoTypeByMoId(this.Context, new List<long>() { moId });
                if (ListUtils.IsEmpty(moType))
                {
                    return;
                }
                MoIdMapTypes.Add(moId, moType[moId]);
            }
            DynamicObject moBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(this.Context, "MoBillTypeParaSetting", MoIdMapTypes[moId], true);
            // When the type's parameters require serial confirmation (MoConfirmSN or
            // MoRptConfirmSN), FSerialNo gets LockField false and tbBatchSN is disabled; otherwise
            // FSerialNo and FScanBox get LockField true and tbBatchSN is enabled.
            if (moBillTypePara != null && (Convert.ToBoolean(moBillTypePara["MoConfirmSN"]) || Convert.ToBoolean(moBillTypePara["MoRptConfirmSN"])))
            {
                this.View.LockField("FSerialNo", false);
                this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = false;
            }
            else
            {
                //生产订单单据类型未启用序列号确认
                this.View.LockField("FSerialNo", true);
                this.View.GetBarItem("FSerialSubEntity", "tbBatchSN").Enabled = true;
                this.View.LockField("FScanBox", true);
            }
        }

        /// <summary>
        /// Returns true when the field is fully handled here and the standard lookup must not run;
        /// then filter is forced to " 1 = 0 ", which no row meets. For other fields filter stays
        /// null unless a case sets it.
        /// </summary>
        private bool GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
		{
			bool hashode = false;
			filter = null;
			long productionOrg;
			switch (fieldKey)
			{
				case "FPrdOrgId":
					// 如果是生产组织，则需要判断入库组织是否为空
					long productionRow = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1);

					if (productionRow <= 0)
					{
						hashode = true;
						this.View.ShowMessage(ResManager.LoadKDString("请先录入入库组织", "015078000002337", SubSystemType.MFG));
					}
					break;
				case "FOwnerId0":
					// 获取库存货主类型
					hashode = base.GetOwnerFilterStr("FOwnerTypeId0", "FPrdOrgId", 109, out filter);
					break;
				case "FStockStatusId":
				case "FProxyStockStatusId":
					// 过滤库存状态
					hashode = base.GetStockStatusFilterStr(eRow, "FStockId", out filter);
					break;
				case "FMoBillNo":
				case "FProxyMoNo":

					// 对“生产订单编号”和“委托加工生产订单编号”开展F7匹配
					long moOwner = MFGBillUtil.GetValue<long>(this.View.Model, "FOwnerId0", -1);
					if (moOwner <= 0)
					{
						this.View.ShowMessage(ResManager.LoadKDString("请先选择货主。", "015078000014013", SubSystemType.MFG));
						hashode = true;
						break;
					}
					hashode = true;
					ShowMoListForm(eRow);
					break;
				case "FMaterialId":
					// Rows without a source entry (FSrcEntryId 0) may only pick materials with
					// FIsCoby '1' that also exist in the production org, matched by master id.
					// Example: production org 100 ends the filter with "TM.FUSEORGID = 100"; rows
					// with a source entry get no extra filter.
					productionOrg = ObjectUtils.ConvertTo<long>(this.Model.DataObject["PrdOrgId_Id"], 0);
					long fsrcentryid = MFGBillUtil.GetValue<long>(this.Model, "FSrcEntryId", eRow, 0);
					if (fsrcentryid <= 0)
					{
						filter = string.Format(" FIsCoby='1' AND EXISTS(SELECT 1 FROM T_BD_MATERIAL TM WHERE TM.FMASTERID = T0.FMASTERID AND TM.FUSEORGID = {0}) ", productionOrg);
					}
					break;
			}
			if (hashode)
			{
				filter = " 1 = 0 ";
			}
			return hashode;
		}

		private bool GetBomFilterSql(int eRow, BeforeF7SelectEventArgs e, out string filter)
		{
			filter = null;

			// The method always returns false; its output is the filter and, when BOMs are found,
			// a join added to the list parameter.
			DynamicObjectCollection feEntity = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;
			DynamicObject materaialObj = feEntity[eRow]["MaterialId"] as DynamicObject;
			long sourceMaterialMasterId = 0;
			// A row without a material narrows the list with FMATERIALID=0.
			if (materaialObj == null)
			{
				filter = String.Format("FMATERIALID={0}", 0);
				return false;
			}
			sourceMaterialMasterId = materaialObj.GetDynamicValue<long>("msterID");
			long SourceStockOrgId = this.View.Model.GetValue<long>("FStockOrgId", -1, 0, "FBillHead");

			DynamicObject aux = feEntity[eRow]["AuxpropId"] as DynamicObject;

			List<long> boms = new List<long>();
			// Approved BOMs for the material's master id, the header stock org and the row's
			// auxiliary property become an id table joined on FID through @BOMIDS, so the list
			// shows only those; an empty set uses the filter FID=0 instead.
			boms = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, sourceMaterialMasterId, SourceStockOrgId, aux);
			if (!ListUtils.IsEmpty(boms))
			{
				ListShowParameter p = (ListShowParameter)e.DynamicFormShowParameter;
				string sql = StringUtils.GetSqlWithCardinality(boms.Distinct().Count(), "@BOMIDS", 1, true);
				p.ExtJoinTables.Add(new ExtJoinTableDescription { TableName = sql, TableNameAs = "TMS", FieldName = "FID", ScourceKey = "FID" });
				p.SqlParams.Add(new Kingdee.BOS.SqlParam("@BOMIDS", KDDbType.udt_inttable, boms.Distinct().ToArray()));
			}
			else
			{
				filter = String.Format(" FID={0}", 0);
			}
			return false;
		}

		private void SetQAIPLabel(AfterCopyRowEventArgs e)
		{
			// 源行QAIP标识为B时，复制到新行
			string qaiPLabel = MFGBillUtil.GetValue<string>(this.Model, "FQAIP", e.Row);
			// Only the value "B" is carried to the copy; other QAIP values are left as the copy
			// made them.
			if (qaiPLabel == "B")
			{
				this.Model.SetValue("FQAIP", qaiPLabel, e.NewRow);
			}
		}

		/// <summary>
		/// 复制行后，生产订单或源单相关信息需要重置为空
		/// </summary>
		/// <param name="e"></param>
		private void SetMoOrSrcBillFieldValue(AfterCopyRowEventArgs e)
		{
			bool isShieldBoth2 = MFGBillUtil.GetValue<bool>(this.Model, "FISNEW", e.Row);
			long srcEntryId = MFGBillUtil.GetValue<long>(this.Model, "FSrcEntryId", e.Row);
			// The copy clears its order and source links only when the source row is hand-entered
			// and still has a source entry id, so the copy does not carry those links.
			if (isShieldBoth2 && srcEntryId > 0)
			{
				this.Model.SetValue("FMoBillNo", "", e.NewRow);
				this.Model.SetValue("FMoEntryId", 0, e.NewRow);
				this.Model.SetValue("FMoEntrySeq", 0, e.NewRow);
				this.Model.SetValue("FSrcBillNo", "", e.NewRow);
				this.Model.SetValue("FSrcBillType", "", e.NewRow);
				this.Model.SetValue("FSrcEntryId", 0, e.NewRow);
				this.Model.SetValue("FSrcEntrySeq", 0, e.NewRow);
			}
		}
        /// <summary>
        /// 存在源单的分录时锁定组织字段
        /// </summary>
        private void LockedFieldAfterDraw()
		{
			DynamicObjectCollection feEntity = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;

			// Any row with a source bill (SrcInterId above 0) locks both org fields; nothing here
			// unlocks them when no such row exists.
			var fromMos = feEntity.AsEnumerable().Where(w => w.GetDynamicObjectItemValue<long>("SrcInterId", 0) > 0);
			if (fromMos.Count() > 0)
			{
				this.View.LockField("FStockOrgId", false);
				this.View.LockField("FPrdOrgId", false);
			}
		}

		/// <summary>
		/// 转换操作界面显示前，调整可选单据及源单替换关系
		/// </summary>
		/// <param name="e"></param>
		public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
		{
			base.OnShowConvertOpForm(e);
			// tmpBills is written back to e.Bills after the switch, so Push's filtered list
			// replaces the offered bills and other operations write the same list back.
			List<ConvertBillElement> tmpBills = e.Bills as List<ConvertBillElement>;
			switch (e.ConvertOperation)
			{
				case FormOperationEnum.Push: // 过滤掉序列号检验条码关联单据
					if (!ListUtils.IsEmpty(tmpBills))
					{
						// Push hides QT_LotSNRelation from the target bills offered.
						tmpBills = tmpBills.Where(w => !StringUtils.EqualsIgnoreCase(w.FormID, "QT_LotSNRelation")).ToList();
					}
					break;
				case FormOperationEnum.TrackUp:
					List<long> selectRowKeys = new List<long>();
					// 获取选中行的内码
					bool selectByBillId = MFGBillUtil.GetUserParam(this.View, "SelectByBillId", false);
					string selectedKeyFIELD = "FEntity";
					// Selected keys are entry ids or bill ids depending on the SelectByBillId user
					// parameter, and the join key follows the helper's result.
					bool isFromMOEntry = this.GetSelectRowsKeyOrBill(e.SelectedRows, selectedKeyFIELD, selectByBillId, out selectRowKeys);

					// 查询生产入库单的源单信息
					QueryBuilderParemeter logParm = new QueryBuilderParemeter();
					logParm.FormId = "PRD_INSTOCK";
					logParm.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FSRCBILLTYPE", "FMOENTRYID", "FSRCINTERID", "FSRCENTRYID" });
					logParm.ExtJoinTables.Add(new ExtJoinTableDescription()
					{
						FieldName = "FID",
						ScourceKey = isFromMOEntry ? "FENTRYID" : "FID",
						TableName = "table(fn_StrSplit(@FID,',',1))",
						TableNameAs = "ts"
					});
					List<Kingdee.BOS.SqlParam> paramsSql = new List<Kingdee.BOS.SqlParam>()
					{
						new SqlParam("@FID", KDDbType.udt_inttable, selectRowKeys.Distinct().ToArray())
					};

					DynamicObjectCollection instockEntryInfo = QueryServiceHelper.GetDynamicObjectCollection(this.Context, logParm, paramsSql);
					if (!ListUtils.IsEmpty(instockEntryInfo))
					{
						// 获取相关单据数据
						List<long> moEntryIDs = instockEntryInfo.Select(f => f.GetDynamicValue<long>("FMOENTRYID")).Distinct().ToList();
						List<long> moMoEntryIDs = instockEntryInfo.Where(f => StringUtils.EqualsIgnoreCase(f.GetDynamicValue<string>("FSRCBILLTYPE"), "SFC_OperationTransfer")).Select(f => f.GetDynamicValue<long>("FSRCINTERID")).ToList();
						List<long> moRptEntryIDs = instockEntryInfo.Where(f => StringUtils.EqualsIgnoreCase(f.GetDynamicValue<string>("FSRCBILLTYPE"), "PRD_MORPT")).Select(f => f.GetDynamicValue<long>("FSRCENTRYID")).ToList();
                        List<long> sfcPickEntryIDs = instockEntryInfo.Where(f => StringUtils.EqualsIgnoreCase(f.GetDynamicValue<string>("FSRCBILLTYPE"), "SFC_OperationReport")).Select(f => f.GetDynamicValue<long>("FSRCENTRYID")).ToList();

                        // Only one replacement is added, in priority order: PRD_MORPT source
                        // entries, then SFC_OperationReport entries, then SFC_OperationTransfer
                        // source bill ids; each is mapped to all distinct order entry ids of the
                        // selected rows.
                        if (moRptEntryIDs.Count() > 0)
						{
							// 将汇报单替换为生产订单分录行
							e.AddReplaceRelation("PRD_MORPT", "PRD_MO", moRptEntryIDs.Select(k => k.ToString()).ToList(), moEntryIDs.Select(k => k.ToString()).ToList());

						}
						else if (sfcPickEntryIDs.Count() > 0)
						{
							// 将工序汇报替换为生产订单分录行
							e.AddReplaceRelation("SFC_OperationReport", "PRD_MO", sfcPickEntryIDs.Select(k => k.ToString()).ToList(), moEntryIDs.Select(k => k.ToString()).ToList());

						}
						else if (moMoEntryIDs.Count() > 0)
						{
							// 将工序转移替换为生产订单分录行
							e.AddReplaceRelation("SFC_OperationTransfer", "PRD_MO", moMoEntryIDs.Select(k => k.ToString()).ToList(), moEntryIDs.Select(k => k.ToString()).ToList());
						}
					}

					break;
			}

			e.Bills = tmpBills;
		}

		public override void EntryBarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
		{
			// 根据Key执行菜单动作
			base.EntryBarItemClick(e);
			switch (e.BarItemKey)
			{
				case "tbLotSNR":
					EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FEntity");
					// Only the first selected detail row is used for the serial inspection
					// relation.
					DynamicObject selObj = View.GetSelectedRowDatas(entryEntity.Key).FirstOrDefault();
					ProcessLotSNR(selObj);
					break;
				case "tbBatchFill":
					string lastFocusField = this.View.GetControl<EntryGrid>("FEntity").GetFocusField().ToString();
					// Batch fill is replaced only when focus is on FMoBillNo; other columns keep
					// the framework's own batch fill.
					if (StringUtils.EqualsIgnoreCase(lastFocusField, "FMoBillNo"))
					{
						int focusItemIndex = this.View.GetControl<EntryGrid>("FEntity").GetFocusRowIndex();
						SetBatchFillValue(focusItemIndex);
						e.Cancel = true;
					}
					break;
				default:
					break;
			}
		}

		private void ProcessLotSNR(DynamicObject selObj)
		{
            #region 序列号检验条码处理
            // 获取本次选中行内码、序号
            long selectedRowId = selObj.GetDynamicValue<long>("Id");
			int selectedSeq = selObj.GetDynamicValue<int>("Seq");
			string fid = MFGBillUtil.GetValue<long>(View.Model, "FID", -1).ToString();
			// The selected row is described by bill id, entry id, Seq and the PRD_INSTOCK form so
			// the service can find existing relations or prepare new data.
			ListSelectedRow selectedRow = new ListSelectedRow(fid, selectedRowId.ToString(), selectedSeq, "PRD_INSTOCK");
			// 根据选中单据ID、分录ID获取相关序列号检验条码关联信息
			Tuple<List<DynamicObject>, List<long>> dataTuple = LotSNRelationServiceHelper.GetLotSNRBySrcBillInfos(Context, "PRD_INSTOCK", selectedRowId, selectedRow);

			BillShowParameter showPar = new BillShowParameter();
			if (!ListUtils.IsEmpty(dataTuple.Item2))
			{
				// 已记录序列号检验条码关联关系：若存在多条记录，则打开列表，单条，则展开详情
				int lotSNRCount = dataTuple.Item2.Count();
				// Item2 holds ids of existing relation bills: more than one opens a filtered list,
				// exactly one opens that bill for viewing in a container; with none, Item1's
				// prepared data opens a new relation bill, and with neither nothing is shown.
				if (lotSNRCount > 1)
				{
					ListSelBillShowParameter listPar = new ListSelBillShowParameter();
					listPar.FormId = "QT_LotSNRelation";
					listPar.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
					listPar.ParentPageId = View.PageId;
					listPar.IsLookUp = true;
					listPar.OpenStyle.ShowType = ShowType.MainNewTabPage;
					// 重新设置单据过滤条件
					listPar.ListFilterParameter.Filter = $" FID IN ({string.Join(",", dataTuple.Item2)}) ";
					View.ShowForm(listPar);
				}
				else if (lotSNRCount == 1)
				{
					showPar.PKey = dataTuple.Item2.FirstOrDefault().ToString();
					showPar.Status = OperationStatus.VIEW;
					showPar.FormId = "QT_LotSNRelation";
					showPar.ParentPageId = View.PageId;
					showPar.PageId = SequentialGuid.NewGuid().ToString();
					showPar.OpenStyle.ShowType = ShowType.InContainer;
					showPar.CustomParams.Add("showbeforesave", "1");
					View.ShowForm(showPar);
				}
			}
			else if (!ListUtils.IsEmpty(dataTuple.Item1))
			{
				// 未记录序列号检验条码关联关系，则打开新增界面
				showPar.CustomComplexParams.Add("LotSNR", dataTuple.Item1);
				showPar.Status = OperationStatus.ADDNEW;
				showPar.FormId = "QT_LotSNRelation";
				showPar.ParentPageId = View.PageId;
				showPar.PageId = SequentialGuid.NewGuid().ToString();
				showPar.OpenStyle.ShowType = ShowType.InContainer;
				showPar.CustomParams.Add("showbeforesave", "1");
				View.ShowForm(showPar);
			}
			#endregion
		}

		/// <summary>
		/// 下推前校验
		/// </summary>
		/// <returns></returns>
		private bool ValidatePush()
		{
			// The stock org is checked before the production org, so only the first missing one is
			// reported.
			long stockOrgId = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1);
			if (stockOrgId <= 0)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("请先录入入库组织的内容！", "015078000002338", SubSystemType.MFG));
				return false;
			}
			long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1);
			if (prdOrgId <= 0)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG));
				return false;
			}

			return true;
		}

		#region 打开生产订单界面的处理
		/// <summary>
		/// 弹出生产订单列表供选择
		/// </summary>
		/// <param name="row"></param>
		private void ShowMoListForm(int row)
		{
			// 生产订单选择时，选择指定物料之外物料生成的订单

			long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row);
			// Material, production org and view permission must all be present, checked in that
			// order, before the list opens.
			if (materialId <= 0)
			{
				this.View.ShowMessage(ResManager.LoadKDString("请先选择物料", "015078000002331", SubSystemType.MFG));
				return;
			}
			long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdOrgId", row);
			if (orgId <= 0)
			{
				this.View.ShowMessage(ResManager.LoadKDString("请先选择生产组织", "015078000002332", SubSystemType.MFG));
				return;
			}
			if (!this.ValidatePermission())
			{
				return;
			}
			long ownerId = MFGBillUtil.GetValue<long>(this.View.Model, "FOwnerId0", row);
			bool isEntruste = this.Model.GetValue<bool>("FIsEntrust", row, false);
			Entity bodyEntity = this.View.BusinessInfo.Entrys.Where(en => StringUtils.EqualsIgnoreCase(en.Key, "FEntity")).FirstOrDefault();
			DynamicObjectCollection feEntity = this.View.Model.GetEntityDataObject(bodyEntity);
			// Counts rows already linked to an order; with none, the list is not limited by
			// FIsEntrust, otherwise it must match this row's flag, and entrusted rows also require
			// the stock-in owner to equal the owner.
			int selectedEntryCount = feEntity.Where(o => o.GetDynamicObjectItemValue<long>("MoId") > 0).Count();
			ListSelBillShowParameter listShowPara = new ListSelBillShowParameter();
			listShowPara.FormId = "PRD_MO";
			listShowPara.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
			listShowPara.ParentPageId = this.View.PageId;
			listShowPara.IsShowApproved = true;
			listShowPara.IsLookUp = true;
			listShowPara.UseOrgId = orgId;
			listShowPara.OpenStyle.ShowType = ShowType.MainNewTabPage;
			if (selectedEntryCount <= 0)
			{
				// Every variant requires FProductType '1', document status 'C', cancel status
				// other than 'B', not suspended, FStatus 4 or 5, and a material different from
				// this row's.
				listShowPara.ListFilterParameter.Filter = string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus != '{1}' AND FIsSuspend!='1' AND FStatus in ('{2}','{3}') AND FMaterialId != {4} AND  ( FInStockOwnerId = 0 OR FInStockOwnerId IS NULL OR FInStockOwnerId = {5})",
					'C', 'B', 4, 5, materialId, ownerId);
			}
			else
			{
				if (isEntruste)
				{
					listShowPara.ListFilterParameter.Filter = string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus != '{1}' AND FIsSuspend!='1' AND FStatus in ('{2}','{3}') AND FMaterialId != {4} AND  FInStockOwnerId = {5} AND FIsEntrust='1'",
						'C', 'B', 4, 5, materialId, ownerId);
				}
				else
				{
					listShowPara.ListFilterParameter.Filter = string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus != '{1}' AND FIsSuspend!='1' AND FStatus in ('{2}','{3}') AND FMaterialId != {4} AND  ( FInStockOwnerId = 0  OR FInStockOwnerId IS NULL OR FInStockOwnerId = {5}) AND FIsEntrust='0'",
					'C', 'B', 4, 5, materialId, ownerId);
				}
			}

            // A workshop on the header further limits the list to orders of that workshop, and the
            // newest bill numbers are shown first.
            long WorkShopId = this.View.Model.DataObject.GetDynamicObjectItemValue<long>("WorkShopId_Id", 0L);
            if (WorkShopId != 0)
            {
                listShowPara.ListFilterParameter.Filter = listShowPara.ListFilterParameter.Filter + string.Format(" AND FWORKSHOPID ={0} ", WorkShopId);
            }
            listShowPara.ListFilterParameter.OrderBy = " FBILLNO DESC ";

            // The callback runs when the list returns and passes on the chosen rows only when at
            // least one was picked, always as a non-main product, so an entry key is required.
            this.View.ShowForm(listShowPara, (result) =>
            {

                if (result != null && result.ReturnData != null && ((ListSelectedRowCollection)result.ReturnData).Count > 0)
                {
                    ListSelectedRowCollection rows = (ListSelectedRowCollection)result.ReturnData;
                    bool isMainProduct = false;
                    this.SetReturnValue(rows, row, isMainProduct);
                }
            });
		}

		private bool ValidatePermission()
		{
			// The permission check runs once per form and its result is kept in the nullable
			// field; a denial shows the message on every attempt.
			if (!IsValidatedPermission.HasValue)
			{
				IsValidatedPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
			}
			bool rsAuth = Convert.ToBoolean(IsValidatedPermission);
			if (!rsAuth)
			{
				this.View.ShowMessage(ResManager.LoadKDString("没有目标单据的“查看”权限！", "015078000002334", SubSystemType.MFG));
			}
			return rsAuth;
		}

		private void SetReturnValue(ListSelectedRowCollection rows, int row, bool isMainProduct)
		{
			long moId = 0;
			long moEntryId = 0;
			// isMainProduct picks which key must be valid: the order header id for a main product,
			// the order entry id otherwise. Only the first returned row is used.
			if (isMainProduct)
			{
                if (!long.TryParse(rows[0].PrimaryKeyValue, out moId) || moId <= 0)
                {
					this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单", "015078000014430", SubSystemType.MFG));
					return;
				}
			}
			if (!isMainProduct)
			{
				if (!long.TryParse(rows[0].EntryPrimaryKeyValue, out moEntryId) || moEntryId <= 0)
				{
					this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333", SubSystemType.MFG));
					return;
				};

            }

            //关联生产订单分录
			Dictionary<long, IGrouping<long, DynamicObject>> moEntrys = LoadMobillReferenceData(rows.Select(x => ObjectUtils.ConvertTo<long>(x.EntryPrimaryKeyValue, 0)).ToList());
			if (moEntrys == null)
			{
				View.ShowErrMessage(ResManager.LoadKDString("生产订单分录信息加载失败", "015078000014431", SubSystemType.MFG)); return;
			}

			// All carried values come from the first record of the first returned entry.
			this.Model.SetValue("FIsEntrust", moEntrys[ObjectUtils.ConvertTo<long>(rows[0].EntryPrimaryKeyValue, 0)].First()["FIsEntrust"]);
            this.Model.SetValue("FWorkShopId1", moEntrys[ObjectUtils.ConvertTo<long>(rows[0].EntryPrimaryKeyValue, 0)].First()["FWorkShopID"], row);

            this.Model.SetValue("FMoBillNo", rows[0].BillNo, row);
            this.Model.SetValue("FMoId", rows[0].PrimaryKeyValue, row);
            this.Model.SetValue("FSrcBillType", "PRD_MO", row);
            this.Model.SetValue("FSrcBillNo", rows[0].BillNo, row);
            this.Model.SetValue("FSrcInterId", rows[0].PrimaryKeyValue, row);

            // 携带生产订单的需求来源及需求单据信息
            this.Model.SetValue("FReqSrc", moEntrys[ObjectUtils.ConvertTo<long>(rows[0].EntryPrimaryKeyValue, 0)].First()["FReqSrc"], row);
            this.Model.SetValue("FReqBillNo", moEntrys[ObjectUtils.ConvertTo<long>(rows[0].EntryPrimaryKeyValue, 0)].First()["FSaleOrderNo"], row);
            this.Model.SetValue("FReqBillId", moEntrys[ObjectUtils.ConvertTo<long>(rows[0].EntryPrimaryKeyValue, 0)].First()["FSaleOrderId"], row);
            this.Model.SetValue("FReqEntryId", moEntrys[ObjectUtils.ConvertTo<long>(rows[0].EntryPrimaryKeyValue, 0)].First()["FSaleOrderEntryId"], row);
            this.Model.SetValue("FReqEntrySeq", moEntrys[ObjectUtils.ConvertTo<long>(rows[0].EntryPrimaryKeyValue, 0)].First()["FSaleOrderEntrySeq"], row);

            if (!isMainProduct)
			{
                // The entry id is written both as FMoEntryId and FMOMAINENTRYID; batch fill later
                // reads FMOMAINENTRYID for co-product rows.
                this.Model.SetValue("FMoEntryId", rows[0].EntryPrimaryKeyValue, row);
                this.Model.SetValue("FMOMAINENTRYID", rows[0].EntryPrimaryKeyValue, row);
            }
            // FKeeperId is set to the bill's stock org id.
            this.Model.SetValue("FKeeperId", MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1), row);
		}

		/// <summary>
		/// 关联生产订单数据
		/// </summary>
		/// <param name="moEntryId"></param>
		/// <returns></returns>
		private Dictionary<long, IGrouping<long, DynamicObject>> LoadMobillReferenceData(List<long> moEntryId)
		{
			List<string> selectFields = new List<string>() { "FWorkShopID", "FTreeEntity_FEntryId", "FReqSrc","FSaleOrderNo", "FSaleOrderId",
			"FSaleOrderEntryId", "FSaleOrderEntrySeq","FIsEntrust"};

			QueryBuilderParemeter paramInfo = new QueryBuilderParemeter
			{
				FormId = "PRD_MO",
				SelectItems = SelectorItemInfo.CreateItems(selectFields.ToArray()),
			};
			ExtJoinTableDescription join1 = new ExtJoinTableDescription()
			{
				TableName = "table(fn_StrSplit(@PKValue,',',1))",
				TableNameAs = "sp",
				FieldName = "FId",
				ScourceKey = "FTreeEntity_FEntryId",
			};
			// Entry ids are made distinct and passed as one table-valued parameter joined on the
			// entry id; an empty result returns null instead of an empty dictionary, which
			// SetReturnValue tests for.
			SqlParam param1 = new SqlParam("@PKValue", KDDbType.udt_inttable, moEntryId.Distinct().ToArray());
			paramInfo.ExtJoinTables.Add(join1);
			DynamicObjectCollection moEntryInfo = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramInfo, new List<Kingdee.BOS.SqlParam>() { param1 });
			if (moEntryInfo.Count > 0)
			{
				return moEntryInfo.GroupBy(x => x["FTreeEntity_FEntryId"].ConvertTo<long>(0L)).ToDictionary(x => x.Key);
			}
			return null;
		}
		#endregion

		#region 批量填充
		private void SetBatchFillValue(int currentBatchFillIndex)
		{
			bool isMainProduct = false;

			// 获取批量填充值的生产订单
			int productType = MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", currentBatchFillIndex, 0);
			// A main-product row supplies its own order entry, a co-product row the main entry it
			// was linked with (FMOMAINENTRYID); an entry that cannot be found returns without
			// changes.
			if (productType == (int)Enu_ProductType.KeyPart) // 主产品
			{
				isMainProduct = true;
			}
			long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMoEntryId", currentBatchFillIndex);
			// 如果当前行为联副产品,则取对应主产品的生产订单.
			if (!isMainProduct)
			{
				moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FMOMAINENTRYID", currentBatchFillIndex);
			}
			DynamicObject moData = this.GetMoDataForSelectedMo(moEntryId);
			if (moData == null)
			{
				return;
			}

			// 循环后续未关联生产订单的行，赋生产订单
			EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
			DynamicObjectCollection entitys = this.Model.GetEntityDataObject(entryEntity);
			// Seq is 1-based, so Seq above index+1 means rows below the focused one. Example:
			// focus on index 2 (Seq 3) fills rows from Seq 4 on that have a material and no order
			// entry yet; rows above are never changed.
			int currentBatchFillSeq = currentBatchFillIndex + 1;
			List<DynamicObject> changKyEntitys = entitys.Where(o => Convert.ToInt32(o["Seq"]) > currentBatchFillSeq && o.GetDynamicValue<long>("MoEntryId") == 0 && o.GetDynamicValue<long>("MaterialId_Id") > 0).ToList();
			foreach (DynamicObject changKyEntity in changKyEntitys)
			{
				int childRow = entitys.IndexOf(changKyEntity);
				this.SetValueForSelectedMo(moData, childRow);
			}

			// The grid is refreshed once, after all rows have been set.
			this.View.UpdateView("FEntity");
		}

		private DynamicObject GetMoDataForSelectedMo(long moEntryId)
		{
			List<string> selectFields = new List<string>()
			{
				"FID as FId",
				"FWORKSHOPID as FWorkshopID",
				"FMATERIALID as FMaterialID",
				"FPRDORGID as FPrdOrgId",
				"FBILLNO as FBillNo",
				"FTREEENTITY_FENTRYID as FEntryId",
				"FTREEENTITY_FSEQ as FSeq",
				"FBILLTYPE as FBillType",
				"FENTRUSTORGID as FEntrustOrgId",
				"FREQSRC as FReqSrc",
                "FSALEORDERNO as FSaleOrderNo",
                "FSALEORDERID as FSaleOrderId",
                "FSALEORDERENTRYID as FSaleOrderEntryId",
                "FSALEORDERENTRYSEQ as FSaleOrderEntrySeq",
                "FSTOCKINORGID as FStockInOrgId"
            };

			// Selects one order entry by its entry id, with aliases matching the names
			// SetValueForSelectedMo reads; FirstOrDefault returns null when no entry exists.
			QueryBuilderParemeter paramInfo = new QueryBuilderParemeter
			{
				FormId = "PRD_MO",
				SelectItems = SelectorItemInfo.CreateItems(selectFields.ToArray()),
				FilterClauseWihtKey = string.Format(" FTreeEntity_FEntryId={0} ", moEntryId),
			};
			DynamicObjectCollection moEntryInfo = MFGServiceHelper.GetDynamicObjectCollection(this.Context, paramInfo, null);
			return moEntryInfo.FirstOrDefault();
		}

		private void SetValueForSelectedMo(DynamicObject moData, int row)
		{

			// Copies the same order, workshop, requirement and source fields as SetReturnValue,
			// but takes FKeeperId from the order's stock-in org instead of the bill's stock org,
			// and sets neither FIsEntrust nor FSrcInterId.
			this.View.Model.SetValue("FMoId", moData.GetDynamicObjectItemValue<long>("FID"), row);
			this.View.Model.SetValue("FMoBillNo", moData.GetDynamicObjectItemValue<string>("FBillNo"), row);
			this.View.Model.SetValue("FMoEntryId", moData.GetDynamicObjectItemValue<long>("FEntryId"), row);
			this.View.Model.SetValue("FWorkShopId1", moData.GetDynamicObjectItemValue<long>("FWorkShopID"), row);
			this.View.Model.SetValue("FReqSrc", moData.GetDynamicObjectItemValue<long>("FReqSrc"), row);
            this.View.Model.SetValue("FReqBillNo", moData.GetDynamicObjectItemValue<string>("FSaleOrderNo"), row);
            this.View.Model.SetValue("FReqBillId", moData.GetDynamicObjectItemValue<string>("FSaleOrderId"), row);
            this.View.Model.SetValue("FReqEntryId", moData.GetDynamicObjectItemValue<long>("FSaleOrderEntryId"), row);
            this.View.Model.SetValue("FReqEntrySeq", moData.GetDynamicObjectItemValue<int>("FSaleOrderEntrySeq"), row);

            this.View.Model.SetValue("FSrcBillType", "PRD_MO", row);
			this.View.Model.SetValue("FSrcBillNo", moData.GetDynamicObjectItemValue<string>("FBillNo"), row);
			this.View.Model.SetValue("FMOMAINENTRYID", moData.GetDynamicObjectItemValue<long>("FEntryId"), row);
			this.View.Model.SetValue("FKeeperId", moData.GetDynamicObjectItemValue<string>("FStockInOrgId"), row);
		}
		#endregion

		/// <summary>
		/// 跨单追溯时，汇报、工序单据替换为生产订单分录
		/// </summary>
		/// <param name="e"></param>
		public override void OnShowTrackResult(Kingdee.BOS.Core.List.PlugIn.Args.ShowTrackResultEventArgs e)
		{
			base.OnShowTrackResult(e);
			// Only upward tracking to PRD_MO is rebuilt; other operations and targets keep the
			// framework's result.
			if (e.TrackOperation != FormOperationEnum.TrackUp)
			{
				return;
			}
			if (StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_MO"))
			{
				// 按替换关系重建追溯结果，目标id为生产订单分录行内码
				BillNode node = e.TrackResult as BillNode;
				ReplaceRelation moRelation = e.ReplaceRelations.Where(o => StringUtils.EqualsIgnoreCase(o.TargetFormId, e.TargetFormKey)).FirstOrDefault();
				if (ObjectUtils.IsNullOrEmpty(moRelation) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(moRelation.TargetLinkId))
				{
					return;
				}
				// The target ids come from the replace relation added in OnShowConvertOpForm,
				// which are order entry ids.
				List<long> moIds = moRelation.TargetLinkId.Select(o => Convert.ToInt64(o)).ToList();
				string findSourceForm = e.ReplaceRelations.Where(o => StringUtils.EqualsIgnoreCase(o.TargetFormId, e.TargetFormKey)).Select(f => f.SourceFormId).FirstOrDefault().ToString();
				// The node is rebuilt only when the relation's source is one of the three forms
				// replaced there; the new node lists the order entry ids as its linked data.
				if (!e.TargetFormKey.Equals("PRD_MO", StringComparison.OrdinalIgnoreCase) || !(findSourceForm.Equals("PRD_MORPT", StringComparison.OrdinalIgnoreCase)||findSourceForm.Equals("SFC_OperationReport", StringComparison.OrdinalIgnoreCase) || findSourceForm.Equals("SFC_OperationTransfer", StringComparison.OrdinalIgnoreCase)))
				{
					return;
				}
				node = BillNode.Create(e.TargetFormKey, "", null);
				node.AddLinkCopyData(moIds.Select(o => o.ToString()).ToList());
				e.TrackResult = node;
			}
		}
        #endregion
        public override void BeforeSave(Kingdee.BOS.Core.Bill.PlugIn.Args.BeforeSaveEventArgs e)
        {
            base.BeforeSave(e);
            // Save is cancelled when zero-row clearing leaves no detail rows or there were none to
            // begin with.
            if (!this.ClearZeroRow())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 单据体辅助属性弹出框关闭之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
        {
            base.AfterShowFlexForm(e);
            if (StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxpropId"))
            {
                // Closing the auxiliary dialog clears the shield flag; OK recomputes the BOM from
                // the new auxiliary id, while Cancel or No restore the BOM recorded in
                // BeforeFlexSelect.
                needShieldAuxChangeEvent = false;
                if (e.Result == AfterShowFlexFormEventArgs.FormResult.Ok)
                {
                    AuxpropDataChanged(e.Row);
                }
                if (e.Result == AfterShowFlexFormEventArgs.FormResult.Cancel || e.Result == AfterShowFlexFormEventArgs.FormResult.No)
                {
                    if (lastBomId >= 0)
                    {
                        this.Model.SetValue("FBomId", lastBomId, e.Row);//还原为上一次选择的bomId
                    }
                }
            }
        }
        /// <summary>
        /// 清空0的行
        /// </summary>
        private bool ClearZeroRow()
        {
            // Runs only when the user parameter IsClearZeroRow is on; with it off this check
            // always passes.
            bool isClearZeroRow = MFGBillUtil.GetUserParam<bool>(this.View, "IsClearZeroRow", false);
            if (isClearZeroRow)
            {
                DynamicObjectCollection rowData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                if (ListUtils.IsEmpty(rowData))
                {
                    this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG));
                    return false;
                }
                bool isDelete = false;
                // Rows are removed from the end backwards so RemoveAt does not shift rows not yet
                // checked. Example: quantities [5, 0, 0, 3] leave [5, 3], while all zeros leave an
                // empty entry and the save is refused.
                for (int i = rowData.Count - 1; i >= 0; i--)
                {
                    decimal qty = rowData[i].GetDynamicValue<decimal>("RealQty", 0);
                    if (qty == 0)
                    {
                        rowData.RemoveAt(i);
                        isDelete = true;
                    }
                }
                if (isDelete)
                {
                    // After any removal the view is refreshed and the Seq numbers are renumbered.
                    MFGBillUtil.UpdateViewAndSeq(this.View, "FEntity", "Entity", true);
                }
                //为空则报错
                if (rowData.Count == 0)
                {
                    this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG));
                    return false;
                }
            }

            return true;
        }

        private void SetStockerId()
        {
            // For a new bill without a stocker, the current user's operator in the bill's stock
            // org is looked up with type "WHY" and written to FSTOCKERID.
            if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                long stockerId = this.View.Model.DataObject.GetDynamicValue<long>("FSTOCKERID_Id", 0);
                if (stockerId <= 0)
                {
                    long stockOrgId = this.View.Model.DataObject.GetDynamicValue<long>("StockOrgId_Id", 0);
                    stockerId = StaffServiceHelper.GetUserOperatorId(this.Context, this.Context.UserId, stockOrgId, "WHY");
                    this.View.Model.SetValue("FSTOCKERID", stockerId);
                }
            }
        }

        #region 辅助属性切换时，联动BOM相关变更

        private long lastAuxpropId;

        /// <summary>
        ///  弹性域选择前，记录当前辅助属性和BOM
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeFlexSelect(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeFlexSelectEventArgs e)
        {
            base.BeforeFlexSelect(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxpropId"))
            {
                // Records the row's auxiliary id and BOM id before the dialog opens;
                // AuxpropDataChanged(int) compares against lastAuxpropId and AfterShowFlexForm
                // restores lastBomId.
                var feEntity = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;
                lastAuxpropId = feEntity[e.Row].GetDynamicValue<long>("AuxpropId_Id");
                lastBomId = feEntity[e.Row].GetDynamicValue<long>("BomId_Id");
            }
        }

        #endregion

        #region 辅助属性发生变更之后，更改BomF7的值
        private void AuxpropDataChanged(int row)
        {
            DynamicObjectCollection feEntity = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;
            long NewAuxpropId = feEntity[row].GetDynamicValue<long>("AuxpropId_Id");
            // No BOM change is made when the auxiliary id is the same as before the dialog.
            if (NewAuxpropId == lastAuxpropId)
            {
                return;//辅助属性没有改变，BOM不需要修改
            }
            // The BOM is cleared first, so the bomId read next is the cleared value and any
            // default that differs from it is written; lastAuxpropId is then updated for the next
            // comparison.
            this.Model.SetValue("FBomId", 0, row);

            // 获取Bom及物料、库存组织信息
            long bomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row);  // 生产用BOMID
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row); // 产品
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1); // 依据库存组织取
            // Index 0 of the returned array is used as the material master id, and the default BOM
            // is looked up with the stock org and the new auxiliary id.
            long[] materialMasterIdAndOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            // 获取默认BOMID
            long defaultBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialMasterIdAndOrgId[0], orgId, NewAuxpropId);
            if (defaultBomId != bomId)
            {
                this.Model.SetValue("FBomId", defaultBomId, row);
            }

            lastAuxpropId = NewAuxpropId;
        }

        #endregion

        #region 辅助属性切换时，联动BOM相关变更

        private void AuxpropDataChanged(DynamicObject NewAuxpropData, int row)
        {
            // An empty auxiliary object leaves the BOM as it is.
            if (ObjectUtils.IsNullOrEmpty(NewAuxpropData))
            {
                return;
            }
            // 获取Bom及物料、库存组织信息
            long materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row); // 产品
            // Unlike the id-based overload, this one asks for a production-use BOM and passes the
            // auxiliary object itself; FBomId is written only when the default differs from the
            // current one.
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", 0); // 依据库存组织取
            long[] materialMasterIdAndOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, materialId);
            // 获取默认BOMID
            long defaultBomId = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialMasterIdAndOrgId[0], orgId, NewAuxpropData, Enums.Enu_BOMUse.PRODUCTION);

            long oldBomId = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row);

            if (defaultBomId != oldBomId)
            {
                this.Model.SetValue("FBomId", defaultBomId, row);
            }
        }
        #endregion

        /// <summary>
        /// 分录按钮单元格点击：批号打开批号主档
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FLot"))
            {
                EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FEntity");
                DynamicObjectCollection entrys = View.Model.GetEntityDataObject(entryEntity);
                // Clicking the FLot button opens the row's lot in BD_BatchMainFile in edit mode,
                // with Lot_Id as the key.
                long lotId = entrys[e.Row].GetDynamicValue<long>("Lot_Id");
                BillShowParameter lotShowPar = new BillShowParameter()
                {
                    FormId = "BD_BatchMainFile",
                    Status = OperationStatus.EDIT,
                    PKey = Convert.ToString(lotId)
                };
                View.ShowForm(lotShowPar);
            }
        }
    }
}
