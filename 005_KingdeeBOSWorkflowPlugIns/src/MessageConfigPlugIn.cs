/*
 * Drives a form that edits workflow message settings, with one entry row per message scene. On
 * load it reads the form's stored parameter object. If one exists, it clears template references
 * that the database no longer lists with the required status. If none exists, it builds one row
 * per MsgScene value and fills each row with defaults from the workflow system parameters, which
 * are cached in paramObj. After binding, GetConfigRule decides which cells each scene's row may
 * edit. Saving requires a template for every non-exempt scene, then stores the object with
 * SystemParameterServiceHelper.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Msg;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using System.Text;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.BusinessFlow;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("工作流消息配置表单插件"), HotUpdate]
    public class MessageConfigPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Key of the scene entry; every handler looks the entry up through it to reach the row
        /// collection.
        /// </summary>
        private const string FEntryKey = "FMsgEntry";

        /// <summary>
        /// Workflow system parameter object, loaded on first use by LoadWFParam so that all default
        /// rows read it once; if the load returns null it stays null and the next call tries again.
        /// </summary>
        private DynamicObject paramObj;
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            base.OnSetBusinessInfo(e);
            var entity = View.BillBusinessInfo.GetEntity(FEntryKey);
            // Sets the entry's primary key field to FEntryId on the business info before rows are
            // loaded or saved.
            entity.EntryPkFieldName = "FEntryId";
            var dynamicType = View.BillBusinessInfo.GetDynamicObjectType(true);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var entity = View.BillBusinessInfo.GetEntity(FEntryKey);
            // Loads this form's saved parameters by form id with the same zero ids that Save uses;
            // null means nothing was saved yet, so the else branch builds default rows.
            var dataObject = SystemParameterServiceHelper.Load(this.Context, 0, 0, View.BillBusinessInfo.GetForm().Id, 0, false);
            if (dataObject != null)
            {
                this.Model.DataObject = dataObject;

                var entryByDataObjs = entity.DynamicProperty.GetValue(this.Model.DataObject) as DynamicObjectCollection;
                // One id per row; a row without a template converts to 0.
                var templateIds = entryByDataObjs.Select(x => ObjectUtils.Object2Int64(x["MsgTemplate_Id"], 0L)).ToArray();
                // Returns only those of the listed ids whose template has FDocumentStatus 'C' and
                // FForbidStatus 'A'.
                var sql = string.Format(" select FID from T_WF_MsgTemplate where FID in({0}) AND FDocumentStatus='C' AND FForbidStatus ='A'", string.Join(",", templateIds));
                var allDynamicObjects = DBServiceHelper.ExecuteDynamicObject(this.Context, sql);
                var allIds = allDynamicObjects.Select(x => ObjectUtils.Object2Int64(x["FID"], 0L)).ToArray();
                // If the counts match, every id was found and no row is touched. Example: rows
                // hold 5, 7 and 9 and the query returns 5 and 9, so 3 differs from 2 and only the
                // row with 7 is cleared.
                if (templateIds.Length != allIds.Length)
                {
                    foreach (var item in entryByDataObjs)
                    {
                        var id = ObjectUtils.Object2Int64(item["MsgTemplate_Id"], 0L);
                        if (!allIds.Contains(id))
                        {
                            // Clears both the id and the reference so the row shows no template;
                            // on save, the check then reports that row unless its scene is exempt.
                            item["MsgTemplate_Id"] = null;
                            item["MsgTemplate"] = null;
                        }
                    }
                }
            }
            else
            {
                // With no stored data, the rows come from the model's current object, which is
                // emptied first so that each scene appears once.
                var entryByDataObjs = entity.DynamicProperty.GetValue(this.Model.DataObject) as DynamicObjectCollection;
                entryByDataObjs.Clear();
                var rowIndex = 0;
                // Each entry's Value is shown as Scene, and its Key is kept as SceneKey and parsed
                // back to a MsgScene below.
                var dic = EnumHelper.GetEnumAllValueDescs<MsgScene>();
                foreach (var item in dic)
                {
                    var dynamicObject = new DynamicObject(entity.DynamicObjectType);
                    dynamicObject["Scene"] = item.Value;
                    dynamicObject["SceneKey"] = item.Key;
                    // Seq is 1-based for display, while rowIndex stays 0-based because
                    // Model.SetValue addresses rows by index.
                    dynamicObject["Seq"] = rowIndex + 1;
                    // The row must be in the collection before LoadDefaultData runs, since its
                    // SetValue calls target this row index.
                    entryByDataObjs.Add(dynamicObject);
                    var scene = (MsgScene)Enum.Parse(typeof(MsgScene), item.Key);

                    LoadDefaultData(scene, rowIndex);
                    rowIndex++;
                }
            }
        }

        /// <summary>
        /// Locks per-row cells by scene once data is bound, so both loaded and freshly built rows
        /// get the same rules.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            var entity = View.BillBusinessInfo.GetEntity(FEntryKey);
            var entryByDataObjs = entity.DynamicProperty.GetValue(this.Model.DataObject) as DynamicObjectCollection;
            var lockStyleKey = "LockFieldService";
            var rowIndex = 0;
            var configRule = GetConfigRule();
            foreach (var item in entryByDataObjs)
            {
                rowIndex++;
                var sceneKey = ObjectUtils.Object2String(item["SceneKey"]);
                if (!configRule["FIsOriginator"].Contains(sceneKey))
                {
                    // All locks share the LockFieldService style key.
                    View.StyleManager.SetEnabled("FIsOriginator", item, lockStyleKey, false);
                }
                if (!configRule["FIsHandler"].Contains(sceneKey))
                {
                    View.StyleManager.SetEnabled("FIsHandler", item, lockStyleKey, false);
                }
                if (!configRule["FRoles"].Contains(sceneKey))
                {
                    View.StyleManager.SetEnabled("FRoles", item, lockStyleKey, false);
                }
                if (!configRule["FMsgTemplate"].Contains(sceneKey))
                {
                    View.StyleManager.SetEnabled("FMsgTemplate", item, lockStyleKey, false);
                }
                if (configRule["FIsSendEmail"].Contains(sceneKey))
                {
                    View.StyleManager.SetEnabled("FIsSendEmail", item, lockStyleKey, false);
                }
                if (configRule["FIsWFMsg"].Contains(sceneKey))
                {
                    View.StyleManager.SetEnabled("FIsWFMsg", item, lockStyleKey, false);
                }
            }
            // Marks the template control as required on the form; the actual per-row check happens
            // in BarItemClick, where four scenes are exempt.
            var txtControl = View.GetControl("FMsgTemplate");
            txtControl.SetCustomPropertyValue("mustInput", true);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Only the save button is handled; other bar items just get the base behaviour.
            if (e.BarItemKey.EqualsIgnoreCase("tbSave"))
            {


                var detailMsg = new StringBuilder();
                var entity = View.BillBusinessInfo.GetEntity(FEntryKey);
                var entryByDataObjs = entity.DynamicProperty.GetValue(this.Model.DataObject) as DynamicObjectCollection;
                foreach (var item in entryByDataObjs)
                {
                    var sceneKey = ObjectUtils.Object2String(item["SceneKey"]);
                    // These four scenes are skipped because their default loaders set no template
                    // and GetConfigRule locks their template cell.
                    if ("WfDiscuss".Equals(sceneKey) || "ToDoTransmit".Equals(sceneKey) || "ToDoSign".Equals(sceneKey) || "EmailFail".Equals(sceneKey))
                    {
                        continue;
                    }
                    var template = ObjectUtils.Object2String(item["MsgTemplate"]);
                    if (template.IsNullOrEmptyOrWhiteSpace())
                    {
                        var scene = ObjectUtils.Object2String(item["Scene"]);
                        // The localized text takes the scene description as {0} and the row's SEQ
                        // as {1}.
                        var isNullErrMsg = string.Format(ResManager.LoadKDString("第{1}行场景为【{0}】的消息模板不能为空", "00215573030044373", SubSystemType.WF), scene, item["SEQ"]);
                        detailMsg.AppendLine(isNullErrMsg);
                    }
                }
                // Every missing template is collected before anything is shown, so the user sees
                // all failing rows at once and nothing is saved.
                if (!detailMsg.ToString().IsNullOrEmptyOrWhiteSpace())
                {
                    View.ShowErrMessage(detailMsg.ToString());
                    return;
                }
                // Saves with the same zero ids that OnLoad passes to Load, so the next open reads
                // this object back.
                var result = SystemParameterServiceHelper.Save(this.Context, View.BillBusinessInfo, View.Model.DataObject, 0, 0, true);
                if (result.IsSuccess)
                {
                    View.ShowMessage(ResManager.LoadKDString("保存成功。", "00215573030043362", SubSystemType.WF));
                }
                else
                {
                    // detailMsg is still empty here because a non-empty one returned above, so
                    // only the save's validation messages are shown.
                    var resultMsg = result.ValidationErrors.Select(x => x.Message);

                    foreach (var msg in resultMsg)
                    {

                        detailMsg.AppendLine(msg);
                    }
                    View.ShowErrMessage(detailMsg.ToString());
                }
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Limits the template lookup to templates whose FScene equals the current row's
            // SceneKey, and allows only one selection.
            if (e.FieldKey.EqualsIgnoreCase("FMsgTemplate"))
            {
                var entity = View.BillBusinessInfo.GetEntity(FEntryKey);
                // The lookup acts on the focused row, so its SceneKey drives the filter.
                var rowIndex = this.Model.GetEntryCurrentRowIndex(FEntryKey);
                var entryByDataObj = this.Model.GetEntityDataObject(entity, rowIndex);
                var scene = ObjectUtils.Object2String(entryByDataObj["SceneKey"]);
                e.ListFilterParameter.Filter = string.Format("FScene='{0}'", scene);
                e.DynamicFormShowParameter.MultiSelect = false;
            }
        }

        /// <summary>
        /// Fills one row's defaults by scene; a scene without a case keeps only the Scene, SceneKey
        /// and Seq set in OnLoad.
        /// </summary>
        private void LoadDefaultData(MsgScene scene, int rowIndex)
        {
            switch (scene)
            {
                case MsgScene.WFPending:
                    LoadWFPendingDefaultConfig(rowIndex);
                    break;
                case MsgScene.WFAbort:
                    LoadWFAbortDefaultConfig(rowIndex);
                    break;
                case MsgScene.WFAbortUnAudit:
                    LoadWFAbortUnAuditDefaultConfig(rowIndex);
                    break;
                case MsgScene.WFReject:
                    LoadWFRejectDefaultConfig(rowIndex);
                    break;
                case MsgScene.WFCancel:
                    LoadWFCancelDefaultConfig(rowIndex);
                    break;
                case MsgScene.WfDiscuss:
                    LoadWfDiscussDefaultConfig(rowIndex);
                    break;
                case MsgScene.ToDoTransmit:
                    LoadToDoTransmitDefaultConfig(rowIndex);
                    break;
                case MsgScene.ToDoSign:
                    LoadToDoSignDefaultConfig(rowIndex);
                    break;
                case MsgScene.BillDelete:
                    LoadBillDeleteDefaultConfig(rowIndex);
                    break;
                case MsgScene.EmailFail:
                    LoadEmailFailDefaultConfig(rowIndex);
                    break;
                default:
                    break;
            }
        }

        private void LoadWfDiscussDefaultConfig(int rowIndex)
        {
            // The WfDiscuss prefix supplies the three send flags; the internal message flag is
            // always on and no template is set.
            var param = LoadWFParam("WfDiscuss");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", true, rowIndex);
        }

        private void LoadEmailFailDefaultConfig(int rowIndex)
        {
            // Reads MailFailed flags and asks for FMailSendRoleId roles, which LoadWFParam may
            // swap for FSendRoleId.
            var param = LoadWFParam("MailFailed", "FMailSendRoleId");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", true, rowIndex);
            // Item2 is null when no roles were found.
            this.Model.SetValue("FRoles", param.Item2, rowIndex);
        }

        private void LoadBillDeleteDefaultConfig(int rowIndex)
        {
            // An empty prefix makes LoadWFParam read nothing, so the flags are those of a new
            // SendMessageArgs.
            var param = LoadWFParam("");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", true, rowIndex);

            this.Model.SetValue("FIsOriginator", true, rowIndex);
            this.Model.SetValue("FIsHandler", true, rowIndex);
            // Fixed template id for this scene; OnLoad later clears it if that template is not in
            // an allowed status.
            this.Model.SetValue("FMsgTemplate", 99995, rowIndex);
        }

        private void LoadToDoSignDefaultConfig(int rowIndex)
        {
            var param = LoadWFParam("");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", false, rowIndex);
        }

        private void LoadToDoTransmitDefaultConfig(int rowIndex)
        {
            var param = LoadWFParam("");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", false, rowIndex);
        }

        private void LoadWFCancelDefaultConfig(int rowIndex)
        {
            var param = LoadWFParam("Cancel");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);

            // LoadWFParam never assigns IsSend, so this takes the value a new SendMessageArgs
            // carries.
            this.Model.SetValue("FIsWFMsg", param.Item1.IsSend, rowIndex);
            this.Model.SetValue("FMsgTemplate", 99994, rowIndex);
        }

        private void LoadWFRejectDefaultConfig(int rowIndex)
        {
            var param = LoadWFParam("");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", false, rowIndex);

            this.Model.SetValue("FMsgTemplate", 99993, rowIndex);
        }

        private void LoadWFAbortDefaultConfig(int rowIndex)
        {
            var param = LoadWFParam("Abort");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", param.Item1.IsSend, rowIndex);

            this.Model.SetValue("FIsOriginator", true, rowIndex);

            this.Model.SetValue("FMsgTemplate", 99991, rowIndex);
        }

        private void LoadWFAbortUnAuditDefaultConfig(int rowIndex)
        {
            // Shares the Abort parameters with LoadWFAbortDefaultConfig and differs only in the
            // template id.
            var param = LoadWFParam("Abort");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", param.Item1.IsSend, rowIndex);

            this.Model.SetValue("FIsOriginator", true, rowIndex);

            this.Model.SetValue("FMsgTemplate", 99992, rowIndex);
        }

        private void LoadWFPendingDefaultConfig(int rowIndex)
        {
            // The pending scene reads the Failed parameter fields and the FSendRoleId role list.
            var param = LoadWFParam("Failed", "FSendRoleId");
            this.Model.SetValue("FIsSendEmail", param.Item1.SendMail, rowIndex);
            this.Model.SetValue("FIsSendSMS", param.Item1.SendSMS, rowIndex);
            this.Model.SetValue("FIsSendXunTong", param.Item1.SendXunTong, rowIndex);
            this.Model.SetValue("FIsWFMsg", true, rowIndex);

            this.Model.SetValue("FIsOriginator", true, rowIndex);
            this.Model.SetValue("FIsHandler", true, rowIndex);

            this.Model.SetValue("FRoles", param.Item2, rowIndex);

            this.Model.SetValue("FMsgTemplate", 99990, rowIndex);
        }

        /// <summary>
        /// Maps each lockable field key to MsgScene member names, taken with nameof and compared
        /// against each row's SceneKey; the map is rebuilt on every call.
        /// </summary>
        private Dictionary<string, HashSet<string>> GetConfigRule()
        {
            var dic = new Dictionary<string, HashSet<string>>();
            dic["FIsOriginator"] = new HashSet<string> { nameof(MsgScene.WFPending), nameof(MsgScene.WFAbort), nameof(MsgScene.WFReject), nameof(MsgScene.BillDelete), nameof(MsgScene.WFAbortUnAudit) };
            dic["FIsHandler"] = new HashSet<string> { nameof(MsgScene.WFPending), nameof(MsgScene.WFAbort), nameof(MsgScene.WFReject), nameof(MsgScene.BillDelete), nameof(MsgScene.WFAbortUnAudit) };
            dic["FRoles"] = new HashSet<string> { nameof(MsgScene.WFPending), nameof(MsgScene.WFAbort), nameof(MsgScene.WFAbortUnAudit), nameof(MsgScene.EmailFail) };
            dic["FMsgTemplate"] = new HashSet<string> { nameof(MsgScene.WFPending), nameof(MsgScene.WFAbort), nameof(MsgScene.WFAbortUnAudit), nameof(MsgScene.WFReject), nameof(MsgScene.WFCancel), nameof(MsgScene.BillDelete) };
            dic["FIsSendEmail"] = new HashSet<string> { nameof(MsgScene.EmailFail) };
            dic["FIsWFMsg"] = new HashSet<string> { nameof(MsgScene.ToDoTransmit) };
            return dic;
        }

        /// <summary>
        /// Serializes the data object to DCXML text, including DB-ignored properties because
        /// NeedDBIgnore is false, then deserializes that text; the result is not assigned.
        /// </summary>
        private void SaveMsgConfig()
        {
            DcxmlBinder binder = new DynamicObjectDcxmlBinder(this.View.BillBusinessInfo);
            DcxmlSerializer desr = new DcxmlSerializer(binder);
            desr.NeedDBIgnore = false;
            string text = desr.SerializeToString(this.Model.DataObject, null);
            desr.DeserializeFromString(text, null);
        }

        /// <summary>
        /// Returns send flags and role ids for one parameter prefix; the role list is null when
        /// there is no prefix or roleKey, the parameters failed to load, or the role collection is
        /// empty.
        /// </summary>
        private Tuple<SendMessageArgs, List<long>> LoadWFParam(string prefix, string roleKey = "")
        {
            if (paramObj == null)
            {
                paramObj = SystemParameterServiceHelper.Load(this.Context, 0, 0, "WF_SystemParameter", 0, true);
            }
            var sendMessageArgs = new SendMessageArgs();
            List<long> roleId = null;
            // An empty prefix, or no parameters, leaves the flags at their SendMessageArgs
            // defaults.
            if (!prefix.IsNullOrEmptyOrWhiteSpace() && paramObj != null)
            {
                // Property names are prefix plus suffix, so the prefix Abort reads AbortSendMail,
                // AbortSendSMS and AbortSendXunTong, each falling back to false.
                sendMessageArgs.SendMail = ObjectUtils.Object2Bool(paramObj[prefix + "SendMail"], false);
                sendMessageArgs.SendSMS = ObjectUtils.Object2Bool(paramObj[prefix + "SendSMS"], false);
                sendMessageArgs.SendXunTong = ObjectUtils.Object2Bool(paramObj[prefix + "SendXunTong"], false);
                if (!roleKey.IsNullOrEmptyOrWhiteSpace())
                {
                    // For the mail failure scene, FMailSendRoleId is used only when
                    // FIsUpdatedRoleId is true; otherwise it falls back to FSendRoleId, the same
                    // list the pending scene uses.
                    if (roleKey == "FMailSendRoleId")
                    {
                        var isUpdateRoleId = ObjectUtils.Object2Bool(paramObj["FIsUpdatedRoleId"], false);
                        roleKey = isUpdateRoleId ? roleKey : "FSendRoleId";
                    }
                    var roleIds = paramObj[roleKey] as DynamicObjectCollection;
                    if (roleIds != null && roleIds.Count > 0)
                        roleId = roleIds.Select(m => ObjectUtils.Object2Int64(m[roleKey + "_Id"], 0L)).ToList();
                }

            }
            return Tuple.Create(sendMessageArgs, roleId);
        }


    }
}
