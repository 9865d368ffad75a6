/*
 * Restricts and checks the lookup (F7) lists and by-number entry for the production order's header
 * and product-row fields, spreads multi-row material picks over product rows, and pushes changed
 * priorities after save. BeforeF7Select and BeforeSetItemValueByNumber both call
 * GetF7AndSetNumberEvent first. That call returns a cancel flag, with a message when a
 * prerequisite field is empty, and a SQL condition. The F7 path then adds per-field conditions of
 * its own, and both paths add a BOM condition from GetBomFilterSql. Conditions are added onto the
 * platform's existing filter through SqlAppendAnd rather than replacing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.Const;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.BusinessCommon;
namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// 任务单编辑插件维护
	/// </summary>
	public partial class MOBillEdit : BaseControlEdit
	{
		/// <summary>
		/// 优化设置F7过滤条件的代码，单行子事件中改为先拿数据，再一次性设置过滤条件
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
            //增加任务单单据头验证 begin
            string sFilter = e.ListFilterParameter.Filter;
            // The value read into sFilter above is discarded because the out parameter overwrites
            // it. sFilter therefore starts as the helper's condition, which is null when the field
            // has no rule, and the cases below extend or replace it.
            bool bi = GetF7AndSetNumberEvent(e.FieldKey, e.Row, out sFilter);
            //增加任务单单据头验证 end
			switch (e.FieldKey.ToUpperInvariant())
			{
				case "FREMWORKSHOPID":
					e.CustomParams.Add("WorkCenterType", "D");
					break;
				case "FROUTINGID":
					// 取工艺路线F7可控制工艺路线类型
					string billTypeId =
						MFGBillUtil.GetValue<string>(View.Model, "FBillType");
					// Flexible production in the bill type's "MoBillTypeParaSetting" parameters
					// selects routings of type 'F'. A missing parameter object or a false flag
					// selects 'C'. The same letter is also passed to the lookup form as
					// ProduceType.
					var MoBillTypePara = BusinessDataServiceHelper
						.LoadBillTypePara(Context, "MoBillTypeParaSetting", billTypeId, true);
					// Either branch completes this condition, e.g. " FPRODUCETYPE =  'C' " when
					// the bill type is not flexible.
					string strFilter = " FPRODUCETYPE = ";
					if (MoBillTypePara != null && MoBillTypePara.GetDynamicValue("FlexibleProduce", false))
					{
						e.CustomParams.Add("ProduceType", "F");
						strFilter += " 'F' ";
					}
					else if (MoBillTypePara == null || !MoBillTypePara.GetDynamicValue<bool>("FlexibleProduce", false))
					{
						e.CustomParams.Add("ProduceType", "C");
						strFilter += " 'C' ";
					}
					sFilter = string.IsNullOrWhiteSpace(sFilter) ? strFilter : sFilter + " AND " + strFilter;
					break;
				case "FWORKGROUPID":
					#region 修改班组过滤条件
					
					// With no planner chosen the case leaves sFilter as the helper produced it, so
					// work groups are not narrowed.
					DynamicObject dyPlanner = MFGBillUtil.GetValue<DynamicObject>(Model, "FPlannerID");
					if (ObjectUtils.IsNullOrEmpty(dyPlanner))
					{
						break;
					}
					DynamicObjectCollection entryRows = dyPlanner.GetDynamicValue<DynamicObjectCollection>("BD_PLANNERENTRY");
					if (!ListUtils.IsEmpty(entryRows))
					{
						// Only the groups listed in the planner's entry rows, without repeats, are
						// offered. For example, entries with groups 7, 9 and 7 give " FISUSE='1'
						// AND FENTRYID IN (7,9)". This replaces, rather than extends, any earlier
						// sFilter.
						long[] groupIds = entryRows.Select(s => s.GetDynamicValue<long>("OperatorGroupId_Id", 0)).Distinct().ToArray();
						string sGroupIds = String.Join(",", groupIds);
						sFilter = string.Format(" FISUSE='1' AND FENTRYID IN ({0})", sGroupIds);
					}
					else
					{
						// A planner with no entry rows gets a condition on entry id 0, which
						// leaves the list empty.
						sFilter = " FENTRYID = 0 ";
					}
					#endregion
					break;
				case "FPLANNERID":
					sFilter = "FISUSE='1'";
					
					// 工作组字段有值，工作组F7带出的计划员也要按工作组过滤
					long workGroupId = MFGBillUtil.GetValue<long>(Model, "FWorkGroupId", -1, 0);
					if (workGroupId > 0)
					{
						sFilter = string.Format("{1} AND FOPERATORGROUPID={0} ",
							workGroupId, sFilter);
					}
					break;
				default:
					break;
			}
            //增加任务单单据头验证 begin
			if (bi)
			{
				// A cancel from the helper stops the lookup from opening and skips the filter; the
				// helper has already shown any message.
				e.Cancel = true;
			}
			else if (!string.IsNullOrWhiteSpace(sFilter))
			{
				e.ListFilterParameter.Filter = SqlAppendAnd(e.ListFilterParameter.Filter, sFilter);
			}

            //增加任务单单据头验证 end
			if (e.FieldKey == "FBomId")
			{
				// This overload also joins the list to the set of approved BOM ids. Multi-select
				// is then turned off, so one BOM is picked per row.
				GetBomFilterSql(e.Row, e, out sFilter);
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sFilter))
				{
					e.ListFilterParameter.Filter = SqlAppendAnd(e.ListFilterParameter.Filter, sFilter);
				}
				e.DynamicFormShowParameter.MultiSelect = false;
			}
		}
		/// <summary>
		///     设置基础数据的过滤条件
		///     <param name="e"></param>
		/// </summary>
		public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
		{
			base.BeforeSetItemValueByNumber(e);

			string filterSql = e.Filter;
            //增加任务单单据头验证 begin
			GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row,out filterSql);
			if (!string.IsNullOrWhiteSpace(filterSql))
			{
				e.Filter = SqlAppendAnd(e.Filter, filterSql);
			}
			//按照编码录入物料，如果BOM录入过滤条件为空，按过滤条件查询会查询不到数据，返回空值
			if (e.BaseDataFieldKey == "FBomId")
			{
				string bomFilterSql = string.Empty;
				// Unlike the F7 path, this overload adds no approved-BOM join. Typed BOM numbers
				// are narrowed by material only, or to nothing when no approved BOM exists.
				GetBomFilterSql(e.Row, out bomFilterSql);
				if (!string.IsNullOrWhiteSpace(filterSql))
				{
					e.Filter = SqlAppendAnd(e.Filter, filterSql);
				}
				e.Filter = SqlAppendAnd(e.Filter, bomFilterSql);
			}

            //增加任务单单据头验证 end
		}

		#region 任务单头字段过滤条件
		/// <summary>
		/// 增加任务单F7过滤条件
		/// </summary>
		/// <param name="fieldKey"></param>
		/// <param name="eRow"></param>
		/// <param name="filter"></param>
		private bool GetF7AndSetNumberEvent(string fieldKey, int eRow,out string filter)
		{            
			// Returns true when the lookup must be cancelled. The filter is null when the field
			// has no rule, otherwise a condition for the caller to AND in.
			bool bCancel = false;
			filter = null;
			switch (fieldKey)
			{
				case "FStockId":
				case "FProxyStockId":
					// Warehouse fields on a row need the row's stock-in organization first;
					// without it the lookup is refused with a message.
					if (View.Model.GetValue("FStockInOrgId", eRow) == null)
					{
						bCancel = true;
						View.ShowMessage(ResManager.LoadKDString("请先录入入库组织信息！", "015078000002359", SubSystemType.MFG));
					}
					break;
				case "FProxyStockLocId":
				case "FStockLocId":
					// Location fields depend on the row's warehouse in the same way.
					if (View.Model.GetValue("FStockId", eRow) == null)
					{
						bCancel = true;
						View.ShowMessage(ResManager.LoadKDString("请先录入仓库信息！", "015078000002360", SubSystemType.MFG));
					}
					break;
				case "FProxyMaterialId":
				case "FProxyMaterialId1":
				case "FProxyMaterialId2":
				case "FMaterialId":
					bCancel = GetMaterialFilterSql(eRow, out filter);
					break;
				case "FOwnerId":
					// Both owner fields use business relation type 109 against the production
					// organization. The in-stock owner also reads its owner type from row eRow.
					bCancel = GetOwnerFilterStr("FOwnerTypeId", "FPrdOrgId", 109L, out filter, false);
					break;
				case "FInStockOwnerId":
					bCancel = GetOwnerFilterStr("FInStockOwnerTypeId", "FPrdOrgId", 109L, out filter, false, eRow);
					break;
				case "FEnTrustOrgId":
					// When IsEnTrust is false, the entrusting organization lookup is cancelled
					// without a message.
					if (IsEnTrust())
					{
						var prdOrgId = Model.DataObject["PrdOrgId_Id"].ConvertTo(0L);
											 
						// Only organizations with a type-109 relation entry pointing to the
						// production organization are listed, and the production organization
						// itself is excluded. For example, production org 100 gives "...
						// tobe.frelationorgid = 100) AND t0.FOrgId<>100".
						string eftsqlandwhere =
							string.Format(@"EXISTS
(select *
  from t_org_bizrelation tob
 inner join t_org_bizrelationentry tobe
    on tob.fbizrelationid = tobe.fbizrelationid
 where fbrtypeid = 109 and tobe.forgid =t0.FOrgId and tobe.frelationorgid = {0}) AND t0.FOrgId<>{0}", prdOrgId);
						filter = filter + (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter) ? " And " + eftsqlandwhere : eftsqlandwhere);
					}
					else
					{
						bCancel = true;
					}
					break;
				case "FRoutingId":
					//工艺路线根据参数以及添加筛选条件
					string strRouteScope = Model.ParameterData.GetDynamicObjectItemValue("RouteScope", "C");

					// 物料Id
					DynamicObject oMaterial = Model.GetValue("FMaterialId", eRow) as DynamicObject;

					switch (strRouteScope.ToUpperInvariant())
					{
						case "A":
							if (ObjectUtils.IsNullOrEmpty(oMaterial))
							{
								// Scopes A and B need a material on the row; without one, " 1=0"
								// hides every routing.
								filter = base.SqlAppendAnd(filter, " 1=0");
							}
							else
							{

								long materialId = oMaterial["Id"].ConvertTo(0L);

								//只查此物料的工艺路线
								string sqlandwhere = string.Format("FMATERIALID={0}", materialId);
								filter = base.SqlAppendAnd(filter, sqlandwhere);
							}
							break;
						case "B":

							if (ObjectUtils.IsNullOrEmpty(oMaterial))
							{
								filter = base.SqlAppendAnd(filter, " 1=0");
							}
							else
							{
								long materialId = oMaterial["Id"].ConvertTo(0L);

								var materialGroupHierarchySql = string.Format("FMATERIALID={0}", materialId);
								//查本物料及所属的所有父物料组的工艺路线
								DynamicObject materialGroup = oMaterial["MaterialGroup"] as DynamicObject;
								if (materialGroup != null)
								{
									long groupId = materialGroup["Id"].ConvertTo(0L);
									List<long> groupIdList = new List<long>();
									groupIdList.Add(groupId);
									// Walks up the group tree with one query per level until a
									// parent id of 0 comes back. For example, group 12 with parent
									// 5, whose own parent is 0, gives [12, 5]. For material 100
									// the condition becomes "( FMATERIALID = 100 OR
									// FMATERIALGROUPID in(12,5))".
									while (groupId > 0)
									{

										var sqlWhere = "SELECT FPARENTID FROM T_BD_MATERIALGROUP WHERE FID = @Id ";
										// 设置查询参数的值ID值
										SqlParam[] sqlparamJH = new SqlParam[]{
										new SqlParam("@Id",KDDbType.Int64,groupId)
									};
										groupId = DBServiceHelper.ExecuteScalar<long>(Context, sqlWhere, 0, sqlparamJH);
										if (groupId > 0)
										{
											groupIdList.Add(groupId);
										}
									}
									// The starting group is added before the loop, so this holds
									// whenever the material has a group object.
									if (groupIdList.Count > 0)
									{
										materialGroupHierarchySql = string
											.Format("( FMATERIALID = {0} OR FMATERIALGROUPID in({1}))", materialId,
												string.Join(",", groupIdList));
									}
								}
								filter = base.SqlAppendAnd(filter, materialGroupHierarchySql);

							}

							break;
						case "C":
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
			if (bCancel)
			{
				// Any cancel replaces the condition built so far with one that matches nothing.
				// This matters for the by-number path, where the flag itself is not used.
				filter = " 1 = 0 ";
			}
			return bCancel;
		}

		/// <summary>
		/// Never cancels; only the row's product type decides the condition. Key parts may only use
		/// producible materials. Co- and by-products may only use co/by-product materials other
		/// than their group's main product. Other types get no condition, and so does a
		/// co/by-product row whose group has no main product.
		/// </summary>
		private bool GetMaterialFilterSql(int eRow, out string filter)
		{
			filter = null;

		Enu_ProductType ptype = (Enu_ProductType)MFGBillUtil.GetValue<int>(this.View.Model, "FProductType", eRow, 0, "FTreeEntity");
            if (ptype == Enu_ProductType.KeyPart)
            {
               filter="(FIsProduce='1')";
            }
            else if (ptype == Enu_ProductType.ByProduct || ptype == Enu_ProductType.CoProduct)
            {
                int groupCur = MFGBillUtil.GetValue<int>(this.View.Model, "FGroup", eRow, 0, "FTreeEntity");
                DynamicObjectCollection treeEntity = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity", null);
                // The main product is the row with the same positive group number and ProductType
                // "1". Rows with group 0 never match, so an ungrouped co/by-product row gets no
                // filter.
                DynamicObject mainProduct = treeEntity.Where(x => x.GetDynamicObjectItemValue<int>("Group", 0) > 0 && x.GetDynamicObjectItemValue<int>("Group", 0) == groupCur && x.GetDynamicObjectItemValue<string>("ProductType", null).Equals("1")).FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(mainProduct))
                {
                    long mainProductId = mainProduct.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                    filter= string.Format("(FIsCoby='1' AND FMATERIALID<>{0})", mainProductId);
                }
                
            }
                  return false;
		}

		/// <summary>
		/// 获取验证并返回BOM过滤条件
		/// </summary>
		/// <param name="eRow">执行行</param>
		/// <param name="e">执行事件数据包</param>
		/// <param name="filter">BOM过滤条件</param>
		/// <returns>过滤条件是否需要返回</returns>
		private bool GetBomFilterSql(int eRow, BeforeF7SelectEventArgs e, out string filter)
		{
			filter = null;
			// Product type defaults to 1 when unread. The BOM restriction applies only to type-1
			// rows or backflush rows; other rows return a null filter and see all BOMs.
			int productType = MFGBillUtil.GetValue<int>(View.Model, "FProductType", eRow, 1);
			bool isBackFlush = MFGBillUtil.GetValue<bool>(View.Model, "FISBACKFLUSH", eRow);
			if (!isBackFlush && productType != 1)
			{
				return false;
			}
			DynamicObjectCollection treeEntry = View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
			DynamicObject oMaterial = treeEntry[eRow]["MaterialId"] as DynamicObject;
			long masterId = 0;
			if (oMaterial == null)
			{
				// With no material on the row, the condition on material id 0 matches no BOM.
				filter = string.Format("FMATERIALID={0}", 0);
				return false;
			}

			masterId = oMaterial.GetDynamicValue<long>("msterID");
			long prdOrgId = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId", -1, 0, "FBillHead");

			List<long> listBomId = new List<long>();
			DynamicObject oAuxId = treeEntry[eRow]["AuxPropId"] as DynamicObject;
			// Approved BOMs are looked up by the material's master id, the header production
			// organization and the row's auxiliary property.
			listBomId = BOGaldeRoHelper.GetApprovedBomIdByOrgId(View.Context, masterId, prdOrgId, oAuxId);
			long lMaterialId = oMaterial.GetDynamicValue<long>("ID");
			if (!ListUtils.IsEmpty(listBomId))
			{
				filter = string.Format(" FMATERIALID={0} ", lMaterialId);
				//物料无过滤，临时表条件筛选
                ListShowParameter par = e.DynamicFormShowParameter as ListShowParameter;
                // The distinct ids are passed as a table-valued parameter and joined on FID under
                // alias TMS. The list then shows only BOMs in that set that also match the row's
                // material id.
                string fid = StringUtils.GetSqlWithCardinality(listBomId.Distinct().Count(), "@BOMIDS", 1, true);
                par.ExtJoinTables.Add(new ExtJoinTableDescription() { TableName = fid, TableNameAs = "TMS", FieldName = "FID", ScourceKey = "FID" });
                par.SqlParams.Add(new SqlParam("@BOMIDS", KDDbType.udt_inttable, listBomId.Distinct().ToArray()));
			}
			else
			{
				// No approved BOM gives FID=0, which empties the list.
				filter = string.Format(" FID={0} AND FMATERIALID={1}", 0, lMaterialId);
			}
			return false;
		}

        /// <summary>
        /// 获取验证并返回BOM过滤条件
        /// </summary>
        /// <param name="eRow">执行行</param>
        /// <param name="filter">BOM过滤条件</param>
        /// <returns>过滤条件是否需要返回</returns>
        private bool GetBomFilterSql(int eRow, out string filter)
        {
            // Same checks as the F7 overload without the table join. When approved BOMs exist, the
            // condition is the material id alone.
            filter = null;
            int productType = MFGBillUtil.GetValue<int>(View.Model, "FProductType", eRow, 1);
            bool isBackFlush = MFGBillUtil.GetValue<bool>(View.Model, "FISBACKFLUSH", eRow);
            if (!isBackFlush && productType != 1)
            {
                return false;
            }
            DynamicObjectCollection treeEntry = View.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            DynamicObject oMaterial = treeEntry[eRow]["MaterialId"] as DynamicObject;
            long masterId = 0;
            if (oMaterial == null)
            {
                filter = string.Format("FMATERIALID={0}", 0);
                return false;
            }

            masterId = oMaterial.GetDynamicValue<long>("msterID");
            long prdOrgId = MFGBillUtil.GetValue<long>(View.Model, "FPrdOrgId", -1, 0, "FBillHead");

            List<long> listBomId = new List<long>();
            DynamicObject oAuxId = treeEntry[eRow]["AuxPropId"] as DynamicObject;
            listBomId = BOGaldeRoHelper.GetApprovedBomIdByOrgId(View.Context, masterId, prdOrgId, oAuxId);

            long lMaterialId = oMaterial.GetDynamicValue<long>("ID");
            if (!ListUtils.IsEmpty(listBomId))
            {
                filter = string.Format(" FMATERIALID={0} ", lMaterialId);
            }
            else
            {
                filter = string.Format(" FID={0} AND FMATERIALID={1}", 0, lMaterialId);
            }

            return false;
        }
		#endregion

		#region F7选中事件启用批量赋值
		/// <summary>
		/// A multi-row material pick is spread over product rows by this handler, and a multi-row
		/// BOM pick keeps only its first row. Other picks follow the default path.
		/// </summary>
		public override void AfterF7Select(AfterF7SelectEventArgs e)
		{
			#region 用于取消F7选中物料时的批量行赋值处理
			if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FMaterialId"))
			{
				//获取批量赋值的值
				if (e.SelectRows.Count <= 1)
				{
					// A single material selection follows the default path.
					base.AfterF7Select(e);
					return;
				}

				//取当前行
				int eRow = this.Model.GetEntryCurrentRowIndex("FTreeEntity");//..行号

				// FIsNewLc equal to 1 on the current row selects the linked-product path.
				if (MFGBillUtil.GetValue<int>(this.View.Model, "FIsNewLc", eRow) == 1)//链式
				{
					#region 链式
					foreach (var item in e.SelectRows)
					{
						// Index 0 (the first selection) is written onto the current row. Every
						// other selection creates a linked product row. eRow
						// advances on each selection either way.
						if (e.SelectRows.IndexOf(item) == 0)
						{
							Model.SetValue("FMaterialId", item.PrimaryKeyValue, eRow++);
						}
						else
						{
							CreateLcProduct(eRow++, Convert.ToInt64(item.PrimaryKeyValue));
							// The flag is cleared after each created row, so the next selection
							// starts from the same state.
							IsCreatingLCProduct = false;
						}
					}
					#endregion
				}
				else //非链式
				{
					#region 非链式
					//拿到明细实体
					EntryEntity entity = View.BusinessInfo.GetEntryEntity("FTreeEntity");
					#region try
					// Dependency rules are suspended and sync events suppressed while the rows are
					// batch-created. The finally block restores both even when creation throws.
					try
					{
						//停用规则引擎
						this.View.RuleContainer.Suspend();
						bCancelSyncDataEvent = true;


						List<long> ids = e.SelectRows.Select(o => Convert.ToInt64(o.PrimaryKeyValue)).ToList();
						BatchCreateEntityEntrys(ids);
						

					}
					#endregion
					#region finally
					finally
					{
						bCancelSyncDataEvent = false;
						// The event is cancelled so the selection is not applied again by default
						// handling. A trailing blank material row is added, rules resume, focus
						// returns to the field, the entry is redrawn and conditional locks are
						// reapplied.
						e.Cancel = true;
						base.AutoCreateNewRow("FTreeEntity", "FMaterialId");


						//重新启用规则
						this.View.RuleContainer.Resume(new BOSActionExecuteContext(this.View));

						//将焦点移到当前控件
						this.View.GetFieldEditor<FieldEditor>(e.FieldKey, eRow).SetFocus();
						this.View.UpdateView(entity.Key);

						SetConditionedLock();

					}
					#endregion 

					#endregion
				}
			}
			#endregion 用于取消F7选中物料时的批量行赋值处理
			else if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FBomId") && e.SelectRows.Count > 1)
            {
                #region 只允许为第一个物料赋值
                // Only the first selected BOM is written to the current row, and the field update
                // service runs for it; the other selections are dropped.
                ListSelectedRow oData = e.SelectRows[0];
                int eRow = this.Model.GetEntryCurrentRowIndex("FTreeEntity");//..行号
                Model.SetValue("FBomId", oData.PrimaryKeyValue, eRow);
                this.View.InvokeFieldUpdateService("FBomId", eRow);
                e.Cancel = true;
                return;
                #endregion
            }
			else
			{
				base.AfterF7Select(e);
			}
		}
		#endregion


		/// <summary>
		/// 保存后，如果生产任务的优先级发生了改变，要返回最新的优先级
		/// </summary>
		/// <param name="e"></param>
		public override void AfterSave(AfterSaveEventArgs e)
		{
			base.AfterSave(e);
			List<BillInfoWithPrioriyt> billInfoWithPrioritys = new List<BillInfoWithPrioriyt>();
			long moId = MFGBillUtil.GetValue<long>(View.Model, "FID");
			Entity entity = View.BusinessInfo.GetEntity("FTreeEntity");
			DynamicObjectCollection entityRows = View.Model.GetEntityDataObject(entity);
			foreach (var entityRow in entityRows)
			{
				// Only rows with ReqType "2" are sent, each keyed by "PRD_MO", the order id, the
				// entry id and the row's current Priority. The cascade call is skipped when no row
				// qualifies.
				if (Convert.ToString(entityRow["ReqType"]) != "2")
				{
					continue;
				}
				billInfoWithPrioritys.Add(new BillInfoWithPrioriyt("PRD_MO", Convert.ToString(moId), Convert.ToString(entityRow["Id"]), Convert.ToInt32(entityRow["Priority"])));
			}
			if (billInfoWithPrioritys.Count >= 1)
			{
				PriorityCalcServiceHelper.FlushPrioriytCascade(Context, billInfoWithPrioritys);
			}
		}
	}
}
