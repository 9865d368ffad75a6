/*
 * Checks whether cancel-allocation may proceed for a base-data form, then launches it.
 * VerifyAllocate runs a fixed series of database checks on the form's metadata and the selected
 * keys. It stops at the first failure with a notice. On the way it sets CreateOrgId, which
 * GetShowAllocateParam and ExecAllocate both pass on, so VerifyAllocate has to succeed before
 * either is used. ExecAllocate puts the selected keys, creating org and DestOrgIds into a JSON
 * object in the view session, then opens the progress form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using System.Text;
using Kingdee.BOS.Util;
using Kingdee.BOS.Business.Bill.Operation.Business;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 基础资料取消下发、分配
    /// </summary>
    public class BaseDataCancelAllocate : AbstractAllocateOperation
    {
        /// <summary>
        /// Filled from the FCheckFields column of the first matching control-policy row during
        /// VerifyAllocate.
        /// </summary>
        private string _checkFields;

        public BaseDataCancelAllocate(IDynamicFormView view, AbstractAllocate allocate) : base(view, allocate)
        {
        }

        /// <summary>
        /// Returns true only when every check passes: the form's type exists with strategy type 2,
        /// keys are selected, all selected rows share one creating org, a number field is
        /// configured, no selected row has a creating org different from its use org, and the
        /// creating org has a control policy with a target org.
        /// </summary>
        public override bool VerifyAllocate()
        {
            // A list view keeps the bill's BusinessInfo in BillBusinessInfo, while a bill view
            // uses its own, so both views query the same tables.
            BusinessInfo bizInfo = (this.View is IListView) ? ((IListView)(this.View)).BillBusinessInfo : this.View.BusinessInfo;
            StringBuilder sb = new StringBuilder();
            #region 当前是否为分配型基础资料
            // The data service is initialized with the model before any of the queries below run
            // on it.
            var dbService = this.View.GetService<IDBModelService>();
            //数据层初始化
            dbService.Initialize(View.Model);
            sb = new StringBuilder();
            sb.AppendLine("SELECT t1.FStrategyType,t2.FName FROM t_meta_basedatatype t1");
            sb.AppendLine("     join t_meta_basedatatype_L t2 on t1.FBaseDataTypeID=t2.FBaseDataTypeID");
            // The form Id is used as the base data type ID; the type name is read in the user's
            // locale so that later messages show it.
            sb.AppendLine(string.Format("WHERE t1.FBaseDataTypeID='{0}' and t2.FLocaleID={1}", bizInfo.GetForm().Id, this.View.Context.UserLocale.LCID));
            DataTable dtMetaBsaeDataType = dbService.ExecuteDataSet(sb.ToString()).Tables[0];

            string baseDataName = "";
            // No row means the form has no registered base data type, which ends the check.
            if (dtMetaBsaeDataType != null && dtMetaBsaeDataType.Rows.Count > 0)
            {
                baseDataName = dtMetaBsaeDataType.Rows[0]["FName"].ToString();
                // Any strategy type other than 2 is rejected with the not-allocation-type warning.
                // baseDataName is read first so the message can name the type.
                if(Convert.ToInt16(dtMetaBsaeDataType.Rows[0]["FStrategyType"]) != 2)
                {
                    this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("选中的【{0}】不是分配型基础资料，不能进行取消分配操作", "002012030003310", SubSystemType.BOS), baseDataName), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                    return false;
                }
            }
            else
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("基础资料不存在！", "002012030003304", SubSystemType.BOS), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }
            #endregion

            // Display name of the creating org, used only in the control-policy warnings further
            // down.
            string createOrg = "";

            //必须选择主键
            if (string.IsNullOrWhiteSpace(PKIDStrings))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("未选择主键!", "002012030003274", SubSystemType.BOS), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }

            sb = new StringBuilder();
            // Reads each selected header row's creating-org column with that org's name in the
            // default locale. PKIDStrings is inserted directly as the IN list.
            sb.AppendLine(string.Format("SELECT {1}.{0}, T_ORG_ORGANIZATIONS_L.FName FROM {1} left join T_ORG_ORGANIZATIONS_L ON {1}.{0} = T_ORG_ORGANIZATIONS_L.FORGID WHERE {2} in ({3}) and T_ORG_ORGANIZATIONS_L.FLOCALEID = {4}", bizInfo.GetField(bizInfo.GetForm().CreateOrgFieldKey).FieldName, bizInfo.GetEntity(0).TableName, bizInfo.GetEntity(0).EntryPkFieldName, PKIDStrings, this.View.Context.DefaultLocale.LCID));
            DataTable dt = dbService.ExecuteDataSet(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // The first row's org becomes CreateOrgId and every row must match it. For
                // example, orgs 100001, 100001, 100002 fail at the third row.
                CreateOrgId = Convert.ToInt64(dt.Rows[0][0]);//创建组织ID
                createOrg = dt.Rows[0][1] as string;//创建组织名称
                foreach (DataRow row in dt.Rows)
                {
                    if (this.CreateOrgId != Convert.ToInt64(row[0].ToString()))
                    {
                        this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("所选{0}来自多个创建组织，无法同时进行取消分配操作！", "002012030035144", SubSystemType.BOS), baseDataName), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                        return false;
                    }
                }
            }
            else
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("未找到对应数据!", "002012030003280", SubSystemType.BOS), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }

            ///要取消的资料数据中是否有属于分配性数据的。
            ///取消的数据必须都是本组织创建，未分配的数据
            if (String.IsNullOrWhiteSpace(bizInfo.GetForm().NumberFieldKey))
            {
                // The number field is needed because the next query reports offending records by
                // their number.
                this.View.ShowWarnningMessage(string.Format(ResManager.LoadKDString("请在K/3 BOS设计器为{0}配置编码字段，否则无法进行取消分配。", "002012030034983", SubSystemType.BOS), baseDataName), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }
            sb = new StringBuilder();
            // Selects the numbers of selected rows whose creating-org column differs from their
            // use-org column. Any such row blocks the whole cancel.
            sb.AppendLine(string.Format("SELECT {5} FROM {0} WHERE {1} in ({2}) AND {3}<>{4} ", bizInfo.GetEntity(0).TableName, bizInfo.GetEntity(0).EntryPkFieldName, PKIDStrings, bizInfo.GetField(bizInfo.GetForm().CreateOrgFieldKey).FieldName, bizInfo.GetField(bizInfo.GetForm().UseOrgFieldKey).FieldName, bizInfo.GetField(bizInfo.GetForm().NumberFieldKey).FieldName));
            dt = dbService.ExecuteDataSet(sb.ToString()).Tables[0];
            var numList = new List<string>();
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    var num = row[0] as string;
                    numList.Add(num);
                }

                // A list view reports the distinct numbers found. A bill view holds one record, so
                // it shows a single message instead.
                if (this.View is IListView)
                {
                    if (numList.Count > 0)
                    {
                        var msg = new StringBuilder();
                        //当前所选XXX中存在分配记录（即：创建组织和使用组织不一致的记录），不能对其执行取消分配。包括以下记录：
                        msg.AppendLine(string.Format(ResManager.LoadKDString("当前所选{0}中存在分配记录（即：创建组织和使用组织不一致的记录），不能对其执行取消分配。包括以下记录：", "002012030034982", SubSystemType.BOS), baseDataName));
                        msg.AppendLine(string.Format(ResManager.LoadKDString("编码 {0}", "002012030034336", SubSystemType.BOS), string.Join(", ", numList.Distinct())));

                        this.View.ShowWarnningMessage(msg.ToString(), "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                        return false;
                    }
                }
                else
                {
                    //当前物料是分配记录（即：创建组织和使用组织不一致的记录），不能对其执行取消分配
                    var msg = string.Format(ResManager.LoadKDString("当前{0}是分配记录（即：创建组织和使用组织不一致的记录），不能对其执行取消分配。", "002012030036733", SubSystemType.BOS), baseDataName);
                    this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                    return false;
                }
            }

            //在下发之前需要先找到对应的控制策略（创建组织的基础资料控制策略）
            sb = new StringBuilder();
            // Only the first row is read. The LEFT JOIN keeps a policy that has no target-org
            // entries, in which case FTARGETORGID comes back as DBNull.
            sb.AppendLine("SELECT top 1 t1.FCheckFields, t2.FTARGETORGID FROM T_ORG_BDCtrlPolicy t1 ");
            sb.AppendLine("LEFT JOIN T_ORG_BDCTRLTORGENTRY t2 on t1.FPolicyID=t2.FPolicyID");
            sb.AppendLine("JOIN T_META_BASEDATATYPE t3 on t1.FBaseDataTypeID=t3.FBaseDataTypeID");
            // The policy is matched by the form Id as the base data type number, by CreateOrgId,
            // and by data type 1 or 2.
            sb.AppendLine(string.Format("WHERE t3.FNUMBER= '{0}' and t1.FCreateOrgID={1} and t3.FDATATYPE in (1,2) ", bizInfo.GetForm().Id, CreateOrgId));
            bool isHasPolicy = false;
            bool isHasTargetOrgs = false;
            using (var reader = DBServiceHelper.ExecuteReader(this.View.Context, sb.ToString()))
            {
                if (reader.Read())
                {
                    this._checkFields = reader["FCheckFields"] as string;
                    isHasPolicy = true;
                    // A target org counts only when the value is non-null and greater than zero.
                    if (!(reader["FTARGETORGID"] is System.DBNull) && Convert.ToInt64(reader["FTARGETORGID"]) > 0)
                    {
                        isHasTargetOrgs = true;
                    }
                }
                reader.Close();
            }
            if (!isHasPolicy)
            {
                // In the format, {0} is the creating org's name and {1} is the base data name.
                var msg = string.Format(ResManager.LoadKDString("{1}不存在创建组织为【{0}】的基础资料控制策略，请通知系统管理员。", "002012030034337", SubSystemType.BOS), createOrg, baseDataName);
                this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }
            if (!isHasTargetOrgs)
            {
                var msg = string.Format(ResManager.LoadKDString("{1}在创建组织【{0}】的基础资料控制策略，尚未定义分配目标组织，请通知系统管理员!", "002012030034338", SubSystemType.BOS), createOrg, baseDataName);
                this.View.ShowWarnningMessage(msg, "", MessageBoxOptions.OK, null, MessageBoxType.Notice);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the parameters for ORG_AllocateOrg: fixed Type -1 and DataType 1, the source form
        /// Id, the CreateOrgId set by VerifyAllocate, and the OrgFuncs of the form's use-org field.
        /// </summary>
        public override BillShowParameter GetShowAllocateParam()
        {
            var preBillShowParam = new BillShowParameter();
            BusinessInfo bizInfo = (this.View is IListView) ? ((IListView)(this.View)).BillBusinessInfo : this.View.BusinessInfo;
            preBillShowParam.PKey = "";
            preBillShowParam.FormId = "ORG_AllocateOrg";
            preBillShowParam.CustomParams.Add("Type", "-1");
            preBillShowParam.CustomParams.Add("DataType", "1");
            preBillShowParam.CustomParams.Add("SourceFormId", bizInfo.GetForm().Id);
            preBillShowParam.CustomParams.Add("CreateOrgId", CreateOrgId.ToString());
            // Reads from View.BillBusinessInfo rather than bizInfo, and casts the use-org field to
            // OrgField to get its OrgFuncs.
            preBillShowParam.CustomParams.Add("OrgFuncs", ((OrgField)View.BillBusinessInfo.GetField(View.BillBusinessInfo.GetForm().UseOrgFieldKey)).OrgFuncs);
            return preBillShowParam;
        }

        /// <summary>
        /// Packs the selection into JSON for the progress form. The outcome comes back through the
        /// form's callback.
        /// </summary>
        public override IOperationResult ExecAllocate()
        {
            var jo = new JSONObject();
            jo.Put("PKID", PKIds);//选中的记录
            jo.Put("CREATEORGID", CreateOrgId);//选中的记录的创建组织
            jo.Put("ObjectTypeId", this.View.BillBusinessInfo.GetForm().Id);
            // The allocate type is fixed at 2 in this class; the operation number comes from the
            // owning allocate operation.
            jo.Put("Enu_AllocateType", 2);
            jo.Put("OperationNumber", this.Allocate.FormOperation.Operation);
            IOperationResult result = null;

            //取消分配传组织（多组织用逗号隔开）；
            jo.Put("DESTORGID", DestOrgIds);

            var showParameter = new DynamicFormShowParameter();
            showParameter.FormId = "ORG_AllocateProgress";
            showParameter.OpenStyle.ShowType = ShowType.InContainer;
            showParameter.SyncCallBackAction = false;
            // The progress form gets no custom parameters. The JSON reaches it through the view
            // session under the key JSONParam.
            this.View.Session["JSONParam"] = jo;
            // The callback passes a non-null ReturnData, cast to IOperationResult, on to the
            // owning operation's ShowOperationResult.
            this.View.ShowForm(showParameter, delegate (FormResult p)
            {
                if (p.ReturnData != null)
                {
                    result = p.ReturnData as IOperationResult;
                    this.Allocate.ShowOperationResult(result);
                }
            });
            // result is assigned only inside the callback above.
            return result;
        }
    }
}
