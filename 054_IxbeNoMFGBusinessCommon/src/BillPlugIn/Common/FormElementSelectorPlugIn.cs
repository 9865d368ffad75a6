/*
 * Shows a tree of another form's metadata (the form, its entities, and the key, sequence and
 * ordinary fields of each entity) and returns the entity or field the user picks to the parent
 * window. The form to show comes from the FormId open parameter and the kind of element expected
 * from SelMode. The tree is built before data binding and rebuilt whenever the search button runs
 * with the typed keyword. A single click stores only the node id in SelectedNode. OK or a
 * double-click then resolves that id to a metadata element, synthesizing a TextField for key and
 * sequence nodes that metadata does not resolve. It checks the element's type against SelMode
 * before returning it and closing.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 【元素选择器步骤1：表单插件】--给自定义查询参数时，可以使用本插件
    /// </summary>
    [Description("表单元素选择器插件")]
    public class FormElementSelectorPlugIn : AbstractDynamicFormPlugIn
    {
        #region 常量定义

        /// <summary>
        /// 确定按钮
        /// </summary>
        private const string CST_tbOK = "tbOK";

        /// <summary>
        /// 取消按钮
        /// </summary>
        private const string CST_tbCancel = "tbCancel";
        #endregion

        #region 属性

        /// <summary>
        /// 表单标识
        /// </summary>
        private string FormId
        {
            // Reads the FormId custom open parameter on every access. Any exception from reading
            // or converting yields an empty string, which FormMetadata treats as no form.
            get
            {
                try
                {
                    return Convert.ToString(View.OpenParameter.GetCustomParameter("FormId"));
                }
                catch
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 选择模式，0：实体，1：字段
        /// </summary>
        private int SelMode
        {
            get
            {
                try
                {
                    // Convert.ToInt16 turns a missing (null) parameter into 0, so entity mode is
                    // the default, and an unparsable value also falls to 0 through the catch.
                    // Values other than 0 and 1 pass through unchanged and then match no element
                    // type in ReturnSelectElement.
                    return Convert.ToInt16(View.OpenParameter.GetCustomParameter("SelMode"));
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 动态表单元数据
        /// </summary>
        private FormMetadata FormMetadata
        {
            get
            {
                // Loads the metadata again on each read, so InitFormElement, ReturnSelectElement
                // and IsIdNode each trigger their own loads. A blank FormId gives null, which
                // InitFormElement and IsIdNode check for.
                if (!string.IsNullOrWhiteSpace(FormId))
                {
                    // 参数 FormId=表单单据ID
                    return MetaDataServiceHelper.Load(this.Context, FormId, true) as FormMetadata;
                }
                return null;
            }
        }

        /// <summary>
        /// 选择的单据节点
        /// </summary>
        private TreeNode SelectedNode { get; set; }
        #endregion

        #region 内部方法

        /// <summary>
        /// Builds the full, unfiltered tree before the form first binds its data, so it opens with
        /// every entity and field listed but collapsed.
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            this.InitFormElement(string.Empty);
        }

        /// <summary>
        /// 工具条点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // 【确定】：将用户选择的元素返回到父界面，同时关闭当前页面。
                case FormElementSelectorPlugIn.CST_tbOK:
                    this.ReturnSelectElement();
                    break;

                // 【取消】：关闭当前页面
                case FormElementSelectorPlugIn.CST_tbCancel:
                    // Closes without calling ReturnToParentWindow, so the parent receives no
                    // element.
                    this.View.Close();
                    break;

            }
        }

        /// <summary>
        /// 单节点单击事件
        /// </summary>
        /// <param name="e">树型控件事件参数</param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Only the id is kept, and ReturnSelectElement looks everything else up from metadata.
            // The value stays until another click replaces it, so pressing OK later uses the last
            // clicked node.
            this.SelectedNode = new TreeNode() { id = e.NodeId };
        }

        /// <summary>
        /// 单节点双击事件
        /// </summary>
        /// <param name="e">树型控件事件参数</param>
        public override void TreeNodeDoubleClick(TreeNodeArgs e)
        {
            base.TreeNodeDoubleClick(e);
            this.SelectedNode = new TreeNode() { id = e.NodeId }; // 必须放在ReturnSelectElement()方法调用的前面。
            // A double-click acts like a click followed by OK. If the type does not match SelMode,
            // the message is shown and the form stays open.
            this.ReturnSelectElement();
        }

        /// <summary>
        /// 按钮点击事件--搜索按钮，用于根据输入的查询条件正确显示树
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Row index -1 reads FNodeName from the header, not from an entry row. A blank keyword
            // rebuilds the full, collapsed tree.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FSearch"))
            {
                // 取出查询关键词
                string filter = this.View.Model.GetValue<string>("FNodeName", -1);

                // 重新根据过滤条件构建树
                this.InitFormElement(filter);
            }
        }

        /// <summary>
        /// 返回选择的元素
        /// </summary>
        private void ReturnSelectElement()
        {
            if (this.SelectedNode == null)
            {
                // Nothing has been clicked since the form opened, so only an advisory message is
                // shown and nothing is returned.
                this.View.ShowMessage(ResManager.LoadKDString("请选择一个元素!", "015065000002528", SubSystemType.BASE), MessageBoxType.Advise);
                return;
            }

            // Tree ids for entities and ordinary fields are their metadata keys, so GetElement
            // resolves them directly. The composite ids of entry key and sequence nodes, and the
            // form-level id nodes, reach IsIdNode when GetElement returns null.
            Element element = this.FormMetadata.BusinessInfo.GetElement(this.SelectedNode.id);
            string fieldText = "";
            string entityKey = "";
            // Because of &&, IsIdNode runs only when metadata has no element with this id, so a
            // real element always takes priority.
            if (element == null && this.IsIdNode(this.SelectedNode, out fieldText, out entityKey))
            {
                // This TextField only carries the node id as key, a display name in the user's
                // locale and the owning entity back to the parent. For a node id such as
                // FEntity_FEntryID it gets that key and the FEntity entity.
                element = new TextField()
                {
                    Key = this.SelectedNode.id,
                    Name = new Kingdee.BOS.LocaleValue(fieldText, this.Context.UserLocale.LCID),
                    Entity = this.FormMetadata.BusinessInfo.GetEntity(entityKey)
                }; // 默认
            }

            // Entities are accepted only in mode 0, and fields, synthesized ones included, only in
            // mode 1. For example, in mode 1 a node resolving to an Entity gets the mismatch
            // message and the form stays open. A null element is neither type, so it gets the same
            // message.
            if ((element is Entity && this.SelMode == 0) || (element is Field && this.SelMode == 1))
            {
                // 返回给父窗体。
                this.View.ReturnToParentWindow(element);

                // 关闭本窗体。
                this.View.Close();
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前选择的元素与期望选择的元素类型不匹配！", "015065000002529", SubSystemType.BASE), MessageBoxType.Advise);
            }
        }

        /// <summary>
        /// 构建表单元素树型控件
        /// </summary>
        private void InitFormElement(string filter)
        {
            // Without metadata the tree control keeps whatever it showed before.
            if (this.FormMetadata == null)
                return;

            TreeNode formNode = this.CreateFormTreeNode(this.FormMetadata, filter);

            // 重新渲染控件
            TreeView ctrl = this.View.GetControl<TreeView>("FTreeView");
            // The root passed here is built fresh from metadata on each call. Filtered results are
            // then expanded so matches are visible at once, while the unfiltered tree is
            // collapsed.
            ctrl.SetRootNode(formNode); // 从顶级节点开始遍历创建树型控件的所有数据
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
            {
                ctrl.SetExpanded(true);
            }
            else
            {
                ctrl.SetExpanded(false);
            }

        }

        /// <summary>
        /// 创建表单树（一级：表单标识和实体 二级：内码、序号和字段）
        /// </summary>
        /// <param name="formMetadata"></param>
        /// <returns></returns>
        private TreeNode CreateFormTreeNode(FormMetadata formMetadata, string filter)
        {
            // The root carries the form id. Below it come the form-id field and master key nodes,
            // then one node per entity holding its primary key, sequence and field children.
            TreeNode formNode = new TreeNode()
            {
                id = formMetadata.BusinessInfo.GetForm().Id,
                text = formMetadata.BusinessInfo.GetForm().Name.ToString()
            };

            // The two form-level nodes are added whatever the filter is. IsIdNode later recognizes
            // their ids by the same field names.
            if (!string.IsNullOrWhiteSpace(formMetadata.BusinessInfo.GetForm().FormIdFieldName))
            {
                TreeNode tnFormIdFieldName = new TreeNode()
                {
                    id = formMetadata.BusinessInfo.GetForm().FormIdFieldName,
                    text = string.Format(ResManager.LoadKDString("{0}.{1}单据标识", "015065000002530", SubSystemType.BASE),
                    formMetadata.BusinessInfo.GetForm().FormIdFieldName, formMetadata.BusinessInfo.GetForm().Name)
                };
                formNode.children.Add(tnFormIdFieldName);
            }

            if (!string.IsNullOrWhiteSpace(formMetadata.BusinessInfo.GetForm().MasterPKFieldName))
            {
                TreeNode tnMasterPKFieldName = new TreeNode()
                {
                    id = formMetadata.BusinessInfo.GetForm().MasterPKFieldName,
                    text = string.Format(ResManager.LoadKDString("{0}.{1}创建标识", "015065000002531", SubSystemType.BASE),
                    formMetadata.BusinessInfo.GetForm().MasterPKFieldName, formMetadata.BusinessInfo.GetForm().Name)
                };
                formNode.children.Add(tnMasterPKFieldName);
            }

            // Entity nodes are always added, even when a filter leaves them with no children, so a
            // search still lists every entity.
            foreach (var entity in formMetadata.BusinessInfo.Entrys)
            {
                TreeNode tnEntryP = new TreeNode()
                {
                    id = entity.Key,
                    text = string.Format("{0}.{1}", entity.Key, entity.Name)
                };
                formNode.children.Add(tnEntryP);

                // The header entity's key node uses its bare primary-key name as id. Other
                // entities get EntityKey_PkName, e.g. FEntity_FEntryID, which is the same string
                // IsIdNode rebuilds to recognize the node.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                {
                    // 路径：A.B.C
                    TreeNode tnEntryPkFieldName = new TreeNode()
                    {
                        id = entity is HeadEntity ? entity.EntryPkFieldName : string.Format("{0}_{1}", tnEntryP.id, entity.EntryPkFieldName),
                        text = string.Format(ResManager.LoadKDString("{0}.{1}内码", "015065000002532", SubSystemType.BASE), entity.EntryPkFieldName, entity.Name)
                    };
                    tnEntryP.children.Add(tnEntryPkFieldName);
                }
                else
                {
                    // A child matches when the filter is a case-sensitive substring of its key or
                    // name, or equals either ignoring case. For example, filter qty misses FQty
                    // because Contains is case-sensitive and the strings are not equal, while fqty
                    // matches through EqualsIgnoreCase. A match on the entity name alone also
                    // brings in its key and sequence nodes.
                    if (entity.EntryPkFieldName.Contains(filter)
                        || entity.Name.ToString().Contains(filter)
                        || StringUtils.EqualsIgnoreCase(entity.EntryPkFieldName, filter)
                        || StringUtils.EqualsIgnoreCase(entity.Name.ToString(), filter))
                    {
                        // 路径：A.B.C
                        TreeNode tnEntryPkFieldName = new TreeNode()
                        {
                            id = entity is HeadEntity ? entity.EntryPkFieldName : string.Format("{0}_{1}", tnEntryP.id, entity.EntryPkFieldName),
                            text = string.Format(ResManager.LoadKDString("{0}.{1}内码", "015065000002532", SubSystemType.BASE), entity.EntryPkFieldName, entity.Name)
                        };
                        tnEntryP.children.Add(tnEntryPkFieldName);
                    }
                    
                }

                // 表体有序号
                if (!string.IsNullOrWhiteSpace(entity.SeqFieldKey))
                {
                    // Sequence node ids are always EntityKey_SeqKey, header entity included, and
                    // use the same matching rule against the sequence key or entity name.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                    {
                        // 路径：A.B.C
                        TreeNode tnSeqFieldKey = new TreeNode()
                        {
                            id = string.Format("{0}_{1}", tnEntryP.id, entity.SeqFieldKey),
                            text = string.Format(ResManager.LoadKDString("{0}.{1}序号", "015065000002533", SubSystemType.BASE), entity.SeqFieldKey, entity.Name)
                        };
                        tnEntryP.children.Add(tnSeqFieldKey);
                    }
                    else
                    {
                        if (entity.SeqFieldKey.Contains(filter)
                        || entity.Name.ToString().Contains(filter)
                        || StringUtils.EqualsIgnoreCase(entity.SeqFieldKey, filter)
                        || StringUtils.EqualsIgnoreCase(entity.Name.ToString(), filter))
                        {
                            // 路径：A.B.C
                            TreeNode tnSeqFieldKey = new TreeNode()
                            {
                                id = string.Format("{0}_{1}", tnEntryP.id, entity.SeqFieldKey),
                                text = string.Format(ResManager.LoadKDString("{0}.{1}序号", "015065000002533", SubSystemType.BASE), entity.SeqFieldKey, entity.Name)
                            };
                            tnEntryP.children.Add(tnSeqFieldKey);
                        }
                    }

                }

                // 字段
                foreach (var field in entity.Fields.OrderBy(o => o.FieldName)) // 按字段名排序
                {
                    // 不显示代理字段和基础资料扩展属性字段
                    if (field is ProxyField || field is BaseDataPropertyField)
                        continue;

                    // Fields are matched only on their own key or name, never the entity name.
                    // Their id is the plain field key, which GetElement resolves directly.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                    {
                        // 路径：A.B.C
                        TreeNode tnFieldKey = new TreeNode()
                        {
                            id = field.Key,
                            text = string.Format("{0}.{1}", field.Key, field.Name)
                        };
                        tnEntryP.children.Add(tnFieldKey);
                    }
                    else
                    {
                        if (field.Key.Contains(filter) 
                            || field.Name.ToString().Contains(filter)
                            || StringUtils.EqualsIgnoreCase(field.Key, filter)
                            || StringUtils.EqualsIgnoreCase(field.Name.ToString(), filter))
                        {
                            // 路径：A.B.C
                            TreeNode tnFieldKey = new TreeNode()
                            {
                                id = field.Key,
                                text = string.Format("{0}.{1}", field.Key, field.Name)
                            };
                            tnEntryP.children.Add(tnFieldKey);
                        }
                    }
                }
            }
            return formNode;
        }

        /// <summary>
        /// 是否是单据ID、创建标识、内码、序号
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="fieldText"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private bool IsIdNode(TreeNode node, out string fieldText, out string entityKey)
        {
            // Out values are cleared first so callers see empty strings on every false return.
            fieldText = "";
            entityKey = "";

            if (this.FormMetadata == null)
                return false;

            string formIdKey = this.FormMetadata.BusinessInfo.GetForm().FormIdFieldName;
            string masterPkKey = this.FormMetadata.BusinessInfo.GetForm().MasterPKFieldName;
            string pkKey = this.FormMetadata.BusinessInfo.GetForm().PkFieldName;

            // Form-level ids are checked before entity composites and all report the first entity,
            // Entrys[0], so these branches need at least one entity.
            if (formIdKey == node.id)
            {
                fieldText = string.Format(ResManager.LoadKDString("{0}表单标识", "015065000002534", SubSystemType.BASE), this.FormMetadata.BusinessInfo.GetForm().Name);
                entityKey = this.FormMetadata.BusinessInfo.Entrys[0].Key;
                return true;
            }
            if (masterPkKey == node.id)
            {
                fieldText = string.Format(ResManager.LoadKDString("{0}创建标识", "015065000002535", SubSystemType.BASE), this.FormMetadata.BusinessInfo.GetForm().Name);
                entityKey = this.FormMetadata.BusinessInfo.Entrys[0].Key;
                return true;
            }
            // No tree node is built from PkFieldName itself. This branch matches a clicked node
            // whose id equals it, such as the header key node when its entry key name is the same.
            if (pkKey == node.id)
            {
                fieldText = string.Format(ResManager.LoadKDString("{0}内码", "015065000002536", SubSystemType.BASE), this.FormMetadata.BusinessInfo.Entrys[0].Name);
                entityKey = this.FormMetadata.BusinessInfo.Entrys[0].Key;
                return true;
            }
            // Rebuilds each entity's EntityKey_Name ids as CreateFormTreeNode made them and
            // compares them with the node id. The first entity that matches supplies the entity
            // key.
            foreach (var entity in this.FormMetadata.BusinessInfo.Entrys)
            {
                string entryKey = string.Format("{0}_{1}", entity.Key, entity.EntryPkFieldName); // 从表内码
                if (entryKey == node.id)
                {
                    fieldText = string.Format(ResManager.LoadKDString("{0}内码", "015065000002536", SubSystemType.BASE), entity.Name);
                    entityKey = entity.Key;
                    return true;
                }
                string seqKey = string.Format("{0}_{1}", entity.Key, entity.SeqFieldKey); // 从表序号
                if (seqKey == node.id)
                {
                    fieldText = string.Format(ResManager.LoadKDString("{0}内码", "015065000002536", SubSystemType.BASE), entity.Name);
                    entityKey = entity.Key;
                    return true;
                }
            }
            // An id not matched here returns false. If GetElement also found nothing,
            // ReturnSelectElement shows the mismatch message.
            return false;
        }
        #endregion

    }
}
