/*
 * A dynamic form that lists the fields of one entity of another form in a tree, so the user can
 * pick an element and send it back to the parent window. Open parameters choose the form (FormId),
 * the entity (OperationObjectKey), and whether an entity (SelMode 0) or a field (SelMode 1) is
 * expected. The tree is built before data binding and rebuilt with a name filter when FSearch is
 * clicked. A single click only records the node, while OK or a double click returns it after a
 * type check.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    [Description("表单元素选择器（明细分录查找行功能）插件")]
    public class FormEleSelectorForSearchRowPlugIn : AbstractDynamicFormPlugIn
    {
        #region 私有成员
        const string CST_tbOK = "tbOK";
        const string CST_tbCancel = "tbCancel";
        /// <summary>
        /// Read from the open parameters on every access; any conversion failure yields "".
        /// </summary>
        string FormId
        {
            get
            {
                try { return Convert.ToString(this.View.OpenParameter.GetCustomParameter("FormId")); }
                catch { return ""; }
            }
        }
        int SelMode
        {
            get
            {
                // A missing value converts to 0 and a non-numeric one throws, which also yields 0,
                // so entity selection is the default.
                try { return Convert.ToInt16(this.View.OpenParameter.GetCustomParameter("SelMode")); }
                catch { return 0; }
            }
        }
        string EntityKey
        {
            get
            {
                try { return Convert.ToString(this.View.OpenParameter.GetCustomParameter("OperationObjectKey")); }
                catch { return ""; }
            }
        }
        /// <summary>
        /// Reloads the metadata on every access and is null when FormId is blank.
        /// </summary>
        FormMetadata FormMetadata
        {
            get
            {
                return string.IsNullOrWhiteSpace(this.FormId) ? null : MetaDataServiceHelper.Load(this.Context, this.FormId, true) as FormMetadata;
            }
        }
        /// <summary>
        /// Holds only the id of the last clicked node; stays null until a node is clicked.
        /// </summary>
        TreeNode SelectedNode{get;set;}
        #endregion
        #region 事件处理
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            this.InitFormElement(string.Empty);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case CST_tbOK:
                    this.ReturnSelectElement(); break;
                case CST_tbCancel:
                    this.View.Close(); break;
            }
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            this.SelectedNode = new TreeNode() { id = e.NodeId };
        }

        /// <summary>
        /// Records the node first because ReturnSelectElement reads SelectedNode.
        /// </summary>
        public override void TreeNodeDoubleClick(TreeNodeArgs e)
        {
            base.TreeNodeDoubleClick(e);
            // 记录选中项
            this.SelectedNode = new TreeNode() { id = e.NodeId };
            // 将选中的节点返回给父界面
            this.ReturnSelectElement();
            
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Rebuilds the whole tree using the text typed into FNodeName as the filter.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FSearch"))
            {
                var filterName = MFGBillUtil.GetValue<string>(this.View.Model, "FNodeName");
                this.InitFormElement(filterName);
            }
        }
        #endregion
        #region 私有方法
        // 将选中项返回给上级界面
        void ReturnSelectElement()
        {
            if(this.SelectedNode == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择一个元素!", "015065000002528", SubSystemType.MFG));
                return;
            }
            Element element = this.FormMetadata.BusinessInfo.GetElement(this.SelectedNode.id);
            // Only an Entity with SelMode 0 or a Field with SelMode 1 is returned and closes the
            // form; any other node, such as the form root, shows the mismatch message.
            if((element is Entity && this.SelMode == 0) 
                || (element is Field && this.SelMode == 1))
            {
                this.View.ReturnToParentWindow(element);
                this.View.Close();
            }else
            {
                this.View.ShowMessage(ResManager.LoadKDString("当前选择的元素与期望选择的元素类型不匹配！", "015065000002529", SubSystemType.MFG));
            }
        }
        // 初始化Form元素清单
        void InitFormElement(string filter)
        {
            if (this.FormMetadata == null) return;
            TreeNode formRootNode = this.CreateFormTreeNode(this.FormMetadata, filter);
            var tree = this.View.GetControl<TreeView>("FTreeView");
            tree.SetRootNode(formRootNode);
            tree.SetExpanded(true);
            // Entity node ids are entity keys, so this opens the one entity node.
            tree.ExpandNode(this.EntityKey);
        }
        /// <summary>
        /// 创建Form树状节点
        /// </summary>
        TreeNode CreateFormTreeNode(FormMetadata formMetadata,string filter)
        {
            // The tree has three levels: a form root, a single entity node, and that entity's
            // fields.
            TreeNode formRootNode = new TreeNode()
            {
                id = formMetadata.BusinessInfo.GetForm().Id,
                text = formMetadata.BusinessInfo.GetForm().Name,
                
            };
            
            Entity entity = formMetadata.BusinessInfo.GetEntity(this.EntityKey);
            TreeNode entityNode = new TreeNode()
            {
                id = entity.Key,
                text = string.Format("{0}.{1}", entity.Key, entity.Name)
            };
            formRootNode.children.Add(entityNode);
            
            // Fields are sorted by FieldName. Base data property fields are excluded, and only
            // base data, text and combo fields are listed.
            foreach (var item in entity.Fields.OrderBy(o => o.FieldName))
            {
                if (item is BaseDataPropertyField) continue;
                if (item is BaseDataField 
                    || item is TextField
                    || item is ComboField)
                {
                    if(ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter)){
                        entityNode.children.Add(new TreeNode
                        {
                            id = item.Key,
                            text = string.Format("{0}.{1}", item.Key, item.Name)
                        });
                    }else if(item.Key.Contains(filter)
                            || item.Name.ToString().Contains(filter)
                            || StringUtils.EqualsIgnoreCase(item.Key, filter)
                            || StringUtils.EqualsIgnoreCase(item.Name.ToString(), filter)){
                        entityNode.children.Add(new TreeNode
                        {
                            id = item.Key,
                            text = string.Format("{0}.{1}", item.Key, item.Name)
                        });
                    }
                }
            }
            return formRootNode;
        }

        #endregion
    }
}
