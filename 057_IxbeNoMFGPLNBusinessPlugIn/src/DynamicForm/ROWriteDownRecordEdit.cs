/*
 * Lists the write-down records of requirement orders in the FEntity grid and lets the user open
 * the downstream bill behind each row. On load the form is put in view status. After data binding
 * it reads custom parameters supplied by the opener and queries PLN_WRITEDOWNRECORD, either by
 * requirement order ids or by a business form id plus its entry ids. FillEntrys copies the result
 * into FEntity, loads custom properties for both sides through the extended field map service, and
 * then refreshes the grid. Clicking an FDBILLNO cell reads that row's stored form id and bill id
 * and opens the bill after a permission check.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.ComponentModel;
using System.Linq;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 组织间需求单冲减记录 - 表单
    /// </summary>
    [Description("组织间需求单冲减记录 - 表单")]
    public class ROWriteDownRecordEdit : AbstractMFGDynamicFormPlugIn
    {
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sets the open status to VIEW, so the record form is shown in view status whatever
            // the caller asked for.
            this.View.OpenParameter.Status = OperationStatus.VIEW;
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // All three values come from custom parameters set by the opener. A missing key or a
            // value of another type yields null through the as-casts, and the checks below treat
            // null as empty.
            string[] roIdsArr = this.View.OpenParameter.GetCustomParameter("RoIdsForQueryWDRecord", true) as string[];
            string[] bizEIdsArr = this.View.OpenParameter.GetCustomParameter("BizEIdsForQueryWDRecord", true) as string[];
            string bizFormId = this.View.OpenParameter.GetCustomParameter("BizFormIdForQueryWDRecord", true) as string;
            // Requirement order ids take precedence: if both id sets are given, the business entry
            // ids are ignored. If neither yields data, the grid stays empty.
            if (!ListUtils.IsEmpty(roIdsArr))
            {
                GetRoWDRecordByRo(roIdsArr);
                return;
            }
            if (!ListUtils.IsEmpty(bizEIdsArr) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizFormId))
            {
                GetRoWDRecordByBiz(bizEIdsArr, bizFormId);
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            // The field key is upper-cased so the match does not depend on its case, and only the
            // FDBILLNO column reacts to a click.
            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FDBILLNO":
                    {
                        Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                        DynamicObjectCollection dojbs = this.View.Model.GetEntityDataObject(entity);
                        // A negative row index or an empty grid does nothing, and an index at or
                        // past the row count leaves the switch without opening anything.
                        if (e.Row >= 0 && !ListUtils.IsEmpty(dojbs))
                        {
                            if (dojbs.Count <= e.Row)
                            {
                                break;
                            }
                            DynamicObject dojb = dojbs[e.Row];
                            // These two values were filled by FillEntrys from FBizFormId and
                            // FBizInterId, so the click opens the downstream business bill, not
                            // the requirement order.
                            string formId = dojb.GetDynamicValue<string>("DObjectTypeId_Id", null);
                            string pkValue = dojb.GetDynamicValue<string>("DBillId", null);
                            this.ShowFormBill(formId, pkValue, true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the query over PLN_WRITEDOWNRECORD from requirement order ids, and fills the grid
        /// only when at least one record matches.
        /// </summary>
        protected virtual void GetRoWDRecordByRo(string[] roIdsArr)
        {
            if (ListUtils.IsEmpty(roIdsArr))
            {
                return;
            }
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
            queryBuilderParemeter.FormId = "PLN_WRITEDOWNRECORD";
            queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FID", "FBizFormId", "FBizInterId", "FBizEntryId", "FRoId", "FWDQty", "FCreatorId", "FCreatorId", "FCreateDate" });
            // Several ids are passed as one table-valued parameter and inner-joined as SPTT on
            // FROID. For example, ids "1001" and "1002" give two rows in @ROIds, and only records
            // whose FROID appears there are returned, newest creation date first. A single id
            // instead uses the plain filter FRoId=@RoId.
            if (roIdsArr.Length > 1)
            {
                string withSql = StringUtils.GetSqlWithCardinality(roIdsArr.Length, "@ROIds", 1, true);
                ExtJoinTableDescription extJoinTableDescription = new ExtJoinTableDescription();
                extJoinTableDescription.FieldName = "FID";
                extJoinTableDescription.JoinOption = QueryBuilderParemeter.JoinOption.INNER_JOIN;
                extJoinTableDescription.ScourceKey = "FROID";
                extJoinTableDescription.TableName = withSql;
                extJoinTableDescription.TableNameAs = "SPTT";
                queryBuilderParemeter.OrderByClauseWihtKey = " FCreateDate Desc ";
                Kingdee.BOS.SqlParam roPrama = new Kingdee.BOS.SqlParam("@ROIds", Kingdee.BOS.KDDbType.udt_varchartable, roIdsArr);
                queryBuilderParemeter.ExtJoinTables.Add(extJoinTableDescription);
                queryBuilderParemeter.SqlParams.Add(roPrama);
            }
            else if (roIdsArr.Length == 1)
            {
                queryBuilderParemeter.FilterClauseWihtKey = "FRoId=@RoId";
                queryBuilderParemeter.SqlParams.Add(new Kingdee.BOS.SqlParam("@RoId", Kingdee.BOS.KDDbType.String, roIdsArr[0]));
            }
            DynamicObjectCollection odc = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, null);
            if (ListUtils.IsEmpty(odc))
            {
                return;
            }
            this.FillEntrys(odc);
        }

        /// <summary>
        /// Same query shape as GetRoWDRecordByRo, except that every record must belong to the given
        /// business form and match one of its entry ids.
        /// </summary>
        protected virtual void GetRoWDRecordByBiz(string[] bizEIdsArr, string bizFormId)
        {
            if (ListUtils.IsEmpty(bizEIdsArr) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(bizFormId))
            {
                return;
            }
            QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
            queryBuilderParemeter.FormId = "PLN_WRITEDOWNRECORD";
            queryBuilderParemeter.SelectItems = SelectorItemInfo.CreateItems(new string[] { "FID", "FBizFormId", "FBizInterId", "FBizEntryId", "FRoId", "FWDQty", "FCreatorId", "FCreatorId", "FCreateDate" });
            // The form id filter always applies. The entry id condition below is either joined as
            // a table or appended with AND.
            queryBuilderParemeter.FilterClauseWihtKey = " FBizFormId=@BizFormId ";
            queryBuilderParemeter.SqlParams.Add(new Kingdee.BOS.SqlParam("@BizFormId", Kingdee.BOS.KDDbType.String, bizFormId));
            if (bizEIdsArr.Length > 1)
            {
                string withSql = StringUtils.GetSqlWithCardinality(bizEIdsArr.Length, "@BizEIds", 1, true);
                ExtJoinTableDescription extJoinTableDescription = new ExtJoinTableDescription();
                extJoinTableDescription.FieldName = "FID";
                extJoinTableDescription.JoinOption = QueryBuilderParemeter.JoinOption.INNER_JOIN;
                extJoinTableDescription.ScourceKey = "FBizEntryId";
                extJoinTableDescription.TableName = withSql;
                extJoinTableDescription.TableNameAs = "SPTT";
                queryBuilderParemeter.OrderByClauseWihtKey = " FCreateDate Desc ";
                Kingdee.BOS.SqlParam bizPrama = new Kingdee.BOS.SqlParam("@BizEIds", Kingdee.BOS.KDDbType.udt_varchartable, bizEIdsArr);
                queryBuilderParemeter.ExtJoinTables.Add(extJoinTableDescription);
                queryBuilderParemeter.SqlParams.Add(bizPrama);
            }
            else if (bizEIdsArr.Length == 1)
            {
                // With one entry id, for example "5001", the filter becomes the form id condition
                // AND FBizEntryId=@BizEId, and both parameters are bound.
                queryBuilderParemeter.FilterClauseWihtKey = StringUtils.JoinFilterString(queryBuilderParemeter.FilterClauseWihtKey, "FBizEntryId=@BizEId", "AND");
                queryBuilderParemeter.SqlParams.Add(new Kingdee.BOS.SqlParam("@BizEId", Kingdee.BOS.KDDbType.String, bizEIdsArr[0]));
            }
            DynamicObjectCollection odc = QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, null);
            if (ListUtils.IsEmpty(odc))
            {
                return;
            }
            this.FillEntrys(odc);
        }

        /// <summary>
        /// Appends one FEntity row per query result, numbering Seq from 1 in result order. The
        /// custom property loads run only after the rows are in the model, because both read
        /// this.View.Model.DataObject. UpdateView comes last so the grid shows the rows together
        /// with the loaded properties.
        /// </summary>
        private void FillEntrys(DynamicObjectCollection infos)
        {
            Entity entryEntityInfo = this.View.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryEntityDatas = this.View.Model.GetEntityDataObject(entryEntityInfo);
            int seq = 1;
            foreach (DynamicObject info in infos)
            {
                DynamicObject entryEntityData = new DynamicObject(entryEntityInfo.DynamicObjectType);
                entryEntityData["Seq"] = seq++;
                entryEntityData["WDId"] = info["FID"];
                // A missing quantity becomes 0, and a missing requirement order id becomes 0L.
                entryEntityData["BaseWriteDownQty"] = info.GetDynamicValue("FWDQty", 0m);
                // Every row gets the fixed form id PLN_REQUIREMENTORDER. LoadROCustPropertyByEFM
                // reads it through the FROObjectTypeId key, alongside FROId.
                entryEntityData["ROObjectTypeId_Id"] = "PLN_REQUIREMENTORDER";
                entryEntityData["ROId"] = info.GetDynamicValue("FRoId", 0L);
                entryEntityData["DObjectTypeId_Id"] = info.GetDynamicValue<string>("FBizFormId", null);
                entryEntityData["DBillId"] = info["FBizInterId"];
                entryEntityData["DBillEId"] = info["FBizEntryId"];
                entryEntityData["CreatorId_Id"] = info["FCreatorId"];
                entryEntityData["CreateDate"] = info["FCreateDate"];
                entryEntityDatas.Add(entryEntityData);
            }
            //获取需求单的自定义属性。
            LoadROCustPropertyByEFM();
            //获取下游业务单据的自定义属性。
            LoadOTCustPropertyByEFM();
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 获取需求单自定义属性
        /// </summary>
       protected virtual void LoadROCustPropertyByEFM()
        {
            // Runs only when the form defines an operation named ExtROFieldMaps
            // (case-insensitive); otherwise the requirement order properties are left unloaded.
            FormOperation operation = this.View.BusinessInfo.GetForm().FormOperations.Where(w => 
                StringUtils.EqualsIgnoreCase(w.Operation, "ExtROFieldMaps")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }
            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PLN_ROWriteDownRecord";
            option.EntryKey = "FEntity";
            option.EntryProp = "Entity";
            option.OperationNumber = "ExtROFieldMaps";
            //需求单的billFormIdKey是单据的FormId
            option.BillFormIdKey = "FROObjectTypeId";
            //需求单的BillInterId是单据的主键Id。
            option.BillInterIdKey = "FROId";
            // Each record stores only the requirement order id, not an entry id, so the entry id
            // key is left empty.
            option.BillEntryIdKey = string.Empty;
            option.Data = this.View.Model.DataObject;
            // The option names the grid fields that hold each row's bill form id and bill id, and
            // it passes the whole data object so the service can write the mapped properties into
            // the same rows.
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(base.Context, option);
        }

        /// <summary>
        /// 获取下游业务单据的自定义属性
        /// </summary>
        protected virtual void LoadOTCustPropertyByEFM()
        {
            // Mirrors LoadROCustPropertyByEFM for the downstream bill, gated on an operation named
            // ExtOTFieldMaps.
            FormOperation operation = this.View.BusinessInfo.GetForm().FormOperations.Where(w =>
                StringUtils.EqualsIgnoreCase(w.Operation, "ExtOTFieldMaps")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }
            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PLN_ROWriteDownRecord";
            option.EntryKey = "FEntity";
            option.EntryProp = "Entity";
            option.OperationNumber = "ExtOTFieldMaps";
            //目标单据的billFormIdKey是单据的FormId为表达式中的FormId。
            option.BillFormIdKey = "FDObjectTypeId";
            //目标单据的BillInterId是单据的主键Id。为表达式中的FormIdPkId。
            option.BillInterIdKey = "FDBillId";
            //目标单据的BillEntryId是单据的明细行Id。为表达式中的EntryPkId。
            option.BillEntryIdKey = "FDBillEId";
            option.Data = this.View.Model.DataObject;
            // Unlike the requirement order side, all three keys are set, so properties can be
            // resolved down to the downstream entry row.
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(base.Context, option);
        }

        /// <summary>
        /// Opens a bill in view status as a child of this page. A blank form id or key, or a key of
        /// "0", returns without any message. That case can arise when a record's FBizInterId was
        /// empty or zero.
        /// </summary>
        protected void ShowFormBill(string formId, string pkValue, bool isPermission = true, Action<FormResult> action = null)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkValue) || StringUtils.EqualsIgnoreCase(pkValue, "0"))
                return;
            #region 权限
            // With isPermission set, FuncPermissionAuth checks the form id against a fixed key.
            // When the check fails, the user sees an advisory warning and the bill is not opened.
            if (isPermission)
            {
                Kingdee.BOS.Core.Permission.PermissionAuthResult permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(base.Context, new Kingdee.BOS.Core.Permission.BusinessObject
                {
                    Id = formId
                }, "6e44119a58cb4a8e86f6c385e14a17ad");
                if (!permissionAuthResult.Passed)
                {
                    this.View.ShowWarnningMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有此单据的查看权限！", "015098000002859", Kingdee.BOS.Resource.SubSystemType.MFG), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                    return;
                }
            }
            #endregion
            Kingdee.BOS.Core.Bill.BillShowParameter billShowParameter = new Kingdee.BOS.Core.Bill.BillShowParameter();
            billShowParameter.FormId = formId;
            billShowParameter.OpenStyle.ShowType = ShowType.Default;
            billShowParameter.Status = OperationStatus.VIEW;
            billShowParameter.ParentPageId = this.View.PageId;
            // The optional action is handed to ShowForm as the callback for the opened form's
            // result.
            billShowParameter.PKey = pkValue.ToString();
            this.View.ShowForm(billShowParameter, action);

        }
    }
}
