/*
 * Lets the user pick one field of a business object from a tree and hands its key back to the
 * window that opened this form. GetTreeViewData loads the form metadata named by the "Key" open
 * parameter and builds one root node per entity, with that entity's fields as children. It also
 * keeps the metadata for the search. TreeNodeClick records the clicked node id, and the tbRetract
 * item returns it and closes the form. FButton searches element names in the user's locale for the
 * text in FFieldName, and repeated clicks with the same text step through the matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 取价字段编辑
    /// </summary>
    #region 计价方案-取价字段编辑
    /// <summary>
    /// 取价字段编辑
    /// </summary>

    public class QuotePropertyEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Filled in GetTreeViewData; GetIndexFiterField reads it, so searching depends on the tree
        /// having been loaded first.
        /// </summary>
        private FormMetadata _formMetadata;
        /// <summary>
        /// Search state kept between FButton clicks: the matched keys, the position of the current
        /// match, and the text that produced them.
        /// </summary>
        private string[] _strFiterFields;
        private int _index;
        private string _strUpFiterName;
        private TreeView _treeView;
        /// <summary>
        /// Id of the last clicked node, which may be an entity or a field; while empty, tbRetract
        /// refuses to return.
        /// </summary>
        private string _strFiled = "";

        /// <summary>
        /// 获取树型控件数据,根据树型控件节点的number,获取数据
        /// </summary>
        /// <param name="treeNodeArgs"></param>
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            base.GetTreeViewData(treeNodeArgs);
            // 业务对象标识
            string formId = View.OpenParameter.GetCustomParameter("Key", true).ToString();
            // 根据视图所在上下文和业务标识获取业务对象模型
            _formMetadata = MetaDataServiceHelper.GetFormMetaData(View.Context, formId);

            // 显示树型结构的数据

            // 树节点集合
            List<TreeNode> treeNodes = new List<TreeNode>();

            // 父节点
            TreeNode nodeParent;

            // 子节点
            TreeNode nodeChild;

            foreach (var entrys in _formMetadata.BusinessInfo.Entrys)

            {
                // 父节点
                nodeParent = new TreeNode();

                // The entity key is the node id, and each child uses it as its parentid.
                nodeParent.id = entrys.Key;

                // A parentid of "0" places the node at the root of the tree.
                nodeParent.parentid = "0";

                nodeParent.cls = "parentnode";

                nodeParent.text = entrys.Name;

                treeNodes.Add(nodeParent);

                foreach (var field in entrys.Fields)

                {
                    // 子节点
                    nodeChild = new TreeNode();
                    nodeChild.id = field.Key;
                    nodeChild.parentid = entrys.Key;
                    nodeChild.cls = "normalnode";
                    // The caption is qualified with the entity name, so entity "A" with field "B"
                    // shows as "A.B".
                    nodeChild.text = string.Format("{0}.{1}", entrys.Name, field.Name);
                    nodeParent.children.Add(nodeChild);

                }
            }

            // Only root nodes are returned; the fields are reachable through each root's children
            // list.
            return treeNodes;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {

        }

        /// <summary>
        /// 树节点点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            _strFiled = e.NodeId;
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (e.BarItemKey.Equals("tbRetract", StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(_strFiled))
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择一个字段！", "003043000000820", SubSystemType.FI),
                        MessageBoxType.Notice);
                    return;
                }

                // The key is handed back before the form closes; closing first would end the view
                // that sends the result.
                View.ReturnToParentWindow(_strFiled);
                View.InvokeFormOperation(FormOperationEnum.Close);
            }
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.Equals("FButton", StringComparison.OrdinalIgnoreCase))
            {
                object objTxt = View.Model.GetValue("FFieldName");
                // A null search text leaves the tree untouched.
                if (objTxt != null)
                {
                    // 需要搜索的字符串
                    _treeView = View.GetControl<TreeView>("FTreeView");
                    // 根据名字索引转为资源标识去定位
                    _treeView.Select(GetIndexFiterField(objTxt.ToString()));
                }
            }
        }

        #region 方法
        private string GetIndexFiterField(string strFiter)
        {
            // On the first search _strUpFiterName is null, so Equals is false and the else branch
            // builds the match list.
            if (strFiter.Equals(_strUpFiterName))
            {
                // Same text again moves to the next match and wraps; with 3 matches, index 2 goes
                // back to 0.
                _index = _index + 1 == _strFiterFields.Length ? 0 : _index + 1;
            }
            else
            {
                _strUpFiterName = strFiter;
                _index = 0;

                // Matches every element of the business info, not only entity fields, by a
                // case-sensitive substring test on the name in the user's locale.
                var result = _formMetadata.BusinessInfo.Elements.Where(r => r.Name[Context.UserLocale.LCID].Contains(strFiter)).Select(r => r.Key);

                _strFiterFields = result.ToArray();
            }

            // With no matches an empty string is passed to the tree's Select.
            return _strFiterFields.Length == 0 ? "" : _strFiterFields[_index];
        }
        #endregion
    }
    #endregion
}
