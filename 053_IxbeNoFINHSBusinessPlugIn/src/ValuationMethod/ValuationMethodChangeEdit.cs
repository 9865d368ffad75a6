/*
 * Drives a bill form that lists materials whose valuation method is to change within one
 * accounting range. The form's selected range, its material property or type, and the default new
 * method are read live from header fields. Changing those fields clears the detail grid. The grid
 * is then rebuilt on a background worker while a progress bar is polled, or single rows are filled
 * as materials are picked. For each material, the current method is resolved from settings already
 * saved for the range, in a fixed order of precedence. Before saving, the form rejects a material
 * that appears on more than one row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.ValuationMethod
{
	/// <summary>
	/// Client plug-in for the valuation method change bill; it holds no state besides a lazily
	/// built cache of saved settings and a progress counter.
	/// </summary>
	[Description("物料计价方法变更客户端插件")]
	public class ValuationMethodChangeEdit : AbstractBillPlugIn
	{
		/// <summary>
		/// These accessors read one field of the selected accounting range reference
		/// (FACCTGRANGEID) on every call and return 0 when no range is chosen, so callers treat 0
		/// as "no range".
		/// </summary>
		private long AcctSystemID
		{
			get
			{
				DynamicObject dynamicObject = base.View.Model.GetValue("FACCTGRANGEID") as DynamicObject;
				long result;
				if (dynamicObject != null)
				{
					result = Convert.ToInt64(dynamicObject["ACCTGSYSTEMID_Id"]);
				}
				else
				{
					result = 0L;
				}
				return result;
			}
		}

		private long AcctOrgID
		{
			get
			{
				DynamicObject dynamicObject = base.View.Model.GetValue("FACCTGRANGEID") as DynamicObject;
				long result;
				if (dynamicObject != null)
				{
					result = Convert.ToInt64(dynamicObject["ACCTGORGID_Id"]);
				}
				else
				{
					result = 0L;
				}
				return result;
			}
		}

		private long AcctPolicyID
		{
			get
			{
				DynamicObject dynamicObject = base.View.Model.GetValue("FACCTGRANGEID") as DynamicObject;
				long result;
				if (dynamicObject != null)
				{
					result = Convert.ToInt64(dynamicObject["ACCTPOLICYID_Id"]);
				}
				else
				{
					result = 0L;
				}
				return result;
			}
		}

		private long AcctRangeID
		{
			get
			{
				DynamicObject dynamicObject = base.View.Model.GetValue("FACCTGRANGEID") as DynamicObject;
				long result;
				if (dynamicObject != null)
				{
					result = Convert.ToInt64(dynamicObject["Id"]);
				}
				else
				{
					result = 0L;
				}
				return result;
			}
		}

		private int ValuationMethod
		{
			get
			{
				DynamicObject dynamicObject = base.View.Model.GetValue("FACCTGRANGEID") as DynamicObject;
				int result;
				if (dynamicObject != null)
				{
					result = Convert.ToInt32(dynamicObject["VALUATIONMETHOD"]);
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		private int RangeGroup
		{
			get
			{
				// Converted directly, so an empty group field becomes 0; DataChanged treats 2 as
				// the group that starts with one blank row.
				return Convert.ToInt32(base.View.Model.GetValue("FRANGEGroup"));
			}
		}

		private long MaterialTypeHead
		{
			get
			{
				DynamicObject dynamicObject = base.View.Model.GetValue("FMaterialTypeHead") as DynamicObject;
				long result;
				if (dynamicObject != null)
				{
					result = Convert.ToInt64(dynamicObject["Id"]);
				}
				else
				{
					result = 0L;
				}
				return result;
			}
		}

		private int MaterialPropertiesHead
		{
			get
			{
				object value = base.View.Model.GetValue("FMaterialPropertiesHead");
				int result;
				// A null or whitespace value maps to 0, which ChangeByMaterialProperties reads as
				// "no property selected" and skips.
				if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
				{
					result = Convert.ToInt32(value);
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		private int NewValuationMethod
		{
			get
			{
				object value = base.View.Model.GetValue("FDEFCHANGEDMETHOD");
				int result;
				if (value != null)
				{
					result = Convert.ToInt32(value);
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		/// <summary>
		/// Cache of saved settings keyed by MATERIAL&amp;, MATERIALTYPE&amp; or
		/// MATERIALPROPERTIES&amp; prefixes; built on first material pick and dropped whenever the
		/// range or group changes so stale settings are not reused.
		/// </summary>
		private Dictionary<string, DynamicObject> ExistValMthdColl { get; set; }

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// Button state follows the document status, and the progress bar starts hidden until a
			// background load shows it.
			this.SetBarItemBottonEnable();
			this.SetProgressBarHide();
		}

		public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
		{
			base.AfterBarItemClick(e);
			this.SetBarItemBottonEnable();
		}

		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			string key = e.Field.Key;
			string fieldKey;
			if ((fieldKey = key) != null)
			{
				// A change of range or group goes to the else branch; a change of material type
				// falls out of the nested ifs to ChangeByMaterialType below.
				if (!(fieldKey == "FACCTGRANGEID") && !(fieldKey == "FRANGEGroup"))
				{
					if (!(fieldKey == "FMaterialTypeHead"))
					{
						if (fieldKey == "FMaterialPropertiesHead")
						{
							this.ChangeByMaterialProperties();
							return;
						}
						if (fieldKey == "FMaterialID")
						{
							DynamicObject material = base.View.Model.GetValue("FMaterialID", e.Row) as DynamicObject;
							this.SetMaterialValuaMethd(material, e.Row);
						}
						return;
					}
				}
				else
				{
					// Rows built for the old range would carry wrong old methods, so the grid and
					// the settings cache are both cleared.
					base.View.Model.DeleteEntryData("FEntity");
					this.ExistValMthdColl = null;
					if (!(this.AcctRangeID == 0L))
					{
						// For group 2 one empty row is added so the user can pick materials by
						// hand; other groups wait for a header selection or the batch button.
						if (this.RangeGroup == 2)
						{
							base.View.Model.CreateNewEntryRow("FEntity");
						}
						base.View.UpdateView("FEntity");
					}
					return;
				}
				this.ChangeByMaterialType();
			}
		}

		public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
		{
			base.BeforeSetItemValueByNumber(e);
			string fieldKeyUpper = e.BaseDataFieldKey.ToUpperInvariant();
			// The same filter as the F7 lookup is applied when a value is typed as a number; here
			// "1=2" is assigned as is, so no match is found.
			string filter = this.GetFilter(fieldKeyUpper);
			if (!string.IsNullOrEmpty(filter))
			{
				e.Filter = filter;
			}
			if (fieldKeyUpper == "FMATERIALID")
			{
				e.IsShowUsed = false;
			}
		}

		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			string fieldKeyUpper = e.FieldKey.ToUpperInvariant();
			string filter = this.GetFilter(fieldKeyUpper);
			if (!string.IsNullOrEmpty(filter))
			{
				// Only the exact "1=2" returned when no range is chosen cancels the lookup; " 1=2"
				// (leading space, no usable orgs) still opens an empty list.
				if (filter == "1=2")
				{
					e.Cancel = true;
				}
				else
				{
					e.ListFilterParameter.Filter = filter;
				}
			}
			if (fieldKeyUpper == "FMATERIALID")
			{
				// Material lookup is additionally scoped to the organisations of the selected
				// accounting system and org.
				CommonBusinessUtils.UseMutiOrg(base.Context, this.AcctSystemID, this.AcctOrgID, e, fieldKeyUpper);
				e.IsShowUsed = false;
			}
		}

		public override void EntryBarItemClick(BarItemClickEventArgs e)
		{
			base.EntryBarItemClick(e);
			string barItemKey;
			if ((barItemKey = e.BarItemKey.ToUpperInvariant()) != null)
			{
				// Only the batch-new-material button is handled; every other entry button returns
				// without action.
				if (!(barItemKey == "TBBTNBATCHNEWMATERIAL"))
				{
					return;
				}
				this.BatchNewMaterialByAcctgRange();
			}
		}

		protected virtual string GetFilter(string fieldKeyUpper)
		{
			string filter = string.Empty;
			string fieldKey;
			if ((fieldKey = fieldKeyUpper) != null)
			{
				if (!(fieldKey == "FACCTGRANGEID"))
				{
					if (fieldKey == "FMATERIALID")
					{
						// Without a range the user gets a notice and the sentinel "1=2" that
						// BeforeF7Select uses to cancel.
						if (this.AcctRangeID == 0L)
						{
							base.View.ShowMessage(ResManager.LoadKDString("请先选择核算范围！", "003043000001057", SubSystemType.FINHS, new object[0]), MessageBoxType.Notice);
							return "1=2";
						}
						List<long> orgIdsdByAccountOrgId = CommonServiceHelper.GetOrgIdsdByAccountOrgId(base.Context, this.AcctSystemID, this.AcctOrgID);
						if (orgIdsdByAccountOrgId.Count <= 0)
						{
							filter = " 1=2";
						}
						else
						{
							// Example: use orgs 101 and 102 give " FUSEORGID IN (101,102) AND "
							// followed by the material property filter on FERPCLSID.
							filter = string.Format(" FUSEORGID IN ({0}) AND {1} ", string.Join<long>(",", orgIdsdByAccountOrgId), BaseFunction.GetMaterialPropertyFilter("", "FERPCLSID"));
						}
					}
				}
				else
				{
					// Range lookup starts from the filter on end-initialized ranges and is
					// narrowed to the orgs chosen in the list filter.
					filter = CommonBusinessUtils.GetAcctgRangeFilterByEndInit();
					List<long> listFilterSelectOrgList = BaseFunction.GetListFilterSelectOrgList(base.Context, this.Model, true, false, "CustOrgList");
					if (ListUtils.IsEmpty<long>(listFilterSelectOrgList))
					{
						// Adding 0 keeps "in (...)" syntactically valid when no org is selected;
						// the list then matches no real org.
						listFilterSelectOrgList.Add(0L);
					}
					filter = string.Format(" {0} and FACCTGORGID in ({1})", filter, string.Join<long>(",", listFilterSelectOrgList));
				}
			}
			return filter;
		}

		public override void AfterLoadData(EventArgs e)
		{
			base.AfterLoadData(e);
			// When the bill is grouped by something other than ERPClss, the header selectors are
			// restored from the first saved row so they show what the rows were built from.
			if (!((ValuationRangeGroup)this.RangeGroup).Equals(ValuationRangeGroup.ERPClss))
			{
				Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
				DynamicObject entityDataObject = base.View.Model.GetEntityDataObject(entity, 0);
				if (!(entityDataObject == null))
				{
					base.View.Model.SetValue("FMaterialPropertiesHead", entityDataObject["MaterialProperties"]);
					base.View.Model.SetValue("FMaterialTypeHead", entityDataObject["MaterialType_Id"]);
				}
			}
		}

		public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
		{
			base.AfterCreateNewEntryRow(e);
			object value = base.View.Model.GetValue("FDEFCHANGEDMETHOD");
			// Each new row starts with the header's default changed method, including rows added
			// by DataChanged for group 2.
			base.View.Model.SetValue("FNEWVALUATIONMETHOD", value, e.Row);
		}

		public override void BeforeSave(BeforeSaveEventArgs e)
		{
			base.BeforeSave(e);
			if (!e.Cancel)
			{
				DynamicObjectCollection dynamicObjectCollection = base.Model.DataObject["FEntity"] as DynamicObjectCollection;
				// Rows without a material are ignored; the rest are grouped by material master id
				// so two rows that point to the same master count as duplicates.
				Dictionary<int, List<DynamicObject>> dictionary = ((from i in dynamicObjectCollection.Where((DynamicObject i) => i["MaterialID"] != null)
				group i by Convert.ToInt32((i["MaterialID"] as DynamicObject)["MSTERID"])).ToDictionary((IGrouping<int, DynamicObject> i) => i.Key, (IGrouping<int, DynamicObject> p) => p.ToList<DynamicObject>()));
				if (!(dictionary.Count == 0))
				{
					// A default KeyValuePair has Key 0, so Key 0 here means no group had more than
					// one row.
					KeyValuePair<int, List<DynamicObject>> keyValuePair = dictionary.FirstOrDefault((KeyValuePair<int, List<DynamicObject>> i) => i.Value.Count > 1);
					if (!(keyValuePair.Key == 0))
					{
						string materialNumber = (keyValuePair.Value[0]["MaterialID"] as DynamicObject)["NUMBER"].ToString();
						// Example: master id 7 on rows with SEQ 2 and 5 yields "2,5" and the first
						// row's material number in the message, and the save is cancelled.
						string rowSeqs = string.Join<object>(",", from i in keyValuePair.Value
						select i["SEQ"]);
						string content = string.Format(ResManager.LoadKDString("第【{0}】行,物料【{1}】不能重复设置！", "003204000017581", SubSystemType.FINHS, new object[0]), rowSeqs, materialNumber);
						base.View.ShowMessage(content, MessageBoxType.Notice);
						e.Cancel = true;
					}
				}
			}
		}

		private void ChangeByMaterialType()
		{
			// A type value of 0 means the header was cleared; the existing rows are then left as
			// they are.
			if (!(this.MaterialTypeHead == 0L))
			{
				base.View.Model.DeleteEntryData("FEntity");
				this.BindEntryDataSync(false);
			}
		}

		private void BatchNewMaterialByAcctgRange()
		{
			if (this.AcctRangeID == 0L)
			{
				base.View.ShowMessage(ResManager.LoadKDString("请先选择核算范围！", "003043000001057", SubSystemType.FINHS, new object[0]), MessageBoxType.Notice);
			}
			else
			{
				// Batch load replaces every current row; it passes true so the helper adds
				// materials by accounting range.
				base.View.Model.DeleteEntryData("FEntity");
				this.BindEntryDataSync(true);
			}
		}

		private void ChangeByMaterialProperties()
		{
			if (!(this.MaterialPropertiesHead == 0))
			{
				base.View.Model.DeleteEntryData("FEntity");
				this.BindEntryDataSync(false);
			}
		}

		/// <summary>
		/// Rows are built off the UI thread by ValuationMethodChangeHelper and added in the
		/// completion callback; the whole load runs only when the FProgressBar control is found.
		/// </summary>
		private void BindEntryDataSync(bool isAddMaterial)
		{
			Entity bindEntity = base.View.BusinessInfo.GetEntity("FEntity");
			IEnumerable<DynamicObject> entryRows = new List<DynamicObject>();
			ProgressBar control = base.View.GetControl<ProgressBar>("FProgressBar");
			if (control != null)
			{
				// The bar is reset to 0 and shown; the form then polls OnQueryProgressValue, which
				// reads _processRate.
				control.Start(3);
				control.InvokeControlMethod("SetCurrentValue", new object[]
				{
					0
				});
				control.SetFoldingStyle(true);
				control.Visible = true;
				this._processRate = 0;
				MainWorker.QuequeTask(base.Context, delegate
				{
					// A selected material property takes precedence over the material type; the
					// boolean passed to the helper marks which of the two ids is being sent.
					if (this.MaterialPropertiesHead != 0)
					{
						entryRows = ValuationMethodChangeHelper.BuildEntityModel(base.Context, bindEntity.DynamicObjectType, (long)this.MaterialPropertiesHead, this.AcctSystemID, this.AcctOrgID, this.AcctRangeID, this.ValuationMethod, this.NewValuationMethod, true, isAddMaterial);
					}
					else
					{
						entryRows = ValuationMethodChangeHelper.BuildEntityModel(base.Context, bindEntity.DynamicObjectType, this.MaterialTypeHead, this.AcctSystemID, this.AcctOrgID, this.AcctRangeID, this.ValuationMethod, this.NewValuationMethod, false, isAddMaterial);
					}
				}, delegate(AsynResult result)
				{
					// A failed or empty build leaves the grid as cleared, but the rate is still
					// set to 100 so polling hides the bar.
					if (result.Success && entryRows.Count<DynamicObject>() > 0)
					{
						// Rows are appended inside BeginIniti/EndIniti and the grid is refreshed
						// once at the end.
						base.View.Model.BeginIniti();
						DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(bindEntity);
						foreach (DynamicObject item in entryRows)
						{
							entityDataObject.Add(item);
						}
						base.View.Model.EndIniti();
						base.View.UpdateView("FEntity");
					}
					this._processRate = 100;
				});
				// Set on the calling thread right after queueing, so polling starts from 30 rather
				// than 0.
				this._processRate = 30;
			}
		}

		public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
		{
			// Polling creeps the rate up by 1 per call but never past 96; only the completion
			// callback sets 100. Example: 95 becomes 96 and then stays at 96 until the work
			// finishes.
			if (this._processRate <= 95)
			{
				this._processRate++;
			}
			e.Caption = string.Format(ResManager.LoadKDString("操作正在进行{0}%", "003043000009184", SubSystemType.FINHS, new object[0]), this._processRate);
			e.Value = this._processRate;
			// At 100 the bar is reset and hidden, which ends the visible progress.
			if (e.Value >= 100)
			{
				this.SetProgressBarHide();
			}
		}

		private void SetBarItemBottonEnable()
		{
			string documentStatus = Convert.ToString(base.View.Model.DataObject["DocumentStatus"]);
			// The batch button is disabled in document status C or D and enabled in every other
			// status.
			if (StringUtils.EqualsIgnoreCase(documentStatus, DocumentStatus.C.ToString()) || StringUtils.EqualsIgnoreCase(documentStatus, DocumentStatus.D.ToString()))
			{
				base.View.GetBarItem("FEntity", "tbBtnBatchNewMaterial").Enabled = false;
			}
			else
			{
				base.View.GetBarItem("FEntity", "tbBtnBatchNewMaterial").Enabled = true;
			}
		}

		private void SetProgressBarHide()
		{
			ProgressBar control = base.View.GetControl<ProgressBar>("FProgressBar");
			if (control != null)
			{
				control.SetValue(0);
				control.Visible = false;
			}
		}

		/// <summary>
		/// Fills the grid synchronously from a material query, one row per material; the old method
		/// ids are written only when a material-level setting exists.
		/// </summary>
		private void BindEntryData(DynamicObjectCollection materialColl)
		{
			int rowIndex = 0;
			long materialId = 0L;
			long masterId = 0L;
			int oldValuationMethod = 0;
			int materialType = 0;
			int materialProperty = 0;
			long oldValMthdId = 0L;
			long oldEntryId = 0L;
			// Maps material id to its row index.
			Dictionary<long, int> dictionary = new Dictionary<long, int>();
			base.View.Model.DeleteEntryData("FEntity");
			Entity entity = base.View.Model.BusinessInfo.GetEntity("FEntity");
			base.View.Model.BeginIniti();
			Dictionary<string, DynamicObject> existsValuationMethod = this.GetExistsValuationMethod();
			foreach (DynamicObject dynamicObject in materialColl)
			{
				materialId = Convert.ToInt64(dynamicObject["FMATERIALID"]);
				masterId = Convert.ToInt64(dynamicObject["FMASTERID"]);
				materialType = Convert.ToInt32(dynamicObject["FCategoryID"]);
				materialProperty = Convert.ToInt32(dynamicObject["FErpClsID"]);
				oldValuationMethod = this.GetOldValuationMethod(materialType, materialProperty, existsValuationMethod, masterId, out oldValMthdId, out oldEntryId);
				dictionary[materialId] = rowIndex;
				base.View.Model.CreateNewEntryRow(entity, rowIndex);
				base.View.Model.SetValue("FMaterialID", materialId, rowIndex);
				base.View.Model.SetValue("FOLDVALUATIONMETHOD", oldValuationMethod, rowIndex);
				base.View.Model.SetValue("FMaterialProperties", materialProperty, rowIndex);
				base.View.Model.SetValue("FMaterialType", materialType, rowIndex);
				if (oldValMthdId != 0L)
				{
					base.View.Model.SetValue("FOLDVALUATIONMETHODID", oldValMthdId, rowIndex);
					base.View.Model.SetValue("FOLDENTRYID", oldEntryId, rowIndex);
				}
				rowIndex++;
			}
			base.View.Model.EndIniti();
			base.View.UpdateView("FEntity");
		}

		/// <summary>
		/// Resolves a material's current method by precedence: a saved setting for its master id,
		/// then for its material type, then for its material property, then the range's own method.
		/// Only a master-id match returns the saved setting and entry ids; other cases leave both
		/// 0.
		/// </summary>
		private int GetOldValuationMethod(int iMaterialType, int iMaterialPropery, Dictionary<string, DynamicObject> valMthdColl, long lMasterId, out long lPKId, out long lEntryPKId)
		{
			lPKId = 0L;
			lEntryPKId = 0L;
			int result;
			if (valMthdColl == null || valMthdColl.Count == 0)
			{
				// With no saved settings for the range, every material falls back to the range's
				// method.
				result = this.ValuationMethod;
			}
			else
			{
				if (valMthdColl.ContainsKey(string.Format("MATERIAL&{0}", lMasterId)))
				{
					DynamicObject dynamicObject = valMthdColl[string.Format("MATERIAL&{0}", lMasterId)];
					lPKId = Convert.ToInt64(dynamicObject["FVALUATIONMETHODID"]);
					lEntryPKId = Convert.ToInt64(dynamicObject["FEntryId"]);
					result = Convert.ToInt32(dynamicObject["FVALUATIONMETHOD"]);
				}
				else
				{
					if (valMthdColl.ContainsKey(string.Format("MATERIALTYPE&{0}", iMaterialType)))
					{
						DynamicObject typeSetting = valMthdColl[string.Format("MATERIALTYPE&{0}", iMaterialType)];
						result = Convert.ToInt32(typeSetting["FVALUATIONMETHOD"]);
					}
					else
					{
						if (valMthdColl.ContainsKey(string.Format("MATERIALPROPERTIES&{0}", iMaterialPropery)))
						{
							DynamicObject propertySetting = valMthdColl[string.Format("MATERIALPROPERTIES&{0}", iMaterialPropery)];
							result = Convert.ToInt32(propertySetting["FVALUATIONMETHOD"]);
						}
						else
						{
							result = this.ValuationMethod;
						}
					}
				}
			}
			return result;
		}

		private Dictionary<string, DynamicObject> GetExistsValuationMethod()
		{
			// Saved settings are queried for the current accounting range only.
			string filter = string.Format("{0}={1}  ", "FACCTGRANGEID", this.AcctRangeID);
			DynamicObjectCollection existsValMthd = ValuationMethodChangeHelper.GetExistsValMethd(base.Context, filter);
			Dictionary<string, DynamicObject> dictionary = new Dictionary<string, DynamicObject>();
			Dictionary<string, DynamicObject> result;
			if (ListUtils.IsEmpty<DynamicObject>(existsValMthd))
			{
				result = dictionary;
			}
			else
			{
				foreach (DynamicObject dynamicObject in existsValMthd)
				{
					long masterId = Convert.ToInt64(dynamicObject["FMASTERID"]);
					// Each saved row is classified by its most specific non-empty key: master id
					// first, then material type, then property; rows with none of these are not
					// indexed.
					if (masterId != 0L)
					{
						string key = string.Format("MATERIAL&{0}", masterId);
						dictionary.AddWithoutExists(key, dynamicObject);
					}
					else
					{
						int materialType = Convert.ToInt32(dynamicObject["FMaterialType"]);
						if (materialType != 0)
						{
							string typeKey = string.Format("MATERIALTYPE&{0}", materialType);
							dictionary.AddWithoutExists(typeKey, dynamicObject);
						}
						else
						{
							string materialProperties = Convert.ToString(dynamicObject["FMaterialProperties"]);
							if (!string.IsNullOrWhiteSpace(materialProperties))
							{
								string propertiesKey = string.Format("MATERIALPROPERTIES&{0}", materialProperties);
								dictionary.AddWithoutExists(propertiesKey, dynamicObject);
							}
						}
					}
				}
				result = dictionary;
			}
			return result;
		}

		private DynamicObjectCollection GetMaterialCollection(string strFilter = "")
		{
			string orgFilter = " 1=1 ";
			// When material data is not shared, materials are limited to the use orgs mapped from
			// the accounting system and org; with no mapping the " 1=1 " filter stays.
			if (!CommonServiceHelper.IsBaseDataShare(base.Context, "BD_MATERIAL"))
			{
				List<long> orgIdsdByAccountOrgId = CommonServiceHelper.GetOrgIdsdByAccountOrgId(base.Context, this.AcctSystemID, this.AcctOrgID);
				if (orgIdsdByAccountOrgId != null && orgIdsdByAccountOrgId.Count > 0)
				{
					orgFilter = string.Format(" FUseOrgID in ({0}) ", string.Join<long>(",", orgIdsdByAccountOrgId));
				}
			}
			// A non-blank extra filter is joined with AND. Example: orgs 1 and 2 with
			// "FErpClsID='1'" give " FUseOrgID in (1,2)  AND FErpClsID='1'".
			string filter = string.Format("{0}{1}", orgFilter, string.IsNullOrWhiteSpace(strFilter) ? strFilter : (" AND " + strFilter));
			string selectItems = string.Format("{0},{1},{2},{3}", "FMATERIALID", "FMASTERID", "FErpClsID", "FCategoryID");
			return QueryServiceHelper.GetDynamicObjectCollection(base.Context, new QueryBuilderParemeter
			{
				FormId = "BD_MATERIAL",
				SelectItems = SelectorItemInfo.CreateItems(selectItems),
				IsShowApproved = true,
				FilterClauseWihtKey = filter
			}, null);
		}

		private void SetMaterialValuaMethd(DynamicObject materialObj, int iRow)
		{
			if (!(materialObj == null))
			{
				long oldValMthdId = 0L;
				long oldEntryId = 0L;
				long masterId = Convert.ToInt64(materialObj["MsterId"]);
				// The settings cache is built once per range and reused for later material picks
				// until DataChanged clears it.
				if (this.ExistValMthdColl == null)
				{
					this.ExistValMthdColl = this.GetExistsValuationMethod();
				}
				// Category and property come from the first MATERIALBASE row of the picked
				// material.
				int materialType = Convert.ToInt32((materialObj["MATERIALBASE"] as DynamicObjectCollection)[0]["CATEGORYID_ID"]);
				int materialProperty = Convert.ToInt32((materialObj["MATERIALBASE"] as DynamicObjectCollection)[0]["ERPCLSID"]);
				int oldValuationMethod = this.GetOldValuationMethod(materialType, materialProperty, this.ExistValMthdColl, masterId, out oldValMthdId, out oldEntryId);
				base.View.Model.SetValue("FOLDVALUATIONMETHOD", oldValuationMethod, iRow);
				// Both ids are written even when 0, so picking a different material clears ids
				// left by the previous one.
				base.View.Model.SetValue("FOLDVALUATIONMETHODID", oldValMthdId, iRow);
				base.View.Model.SetValue("FOLDENTRYID", oldEntryId, iRow);
			}
		}

		private const string FEntryPKID = "FEntity_FEntryId";

		private int _processRate;
	}
}
