/*
 * Sets default values on the plan order and builds filters for its lookup fields. Filter builders
 * return SQL conditions in which "1=0" matches no rows, so an empty candidate set hides every
 * choice. The BOM methods map the release type to a BOM use and ask for a default BOM. The
 * finish-date methods run work-calendar date services that are created on first use and cached in
 * fields. supplyOrgIsChanged is read once and reset by SetBomIdDefault, and the material
 * sub-business info is cached for later filter building.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
	public partial class PlanOrderEdit : AbstractMFGBillPlugIn
	{
		/// <summary>
		/// Picks the head BOM for the supply material. Release types JI, ZI and CI map to BOM use
		/// C, SubRequest maps to X, and every other type keeps Z. isMaterialChanged only matters
		/// for PurChase orders: when it is false, the BOM already on the form is kept instead of
		/// looking up a default.
		/// </summary>
		private void SetBomIdDefault(bool isMaterialChanged)
		{
			var dynamicObject = base.View.Model.DataObject;
			DynamicObject supplyMaterial = dynamicObject["SupplyMaterialId"] as DynamicObject;
			// With no supply material, the BOM is cleared before any other lookup runs.
			if (supplyMaterial == null || Convert.ToInt64(supplyMaterial["Id"]) == 0L)
			{
				base.View.Model.SetValue("FBomId", 0);
				return;
			}
			long mtrlId = Convert.ToInt64(dynamicObject["SupplyMaterialId_Id"]);
			string text = dynamicObject["ReleaseType"].ToString();
			Enu_BOMUse bizType = Enu_BOMUse.Z;
			Enu_ReleaseType enu_ReleaseType;
			// If the stored release type text is not a member of Enu_ReleaseType, FBomId is left
			// unchanged.
			if (!Enum.TryParse<Enu_ReleaseType>(text, out enu_ReleaseType))
			{
				return;
			}
			switch (enu_ReleaseType)
			{
			case Enu_ReleaseType.JI:
			case Enu_ReleaseType.ZI:
			case Enu_ReleaseType.CI:
				bizType = Enu_BOMUse.C;
				break;
			case Enu_ReleaseType.SubRequest:
				bizType = Enu_BOMUse.X;
				break;
			}
			if (mtrlId != 0L)
			{
				long value = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", 0, 0L, null);
				DynamicObject formBom = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FBomId", -1, null, null);
				// When the supply org is zero or missing, nothing is written and the BOM keeps its
				// current value.
				if (value > 0L)
				{
					// supplyOrgIsChanged is reset here whether or not a match is found, so this
					// remapping runs at most once per org change. It looks for a BOM with the same
					// master id in the new supply org. For example, supply org 100 and master id
					// 55 give "FUSEORGID=100 and FMasterId=55", and the first match's Id becomes
					// FBomId.
					if (this.supplyOrgIsChanged)
					{
						this.supplyOrgIsChanged = false;
						formBom = MFGBillUtil.GetValue<DynamicObject>(this.Model, "FBomId", -1, null, null);
						if (formBom != null)
						{
							long formBomMasterId = DataEntityExtend.GetDynamicObjectItemValue<long>(formBom, "msterID", 0L);
							if (formBomMasterId != 0L)
							{
								OQLFilterHeadEntityItem item = new OQLFilterHeadEntityItem
								{
									EntityKey = "FBillHead",
									FilterString = string.Format("FUSEORGID={0} and FMasterId={1}", value, formBomMasterId)
								};
								OQLFilter oqlFilter = new OQLFilter();
								oqlFilter.Add(item);
								List<SelectorItemInfo> selectFieldList = new List<SelectorItemInfo>
								{
									new SelectorItemInfo("FID")
								};
								List<DynamicObject> bom = BOGaldeRoHelper.GetBOM(base.View.Context, selectFieldList, oqlFilter);
								if (bom != null && bom.Count > 0)
								{
									base.View.Model.SetValue("FBomId", DataEntityExtend.GetDynamicObjectItemValue<long>(bom.First<DynamicObject>(), "Id", 0L));
									return;
								}
							}
						}
					}
					// The first element of the returned array is used as the material master id
					// for the default BOM lookup.
					long[] materialMasterAndUserOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, mtrlId);
					long auxPropId = MFGBillUtil.GetValue<long>(this.Model, "FAuxPropId_Id", -1, 0L, null);
					long num = 0L;
					// For PurChase orders with no material change, formBom read above is reused;
					// if it is null the id is 0 and FBomId is cleared below.
					if (!isMaterialChanged && enu_ReleaseType.Equals(Enu_ReleaseType.PurChase))
					{
						num = DataEntityExtend.GetDynamicValue<long>(formBom, "Id", 0L);
					}
					else
					{
						num = BOGaldeRoHelper.GetDefaultBomKey(base.View.Context, materialMasterAndUserOrgId[0], value, auxPropId, bizType);
					}
					if (num > 0L)
					{
						base.View.Model.SetValue("FBomId", num);
						return;
					}
					base.View.Model.SetValue("FBomId", 0);
				}
			}
		}

		/// <summary>
		/// Fills FBOMIDCopy on an entry row, but only when the row is backflushed and has no BOM
		/// yet. It uses the same release-type-to-BOM-use mapping as SetBomIdDefault. The material
		/// comes from the row and the supply org from the head, and the default lookup is called
		/// without an auxiliary property.
		/// </summary>
		private void SetBomCopyIdDefault(DynamicObject dynamicObject, object dynamic)
		{
			bool isBackflush = DataEntityExtend.GetDynamicValue<bool>(dynamicObject, "ISBACKFLUSH", false);
			if (!isBackflush)
			{
				return;
			}
			long currentBomId = DataEntityExtend.GetDynamicValue<long>(dynamicObject, "BOMID_Id", 0L);
			if (currentBomId > 0L)
			{
				return;
			}
			long num = Convert.ToInt64(dynamicObject["MaterialId_Id"]);
			long value = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", 0, 0L, null);
			string releaseTypeText = MFGBillUtil.GetValue<string>(this.Model, "FReleaseType", 0, null, null);
			Enu_BOMUse bizType = Enu_BOMUse.Z;
			Enu_ReleaseType enu_ReleaseType;
			if (!Enum.TryParse<Enu_ReleaseType>(releaseTypeText, out enu_ReleaseType))
			{
				return;
			}
			switch (enu_ReleaseType)
			{
			case Enu_ReleaseType.JI:
			case Enu_ReleaseType.ZI:
			case Enu_ReleaseType.CI:
				bizType = Enu_BOMUse.C;
				break;
			case Enu_ReleaseType.SubRequest:
				bizType = Enu_BOMUse.X;
				break;
			}
			// Both the row material and the supply org must be positive; otherwise the copy field
			// is left as it is.
			if (num > 0L && value > 0L)
			{
				long[] materialMasterAndUserOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, num);
				long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(base.View.Context, materialMasterAndUserOrgId[0], value, bizType);
				if (defaultBomKey > 0L)
				{
					// Setting through the Field object with the row writes into that entry row
					// rather than into a head field.
					Field field = base.View.BillBusinessInfo.GetField("FBOMIDCopy");
					base.View.Model.SetValue(field, dynamicObject, defaultBomKey);
				}
			}
		}

		/// <summary>
		/// If DefInStockOrg in the model's parameter data equals "B" (case-insensitive), the demand
		/// org becomes the in-stock org. Any other value, including null, uses the supply org. Both
		/// ids are read from the passed object and written to FInStockOrgId at index 0.
		/// </summary>
		private void SetInStockOrgIdDefault(DynamicObject dynamicObject, object dynamic)
		{
			long num = Convert.ToInt64(dynamicObject["DemandOrgId_Id"]);
			long rowSupplyOrgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
			string defInStockOrg = DataEntityExtend.GetDynamicValue<string>(this.Model.ParameterData, "DefInStockOrg", null);
			if (StringUtils.EqualsIgnoreCase("B", defInStockOrg))
			{
				this.Model.SetValue("FInStockOrgId", num, 0);
				return;
			}
			this.Model.SetValue("FInStockOrgId", rowSupplyOrgId, 0);
		}

		/// <summary>
		/// Enables FMtoNo only when the manufacturing policy of the material's first plan row has
		/// plan mode "1" or "2". In each disabled case the MTO number is cleared first, so a
		/// disabled field does not keep an old value.
		/// </summary>
		private void LockMtoNoHead(DynamicObject dynamicObject, object dynamic)
		{
			bool mtoNoEnabled = false;
			PlanOrderBillView planOrderBillView = (PlanOrderBillView)dynamicObject;
			if (planOrderBillView == null || planOrderBillView.MaterialId == null)
			{
				base.View.Model.SetValue("FMtoNo", string.Empty);
				base.View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", mtoNoEnabled);
				return;
			}
			long mfgPolicyId_Id = planOrderBillView.MaterialId.MaterialPlanList.FirstOrDefault<PlanOrderBillView.MaterialPlan>().MfgPolicyId_Id;
			if (mfgPolicyId_Id == 0L)
			{
				base.View.Model.SetValue("FMtoNo", string.Empty);
				base.View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", mtoNoEnabled);
				return;
			}
			// Only the FPlanMode part of the policy metadata is used to build the type, so the
			// cached load reads just what the plan-mode check needs.
			FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PLN_MANUFACTUREPOLICY", true);
			DynamicObjectType dynamicObjectType = formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>() {
				"FPlanMode"
			}).GetDynamicObjectType();
			DynamicObject policyData = BusinessDataServiceHelper.LoadFromCache(base.Context, new object[]
			{
				mfgPolicyId_Id
			}, dynamicObjectType).FirstOrDefault<DynamicObject>();
			MfgPolicyView mfgPolicyView = (MfgPolicyView)policyData;
			mtoNoEnabled = (mfgPolicyView.PlanMode.Equals("1") || mfgPolicyView.PlanMode.Equals("2"));
			if (!mtoNoEnabled)
			{
				base.View.Model.SetValue("FMtoNo", string.Empty);
			}
			base.View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", mtoNoEnabled);
		}

		/// <summary>
		/// Calculates FPlanFinishDate forward from FPlanStartDate on the demand org's work
		/// calendar, only when the demand and supply orgs differ. ResetPlanFinishDateSingleOrg
		/// handles the equal case, so for any order exactly one of the two changes the date.
		/// </summary>
		private void ResetPlanFinishDate(DynamicObject dynamicObject)
		{
			if (((PlanOrderBillView)dynamicObject).DemandOrgId_Id != ((PlanOrderBillView)dynamicObject).SupplyOrgId_Id)
			{
				// The service is built once and kept in the field, and later calls reuse it.
				if (this.planWorkCalendarCalcService == null)
				{
					this.planWorkCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(base.Context, new DateCalcByCalendarExpr
					{
						DstDateFieldKey = "FPlanFinishDate",
						SrcDateFieldKey = "FPlanStartDate",
						IsForwardCalc = true,
						CalRefIdFieldKey = "FDemandOrgId",
						CalRefIdFieldType = Enu_CalendarOwnerLayerType.MainOrgId1,
						MainOrgFieldKey = "FDemandOrgId",
						MaterialFieldKey = "FMaterialId",
						BaseQtyFieldKey = "FBaseSugQty",
						IgnoreQCLead = true
					});
				}
				FormBusinessServiceUtil.InvokeService(base.View, dynamicObject, this.planWorkCalendarCalcService, "FBillHead", dynamicObject, 0);
			}
		}

		/// <summary>
		/// Equal-org counterpart of ResetPlanFinishDate. Here the calendar comes from FPrdDeptId
		/// with owner type MainOrgId2 instead of the demand org. Its service is cached in a
		/// separate field, so the two configurations never replace each other.
		/// </summary>
		private void ResetPlanFinishDateSingleOrg(DynamicObject dynamicObject)
		{
			PlanOrderBillView planOrderBillView = (PlanOrderBillView)dynamicObject;
			if (planOrderBillView.DemandOrgId_Id != planOrderBillView.SupplyOrgId_Id)
			{
				return;
			}
			if (this.planWorkCalendarCalcServiceSingleOrg == null)
			{
				this.planWorkCalendarCalcServiceSingleOrg = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(base.Context, new DateCalcByCalendarExpr
				{
					DstDateFieldKey = "FPlanFinishDate",
					SrcDateFieldKey = "FPlanStartDate",
					IsForwardCalc = true,
					CalRefIdFieldKey = "FPrdDeptId",
					CalRefIdFieldType = Enu_CalendarOwnerLayerType.MainOrgId2,
					MainOrgFieldKey = "FDemandOrgId",
					MaterialFieldKey = "FMaterialId",
					BaseQtyFieldKey = "FBaseSugQty",
					IgnoreQCLead = true
				});
			}
			FormBusinessServiceUtil.InvokeService(base.View, dynamicObject, this.planWorkCalendarCalcServiceSingleOrg, "FBillHead", dynamicObject, 0);
		}

		/// <summary>
		/// Calculates FFirmFinishDate from FFirmStartDate with no org condition. It uses the supply
		/// org, supply material and base firm quantity, and takes the calendar from FPrdDeptId.
		/// </summary>
		private void ResetFirmFinishDate(DynamicObject dynamicObject)
		{
			if (this.firmWorkCalendarCalcService == null)
			{
				this.firmWorkCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(base.Context, new DateCalcByCalendarExpr
				{
					DstDateFieldKey = "FFirmFinishDate",
					SrcDateFieldKey = "FFirmStartDate",
					IsForwardCalc = true,
					CalRefIdFieldKey = "FPrdDeptId",
					CalRefIdFieldType = Enu_CalendarOwnerLayerType.MainOrgId2,
					MainOrgFieldKey = "FSupplyOrgId",
					MaterialFieldKey = "FSupplyMaterialId",
					BaseQtyFieldKey = "FBaseFirmQty",
					IgnoreQCLead = true
				});
			}
			FormBusinessServiceUtil.InvokeService(base.View, dynamicObject, this.firmWorkCalendarCalcService, "FBillHead", dynamicObject, 0);
		}

		/// <summary>
		/// Returns "1=0" unless the material can be resolved into the supply org. The material's
		/// master id is mapped to that material's record for supplyOrgId, and the filter keeps that
		/// record's id, for example " FMaterialId = 123 ".
		/// </summary>
		private string GetChildBomFilterSql(long mtrlId, long supplyOrgId)
		{
			string text = " 1=0 ";
			if (mtrlId == 0L || supplyOrgId == 0L)
			{
				return text;
			}
			MaterialView materialView = (MaterialView)BusinessDataServiceHelper.LoadFromCache(base.Context, new object[]
			{
				mtrlId
			}, this.MaterialSubBunsiness.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();
			object baseDataPkId = BaseDataServiceHelper.GetBaseDataPkId(base.Context, this.MaterialSubBunsiness, "BD_MATERIAL", materialView.MsterID, supplyOrgId);
			DynamicObject dynamicObject = baseDataPkId as DynamicObject;
			if (dynamicObject != null)
			{
				text = string.Format(" FMaterialId = {0} ", dynamicObject["Id"]);
			}
			return text;
		}

		/// <summary>
		/// Limits suppliers by FSUPPLYCLASSIFY: PurChase allows ZH and CG, SubRequest allows ZH and
		/// WW, and other release types match nothing. A non-blank system filter is kept in front
		/// and joined with AND.
		/// </summary>
		private string GetSupplierFilter(string sysFilter)
		{
			string text = "1=0";
			string value = MFGBillUtil.GetValue<string>(base.View.Model, "FReleaseType", -1, null, null);
			Enu_ReleaseType enu_ReleaseType;
			Enum.TryParse<Enu_ReleaseType>(value, out enu_ReleaseType);
			Enu_ReleaseType enu_ReleaseType2 = enu_ReleaseType;
			switch (enu_ReleaseType2)
			{
			case Enu_ReleaseType.PurChase:
				text = string.Format(" FSUPPLYCLASSIFY IN ('{0}','{1}') ", "ZH", "CG");
				break;
			case Enu_ReleaseType.SubRequest:
				text = string.Format(" FSUPPLYCLASSIFY IN ('{0}','{1}') ", "ZH", "WW");
				break;
			}
			if (!string.IsNullOrWhiteSpace(sysFilter))
			{
				return sysFilter + " AND " + text;
			}
			return text;
		}

		/// <summary>
		/// Restricts the demand org list to orgs returned for either function id, with duplicates
		/// removed. The ids go in as one integer-table parameter that is inner-joined on FORGID, so
		/// only listed orgs appear; with no ids the list filter becomes "1=0". The join and
		/// parameter lists are replaced, not appended to, and non-list show parameters are left
		/// untouched.
		/// </summary>
		private void GetDemandOrgIdSql4F7(BeforeF7SelectEventArgs e)
		{
			long[] orgIdsByFuncId = OrganizationServiceHelper.GetOrgIdsByFuncId(base.Context, 101.ToString());
			long[] orgIdsByFuncId2 = OrganizationServiceHelper.GetOrgIdsByFuncId(base.Context, 104.ToString());
			IEnumerable<long> source = orgIdsByFuncId.Union(orgIdsByFuncId2);
			if (e.DynamicFormShowParameter is ListShowParameter)
			{
				ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
				listShowParameter.ExtJoinTables = new List<ExtJoinTableDescription>();
				listShowParameter.SqlParams = new List<SqlParam>();
				if (source.Count<long>() > 0)
				{
					listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
					{
						FieldName = "FID",
						JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
						ScourceKey = "FORGID",
						TableName = "table(fn_StrSplit(@FID,',',1))",
						TableNameAs = "Tmp"
					});
					SqlParam item = new SqlParam("@FID", KDDbType.udt_inttable, source.Distinct<long>().ToArray<long>());
					listShowParameter.SqlParams.Add(item);
					return;
				}
				listShowParameter.ListFilterParameter.Filter = " 1=0 ";
			}
		}

		/// <summary>
		/// Applies the same org restriction as GetDemandOrgIdSql4F7 to values entered by number.
		/// Here the join and parameter are appended to the query's existing lists rather than
		/// replacing them.
		/// </summary>
		private void GetDemandOrgIdSql4SetItem(BeforeSetItemValueByNumberArgs e)
		{
			long[] orgIdsByFuncId = OrganizationServiceHelper.GetOrgIdsByFuncId(base.Context, 101.ToString());
			long[] orgIdsByFuncId2 = OrganizationServiceHelper.GetOrgIdsByFuncId(base.Context, 104.ToString());
			IEnumerable<long> source = orgIdsByFuncId.Union(orgIdsByFuncId2);
			if (source.Count<long>() > 0)
			{
				e.QueryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
				{
					FieldName = "FID",
					JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
					ScourceKey = "FORGID",
					TableName = "table(fn_StrSplit(@FID,',',1))",
					TableNameAs = "Tmp"
				});
				SqlParam item = new SqlParam("@FID", KDDbType.udt_inttable, source.Distinct<long>().ToArray<long>());
				e.QueryBuilderParemeter.SqlParams.Add(item);
				return;
			}
			e.Filter = " 1=0 ";
		}

		/// <summary>
		/// Filters materials by the PlanStrategy in the bill type's parameters. Single quotes are
		/// doubled so the value stays inside the SQL string literal.
		/// </summary>
		private string GetMaterialFilterSql(string sysFilter)
		{
			string text = "1=0";
			string value = MFGBillUtil.GetValue<string>(base.View.Model, "FBillTypeID", -1, null, null);
			DynamicObject dynamicObject = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "PLN_PlanOrderBillTypeParam", value, true);
			string planStrategy = dynamicObject["PlanStrategy"].ToString();
			text = string.Format("FPlanningStrategy = '{0}'", planStrategy.Replace("'", "''"));
			if (!string.IsNullOrWhiteSpace(sysFilter))
			{
				return sysFilter + " AND " + text;
			}
			return text;
		}

		/// <summary>
		/// Restricts BOMs to the given material id and adds the release-type condition from
		/// GetFilterByReleaseType through SqlConnect.
		/// </summary>
		private string GetBomFilterSql(long mtrlId)
		{
			string value = MFGBillUtil.GetValue<string>(base.View.Model, "FReleaseType", -1, null, null);
			string result = "1=0";
			string filterByReleaseType = this.GetFilterByReleaseType(value);
			result = this.SqlConnect(string.Format("FMATERIALID={0}", mtrlId), filterByReleaseType, "AND");
			return result;
		}

		/// <summary>
		/// Offers only in-stock orgs related by plan relation, in both directions, to both the
		/// demand org and the supply org; each side also includes the org itself. For example,
		/// demand side {1,2,3} and supply side {3,4} leave {3}.
		/// </summary>
		private void GetInStockOrgFilter(BeforeF7SelectEventArgs e, long demandOrgId, long supplyOrgId)
		{
			List<long> demandOrgSet = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, demandOrgId, true);
			List<long> orgByPlanRelation = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, demandOrgId, false);
			List<long> supplyOrgSet = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, supplyOrgId, true);
			List<long> orgByPlanRelation2 = PLNCommonServiceHelper.GetOrgByPlanRelation(base.Context, supplyOrgId, false);
			demandOrgSet.AddRange(orgByPlanRelation);
			demandOrgSet.Add(demandOrgId);
			supplyOrgSet.AddRange(orgByPlanRelation2);
			supplyOrgSet.Add(supplyOrgId);
			List<long> commonOrgIds = (from o in demandOrgSet
			where supplyOrgSet.Contains(o)
			select o).ToList<long>();
			if (e.DynamicFormShowParameter is ListShowParameter)
			{
				ListShowParameter listShowParameter = e.DynamicFormShowParameter as ListShowParameter;
				listShowParameter.ExtJoinTables = new List<ExtJoinTableDescription>();
				listShowParameter.SqlParams = new List<SqlParam>();
				if (commonOrgIds.Count<long>() > 0)
				{
					listShowParameter.ExtJoinTables.Add(new ExtJoinTableDescription
					{
						FieldName = "FID",
						JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
						ScourceKey = "FORGID",
						TableName = "table(fn_StrSplit(@FID,',',1))",
						TableNameAs = "Tmp"
					});
					SqlParam item = new SqlParam("@FID", KDDbType.udt_inttable, commonOrgIds.Distinct<long>().ToArray<long>());
					listShowParameter.SqlParams.Add(item);
					return;
				}
				// When the two sides share no org, the DefInStockOrg user parameter decides. "A"
				// or blank matches nothing, "B" allows only the demand org, and "C" allows only
				// the supply org. The result is ANDed onto an existing list filter or set on its
				// own.
				string text = string.Empty;
				string value = MFGBillUtil.GetUserParam<string>(base.View, "DefInStockOrg", null);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
				{
					switch (value)
					{
					case "A":
						text = " 1 = 0 ";
						break;
					case "B":
						text = string.Format(" FOrgId = {0} ", demandOrgId);
						break;
					case "C":
						text = string.Format(" FOrgId = {0} ", supplyOrgId);
						break;
					}
				}
				else
				{
					text = " 1 = 0 ";
				}
				if (!string.IsNullOrWhiteSpace(listShowParameter.ListFilterParameter.Filter))
				{
					listShowParameter.ListFilterParameter.Filter = listShowParameter.ListFilterParameter.Filter + " AND " + text;
					return;
				}
				listShowParameter.ListFilterParameter.Filter = text;
			}
		}

		/// <summary>
		/// Builds the material sub-business info with FMATERIALID and FUseOrgId on first use and
		/// caches it. GetChildBomFilterSql uses it both for the cached material load and for
		/// mapping the master id into an org.
		/// </summary>
		private BusinessInfo MaterialSubBunsiness
		{
			get
			{
				if (this._materialSubBusinessInfo != null)
				{
					return this._materialSubBusinessInfo;
				}
				List<string> item = new List<string>
				{
					"FMATERIALID"
				};
				item.Add("FUseOrgId");
				FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "BD_MATERIAL", true);
				this._materialSubBusinessInfo = formMetadata.BusinessInfo.GetSubBusinessInfo(item);
				return this._materialSubBusinessInfo;
			}
		}
	}
}
