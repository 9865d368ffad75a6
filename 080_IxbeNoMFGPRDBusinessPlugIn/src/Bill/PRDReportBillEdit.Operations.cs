/*
 * Handles the production report bill form's lifecycle events: closing with unsaved changes, Save
 * and Submit, serial-number operations, Audit, copying and binding. The fields `mserila` (material
 * master id to serial numbers), `delentryIds`, `deleteEntrys` and `allDeleteEntrys` carry pending
 * deletion state. `BeforeDoOperation` hands that state to Save and Submit through option
 * variables, and `AfterDoOperation` clears it once either succeeds. If the user discards changes
 * on close, `BeforeClosed` reads `mserila` together with the rows' unsaved serial numbers and
 * sends them to the serial services for release.
 */
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
    public partial class PRDReportBillEdit : BaseControlEdit
	{
		/// <summary>
		/// Only asks when `_bIsClose` is unset and the model has changes. No releases unsaved
		/// serials and closes, Yes runs Save, and Cancel does nothing.
		/// </summary>
		public override void BeforeClosed(BeforeClosedEventArgs e)
		{
			if (!this._bIsClose && base.View.Model.DataChanged)
			{
				// The close is cancelled up front because the answer arrives later in the
				// callback. The No branch closes the view again itself.
				e.Cancel = true;
				base.View.ShowMessage(ResManager.LoadKDString("内容已经修改，是否保存？", "015078000012658", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNoCancel, delegate(MessageBoxResult result)
				{
					if (result == MessageBoxResult.No)
					{
						// Serial numbers to release, keyed by material master id. This one holds
						// serial-managed materials, and the next holds production-traced ones.
						Dictionary<long, List<string>> dictionary = new Dictionary<long, List<string>>();
						Dictionary<long, List<string>> prdTracedSNsByMaterial = new Dictionary<long, List<string>>();
						DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PRD_MORPTENTRY", null);
						// The production organization id, which is passed to every service call
						// below.
						long value = MFGBillUtil.GetValue<long>(base.View.Model, "FPrdOrgId", -1, 0L, null);
						using (IEnumerator<DynamicObject> enumerator = dynamicObjectCollection.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								DynamicObject dynamicObject = (DynamicObject)enumerator.Current;
								DynamicObject rowMaterial = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null);
								if (rowMaterial != null)
								{
									// Only the material's first stock row decides the two flags.
									// Without one, both stay false and the row's serials join
									// neither set.
									DynamicObject rowMaterialStock = rowMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialStock", null).FirstOrDefault<DynamicObject>();
									bool isSNManaged = false;
									bool isSNPrdTraced = false;
									if (rowMaterialStock != null)
									{
										isSNManaged = (bool)rowMaterialStock.GetDynamicValue("IsSNManage", false);
										isSNPrdTraced = (bool)rowMaterialStock.GetDynamicValue("IsSNPRDTracy", false);
									}
									// Keyed by the material's `MsterID` value, the same key used
									// by `mserila` and by the `FMASTERID` grouping below.
									long dynamicValue = rowMaterial.GetDynamicValue("MsterID", 0L);
									DynamicObjectCollection serialSubRows = dynamicObject.GetDynamicValue<DynamicObjectCollection>("SerialSubEntity", null);
									if (!serialSubRows.IsEmpty<DynamicObject>())
									{
										// Keeps rows that have a non-blank serial number but no
										// positive `SerialId_Id`, meaning serials typed in but
										// never linked to a serial record.
										List<DynamicObject> list = (from o in serialSubRows
										where !o.GetDynamicValue<string>("SerialNo", null).IsNullOrEmptyOrWhiteSpace() && !(o.GetDynamicValue<long>("SerialId_Id", 0L) > 0L)
										select o).ToList<DynamicObject>();
										if (!list.IsEmpty<DynamicObject>())
										{
											List<string> unsavedSNs = (from o in list
											select o.GetDynamicValue<string>("SerialNo", null)).ToList<string>();
											if (!unsavedSNs.IsEmpty<string>())
											{
												// Serial management takes precedence: a material
												// with both flags set goes only to the
												// serial-managed set.
												if (isSNManaged)
												{
													// Rows of the same material merge. The first row's
													// list is stored and later rows append to it.
													if (!dictionary.Keys.Contains(dynamicValue))
													{
														dictionary.Add(dynamicValue, unsavedSNs);
													}
													else
													{
														dictionary[dynamicValue].AddRange(unsavedSNs);
													}
												}
												else if (isSNPrdTraced)
												{
													if (!prdTracedSNsByMaterial.Keys.Contains(dynamicValue))
													{
														prdTracedSNsByMaterial.Add(dynamicValue, unsavedSNs);
													}
													else
													{
														prdTracedSNsByMaterial[dynamicValue].AddRange(unsavedSNs);
													}
												}
											}
										}
									}
								}
							}
						}
						// Materials from `mserila` that the rows already classified join that set.
						// The rest are classified by querying the service.
						List<long> unsortedMaterialIds = new List<long>();
						foreach (long num in this.mserila.Keys)
						{
							if (dictionary.Keys.Contains(num))
							{
								dictionary[num].AddRange(this.mserila[num]);
							}
							else if (prdTracedSNsByMaterial.Keys.Contains(num))
							{
								prdTracedSNsByMaterial[num].AddRange(this.mserila[num]);
							}
							else
							{
								unsortedMaterialIds.Add(num);
							}
						}
						if (!unsortedMaterialIds.IsEmpty<long>())
						{
							// Looked up for the current production organization only.
							DynamicObjectCollection snManageInfo = MoSNServiceHelper.GetSnManageInfo(base.Context, unsortedMaterialIds, new List<long>
							{
								value
							});
							if (!snManageInfo.IsEmpty<DynamicObject>())
							{
								Dictionary<long, IGrouping<long, DynamicObject>> snInfoByMaterial = new Dictionary<long, IGrouping<long, DynamicObject>>();
								// Groups by `FMASTERID` so each material is found with one lookup.
								// The group's first row decides the flag.
								snInfoByMaterial = (from o in snManageInfo
								group o by o.GetDynamicValue<long>("FMASTERID", 0L)).ToDictionary((IGrouping<long, DynamicObject> k) => k.Key);
								using (List<long>.Enumerator materialIdEnumerator = unsortedMaterialIds.GetEnumerator())
								{
									while (materialIdEnumerator.MoveNext())
									{
										long key = materialIdEnumerator.Current;
										IGrouping<long, DynamicObject> grouping;
										// Materials missing from the service result are not
										// released at all.
										if (snInfoByMaterial.TryGetValue(key, out grouping))
										{
											string snManageFlag = grouping.FirstOrDefault<DynamicObject>().GetDynamicValue<string>("FISSNMANAGE", null);
											// `FISSNMANAGE` equal to "1" selects the
											// serial-managed set. Any other value, for example "0"
											// or null, selects the production-traced set.
											if (snManageFlag == "1")
											{
												// `Add` cannot collide, since `unsortedMaterialIds`
												// only holds keys found in neither dictionary.
												dictionary.Add(key, this.mserila[key]);
											}
											else
											{
												prdTracedSNsByMaterial.Add(key, this.mserila[key]);
											}
										}
									}
								}
							}
						}
						// Each release service is called only when its set has entries.
						if (!dictionary.IsEmpty<KeyValuePair<long, List<string>>>())
						{
							MoSNServiceHelper.DeleteSerialIdForCloseNoSave(base.Context, dictionary, value);
						}
						if (!prdTracedSNsByMaterial.IsEmpty<KeyValuePair<long, List<string>>>())
						{
							MoSNServiceHelper.DeleteSerialIdForPrdCloseNoSave(base.Context, prdTracedSNsByMaterial, value);
						}
						// Set before `Close` so the `BeforeClosed` call that `Close` triggers
						// passes straight through without asking again.
						this._bIsClose = true;
						base.View.Close();
						return;
					}
					if (result == MessageBoxResult.Yes)
					{
						// The close stays cancelled after saving, so the form remains open.
						base.View.InvokeFormOperation(FormOperationEnum.Save);
					}
				}, "", MessageBoxType.Notice);
			}
		}

		/// <summary>
		/// Save and Submit receive the pending deletion state as option variables. DeleteEntry is
		/// checked against the close date instead.
		/// </summary>
		public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
		{
			base.BeforeDoOperation(e);
			string operation;
			if ((operation = e.Operation.FormOperation.Operation) != null)
			{
				if (operation == "Save" || operation == "Submit")
				{
					// New outer containers are built so that clearing the fields after a
					// successful save leaves what was passed intact. The per-material string lists
					// are still shared with `mserila`.
					List<long> list = new List<long>();
					list.AddRange(this.delentryIds);
					Dictionary<long, List<string>> dictionary = new Dictionary<long, List<string>>();
					foreach (long key in this.mserila.Keys)
					{
						dictionary.Add(key, this.mserila[key]);
					}
					// The tuple holds deleted entry ids first, then material master id to serial
					// numbers.
					this.deSetialInfo = new Tuple<List<long>, Dictionary<long, List<string>>>(list, dictionary);
					e.Option.SetVariableValue("DelSerialInfo", this.deSetialInfo);
					List<DynamicObject> deleteEntryInfo = new List<DynamicObject>();
					deleteEntryInfo.AddRange(this.deleteEntrys);
					e.Option.SetVariableValue("DelRptEntryInfo", deleteEntryInfo);
					List<DynamicObject> allDeleteEntryInfo = new List<DynamicObject>();
					allDeleteEntryInfo.AddRange(this.allDeleteEntrys);
					e.Option.SetVariableValue("AllDelRptEntryInfo", allDeleteEntryInfo);
					return;
				}
				if (operation != "DeleteEntry")
				{
					return;
				}
				this.ValidateCloseDate(e);
			}
		}

		/// <summary>
		/// The three serial operations only raise a flag and return. Save, Submit, BackFlush and
		/// Audit each have their own follow-up.
		/// </summary>
		public override void AfterDoOperation(AfterDoOperationEventArgs e)
		{
			base.AfterDoOperation(e);
			if (e.Operation.IsEqualOperation("SelectSerial"))
			{
				this.isSelSNBack = true;
				return;
			}
			if (e.Operation.IsEqualOperation("GenSerialOnBill"))
			{
				this.isGeneralSN = true;
				return;
			}
			if (e.Operation.IsEqualOperation("ScanSerial"))
			{
				this.IsScanSNBack = true;
				return;
			}
			if (e.Operation.IsEqualOperation("Save"))
			{
				// Runs whether or not the save succeeded.
				this.UpdateBomFieldAfterDoSave();
				if (e.OperationResult.IsSuccess)
				{
					// Pending state is cleared only on success, so a failed save keeps it for the
					// next attempt.
					this.delentryIds.Clear();
					this.mserila.Clear();
					this.deleteEntrys.Clear();
					this.allDeleteEntrys.Clear();
					DynamicObjectCollection dynamicValue = base.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("PRD_MORPTENTRY", null);
					using (IEnumerator<DynamicObject> enumerator = dynamicValue.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							DynamicObject rowObj = (DynamicObject)enumerator.Current;
							// Rows linked to an order entry with product type 2 or 3 get
							// `FMoBillNo` disabled under the "locked" style key.
							if (rowObj.GetDynamicValue("MoEntryId", 0L) != 0L)
							{
								int productType = rowObj.GetDynamicValue("ProductType", 0);
								if (productType == 2 || productType == 3)
								{
									base.View.StyleManager.SetEnabled("FMoBillNo", rowObj, "locked", false);
								}
							}
						}
					}
				}
			}
			// Submit follows the same clearing rule as Save.
			if (e.Operation.IsEqualOperation("Submit"))
			{
				if (e.OperationResult.IsSuccess)
				{
					this.delentryIds.Clear();
					this.mserila.Clear();
					this.deleteEntrys.Clear();
					this.allDeleteEntrys.Clear();
				}
			}
			else if (e.Operation.IsEqualOperation("BackFlush"))
			{
				this.ShowBackFlush();
			}
			else if (e.Operation.IsEqualOperation("Audit") && e.ExecuteResult)
			{
				// Rebuilds the audit results grouped by `PKValue`, so results of one bill sit
				// together in order of first appearance. For example, results for A, B, A become
				// A, A, B. Entries the new collection already contains are skipped.
				OperateResultCollection operateResultCollection = new OperateResultCollection();
				using (IEnumerator<IGrouping<object, OperateResult>> resultGroupEnumerator = (from p in e.OperationResult.OperateResult
				group p by (object)p.PKValue).GetEnumerator())
				{
					while (resultGroupEnumerator.MoveNext())
					{
						foreach (OperateResult operateResult in resultGroupEnumerator.Current)
						{
							if (!operateResultCollection.Contains(operateResult))
							{
								operateResultCollection.Add(operateResult);
							}
						}
					}
				}
				e.OperationResult.OperateResult = operateResultCollection;
			}
		}

		/// <summary>
		/// Clears the material, unit, order, source, quantity, project, lot, owner and stock fields
		/// on every `FEntity` row. The copy then starts with no links to the original's order or
		/// quantities.
		/// </summary>
		public override void AfterCopyData(CopyDataEventArgs e)
		{
			base.AfterCopyData(e);
			// The row count is read once before the loop, so the loop covers only the rows present
			// at that point.
			int entryRowCount = base.View.Model.GetEntryRowCount("FEntity");
			for (int i = 0; i < entryRowCount; i++)
			{
				base.View.Model.SetValue("FMaterialId", 0, i);
				base.View.Model.SetValue("FAuxPropId", 0, i);
				base.View.Model.SetValue("FProductType", 0, i);
				base.View.Model.SetValue("FUnitID", 0, i);
				base.View.Model.SetValue("FBaseUnitId", 0, i);
				base.View.Model.SetValue("FMoId", 0, i);
				base.View.Model.SetValue("FMoBillNo", "", i);
				base.View.Model.SetValue("FMoEntryId", 0, i);
				base.View.Model.SetValue("FMoEntrySeq", 0, i);
				base.View.Model.SetValue("FSrcBillType", null, i);
				base.View.Model.SetValue("FSrcBillNo", "", i);
				base.View.Model.SetValue("FSrcInterId", 0, i);
				base.View.Model.SetValue("FSrcEntryId", 0, i);
				base.View.Model.SetValue("FSrcEntrySeq", 0, i);
				base.View.Model.SetValue("FBaseQuaQty", 0, i);
				base.View.Model.SetValue("FQuaQty", 0, i);
				base.View.Model.SetValue("FBaseFailQty", 0, i);
				base.View.Model.SetValue("FFailQty", 0, i);
				base.View.Model.SetValue("FBaseReworkQty", 0, i);
				base.View.Model.SetValue("FReworkQty", 0, i);
				base.View.Model.SetValue("FBaseFinishQty", 0, i);
				base.View.Model.SetValue("FFinishQty", 0, i);
				base.View.Model.SetValue("FBaseStockInQuaSelQty", 0, i);
				base.View.Model.SetValue("FStockInQuaSelOty", 0, i);
				base.View.Model.SetValue("FBaseStockInFailSelQty", 0, i);
				base.View.Model.SetValue("FStockInFailSelQty", 0, i);
				base.View.Model.SetValue("FScrapQty", 0, i);
				base.View.Model.SetValue("FBaseScrapQty", 0, i);
				base.View.Model.SetValue("FSelScrapInQty", 0, i);
				base.View.Model.SetValue("FBaseSelScrapInQty", 0, i);
				base.View.Model.SetValue("FReMadeQty", 0, i);
				base.View.Model.SetValue("FBaseReMadeQty", 0, i);
				base.View.Model.SetValue("FStockInReMadeSelQty", 0, i);
				base.View.Model.SetValue("FBaseStockInReMadeSelQty", 0, i);
				base.View.Model.SetValue("FProjectNo", "", i);
				base.View.Model.SetValue("FMtoNo", "", i);
				base.View.Model.SetValue("FLot", "", i);
				base.View.Model.SetValue("FStockInOrgId", 0, i);
				base.View.Model.SetValue("FBomId", 0, i);
				base.View.Model.SetValue("FOwnerTypeId", null, i);
				base.View.Model.SetValue("FOwnerId", 0, i);
				base.View.Model.SetValue("FStockId", 0, i);
				base.View.Model.SetValue("FStockLocId", 0, i);
			}
		}

		/// <summary>
		/// After binding, sets the serial tab's visibility and the first row's serial menu, empties
		/// `sResults` and `tResults`, and marks the open parameter "showbeforesave" as "1".
		/// </summary>
		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			this.SetAuxSNTabVisible();
			this.ctrSNMenu(0);
			this.sResults.Clear();
			this.tResults.Clear();
			base.View.Model.OpenParameter.SetCustomParameter("showbeforesave", "1");
		}

		public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
		{
			base.AfterCreateNewEntryRow(e);
			// Only rows of `FEntity` get the serial menu setup, the same one applied to row 0
			// after binding.
			if (StringUtils.EqualsIgnoreCase(e.Entity.Key, "FEntity"))
			{
				this.ctrSNMenu(e.Row);
			}
		}
	}
}
