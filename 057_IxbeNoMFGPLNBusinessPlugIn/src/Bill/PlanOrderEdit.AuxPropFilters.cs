/*
 * Handles events of the plan order form: operation pre-checks, quantity rounding after load,
 * resetting BOMs when auxiliary properties change, and building SQL filters for BOM and release
 * bill type lookups. Auxiliary property changes work in two steps: BeforeFlexSelect stores the
 * current value in lastAuxpropId or lastAuxpropIdChild, and AfterShowFlexForm compares against it
 * after OK to decide whether the default BOM must be looked up again. The release bill type
 * filters read the instance lists prdBillTypes and subBillTypes. Each filter is built in two
 * layers: an F7 or typed-number entry point picks bill types by FReleaseType, then an overload
 * applies them.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using static Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.ENG;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
	/// <summary>
	/// 计划订单单据插件
	/// </summary>
	public partial class PlanOrderEdit : AbstractMFGBillPlugIn
	{
		/// <summary>
		/// 操作前事件
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
		{
			base.BeforeDoOperation(e);
			string formOperationOperation = e.Operation.FormOperation.Operation;
			switch (formOperationOperation)
			{
			case "ResetExpand":
				{
					// GetEntryCurrentRowIndex returns -1 when no FEntity row is focused; row 0 is
					// used instead so the operation always gets a real index through the
					// "CurrentRowIndex" option variable.
					int entryCurrentRowIndex = base.View.Model.GetEntryCurrentRowIndex("FEntity");
					if (entryCurrentRowIndex == -1)
					{
						entryCurrentRowIndex = 0;
					}
					e.Option.SetVariableValue("CurrentRowIndex", entryCurrentRowIndex);
					break;
				}
			case "Save":
				{
					// Clamps every FEntity row's FDemandDateChild to the header FFirmFinishDate
					// before saving. For example, a demand date of the 10th with a firm finish
					// date of the 8th becomes the 8th, and earlier dates are left alone.
					Field field = base.View.BusinessInfo.GetField("FDemandDateChild");
					Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
					DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
					if (entityDataObject.IsEmpty<DynamicObject>())
					{
						return;
					}
					foreach (DynamicObject obj in entityDataObject)
					{
						if (obj.GetDynamicObjectItemValue(field, default(DateTime)) > base.View.Model.GetValue("FFirmFinishDate", 0, default(DateTime), null))
						{
							base.View.Model.SetValue(field, obj, base.View.Model.GetValue("FFirmFinishDate", 0, default(DateTime), null));
						}
					}
					break;
				}
			case "DemandConfirm":
			case "ReDemandConfirm":
			case "SupplyConfirm":
			case "ReSupplyConfirm":
				// The return value is ignored here, so any effect on the confirm operations has to
				// come through the event args e passed in.
				MFGBillUtil.IsViewOnlyUser(base.View, e);
				break;
			}
		}

		/// <summary>
		/// 加载数据后事件
		/// </summary>
		/// <param name="e"></param>
		public override void AfterLoadData(EventArgs e)
		{
			base.AfterLoadData(e);
			// The three quantities are rounded using the unit that controls FSTDQty: that unit's
			// Precision gives the decimal places and its RoundType is cast to RoundMode. With
			// precision 2, a value of 12.3456 keeps two decimals, and RoundType decides the
			// direction.
			Field stdQtyField = base.View.BusinessInfo.GetField("FSTDQty");
			UnitField unitField = stdQtyField.ControlField as UnitField;
			Field needQtyField = base.View.BusinessInfo.GetField("FNeedQty");
			Field mustQtyField = base.View.BusinessInfo.GetField("FMustQty");
			Entity entity = base.View.BusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entity);
			if (entityDataObject.IsEmpty<DynamicObject>())
			{
				return;
			}
			foreach (DynamicObject obj in entityDataObject)
			{
				decimal d = Convert.ToDecimal(stdQtyField.GetFieldValue(obj));
				decimal d2 = Convert.ToDecimal(needQtyField.GetFieldValue(obj));
				decimal d3 = Convert.ToDecimal(mustQtyField.GetFieldValue(obj));
				DynamicObject dynamicObject = unitField.GetFieldValue(obj) as DynamicObject;
				short precision = Convert.ToInt16(dynamicObject["Precision"]);
				int num = Convert.ToInt32(dynamicObject["RoundType"]);
				RoundMode mode = (RoundMode)num;
				// Writes straight into the row object through DynamicProperty instead of through
				// the model's SetValue.
				stdQtyField.DynamicProperty.SetValue(obj, MathUtil.Round(d, (int)precision, mode));
				needQtyField.DynamicProperty.SetValue(obj, MathUtil.Round(d2, (int)precision, mode));
				mustQtyField.DynamicProperty.SetValue(obj, MathUtil.Round(d3, (int)precision, mode));
			}
		}

		/// <summary>
		/// 前置F7选单事件
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
		{
			base.BeforeFlexSelect(e);
			if (e.FieldKey.EqualsIgnoreCase("FAuxPropId"))
			{
				// Stores the header auxiliary property before the dialog opens so
				// AuxpropDataChangedForHead can tell whether OK actually changed it.
				this.lastAuxpropId = Convert.ToInt64(base.View.Model.DataObject["AuxPropId_Id"]);
			}
			if (e.FieldKey.EqualsIgnoreCase("FAuxPropIdChild"))
			{
				DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject["PLBOMENTRY"] as DynamicObjectCollection;
				// Only one child value is kept at a time, read from the PLBOMENTRY row being
				// edited.
				this.lastAuxpropIdChild = dynamicObjectCollection[e.Row].GetDynamicValue<long>("AuxPropIdChild_Id", 0L);
			}
		}

		/// <summary>
		/// 辅助属性弹框结束后事件
		/// </summary>
		/// <param name="e"></param>
		public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
		{
			base.AfterShowFlexForm(e);
			// Only an OK result triggers the BOM check, so a cancelled dialog leaves the BOM
			// fields untouched.
			if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && e.FlexField.Key.EqualsIgnoreCase("FAuxPropId"))
			{
				this.AuxpropDataChangedForHead(e.Row);
			}
			if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && e.FlexField.Key.EqualsIgnoreCase("FAuxPropIdChild"))
			{
				this.AuxpropDataChangedForEntity(e.Row);
			}
		}

		/// <summary>
		/// 表头产品辅助属性改变处理
		/// </summary>
		/// <param name="row">当前行</param>
		private void AuxpropDataChangedForHead(int row)
		{
			long num = Convert.ToInt64(base.View.Model.DataObject["AuxPropId_Id"]);
			// If the value matches the one stored before the dialog, the BOM is kept as it is.
			if (num == this.lastAuxpropId)
			{
				return;
			}
			// FBomId is cleared first and then read back, so the later comparison runs against the
			// cleared value and not the BOM chosen before.
			base.View.Model.SetValue("FBomId", 0);
			long value = base.View.Model.GetValue("FBomId", 0, 0L, null);
			long headMaterialId = base.View.Model.GetValue("FMaterialId", 0, 0L, null);
			long headSupplyOrgId = base.View.Model.GetValue("FSupplyOrgId", 0, 0L, null);
			// The BOM is looked up by material master id, which is the first element of the
			// returned array, together with the supply org, the new auxiliary property and
			// production use. It is written only when it differs.
			long headMasterId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, headMaterialId)[0];
			long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(base.View.Context, headMasterId, headSupplyOrgId, num, Enu_BOMUse.Produce);
			if (defaultBomKey != value)
			{
				base.View.Model.SetValue("FBomId", defaultBomKey);
			}
			// Updating the stored value makes a second OK without a change a no-op.
			this.lastAuxpropId = num;
		}

		/// <summary>
		/// 单据体对应产品辅助属性改变处理
		/// </summary>
		/// <param name="row"></param>
		private void AuxpropDataChangedForEntity(int row)
		{
			DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject["PLBOMENTRY"] as DynamicObjectCollection;
			long dynamicValue = dynamicObjectCollection[row].GetDynamicValue<long>("AuxPropIdChild_Id", 0L);
			if (dynamicValue == this.lastAuxpropIdChild)
			{
				return;
			}
			// Unlike the header path, the current FBOMIdChild is compared as it is, without
			// clearing it first.
			long value = base.View.Model.GetValue("FBOMIdChild", row, 0L, null);
			long entryMaterialId = base.View.Model.GetValue("FMaterialIdChild", row, 0L, null);
			long entrySupplyOrgId = this.Model.GetValue<long>("FChildSupplyOrgId", row, 0L, null);
			long num = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, entryMaterialId)[0];
			long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(base.View.Context, num, entrySupplyOrgId, dynamicValue, Enu_BOMUse.Produce);
			if (defaultBomKey != value)
			{
				base.View.Model.SetValue("FBOMIdChild", defaultBomKey, row);
			}
			this.lastAuxpropIdChild = dynamicValue;
		}

		/// <summary>
		/// 获取表头BOM编码可以过滤条件
		/// </summary>
		/// <param name="filter">原始过滤条件</param>
		/// <returns>过滤条件</returns>
		private string GetBomId2FilterForHead(string filter)
		{
			// A null filter is turned into an empty string so the Length check at the end can run.
			if (filter == null)
			{
				filter = string.Empty;
			}
			string text = string.Empty;
			DynamicObject dynamicObject = base.View.Model.DataObject["SupplyMaterialId"] as DynamicObject;
			// Row -1 reads the header value of FSupplyMaterialId.
			long value = base.View.Model.GetValue("FSupplyMaterialId", -1, 0L, null);
			if (dynamicObject == null)
			{
				// With no supply material, the condition matches material 0 only.
				text = string.Format(" FMATERIALID = {0} ", 0);
			}
			else
			{
				long num = 0L;
				num = dynamicObject.GetDynamicValue<long>("msterID", 0L);
				long filterSupplyOrgId = base.View.Model.GetValue("FSupplyOrgId", 0, 0L, null);
				long filterAuxPropId = Convert.ToInt64(base.View.Model.DataObject["AuxPropId_Id"]);
				// Approved BOM ids for the material master, supply org and auxiliary property
				// become an id list. For example, [101,205] gives " FID IN (101,205) ", and an
				// empty list gives " FID = 0 ".
				List<long> approvedBomIdByOrgId = BOGaldeRoHelper.GetApprovedBomIdByOrgId(base.View.Context, num, filterSupplyOrgId, filterAuxPropId);
				if (!approvedBomIdByOrgId.IsEmpty<long>())
				{
					text = string.Format(" FID IN ({0}) ", string.Join<long>(",", approvedBomIdByOrgId));
				}
				else
				{
					text = string.Format(" FID = {0} ", 0);
				}
			}
			// The header filter also gets the condition that GetBomFilterSql builds from the
			// supply material id, joined with AND.
			text = SqlConnect(text, GetBomFilterSql(value), "AND");
			// The new condition is appended to any incoming filter with AND. For example, "A"
			// becomes "A AND  FID IN (...)", and an empty filter becomes the condition alone.
			filter += ((filter.Length > 0) ? (" AND " + text) : text);
			return filter;
		}

		/// <summary>
		/// 获取BOM的过滤条件
		/// </summary>
		/// <param name="eRow">单据体行</param>
		/// <param name="filter">原始过滤条件</param>
		/// <returns>过滤条件</returns>
		private string GetBomId2FilterForEntity(int eRow, string filter)
		{
			if (filter == null)
			{
				filter = string.Empty;
			}
			string text = string.Empty;
			DynamicObjectCollection dynamicObjectCollection = base.View.Model.DataObject["PLBOMENTRY"] as DynamicObjectCollection;
			// Reads the child material from the given PLBOMENTRY row. Unlike the header, no
			// GetBomFilterSql condition is added.
			DynamicObject dynamicObject = dynamicObjectCollection[eRow]["MaterialIdChild"] as DynamicObject;
			long num = Convert.ToInt64(dynamicObjectCollection[eRow]["ChildSupplyOrgId_Id"]);
			long childMaterialId = Convert.ToInt64(dynamicObjectCollection[eRow]["MaterialIdChild_Id"]);
			if (dynamicObject == null)
			{
				text = string.Format(" FMATERIALID = {0} ", 0);
			}
			else
			{
				long childMasterId = 0L;
				childMasterId = dynamicObject.GetDynamicValue<long>("msterID", 0L);
				long value = base.Model.GetValue<long>("FChildSupplyOrgId", eRow, 0L, null);
				long dynamicValue = dynamicObjectCollection[eRow].GetDynamicValue<long>("AuxPropIdChild_Id", 0L);
				// Uses the same id-list rule as the header: the approved BOMs for the child's
				// master, supply org and auxiliary property.
				List<long> approvedBomIdByOrgId = BOGaldeRoHelper.GetApprovedBomIdByOrgId(base.View.Context, childMasterId, value, dynamicValue);
				if (!approvedBomIdByOrgId.IsEmpty<long>())
				{
					text = string.Format(" FID IN ({0}) ", string.Join<long>(",", approvedBomIdByOrgId));
				}
				else
				{
					text = string.Format(" FID = {0} ", 0);
				}
			}
			filter += ((filter.Length > 0) ? (" AND " + text) : text);
			return filter;
		}

		/// <summary>
		/// 获取计划订单下推单据的过滤条件
		/// </summary>
		/// <param name="e"></param>
		public virtual void GetFilterForReleaseBillType4F7(BeforeF7SelectEventArgs e)
		{
			string text = "";
			// The result of TryParse is not checked. When parsing fails, enu_ReleaseType holds the
			// enum's zero value, and the switch works on that.
			string value = base.View.Model.GetValue<string>("FReleaseType", -1, null, null);
			List<SimpleBillType> list = new List<SimpleBillType>();
			Enu_ReleaseType enu_ReleaseType;
			Enum.TryParse<Enu_ReleaseType>(value, out enu_ReleaseType);
			switch (enu_ReleaseType)
			{
			// ProductEnu keeps production bill types whose IsEntrust parameter is false, while
			// ReleaseEnu keeps those where it is true. Both limit the form to PRD_MO. IsEntrust
			// goes through ToString, so a missing parameter throws.
			case Enu_ReleaseType.ProductEnu:
				using (List<SimpleBillType>.Enumerator enumerator = this.prdBillTypes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (!Convert.ToBoolean(enumerator.Current.BillTypePara["IsEntrust"].ToString()))
						{
							list.Add(enumerator.Current);
						}
					}
				}
				text = string.Format("FBILLFORMID='{0}'", "PRD_MO");
				this.GetFilterForReleaseBillType4F7(e, list, text);
				return;
			case Enu_ReleaseType.ReleaseEnu:
				using (List<SimpleBillType>.Enumerator enumerator = this.prdBillTypes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (Convert.ToBoolean(enumerator.Current.BillTypePara["IsEntrust"].ToString()))
						{
							list.Add(enumerator.Current);
						}
					}
				}
				text = string.Format("FBILLFORMID='{0}'", "PRD_MO");
				this.GetFilterForReleaseBillType4F7(e, list, text);
				return;
			// OutstockEnu passes the whole subBillTypes list, while InstockEnu passes an empty
			// list, so only the form id restricts it.
			case Enu_ReleaseType.OutstockEnu:
				text = string.Format("FBILLFORMID='{0}'", "SUB_SUBREQORDER");
				this.GetFilterForReleaseBillType4F7(e, this.subBillTypes, text);
				return;
			case Enu_ReleaseType.InstockEnu:
				text = string.Format("FBILLFORMID='{0}'", "PUR_Requisition");
				this.GetFilterForReleaseBillType4F7(e, list, text);
				return;
			default:
				// "1=0" matches no rows, so an unrecognised release type offers nothing.
				text = string.Format("1=0", new object[0]);
				this.GetFilterForReleaseBillType4F7(e, list, text);
				return;
			}
		}

		/// <summary>
		/// 获取计划订单下推单据的过滤条件
		/// </summary>
		/// <param name="e"></param>
		/// <param name="billTypes"></param>
		/// <param name="filter"></param>
		public virtual void GetFilterForReleaseBillType4F7(BeforeF7SelectEventArgs e, List<SimpleBillType> billTypes, string filter)
		{
			// Only list-style F7 forms are changed. Their join tables and SQL parameters are
			// replaced, and the filter is overwritten rather than appended to.
			if (e.DynamicFormShowParameter is ListShowParameter)
			{
				ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
				listShowParameter.ExtJoinTables = new List<ExtJoinTableDescription>();
				listShowParameter.SqlParams = new List<SqlParam>();
				listShowParameter.ListFilterParameter.Filter = filter;
				if (billTypes.Count > 0)
				{
					// fn_StrSplit splits the @FID parameter into rows. The inner join keeps only
					// bill types whose FNUMBER appears in that split. With an empty list no join
					// is added, and only the form id filter applies.
					listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
					{
						FieldName = "FID",
						JoinOption = JoinOption.InnerJoin,
						ScourceKey = "FNUMBER",
						TableName = "table(fn_StrSplit(@FID,',',2))",
						TableNameAs = "Tmp"
					});
					SqlParam item = new SqlParam("@FID", KDDbType.String, (from o in billTypes
					select o.Number).ToArray<string>());
					listShowParameter.SqlParams.Add(item);
				}
			}
		}

		/// <summary>
		/// 获取计划订单下推单据的过滤条件
		/// </summary>
		/// <param name="e"></param>
		public virtual void GetFilterForReleaseBillType4SetItem(BeforeSetItemValueByNumberArgs e)
		{
			// Mirrors the F7 variant, but for a bill type typed in by number instead of picked
			// from a list.
			string text = "";
			string value = base.View.Model.GetValue<string>("FReleaseType", -1, null, null);
			List<SimpleBillType> list = new List<SimpleBillType>();
			Enu_ReleaseType enu_ReleaseType;
			Enum.TryParse<Enu_ReleaseType>(value, out enu_ReleaseType);
			switch (enu_ReleaseType)
			{
			case Enu_ReleaseType.ProductEnu:
				using (List<SimpleBillType>.Enumerator enumerator = this.prdBillTypes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (!Convert.ToBoolean(enumerator.Current.BillTypePara["IsEntrust"].ToString()))
						{
							list.Add(enumerator.Current);
						}
					}
				}
				text = string.Format("FBILLFORMID='{0}'", "PRD_MO");
				this.GetFilterForReleaseBillType4SetItem(e, list, text);
				return;
			case Enu_ReleaseType.ReleaseEnu:
				using (List<SimpleBillType>.Enumerator enumerator = this.prdBillTypes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (Convert.ToBoolean(enumerator.Current.BillTypePara["IsEntrust"].ToString()))
						{
							list.Add(enumerator.Current);
						}
					}
				}
				text = string.Format("FBILLFORMID='{0}'", "PRD_MO");
				this.GetFilterForReleaseBillType4SetItem(e, list, text);
				return;
			case Enu_ReleaseType.OutstockEnu:
				text = string.Format("FBILLFORMID='{0}'", "SUB_SUBREQORDER");
				this.GetFilterForReleaseBillType4SetItem(e, this.subBillTypes, text);
				return;
			case Enu_ReleaseType.InstockEnu:
				text = string.Format("FBILLFORMID='{0}'", "PUR_Requisition");
				this.GetFilterForReleaseBillType4SetItem(e, list, text);
				return;
			default:
				text = string.Format("1=0", new object[0]);
				this.GetFilterForReleaseBillType4SetItem(e, list, text);
				return;
			}
		}

		/// <summary>
		/// 获取计划订单下推单据的过滤条件
		/// </summary>
		/// <param name="e"></param>
		/// <param name="billTypes"></param>
		/// <param name="filter"></param>
		public virtual void GetFilterForReleaseBillType4SetItem(BeforeSetItemValueByNumberArgs e, List<SimpleBillType> billTypes, string filter)
		{
			// Overwrites e.Filter, but adds to the existing ExtJoinTables and SqlParams instead of
			// replacing them as the F7 overload does.
			e.Filter = filter;
			if (billTypes.Count > 0)
			{
				e.QueryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
				{
					FieldName = "FID",
					JoinOption = JoinOption.InnerJoin,
					ScourceKey = "FNUMBER",
					TableName = "table(fn_StrSplit(@FID,',',2))",
					TableNameAs = "Tmp"
				});
				// The parameter carries the bill type numbers as a string array, one entry per
				// SimpleBillType in the list.
				SqlParam item = new SqlParam("@FID", KDDbType.String, (from o in billTypes
				select o.Number).ToArray<string>());
				e.QueryBuilderParemeter.SqlParams.Add(item);
			}
		}
	}
}
