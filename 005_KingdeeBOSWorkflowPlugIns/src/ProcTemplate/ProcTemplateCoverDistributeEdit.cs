/*
 * Takes one enabled workflow process configuration and overwrites chosen configurations of the
 * same form and process type with its header values, detail rows and per-row activity settings.
 * PreOpenForm must run first: LoadParameter reads the template metadata, loads the source named by
 * the "tmpid" open parameter and caches each source detail row's activity configuration by row
 * index, and the later handlers read these fields. BeforeF7Select limits which configurations can
 * be picked into the FEntity rows, and the tbCoverDistribute button runs DoCoverDistribute, which
 * validates, asks for confirmation and calls ConvertDistribute. That method copies the source onto
 * each target in memory, moves rows referenced by process instances with FSTATUS = 2 to negated
 * ids, saves the targets in a new transaction, then writes the cached activity configurations
 * against the saved rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    [Description("工作流模板配置覆盖分配")]
    [HotUpdate]
    public class ProcTemplateCoverDistributeEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Business metadata of the workflow template form (WFBillConst.Template); used to look up
        /// fields, build object types and save the targets.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.BusinessInfo _tmpInfo;
        /// <summary>
        /// Detail entity FPrcConfigEntity whose rows are the process lines of a configuration; row
        /// order matters because cached activity configurations are matched to rows by index.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.EntityElement.Entity _detailEntity;
        /// <summary>
        /// Looked up from the template metadata in LoadParameter; the "as" casts leave a field null
        /// if its metadata type differs.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.FieldElement.Field _fldNumber;
        private Kingdee.BOS.Core.Metadata.FieldElement.OrgField _fldOrg;
        /// <summary>
        /// FVer base-data field; its RefIDDynamicProperty yields the version id referenced by each
        /// detail row.
        /// </summary>
        private Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField _fldVersion;
        private Kingdee.BOS.Core.Metadata.FieldElement.Field _fldStatus;
        private Kingdee.BOS.Core.Metadata.FieldElement.CreaterField _fldCreater;
        private Kingdee.BOS.Core.Metadata.FieldElement.CreateDateField _fldCreateDate;
        /// <summary>
        /// 原流程配置实体
        /// </summary>
        private DynamicObject _oriTmpObjectData;
        /// <summary>
        /// 缓存原流程配置的环节配置信息
        /// </summary>
        private Dictionary<int, WorkFlowTemplateVersionModel> _dctOriActivityConfig;
        /// <summary>
        /// 当前时间
        /// </summary>
        private DateTime _nowTime;
        private HashSet<long> _withTmpOrgIds = new HashSet<long>();
        /// <summary>
        /// Keys of this form's own entry entity and its organisation field.
        /// </summary>
        private string Entity_Me_Entry = "FEntity";
        private string Field_Me_FOrgId = "FOrgId";
        /// <summary>
        /// Keys in the template form's metadata, used when loading, copying and filtering
        /// configurations.
        /// </summary>
        private string Entity_Tmp_Detail = "FPrcConfigEntity";
        private string Field_Tmp_FNumber = "FNumber";
        private string Field_Tmp_FFormID = "FFormID";
        private string Field_Tmp_FOrgId = "FOrgId";
        private string Field_Tmp_FWithoutOrg = "FWithoutOrg";
        private string Field_Tmp_FEnableStatus = "FEnableStatus";
        private string Field_Tmp_FVer = "FVer";
        private string Field_Tmp_FProcessType = "FProcessType";

        public override void BarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Only the tbCoverDistribute toolbar item is handled here; every click still reaches
            // the base handler first.
            if (e.BarItemKey == "tbCoverDistribute")
            {
                DoCoverDistribute();
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // A null source means LoadParameter found no configuration for the tmpid parameter, so
            // there is nothing to check.
            if (this._oriTmpObjectData == null)
            {
                return;
            }

            // Only an FEnableStatus whose text is "1" counts as enabled; a null value is treated
            // as not enabled.
            if (this._oriTmpObjectData[this.Field_Tmp_FEnableStatus] == null ||
                this._oriTmpObjectData[this.Field_Tmp_FEnableStatus].ToString() != "1")
            {
                //从主窗口框体弹出时
                if (this.View.ParentFormView != null)
                {
                    // The message is raised on the parent view because this view is closed right
                    // after; without a parent the view stays open and DoCoverDistribute repeats
                    // the check.
                    this.View.ParentFormView.ShowErrMessage(ResManager.LoadKDString("流程配置不是启用状态，不能分配。", "00215573030036901", SubSystemType.WF),
                        "", MessageBoxType.Notice);
                    this.View.Close();
                }
                else
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("流程配置不是启用状态，不能分配。", "00215573030036901", SubSystemType.WF),
                        "", MessageBoxType.Notice);
                }
                return;

            }

        }

        #region 业务过程

        /// <summary>
        /// 覆盖分配工作流配置
        /// </summary>
        private void DoCoverDistribute()
        {

            if (this._oriTmpObjectData == null)
            {
                return;
            }

            // The status is checked again here because a view opened without a parent is not
            // closed by AfterBindData.
            if (this._oriTmpObjectData[this.Field_Tmp_FEnableStatus] == null ||
                this._oriTmpObjectData[this.Field_Tmp_FEnableStatus].ToString() != "1")
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("流程配置不是启用状态，不能分配。", "00215573030036901", SubSystemType.WF),
                    "", MessageBoxType.Notice);
                return;

            }

            string templateId = this._oriTmpObjectData["Id"].ToString();
            // Each FEntity row holds one picked target configuration; FTemplateId_Id is the id
            // behind the base-data reference and "0" marks a row left empty, so ids
            // "101","0","102" become ["101","102"].
            DynamicObjectCollection objs = this.Model.DataObject[this.Entity_Me_Entry] as DynamicObjectCollection;

            string[] targetTemplateIds = null;
            if (!ListUtils.IsEmpty(objs))
            {
                targetTemplateIds = objs
                    .Select(r =>
                    {
                        return r["FTemplateId_Id"].ToString();
                    }).Where(r => r != "0").ToArray();
            }

            #region 操作验证

            // Covers both an entry with no rows, where targetTemplateIds stays null, and rows that
            // were all left empty.
            if (ListUtils.IsEmpty(targetTemplateIds))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要覆盖分配的流程配置", "00215573030036902", SubSystemType.WF),
                    "", MessageBoxType.Notice);
                return;
            }

            #endregion

            // The copy runs only from the OK callback; the lambda captures templateId and
            // targetTemplateIds as they were when the prompt was shown.
            this.View.ShowWarnningMessage(
                ResManager.LoadKDString("是否覆盖分配？", "00215573030036903", SubSystemType.WF),
                ResManager.LoadKDString("是否覆盖分配？", "00215573030036903", SubSystemType.WF),
                MessageBoxOptions.OKCancel,
                (messageBoxResult) =>
                {
                    if (messageBoxResult == MessageBoxResult.OK)
                    {
                        ConvertDistribute(templateId, targetTemplateIds);
                    }

                }, MessageBoxType.Advise);

        }

        /// <summary>
        /// 覆盖分配
        /// </summary>
        /// <param name="sourceTemplateId">工作流配置来源</param>
        /// <param name="targetTemplateIds">工作流配置目标集合</param>
        private void ConvertDistribute(string sourceTemplateId, string[] targetTemplateIds)
        {
            BaseDataField fldFormId = this._tmpInfo.GetField(Field_Tmp_FFormID) as BaseDataField;
            // The form identity is read through the reference-id property of FFormID, giving the
            // referenced form id rather than the referenced object.
            string sourceFormIdentity = Convert.ToString(fldFormId.RefIDDynamicProperty.GetValue(this._oriTmpObjectData));

            //获取流程类型条件
            Field fldProcessType = this._tmpInfo.GetField(Field_Tmp_FProcessType);
            string sourceProcessType = Convert.ToString(fldProcessType.DynamicProperty.GetValue(this._oriTmpObjectData));

            // A fresh copy of the source is loaded only to read its Number for the log text;
            // copying uses _oriTmpObjectData loaded when the form opened.
            var sourceTemplateObj = BusinessDataServiceHelper.LoadSingle(this.Context, sourceTemplateId,
                _tmpInfo.GetDynamicObjectType(), null);

            #region 目标配置数据获取

            var filter = new QueryBuilderParemeter();
            filter.FormId = WFBillConst.Template;
            filter.BusinessInfo = _tmpInfo;
            filter.FilterClauseWihtKey =
                $@" {Field_Tmp_FFormID} = '{EscapeSqlValue(sourceFormIdentity)}' and FPROCESSTYPE = '{EscapeSqlValue(sourceProcessType)}' AND fforbidstatus <> '2'";

            // Targets are loaded by primary key from the ids picked in FEntity.
            var arrDstTmp = BusinessDataServiceHelper.Load(
                this.Context, targetTemplateIds, _tmpInfo.GetDynamicObjectType());

            #endregion

            // Each target object is overwritten in memory only; nothing reaches the database until
            // the save below.
            arrDstTmp.ToList().ForEach(targetTmp =>
            {
                #region 复制来源流程配置数据到目标流程配置上

                CopyTemplate(targetTmp);

                #endregion
            });

            string strSourceTemplate = sourceTemplateObj["Number"].ToString();
            // The log text names the source number and the comma-joined target numbers, e.g.
            // source T01 with targets T02 and T03 gives T01 and "T02,T03".
            string strTargetTemplate = string.Join(",", arrDstTmp.Select(r => { return r["Number"].ToString(); }));
            string strmsg =string.Format(ResManager.LoadKDString("覆盖分配流程配置{0}到{1}", "00215573030036904", SubSystemType.WF),strSourceTemplate,strTargetTemplate);

            //流程配置修改管控日志
            var log = new LogObject();
            // The log entry is filed under the source's form identity and id and is written before
            // the save, so it is recorded whatever the save outcome.
            log.ObjectTypeId = sourceFormIdentity;
            log.pkValue = sourceTemplateId;
            log.SubSystemId = "WF";
            log.Environment = OperatingEnvironment.Service;
            log.OperateName = ResManager.LoadKDString("覆盖分配", "00215573030036905", SubSystemType.WF);
            log.Description = strmsg;
            Kingdee.BOS.Workflow.Contracts.ServiceFactory.GetService<ILogService>(this.Context).WriteLog(this.Context, log);
            // Taken once from the server clock so every activity configuration saved below gets
            // the same create and modify time.
            _nowTime = TimeServiceHelper.GetSystemDateTime(this.Context);
            IOperationResult checkOptionResult = null;
            // A new transaction makes the reference moves and the save commit together; if
            // Complete is not reached the scope is disposed without committing.
            using (CommonTransactionScope trans =
                new CommonTransactionScope(System.Transactions.TransactionScopeOption.RequiresNew))
            {
                //先处理引用的流程配置数据
                SaveRefrenceTemplateDetails(targetTemplateIds);
                checkOptionResult = BusinessDataServiceHelper.Save(
                    this.Context, _tmpInfo, arrDstTmp.ToArray(), OperateOption.Create(), "Save");
                // The transaction completes when at least one target saved, so a batch where only
                // some targets fail still commits.
                if (checkOptionResult.SuccessDataEnity != null && checkOptionResult.SuccessDataEnity.Any())
                {
                    trans.Complete();
                }
            }

            // Validation errors are appended as failed OperateResult entries so the batch tips
            // dialog lists them with the other results.
            foreach (var ite in checkOptionResult.ValidationErrors)
            {
                checkOptionResult.OperateResult.Add(new OperateResult()
                {
                    SuccessStatus = false,
                    MessageType = MessageType.Default,
                    Message = ite.Message
                });
            }

            // Activity configurations are written after the transaction and only for targets that
            // saved, because they need the detail ids assigned by the save.
            if (checkOptionResult.SuccessDataEnity != null && checkOptionResult.SuccessDataEnity.Any())
            {
                foreach (DynamicObject dy in checkOptionResult.SuccessDataEnity)
                {
                    SaveNewActivityConfig(dy);
                }
            }

            this.View.ShowOperateResult(checkOptionResult.OperateResult, "BOS_BillBatchTips");



        }
        /// <summary>
        /// 删除引用的模板引擎的实体数据
        /// </summary>
        /// <param name="templateIds">模板引擎id集合</param>
        private void SaveRefrenceTemplateDetails(string[] templateIds)
        {
            //删除引用的流程配置业务实体
            string fg = @"DELETE FROM T_WF_PRCCUSTOMIZEDCONFIG WHERE FTMPDETAILID < 0 AND FTMPDETAILID IN (
                            SELECT A.FTMPDETAILID FROM T_WF_PRCCUSTOMIZEDCONFIG A WHERE A.FTMPDETAILID < 0 
                                AND NOT EXISTS(SELECT 1 FROM T_WF_PROCINST B WHERE B.FTMPDETAILID = A.FTMPDETAILID AND B.FSTATUS = 2)
                        )";
            // Removes customized configuration rows already moved to a negative detail id by an
            // earlier run once no process instance with FSTATUS = 2 still uses that detail id.
            DBServiceHelper.Execute(this.Context, fg);

            //删除引用的流程配置发起配置业务实体
            string fgp = @"DELETE FROM T_WF_PRCLAUNCHCONFIG WHERE FTMPDETAILID < 0 AND FTMPDETAILID IN (
                            SELECT A.FTMPDETAILID FROM T_WF_PRCLAUNCHCONFIG A WHERE A.FTMPDETAILID < 0 
                                AND NOT EXISTS(SELECT 1 FROM T_WF_PROCINST B WHERE B.FTMPDETAILID = A.FTMPDETAILID AND B.FSTATUS = 2)
                        )";
            // Same cleanup for launch configuration rows with a negative detail id.
            DBServiceHelper.Execute(this.Context, fgp);

            // Ids are parsed as int, so a non-numeric id throws here, inside the transaction.
            var listTmpIds = templateIds.Select(r => { return int.Parse(r); }).ToList();
            listTmpIds.ForEach(templateId =>
            {
                // Collects the positive detail ids still used by this template's process instances
                // with FSTATUS = 2.
                var strSql = "SELECT DISTINCT FTMPDETAILID FROM T_WF_PROCINST WHERE FTMPID = @FTMPID AND FSTATUS = 2 and FTMPDETAILID > 0";
                int[] templateDetailIds = DBServiceHelper.ExecuteDynamicObject(
                    this.Context, strSql, null, null, System.Data.CommandType.Text, new SqlParam("@FTMPID", KDDbType.AnsiString, templateId)).Select(dyo =>
                    {
                        return int.Parse(dyo["FTMPDETAILID"].ToString());
                    }).ToArray();

                // Each such detail id is negated in three tables so these instances and their
                // configuration rows stay linked to each other but no longer to the template's
                // detail rows, which the save replaces. Example: template 100 with detail 7 in use
                // gives instance FTMPDETAILID -7 and config rows with FTMPID -100 and FTMPDETAILID
                // -7.
                templateDetailIds.ToList().ForEach(templateDetailId =>
                {
                    //修改引用的流程配置业务实体行编码
                    string strSqlDt = "update T_WF_PROCINST set FTMPDETAILID = @NEWFTMPDETAILID where FTMPID = @FTMPID AND FTMPDETAILID = @FTMPDETAILID AND FSTATUS = 2";
                    var lstSqlDTParams = new List<SqlParam>() {
                            new SqlParam("@NEWFTMPDETAILID", KDDbType.AnsiString, -templateDetailId),
                            new SqlParam("@FTMPID", KDDbType.AnsiString, templateId),
                            new SqlParam("@FTMPDETAILID", KDDbType.AnsiString, templateDetailId),
                        };
                    DBServiceHelper.Execute(this.Context, strSqlDt, lstSqlDTParams);

                    //修改引用的流程配置业务配置
                    string strSqlct = "update T_WF_PRCCUSTOMIZEDCONFIG set FTMPDETAILID = @NEWFTMPDETAILID, FTMPID = @NEWFTMPID where FTMPID = @FTMPID AND FTMPDETAILID = @FTMPDETAILID";
                    // Unlike the instance rows, configuration rows also get a negated template id,
                    // which keeps them out of lookups by the real template id.
                    var lstSqlParams = new List<SqlParam>() {
                            new SqlParam("@NEWFTMPDETAILID", KDDbType.AnsiString, -templateDetailId),
                            new SqlParam("@NEWFTMPID", KDDbType.AnsiString, -templateId),
                            new SqlParam("@FTMPID", KDDbType.AnsiString, templateId),
                            new SqlParam("@FTMPDETAILID", KDDbType.AnsiString, templateDetailId),
                        };
                    DBServiceHelper.Execute(this.Context, strSqlct, lstSqlParams);

                    //修改引用的流程配置发起配置
                    string strSqllct = "update T_WF_PRCLAUNCHCONFIG set FTMPDETAILID = @NEWFTMPDETAILID, FTMPID = @NEWFTMPID where FTMPID = @FTMPID AND FTMPDETAILID = @FTMPDETAILID";
                    var lstLaunchSqlParams = new List<SqlParam>() {
                            new SqlParam("@NEWFTMPDETAILID", KDDbType.AnsiString, -templateDetailId),
                            new SqlParam("@NEWFTMPID", KDDbType.AnsiString, -templateId),
                            new SqlParam("@FTMPID", KDDbType.AnsiString, templateId),
                            new SqlParam("@FTMPDETAILID", KDDbType.AnsiString, templateDetailId),
                        };
                    DBServiceHelper.Execute(this.Context, strSqllct, lstLaunchSqlParams);
                });
            });
        }

        /// <summary>
        /// 复制流程配置到目标配置
        /// </summary>
        /// <param name="newTmp">目标流程配置</param>
        private void CopyTemplate(DynamicObject newTmp)
        {

            #region 复制主体

            DynamicObjectType objType = _tmpInfo.GetDynamicObjectType();
            // Excluded header keys keep the target's own id, organisation, form, number, template
            // type, creator, modifier, dates and enable status; every other simple property takes
            // the source value.
            string[] unCopyKeys = new string[]
            {
                "Id",
                "OrgId_Id", "OrgId", "FormID_Id", "FormID", "Number",
                "TemplateType_Id", "TemplateType",
                "CreatorId_Id", "CreatorId", "ModifierId_Id", "ModifierId", "FModifyDate",
                "CreateDate",
                "FEnableStatus"
            };
            foreach (DynamicProperty property in objType.Properties)
            {
                // Collection properties such as the detail entity are skipped here and rebuilt
                // below.
                if (property is ICollectionProperty)
                {
                    continue;
                }

                if (unCopyKeys.Contains(property.Name))
                {
                    continue;
                }

                property.SetValue(newTmp, property.GetValue(this._oriTmpObjectData));
            }

            #endregion

            #region 复制业务流程配置

            DynamicObjectCollection tmpDetails = _detailEntity.DynamicProperty.GetValue(this._oriTmpObjectData) as DynamicObjectCollection;
            DynamicObjectCollection newTmpDetails = _detailEntity.DynamicProperty.GetValue(newTmp) as DynamicObjectCollection;

            // Target detail rows are dropped and rebuilt from the source in the same order, which
            // is what lets SaveNewActivityConfig match rows by index.
            newTmpDetails.Clear();
            foreach (DynamicObject tmpDetail in tmpDetails)
            {
                DynamicObject newTmpDetail = new DynamicObject(_detailEntity.DynamicObjectType);
                foreach (DynamicProperty property in _detailEntity.DynamicObjectType.Properties)
                {
                    // Collection properties of a detail row are not copied, so any nested entries
                    // of the new row stay empty.
                    if (property is ICollectionProperty)
                    {
                        continue;
                    }

                    property.SetValue(newTmpDetail, property.GetValue(tmpDetail));
                }

                // Index 0 is the row's primary key; setting it to 0 makes the save treat the row
                // as new and assign a fresh id.
                newTmpDetail[0] = 0;
                newTmpDetails.Add(newTmpDetail);
            }

            #endregion
        }
        public override void PreOpenForm(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.PreOpenFormEventArgs e)
        {
            // Runs before the form is built, so every field the other handlers read is set here.
            LoadParameter(e.Context, e.OpenParameter);
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Applies only to the FTemplateId lookup in the entry rows.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FTemplateId"))
            {
                BaseDataField fldFormId = this._tmpInfo.GetField(Field_Tmp_FFormID) as BaseDataField;
                string sourceFormIdentity = Convert.ToString(fldFormId.RefIDDynamicProperty.GetValue(this._oriTmpObjectData));
                //排除当前流程配置
                string templateId = this._oriTmpObjectData["Id"].ToString();
                //获取流程类型条件
                Field fldProcessType = this._tmpInfo.GetField(Field_Tmp_FProcessType);
                string sourceProcessType = Convert.ToString(fldProcessType.DynamicProperty.GetValue(this._oriTmpObjectData));
                // Candidates must share the source's form id and process type, exclude the source
                // itself by FTMPID and have fforbidstatus other than '2'; each value is quoted
                // through EscapeSqlValue.
                e.ListFilterParameter.Filter = $@" FFormId = '{EscapeSqlValue(sourceFormIdentity)}' and FPROCESSTYPE = '{EscapeSqlValue(sourceProcessType)}' AND FTMPID  <> '{EscapeSqlValue(templateId)}' AND fforbidstatus <> '2'";
                e.ListFilterParameter.IsMegerListFilter = false;
                ListShowParameter showParameter = e.DynamicFormShowParameter as ListShowParameter;
                // The list opens on the default scheme with the preset filter scheme cleared and
                // IsShowUsed set.
                showParameter.FilterSchemeId = string.Empty;
                showParameter.IsUseDefaultScheme = true;
                showParameter.IsShowUsed = true;
                // Passes IsCoverDistributeF7Select = true to the opened list as a custom
                // parameter.
                e.SetCustomParameter("IsCoverDistributeF7Select", true);
            }
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, e.g. a'b
            // becomes a''b; null is returned as null and interpolates as empty text.
            return value == null ? value : value.Replace("'", "''");
        }

        private string BuildOrgFilter()
        {
            string result = string.Empty;

            return result;
        }
        #endregion

        #region 数据保存过程

        /// <summary>
        /// 保存环节设置
        /// </summary>
        /// <param name="newTmp">实体</param>
        private void SaveNewActivityConfig(DynamicObject newTmp)
        {

            DynamicObjectCollection newTmpRows = _detailEntity.DynamicProperty.GetValue(newTmp) as DynamicObjectCollection;
            // Row i of the saved target corresponds to row i of the source because CopyTemplate
            // rebuilt the rows in source order.
            for (int i = 0; i < newTmpRows.Count; i++)
            {
                DynamicObject newTmpRow = newTmpRows[i];
                WorkFlowTemplateVersionModel oriModel = null;
                // TryGetValue leaves oriModel null when no configuration was cached for that
                // index, and the row is then skipped.
                _dctOriActivityConfig.TryGetValue(i, out oriModel);
                if (oriModel != null)
                {
                    WorkFlowTemplateVersionModel newModel = CopyActivityConfig(newTmp, newTmpRow, oriModel);
                    // Each row's configuration is saved by its own call, outside the earlier
                    // transaction.
                    WorkflowTemplateServiceHelper.SaveVerConfigModel(newModel, this.Context);
                }

            }
        }


        /// <summary>
        /// 复制环节配置到新表单
        /// </summary>
        /// <param name="newTmp"></param>
        /// <param name="newRow"></param>
        /// <param name="oldModel"></param>
        /// <returns></returns>
        private WorkFlowTemplateVersionModel CopyActivityConfig(DynamicObject newTmp, DynamicObject newRow, WorkFlowTemplateVersionModel oldModel)
        {
            WorkFlowTemplateVersionModel result = new WorkFlowTemplateVersionModel();
            // Index 0 of the saved header and row is the primary key, so the model points at the
            // ids produced by the save rather than the source's.
            result.TmpID = Convert.ToInt64(newTmp[0]);
            result.TmpDetail = Convert.ToInt64(newRow[0]);
            // The version id comes from the copied row, so it matches the version of the source
            // row whose activities are copied.
            result.VerID = Convert.ToString(_fldVersion.RefIDDynamicProperty.GetValue(newRow));
            result.CreatTime = this._nowTime;
            result.CreatUser = this.Context.UserId.ToString();
            result.ModifiedTime = this._nowTime;
            result.ModifiedUser = this.Context.UserId.ToString();

            // Only the activity id and configuration XML are carried over; other properties of
            // each new activity keep their defaults.
            foreach (Models.ActivityConfig oldAc in oldModel.ActivityCollection)
            {
                Models.ActivityConfig newAc = new Models.ActivityConfig();
                newAc.ActivityID = oldAc.ActivityID;
                newAc.ActivityConfigXML = oldAc.ActivityConfigXML;
                result.ActivityCollection.Add(newAc);
            }
            return result;
        }
        #endregion

        private void LoadParameter(Kingdee.BOS.Context ctx, DynamicFormOpenParameter para)
        {
            // Template form metadata; its business info drives every field and entity lookup in
            // this plug-in.
            FormMetadata md = MetaDataServiceHelper.Load(ctx, WFBillConst.Template, true) as FormMetadata;
            _tmpInfo = md.BusinessInfo;

            _detailEntity = _tmpInfo.GetEntity(Entity_Tmp_Detail);
            _fldNumber = _tmpInfo.GetField(Field_Tmp_FNumber);
            _fldOrg = _tmpInfo.GetField(Field_Tmp_FOrgId) as OrgField;
            _fldVersion = _tmpInfo.GetField(Field_Tmp_FVer) as BaseDataField;
            _fldStatus = _tmpInfo.GetField(Field_Tmp_FEnableStatus);
            _fldCreater = _tmpInfo.GetField("FCreatorId") as CreaterField;
            _fldCreateDate = _tmpInfo.GetField("FCreateDate") as CreateDateField;

            // The source id comes from the tmpid custom open parameter; if nothing loads, the
            // activity cache stays unset and the handlers return early.
            string tmpId = Convert.ToString(para.GetCustomParameter("tmpid"));
            this._oriTmpObjectData = BusinessDataServiceHelper.LoadSingle(ctx, tmpId,
                _tmpInfo.GetDynamicObjectType(), null);
            if (this._oriTmpObjectData == null)
            {
                return;
            }

            //缓存原始环节的配置数据
            this._dctOriActivityConfig = new Dictionary<int, WorkFlowTemplateVersionModel>();
            DynamicObjectCollection tmpDetails = _detailEntity.DynamicProperty.GetValue(this._oriTmpObjectData) as DynamicObjectCollection;

            if (tmpDetails != null)
            {
                for (int i = 0; i < tmpDetails.Count; i++)
                {
                    DynamicObject tmpDetail = tmpDetails[i];
                    // tmpId1 is the detail row's primary key; together with the row's version id
                    // it fetches the stored activity configuration of that row.
                    long tmpId1 = Convert.ToInt64(tmpDetail[0]);

                    string tmpVerId = Convert.ToString(_fldVersion.RefIDDynamicProperty.GetValue(tmpDetail));
                    var tmpModel = WorkflowTemplateServiceHelper.GetVerConfigModel(tmpId1, tmpVerId, ctx);
                    // Keyed by row index, not detail id, because target rows get new ids when
                    // saved.
                    _dctOriActivityConfig.Add(i, tmpModel);
                }
            }
        }
    }
}
