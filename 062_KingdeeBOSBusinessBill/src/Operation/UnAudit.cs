/*
 * Runs the unaudit status change for one bill or for the rows selected in a list. DoAuthPermission
 * runs first: it stops on a disallowed mobile operation, an empty list selection, or any bill made
 * by splitting another bill. It then calls DoUnAuditAuth, which filters the selected keys by open
 * workflow tasks, function permission and the same-approver rule. The keys that pass go into
 * PassIds, and the rejection messages go into errResult. ExecuteOperation then calls
 * UnAuditIdeaPrompt, which either converts the status at once or opens an idea form whose callback
 * re-enters Operation with _paras filled in. After a successful conversion it resets multi-level
 * approval for the keys that passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Util;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 【操作看板】反审核
    /// </summary>
    public class UnAudit : AbstractStatusConvert
    {
        /// <summary>
        /// 参数
        /// </summary>
        private List<object> _paras;

        /// <summary>
        /// 获取操作实现类的新实例
        /// </summary>
        /// <returns>操作实现类的新实例</returns>
        public override IFormOperation GetNewInstance()
        {
            // A new instance starts with _paras null, so UnAuditIdeaPrompt decides afresh whether
            // to ask for an unaudit idea.
            return new UnAudit();
        }

        /// <summary>
        /// 操作权限验证
        /// </summary>
        protected override bool DoAuthPermission(Kingdee.BOS.Core.DynamicForm.IOperationResult result)
        {
            // 检查手机端操作是否允许(检验手机端操作权限)
            if (!OperationUtils.MobileOperationValidate(this.View, this.FormOperation))
                return false;

            // 用户在没有选中数据，直接点击反审核无法执行操作
            if (this.View is IListView && this.ListView.CurrentSelectedRowInfo == null)
            {
                // Returning false here stops the operation before any bill data is loaded or any
                // permission is checked.
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                return false;
            }

            // 看单据是否有拆分字段，如果有，看是否有拆分源单，如果有，那么是拆单生成的，则不允许执行反审核操作
            List<Field> fields = this.View.BillBusinessInfo.GetFieldList()
                .Where(p => p.ElementType == 41).ToList();
            // Split-origin checks run only when the bill defines at least one field whose
            // ElementType is 41; otherwise control goes straight to DoUnAuditAuth.
            if (fields != null && fields.Count > 0)
            {
                if (this.View is IListView)
                {
                    // 获取列表选择的数据的Id集合
                    List<string> ids = base.ListView.SelectedRowsInfo.Select(p => p.PrimaryKeyValue).Distinct().ToList();
                    // Full objects are loaded because Disa reads entity values on each bill;
                    // duplicate keys from several selected rows of one bill are removed first.
                    DynamicObject[] dyn = BusinessDataServiceHelper.Load(this.View.Context, ids.ToArray(), this.View.BillBusinessInfo.GetDynamicObjectType());

                    foreach (DynamicObject obj in dyn)
                    {
                        if (this.Disa(fields, obj))
                        {
                            // The selected row is found again by matching its key to the loaded
                            // Id, only to show its bill number. The first split bill found aborts
                            // the whole operation, not just that row.
                            ListSelectedRow row = base.ListView.SelectedRowsInfo.Where(p => p.PrimaryKeyValue.Equals(obj["Id"].ToString())).FirstOrDefault();

                            this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("单据编号为【{0}】的单据，是拆分生成的新单，不允许执行反审核操作！", "002012030031240", SubSystemType.BOS), row.BillNo));
                            return false;
                        }
                    }
                }
                else
                {
                    // A bill view checks its in-memory data object, so unsaved values are what get
                    // tested.
                    if (this.Disa(fields, this.View.Model.DataObject))
                    {
                        this.View.ShowWarnningMessage(ResManager.LoadKDString("被拆分生成的新单不允许执行反审核操作！", "002012030031241", SubSystemType.BOS));
                        return false;
                    }
                }
            }
            return DoUnAuditAuth(result);
        }

        /// <summary>
        /// 判断是否是拆分生成的新单据
        /// </summary>
        private bool Disa(List<Field> fields, DynamicObject curData)
        {
            // Returns true when any listed field's entity has a non-blank split-source value,
            // either on the header object or on any row of an entry collection. For example, entry
            // rows whose split-source values are blank and then non-blank give true.
            bool blNo = false;
            foreach (Field field in fields)
            {
                Entity entity = field.Entity;
                if (entity is HeadEntity || entity is SubHeadEntity)
                {
                    // Header and sub-header entities are held as one object under the entity's
                    // property name.
                    DynamicObject dyn = curData[entity.DynamicProperty.Name] as DynamicObject;
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entity.SrcDisaEntityDynamicProperty.GetValue(dyn)))
                    {
                        continue;
                    }
                    blNo = true;
                    break;
                }
                else
                {
                    // Every other entity is treated as a row collection under its property name.
                    DynamicObjectCollection dyns = curData[entity.DynamicProperty.Name] as DynamicObjectCollection;
                    foreach (DynamicObject dyn in dyns)
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(entity.SrcDisaEntityDynamicProperty.GetValue(dyn)))
                        {
                            // This break leaves only the row loop; the outer loop goes on to later
                            // fields, but blNo stays true.
                            blNo = true;
                            break;
                        }
                    }
                }
            }
            return blNo;
        }

        /// <summary>
        /// 执行批量操作
        /// </summary>
        /// <returns>操作结果</returns>
        protected override IOperationResult ExecuteOperation()
        {
            // Only a list fills this key list; for a bill view it stays empty and the single key
            // is read later.
            List<object> ids = new List<object>();

            if (this.View is IListView && base.ListView.SelectedRowsInfo != null)
            {
                foreach (ListSelectedRow row in base.ListView.SelectedRowsInfo)
                {
                    ids.Add(row.PrimaryKeyValue);
                }
            }

            // A null result means the idea form was opened. Its callback re-runs Operation, so the
            // multi-approval reset below happens on that later pass instead.
            var result = UnAuditIdeaPrompt();
            if (result != null && result.IsSuccess)
            {
                var fids = new List<object>();
                var formid = this.View.BillBusinessInfo.GetForm().Id;
                // Only the keys that passed the workflow, permission and same-approver checks are
                // passed on.
                if (this.View is IListView && ids != null)
                    fids = PassIds != null ? PassIds.Cast<object>().ToList() : ids;
                else
                {
                    // A bill view contributes its single primary-key value.
                    var id = this.View.Model.DataObject.DynamicObjectType.PrimaryKey.GetValue(this.View.Model.DataObject);
                    fids.Add(id);
                }
                // Multi-approval data is reset only after the status conversion reported success.
                Kingdee.BOS.Business.Bill.Operation.Workflow.WorkflowHelper.UnAuditMultiApproval(this.View.Context, formid, fids);
            }
            return result;
        }

        /// <summary>
        /// 反审核操作
        /// </summary>
        /// <returns>操作结果</returns>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            // Each bill is converted with the same parameter list that UnAuditIdeaPrompt chose or
            // received from the idea form.
            return ExecuteSingleStatusConvert(_paras, Id);
        }

        /// <summary>
        /// 反审核意见提示
        /// </summary>
        private IOperationResult UnAuditIdeaPrompt()
        {
            IOperationResult opResult = null;
            // _paras is already set on the pass started from the idea form's callback, so the
            // status is converted directly without prompting again.
            if (_paras != null)
            {
                opResult = this.ExecuteStatusConvert(_paras);

                // errResult holds the rows that DoUnAuditAuth rejected; merging them lets the user
                // see those messages next to the conversion result.
                if (errResult != null)
                {
                    Kingdee.BOS.Core.DynamicForm.OperationResultExt.MergeResult(opResult, errResult);
                }

                return opResult;
            }

            StatusConvertItem convert = this.FormOperation.Parmeter as StatusConvertItem;

            // A non-empty IdeaKey on the status-convert parameter means the user must enter an
            // unaudit idea first.
            if (!string.IsNullOrEmpty(convert.IdeaKey))
            {
                var showParam = new BillShowParameter()
                {
                    FormId = "BOS_UnAuditIdea"
                };
                // ShowForm returns before the user answers, so this method returns null. If the
                // form returns no data, for example when cancelled, nothing is converted.
                this.View.ShowForm(showParam, (results) =>
                {
                    var res = results.ReturnData;
                    if (res != null)
                    {
                        // The idea form's return data is used as the parameter list for this
                        // conversion and for every single-bill conversion.
                        _paras = (List<object>)res;
                        opResult = Operation((IOperationResult)null);
                    }
                }
                );
                return null;
            }
            else
            {
                // Storing the default list in _paras makes ExecuteSingleOperation use the same
                // values.
                _paras = new List<object>();
                _paras.Add("2");
                _paras.Add("");
                opResult = this.ExecuteStatusConvert(_paras);
                return opResult;
            }
        }

        /// <summary>
        /// 反审核权限检查
        /// </summary>
        private bool DoUnAuditAuth(IOperationResult result)
        {
            // With no selected keys the check fails without adding any message.
            if (this.SelectedIDs == null || this.SelectedIDs.Count() == 0)
                return false;
            var formName = this.View.BillBusinessInfo.GetForm().Id;
            // Each key linked to an uncompleted workflow instance gets a warning and is left out
            // of the later checks.
            var idsWithProcInst = Workflow.WorkflowHelper.GetIdsWithUnCompletedProc(this.View.Context, formName, this.SelectedIDs);
            foreach (var id in idsWithProcInst)
            {
                result.OperateResult.Add(new OperateResult()
                {
                    Message = ResManager.LoadKDString("单据已关联工作流实例，当前用户不是待办任务的处理人，没有任务处理权限。", "002012030003241", SubSystemType.BOS),
                    PKValue = id,
                    SuccessStatus = false,
                    MessageType = MessageType.Warning
                });
            }
            // Keys are compared as strings. For example, selected {101, 102} with "102" in an open
            // workflow leaves ["101"].
            var ids = this.SelectedIDs.Where(p => !idsWithProcInst.Contains(Convert.ToString(p))).Select(o => o.ToString()).ToList();  //排除已关联工作流中任务的单据
            if (ids.Count == 0)
                return false;
            // When the operation has no permission item, every key left after the workflow filter
            // passes.
            if (string.IsNullOrWhiteSpace(this.FormOperation.PermissionItemId))
            {
                PassIds = ids.ToArray();
                return true;
            }
            // FuncPermissionAuth returns the subset of keys the user may process.
            PassIds = this.FuncPermissionAuth(ids.ToArray());

            // 权限检查
            if (PassIds.Length == 0)
            {
                // Permission messages are added only when no key passed.
                foreach (var opResult in GetPermissionAuthResult())
                    result.OperateResult.Add(opResult);
                return false;
            }

            // 支持审核与反审核不能是同一个人审核
            List<string> invalidIdList = DoAuthIsSamePersonForAuditUnaudit(result);

            // Approver mismatches remove only those bills; the other bills go on.
            if (invalidIdList.Count > 0)
            {
                // 处理无效数据
                foreach (string pk in invalidIdList)
                {
                    OperateResult opResult = new OperateResult()
                    {
                        Message = ResManager.LoadKDString("当前用户不是审核人，不允许反审核该单据。", kdesc: "002012030023865", subSysType: SubSystemType.BOS),
                        PKValue = pk,
                        SuccessStatus = false,
                        MessageType = MessageType.Normal
                    };
                    result.OperateResult.Add(opResult);
                }

                // 其余数据继续操作, 修改要操作的ID列表
                PassIds = PassIds.Where(o => !invalidIdList.Contains(o.ToString())).ToArray();
            }

            if (PassIds.Length == 0)
                return false;

            if (PassIds.Length > 0)
            {
                // The warnings collected so far move into errResult and are cleared from result;
                // UnAuditIdeaPrompt merges them back into the conversion result.
                errResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
                Kingdee.BOS.Core.DynamicForm.OperationResultExt.MergeResult(errResult, result);
                result.OperateResult.Clear();
            }
            return true;
        }

        /// <summary>
        /// 支持审核与反审核不能是同一个人审核
        /// </summary>
        private List<string> DoAuthIsSamePersonForAuditUnaudit(IOperationResult result)
        {
            // Returns the keys of bills in status "C", or with a blank status, whose recorded
            // approver is set and differs from the current user. The rule applies only when the
            // bill's global parameter IsSamePersonForAuditUnaudit is on. Any missing metadata,
            // field or parameter returns an empty list, which means no bill is restricted.
            List<string> invalidIdList = new List<string>();
            if (PassIds == null || PassIds.Count() == 0)
                return invalidIdList;

            if (this.View.Model.BillBusinessInfo == null || this.View.Model.BillBusinessInfo.GetForm() == null)
            {
                return invalidIdList;
            }

            BillStatusField statusField = this.View.BillBusinessInfo.GetBillStatusField();

            if (statusField == null)
            {
                // When no bill status field is declared, the first status field that has a "C"
                // item is used.
                statusField = this.View.BillBusinessInfo.GetFieldList().Find(p => p is BillStatusField && (p as BillStatusField).StatusItems.Any(s => s.StatusValue == "C")) as BillStatusField;
            }

            if (statusField == null)
            {
                return invalidIdList;
            }

            var statusitme = statusField.StatusItems.Where(t => t.StatusValue == "C")
                .FirstOrDefault();
            // The approver is found through the OperationerKey of the "C" status item; without it
            // there is no approver to compare.
            if (statusitme == null || string.IsNullOrEmpty(statusitme.OperationerKey)) //无审核人字段指向,不用处理
            {
                return invalidIdList;
            }
            string operationerKey = statusitme.OperationerKey;

            UserField op = (UserField)this.View.BillBusinessInfo.GetField(operationerKey);
            if (op == null) //审核人字段未定义
            {
                return invalidIdList;
            }

            BillGlobalParameter billGlobalParameter = null;

            // The global parameter comes from the bill model or the list model, depending on the
            // view type.
            if (this.View is IBillView)
            {
                billGlobalParameter = base.BillView.Model.GlobalParameter;
            }

            if (this.View is IListView)
            {
                billGlobalParameter = base.ListView.Model.GlobalParameter;
            }

            if (billGlobalParameter == null) //参数不存在
            {
                return invalidIdList;
            }

            if (!billGlobalParameter.IsSamePersonForAuditUnaudit)
            {
                return invalidIdList;
            }

            Form dyMetadata = this.View.BillBusinessInfo.GetForm();

            QueryBuilderParemeter qbp = new QueryBuilderParemeter();
            qbp.FormId = dyMetadata.Id;
            qbp.BusinessInfo = this.View.BillBusinessInfo;
            qbp.SelectItems.Add(new SelectorItemInfo(dyMetadata.PkFieldName));
            qbp.SelectItems.Add(new SelectorItemInfo(op.Key));
            qbp.SelectItems.Add(new SelectorItemInfo(statusField.Key));
            // String keys are quoted, with single quotes doubled. For example, keys A'1 and B give
            // "pk in ('A''1','B')"; numeric keys are joined without quotes.
            if (dyMetadata.PkFieldType == EnumPkFieldType.STRING)
                qbp.FilterClauseWihtKey = string.Format("{0} in ('{1}')", this.View.BillBusinessInfo.GetForm().PkFieldName, string.Join("','", PassIds.Select(p => Convert.ToString(p).Replace("'", "''"))));
            else
                qbp.FilterClauseWihtKey = string.Format("{0} in ({1})", this.View.BillBusinessInfo.GetForm().PkFieldName, string.Join(",", PassIds));

            DynamicObjectCollection dyns = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, qbp);
            foreach (var dyn in dyns)
            {
                // Columns follow the select order: 0 is the key, 1 is the approver and 2 is the
                // status.
                var state = Convert.ToString(dyn[2]);
                // Bills in any other non-blank status are not subject to the approver rule.
                if (!string.IsNullOrEmpty(state) && state != "C")
                    continue;
                var userId = Convert.ToInt64(dyn[1]);
                // A zero approver means none was recorded, so the bill is not restricted.
                if (userId == 0)
                    continue;
                var id = dyn[0];
                if (this.View.Context.UserId != userId)
                {
                    invalidIdList.Add(id.ToString());
                }
            }
            return invalidIdList;
        }
    }
}
