/*
 * Loads every participant-type record once, ordered by FOrder, into an array of
 * ParticipantTypeInfo and answers the design form's questions from that cached array. It builds
 * the type tree grouped by Group, the enum items for a type choice with an extra Organization
 * entry, handler lookup by type id, and template variants that drop the ReportLine and Variable
 * types. The constructor throws when no type exists, so every later member can rely on at least
 * one entry. Group node ids follow the "group-N" pattern, and IsGroupNode recognises them by
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.PlugIns.ParticipantMember;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    internal class ParticipantTypeManager
    {
        private const string PARTICIPANTTYPEFORMID = "WF_D_ParticipantType";

        private const string GroupNodeSuff = "group";

        /// <summary>
        /// Filled in the constructor and never reassigned, so it is non-null and non-empty after
        /// construction.
        /// </summary>
        private ParticipantTypeInfo[] _typeInfoList;

        private IDynamicFormView _view;

        /// <summary>
        /// Safe to call First here because LoadtypeList throws on an empty array.
        /// </summary>
        internal string FirstTypeId
        {
            get
            {
                return this._typeInfoList.First().Id;
            }
        }

        internal string FirstNodeKey
        {
            get
            {
                return this._typeInfoList.First().TreeNodeKey;
            }
        }

        /// <summary>
        /// One key per type in FOrder order; this requires every loaded type to have a
        /// MemberHandler.
        /// </summary>
        internal string[] EntityKeys
        {
            get
            {
                return (from t in
                            (from t in this._typeInfoList
                             select t.MemberHandler.EntityKey)
                        select t).ToArray<string>();
            }
        }

        internal string[] FieldKeys
        {
            get
            {
                return (from t in
                            (from t in this._typeInfoList
                             select t.MemberHandler.FieldKey)
                        select t).ToArray<string>();
            }
        }

        internal ParticipantTypeManager(IDynamicFormView view)
        {
            this._view = view;
            this.LoadtypeList();
        }

        private void LoadtypeList()
        {
            if (this._typeInfoList == null)
            {
                // All records of the participant-type form are loaded and sorted by their FOrder
                // value before being wrapped.
                DynamicObject[] array = (from t in BusinessDataServiceHelper.Load(this._view.Context, "WF_D_ParticipantType", null, null)
                                         orderby t["FOrder"]
                                         select t).ToArray<DynamicObject>();
                this._typeInfoList = (from t in array
                                      select new ParticipantTypeInfo(t)).ToArray<ParticipantTypeInfo>();
            }
            // An empty type table stops construction with a localized WorkflowException.
            if (this._typeInfoList.Length == 0)
            {
                throw new WorkflowException(ResManager.LoadKDString("参与人类型为空。", "002406030017479", SubSystemType.WF, new object[0]));
            }
        }

        /// <summary>
        /// Groups appear in the order their first type appears in FOrder order, and types keep that
        /// order inside each group. Example: A (group X), B (group Y), C (group X) gives "group-1"
        /// X with A and C, then "group-2" Y with B.
        /// </summary>
        internal List<TreeNode> GetTreeNodes()
        {
            List<TreeNode> list = new List<TreeNode>();
            int num = 1;
            foreach (IGrouping<string, ParticipantTypeInfo> grouping in from t in this._typeInfoList
                                                                        group t by t.Group)
            {
                // The group's first type supplies only the group's display text.
                ParticipantTypeInfo typeInfo = grouping.First<ParticipantTypeInfo>();
                TreeNode parent = new TreeNode
                {
                    id = this.BuildGroupNodeId(num),
                    text = typeInfo.Group
                };
                foreach (ParticipantTypeInfo typeInfo2 in grouping)
                {
                    TreeNode item = new TreeNode
                    {
                        id = typeInfo2.TreeNodeKey.ToString(),
                        text = typeInfo2.Name.ToString(),
                        parentid = parent.id
                    };
                    parent.children.Add(item);
                }
                list.Add(parent);
                num++;
            }
            return list;
        }

        /// <summary>
        /// Example: groupIndex 3 gives "group-3"; GetTreeNodes numbers groups from 1.
        /// </summary>
        internal string BuildGroupNodeId(int groupIndex)
        {
            string result = string.Format("{0}-{1}", ParticipantTypeManager.GroupNodeSuff, groupIndex);
            return result;
        }

        /// <summary>
        /// Null or whitespace ids are not group nodes; otherwise only the "group" prefix is
        /// checked, so "group-2" returns true.
        /// </summary>
        internal bool IsGroupNode(string nodeId)
        {
            bool result;
            if (string.IsNullOrWhiteSpace(nodeId))
            {
                result = false;
            }
            else
            {
                if (nodeId.StartsWith(ParticipantTypeManager.GroupNodeSuff))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Hides seven fixed panels by control key; each key must exist in the view.
        /// </summary>
        internal void SetPanelVisible()
        {
            this._view.GetControl("FPanelUser").Visible = false;
            this._view.GetControl("FPanelRole").Visible = false;
            this._view.GetControl("FPanelStaff").Visible = false;
            this._view.GetControl("FPanelPost").Visible = false;
            this._view.GetControl("FPanelDepartment").Visible = false;
            this._view.GetControl("FPanelReportLine").Visible = false;
            this._view.GetControl("FPanelVariable").Visible = false;
        }

        /// <summary>
        /// One item per loaded type, with the type id as both value and enum id and the name as
        /// caption in the user's locale; the fixed Organization item is appended last.
        /// </summary>
        internal List<EnumItem> GetEnumItems()
        {
            List<EnumItem> list = new List<EnumItem>();
            foreach (ParticipantTypeInfo typeInfo in this._typeInfoList)
            {
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                enumItem.Value = typeInfo.Id;
                enumItem.EnumId = typeInfo.Id;
                enumItem.Caption = new LocaleValue(typeInfo.Name, this._view.Context.UserLocale.LCID);
                list.Add(enumItem);
            }
            EnumItem enumItem2 = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            enumItem2.Value = "Organization";
            enumItem2.EnumId = "Organization";
            enumItem2.Caption = new LocaleValue(ResManager.LoadKDString("组织", "002406030022971", SubSystemType.WF, new object[0]), this._view.Context.UserLocale.LCID);
            list.Add(enumItem2);
            return list;
        }

        internal ParticipantTypeInfo[] GetTypeInfos()
        {
            return this._typeInfoList;
        }

        internal IMemberHandler GetHandler(string typeId)
        {
            // Organization is matched case-insensitively and gets a new handler on each call,
            // since it has no record in the loaded types.
            if (StringUtils.EqualsIgnoreCase(typeId, "Organization"))
            {
                return new OrganizationHandler();
            }

            // Other ids are matched with case-sensitive equality and return the handler instance
            // held by the type info, so repeated calls share it; an unknown id throws.
            ParticipantTypeInfo participantTypeInfo = this._typeInfoList.FirstOrDefault((ParticipantTypeInfo t) => t.Id == typeId);
            if (participantTypeInfo == null)
            {
                throw new WorkflowException(string.Format(ResManager.LoadKDString("Id为{0}的处理类不存在。", "002406030017482", SubSystemType.WF, new object[0]), typeId));
            }
            return participantTypeInfo.MemberHandler;
        }

        internal List<TreeNode> GetTemplateTreeNodes()
        {
            // Used as a set of type ids to leave out of the template tree, compared
            // case-sensitively.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("ReportLine", "ReportLine");
            dictionary.Add("Variable", "Variable");
            List<TreeNode> list = new List<TreeNode>();
            // The template tree has one root, "root", with every remaining type directly under it
            // in FOrder order, without grouping.
            TreeNode root = new TreeNode
            {
                id = "root",
                text = ResManager.LoadKDString("发起权限维度类型", "002406030017485", SubSystemType.WF, new object[0])
            };
            string a = "";
            foreach (ParticipantTypeInfo typeInfo in this._typeInfoList)
            {
                if (!dictionary.TryGetValue(typeInfo.Id, out a))
                {
                    TreeNode item = new TreeNode
                    {
                        id = typeInfo.TreeNodeKey,
                        text = typeInfo.Name,
                        parentid = "root"
                    };
                    root.children.Add(item);
                }
            }
            list.Add(root);
            return list;
        }

        internal Control GetTemplateAuthGrid(string treeNodeKey)
        {
            // The type is found by tree-node key, and an unknown key throws; the result is the
            // view's control named by that type handler's EntityKey.
            ParticipantTypeInfo participantTypeInfo = this._typeInfoList.FirstOrDefault((ParticipantTypeInfo t) => t.TreeNodeKey == treeNodeKey);
            if (participantTypeInfo == null)
            {
                throw new WorkflowException(string.Format(ResManager.LoadKDString("TreeNodeKey为{0}的处理类不存在。", "002406030017488", SubSystemType.WF, new object[0]), treeNodeKey));
            }
            string entityKey = participantTypeInfo.MemberHandler.EntityKey;
            Control control = this._view.GetControl(entityKey);
            return control;
        }

        /// <summary>
        /// Same exclusion as GetTemplateTreeNodes, returning the remaining type infos in FOrder
        /// order.
        /// </summary>
        internal ParticipantTypeInfo[] GetTemplateTypeInfos()
        {
            List<ParticipantTypeInfo> list = new List<ParticipantTypeInfo>();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("ReportLine", "ReportLine");
            dictionary.Add("Variable", "Variable");
            string text = "";
            foreach (ParticipantTypeInfo typeInfo in this._typeInfoList)
            {
                if (!dictionary.TryGetValue(typeInfo.Id, out text))
                {
                    list.Add(typeInfo);
                }
            }
            return list.ToArray();
        }
    }
}
