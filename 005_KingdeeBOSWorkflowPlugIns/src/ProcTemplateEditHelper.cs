/*
 * Backs the process template edit page with one ParticipantDesignManager built over the same view,
 * which supplies the participant types and their entity and field keys. It blocks choosing the
 * same user, role, staff, post or department twice, and shows each participant type's entry row
 * count in the FAuthTreeView node text. When the template org changes and participant rows exist,
 * it asks whether to clear them or to restore the old org. It also builds org-scoped filter
 * strings for user, role and base data lookups, and sets the without-org flag from a form's
 * metadata.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.Participant;
using System;
using System.Data;
using System.Linq;
using System.Reflection;


namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 供流程编辑页面调用，已经版本Helper管理专用
    /// </summary>
    internal class ProcTemplateEditHelper
    {
        /// <summary>
        /// View whose model, business info and controls every method reads and writes.
        /// </summary>
        private IDynamicFormView _view;
        /// <summary>
        /// Created once in the constructor; every type list and key set used below comes from it.
        /// </summary>
        private ParticipantDesignManager _participantDesignManager;

        public ParticipantDesignManager ParticipantDesignManager
        {
            get
            {
                return _participantDesignManager;
            }
        }

        public ProcTemplateEditHelper(IDynamicFormView view)
        {
            _view = view;

            // canModify应为false，否则修改entry时会将状态变为已修改。              
            _participantDesignManager = new ParticipantDesignManager(view, null, false);
        }

        /// <summary>
        /// 阻止重复选择同一基础资料
        /// </summary>
        /// <param name="e"></param>
        public void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Only these five base data keys are checked; any other key passes through without
            // setting e.Cancel.
            if (
                StringUtils.EqualsIgnoreCase(e.Key, "FBaseUser")
                || StringUtils.EqualsIgnoreCase(e.Key, "FBaseRole")
                || StringUtils.EqualsIgnoreCase(e.Key, "FBaseStaff")
                || StringUtils.EqualsIgnoreCase(e.Key, "FBasePost")
                || StringUtils.EqualsIgnoreCase(e.Key, "FDepartmentKey")
                )
            {
                Field field = _view.BusinessInfo.GetField(e.Key);
                // Walks every row of the entry that owns the field, comparing each stored record
                // with the incoming value.
                int nCount = _view.Model.GetEntryRowCount(field.EntityKey);
                bool isRepeatValue = false;
                for (int i = 0; i < nCount; i++)
                {                  
                   DynamicObject baseData =  _view.Model.GetValue(field, i) as DynamicObject;
                    // A row with no record ends the whole check at once and leaves e.Cancel as it
                    // was, so rows after it are never compared.
                    if (baseData == null)
                    {
                        return;
                    }
                    if (e.Value is DynamicObject)
                    {                       
                        DynamicObject beforeUpdateData = (DynamicObject)e.Value;
                        // Records are matched by their Id text. For example, an incoming Id 100
                        // against a stored Id 100 is a repeat; against 101 the scan moves to the
                        // next row.
                        if (!StringUtils.EqualsIgnoreCase(((DynamicObject)beforeUpdateData)["Id"].ToString(), baseData["Id"].ToString()))
                        {
                            continue;
                        }
                        isRepeatValue = true;
                        break;
                    }
                   // 因为单据详情页涉及一些DF没有元数据的字段，为了避免取出来是string，不能转换为完成的动态对象，所以使用字符比较的方式进行判断
                    else if (e.Value != null && StringUtils.EqualsIgnoreCase(e.Value.ToString(), baseData["Id"].ToString()))
                    {
                        isRepeatValue = true;
                        break;
                       
                    }                    
                }
                // Cancelling drops the new value, so the same record cannot appear in two rows of
                // the entry.
                e.Cancel = isRepeatValue;
            }
        }

        /// <summary>
        /// 审批对象人员，角色，部门
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <returns></returns>
        public bool IsNeedRefresh(string fieldKey)
        {
            // True when the key names one of the manager's entities or fields, that is, a change
            // that can alter the counts shown in the auth tree.
            return _participantDesignManager.EntityKeys.Contains(fieldKey) ||  _participantDesignManager.FieldKeys.Contains(fieldKey);
        }

        public void RefreshAuthTree()
        {
            var tree = _view.GetControl<Core.DynamicForm.PlugIn.ControlModel.TreeView>("FAuthTreeView");
            // Each participant type has its own tree node. Its text is rebuilt from the type name
            // and its current row count, for example "Name(3)" for three rows.
            foreach (ParticipantTypeInfo memDef in _participantDesignManager.GetTemplateTypeInfos())
            {
                string nodeKey = memDef.TreeNodeKey;

                // Entry数量
                int entryCount = WorkflowPlugInHelper.GetEntryCount(_view, memDef.MemberHandler.EntityKey, memDef.MemberHandler.FieldKey);

                // 更新描述，(类型名称+ 数量)                      
                var nodeName = string.Format("{0}({1})", memDef.Name, entryCount);

                var node = new TreeNode { id = nodeKey, text = nodeName };
                // Replaces the node that has the same key, so the tree structure stays unchanged
                // and only the text updates.
                tree.RefreshNode(nodeKey, node);
            }
        }

        public void DoAfterOrgValueChanged(DataChangedEventArgs e)
        {
            // The prompt appears only when at least one participant type already has rows;
            // otherwise the new org is kept silently.
            if (CheckAuth())
            {
                ChangeOrgFromUser(e);                      
            }
        }

        private void ChangeOrgFromUser(DataChangedEventArgs e)
        {
            string content = ResManager.LoadKDString("更改选择的组织会清空发起权限配置的信息，是否更改组织信息？", "002406030017860", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);

            // The answer arrives in a callback after the new org is already in the model, so Yes
            // clears the entries and No writes the old value back.
            _view.ShowMessage(content, MessageBoxOptions.YesNo, result =>
            {
                if (result == MessageBoxResult.Yes)
                {
                    ClearAuthEntrys();
                }
                else
                {
                    object orgObj = e.OldValue;
                    if (orgObj is DynamicObject)
                    {
                        // The old value may be a base data object or a raw id, so it is reduced to
                        // the id before it is written back.
                        orgObj = ((DynamicObject)orgObj)["Id"];
                    }
                    if (orgObj != null)
                    {
                        _view.Model.BeginIniti();
                        // 重置为原值
                        _view.Model.SetValue(e.Field.Key, orgObj);
                        // After the old id is set inside BeginIniti/EndIniti, the field's view and
                        // its update service for row 0 are refreshed explicitly.
                        _view.Model.EndIniti();

                        // 更新原值界面
                        _view.UpdateView(e.Field.Key);
                        _view.InvokeFieldUpdateService(e.Field.Key, 0);
                    }                    
                }
            });
        }

        public bool CheckAuth()
        {
            // Any stops at the first participant type whose entry has rows.
            return _participantDesignManager.GetTemplateTypeInfos().Any(t => WorkflowPlugInHelper.GetEntryCount(_view, t.MemberHandler.EntityKey, t.MemberHandler.FieldKey) > 0);
        }

        public void ClearAuthEntrys()
        {
            // All rows of the five participant entries are deleted, then one blank row is added to
            // each. The tree refresh comes last so its counts match the reset entries.
            _view.Model.DeleteEntryData("FUsers");
            _view.Model.DeleteEntryData("FRoles");
            _view.Model.DeleteEntryData("FStaffs");
            _view.Model.DeleteEntryData("FPOSTS");
            _view.Model.DeleteEntryData("FDepartments");
            _view.Model.CreateNewEntryRow("FUsers");
            _view.Model.CreateNewEntryRow("FRoles");
            _view.Model.CreateNewEntryRow("FStaffs");
            _view.Model.CreateNewEntryRow("FPOSTS");
            _view.Model.CreateNewEntryRow("FDepartments");
            RefreshAuthTree();
        }

        public void SetEntryVisible()
        { 
            // Hides the five participant entries and the org entry from the form layout.
            _view.GetControl("FUsers").Visible = false;

            // 组织已经移动到侧边栏，所以不需要个性化处理
            _view.GetControl("FORGS").Visible = false;
            _view.GetControl("FPOSTS").Visible = false;
            _view.GetControl("FDepartments").Visible = false;
            _view.GetControl("FStaffs").Visible = false;
            _view.GetControl("FRoles").Visible = false;
        }

        public string UserOrgFilter(string orgFieldKey)
        {
            // GetOrgId throws when no org is chosen, so none of the three filter builders returns
            // a filter in that case.
            object orgId = GetOrgId(orgFieldKey);

            // For an org id of 1 this gives users linked to org 1 in t_sec_userorg, excluding user
            // 16394.
            return string.Format("FUserId in (select distinct fuserid from t_sec_userorg where forgid = {0} ) and FUserId <> 16394", orgId);
        }

        private object GetOrgId(string orgFieldKey)
        {
            // Reads the raw reference id from the data object; a null or 0 id converts to 0 and
            // counts as no org selected.
            var orgField = _view.BusinessInfo.GetField(orgFieldKey) as BaseDataField;
            object bizOrgObj = orgField.RefIDDynamicProperty.GetValue(_view.Model.DataObject);
            if (Convert.ToInt64(bizOrgObj) == 0)
            {
                throw new KDBusinessException("wf", ResManager.LoadKDString("请选择流程模板组织。", "002406030022973", Kingdee.BOS.Resource.SubSystemType.WORKFLOW));
            }
            return bizOrgObj;
        }

        public string RoleOrgFilter(string orgFieldKey)
        {
            object orgId = GetOrgId(orgFieldKey);
            // Roles with FAttribute '1' must belong to the given org, while roles with FAttribute
            // '0' pass for any org.
            return string.Format("((FBelongOrg={0} and FAttribute ='1' ) or  FAttribute = '0' )", orgId);
        }

        public string BaseObjectFilter(string orgFieldKey)
        {
            object orgId = GetOrgId(orgFieldKey);
            return string.Format("FUseOrgId = {0}", orgId);
        }

        public void SetWithOutOrgValue(FormMetadata meta, string fieldKey)
        {
            // Without metadata the flag is set to false and, for FWithoutOrg, the tips are hidden.
            if (meta == null)
            {
                _view.Model.SetValue(fieldKey, false);

                if (StringUtils.EqualsIgnoreCase(fieldKey, "FWithoutOrg"))
                {
                    SetWithOutOrgTipsVisible(false);
                }
                return;
            }

            bool isOrgControl = IsOrgControl(meta);

            // The field stores the inverse of org control: a form without org control sets it to
            // true.
            _view.Model.SetValue(fieldKey, !isOrgControl);

            // Tips visibility follows the flag only when the field being set is FWithoutOrg.
            if (StringUtils.EqualsIgnoreCase(fieldKey, "FWithoutOrg"))
            {
                SetWithOutOrgTipsVisible(!isOrgControl);
            }
        }

        private void SetWithOutOrgTipsVisible(bool visible)
        {
            var withoutOrgTips = _view.GetControl("FWithoutOrgTips");
            // The tips control may not exist on the form, so a missing control is skipped.
            if (withoutOrgTips != null)
            {
                withoutOrgTips.Visible = visible;
            }
        }

        public bool IsOrgControl(FormMetadata meta)
        {
            bool isUseOrg = false;
            if (meta != null)
            {
                BusinessInfo info = meta.BusinessInfo;
                var form = info.GetForm();

                // Forms with ModelTypeId 400 are judged by IsBaseDataTypeControl; any other form
                // counts as org-controlled when it has a main org field.
                if (meta.ModelTypeId == 400)
                {
                    if (form.IsBaseDataTypeControl)
                    {
                        isUseOrg = true;
                    }
                }
                else
                {
                    // 动态表单及基础资料主组织字段是没有hidden这个概念，有就默认有组织控制
                    if (info.MainOrgField != null)
                    {
                        isUseOrg = true;
                    }
                }
            }

            // Null metadata yields false.
            return isUseOrg;
        }
        
    }
}
