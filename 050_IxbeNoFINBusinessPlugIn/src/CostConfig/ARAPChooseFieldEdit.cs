/*
 * A field picker for the form named by the Key custom parameter. GetTreeViewData loads that form's
 * metadata and builds a two-level tree of entities and their fields. The metadata is kept for the
 * later handlers, so they depend on the tree having been built first. Clicking a node keeps at
 * most one field in QueryField, and the tbRetract bar item hands that dictionary back to the
 * parent window and closes the form. FButton searches element names for the text in FFieldName and
 * selects the match, moving to the next match on each repeat of the same text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.ComponentModel;

namespace IxbeNo.FIN.Business.PlugIn.CostConfig
{
    [Description("选择字段,返回字段元数据包")]
    public class ARAPChooseFieldEdit : AbstractDynamicFormPlugIn
    {
        private FormMetadata _formMetadata;
        /// <summary>
        /// _strFiterFields, _index and _strUpFiterName hold the last search: its matching keys, the
        /// position of the match shown, and the text it was run for.
        /// </summary>
        private string[] _strFiterFields;
        private int _index;
        private string _strUpFiterName;
        /// <summary>
        /// 选中的字段
        /// </summary>
        protected Dictionary<string, Field> QueryField = new Dictionary<string, Field>();
        private TreeView _treeView;

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            base.GetTreeViewData(treeNodeArgs);
            var key = View.OpenParameter.GetCustomParameter("Key", true).ToString(); //表单标识                                                                                        
            var entryEntity = View.OpenParameter.GetCustomParameter("EntryEntity", true);
            var subHeadEntity = View.OpenParameter.GetCustomParameter("SubHeadEntity", true);
            _formMetadata = MetaDataServiceHelper.GetFormMetaData(View.Context, key);

            List<TreeNode> list = new List<TreeNode>();
            foreach (var entity in _formMetadata.BusinessInfo.Entrys)
            {
                // When the SubHeadEntity or EntryEntity parameter is non-blank, entities of that
                // kind are kept only if their key occurs in the parameter text. This is a
                // substring test, so "FEntity,FDetail" admits both keys. These two filters apply
                // only to SubHeadEntity and EntryEntity instances.
                if (entity is SubHeadEntity && !string.IsNullOrWhiteSpace(Convert.ToString(subHeadEntity)) && !subHeadEntity.ToString().Contains(entity.Key)) continue;
                if (entity is EntryEntity && !string.IsNullOrWhiteSpace(Convert.ToString(entryEntity)) && !entryEntity.ToString().Contains(entity.Key)) continue;
                TreeNode parentItem = new TreeNode();
                parentItem.id = entity.Key;
                // Entity nodes sit under root id "0" and each field node points back to its entity
                // key. Node ids are metadata keys, which GetField resolves on click.
                parentItem.parentid = "0";
                parentItem.cls = "parentnode";
                parentItem.text = entity.Name;
                list.Add(parentItem);

                foreach (var field in entity.Fields)
                {

                    // Proxy, base-property, multi-select base data and multi-select assistant
                    // fields are not offered in the tree.
                    if (field is ProxyField) continue;
                    if (field is BasePropertyField) continue;
                    if (field is MulBaseDataField) continue;
                    if (field is MulAssistantField) continue;
                    TreeNode childitem = new TreeNode();
                    childitem.id = field.Key;
                    childitem.parentid = entity.Key;
                    childitem.cls = "normalnode";
                    childitem.text = string.Format("{0}.{1}", entity.Name, field.Name);
                    parentItem.children.Add(childitem);
                }
            }
            return list;
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // Clearing first keeps QueryField to one entry, the field clicked last.
            QueryField.Clear();
            // Clicking an entity node stores nothing here, since the field lookup for that key
            // returns null.
            var field = _formMetadata.BusinessInfo.GetField(e.NodeId);
            if (field != null) QueryField.Add(e.NodeId, field);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (e.BarItemKey.Equals("tbRetract", StringComparison.OrdinalIgnoreCase))
            {
                if (QueryField.Count == 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请选择一个字段！", "003043000000820", SubSystemType.FIN));
                    return;
                }
                // The parent receives the dictionary keyed by field key, and then this form
                // closes.
                this.View.ReturnToParentWindow(QueryField);
                this.View.InvokeFormOperation(FormOperationEnum.Close);
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.Equals("FButton", StringComparison.OrdinalIgnoreCase))
            {
                var strFiter = this.View.Model.GetValue("FFieldName");
                if (strFiter != null)
                {
                    _treeView = this.View.GetControl<TreeView>("FTreeView");
                    _treeView.Select(GetIndexFiterField(strFiter.ToString()));
                }
            }
        }

        private string GetIndexFiterField(string strFiter)
        {
            IEnumerable<string> query;
            // A new search text rebuilds the match list from all business elements, comparing
            // against names in the user's locale. The same text again moves to the next match and
            // wraps around: with matches A, B and C, four searches select A, B, C, then A.
            if (!strFiter.Equals(_strUpFiterName))
            {
                _strUpFiterName = strFiter;
                _index = 0;
                query = (from r in _formMetadata.BusinessInfo.Elements where r.Name[Context.UserLocale.LCID].Contains(strFiter) select r.Key);
                _strFiterFields = query.ToArray();
            }
            else
            {
                if (_index + 1 == _strFiterFields.Length)
                {
                    _index = 0;
                }
                else
                {
                    _index++;
                }
            }
            // With no match, an empty key is passed to the tree's Select.
            return _strFiterFields.Length != 0 ? _strFiterFields[_index] : "";
        }
    }
}
