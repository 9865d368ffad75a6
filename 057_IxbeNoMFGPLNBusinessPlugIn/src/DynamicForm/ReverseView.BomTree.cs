/*
 * Builds a BOM tree for the ReverseView form from demand rows. GetBomExpandSource makes
 * forward-expansion source rows from OPerationData through CreateBomForwardSourceRow, in the same
 * row type that FillTreeByBom takes. FillTreeByBom sends such rows to the BOM expansion service
 * and stores the expanded rows and derived material and organisation lists in shared fields. It
 * then rebuilds the tree entity through CreateBomTreeRow and fills display text, supply-manager
 * numbers and substitute quantities. GetPPBomData reads PRD_PPBOM or SUB_PPBOM rows for given
 * parent entries into billDataCache, and MoBillVerification filters demand rows by status and
 * requirement type.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
	public partial class ReverseView : IxbeNo.MFG.BusinessCommon.BillPlugIn.AbstractMFGDynamicFormPlugIn
	{

	/// <summary>
	/// Rebuilds the tree entity from a forward BOM expansion of the given source rows, then
	/// refreshes the shared fields lstMaterial, lstDemandOrg, demandSupplyMapDic and
	/// BomExpandResult. An empty source list or a null expansion result returns before the tree is
	/// cleared, so the rows already shown stay as they were.
	/// </summary>
	private void FillTreeByBom(IxbeNo.Core.MFG.ENG.ParamOption.MemBomExpandOption bomQueryOption, System.Collections.Generic.List<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow> bomExpandSource)
		{
			if ((Kingdee.BOS.Util.ListUtils.IsEmpty(bomExpandSource) != false))
			{
				return;
			}
			if ((bomQueryOption == null))
			{
				bomQueryOption = this.GetBomQueryOption();
			}
			System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject> list = new System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();
			// Splits the sources by whether they carry a BOM id (above zero) or not.
			System.Collections.Generic.List<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow> noBomSources = System.Linq.Enumerable.ToList<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow>(System.Linq.Enumerable.Where<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow>(bomExpandSource, (IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow p) => (p.BomId_Id <= 0L)));
			System.Collections.Generic.List<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow> bomSources = System.Linq.Enumerable.ToList<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow>(System.Linq.Enumerable.Where<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow>(bomExpandSource, (IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow p) => (p.BomId_Id > 0L)));
			// Rows with a BOM go into the expansion list before rows without one. For example,
			// sources [A with BOM 0, B with BOM 7] are passed as [B, A].
			if (!Kingdee.BOS.Util.ListUtils.IsEmpty(bomSources))
			{
				list.AddRange(System.Linq.Enumerable.Select<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow, Kingdee.BOS.Orm.DataEntity.DynamicObject>(bomSources, (IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow p) => p.DataEntity));
			}
			if (!Kingdee.BOS.Util.ListUtils.IsEmpty(noBomSources))
			{
				list.AddRange(System.Linq.Enumerable.Select<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow, Kingdee.BOS.Orm.DataEntity.DynamicObject>(noBomSources, (IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow p) => p.DataEntity));
			}
			Kingdee.BOS.Orm.DataEntity.DynamicObject dynamicObject = IxbeNo.MFG.ServiceHelper.ENG.BomExpandServiceHelper.ExpandBomForwardMen(this.View.Context, list, this.GetBomQueryOption());
			if ((dynamicObject == null))
			{
				return;
			}
			// Each (demand org, material) pair comes from one expanded row, with 0 standing for a
			// missing id.
			Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection expandResultRows = (dynamicObject["BomExpandResult"] as Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection);
			System.Collections.Generic.List<System.Tuple<long, long>> orgMaterialPairs = System.Linq.Enumerable.ToList<System.Tuple<long, long>>(System.Linq.Enumerable.Select<Kingdee.BOS.Orm.DataEntity.DynamicObject, System.Tuple<long, long>>(expandResultRows, (Kingdee.BOS.Orm.DataEntity.DynamicObject p) => new System.Tuple<long, long>(p.GetDynamicObjectItemValue("DemandOrgId_Id", 0L), p.GetDynamicObjectItemValue("MaterialId_Id", 0L))));
			// Ids of 0 or below are dropped and duplicates removed, so a material used by several
			// rows appears once.
			lstMaterial = System.Linq.Enumerable.ToList<long>(System.Linq.Enumerable.Distinct<long>(System.Linq.Enumerable.Select<System.Tuple<long, long>, long>(System.Linq.Enumerable.Where<System.Tuple<long, long>>(orgMaterialPairs, (System.Tuple<long, long> p) => p.Item2 > 0L), (System.Tuple<long, long> c) => c.Item2)));
			lstDemandOrg = System.Linq.Enumerable.ToList<long>(System.Linq.Enumerable.Distinct<long>(System.Linq.Enumerable.Select<System.Tuple<long, long>, long>(System.Linq.Enumerable.Where<System.Tuple<long, long>>(orgMaterialPairs, (System.Tuple<long, long> p) => p.Item1 > 0L), (System.Tuple<long, long> c) => c.Item1)));
			// The supply-organisation map is looked up only for the distinct demand organisations
			// found in this expansion.
			demandSupplyMapDic = IxbeNo.MFG.ServiceHelper.PLN.ReserveViewServiceHelper.GetSupplyOrgByBizRelation(this.Context, lstDemandOrg);
			BomExpandResult = System.Linq.Enumerable.ToList<Kingdee.BOS.Orm.DataEntity.DynamicObject>(expandResultRows);
			Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection bomTreeRows = this.Model.GetEntityDataObject(GetBomTreeEntity);
			// Old tree rows are removed here, after the expansion has succeeded, so the tree is
			// refilled rather than appended to.
			bomTreeRows.Clear();
			// CreateBomCache receives the expanded rows before any tree row is built from them.
			CreateBomCache(expandResultRows);
			// One tree row per expanded row, in the order the service returned them.
			foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject row in expandResultRows)
			{
				bomTreeRows.Add(this.CreateBomTreeRow(row));
			}
			// Loads the referenced objects behind the _Id values set by CreateBomTreeRow. The loop
			// below reads TreeBomId and BMaterialId as objects, so this call has to come first.
			Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.View.Context, System.Linq.Enumerable.ToArray<Kingdee.BOS.Orm.DataEntity.DynamicObject>(bomTreeRows), GetBomTreeEntity.DynamicObjectType, false);
			this.SetReplaceField(bomTreeRows);
			// Counter for rows that have no BOM and no supply manager id. Three such rows receive
			// SMId 1, 2 and 3. Rows with a BOM keep their SMId even when it is 0.
			int num = 1;
			foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject current in bomTreeRows)
			{
				Kingdee.BOS.Orm.DataEntity.DynamicObject treeBom = current.GetDynamicObjectItemValue<Kingdee.BOS.Orm.DataEntity.DynamicObject>("TreeBomId", null);
				Kingdee.BOS.Orm.DataEntity.DynamicObject treeMaterial = current.GetDynamicObjectItemValue<Kingdee.BOS.Orm.DataEntity.DynamicObject>("BMaterialId", null);
				string treeRowId = current.GetDynamicObjectItemValue("BRowId", "");
				// Demand data and note data are built for every row, whether it has a BOM or not.
				Kingdee.BOS.Orm.DataEntity.DynamicObject treeDemandData = CreateDemandData(current);
				BuildNoteData(treeRowId, treeDemandData);
				if ((treeBom != null))
				{
					// A row with a BOM shows the material name followed by the BOM number in
					// brackets, e.g. name "Gear" and BOM number "B01" give "Gear(B01)".
					current["BShowText"] = treeMaterial["Name"] + string.Format("({0})", treeBom["Number"]);
				}
				else
				{
					if ((treeMaterial != null))
					{
						current["BShowText"] = treeMaterial["Name"].ToString();
					}
					if ((current.GetDynamicObjectItemValue("SMId", 0L) == 0L))
					{
						current["SMId"] = num;
						num = (num + 1);
					}
				}
			}
			// Runs as a second pass, after every row has its text and SMId. CreateBomTreeRow sets
			// SubRowId equal to BRowId, so a row reaches CascadeUpdateSubQty only when a step
			// after row creation has given it a different SubRowId. The comparison ignores case.
			foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject expandedRow in bomTreeRows)
			{
				IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView.BomEntity bomEntity = new IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView.BomEntity(expandedRow);
				if ((StringUtils.EqualsIgnoreCase(bomEntity.BRowId, bomEntity.SubRowId) == false))
				{
					CascadeUpdateSubQty(bomEntity.BRowId);
				}
			}
		}

		/// <summary>
		/// Maps one expanded row onto a new tree-entity row. Missing values fall back to defaults:
		/// BRowId "-1", MaterialType "1", ReplacePolicy "1", and 0 or empty for ids. The BOM org is
		/// taken from the row's supply organisation, and SMId from its supply manager.
		/// </summary>
		private Kingdee.BOS.Orm.DataEntity.DynamicObject CreateBomTreeRow(Kingdee.BOS.Orm.DataEntity.DynamicObject bomChildRow)
		{
			Kingdee.BOS.Orm.DataEntity.DynamicObject dynamicObject = new Kingdee.BOS.Orm.DataEntity.DynamicObject(GetBomTreeEntity.DynamicObjectType);
			dynamicObject["BParentRowId"] = bomChildRow.GetDynamicObjectItemValue("ParentEntryId", "");
			dynamicObject["BRowId"] = bomChildRow.GetDynamicObjectItemValue("RowId", "-1");
			dynamicObject["TreeBomId_Id"] = bomChildRow.GetDynamicObjectItemValue("BomId_Id", 0L);
			dynamicObject["BMaterialId_Id"] = bomChildRow.GetDynamicObjectItemValue("MaterialId_Id", 0L);
			dynamicObject["BBomLevel"] = bomChildRow.GetDynamicObjectItemValue("BomLevel", 0L);
			dynamicObject["SrcFormId_Id"] = bomChildRow.GetDynamicObjectItemValue("SrcFormId_Id", "");
			dynamicObject["SrcInterId"] = bomChildRow.GetDynamicObjectItemValue("SrcInterId", "");
			dynamicObject["SrcEntryId"] = bomChildRow.GetDynamicObjectItemValue("SrcEntryId", "");
			// An entry id of "0" is stored as empty, so no source entry and entry 0 look the same
			// in the tree.
			if (dynamicObject["SrcEntryId"].ToString() == "0")
			{
				dynamicObject["SrcEntryId"] = "";
			}
			dynamicObject["MaterialType"] = bomChildRow.GetDynamicObjectItemValue("MaterialType", "1");
			dynamicObject["ReplaceGroup"] = bomChildRow.GetDynamicObjectItemValue("ReplaceGroup", 0L);
			dynamicObject["ReplacePriority"] = bomChildRow.GetDynamicObjectItemValue("ReplacePriority", 0L);
			dynamicObject["MulReplace"] = false;
			// Each new row starts as its own substitute row. The second pass in FillTreeByBom
			// relies on this equality.
			dynamicObject["SubRowId"] = dynamicObject["BRowId"];
			dynamicObject["BOrgId_Id"] = bomChildRow.GetDynamicObjectItemValue("SupplyOrgId_Id", 0L);
			dynamicObject["SMId"] = bomChildRow.GetDynamicObjectItemValue("SupplyManagerId_Id", 0L);
			dynamicObject["ReplacePolicy"] = bomChildRow.GetDynamicObjectItemValue("ReplacePolicy", "1");
			dynamicObject["BSupplyRate"] = bomChildRow.GetDynamicObjectItemValue("SupRate", 0m);
			return dynamicObject;
		}

		/// <summary>
		/// Returns a new option object on each call. It expands up to 100 levels, keeps and expands
		/// virtual materials and skip rows, and turns on substitution, supply-manager expansion and
		/// parent and child yield rates.
		/// </summary>
		private IxbeNo.Core.MFG.ENG.ParamOption.MemBomExpandOption GetBomQueryOption()
		{
			return new IxbeNo.Core.MFG.ENG.ParamOption.MemBomExpandOption
			{
				ExpandLevelTo = 100,
				DeleteVirtualMaterial = false,
				ExpandVirtualMaterial = true,
				DeleteSkipRow = false,
				ExpandSkipRow = true,
				CsdSubstitution = true,
				IsExpandSupplyManager = true,
				ParentCsdYieldRate = true,
				ChildCsdYieldRate = true
			};
		}

		/// <summary>
		/// Produces the expansion sources for every demand row in OPerationData that has a material
		/// id above zero. A demand yields one source row per BOM returned for its material and
		/// organisation, or a single unchanged source row when none is returned.
		/// </summary>
		private System.Collections.Generic.List<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow> GetBomExpandSource()
		{
			System.Collections.Generic.List<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow> bomExpandSource = new System.Collections.Generic.List<IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow>();
			// The work-calendar tree is loaded once and kept in the field for later calls.
			if ((workCalTreeData == null))
			{
				workCalTreeData = IxbeNo.MFG.ServiceHelper.ENG.CalendarServiceHelper.GetWorkCalendarSetupTreeData(this.View.Context, false);
			}
			foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject current in OPerationData)
			{
				// The supply organisation falls back to the demand organisation when it is 0. For
				// example, supply org 0 and demand org 100 give 100.
				long num = current.GetDynamicObjectItemValue("SupplyOrgId_Id", 0L);
				if ((num == 0L))
				{
					num = current.GetDynamicObjectItemValue("DemandOrgId_Id", 0L);
				}
				long rowMaterialId = current.GetDynamicObjectItemValue("MaterialId_Id", 0L);
				long rowBomId = current.GetDynamicObjectItemValue("BomId_Id", 0L);
				if ((rowMaterialId > 0L))
				{
					System.Collections.Generic.IEnumerable<Kingdee.BOS.Orm.DataEntity.DynamicObject> supplyOrgBomId = IxbeNo.MFG.ServiceHelper.PLN.PlanWorkBenchServiceHelper.GetSupplyOrgBomId(this.Context, rowMaterialId, num, rowBomId);
					if (((supplyOrgBomId == null) || (Kingdee.BOS.Util.ListUtils.IsEmpty(supplyOrgBomId) != false)))
					{
						// In this branch the row keeps the demand's own SupplyOrgId_Id, so the
						// fallback organisation above is not applied.
						IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow item = this.CreateBomForwardSourceRow(current, workCalTreeData);
						bomExpandSource.Add(item);
					}
					else
					{
						foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject supplyOrgBom in supplyOrgBomId)
						{
							IxbeNo.MFG.Common.BusinessEntity.ENG.BomView bomView = (IxbeNo.MFG.Common.BusinessEntity.ENG.BomView)supplyOrgBom;
							long mATERIALID_Id = bomView.MATERIALID_Id;
							long id = bomView.Id;
							// Each BOM found gets its own copy of the demand. Material, BOM id and
							// the resolved supply org are overwritten, so a demand with two BOMs
							// becomes two source rows with the same quantity and date.
							IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow bomForwardSourceDynamicRow = this.CreateBomForwardSourceRow(current, workCalTreeData);
							bomForwardSourceDynamicRow.MaterialId_Id = mATERIALID_Id;
							bomForwardSourceDynamicRow.BomId_Id = id;
							bomForwardSourceDynamicRow.SupplyOrgId_Id = num;
							bomExpandSource.Add(bomForwardSourceDynamicRow);
						}
					}
				}
			}
			return bomExpandSource;
		}

		/// <summary>
		/// Copies a demand row into a new expansion source row. The needed quantity is the base
		/// demand quantity minus what is already reserved for the related bill. For example, 50
		/// demanded and 20 reserved give NeedQty 30.
		/// </summary>
		private IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow CreateBomForwardSourceRow(Kingdee.BOS.Orm.DataEntity.DynamicObject demand, IxbeNo.Core.MFG.ENG.Calendar.WorkCalTreeData workCalTreeData)
		{
			// A missing demand date becomes default(DateTime), and that value is passed on as
			// NeedDate.
			System.DateTime dynamicObjectItemValue = demand.GetDynamicObjectItemValue("DemandDate", new System.DateTime());
			IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow bomForwardSourceDynamicRow = (IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow)IxbeNo.Core.MFG.ENG.BomExpand.BomForwardSourceDynamicRow.CreateInstance();
			bomForwardSourceDynamicRow.MaterialId_Id = demand.GetDynamicObjectItemValue("MaterialId_Id", 0L);
			bomForwardSourceDynamicRow.BomId_Id = demand.GetDynamicObjectItemValue("BomId_Id", 0L);
			// The related bill's form, header id and entry id build the key that the
			// reserved-quantity lookup uses. The same object is passed as both of its arguments.
			Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo oriBillInfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo(demand.GetDynamicObjectItemValue("RelationFormId_Id", ""), demand.GetDynamicObjectItemValue("RelationInterId", ""), demand.GetDynamicObjectItemValue("RelationEntryId", ""));
			bomForwardSourceDynamicRow.NeedQty = (demand.GetDynamicObjectItemValue("BaseDemandQty", 0m) - this.GetDemandHasReserveQty(oriBillInfo, oriBillInfo));
			bomForwardSourceDynamicRow.NeedDate = new System.DateTime?(dynamicObjectItemValue);
			bomForwardSourceDynamicRow.DemandOrgId_Id = demand.GetDynamicObjectItemValue("DemandOrgId_Id", 0L);
			bomForwardSourceDynamicRow.BaseUnitId_Id = demand.GetDynamicObjectItemValue("BaseUnitID_Id", 0L);
			bomForwardSourceDynamicRow.SrcFormId_Id = demand.GetDynamicObjectItemValue("RelationFormId_Id", "");
			bomForwardSourceDynamicRow.SrcInterId = demand.GetDynamicObjectItemValue("RelationInterId", 0L);
			bomForwardSourceDynamicRow.SrcEntryId = demand.GetDynamicObjectItemValue("RelationEntryId", 0L);
			bomForwardSourceDynamicRow.SrcBillNo = demand.GetDynamicObjectItemValue("RelationBillNo", "");
			bomForwardSourceDynamicRow.SupplyOrgId_Id = demand.GetDynamicObjectItemValue("SupplyOrgId_Id", 0L);
			// The work calendar is found through the demand organisation. When none is found, the
			// calendar id is set to 0.
			IxbeNo.Core.MFG.ENG.Calendar.AbstractBaseDataView abstractBaseDataView = workCalTreeData.FindObjectItem(bomForwardSourceDynamicRow.DemandOrgId_Id, 1);
			bomForwardSourceDynamicRow.WorkCalId_Id = ((abstractBaseDataView == null) ? 0L : abstractBaseDataView.CalId);
			return bomForwardSourceDynamicRow;
		}

		/// <summary>
		/// Queries PRD_PPBOM rows when billFormId is PRD_MO, ignoring case, and SUB_PPBOM rows for
		/// any other form. The query is filtered on the parent entry ids in lstParentBillInfo. Each
		/// returned row is also stored in billDataCache under its relation key. The method returns
		/// null when the query gives no collection.
		/// </summary>
		private Kingdee.BOS.Orm.DataEntity.DynamicObject[] GetPPBomData(string billFormId, System.Collections.Generic.List<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo> lstParentBillInfo)
		{
			Kingdee.BOS.Orm.DataEntity.DynamicObject[] array = null;
			string filterClauseWihtKey = string.Empty;
			Kingdee.BOS.Core.Metadata.BusinessInfo businessInfo = null;
			System.Collections.Generic.List<string> list;
			string entityKey = string.Empty;
			string ppbomFormId = string.Empty;
			string materialTypeItem = string.Empty;
			string replacePriorityItem = string.Empty;
			Kingdee.BOS.SqlParam sqlParam;
			if ((StringUtils.EqualsIgnoreCase(billFormId, "PRD_MO") != false))
			{
				materialTypeItem = ("FMaterialType" + string.Format(" as {0}", "MaterialType"));
				replacePriorityItem = ("FReplacePriority" + string.Format(" as {0}", "ReplacePriority"));
				ppbomFormId = "PRD_PPBOM";
				businessInfo = ((Kingdee.BOS.Core.Metadata.FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "PRD_PPBOM", true)).BusinessInfo;
				entityKey = "FEntity";
				// The distinct entry ids go into the single @EntryID parameter, and the EXISTS
				// clause matches FMOEntryID against the values split out of it.
				filterClauseWihtKey = string.Format(" EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@EntryID,',',2)) Q WHERE Q.FID={0}) ", "FMOEntryID");
				sqlParam = new Kingdee.BOS.SqlParam("@EntryID", Kingdee.BOS.KDDbType.String, System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Distinct<string>(System.Linq.Enumerable.Select<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo, string>(lstParentBillInfo, (Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo p) => p.EntryID))));
			}
			else
			{
				materialTypeItem = ("FMaterialType" + string.Format(" as {0}", "MaterialType"));
				replacePriorityItem = ("FReplacePriority" + string.Format(" as {0}", "ReplacePriority"));
				ppbomFormId = "SUB_PPBOM";
				businessInfo = ((Kingdee.BOS.Core.Metadata.FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "SUB_PPBOM", true)).BusinessInfo;
				entityKey = "FEntity";
				// Same filter as the PRD_MO branch, but matched against FSubReqEntryId.
				filterClauseWihtKey = string.Format(" EXISTS (SELECT 1 FROM TABLE(fn_StrSplit(@EntryID,',',2)) Q WHERE Q.FID={0}) ", "FSubReqEntryId");
				sqlParam = new Kingdee.BOS.SqlParam("@EntryID", Kingdee.BOS.KDDbType.String, System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Distinct<string>(System.Linq.Enumerable.Select<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo, string>(lstParentBillInfo, (Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo p) => p.EntryID))));
			}
			// The mapped fields of the chosen form's FEntity entity form the select list. The
			// material type and replace priority columns are added under the aliases that
			// CreateBomTreeRow reads.
			list = System.Linq.Enumerable.ToList<string>(ReserveLinkServiceHelper.GetBillMapFieldByFormId(this.Context, ppbomFormId, true, entityKey));
			list.Add(materialTypeItem);
			list.Add(replacePriorityItem);
			Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter queryBuilderParemeter = new Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter
			{
				BusinessInfo = businessInfo,
				SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems(list.ToArray()),
				FilterClauseWihtKey = filterClauseWihtKey
			};
			queryBuilderParemeter.SqlParams.Add(sqlParam);
			Kingdee.BOS.Core.SqlBuilder.QueryObject queryObject = QueryServiceHelper.GetQueryObject(this.Context, queryBuilderParemeter);
			Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection dynamicObjectCollection = Kingdee.BOS.ServiceHelper.DBServiceHelper.ExecuteDynamicObject(this.View.Context, queryObject.ToSqlQueryString(), (Kingdee.BOS.Orm.Metadata.DataEntity.IDataEntityType)null, (System.Collections.Generic.IDictionary<string, System.Type>)null, System.Data.CommandType.Text, queryBuilderParemeter.SqlParams.ToArray());
			if ((dynamicObjectCollection != null))
			{
				array = System.Linq.Enumerable.ToArray<Kingdee.BOS.Orm.DataEntity.DynamicObject>(dynamicObjectCollection);
				foreach (Kingdee.BOS.Orm.DataEntity.DynamicObject row in array)
				{
					// The cache key comes from the row's relation form, header id and entry id.
					// When two rows share a key, the later row replaces the earlier one.
					Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo oriBillInfo = new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo(row.GetDynamicObjectItemValue("RelationFormId_Id", ""), row.GetDynamicObjectItemValue("RelationInterId", ""), row.GetDynamicObjectItemValue("RelationEntryId", ""));
					string pkKey = oriBillInfo.GetPkKey();
					this.billDataCache[pkKey] = row;
				}
			}
			return array;
		}

		/// <summary>
		/// Keeps the demand rows whose DocumentStatus is C (ignoring case), whose Status is not "6"
		/// and whose ReqType is "2". A missing DocumentStatus counts as C, while a missing Status
		/// or ReqType excludes the row. Always returns a new list, which is empty when nothing
		/// matches.
		/// </summary>
		private System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject> MoBillVerification(System.Collections.Generic.IEnumerable<Kingdee.BOS.Orm.DataEntity.DynamicObject> lstDemand)
		{
			System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject> result = new System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject>();
			System.Collections.Generic.List<Kingdee.BOS.Orm.DataEntity.DynamicObject> list = System.Linq.Enumerable.ToList<Kingdee.BOS.Orm.DataEntity.DynamicObject>(System.Linq.Enumerable.Where<Kingdee.BOS.Orm.DataEntity.DynamicObject>(lstDemand, (Kingdee.BOS.Orm.DataEntity.DynamicObject p) => (StringUtils.EqualsIgnoreCase(p.GetDynamicObjectItemValue("DocumentStatus", BOSEnums.Enu_BillStatus.C.ToString()), BOSEnums.Enu_BillStatus.C.ToString()) != false) && (p.GetDynamicObjectItemValue("Status", 6.ToString()) != 6.ToString()) && (p.GetDynamicObjectItemValue("ReqType", 1.ToString()) == 2.ToString())));
			if (!Kingdee.BOS.Util.ListUtils.IsEmpty(list))
			{
				result.AddRange(list);
			}
			return result;
		}
	}
}
