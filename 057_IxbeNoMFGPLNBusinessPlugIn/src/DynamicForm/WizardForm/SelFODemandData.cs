/*
 * Lets a planning wizard pick forecast-bill (PLN_FORECAST) demand rows from a list and copy them
 * into its own FEntity grid. OnPrepareDynamicFormParameter opens the forecast list with a filter
 * whose core is a SQL subquery from GetFoEntryIdFilterString. That subquery combines the selected
 * data-source options, plan-area organisations, a date window from GetEndDate and several option
 * flags, and the filter also leaves out entry IDs already present in _bills.
 * OnPrepareSubBusinessInfo limits the loaded fields to the ones OnSelCompleted reads, and
 * OnSelCompleted appends one grid row per selected entry, loads references and refreshes the grid.
 * Each constructor loads _formMetadata, and all of them share _psDataView, _ctx and the flag
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.BusinessFlow;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// Selection policy for forecast demand; the wizard's data object must hold FEndDate and
    /// IsOnlyNoCalDemandBill, and the wizard's business info must define FEntity plus the relation,
    /// material and quantity fields mapped in OnSelCompleted.
    /// </summary>
    [Description("选单业务策略-选择需求（毛需求）")]
    public class SelFODemandData : AbstractSelPlanObjPolicy
    {
        /// <summary>
        /// 毛需求元数据
        /// </summary>
        protected FormMetadata _formMetadata;

        /// <summary>
        /// 计划模型数据集展现类
        /// </summary>
        private PlanSchemaDataView _psDataView;

        /// <summary>
        /// 上下文
        /// </summary>
        private Context _ctx;

        /// <summary>
        /// 是否仅MPS物料
        /// </summary>
        private bool _isOnlyMpsMaterial;

        /// <summary>
        /// 是否只显示未计算
        /// </summary>
        private bool _isOnlyShowUnCalc;

        /// <summary>
        /// 回写需送凭证的数据
        /// </summary>
        private List<OriBillInfo> _bills = new List<OriBillInfo>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view"></param>
        /// <param name="psDataView"></param>
        public SelFODemandData(IDynamicFormView view, PlanSchemaDataView psDataView)
            : base(view)
        {
            // In this constructor _ctx comes from the view's context, and both flags stay false.
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_FORECAST", true) as FormMetadata;
            _psDataView = psDataView;
            _ctx = view.Context;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view"></param>
        /// <param name="psDataView"></param>
        public SelFODemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, List<OriBillInfo> bills = null)
            : base(view)
        {
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_FORECAST", true) as FormMetadata;
            _psDataView = psDataView;
            // _ctx may differ from view.Context here; metadata is still loaded with the view's
            // context, while the system date and write-off results use _ctx.
            _ctx = ctx;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            // A null bills argument replaces the default empty list; the ?? guard in
            // OnPrepareDynamicFormParameter treats null as "nothing to exclude".
            _bills = bills;
        }

        /// <summary>
        /// Only this overload can set _isOnlyShowUnCalc, which adds the reserve-link exclusion in
        /// GetFoEntryIdFilterString.
        /// </summary>
        public SelFODemandData(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, bool isOnlyShowUnCalc, List<OriBillInfo> bills = null)
            : base(view)
        {
            _formMetadata = MetaDataServiceHelper.Load(view.Context, "PLN_FORECAST", true) as FormMetadata;
            _psDataView = psDataView;
            _ctx = ctx;
            _isOnlyMpsMaterial = isOnlyMpsMaterial;
            _bills = bills;
            _isOnlyShowUnCalc = isOnlyShowUnCalc;
        }


        #region 可以继承重载的方法
        /// <summary>
        /// 准备动态窗体参数
        /// </summary>
        /// <returns></returns>
        protected override ListShowParameter OnPrepareDynamicFormParameter()
        {
            // 获取参与计算的毛需求单据
            List<object> dsOptionList = (from c in _psDataView.DSOptionList
                                         where c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO).ToString()
                                         select c).ToList<object>();

            // When any selected option has the write-off source type, the entry subquery is driven
            // by the cached write-off result instead of by bill types.
            bool isSalOrderPrg = (from c in _psDataView.DSOptionList
                                  where c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdWriteOff).ToString()
                                  select c).Count<object>() > 0;

            // An empty plan-area list does not drop the organisation condition; GetOrgFilterString
            // then emits "in (-1)".
            List<long> orgs = (from c in _psDataView.PlanAreaOptionList select c.DemandOrgId.Id).ToList<long>();  // 计划对象列表

            // The final filter is a single string whose IN clause embeds the whole entry-ID
            // subquery.
            string filter = string.Empty;
            ListShowParameter para = new ListShowParameter();

            #region 预测单分录过滤
            // 预测单分录过滤
            filter += string.Format(" {0}_FEntryId in ({1}) ", "FEntity",
                GetFoEntryIdFilterString(dsOptionList, orgs, _isOnlyMpsMaterial, isSalOrderPrg));
            #endregion

            #region 过滤已经计入凭证的数据
            // Only bill entries whose FormID is PLN_FORECAST are excluded, because only their
            // EntryID values correspond to forecast entry IDs.
            List<string> hasEntryIds = (from c in _bills ?? new List<OriBillInfo>() where c.FormID == "PLN_FORECAST" select c.EntryID).ToList();
            if (hasEntryIds.Count > 0)
            {
                // The cutoff is a plain count of IDs, duplicates included. For example, 49 IDs are
                // inlined into a NOT IN list, while 50 switch to NOT EXISTS against a table
                // parameter built from the distinct IDs.
                if (hasEntryIds.Count < 50)//保持原有参数化
                {
                    filter += string.Format(" AND {0}_FEntryId NOT IN ({1}) ", "FEntity", string.Join(",", hasEntryIds));
                }
                else
                {
                    // 表值参数
                    filter += string.Format(" AND NOT EXISTS(SELECT 1 FROM {0} M WHERE {1}_FEntryId = M.FID) "
                        , StringUtils.GetSqlWithCardinality(hasEntryIds.Distinct().Count(), "@HasEntryIds", 1, true), "FEntity");
                    // The parameter name must match the one passed to GetSqlWithCardinality above,
                    // otherwise the NOT EXISTS subquery has no bound table.
                    para.SqlParams.Add(new SqlParam("@HasEntryIds", KDDbType.udt_varchartable, hasEntryIds.Distinct().ToArray()));
                }
            }
            #endregion

            // 构造动态表单打开参数
            para.FormId = "PLN_FORECAST";
            // This is set after the exclusion step, so the filter includes both the entry subquery
            // and any already-recorded exclusion.
            para.ListFilterParameter.Filter = filter;
            para.ListType = 3;
            para.IsShowApproved = true;
            para.IsShowUsed = true;
            para.MultiSelect = true;
            // The list opens in look-up, multi-select mode showing approved and used bills, so the
            // user only picks existing rows.
            para.IsLookUp = true;//自由选单无需添加或修改行

            return para;
        }

        /// <summary>
        /// 获取子实体元数据
        /// </summary>
        /// <returns></returns>
        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // These keys cover the header and entry values OnSelCompleted copies, such as bill
            // number, form ID, material, start date, quantity, unit, priority, reserve type, BOM,
            // forecast and supply organisations and auxiliary property. Dropping one would leave
            // that value unloaded on the selected objects.
            List<string> propNames = new List<string>
            {
                "FID",
                "FBillNo",
                "FFORMID",
                "FDocumentStatus",
                "FEntryID",
                "FSeq",
                "FMaterialID",
                "FStartDate",
                "FQty",
                "FUnitID",
                "FPriority",
                "FReserveType",
                "FBomID",
                "FForeOrgId",
                "FSupplyOrgId",
                "FAuxPropId"
            };
            return this._formMetadata.BusinessInfo.GetSubBusinessInfo(propNames);
        }

        /// <summary>
        /// 选单完成后（子类重载）
        /// </summary>
        /// <param name="dataContext">数据上下文</param>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // Nothing is added when there is no view or no selection, so the grid keeps its
            // current rows.
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }

            #region 构造场景元数据

            // Field lookups are resolved once before the loops and reused for every new row.
            EntryEntity targetEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FEntity");

            Field targetFoFormIdField = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");
            Field targetFoIdField = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");
            Field targetFoBillNoField = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");
            Field targetFoEntryIdField = dataContext.View.BillBusinessInfo.GetField("FRelationEntryId");
            Field targetFoSeqField = dataContext.View.BillBusinessInfo.GetField("FRelationSeqNo");
            Field targetMaterialIdField = dataContext.View.BillBusinessInfo.GetField("FMaterialId");
            Field targetDemandTimeField = dataContext.View.BillBusinessInfo.GetField("FDemandDate");
            Field targetQtyField = dataContext.View.BillBusinessInfo.GetField("FQty");
            Field targetUnitIdField = dataContext.View.BillBusinessInfo.GetField("FUnitID");
            Field targetPriorityField = dataContext.View.BillBusinessInfo.GetField("FPriority");
            Field targetReserveTypeField = dataContext.View.BillBusinessInfo.GetField("FReserveType");
            Field targetBomIdField = dataContext.View.BillBusinessInfo.GetField("FBomId");
            Field targetDemandOrgIdField = dataContext.View.BillBusinessInfo.GetField("FDemandOrgId");
            Field targetSupplyOrgIdField = dataContext.View.BillBusinessInfo.GetField("FSupplyOrgId");


            #endregion

            #region 获取单据体集合

            DynamicObjectCollection targetDataEntities = dataContext.View.Model.GetEntityDataObject(targetEntity);

            #endregion


            #region 转换单据对象

            // Bills are ordered by bill number, and each bill's entries by Seq below, so appended
            // rows stay grouped per bill in a stable order.
            List<DynamicObject> entities = dataContext.SelDataEntities.OrderBy(o => ((PlnForecastBillView)o).BillNo).ToList();
            // Numbering continues after existing rows. For example, with 3 rows already in the
            // grid the first new row gets sequence 4.
            int id = targetDataEntities.Count + 1; // 重新编号
            foreach (PlnForecastBillView currEntity in entities)
            {
                List<PlnForecastBillView.PLN_FORECASTENTRY> subEntities = currEntity.PLN_FORECASTENTRYList.OrderBy(o => o.Seq).ToList();
                foreach (var currSubEntity in subEntities)
                {
                    // Only entries that the context accepts for this bill-ID/entry-ID pair become
                    // rows, and only those consume a sequence number.
                    if (dataContext.IsValidRow(currEntity.Id.ToString(), currSubEntity.Id.ToString()))
                    {
                        var newDataObject = new DynamicObject(targetEntity.DynamicObjectType);
                        // The sequence is written only when the entity defines a sequence
                        // property.
                        if (targetEntity.SeqDynamicProperty != null)
                        {
                            targetEntity.SeqDynamicProperty.SetValue(newDataObject, id);
                        }
                        // 毛需求
                        newDataObject.SetDynamicObjectItemValue(targetFoFormIdField, currEntity.FFormId);
                        newDataObject.SetDynamicObjectItemValue(targetFoIdField, currEntity.Id);
                        newDataObject.SetDynamicObjectItemValue(targetFoBillNoField, currEntity.BillNo);
                        newDataObject.SetDynamicObjectItemValue(targetFoEntryIdField, currSubEntity.Id);
                        newDataObject.SetDynamicObjectItemValue(targetFoSeqField, currSubEntity.Seq);
                        // 转换
                        newDataObject.SetDynamicObjectItemValue(targetMaterialIdField, currSubEntity.MaterialID_Id);
                        newDataObject.SetDynamicObjectItemValue(targetDemandTimeField, currSubEntity.StartDate);
                        newDataObject.SetDynamicObjectItemValue(targetQtyField, currSubEntity.Qty);
                        newDataObject.SetDynamicObjectItemValue(targetUnitIdField, currSubEntity.UnitID_Id);
                        newDataObject.SetDynamicObjectItemValue(targetPriorityField, currSubEntity.Priority);
                        newDataObject.SetDynamicObjectItemValue(targetReserveTypeField, currSubEntity.ReserveType);
                        newDataObject.SetDynamicObjectItemValue(targetBomIdField, currSubEntity.BomID_Id);
                        // The demand organisation comes from the bill header's forecast
                        // organisation, not from the entry.
                        newDataObject.SetDynamicObjectItemValue(targetDemandOrgIdField, currEntity.ForeOrgId_Id);
                        // The supply organisation is read through the entry's underlying
                        // DynamicObject by property name, not through a typed accessor.
                        newDataObject.SetDynamicObjectItemValue(targetSupplyOrgIdField, ((DynamicObject)currSubEntity)["SupplyOrgId_Id"]);
                        // The auxiliary property is set directly by property name rather than
                        // through a resolved Field.
                        newDataObject["AuxPropID_Id"] = currSubEntity.AuxPropId_Id;
                        targetDataEntities.Add(newDataObject);
                        id++;
                    }
                }
            }

            #endregion

            #region 加载基础资料设置中心特征

            // References are loaded for every row in the collection, existing ones included, so
            // the grid can show referenced base data for the new IDs.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, targetDataEntities.ToArray(), targetEntity.DynamicObjectType, false);

            #endregion

            #region 刷新界面

            dataContext.View.UpdateView("FEntity");

            #endregion
        }

        /// <summary>
        /// 获取计划时间截止
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetEndDate()
        {
            // When FEndDate is missing, the result is DateTime.MinValue, which
            // GetFoEntryIdFilterString then raises to the system date.
            DateTime endDate = DateTime.MinValue;
            return this._view.Model.DataObject.GetDynamicObjectItemValue<DateTime>("FEndDate", endDate);
        }
        #endregion

        #region 查询过滤SQL
        /// <summary>
        /// 获取滤预测单单据体ID字符串
        /// </summary>
        /// <returns>过滤主键集字符串</returns>
        public virtual string GetFoEntryIdFilterString(List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial, bool isFromWriteOff = false)
        {
            StringBuilder sblFilter = new StringBuilder();
            // Read from the wizard's data object, so it applies regardless of which constructor
            // was used.
            bool isOnlyNoCalDemandBill = this._view.Model.DataObject.GetDynamicObjectItemValue<bool>("IsOnlyNoCalDemandBill", false);
            /*
             * 查询数据条件说明
             * 1.来源为预测单、单据状态为审核、作废状态为否
             * 2.数据范围包含日期在当前日期到计划时间截止日期的数据
             * 3.预测单分录中的行状态为正常
             * 4.过滤计划策略 为“以预测为主” 或 “按预测出计划”的物料
             */
            DateTime sysDate = MFGServiceHelper.GetSysDate(_ctx); //当前系统日期;
            DateTime endDate = GetEndDate();
            // Example: with endDate MinValue and today as sysDate, endDate becomes sysDate, so the
            // window is at least the current day.
            if (endDate < sysDate)
            { //如高级选项上查询条件截止日期小于系统日期则使用系统日期查询数据
                endDate = sysDate;
            }
            // The subquery returns forecast entry IDs. Every later fragment is appended after this
            // WHERE, so each must start with AND or OR.
            sblFilter.AppendLine("select t2.fentryid from t_pln_forecast t1");
            sblFilter.AppendLine("inner join t_pln_forecastentry t2 on t1.fid=t2.fid");
            sblFilter.AppendLine("inner join t_bd_materialPlan t3 on t2.fmaterialid=t3.fmaterialid");
            sblFilter.AppendLine("where t3.FPlanningStrategy IN('0','1') "); //0-以预测为主，1-按预测出计划
            // In the write-off branch the selected bill types are ignored entirely.
            if (isFromWriteOff)
            {
                //当线上冲销时，则根据缓存中的结果进行查询
                List<DynamicObject> writeOffResult = (List<DynamicObject>)WriteOffServiceHelper.GetWriteOffResult(_ctx).FuncResult;
                List<long> foEntryIds = (from c in writeOffResult
                                         select Convert.ToInt64(c["FoEntryId"])).ToList<long>();
                // An empty result still yields a valid "in (0)" clause instead of an empty IN
                // list.
                if (foEntryIds != null && foEntryIds.Count > 0)
                {
                    sblFilter.AppendFormat(" AND t2.fentryid in ({0}) ", string.Join(",",foEntryIds));
                }
                else
                {
                    sblFilter.AppendLine(" AND t2.fentryid in (0) ");
                }
            }
            else
            {
                IEnumerable<string> billTypeIds = dsOptionList.Where(c => ((PlanSchemaDataView.DSOption)c).IsSelect && ((PlanSchemaDataView.DSOption)c).FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO).ToString()).Select(c => ((PlanSchemaDataView.DSOption)c).BillTypeId_Id);
                // The leading '' keeps the IN list syntactically valid when no bill type is
                // selected. Each ID is quoted with embedded quotes doubled.
                sblFilter.AppendLine(" and t1.FBILLTYPEID in (''");
                foreach (string item in billTypeIds)
                {
                    sblFilter.AppendFormat(",'{0}'", item.ToString().Replace("'", "''"));
                }
                sblFilter.AppendLine(")");
            }

            sblFilter.AppendLine("AND t1.FDOCUMENTSTATUS = 'C'"); //审核
            sblFilter.AppendLine("AND t1.FCANCELSTATUS = 'A'"); //未作废  
            sblFilter.AppendLine("AND t2.FCLOSESTATUS='A' AND t2.FPRODUCTTYPE<>'1' "); //行状态-A 正常、非配套
            sblFilter.AppendLine(GetOrgFilterString(orgs));
            // An entry qualifies if any of three date conditions built by the base helpers holds:
            // start date in the window, end date in the window, or a condition using both fields.
            sblFilter.AppendLine(" AND ( ");
            sblFilter.AppendFormat("   {0}", GetDateFieldFilterString("t2.FSTARTDATE", sysDate, endDate));
            sblFilter.AppendFormat("  OR {0}", GetDateFieldFilterString("t2.FEndDate", sysDate, endDate));
            sblFilter.AppendFormat(" OR {0}", GetDateFieldFilterString("t2.FSTARTDATE", "t2.FEndDate", sysDate, endDate));
            sblFilter.AppendLine(" ) ");
            // This narrows the earlier IN('0','1') strategy condition to '0' only.
            if (isOnlyMpsMaterial)
            {
                sblFilter.AppendLine(" AND t3.FPlanningStrategy='0' ");
            }
            // Entries that already have a reserve-link row for PLN_FORECAST demand are excluded.
            if (_isOnlyShowUnCalc)
            {
                sblFilter.AppendLine(" and not exists (select 1 from T_PLN_RESERVELINK re where re.FDEMANDFORMID ='PLN_FORECAST' and t2.FENTRYID=re.FINTDEMANDENTRYID ) ");
            }
            // All flag conditions are joined with AND, so enabling several flags only narrows the
            // result further.
            if (isOnlyNoCalDemandBill)
            {
                //勾选后，仅取预测单上“参与计划”未勾选的数据
                sblFilter.AppendLine(" AND t2.FISMRPCAL='0' ");
            }
            return sblFilter.ToString();
        }

        /// <summary>
        /// Returns an AND-prefixed fragment for the forecast-organisation column. A non-empty list
        /// is joined into an IN clause, for example [1, 2] gives "in (1,2)", and an empty list
        /// gives "in (-1)".
        /// </summary>
        public virtual string GetOrgFilterString(List<long> orgs)
        {
            StringBuilder sblString = new StringBuilder();
            if (orgs.Count > 0)
            {
                sblString.AppendFormat(" AND t1.FFOREORGID in ({0}) ", string.Join(",", orgs));
            }
            else
            {
                sblString.AppendLine(" AND t1.FFOREORGID in (-1) ");
            }

            return sblString.ToString();
        }
        #endregion
    }
}
