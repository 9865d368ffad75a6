/*
 * Checks whether the records selected in a bill or list view can be allocated as base data, then
 * opens the allocation dialog and runs the allocation through a progress form. VerifyAllocate must
 * run first. It runs a series of SQL checks: the form must be an allocatable base-data type, every
 * selected key must share one creating organization, and each record must be unallocated, audited
 * and not forbidden. A control policy must also exist for that organization. Along the way it sets
 * CreateOrgId and _checkFields. GetShowAllocateParam reads both to choose and configure the
 * dialog, and ExecAllocate passes the selection and target organizations to the progress form as
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Business.Bill.Operation.Business;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.ServiceHelper;
using System.Data;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 基础资料分配
    /// </summary>
    public class BaseDataAllocate : AbstractAllocateOperation
    {
        /// <summary>
        /// Check-field list read from the control policy in VerifyAllocate; null or blank makes
        /// GetShowAllocateParam open the plain organization picker instead of the wizard.
        /// </summary>
        private string _checkFields;

        /// <summary>
        /// 基础资料分配
        /// </summary>
        /// <param name="view"></param>
        /// <param name="allocate"></param>
        public BaseDataAllocate(IDynamicFormView view, AbstractAllocate allocate) : base(view, allocate) { }

        /// <summary>
        /// 前置校验
        /// </summary>
        /// <returns></returns>
        public override bool VerifyAllocate()
        {
            StringBuilder builder = new StringBuilder();

            #region 业务类型校验
            DataTable dataTable;
            IDBModelService dbService = View.GetService<IDBModelService>();
            dbService.Initialize(View.Model);

            // A list view describes its rows through the bill's BusinessInfo, while a bill view
            // uses its own, so every later table, field and form lookup goes through this choice.
            BusinessInfo dynamicObjectType = View is IListView ? ((IListView)View).BillBusinessInfo : View.BusinessInfo;

            #region SnippetC
            builder = new StringBuilder();
            builder.AppendLine("SELECT t1.FStrategyType,t2.FName FROM t_meta_basedatatype t1");
            builder.AppendLine("     join t_meta_basedatatype_L t2 on t1.FBaseDataTypeID=t2.FBaseDataTypeID");
            // Looks up the base-data type registered under the form id, using the user's locale
            // for the display name that later messages substitute as {0}.
            builder.AppendLine(string.Format("WHERE t1.FBaseDataTypeID='{0}' and t2.FLocaleID={1}", dynamicObjectType.GetForm().Id, View.Context.UserLocale.LCID));
            dataTable = dbService.ExecuteDataSet(builder.ToString()).Tables[0];
            string name;
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                name = dataTable.Rows[0]["FName"].ToString();
                // Only FStrategyType 2 is accepted; any other value rejects the form with a
                // warning, and a missing type row is rejected just below.
                if (Convert.ToInt16(dataTable.Rows[0]["FStrategyType"]) != 2)
                {
                    View.ShowWarnningMessage(string.Format(Resource.ResManager.LoadKDString("选中的【{0}】不是分配型基础资料，不能进行分配操作", "002012030003301", SubSystemType.STA), name));
                    return false;
                }
            }
            else
            {
                View.ShowWarnningMessage(Resource.ResManager.LoadKDString("基础资料不存在！", "002012030003304", SubSystemType.STA));
                return false;
            }
            #endregion

            #endregion

            #region 根据选中记录的主键集批量预读取数据
            string orgName = "";
            // PKIDStrings is spliced verbatim into the IN lists of the following queries, so an
            // empty selection is stopped here rather than producing invalid SQL.
            if (string.IsNullOrWhiteSpace(PKIDStrings))
            {
                View.ShowWarnningMessage(Resource.ResManager.LoadKDString("未选择主键!", "002012030003274", SubSystemType.STA));
                return false;
            }

            builder = new StringBuilder();
            // Reads the creating-organization column and its name, in the default locale, for
            // every selected primary key of the head entity's table.
            builder.AppendLine(string.Format("SELECT {1}.{0}, T_ORG_ORGANIZATIONS_L.FName FROM {1} left join T_ORG_ORGANIZATIONS_L ON {1}.{0} = T_ORG_ORGANIZATIONS_L.FORGID WHERE {2} in ({3}) and T_ORG_ORGANIZATIONS_L.FLOCALEID = {4}",
                                                        dynamicObjectType.GetField(dynamicObjectType.GetForm().CreateOrgFieldKey).FieldName,
                                                        dynamicObjectType.GetEntity(0).TableName,
                                                        dynamicObjectType.GetEntity(0).EntryPkFieldName,
                                                        PKIDStrings,View.Context.DefaultLocale.LCID));

            dataTable = dbService.ExecuteDataSet(builder.ToString()).Tables[0];

            #region 校验选中记录编码一致性
            if (dataTable.Rows.Count > 0)
            {
                // The first row fixes CreateOrgId, and every other row must match it. For example,
                // rows with orgs 100, 100 and 200 fail on the third row, and the whole operation
                // is refused.
                CreateOrgId = Convert.ToInt64(dataTable.Rows[0][0]);
                orgName = dataTable.Rows[0][1] as string;
                foreach (DataRow r in dataTable.Rows)
                {
                    if (CreateOrgId != Convert.ToInt64(r[0].ToString()))
                    {
                        View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("所选{0}来自多个创建组织，无法同时进行分配操作！", "002012030034334", SubSystemType.STA), name));
                        return false;
                    }
                }
            }
            else
            {
                View.ShowWarnningMessage(Resource.ResManager.LoadKDString("未找到对应数据!", "002012030003280", SubSystemType.STA));
                return false;
            }
            #endregion

            // The number field is required because the eligibility query below selects it as
            // column 0 to list offending codes.
            if (string.IsNullOrWhiteSpace(dynamicObjectType.GetForm().NumberFieldKey))
            {
                View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("请在K/3 BOS设计器为{0}配置编码字段，否则无法进行分配。", "002012030034984", SubSystemType.STA), name));
                return false;
            }

            // When the form has no FForbidStatus field, the key stays empty and the query
            // substitutes a constant 'A' column, so the forbidden check can never match.
            Field field = dynamicObjectType.GetField("FForbidStatus");
            string forbidStatusFieldKey = string.Empty;
            if (field != null)
            {
                forbidStatusFieldKey = field.FieldName;
            }
            Field documentStatusField = null;
            // Prefers the form's declared document-status field, falls back to a field named
            // FDocumentStatus, and otherwise leaves the name empty so the query selects a constant
            // 'C'.
            if (!string.IsNullOrEmpty(dynamicObjectType.GetForm().DocumentStatusFieldKey))
            {
                documentStatusField = dynamicObjectType.GetField(dynamicObjectType.GetForm().DocumentStatusFieldKey);
            }
            if (documentStatusField == null)
            {
                documentStatusField = dynamicObjectType.GetField("FDocumentStatus");
            }
            string documentStatusFieldName = string.Empty;
            if ((documentStatusField != null))
            {
                documentStatusFieldName = documentStatusField.FieldName;
            }

            #region 判断是否可以分配
            builder = new StringBuilder();
            // Builds a query that returns only offending records: use org differing from create
            // org, status not 'C', or forbid status 'B'. Columns come back as number, create org,
            // use org, document status and forbid status, in that order. With neither status field
            // present, the condition reduces to create org <> use org.
            string sqlTemplate = string.Concat("SELECT {5}, {3}, {4}",
                                     (!string.IsNullOrWhiteSpace(documentStatusFieldName) ? ", " + documentStatusFieldName : ", 'C' as FDocumentStatus "),
                                     (!string.IsNullOrWhiteSpace(forbidStatusFieldKey) ? ", " + forbidStatusFieldKey : ", 'A' as FForbidStatus "),
                                     " FROM {0} WHERE {1} in ({2}) AND ({3}<>{4} ",
                                     (!string.IsNullOrWhiteSpace(documentStatusFieldName) ? " or " + documentStatusFieldName + " <> 'C' " : ""),
                                     " ",
                                     (!string.IsNullOrWhiteSpace(forbidStatusFieldKey) ? " or " + forbidStatusFieldKey + " = 'B' " : ""),
                                     ") ");
            builder.AppendLine(string.Format(sqlTemplate,
                                             dynamicObjectType.GetEntity(0).TableName,
                                             dynamicObjectType.GetEntity(0).EntryPkFieldName,
                                             PKIDStrings,
                                             dynamicObjectType.GetField(dynamicObjectType.GetForm().CreateOrgFieldKey).FieldName,
                                             dynamicObjectType.GetField(dynamicObjectType.GetForm().UseOrgFieldKey).FieldName,
                                             dynamicObjectType.GetField(dynamicObjectType.GetForm().NumberFieldKey).FieldName));

            dataTable = dbService.ExecuteDataSet(builder.ToString()).Tables[0];
            List<String> modifiedList = new List<String>();
            List<String> forbidList = new List<String>();
            List<string> noauditList = new List<string>();
            // Any returned row means at least one record fails, and both branches below return
            // from here; the policy check further down is reached only when the query returns no
            // rows.
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow r in dataTable.Rows)
                {
                    // Each row is checked against all three conditions independently, so one code
                    // can appear in several lists; Distinct only removes repeats within a single
                    // list.
                    String num = r[0] as String;
                    String documentStatus = r[3] as String;
                    String forbidStatus = r[4] as String;
                    if (Convert.ToInt64(r[1]) != Convert.ToInt64(r[2]))
                    {
                        modifiedList.Add(num);
                    }
                    if (documentStatus != "C")
                    {
                        noauditList.Add(num);
                    }
                    if (forbidStatus == "B")
                    {
                        forbidList.Add(num);
                    }
                }
                // A list view reports every offending code grouped by reason in one combined
                // warning and returns false if any list is non-empty.
                if (View is IListView)
                {
                    bool result = true;
                    StringBuilder other = new StringBuilder();
                    if (modifiedList.Count > 0)
                    {
                        other.AppendLine(string.Format(ResManager.LoadKDString("当前所选{0}中存在分配记录（即：创建组织和使用组织不一致的记录），不能对其再次执行分配。包括以下记录：", "002012030034335", SubSystemType.STA), name));
                        other.AppendLine(string.Format(ResManager.LoadKDString("编码 {0}", "002012030034336", SubSystemType.STA), string.Join(", ", modifiedList.Distinct())));
                        result = false;
                    }
                    if (noauditList.Count > 0)
                    {
                        other.AppendLine(string.Format(ResManager.LoadKDString("当前所选{0}中存在未审核的数据，不能对其执行分配。包括以下记录：", "002012030037292", SubSystemType.STA), name));
                        other.AppendLine(string.Format(ResManager.LoadKDString("编码 {0}", "002012030034336", SubSystemType.STA), string.Join(", ", noauditList.Distinct())));
                        result = false;
                    }
                    if (forbidList.Count > 0)
                    {
                        other.AppendLine(string.Format(ResManager.LoadKDString("当前所选{0}中存在禁用的数据，不能对其执行分配。包括以下记录：", "002012030037293", SubSystemType.STA), name));
                        other.AppendLine(string.Format(ResManager.LoadKDString("编码 {0}", "002012030034336", SubSystemType.STA), string.Join(", ", forbidList.Distinct())));
                        result = false;
                    }
                    if (result == false)
                    {
                        View.ShowWarnningMessage(other.ToString());
                    }
                    return result;
                }
                else
                {
                    // Outside a list view only the first returned row is examined, and the
                    // messages name the record type without listing codes.
                    DataRow r = dataTable.Rows[0];
                    String num = r[0] as String;
                    String documentStatus = r[3] as String;
                    String forbidStatus = r[4] as String;
                    if (Convert.ToInt64(r[1]) != Convert.ToInt64(r[2]))
                    {
                        modifiedList.Add(num);
                    }
                    if (documentStatus != "C")
                    {
                        noauditList.Add(num);
                    }
                    if (forbidStatus == "B")
                    {
                        forbidList.Add(num);
                    }
                    bool result = true;
                    StringBuilder other = new StringBuilder();
                    if (modifiedList.Count > 0)
                    {
                        other.AppendLine(string.Format(ResManager.LoadKDString("当前所选{0}为分配记录（即：创建组织和使用组织不一致的记录），不能对其再次执行分配。", "002012030037319", SubSystemType.STA), name));
                        result = false;
                    }
                    if (noauditList.Count > 0)
                    {
                        other.AppendLine(string.Format(ResManager.LoadKDString("当前所选{0}为未审核的数据，不能对其执行分配。", "002012030037298", SubSystemType.STA), name));
                        result = false;
                    }
                    if (forbidList.Count > 0)
                    {
                        other.AppendLine(string.Format(ResManager.LoadKDString("当前所选{0}为禁用的数据，不能对其执行分配。", "002012030037299", SubSystemType.STA), name));
                        result = false;
                    }
                    if (result == false)
                    {
                        View.ShowWarnningMessage(other.ToString());
                    }
                    return result;
                }

            }
            #endregion
            #endregion

            #region SnippetA
            builder = new StringBuilder();
            // Takes the first control-policy row for this base-data type and creating
            // organization, LEFT JOINed to its target-organization entries so a policy without
            // targets still yields a row.
            builder.AppendLine("SELECT top 1 t1.FCheckFields, t2.FTARGETORGID FROM T_ORG_BDCtrlPolicy t1 ");
            builder.AppendLine("LEFT JOIN T_ORG_BDCTRLTORGENTRY t2 on t1.FPolicyID=t2.FPolicyID");
            builder.AppendLine("JOIN T_META_BASEDATATYPE t3 on t1.FBaseDataTypeID=t3.FBaseDataTypeID");
            builder.AppendLine(string.Format("WHERE t3.FNUMBER= '{0}' and t1.FCreateOrgID={1} and t3.FDATATYPE in (1,2) ", dynamicObjectType.GetForm().Id, CreateOrgId));

            bool existPolicy = false, existTargetOrg = false;
            using (IDataReader reader = DBServiceHelper.ExecuteReader(View.Context, builder.ToString()))
            {
                if (reader.Read())
                {
                    _checkFields = reader["FCheckFields"] as string;
                    existPolicy = true;
                    // FTARGETORGID is DBNull when the LEFT JOIN finds no target entry; only a
                    // positive id counts as a defined target organization.
                    if (!(reader["FTARGETORGID"] is DBNull) && Convert.ToInt64(reader["FTARGETORGID"]) > 0)
                    {
                        existTargetOrg = true;
                    }
                }
                // Closing explicitly inside the using block is harmless; Dispose also releases the
                // reader.
                reader.Close();
            }
            // Without a policy, or with a policy lacking target organizations, allocation stops
            // with a message naming the organization captured from the first selected row.
            if (!existPolicy)
            {
                string msg = string.Format(Resource.ResManager.LoadKDString("{1}不存在创建组织为【{0}】的基础资料控制策略，请通知系统管理员。", "002012030034337", SubSystemType.STA), orgName, name);
                View.ShowWarnningMessage(msg);
                return false;
            }
            if (!existTargetOrg)
            {
                string msg = string.Format(Resource.ResManager.LoadKDString("{1}在创建组织【{0}】的基础资料控制策略，尚未定义分配目标组织，请通知系统管理员!", "002012030034338", SubSystemType.STA), orgName, name);
                View.ShowWarnningMessage(msg);
                return false;
            }
            #endregion

            return true;
        }
        /// <summary>
        /// 获取分配窗口
        /// </summary>
        /// <returns></returns>
        public override BillShowParameter GetShowAllocateParam()
        {
            // Puts the base class's selected rows into the view session under "SelectedRowList"
            // before the allocation form is opened.
            View.Session["SelectedRowList"] = SelectedRowList;

            BillShowParameter para = new BillShowParameter();
            var dynamicObjectType = View is IListView ? ((IListView)View).BillBusinessInfo : View.BusinessInfo;
            para.PKey = "";
            // Depends on VerifyAllocate having run and set _checkFields. Blank opens
            // ORG_AllocateOrg; otherwise ORG_AllocateWizard opens non-modally and receives the
            // check fields and a title suffixed with the wizard label.
            if (string.IsNullOrWhiteSpace(_checkFields))
            {
                para.FormId = "ORG_AllocateOrg";
            }
            else
            {
                para.FormId = "ORG_AllocateWizard";
                para.OpenStyle.ShowType = ShowType.NonModal;
                para.CustomParams.Add("CheckFields", _checkFields);
                para.Caption = (string)View.GetFormTitle() + ResManager.LoadKDString(" - 分配向导", "002012030027618", SubSystemType.STA);
            }
            // These parameters are added for both form ids. OrgFuncs comes from the
            // use-organization field of View.BillBusinessInfo, which must be an OrgField or the
            // cast throws.
            para.CustomParams.Add("Type", "1");
            para.CustomParams.Add("DataType", "1");
            para.CustomParams.Add("SourceFormId", dynamicObjectType.GetForm().Id);
            para.CustomParams.Add("CreateOrgId", CreateOrgId.ToString());
            para.CustomParams.Add("OrgFuncs", ((OrgField)View.BillBusinessInfo.GetField(View.BillBusinessInfo.GetForm().UseOrgFieldKey)).OrgFuncs);
            return para;
        }
        /// <summary>
        /// 执行分配
        /// </summary>
        /// <returns></returns>
        public override IOperationResult ExecAllocate()
        {
            JSONObject json = new JSONObject();
            // Packs the selected keys, creating organization, form id, allocate type 1 and the
            // operation number into the JSON handed to the progress form.
            json.Put("PKID", PKIds);
            json.Put("CREATEORGID", CreateOrgId);
            json.Put("ObjectTypeId", View.BillBusinessInfo.GetForm().Id);
            json.Put("Enu_AllocateType", 1);
            json.Put("OperationNumber", this.Allocate.FormOperation.Operation);
            IOperationResult optionResult = null;
            json.Put("DESTORGID", DestOrgIds);
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            para.FormId = "ORG_AllocateProgress";
            para.OpenStyle.ShowType = ShowType.Modal;
            para.SyncCallBackAction = false;
            // The JSON reaches the progress form only through the session key "JSONParam", so it
            // is stored before ShowForm is called.
            View.Session["JSONParam"] = json;
            // The progress form returns its IOperationResult through ReturnData. AfterAllocate
            // receives it with the destination organizations, and the result is shown directly
            // only when AfterAllocate returns false.
            View.ShowForm(para, (p) =>
            {
                if (p.ReturnData != null)
                {
                    optionResult = p.ReturnData as IOperationResult;
                    bool flag = Allocate.AfterAllocate(optionResult, DestOrgIds);
                    if (!flag)
                    {
                        Allocate.ShowOperationResult(optionResult);
                    }
                }
            });
            // optionResult is assigned only inside the callback, so this returns whatever value it
            // holds when ShowForm returns, possibly null.
            return optionResult;
        }
    }
}
