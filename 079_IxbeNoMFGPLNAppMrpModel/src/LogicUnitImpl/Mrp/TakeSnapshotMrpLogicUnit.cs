/*
 * Creates MTO inventory adjustment bills for the current compute, then snapshots and prunes
 * reserve links. OnExecuteLogicUnit fixes the order of the steps. Bills come first. Next, this
 * compute's links and the supplies no live link entry uses are copied into the T_MRP reserve-link
 * tables. Only afterwards are the live T_PLN reserve-link rows updated or deleted. Every step
 * reads shared state from MrpGlobalDataContext: ComputeId (stored in FGENERATEID), the BusDelPlIds
 * and BusDelRoIds lists of deleted plan and requirement orders, and the first entry of the
 * schema's OtherOptionList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.SCM;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using MrpModelEnum = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 快照数据备份
    /// </summary>
    [MrpProgressItem("P0009", "5")]
    [StartLog("L0025")]
    [EndLog("L0026")]
    public class TakeSnapshotMrpLogicUnit : AbstractMrpLogicUnit
    {
        #region 属性
        /// <summary>
        /// Text shown for this logic unit, loaded as a localized resource string under the PLN
        /// subsystem.
        /// </summary>
        public override string Description
        {
            get
            {
                return ResManager.LoadKDString("本逻辑主要实现MRP结果数据的快照备份功能!", "015095000003022", SubSystemType.PLN);
            }
        }
        #endregion

        /// <summary>
        /// The two insert steps copy reserve links into the snapshot tables before the later steps
        /// delete entries, blank demand fields or drop links, so the snapshot holds the links as
        /// the computation left them.
        /// </summary>
        protected override void OnExecuteLogicUnit()
        {
            //快照备份
            BuildMtoInvTZBill();     //生成MTO库存调整单
            #region 预留关系备份
            // Copies every link head and entry tagged with this ComputeId, giving each copy a
            // fresh id from the snapshot tables' sequences.
            InsertComputeItems();               //插入计算生成预留关系
            // Adds one snapshot head and entry per supply row whose source is not an MRP plan or
            // requirement order and that no existing link entry already uses as its supply.
            InsertNoComputeItems();             //插入以前生成（非本次计算）的预留关系（几乎所有的）
            // Removes live link entries supplied by the deleted plan or requirement orders, then
            // the heads left with no entries.
            UpdateReserveLinkByDelPl();         //更新预留
            // Runs after the deletion above, so it only touches heads that survived it and still
            // name a deleted order as their demand.
            ClearReserveLinkDemandByDelPl();    //清除预留方的需求时间为空
            // Applies the planning parameters last; the method is virtual, so a subclass can
            // change which generated links are dropped.
            DeleteReserveLinkByPlnParam();
            #endregion
        }

        #region 备份MTO库存调整单
        /// <summary>
        /// 备份MTO库存调整单
        /// </summary>
        private void BuildMtoInvTZBill()
        {
            //是否MTS计划     或者  定制表为空
            if (MrpGlobalDataContext.IsSimMrp
                || !MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().MTOINVEmptyMapAny)
            { return; }

            //删除未审核的库存调整单
            this.DelNoApproveMtoInvTZBill();
            //根据当前计算ID金额生成库存调整单
            FormMetadata mtoFormMetadata = AppServiceContext.MetadataService.Load(this.Context, FormIdConst.PLN_MTOINVConvert, true) as FormMetadata;
            // Reaching here needs a non-simulated run with MTOINVEmptyMapAny set, and unapproved
            // bills have already been pruned. The empty header built here goes to the service
            // through option.MtoInvData and is also the object SplitMtoInvTZBill later divides
            // into the saved bills.
            DynamicObject mtoInvDataDynamicObject
               = new DynamicObject(mtoFormMetadata.BusinessInfo.GetDynamicObjectType());  //库存调整单
            mtoInvDataDynamicObject["CreateOrgId_Id"] = MrpGlobalDataContext.SchemaDataView.UseOrgId_Id; //转换页体新增行用到
            mtoInvDataDynamicObject["CreatorId_Id"] = Context.UserId;
            // The bill type id is a fixed literal, so every bill saved here carries it.
            string billTypeId = "6034cb06863f6e";
            mtoInvDataDynamicObject["BillTypeID_Id"] = billTypeId;             //单据类型默认为MTO库存调整单-标准
            // ComputerNo and ComputeId record on the header which compute run produced the bill.
            mtoInvDataDynamicObject["ComputerNo"] = MrpGlobalDataContext.BillNo;
            mtoInvDataDynamicObject["ComputeId"] = MrpGlobalDataContext.ComputeId;
            mtoInvDataDynamicObject["FFormId"] = FormIdConst.PLN_MTOINVConvert;  
            MTOINVOption option = new MTOINVOption();
            option.MtoInvFormMetaData = mtoFormMetadata;
            option.MtoInvData = mtoInvDataDynamicObject;
            option.ComputeId = MrpGlobalDataContext.ComputeId;
            option.IsFromMrpInvoke = true;
            option.IsNullMtoNo = true;
            option.MTOINVCONBuildZZDB = MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().MTOINVCONBuildZZDB;

            // ReleaseOrConvert is fixed at 2 for this call, and IsFromMrpInvoke and IsNullMtoNo
            // are likewise always true here.
            option.ReleaseOrConvert = 2;
            option.IsMPSOnly = MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().IsMPSOnly;
            // The service reports success and returns the adjustment rows in FuncResult. A null
            // result, a failure or an empty row set each end the method with nothing saved and no
            // log entry.
            IOperationResult operationResult 
                = AppServiceContext.GetService<IMTOINVAdjustService>().GetRLFeelMtoInvInfos(this.Context, option);
            if (ObjectUtils.IsNullOrEmpty(operationResult) || !operationResult.IsSuccess)
            {
                return;
            }
            IEnumerable<DynamicObject> mtoInvDatas = operationResult.FuncResult as IEnumerable<DynamicObject>;
            if (ListUtils.IsEmpty(mtoInvDatas))
            {
                return;
            }
            // Splitting works on the header object itself, not on mtoInvDatas, which only decides
            // whether a save happens. The split bills reach the save through option.MtoInvDatas,
            // carried in the FromMrpMTOINVOption variable.
            DynamicObject[] saveData = this.SplitMtoInvTZBill(mtoInvDataDynamicObject);
            option.MtoInvDatas = saveData; //执行保存时使用此参数
            // The same operateOption is reused for save, submit and audit. Its flags apply to all
            // three: no flex data save, interactions ignored and bulk copy.
            OperateOption operateOption = OperateOption.Create();
            OperateOptionUtils.SetForbidSaveFlexData(operateOption, true);
            OperateOptionExt.SetIgnoreInteractionFlag(operateOption, true);
            operateOption.SetVariableValue("BulkCopy", true);
            operateOption.SetVariableValue("FromMrpMTOINVOption", option);
            //添加交互标识
            OperateOptionExt.AddInteractionFlag(operateOption, "IxbeNo.SCM.App.Core.AppBusinessService.UpdateStockService,IxbeNo.SCM.App.Core");
            //先保存出来
            operationResult = AppServiceContext.SaveService.Save(this.Context, mtoFormMetadata.BusinessInfo, saveData, operateOption, "");
            // On a failed save the errors are logged and the same bills are stored as drafts
            // instead. The draft result is not checked, and both the count message and the
            // automatic audit are skipped.
            if(!operationResult.IsSuccess)
            {
                this.WriteMtoTZResultMsg(operationResult);
                IDraftService draftService = ServiceFactory.GetDraftService(Context);
                operationResult = draftService.Draft(Context, mtoFormMetadata.BusinessInfo, saveData, operateOption, "");
                return;
            }
            // The count is the number of split bills. For example, 450 entry rows with a 200-row
            // page give 3.
            string messages = string.Format(ResManager.LoadKDString("本次计算共生成MTO库存调整单{0}张。", "0151515153522000027058", SubSystemType.PLN), saveData.Length);
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(messages, MrpModelEnum.Enu_MrpLogClass.Normal, MrpModelEnum.Enu_MrpLogDetailClass.OtherInfo, true);
            // Automatic audit submits and then audits the saved ids. A failed submit returns
            // without a log entry. The audit result is logged only when it failed, because
            // WriteMtoTZResultMsg ignores successes.
            if (MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().AutoAuditMTOINVCON)
            {
                // Ids come from the "Id" field of the objects just saved.
                object[] ids = saveData.Select(s => s["Id"]).ToArray();
                //提交
                operationResult = AppServiceContext.SubmitService.Submit(Context, mtoFormMetadata.BusinessInfo, ids, Consts_OperationNumber.Submit, operateOption);
                if (!operationResult.IsSuccess)
                {
                    return;
                }
                // The two fixed values in paramList are passed unchanged to SetBillStatus, and
                // each id is paired with an empty string.
                List<object> paramList = new List<object>();
                paramList.Add("1");
                paramList.Add("");
                List<KeyValuePair<object, object>> data = new List<KeyValuePair<object, object>>();
                foreach (var t in ids)
                {
                    data.Add(new KeyValuePair<object, object>(t, ""));
                }
                //审核
                operationResult = AppServiceContext.SetStatusService.SetBillStatus(Context, mtoFormMetadata.BusinessInfo, data, paramList, Consts_OperationNumber.Audit, operateOption);
                this.WriteMtoTZResultMsg(operationResult);
            }
        }

        /// <summary>
        /// 删除未审核的库存调整单
        /// </summary>
        private void DelNoApproveMtoInvTZBill()
        {
            // When the DelNoApproveMTOINVCON option is off, existing unapproved bills are kept as
            // they are.
            if (!MrpGlobalDataContext.SchemaDataView.OtherOptionList.FirstOrDefault().DelNoApproveMTOINVCON)
            {
                return;
            }

            // Reads one row per selected entry of bills in the three listed document statuses. A
            // bill with several selected entries appears several times, which the grouping below
            // relies on.
            string sql = $@" SELECT T0.FID, T1.FMATERIALID 
FROM T_PLN_MTOINVCONVERT T0 
INNER JOIN T_PLN_MTOINVCONVERTENTRY T1 ON T1.FID=T0.FID 
WHERE T0.FDOCUMENTSTATUS IN ('A','D','Z') AND T1.FISSELECTED='1' ";
            
            // No such rows means there is nothing to consider for deletion.
            var entryDys = AppServiceContext.DBService.ExecuteDynamicObject(Context, sql);

            //未审核单据上的物料全部发布后，删除这些单据，如果有一个物料没有下达，就不删除这张库存调单
            if (ListUtils.IsEmpty(entryDys))
            {
                return;
            }

            //发布的物料
            List<long> releMaterIds = new List<long>();
            // The material set is every FMATERIALID in this run's material data table. Duplicates
            // do no harm because the ids end up in a HashSet.
            sql = string.Format(" SELECT FMATERIALID FROM {0} ", MrpGlobalDataContext.T_MRP_MATERIALDATA);
            using (IDataReader dataReader = AppServiceContext.DBService.ExecuteReader(Context, sql))
            {
                while (dataReader.Read())
                {
                    long fmaterialId = Convert.ToInt64(dataReader["FMATERIALID"]);
                    releMaterIds.Add(fmaterialId);
                }
            }

            //没有发布物料，就不删除
            if (ListUtils.IsEmpty(releMaterIds))
            {
                return;
            }


            //发布的物料集合
            HashSet<long> releaseMaterSet = new HashSet<long>(releMaterIds);
            //全部发布的单据
            List<long> deleteBillIds = new List<long>();
            // A bill is deleted only if every selected entry uses a material in that set. Against
            // the set {1}, bill 10 with materials 1 and 2 is kept, and bill 11 with only material
            // 1 is deleted.
            var tzGrp = entryDys.GroupBy(g => g.GetDynamicValue<long>("FID", 0)).ToList();
            foreach (var tzBill in tzGrp)
            {
                bool isAllRelease = true;
                foreach (var gt in tzBill)
                {
                    if (!releaseMaterSet.Contains(gt.GetDynamicValue<long>("FMATERIALID", 0)))
                    {
                        isAllRelease = false;
                        break;
                    }
                }
                if (isAllRelease)
                {
                    deleteBillIds.Add(tzBill.Key);
                }
            }

            //没有未发布的释放物料相关释放
            if (ListUtils.IsEmpty(deleteBillIds))
            {
                return;
            }

            // Grouping already yields one key per bill, so Distinct changes nothing; the ids are
            // boxed to objects for the delete call.
            object[] deleteIds = deleteBillIds.Distinct().Select(s => (object)s).ToArray();


            FormMetadata mtoFormMetadata = AppServiceContext.MetadataService.Load(this.Context, FormIdConst.PLN_MTOINVConvert, true) as FormMetadata;
            OperateOption option = OperateOption.Create();
            OperateOptionUtils.SetIgnoreWarning(option, true);
            OperateOptionUtils.SetValidateFlag(option, false);
            IDeleteService deleteService = AppServiceContext.GetService<IDeleteService>();
            // Bills are deleted by id through the delete service, using the form's dynamic object
            // type.
            deleteService.Delete(Context, deleteIds, mtoFormMetadata.BusinessInfo.GetDynamicObjectType());
        }

        /// <summary>
        /// 拆分转换单
        /// </summary>
        /// <param name="mtoInvData">库存调整单动态集</param>
        private DynamicObject[] SplitMtoInvTZBill(DynamicObject mtoInvData)
        {
            // Returns the header unchanged as the only bill when its entry count fits the page
            // size. Otherwise it returns cloned headers, each holding at most pageRows entries.
            List<DynamicObject> mtoTzs = new List<DynamicObject>();

            // A null or empty header yields an empty array, so the caller would save zero bills.
            if (ObjectUtils.IsNullOrEmpty(mtoInvData))
            {
                return mtoTzs.ToArray();
            }

            // Page size defaults to 200. When a layout defines the FEntity grid, that grid's
            // PageRows is used, clamped into 200..2000: 150 becomes 200 and 5000 becomes 2000.
            int pageRows = 200;

            FormMetadata mtoFormMetadata =
                (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, FormIdConst.PLN_MTOINVConvert, true);
            var laReate =
                mtoFormMetadata.LayoutInfos
                    .Where(w => !ObjectUtils.IsNullOrEmpty(w.GetEntityAppearance("FEntity")))
                    .FirstOrDefault();
            if (!ObjectUtils.IsNullOrEmpty(laReate))
            {
                EntityAppearance entity = laReate.GetEntityAppearance("FEntity");
                pageRows = entity.PageRows;
                pageRows = pageRows < 200 ? 200 : (pageRows > 2000 ? 2000 : pageRows);
            }
            DynamicObjectCollection entity1 =
                mtoInvData.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            if (entity1.Count > pageRows)
            {
                List<DynamicObject> entitylist = entity1.ToList();
                // The source collection is emptied before any cloning, so each clone starts with
                // no entry rows and receives only its own slice.
                entity1.Clear();
                //第一个库存调整单动态集
                DynamicObject newMtoInvData = OrmUtils.Clone(mtoInvData, false, true) as DynamicObject;
                DynamicObjectCollection _entity1 = newMtoInvData.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                int seq = 1;
                for (int i = 0; i < entitylist.Count; i++)
                {
                    // Seq restarts at 1 in every bill, so each split bill numbers its rows from 1
                    // upward.
                    entitylist[i].SetDynamicObjectItemValue("Seq", seq++);
                    _entity1.Add(entitylist[i]);
                    // A bill is closed after every pageRows rows. With 450 rows and 200 per page,
                    // bills close after rows 200 and 400, and the last 50 rows go into a third
                    // bill.
                    if ((i + 1) % pageRows == 0)
                    {
                        //先加入调整单集
                        mtoTzs.Add(newMtoInvData);
                        //拆分下一个库存调整单时使用
                        newMtoInvData = OrmUtils.Clone(mtoInvData, false, true) as DynamicObject;
                        _entity1 = newMtoInvData.GetDynamicValue<DynamicObjectCollection>("Entity", null);
                        seq = 1;
                    }
                }
                // The trailing clone is added only if it received rows, so 400 rows at 200 per
                // page give exactly two bills.
                if (!ListUtils.IsEmpty(_entity1))
                {
                    mtoTzs.Add(newMtoInvData);
                }
            }
            else
            {
                // Small bills are returned as the original object, not a clone.
                mtoTzs.Add(mtoInvData);
            }
            return mtoTzs.ToArray();

        }

        /// <summary>
        /// 写MTO库存调转换结果
        /// </summary>
        /// <param name="result"></param>
        private void WriteMtoTZResultMsg(IOperationResult result)
        {
            // Successful results write nothing, so callers may pass any result through here.
            if (result.IsSuccess)
            {
                return;
            }

            StringBuilder messageBuffer = new StringBuilder();
            IInteractionResult interaction = result as IInteractionResult;
            // An interaction's simple message takes precedence. Validation errors are listed, one
            // per line, only when there is no such message.
            if (interaction != null && interaction.InteractionContext != null && !StringUtils.IsEmpty(interaction.InteractionContext.SimpleMessage))
            {
                messageBuffer.Append(interaction.InteractionContext.SimpleMessage);
            }
            else if (!ListUtils.IsEmpty(result.ValidationErrors))
            {
                foreach (var item in result.ValidationErrors)
                {
                    messageBuffer.Append(item.Message).AppendLine();
                }
            }

            // Nothing is logged when the failure carries neither kind of message.
            if (messageBuffer.Length > 0)
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(messageBuffer.ToString(), MrpModelEnum.Enu_MrpLogClass.Error,
                    MrpModelEnum.Enu_MrpLogDetailClass.ShowWarnMes, false);
            }
        }
        #endregion

        #region 预留关系备份

        #region 更新预留
        /// <summary>
        /// 更新预留
        /// </summary>
        private void UpdateReserveLinkByDelPl()
        {
            // Runs only when the context holds deleted plan or requirement order ids.
            if (ListUtils.IsEmpty(MrpGlobalDataContext.BusDelPlIds) && ListUtils.IsEmpty(MrpGlobalDataContext.BusDelRoIds))
            {
                return;
            }

            // Duplicates are dropped so each form and id pair enters the temp table once.
            List<long> busDelPlIds = MrpGlobalDataContext.BusDelPlIds.Distinct().ToList();
            List<long> busDelRoIds = MrpGlobalDataContext.BusDelRoIds.Distinct().ToList();

            //需要操作的表日本，供需方表头、供需方表体
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sbSql = new StringBuilder();
            //收集将要被删除的
            HashSet<long> deleteHeadIds = new HashSet<long>();
            HashSet<long> deleteEntryIds = new HashSet<long>();

            // Temporary table pairing a form id with an order id, used to match link entries by
            // supply form and integer supply id.
            string headIntType = $"(FFormId varchar(36), FInterId  int)";

            // The session scope hosts the temporary table for the join and both deletions.
            using (new SessionScope())
            {
                string tmpIntTable = DBUtils.CreateSessionTemplateTable(Context, "TM_PLN_BILLPRIORITY_INT", headIntType);

                DataTable tmpIntTableData = new DataTable(tmpIntTable);
                var idTypy = typeof(int);
                tmpIntTableData.Columns.Add(new DataColumn("FFormId", typeof(string)));
                tmpIntTableData.Columns.Add(new DataColumn("FInterId", idTypy));

                // Plan order ids are tagged with the plan order form id and requirement order ids
                // with the requirement order form id. An id used by both kinds therefore matches
                // only entries of its own form.
                foreach (var p in busDelPlIds)
                {
                    var dr = tmpIntTableData.NewRow();
                    dr[0] = FormIdConst.PLN_PLANORDER;
                    dr[1] = p;
                    tmpIntTableData.Rows.Add(dr);
                }
                foreach (var p in busDelRoIds)
                {
                    var dr = tmpIntTableData.NewRow();
                    dr[0] = FormIdConst.PLN_REQUIREMENTORDER;
                    dr[1] = p;
                    tmpIntTableData.Rows.Add(dr);
                }
                DBUtils.BulkInserts(Context, tmpIntTableData);

                // Indexes the temp table on both join columns before the join runs.
                AppServiceContext.DbUtils.BuildTemplateTableIndexSql(Context, tmpIntTable, "FInterId,FFormId", "IDX_TM_BILLPRIORITY_INTBILLKEY");

                // Selects every live link entry whose supply is one of the deleted orders,
                // together with its head id.
                sbSql.AppendFormat(" select lk.FID,t1.FENTRYID from {0} lk " +
                                    "inner join {1} t1  " +
                                    "on lk.fid=t1.fid " +
                                    "inner join {2} t2", 
                                    "T_PLN_RESERVELINK",
                                    "T_PLN_RESERVELINKENTRY",
                                    tmpIntTable).AppendLine();
                sbSql.AppendLine("on t1.fsupplyformid=t2.fformid and t1.fintsupplyid=t2.finterid");

                using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sbSql.ToString()))
                {
                    while (dataReader.Read())
                    {
                        long fid = Convert.ToInt64(dataReader[0]);
                        long fentryId = Convert.ToInt64(dataReader[1]);

                        // A head with several matching entries is collected once.
                        if (!deleteHeadIds.Contains(fid))
                        {
                            deleteHeadIds.Add(fid);
                        }

                        if (!deleteEntryIds.Contains(fentryId))
                        {
                            deleteEntryIds.Add(fentryId);
                        }
                    }
                }

                // Nothing is deleted when no entry matched.
                if (!ListUtils.IsEmpty(deleteEntryIds))
                {
                    //零耦合
                    string  inIds = StringUtils.GetSqlWithCardinality(deleteEntryIds.Count, "@FID", 1, true);
                    // Entry ids are passed as one collection parameter expanded into a table
                    // expression, so the statement text does not grow with the id count.
                    sqlParams.Add(new SqlParam("@FID", KDDbType.Int64Collection, deleteEntryIds.ToArray()));

                    sbSql.Clear();
                    //删除单据体
                    sbSql.AppendFormat("DELETE FROM {0} WHERE EXISTS(SELECT 1 FROM {1} T2 WHERE {0}.FENTRYID=T2.FID )",
                        "T_PLN_RESERVELINKENTRY", inIds);
                    // Entries are deleted first so that the head delete below can see which heads
                    // still have entries.
                    AppServiceContext.DbUtils.Execute(this.Context, sbSql.ToString(), sqlParams);

                    // Parameters are cleared because the head delete reuses the @FID name for the
                    // head ids.
                    sqlParams.Clear();

                    inIds = StringUtils.GetSqlWithCardinality(deleteHeadIds.Count, "@FID", 1, true);
                    sqlParams.Add(new SqlParam("@FID", KDDbType.Int64Collection, deleteHeadIds.ToArray()));

                    // Deletes a collected head only when the LEFT JOIN finds no remaining entry.
                    // Head 5 losing 2 of its 3 entries is kept, and head 6 losing its only entry
                    // is removed.
                    sbSql.Clear();
                    //删除单据头
                    sbSql.AppendFormat("DELETE FROM {0} WHERE " +
                        " EXISTS(SELECT 1 FROM {1}  T1 LEFT JOIN  {2} T2 ON T1.FID=T2.FID WHERE  {0}.FID=T1.FID AND  T2.FID IS NULL )",
                                "T_PLN_RESERVELINK", inIds, "T_PLN_RESERVELINKENTRY");
                    AppServiceContext.DbUtils.Execute(this.Context, sbSql.ToString(), sqlParams);
                }

                // Drops the temp table explicitly before the session scope ends.
                DBUtils.DropSessionTemplateTable(Context, tmpIntTable);
            }
        }
        #endregion

        #region 清除预留方的需求时间为空

        /// <summary>
        /// 清除预留方的需求时间为空
        /// </summary>
        private void ClearReserveLinkDemandByDelPl()
        {
            // Same guard as the update step: nothing runs without deleted order ids.
            if (ListUtils.IsEmpty(MrpGlobalDataContext.BusDelPlIds) && ListUtils.IsEmpty(MrpGlobalDataContext.BusDelRoIds))
            {
                return;
            }
            // Distinct lists keep the inline IN lists and collection parameters free of repeats.
            List<long> busDelPlIds = MrpGlobalDataContext.BusDelPlIds.Distinct().ToList();
            List<long> busDelRoIds = MrpGlobalDataContext.BusDelRoIds.Distinct().ToList();
            List<SqlParam> sqlParams = new List<SqlParam>();
            StringBuilder sbSql = new StringBuilder();

            // SQL Server gets an empty string and other databases a single space. Oracle, for one,
            // stores an empty string as NULL, so the space keeps the cleared columns non-null
            // there.
            string nullStr = Context.DatabaseType == DatabaseType.SqlServer ? "" : " ";
            sbSql.Clear();
            // Shared update text: it blanks the demand and parent form, id, entry and bill number
            // columns and zeroes the four integer ids. Each branch below appends its own WHERE.
            sbSql.AppendFormat("update {0} ", "T_PLN_RESERVELINK");
            sbSql.AppendLine("set FDEMANDFORMID=@FDEMANDFORMID,FDEMANDINTERID=@FDEMANDINTERID,");
            sbSql.AppendLine("FDEMANDENTRYID=@FDEMANDENTRYID,FPARENTFORMID=@FPARENTFORMID,");
            sbSql.AppendLine("FPARENTINTERID=@FPARENTINTERID,FPARENTENTRYID=@FPARENTENTRYID,FDEMANDBILLNO=@FDEMANDBILLNO,FPARENTBILLNO=@FPARENTBILLNO,");
            sbSql.AppendLine("FINTDEMANDID=0,FINTPARENTID=0,FINTDEMANDENTRYID=0,FINTPARENTENTRYID=0  ");
            // Clears heads whose demand form is the plan order and whose integer demand id is
            // among the deleted plan order ids.
            if (!ListUtils.IsEmpty(busDelPlIds))
            {
                //清除计划订单，更新为""
                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@FDEMANDFORMID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FDEMANDINTERID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FDEMANDENTRYID", KDDbType.String, nullStr));

                sqlParams.Add(new SqlParam("@FPARENTFORMID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FPARENTINTERID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FPARENTENTRYID", KDDbType.String, nullStr));

                sqlParams.Add(new SqlParam("@FDEMANDBILLNO", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FPARENTBILLNO", KDDbType.String, nullStr));

                //计划订单的供应方类型（默认生产）
                sqlParams.Add(new SqlParam("@DEMANDFORMID", KDDbType.String, FormIdConst.PLN_PLANORDER));
                // Copies the shared text so the base update stays intact for the requirement order
                // branch.
                StringBuilder sbSql2 = new StringBuilder();
                sbSql2.AppendLine(sbSql.ToString());
                sbSql2.AppendLine(" where FDEMANDFORMID=@DEMANDFORMID ");
                // Up to 100 ids are written straight into an IN list, which is possible because
                // they are longs. Above that they go through a collection parameter: 80 ids give
                // "IN (...)", 150 ids give an EXISTS on FINTDEMANDID.
                if(busDelPlIds.Count<=100)
                {
                    sbSql2.AppendFormat(" and FINTDEMANDID IN ({0}) ", string.Join(",",busDelPlIds));
                }
                else
                {
                    string inIds = StringUtils.GetSqlWithCardinality(busDelPlIds.Count, "@FID", 1, true);
                    sqlParams.Add(new SqlParam("@FID", KDDbType.Int64Collection, busDelPlIds.ToArray()));
                    sbSql2.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} B WHERE  B.FID={1}.FINTDEMANDID )", inIds, "T_PLN_RESERVELINK");
                }

                //更新转移预留，预留方需求时间为空，考虑到删除时，会全是计划订单，所以不需要确保全是计划订单
                AppServiceContext.DBService.Execute(this.Context, sbSql2.ToString(), sqlParams);
            }

            // Same update for heads whose demand is a requirement order among the deleted ids. The
            // parameter list is rebuilt, so @FID from the plan order branch does not carry over.
            if (!ListUtils.IsEmpty(busDelRoIds))
            {
                //清除需求方法，更新为0
                sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@FDEMANDFORMID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FDEMANDINTERID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FDEMANDENTRYID", KDDbType.String, nullStr));

                sqlParams.Add(new SqlParam("@FPARENTFORMID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FPARENTINTERID", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FPARENTENTRYID", KDDbType.String, nullStr));

                sqlParams.Add(new SqlParam("@FDEMANDBILLNO", KDDbType.String, nullStr));
                sqlParams.Add(new SqlParam("@FPARENTBILLNO", KDDbType.String, nullStr));

                //需求单的供应方类型（默认生产）
                sqlParams.Add(new SqlParam("@DEMANDFORMID", KDDbType.String, FormIdConst.PLN_REQUIREMENTORDER));
                StringBuilder sbSql3 = new StringBuilder();
                sbSql3.AppendLine(sbSql.ToString());
                sbSql3.AppendLine(" where FDEMANDFORMID=@DEMANDFORMID ");
                // Same 100-id threshold as the plan order branch.
                if (busDelRoIds.Count <= 100)
                {
                    sbSql3.AppendFormat(" and FINTDEMANDID IN ({0}) ", string.Join(",",busDelRoIds));
                }
                else
                {
                    string inIds = StringUtils.GetSqlWithCardinality(busDelRoIds.Count, "@FID", 1, true);
                    sqlParams.Add(new SqlParam("@FID", KDDbType.Int64Collection, busDelRoIds.ToArray()));
                    sbSql3.AppendFormat(" AND EXISTS (SELECT 1 FROM {0} B WHERE  B.FID={1}.FINTDEMANDID )", inIds, "T_PLN_RESERVELINK");
                }

                //更新转移预留，预留方需求时间为空，考虑到删除时，会全是需求单，所以不需要确保全是需求单
                AppServiceContext.DBService.Execute(this.Context, sbSql3.ToString(), sqlParams);
            }
        }
        #endregion

        #region 计划参数，控制生成的预留量
        /// <summary>
        /// 计划参数，控制生成的预留量
        /// </summary>
        public virtual void DeleteReserveLinkByPlnParam()
        {
            // Receives, through step 3's out parameter, the forecast links that have at least one
            // entry of link type 0 or 4.
            List<long> NotMualLinkId = new List<long>();

            // Gathers head ids returned by all three steps; each listed link is then deleted as a
            // whole.
            List<long> hasMualLinkId = new List<long>();
            //1.【仅保留强预留】，删除所产生的弱预留关系。
            hasMualLinkId.AddRange(DeleteLessReserveLink());

            //2.删除【安全库存】所产生的预留关系。
            hasMualLinkId.AddRange(DeleteDeleteSafeStockReserveLink());

            //3.删除【预测单】所产生的预留关系。
            hasMualLinkId.AddRange(DeleteForecastReserveLink(out NotMualLinkId));
            // One delete call through the reserve link service covers all three steps; ids are not
            // de-duplicated across steps.
            if (hasMualLinkId.Count > 0)
            {
                var reserveService = ExtendServiceProvider.GetService<IReserveLinkService>();
                reserveService.DeleteReserveLinkById(this.Context, hasMualLinkId.Select(p => (object)p).ToList(), MrpGlobalDataContext.MrpDynamicMetaContainer.ReserveLinkMeta);
            }

            //3.1删除【预测单(手工预留除外)】所产生的预留关系。
            if (!ListUtils.IsEmpty(NotMualLinkId))
            {
                // These links are kept and only lose their entries of link types 1 and 2.
                this.DeleteForecastNotMualReserveLink(NotMualLinkId);
            }
        }

        /// <summary>
        /// 1.【仅保留强预留】，删除所产生的弱预留关系。
        /// </summary>
        private List<long> DeleteLessReserveLink()
        {
            List<long> hasMualLinkId = new List<long>();
            // Reads the HoldReserveInMrp profile with default "A". The value "A", including an
            // unset profile, leaves weak links alone.
            string defaultVal = AppServiceContext.CommonService.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "HoldReserveInMrp", "A");
            if (defaultVal.EqualsIgnoreCase("A"))
            {
                return hasMualLinkId;
            }
            // Weak links are heads with FRESERVETYPE '1' generated by this compute; links from
            // other computes are not selected.
            string sql = string.Format("select fid from {0} where FRESERVETYPE='1' AND FGENERATEID =@GENERATEID", this.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINK);
            List<SqlParam> sqlParams = new List<SqlParam> { new SqlParam("@GENERATEID", KDDbType.AnsiString, this.MrpGlobalDataContext.ComputeId) };

            using (IDataReader dataReader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (dataReader.Read())
                {
                    hasMualLinkId.Add(Convert.ToInt64(dataReader[0]));
                }
            }
            // Logs once for this step, and only when at least one link was found.
            if (hasMualLinkId.Count > 0)
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog("【仅保留强预留】，删除所产生的弱预留关系。",
                                   MrpModelEnum.Enu_MrpLogClass.Normal, MrpModelEnum.Enu_MrpLogDetailClass.DelInfo, false);
            }
            return hasMualLinkId;

        }

        /// <summary>
        /// 2.删除【安全库存】所产生的预留关系。
        /// </summary>
        private List<long> DeleteDeleteSafeStockReserveLink()
        {
            List<long> hasMualLinkId = new List<long>();
            // Off unless the DeleteSafeStockReserveLink profile is true.
            bool defaultVal = AppServiceContext.CommonService.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "DeleteSafeStockReserveLink", false);
            if (!defaultVal)
            {
                return hasMualLinkId;
            }
            // Selects this compute's links whose demand form is the safe stock bill.
            string sql = string.Format("select fid from {0} where fdemandformid='BD_SAFESTOCKBILL' AND FGENERATEID =@GENERATEID", this.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINK);
            List<SqlParam> sqlParams = new List<SqlParam> { new SqlParam("@GENERATEID", KDDbType.AnsiString, this.MrpGlobalDataContext.ComputeId) };

            using (IDataReader dataReader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (dataReader.Read())
                {
                    hasMualLinkId.Add(Convert.ToInt64(dataReader[0]));
                }
            }
            if (hasMualLinkId.Count > 0)
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog("删除【安全库存】所产生的预留关系。",
                              MrpModelEnum.Enu_MrpLogClass.Normal, MrpModelEnum.Enu_MrpLogDetailClass.DelInfo, false);
            }
            return hasMualLinkId;

        }

        /// <summary>
        /// 3.删除【预测单】所产生的预留关系。
        /// </summary>
        private List<long> DeleteForecastReserveLink(out List<long> hasMualLinkId)
        {
            List<long> lstId = new List<long>();

            hasMualLinkId = new List<long>();
            // Off unless DeleteForecastReserveLink is true; the returned list and the out list
            // then both stay empty.
            bool defaultVal = AppServiceContext.CommonService.GetSystemProfile<bool>(this.Context, 0, "MFG_PLNParam", "DeleteForecastReserveLink", false);
            if (!defaultVal)
            {
                return lstId;
            }

            // Joins heads to entries, so a link id appears once per entry; the HashSets below
            // collapse those repeats.
            string sql = string.Format(" SELECT  A.FID,B.FLINKTYPE,B.FENTRYID from {0} A INNER JOIN {1} B ON A.FID=B.FID where A.FSRCFORMID='PLN_FORECAST' AND A.FGENERATEID =@GENERATEID  ",
                this.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINK, this.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINKENTRY);
            List<SqlParam> sqlParams = new List<SqlParam> { new SqlParam("@GENERATEID", KDDbType.AnsiString, this.MrpGlobalDataContext.ComputeId) };

            HashSet<long> hasForecastLinkId = new HashSet<long>();
            // A link lands here if any one of its entries has link type 0 or 4.
            HashSet<long> lstHasMualLinkId = new HashSet<long>();
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, sqlParams))
            {
                while (reader.Read())
                {
                    var fid = Convert.ToInt64(reader[0]);
                    var flinkType = Convert.ToString(reader[1]);
                    hasForecastLinkId.Add(fid);
                    //手工：强预留
                    if (flinkType.EqualsIgnoreCase("0") || flinkType.EqualsIgnoreCase("4"))
                    {
                        lstHasMualLinkId.Add(fid);
                    }

                }
            }
            if (ListUtils.IsEmpty(hasForecastLinkId))
            {
                return lstId;
            }
            // Links in the manual set are removed from the forecast set, so each link ends up in
            // exactly one result. Link 7, with entry types 1 and 4, goes to the out list; link 8,
            // with only type 1 entries, goes to the returned list.
            hasForecastLinkId.RemoveWhere(p => lstHasMualLinkId.Contains(p));
            //可用量 = 库存 - (强预留量)
            //仅保留强预留模式下，eas计算预测单时，弱预留应该先被释放出来参与计算，
            //若还不够则后面逻辑算法处理

            if (hasForecastLinkId.Count > 0 || lstHasMualLinkId.Count > 0)
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog("删除【预测单(手工预留除外)】所产生的预留关系。",
                              MrpModelEnum.Enu_MrpLogClass.Normal, MrpModelEnum.Enu_MrpLogDetailClass.DelInfo, false);
            }
            foreach (long id in hasForecastLinkId)
            {
                lstId.Add(id);
            }
            if (!ListUtils.IsEmpty(lstHasMualLinkId))
            {
                foreach (long id in lstHasMualLinkId)
                {
                    hasMualLinkId.Add(id);
                }

            }
            // The returned list holds forecast links with no type 0 or 4 entry, which the caller
            // deletes whole. The out list holds the rest, which only lose entries.
            return lstId;

        }


        /// <summary>
        /// 3.1删除【预测单(手工预留除外)】所产生的预留关系。
        /// </summary>
        private void DeleteForecastNotMualReserveLink(List<long> hasMualLinkId)
        {
            if (ListUtils.IsEmpty(hasMualLinkId))
            {
                return;
            }
            // Ids are made distinct and boxed for the collection parameter; an empty list has
            // already returned.
            object[] deleteIds = hasMualLinkId.Distinct().Select(p => (object)p).ToArray();
            // The cardinality expression starts a subquery here, and the WHERE on FID is appended
            // to it.
            string inIds = StringUtils.GetSqlWithCardinality(deleteIds.Length, "@FID", 1, false);
            // Deletes only entries of link types 1 and 2 in the listed links; entries of other
            // types, and the heads themselves, remain.
            string sql = $"DELETE FROM {this.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINKENTRY} WHERE " +
                $" FLINKTYPE IN ('1','2') " +
                $" AND EXISTS (  {inIds}  WHERE {this.MrpGlobalDataContext.MrpDynamicMetaContainer.T_PLN_RESERVELINKENTRY}.FID = FID);";
            var sqlParams = new List<SqlParam> {
               new SqlParam("@FID", KDDbType.Int64Collection, deleteIds)
            };
            AppServiceContext.DbUtils.Execute(this.Context, sql, sqlParams);
        }

        #endregion

        #region 预留关系快照插入
        /// <summary>
        /// 插入计算内生成预留关系
        /// </summary>
        private void InsertComputeItems()
        {
            //头表取自现在的预留关系表
            string headFields = GetHeadFieldsSql();
            // Filled by the head copy with old-to-new head ids and read by the entry copy to point
            // each copied entry at its copied head, so the head call must come first.
            Dictionary<long, long> oldNewIdMaps = new Dictionary<long, long>();
            // The head copy passes no foreign key, so only FID is remapped and recorded in the
            // map.
            ReWriteTable("T_PLN_RESERVELINK", "T_MRP_RESERVELINK", headFields, "FID", string.Empty, ref oldNewIdMaps);

            //预留单据的ID
            string entryFields = GetEntryFieldsSql();
            // The entry copy gives FENTRYID new ids and maps FID through the head map.
            ReWriteTable("T_PLN_RESERVELINKENTRY", "T_MRP_RESERVELINKENTRY", entryFields, "FENTRYID", "FID", ref oldNewIdMaps);
        }

        /// <summary>
        /// Copies rows of srcTable tagged with this ComputeId into tgtTable under new primary keys
        /// from tgtTable's sequence, using a temporary table of old and new ids. When fkField is
        /// set, the parent key is remapped through oldNewIdMaps.
        /// </summary>
        private void ReWriteTable(string srcTable, string tgtTable, string fields, string pkField, string fkField, ref Dictionary<long, long> oldNewIdMaps)
        {
            string selFkField = string.Empty;
            string selAliasFkField = string.Empty;

            // Map columns: FSID is the old key, FTID the new key, and FMID the parent's new key
            // when a foreign key exists.
            string idMapTypeTable = "(FSID INT, FTID INT)";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fkField))
            {
                selFkField = $",{fkField}";
                idMapTypeTable = "(FSID INT, FTID INT, FMID INT)";
            }

            #region 旧表数据
            // Reads this compute's keys, plus the foreign key when one is given, in the order that
            // the sequence ids are paired with below.
            string sqlOld = $" SELECT {pkField} {selFkField} FROM {srcTable} WHERE FGENERATEID=@GENERATEID ";
            List<SqlParam> sqlParams = new List<SqlParam>();
            sqlParams.Add(new SqlParam("@GENERATEID", KDDbType.AnsiString, this.MrpGlobalDataContext.ComputeId));

            // No rows, or no ids from the sequence, means nothing is copied and the map is left
            // unchanged.
            var oldData = AppServiceContext.DBService.ExecuteDynamicObject(Context, sqlOld, null, null, CommandType.Text, sqlParams.ToArray());
            if (ListUtils.IsEmpty(oldData))
            {
                return;
            }
            //导出新ID,需要的新旧ID的对应关系
            var ids = AppServiceContext.DBService.GetSequenceInt64(this.Context, tgtTable, oldData.Count);
            if (ListUtils.IsEmpty(ids))
            {
                return;
            }
            #endregion

            #region 生成ID对应关系
            using (new SessionScope())
            {
                string idMapTable = DBUtils.CreateSessionTemplateTable(Context, "TM_MFG_FIDMAP", idMapTypeTable);
                DataTable dt = new DataTable(idMapTable);
                dt.Columns.Add(new DataColumn("FSID", typeof(long)));
                dt.Columns.Add(new DataColumn("FTID", typeof(long)));
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fkField))
                {
                    dt.Columns.Add(new DataColumn("FMID", typeof(long)));
                    selAliasFkField = $",{idMapTable}.FMID AS {fkField}";
                }

                var tgtids = ids.ToList();
                // Pairs old and new ids by position. If the sequence returns fewer ids than there
                // are rows, the extra rows are not copied.
                for (int i = 0; i < tgtids.Count; i++)
                {
                    if (i < oldData.Count)
                    {
                        long oldId = oldData[i].GetDynamicValue<long>(pkField, 0);
                        long newId = tgtids[i];
                        var dr = dt.NewRow();
                        dr.BeginEdit();
                        dr["FSID"] = oldId;
                        dr["FTID"] = newId;

                        // Only the parent copy records mappings; for example, head 501 given new
                        // id 9001 stores 501→9001.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fkField))
                        {
                            oldNewIdMaps[oldId] = newId;
                        }
                        else
                        {
                            //匹配主表新Id
                            var drs = oldData[i].GetDynamicValue<long>(fkField, 0);
                            long masterNewId;
                            // For example, entry 7001 of head 501 gets FMID 9001. A parent missing
                            // from the map leaves masterNewId at 0, so that entry is copied with
                            // FID 0.
                            oldNewIdMaps.TryGetValue(drs, out masterNewId);
                            dr["FMID"] = masterNewId;
                        }
                        dr.EndEdit();
                        dt.Rows.Add(dr);
                    }
                }
                // The insert runs only when at least one id pair was built.
                if (dt.Rows.Count > 0)
                {
                    //表数据插入到表表中
                    DBUtils.BulkInserts(this.Context, dt);

                    #region 数据查表插入数据
                    sqlOld = $@" 
INSERT /*+append*/ INTO {tgtTable} ({pkField} {selFkField}, {fields}) 
SELECT {idMapTable}.FTID AS {pkField} {selAliasFkField}, {fields} 
FROM {srcTable} 
INNER JOIN {idMapTable} ON {idMapTable}.FSID={srcTable}.{pkField} AND {srcTable}.FGENERATEID=@GENERATEID ";
                    //执行
                    AppServiceContext.DBService.Execute(this.Context, sqlOld, sqlParams);
                    #endregion
                }


                // Drops the map table inside the session scope.
                DBUtils.DropSessionTemplateTable(Context, idMapTable);
            }
            #endregion
        }
        #region 表头字段
        /// <summary>
        /// Column list for link heads, used in both the INSERT and the SELECT of ReWriteTable.
        /// Every name must exist in both tables, and FID must stay out because ReWriteTable
        /// supplies it.
        /// </summary>
        private string GetHeadFieldsSql()
        {
            // string.Format with no arguments returns the text unchanged.
            string fields = string.Format(
        @" FFORMID, FDEMANDFORMID, FDEMANDINTERID, FDEMANDENTRYID, FDEMANDBILLNO, FPARENTFORMID, FPARENTINTERID, 
FPARENTENTRYID, FPARENTBILLNO, FSRCFORMID, FSRCINTERID, FSRCENTRYID, FSRCBILLNO, FRESERVETYPE, FPRIORITY, FDEMANDORGID, FMATERIALID, FBASEDEMANDUNITID, 
FBASEDEMANDQTY, FDEMANDDATE, FBOMENTRYID, FBASENUMERATOR, FBASEDENOMINATOR, FBASEFIXSCRAPQTY, FSCRAPRATE, FGENERATEID, FPKID, FCOMPUTEID, FISSKIP, 
FDOSAGETYPE, FSUPRATE, FBASEOPENSTOCKQTY, FBASECLOSESTOCKQTY, FSRCFORMIDPRIORITY, FINTDEMANDID, FINTPARENTID, FINTSRCID, FINTDEMANDENTRYID, 
FINTPARENTENTRYID, FINTSRCENTRYID ");
            return fields;
        }
        #endregion

        #region 表体字段
        /// <summary>
        /// Same role for link entries; FID and FENTRYID stay out of the list because ReWriteTable
        /// supplies both.
        /// </summary>
        private string GetEntryFieldsSql()
        {
            string fields = string.Format(
@" FSUPPLYFORMID, FSUPPLYINTERID, FSUPPLYBILLNO, FSUPPLYENTRYID, FSUPPLYENTITYKEY, FMATERIALID, 
FDATE, FBASEUNITID, FBASEQTY, FISMTO, FLINKTYPE, FSUPPLYORGID, FBOMID, FSTOCKID, FSTOCKLOCID, FLOT, FLOT_TEXT, FMTONO, FPROJECTNO, FAUXPROPID, 
FRESERVEBILLINTERID, FRESERVEBILLNO, FRESERVEBILLIENTRYID, FSUPPLYPRIORITY, FSTOCKFORMID, FSTOCKINTERID, FSTOCKENTRYID, FCONSUMPRIORITY, FGENERATEID, 
FYIELDRATE, FENTRYPKID, FSECUNITID, FSECQTY, FINTSUPPLYID, FINTSUPPLYENTRYID ");
            return fields;
        }
        #endregion

        /// <summary>
        /// 插入以前生成，非本计算计算生成的预留关系
        /// </summary>
        private void InsertNoComputeItems()
        {
            //关系的两端任何一端都不能是需求或计划
            StringBuilder sbSql = new StringBuilder();
            // Reads the supply rows of this run's supply data table.
            sbSql.AppendLine(" SELECT FORGID,FRELATIONFORMID,FRELATIONINTERID,FRELATIONBILLNO,FRELATIONENTRYID, ");
            sbSql.AppendLine(" FSUPPLYDATE,FMATERIALID,FBASEUNITID,FBASEQTY, ");
            sbSql.AppendLine(" FBOMID,FMTONO,FAUXPROPID,FCOMPUTEID ");            
            sbSql.AppendFormat(" FROM {0} ", MrpGlobalDataContext.T_MRP_SUPPLYDATA);
            // Supplies from MRP plan and requirement orders are left out here.
            sbSql.AppendLine(" WHERE FRELATIONFORMID NOT IN('MRP_REQUIREMENTORDER','MRP_PLANORDER') ");
            var table1 = AppServiceContext.DbUtils.ExecuteDynamicObject(Context, sbSql.ToString());
            if (ListUtils.IsEmpty(table1))
            {
                return;
            }

            //本次计算已经生成的预留关系的需求方
            sbSql.Clear();
            // Reads all live link entries, not only this compute's, so a supply used by any link
            // counts as linked.
            sbSql.AppendLine(" SELECT DISTINCT FSUPPLYFORMID,FSUPPLYINTERID,FSUPPLYENTRYID FROM T_PLN_RESERVELINKENTRY ");
            HashSet<string> havedLink = new HashSet<string>();
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sbSql.ToString()))
            {
                string supplyformId, supplyinterId, supplyentryid;
                while (dataReader.Read())
                {
                    supplyformId = Convert.ToString(dataReader["FSUPPLYFORMID"]);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyformId))
                    {
                        supplyinterId = Convert.ToString(dataReader["FSUPPLYINTERID"]);
                        supplyentryid = Convert.ToString(dataReader["FSUPPLYENTRYID"]);
                        // An empty or "0" entry id becomes empty, so "F|5|0" and "F|5|" give the
                        // same key. The supply rows below use the same rule so that both key sets
                        // compare alike.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyentryid) || supplyentryid.Equals("0"))
                        {
                            supplyentryid = string.Empty;
                        }

                        string key = $"{supplyformId}|{supplyinterId}|{supplyentryid}";
                        havedLink.Add(key);
                    }
                }
            }

            //非本次计算产生的预留数据
            List<DynamicObject> other = new List<DynamicObject>();

            //另外一种需求方（考虑库存，保证其需求日期（不含时间部分）正确）
            foreach (DynamicObject row in table1)
            {
                // Rows with an empty relation form id are skipped entirely.
                string relationformId = Convert.ToString(row["FRELATIONFORMID"]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(relationformId))
                {
                    string relationinterId = Convert.ToString(row["FRELATIONINTERID"]);
                    string relationentryId = Convert.ToString(row["FRELATIONENTRYID"]);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(relationentryId) || relationentryId.Equals("0"))
                    {
                        relationentryId = string.Empty;
                    }

                    string key = $"{relationformId}|{relationinterId}|{relationentryId}";
                    //非计划需求的，需要判断其数据在本次计算是否产生了预留
                    if (!havedLink.Contains(key))
                    {
                        other.Add(row);
                    }
                }
            }

            // Nothing is snapshotted when every supply is already linked.
            if (ListUtils.IsEmpty(other))
            {
                return;
            }

            //ID导出
            var headIds = AppServiceContext.DBService.GetSequenceInt64(this.Context, "T_MRP_RESERVELINK", other.Count);
            // One head id and one entry id are needed per unlinked supply; if the counts do not
            // line up, the step stops without writing.
            var entryIds = AppServiceContext.DBService.GetSequenceInt64(this.Context, "T_MRP_RESERVELINKENTRY", other.Count);
            if (ListUtils.IsEmpty(headIds) || ListUtils.IsEmpty(entryIds)
                || headIds.Count() < other.Count || headIds.Count() != entryIds.Count())
            {
                return;
            }
            var headValues = headIds.ToArray();
            var entryValues = entryIds.ToArray();

            using (new SessionScope())
            {
                //变量参数数据
                string demandType = $"(FID int,FFORMID varchar(36),FMATERIALID int,FDEMANDDATE datetime,FGENERATEID varchar(36),FCOMPUTEID varchar(36),FDEMANDORGID int)";
                // Temp tables mirror the snapshot columns filled here. Rows are bulk inserted into
                // them and then copied over in one batch.
                string idTable = DBUtils.CreateSessionTemplateTable(Context, "TM_MRP_DEMANDDATA", demandType);

                string supplyType = $"(FID int ,FENTRYID int ,FSUPPLYFORMID varchar(36),FSUPPLYINTERID varchar(36),FSUPPLYBILLNO nvarchar(80),FSUPPLYENTRYID varchar(36),FMATERIALID int,FBASEUNITID int ,FBASEQTY decimal(23,10),FBOMID int,FMTONO nvarchar(255),FAUXPROPID int,FGENERATEID varchar(36),FDATE datetime)";
                string eIdTable = DBUtils.CreateSessionTemplateTable(Context, "TM_MRP_SUPPLYDATA", supplyType);

                #region 表创建
                DataTable headTable1 = new DataTable(idTable);

                DataColumn col60, col61, col62, col63, col64, col65, col66;

                col60 = new DataColumn("FID", typeof(long));
                headTable1.Columns.Add(col60);
                col61 = new DataColumn("FFORMID", typeof(string));
                headTable1.Columns.Add(col61);
                col62 = new DataColumn("FMATERIALID", typeof(long));
                headTable1.Columns.Add(col62);
                col63 = new DataColumn("FDEMANDDATE", typeof(DateTime));
                headTable1.Columns.Add(col63);
                col64 = new DataColumn("FGENERATEID", typeof(string));
                headTable1.Columns.Add(col64);
                col65 = new DataColumn("FCOMPUTEID", typeof(string));
                headTable1.Columns.Add(col65);
                col66 = new DataColumn("FDEMANDORGID", typeof(long));
                headTable1.Columns.Add(col66);

                // index pairs each row with the head id at the same position. The entry loop
                // reuses those positions, so entry N belongs to head N.
                int index = 0;
                // Date part of the system time, used as the demand date for inventory supplies.
                DateTime dt = MrpGlobalDataContext.SysDateTime.Date;
                //头表
                foreach (var row in other)
                {
                    //生成头
                    var dr = headTable1.NewRow();
                    dr["FID"] = headValues[index];
                    // Every snapshot head gets the fixed form id PLN_RESERVELINK.
                    dr["FFORMID"] = "PLN_RESERVELINK";

                    #region 需求头预留方数据
                    dr["FMATERIALID"] = row["FMATERIALID"];

                    //供应方为天物流为本次需求时间为最小时间
                    dr["FDEMANDDATE"] = Convert.ToString(row["FRELATIONFORMID"]) == FormIdConst.STK_Inventory ? dt : row["FSUPPLYDATE"];
                    // FGENERATEID and FCOMPUTEID both take the supply row's FCOMPUTEID, not this
                    // run's ComputeId.
                    dr["FGENERATEID"] = row["FCOMPUTEID"];
                    dr["FCOMPUTEID"] = row["FCOMPUTEID"];
                    dr["FDEMANDORGID"] = row["FORGID"];
                    #endregion

                    headTable1.Rows.Add(dr);
                    index++;
                }
                // Heads are bulk inserted before the entry rows are built.
                DBUtils.BulkInserts(Context, headTable1);

                //表体
                DataTable entryTable2 = new DataTable(eIdTable);

                DataColumn col003, col004, col005, col006, col007, col008, col009;
                DataColumn col010, col011, col012, col013, col014, col015, col016;

                col003 = new DataColumn("FID", typeof(long));
                entryTable2.Columns.Add(col003);
                col004 = new DataColumn("FENTRYID", typeof(long));
                entryTable2.Columns.Add(col004);
                col005 = new DataColumn("FSUPPLYFORMID", typeof(string));
                entryTable2.Columns.Add(col005);
                col006 = new DataColumn("FSUPPLYINTERID", typeof(string));
                entryTable2.Columns.Add(col006);
                col007 = new DataColumn("FSUPPLYBILLNO", typeof(string));
                entryTable2.Columns.Add(col007);
                col008 = new DataColumn("FSUPPLYENTRYID", typeof(string));
                entryTable2.Columns.Add(col008);
                col009 = new DataColumn("FMATERIALID", typeof(long));
                entryTable2.Columns.Add(col009);
                col010 = new DataColumn("FBASEUNITID", typeof(long));
                entryTable2.Columns.Add(col010);
                col011 = new DataColumn("FBASEQTY", typeof(decimal));
                entryTable2.Columns.Add(col011);
                col012 = new DataColumn("FBOMID", typeof(long));
                entryTable2.Columns.Add(col012);
                col013 = new DataColumn("FMTONO", typeof(string));
                entryTable2.Columns.Add(col013);
                col014 = new DataColumn("FAUXPROPID", typeof(long));
                entryTable2.Columns.Add(col014);
                col015 = new DataColumn("FGENERATEID", typeof(string));
                entryTable2.Columns.Add(col015);
                col016 = new DataColumn("FDATE", typeof(DateTime));
                entryTable2.Columns.Add(col016);

                index = 0;
                //表体
                foreach (DynamicObject row in other)
                {
                    var dr = entryTable2.NewRow();

                    // Uses the same index as the head loop, so each head gets exactly one entry.
                    dr["FID"] = headValues[index];
                    dr["FENTRYID"] = entryValues[index];

                    #region 供应单据
                    // The entry's supply side is the supply row's relation document, the same
                    // triple that was checked against the existing links.
                    dr["FSUPPLYFORMID"] = row["FRELATIONFORMID"];
                    dr["FSUPPLYINTERID"] = row["FRELATIONINTERID"];
                    dr["FSUPPLYBILLNO"] = row["FRELATIONBILLNO"];
                    dr["FSUPPLYENTRYID"] = row["FRELATIONENTRYID"];
                    dr["FMATERIALID"] = row["FMATERIALID"];
                    dr["FBASEUNITID"] = row["FBASEUNITID"];
                    dr["FBASEQTY"] = row["FBASEQTY"];
                    dr["FBOMID"] = row["FBOMID"];
                    dr["FMTONO"] = row["FMTONO"];
                    dr["FAUXPROPID"] = row["FAUXPROPID"];
                    dr["FGENERATEID"] = row["FCOMPUTEID"];
                    dr["FDATE"] = row["FSUPPLYDATE"];

                    #endregion

                    entryTable2.Rows.Add(dr);
                    index++;
                }
                // Entries are bulk inserted into their temp table before the final copy.
                DBUtils.BulkInserts(Context, entryTable2);

                sbSql = new StringBuilder();
                // Both inserts are wrapped in one begin...end block and sent in a single Execute.
                sbSql.AppendLine(@"begin");
                sbSql.AppendFormat(@"insert into t_mrp_reservelink(FID,FFORMID,FMATERIALID,FDEMANDDATE,FGENERATEID,FCOMPUTEID,FDEMANDORGID) select FID,FFORMID,FMATERIALID,FDEMANDDATE,FGENERATEID,FCOMPUTEID,FDEMANDORGID from {0};", idTable).AppendLine();
                // FBASEWILLQTY starts equal to FBASEQTY for every copied entry.
                sbSql.AppendFormat(@"insert into t_mrp_reservelinkentry(FID,FENTRYID,FSUPPLYFORMID,FSUPPLYINTERID,FSUPPLYBILLNO,FSUPPLYENTRYID,FMATERIALID,FBASEUNITID,FBASEQTY,FBOMID,FMTONO,FAUXPROPID,FGENERATEID,FDATE,FBASEWILLQTY) select FID,FENTRYID,FSUPPLYFORMID,FSUPPLYINTERID,FSUPPLYBILLNO,FSUPPLYENTRYID,FMATERIALID,FBASEUNITID,FBASEQTY,FBOMID,FMTONO,FAUXPROPID,FGENERATEID,FDATE,FBASEQTY as FBASEWILLQTY from {0};", eIdTable).AppendLine();
                sbSql.AppendLine("end;");

                //数据查表插入数据
                AppServiceContext.DbUtils.Execute(Context, sbSql.ToString());

                // Both temp tables are dropped before the session scope ends.
                DBUtils.DropSessionTemplateTable(Context, idTable);
                DBUtils.DropSessionTemplateTable(Context, eIdTable);
                #endregion
            }
        }
        #endregion
        #endregion
    }
}
