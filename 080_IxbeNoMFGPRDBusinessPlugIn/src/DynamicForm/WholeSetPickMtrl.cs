/*
 * Pulls production order entries into a grid, then pushes the production material list rows of
 * those entries through a conversion rule into pick material bills and opens what was created. The
 * toolbar drives the flow. tbPull checks that a production org is set and opens a filtered PRD_MO
 * lookup list; on return, BindMoEntity appends the chosen entries and LockFieldByHead freezes the
 * header. tbCreate runs CreatePickMtrl, which checks quantities, filters the material list rows,
 * checks create permission for each supply org, pushes the rows and opens the results.
 * FSetsPickMtrl and FReinforceSets mirror each other, and the checked one decides which quantity
 * column shows, which quantity must be nonzero and whether default reinforce quantities are
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;


namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
	[Description("成套领料")]
	public class WholeSetPickMtrl : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Defaults the production org and starts in sets-pick mode, so FPickQty is the quantity in
		/// use.
		/// </summary>
		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.InitPrdOrgId("FPrdOrgId");
			this.View.Model.SetValue("FSetsPickMtrl", true);
		}

		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			// Hides the reinforce column to match the default sets-pick mode set in OnLoad.
			this.View.GetControl("FReinforceQty").Visible = false;
		}

		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			string barItemKey = e.BarItemKey;
			if (barItemKey == "tbPull")
			{
				string empty = string.Empty;
				// Pulling is blocked until a production org is chosen; the bar click is cancelled
				// and a notice is shown.
				DynamicObject value = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FPrdOrgId", -1, null, null);
				if (ObjectUtils.IsNullOrEmpty(value))
				{
					e.Cancel = true;
					this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
					return;
				}
				this.ShowMoListForm(empty);
			}
			else if (barItemKey == "tbCreate")
			{
				this.CreatePickMtrl(e);
			}
			else if (barItemKey == "tbCancel")
			{
				this.View.Close();
			}
		}

		/// <summary>
		/// Only the header workshop lookup is guarded; a null or any other field key returns
		/// without changing the event.
		/// </summary>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			DynamicObject prdOrg;
			string fieldKey;
			if ((fieldKey = e.FieldKey) != null)
			{
				if (!(fieldKey == "FHeadWorkShopID"))
				{
					return;
				}
			}
			else
			{
				return;
			}
			// The workshop lookup is cancelled while no production org is set.
			prdOrg = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FPrdOrgId", -1, null, null);
			if (ObjectUtils.IsNullOrEmpty(prdOrg))
			{
				e.Cancel = true;
				this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织！", "015078000002376", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
		}

		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			// The key is upper-cased, so the comparisons below match whatever case the field key
			// has.
			string fieldKey = e.Field.Key.ToUpperInvariant();
			if (fieldKey == "FSETSPICKMTRL")
			{
				// The two checkboxes are kept opposite and swap the visible quantity column. For
				// example, a true value in FSetsPickMtrl sets FReinforceSets to false, hides
				// FReinforceQty and shows FPickQty.
				this.Model.SetValue("FReinforceSets", !Convert.ToBoolean(e.NewValue));
				this.View.GetControl("FReinforceQty").Visible = !Convert.ToBoolean(e.NewValue);
				this.View.GetControl("FPickQty").Visible = Convert.ToBoolean(e.NewValue);
			}
			else if (fieldKey == "FREINFORCESETS")
			{
				this.Model.SetValue("FSetsPickMtrl", !Convert.ToBoolean(e.NewValue));
				this.View.GetControl("FPickQty").Visible = !Convert.ToBoolean(e.NewValue);
				this.View.GetControl("FReinforceQty").Visible = Convert.ToBoolean(e.NewValue);
			}
			else if (fieldKey == "FPRDORGID")
			{
				// Clears the workshop when the org changes, so the MO filter never pairs a new org
				// with a workshop picked under the old one.
				this.Model.SetValue("FHeadWorkShopID", null);
			}
		}

		private void InitPrdOrgId(string fieldKey)
		{
			// The current organization is applied only when its function ids contain 104;
			// otherwise the field stays empty for the user to fill.
			if (this.Context.CurrentOrganizationInfo.FunctionIds.Contains(104L))
			{
				this.View.Model.SetValue(fieldKey, this.Context.CurrentOrganizationInfo.ID);
			}
		}

		private bool ValidatePermission()
		{
			bool result = true;
			// Checks the given permission item on PRD_MO before the lookup opens; on false a
			// notice is shown and ShowMoListForm stops.
			result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
			if (!result)
			{
				this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				result = false;
			}
			return result;
		}

		private string GetMoFilter()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Fixed conditions are always applied; the optional ones below each add one line, or a
			// blank line when they do not apply.
			stringBuilder.AppendLine(string.Format(" FPRODUCTTYPE ='{0}' AND FDOCUMENTSTATUS='{1}' AND FCancelStatus != '{2}'  AND FStatus in ('{3}','{4}','{5}') AND FIsSuspend ='0'  ", 1, 'C', 'B', 3, 4, 5));
			// A value of 0 means the header field is not set, and the matching condition is left
			// out. For example, org 100 with no workshop adds only " AND FPRDORGID=100".
			long num = OtherExtend.ConvertTo<long>(this.Model.DataObject["PrdOrgId_Id"], 0L);
			long headWorkshopId = OtherExtend.ConvertTo<long>(this.Model.DataObject["HeadWorkShopID_Id"], 0L);
			stringBuilder.AppendLine((num == 0L) ? " " : string.Format(" AND FPRDORGID={0}", num));
			stringBuilder.AppendLine((headWorkshopId == 0L) ? " " : string.Format(" AND FWORKSHOPID={0}", headWorkshopId));
			List<string> billType = this.GetBillType();
			// An empty bill type list puts no restriction on bill type.
			stringBuilder.AppendLine(billType.IsEmpty<string>() ? " " : string.Format(" AND FBILLTYPE IN ('{0}')", string.Join("','", billType)));
			stringBuilder.AppendLine(" AND FISSUEMTRL='0' ");
			DynamicObjectCollection dynamicObjectCollection = this.Model.DataObject["MoEntity"] as DynamicObjectCollection;
			// Excludes entries already in the grid, so pulling again cannot add duplicates. For
			// example, rows with MoEntryId 11 and 12 add "FTreeEntity_FEntryId NOT IN (11,12)".
			if (!dynamicObjectCollection.IsEmpty<DynamicObject>())
			{
				List<long> list = (from x in dynamicObjectCollection
				select x.GetDynamicValue("MoEntryId", 0L)).ToList<long>();
				stringBuilder.AppendLine(string.Format(" AND FTreeEntity_FEntryId NOT IN ({0})", string.Join<long>(",", list)));
			}
			return stringBuilder.ToString();
		}

		private void BindMoEntity(List<long> moEntryIdLst)
		{
			Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
			// On a failed service call, the operation result is shown and the grid is left
			// unchanged.
			IOperationResult moOrderInfo = SetOfPickMtrServiceHelper.GetMoOrderInfo(base.Context, moEntryIdLst);
			if (!moOrderInfo.IsSuccess)
			{
				FormUtils.ShowOperationResult(this.View, moOrderInfo, null);
				return;
			}
			List<DynamicObject> list = (List<DynamicObject>)moOrderInfo.FuncResult;
			// Rows are appended between BeginIniti and EndIniti, and the grid is refreshed once by
			// UpdateView at the end.
			this.View.Model.BeginIniti();
			if (!list.IsEmpty<DynamicObject>())
			{
				// Seq continues after the existing rows. With 3 rows already present, two new
				// orders get Seq 4 and 5, assigned in ascending BillNo order.
				int num = entityDataObject.Count<DynamicObject>() + 1;
				List<DynamicObject> ordersByBillNo = (from o in list
				orderby o.GetDynamicObjectItemValue<string>("BillNo", null)
				select o).ToList<DynamicObject>();
				bool value = MFGBillUtil.GetValue<bool>(this.Model, "FSetsPickMtrl", -1, false, null);
				Dictionary<long, decimal> dictionary = new Dictionary<long, decimal>();
				if (!value)
				{
					// Default reinforce quantities are fetched only in reinforce mode, keyed by MO
					// entry id.
					dictionary = SetOfPickMtrServiceHelper.GetDefaultReinforceQty(base.Context, moEntryIdLst);
				}
				foreach (DynamicObject current in ordersByBillNo)
				{
					current.SetDynamicObjectItemValue("Seq", num++);
					if (!value)
					{
						long dynamicObjectItemValue = current.GetDynamicObjectItemValue("MoEntryId", 0L);
						decimal reinforceQty = 0m;
						if (dictionary.TryGetValue(dynamicObjectItemValue, out reinforceQty))
						{
							// A negative default is clamped to 0. An entry missing from the
							// dictionary keeps whatever ReinforceQty the service returned.
							if (reinforceQty.CompareTo(0m) < 0)
							{
								reinforceQty = 0m;
							}
							current.SetDynamicObjectItemValue("ReinforceQty", reinforceQty);
						}
					}
					entityDataObject.Add(current);
				}
			}
			// Field maps run after the rows are added, so they apply to the newly appended entries
			// as well as the old ones.
			this.LoadMoEntryFieldMaps();
			this.View.Model.EndIniti();
			this.View.UpdateView("FEntity");
		}

		private void LoadMoEntryFieldMaps()
		{
			// Runs only when the form defines an ExtMoEntryFieldMaps operation (matched
			// case-insensitively). The option then maps PRD_MO fields into the MoEntity rows,
			// keyed by FID and FMoEntryId.
			FormOperation formOperation = (from w in this.View.BusinessInfo.GetForm().FormOperations
			where StringUtils.EqualsIgnoreCase(w.Operation, "ExtMoEntryFieldMaps")
			select w).FirstOrDefault<FormOperation>();
			if (ObjectUtils.IsNullOrEmpty(formOperation))
			{
				return;
			}
			ExtFieldMapOption extFieldMapOption = new ExtFieldMapOption();
			extFieldMapOption.FormId = "PRD_WholeSetPickMtrl";
			extFieldMapOption.EntryKey = "FEntity";
			extFieldMapOption.EntryProp = "MoEntity";
			extFieldMapOption.OperationNumber = "ExtMoEntryFieldMaps";
			extFieldMapOption.BillFormId = "PRD_MO";
			extFieldMapOption.BillInterIdKey = "FID";
			extFieldMapOption.BillEntryIdKey = "FMoEntryId";
			extFieldMapOption.Data = this.View.Model.DataObject;
			SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, extFieldMapOption);
		}

		private void LockFieldByHead()
		{
			// Locks the header after a successful pull, so later pulls use the same org, workshop
			// and mode as the rows already in the grid.
			this.View.StyleManager.SetEnabled("FPrdOrgId", "locked", false);
			this.View.StyleManager.SetEnabled("FHeadWorkShopID", "locked", false);
			this.View.StyleManager.SetEnabled("FSetsPickMtrl", "locked", false);
			this.View.StyleManager.SetEnabled("FReinforceSets", "locked", false);
		}

		private void ShowMoListForm(string row)
		{
			if (!this.ValidatePermission())
			{
				return;
			}
			ListSelBillShowParameter listSelBillShowParameter = new ListSelBillShowParameter();
			// Opens PRD_MO as a lookup list, filtered by GetMoFilter, with the newest bill numbers
			// first.
			listSelBillShowParameter.FormId = "PRD_MO";
			listSelBillShowParameter.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
			listSelBillShowParameter.IsShowApproved = true;
			listSelBillShowParameter.IsLookUp = true;
			listSelBillShowParameter.ListFilterParameter = new ListRegularFilterParameter
			{
				Filter = this.GetMoFilter(),
				OrderBy = "FBILLNO DESC "
			};
			this.View.ShowForm(listSelBillShowParameter, delegate(FormResult result)
			{
				if (this.View != null)
				{
					if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
					{
						ListSelectedRowCollection listSelectedRowCollection = (ListSelectedRowCollection)result.ReturnData;
						// Selected entry keys become distinct long ids; a key that does not
						// convert becomes 0.
						List<long> list = listSelectedRowCollection.GetEntryPrimaryKeyValues().Select((string s) => s.ConvertTo<long>(0L)).Distinct<long>().ToList<long>();
						// A selection that yields no entry keys is rejected with a notice asking
						// the user to tick detail rows.
						if (list.IsEmpty<long>())
						{
							this.View.ShowErrMessage(ResManager.LoadKDString("选单界面过滤请勾选明细！", "015078000036405", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
							return;
						}
						this.BindMoEntity(list);
						this.LockFieldByHead();
					}
				}
				else
				{
					// If the form has closed before the lookup returns, the event is only logged.
					LoggerWithContext.Error(base.Context, "MFG", ResManager.LoadKDString("成套领料选择生产订单返回后View为null", "0151515153530030041575", SubSystemType.MFG, new object[0]), null);
				}
			});
		}

		private void CreatePickMtrl(BarItemClickEventArgs e)
		{
			// An empty grid cancels the bar click before any service call.
			DynamicObjectCollection dynamicObjectCollection = this.View.Model.DataObject["MoEntity"] as DynamicObjectCollection;
			if (dynamicObjectCollection.IsEmpty<DynamicObject>())
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("生产订单明细中没有数据！", "0151515153530000016512", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}
			List<DynamicObject> list = new List<DynamicObject>();
			string text = string.Empty;
			bool value = MFGBillUtil.GetValue<bool>(this.Model, "FSetsPickMtrl", -1, false, null);
			// The quantity that must be nonzero depends on the mode: PickQty in sets mode,
			// ReinforceQty otherwise. The text variable names that quantity for the message.
			if (value)
			{
				list = (from w in dynamicObjectCollection
				where w.GetDynamicValue("PickQty", 0m) == 0m
				select w).ToList<DynamicObject>();
				text = ResManager.LoadKDString("领料套数", "0151515153530030041576", SubSystemType.MFG, new object[0]);
			}
			else
			{
				list = (from w in dynamicObjectCollection
				where w.GetDynamicValue("ReinforceQty", 0m) == 0m
				select w).ToList<DynamicObject>();
				text = ResManager.LoadKDString("补齐套数", "0151515153530030042105", SubSystemType.MFG, new object[0]);
			}
			if (!list.IsEmpty<DynamicObject>())
			{
				// The message lists the Seq of every zero row. For example, zero quantities on
				// rows 2 and 5 give "2,5".
				int[] zeroRowSeqs = (from s in list
				select s.GetDynamicValue("Seq", 0)).ToArray<int>();
				this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("第{0}行，{1}不能为0！", "0151515153530030041578", SubSystemType.MFG, new object[0]), string.Join<int>(",", zeroRowSeqs), text), "", MessageBoxType.Notice);
				return;
			}
			List<long> moEntryIdLst = (from s in dynamicObjectCollection
			select s.GetDynamicValue("MoEntryId", 0L)).ToList<long>();
			StringBuilder stringBuilder = new StringBuilder();
			List<DynamicObject> ppbomRows = SetOfPickMtrServiceHelper.GetPpBomInfo(base.Context, moEntryIdLst);
			// Rows whose FMATERIALTYPE is "2" are collected into the message text.
			IEnumerable<DynamicObject> source = from x in ppbomRows
			where x.GetDynamicValue<string>("FMATERIALTYPE", null) == "2"
			select x;
			if (!source.IsEmpty<DynamicObject>())
			{
				IEnumerable<string> values = from x in source
				select string.Format(ResManager.LoadKDString("生产用料清单编号【{0}】序号【{1}】项次【{2}】", "0151515153530030042107", SubSystemType.MFG, new object[0]), x.GetDynamicValue<string>("FBILLNO", null), x.GetDynamicValue("FSEQ", 0), x.GetDynamicValue("FREPLACEGROUP", 0));
				stringBuilder.AppendLine(string.Join(",", values) + ResManager.LoadKDString("的物料子项类型为返还件;", "0151515153530030042108", SubSystemType.MFG, new object[0]));
			}
			// Rows whose FISSUETYPE is neither "1" nor "3" are also collected into the message
			// text.
			IEnumerable<DynamicObject> notDirectIssueRows = from x in ppbomRows
			where x.GetDynamicValue<string>("FISSUETYPE", null) != "1" && x.GetDynamicValue<string>("FISSUETYPE", null) != "3"
			select x;
			if (!notDirectIssueRows.IsEmpty<DynamicObject>())
			{
				IEnumerable<string> notDirectIssueTexts = from x in notDirectIssueRows
				select string.Format(ResManager.LoadKDString("生产用料清单编号【{0}】序号【{1}】项次【{2}】", "0151515153530030042107", SubSystemType.MFG, new object[0]), x.GetDynamicValue<string>("FBILLNO", null), x.GetDynamicValue("FSEQ", 0), x.GetDynamicValue("FREPLACEGROUP", 0));
				stringBuilder.AppendLine(string.Join(",", notDirectIssueTexts) + ResManager.LoadKDString("的物料发料方式不为直接领料或者调拨领料;", "0151515153530030042109", SubSystemType.MFG, new object[0]));
			}
			// Both kinds of rows are then dropped. For example, 5 rows with one of type "2" and
			// one of issue type "2" leave 3. The collected text is shown only when no rows remain.
			ppbomRows = (from x in ppbomRows
			where x.GetDynamicValue<string>("FMATERIALTYPE", null) != "2"
			select x).ToList<DynamicObject>();
			ppbomRows = (from x in ppbomRows
			where x.GetDynamicValue<string>("FISSUETYPE", null) == "1" || x.GetDynamicValue<string>("FISSUETYPE", null) == "3"
			select x).ToList<DynamicObject>();
			if (ppbomRows.IsEmpty<DynamicObject>())
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("无符合条件的数据！", "0151515153530000016514", SubSystemType.MFG, new object[0]) + stringBuilder.ToString(), "", MessageBoxType.Notice);
				return;
			}
			List<BusinessObject> supplyOrgObjects = new List<BusinessObject>();
			// One permission object is built per distinct supply org. Failure for any single org
			// cancels the whole creation.
			List<long> supplyOrgIds = (from i in ppbomRows
			select i.GetDynamicValue("FSUPPLYORG", 0L)).Distinct<long>().ToList<long>();
			foreach (long id in supplyOrgIds)
			{
				supplyOrgObjects.Add(new BusinessObject(id)
				{
					Id = "PRD_PickMtrl",
					SubSystemId = this.View.Model.SubSytemId
				});
			}
			List<PermissionAuthResult> permissionResults = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, supplyOrgObjects, "fce8b1aca2144beeb3c6655eaf78bc34");
			if (permissionResults.Select((PermissionAuthResult i) => i.Passed).Contains(false))
			{
				e.Cancel = true;
				this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”没有生产领料单的新增权限", "0151515153530030042106", SubSystemType.MFG, new object[0]), this.Context.UserName), "", MessageBoxType.Notice);
				return;
			}
			List<ListSelectedRow> selectedPpbomRows = new List<ListSelectedRow>();
			int i2;
			// Each remaining material list row becomes a selected row for PRD_PPBOM, with bill id
			// FID, entry id FENTRYID and a 1-based row index.
			for (i2 = 0; i2 < ppbomRows.Count<DynamicObject>(); i2++)
			{
				string ppbomBillId = Convert.ToString(ppbomRows[i2].GetDynamicValue("FID", 0L));
				string primaryKeyValue = ppbomRows[i2].GetDynamicValue<string>("FBILLNO", null);
				selectedPpbomRows.Add(new ListSelectedRow(ppbomBillId, ppbomRows[i2].GetDynamicValue("FENTRYID", 0L).ToString(), i2 + 1, "PRD_PPBOM")
				{
					BillNo = primaryKeyValue,
					EntryEntityKey = "FEntity"
				});
			}
			List<ConvertRuleElement> convertRules = ConvertServiceHelper.GetConvertRules(base.Context, "PRD_PPBOM", "PRD_PickMtrl");
			try
			{
				// Only the PRD_PPBOM to PRD_PickMtrl rule whose Id is "PRD_WholeSetPickMtrl" is
				// used. If that rule is absent, nothing is pushed and no message appears.
				ConvertRuleElement convertRuleElement = (from w in convertRules
				where w.Id.Equals("PRD_WholeSetPickMtrl")
				select w).FirstOrDefault<ConvertRuleElement>();
				if (convertRuleElement != null && !selectedPpbomRows.IsEmpty<ListSelectedRow>())
				{
					PushArgs pushArgs = new PushArgs(convertRuleElement, selectedPpbomRows.ToArray());
					pushArgs.TargetBillTypeId = "f4f46eb78a7149b1b7e4de98586acb67";
					// The grid rows, the filtered material list rows and the mode are passed as
					// operation variables, so the conversion can read them.
					OperateOption operateOption = OperateOption.Create();
					operateOption.SetVariableValue("ValidatePermission", true);
					operateOption.SetVariableValue("MoEntityData", dynamicObjectCollection.ToList<DynamicObject>());
					operateOption.SetVariableValue("PPBomInfo", ppbomRows.ToList<DynamicObject>());
					operateOption.SetVariableValue("isSetsPickMtrl", value);
					ConvertOperationResult convertOperationResult = ConvertServiceHelper.Push(base.Context, pushArgs, operateOption);
					List<DynamicObject> pickBills = (from p in convertOperationResult.TargetDataEntities
					select p.DataEntity).ToArray<DynamicObject>().ToList<DynamicObject>();
					this.ShowResult(pickBills, "PRD_PickMtrl");
				}
			}
			catch (KDExceptionValidate ex)
			{
				this.View.ShowErrMessage(ex.Message, ex.ValidateString, MessageBoxType.Notice);
			}
		}

		/// <summary>
		/// Returns the ids of MO bill types whose IsOperPickMtrl parameter is false, or an empty
		/// list when no bill types are returned.
		/// </summary>
		private List<string> GetBillType()
		{
			List<string> list = new List<string>();
			List<SimpleBillType> billTypeInfos = BusinessDataServiceHelper.GetBillTypeInfos(base.Context, "PRD_MO", "IsOperPickMtrl", "", "MoBillTypeParaSetting");
			if (!billTypeInfos.IsEmpty<SimpleBillType>())
			{
				return (from i in billTypeInfos
				where !i.BillTypePara.GetDynamicValue("IsOperPickMtrl", false)
				select i.Id).ToList<string>();
			}
			return list;
		}

		private void ShowResult(List<DynamicObject> objs, string targetFormId)
		{
			BillShowParameter billShowParameter = new BillShowParameter();
			billShowParameter.ParentPageId = this.View.PageId;
			// A single bill opens directly in add-new mode, handed over through the session key
			// "ConverOneResult". Several bills open in the convert result form, with the array
			// passed under "ConvertResults". No bills opens nothing.
			if (objs.Count == 1)
			{
				billShowParameter.Status = OperationStatus.ADDNEW;
				billShowParameter.CustomParams.Add("_ConvertSessionKey", "ConverOneResult");
				this.View.Session["ConverOneResult"] = objs[0];
				billShowParameter.FormId = targetFormId;
			}
			else
			{
				if (objs.Count <= 1)
				{
					return;
				}
				billShowParameter.FormId = "BOS_ConvertResultForm";
				this.View.Session["ConvertResults"] = objs.ToArray();
				billShowParameter.CustomParams.Add("_ConvertResultFormId", targetFormId);
			}
			// When the user token, lower-cased, equals "bosidetest", the default show type is
			// used; otherwise the form opens in a new main tab.
			if (this.View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
			{
				billShowParameter.OpenStyle.ShowType = ShowType.Default;
			}
			else
			{
				billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			}
			this.View.ShowForm(billShowParameter);
		}
	}
}
