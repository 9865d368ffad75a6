/*
 * Maintains the serial-number sub-entries of a production order form through its load, bind,
 * field-change, update-end and row-delete events. Binding loads bill-type parameters, which later
 * decide whether an SN quantity change is converted through a serial-number unit. Field changes
 * refresh the SN menu, clear serial rows or reset serial links, and toggle the serial-number edit
 * button from the material's stock flags. When the organisation's batch-validation profile is on,
 * DataUpdateEnd gathers every filled serial number for the current row's material and validates
 * the pending entries in one call. Row deletion records the removed serial numbers per material
 * master, and the deleted entry ids, in collections held by the class.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// 生产订单序列号表体维护插件
	/// </summary>
	[Description("生产订单序列号表体维护插件")]
	public partial class MoSNEdit : BaseControlEdit
	{
		/// <summary>
		/// Reads the batch serial-validation switch once per load for the production org taken from
		/// the header field FPrdOrgId, falling back to false when the profile has no value.
		/// </summary>
		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			long org_Id = this.View.Model.GetValue<long>("FPrdOrgId", -1, 0L, null);
			this.IsPrdMoRptSnBatchValidate = MFGServiceHelper.GetSystemProfile<bool>(this.Context, org_Id, "MFG_ProducutonParameter", "IsSnBatchValidate", false);
		}

		private bool IsSelSNBack;

		/// <summary>
		/// 是否自动生成序列号
		/// </summary>
		private bool IsGeneralSN;
		private decimal snQty;
	    private bool isSerialNoChanged;
	    private bool IsPrdMoRptSnBatchValidate;

	    /// <summary>
		/// 基础资料多单位类型序列号数量单位类型关系
		/// </summary>
		private Tuple<List<long>, Dictionary<long, List<string>>> deSetialInfo;
		private bool _bIsClose;
        /// <summary>
        /// Bill-type parameters loaded in AfterBindData; while null, DataChanged treats MoConfirmSN
        /// as disabled.
        /// </summary>
        private DynamicObject MoBillTypePara
        {
            get;
            set;
        }

		/// <summary>
		/// 界面插入值后操作
		/// </summary>
		/// <param name="e"></param>
		public override void AfterBindData(EventArgs e)
		{
		    string billType = this.View.Model.GetValue<string>("FBillType", -1, null, null);
            // Loaded before base.AfterBindData so the base handler and the calls that follow
            // already see the parameters for this bill type.
            this.MoBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", billType, true);
            base.AfterBindData(e);
			this.SetAuxSNTabVisible();
			this.CtrSNMenu(0);
			this.FillSNUnitId();
			// Cleared on every bind so results gathered for a previously bound bill are not
			// carried into this one.
			this.sResults.Clear();
			this.tResults.Clear();
			this.View.Model.OpenParameter.SetCustomParameter("showbeforesave", "1");
		}

		/// <summary>
		/// 值更新事件
		/// </summary>
		/// <param name="e"></param>
		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			string fieldKey;
			// Each of FStatus, FMaterialId, FSerialNo and FSNQty has its own branch; any other
			// field key returns without further work.
			if ((fieldKey = e.Field.Key) != null)
			{
				if (!(fieldKey == "FStatus"))
				{
					if (!(fieldKey == "FMaterialId"))
					{
						if (!(fieldKey == "FSerialNo"))
						{
							if (!(fieldKey == "FSNQty"))
							{
								return;
							}
						}
						else
						{
							// Resets the row's FSerialId to 0 whenever the serial number text
							// changes, then passes the previous number to PrepairsnInfo.
							this.View.Model.SetValue("FSerialId", 0, e.Row);
							this.PrepairsnInfo(Convert.ToString(e.OldValue));
							return;
						}
						// 是否启用序列号基础辅助单位维护
						bool isEnableMoConfirmSN = this.MoBillTypePara != null && this.MoBillTypePara.GetDynamicValue<bool>("MoConfirmSN", false);

						// 序列号单位
						long snUnitId = this.View.Model.GetValue<long>("FSNUnitID", e.Row, 0L, null);
						// The FSNQty branch does nothing unless the bill type enables MoConfirmSN
						// and the row has a serial-number unit.
						if (isEnableMoConfirmSN && snUnitId > 0)
						{
							long baseUnitId = this.View.Model.GetValue<long>("FBaseUnitId", e.Row, 0L, null);
							long matId = this.View.Model.GetValue<long>("FMaterialId", e.Row, 0L, null);
							long matMasterId = this.View.Model.GetValue<DynamicObject>("FMaterialId", e.Row, null, null).GetDynamicValue<long>("msterId", 0L);
							var unitConvertRateArgs = new GetUnitConvertRateArgs()
							{
								MaterialId = matId,
								MasterId = matMasterId,
								SourceUnitId = snUnitId,
								DestUnitId = baseUnitId
							};
							UnitConvert unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, unitConvertRateArgs);
							// 依据基本单位的序列号数量及关系转换的数量相同时序列号可以修改
							decimal baseSnQty = unitConvert.ConvertQty(1, "");
							// Both quantities go through Convert.ToInt32, which rounds halves to
							// even, so 2.5 becomes 2 before ControlSeialEntrys receives it.
							ControlSeialEntrys(Convert.ToInt32(e.NewValue), Convert.ToInt32(e.OldValue), baseSnQty, e.Row);

							// 是否启用序列号管理
							bool isSnManage = false;
							// 是否开启产品溯源管理
							bool isSNPRDTracy = false;

							// 当前所在分录物料
							var material = this.View.Model.GetValue<DynamicObject>("FMaterialId", e.Row, null, null);
							if (material != null)
							{
								// 子表1-1对象
								var materialStock = material.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).First();
								if (materialStock != null)
								{
									isSnManage = materialStock.GetDynamicValue<bool>("IsSNManage", false);
									isSNPRDTracy = materialStock.GetDynamicValue<bool>("IsSNPRDTracy", false);
								}
							}

							// Serial-number management wins over product tracing: the button is
							// hidden even when tracing is on. If neither flag is set, its
							// visibility is left as it was. Row -1 addresses the editor for the
							// whole column.
							if (isSnManage)
							{
								this.View.GetFieldEditor("FSerialNo", -1).SetEditButtonVisible(false);
								return;
							}
							if (isSNPRDTracy)
							{
								// 对于不启用序列号管理，但打开产品溯源的物料，启用序列号编辑按钮
								this.View.GetFieldEditor("FSerialNo", -1).SetEditButtonVisible(true);
							}
						}
						return;
					}
				}
				else
				{
					this.CtrSNMenu(e.Row);
					return;
				}
				// A material change refreshes the menu and then deletes the serial sub-entry data,
				// so serials typed for the old material do not stay under the new one.
				this.CtrSNMenu(e.Row);
				this.View.Model.DeleteEntryData("FSerialSubEntity");
				this.View.UpdateView("FSerialSubEntity");
			}
		}

	    /// <summary>
	    /// 更新数据完毕事件
	    /// </summary>
	    public override void DataUpdateEnd()
	    {
	        base.DataUpdateEnd();
	        // Runs only when both flags are set; isSerialNoChanged is reset at the end even if no
	        // current tree row was found.
	        if (this.isSerialNoChanged && this.IsPrdMoRptSnBatchValidate)
	        {
                // 获取当前行所在物料明细行
                DynamicObject item = null;
	            int rowIndex = 0;
	            if (this.View.Model.TryGetEntryCurrentRow("FTreeEntity", out item, out rowIndex))
	            {
	                // 当前行所在物料明细行物料
	                var materialId = item.GetDynamicValue<long>("MaterialId_Id", 0L);
                    // The tree entity is looked up by key without regard to case, to read the full
                    // set of material rows.
                    Entity entity = this.View.BusinessInfo.Entrys.Where(en => en.Key.EqualsIgnoreCase("FTreeEntity")).FirstOrDefault();
	                DynamicObjectCollection itemEntrys = this.View.Model.GetEntityDataObject(entity);
                    // 同物料明细行已填写的序列号集
	                List<string> serialNoList = new List<string>();
	                // Every tree row with the same material contributes, including the current
	                // one. Blank serials are skipped and duplicates are kept.
	                foreach (var materialitem in itemEntrys)
	                {
	                    var itemMaterialId = materialitem.GetDynamicValue<long>("MaterialId_Id", 0L);
	                    if (itemMaterialId == materialId)
	                    {
	                        // 获取当前物料明细关联的序列号子表明细
	                        var serialitems = materialitem.GetDynamicObjectItemValue("SerialSubEntity", (DynamicObjectCollection)null);
                            // 已填写的序列号集
	                        var valueSerialList = serialitems.Where(obj => !obj.GetDynamicValue<string>("SerialNo", null).IsNullOrEmptyOrWhiteSpace()).Select(o => o.GetDynamicValue<string>("SerialNo", null)).ToList();
                            serialNoList.AddRange(valueSerialList);
	                    }
	                }

	                // 批量校验物料序列号变化
	                if (!this.needValidateEntry.IsEmpty())
	                {
	                    this.isCanSetSerialNo(this.needValidateEntry, serialNoList);
                        this.needValidateEntry.Clear();
	                }
	            }

                this.isSerialNoChanged = false;
	        }
	    }

		public override void BeforeDeleteRow(BeforeDeleteRowEventArgs e)
		{
			base.BeforeDeleteRow(e);
			// Only serial sub-entry rows and tree rows get extra handling; other entity keys run
			// just the base handler.
			bool isSerialEntity = StringUtils.EqualsIgnoreCase(e.EntityKey, "FSerialSubEntity");
			if (isSerialEntity)
			{
				string serialNo = this.View.Model.GetValue<string>("FSerialNo", e.Row, null, null);
				this.PrepairsnInfo(serialNo);
			}
			else
			{
				bool isTreeEntity = StringUtils.EqualsIgnoreCase(e.EntityKey, "FTreeEntity");
				if (isTreeEntity)
				{
					List<string> serialNos = new List<string>();
					long masterId = this.View.Model.GetValue<DynamicObject>("FMaterialId", e.Row, null, null).GetDynamicValue<long>("MsterID", 0L);
					long entryId = Convert.ToInt64(this.View.Model.GetEntryPKValue("FTreeEntity", e.Row));
					DynamicObjectCollection treeEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("TreeEntity", null);
					// Seq is 1-based while e.Row is 0-based, so deleting row 2 matches the entry
					// with Seq 3.
					DynamicObject treeEntry = treeEntrys.Where(w => w.GetDynamicValue<int>("Seq", 0) == e.Row + 1).FirstOrDefault<DynamicObject>();
					DynamicObjectCollection serialEntrys = treeEntry.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
					bool isSerialEmpty = ListUtils.IsEmpty<DynamicObject>(serialEntrys);
					if (!isSerialEmpty)
					{
						serialNos = (from s in serialEntrys
						where !StringUtils.IsEmpty(s.GetDynamicValue<string>("SerialNo", null))
						select s.GetDynamicValue<string>("SerialNo", null)).ToList<string>();
						bool isSerialNoEmpty = ListUtils.IsEmpty<string>(serialNos);
						if (!isSerialNoEmpty)
						{
							// Appends to an existing list for the master, so deleting two rows of
							// the same material collects both sets of serials under one key.
							bool hasMaster = this.mserila.Keys.Contains(masterId);
							if (hasMaster)
							{
								this.mserila[masterId].AddRange(serialNos);
							}
							else
							{
								this.mserila.Add(masterId, serialNos);
							}
							// The entry id is added at most once, and only when the deleted row
							// had at least one non-empty serial number.
							bool isNewEntry = !this.delentryIds.Contains(entryId);
							if (isNewEntry)
							{
								this.delentryIds.Add(entryId);
							}
						}
					}
				}
			}
		}
	}
}
