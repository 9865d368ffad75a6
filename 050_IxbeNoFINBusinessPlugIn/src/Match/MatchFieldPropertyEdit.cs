/*
 * Builds a field-picker tree for the form whose id arrives as the "Key" open parameter, and sends
 * the chosen field's description string back to the calling window. GetTreeViewData loads that
 * form's metadata and, depending on the "Type" parameter, builds entity and field nodes through
 * one of three loaders. Each loader also refills nodeDic with a description string per field.
 * TreeNodeClick looks the clicked node up in nodeDic, and the tbRetract bar item returns that
 * string and closes the form. A search button moves the tree selection through the elements whose
 * localized name contains the typed text.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
    public class MatchFieldPropertyEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Description of the last clicked field; it is empty when the clicked node has no entry in
        /// nodeDic, and that blocks the return in BarItemClick.
        /// </summary>
        private string _strFiled = "";
        Dictionary<string, List<string>> strDic = new Dictionary<string, List<string>>();
        FormMetadata _formMetadata;
        /// <summary>
        /// Maps a field key to the string handed back to the parent window; whichever loader runs
        /// last rebuilds it, so the string format depends on the Type parameter.
        /// </summary>
        Dictionary<string, string> nodeDic = new Dictionary<string, string>();
        string _formID;

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            base.GetTreeViewData(treeNodeArgs);
            // _formID and _formMetadata must be set here before any loader or the search runs,
            // because all of them read these fields.
            _formID = Convert.ToString(View.OpenParameter.GetCustomParameter("Key", true));
            _formMetadata = MetaDataServiceHelper.GetFormMetaData(this.View.Context, _formID);
            string _type = Convert.ToString(View.OpenParameter.GetCustomParameter("Type", true));
            // "1" lists every non-proxy field, "2" limits AR_receivable/AP_Payable forms to the
            // FBillHead and FEntityDetail entities, and any other value uses the fast-match entity
            // filter.
            if (_type == "1")
            {
                return LoadNodeByWriteOff();
            }
            else if(_type == "2")
            {
                List<string> entityNames = new List<string>();
                entityNames.Add("FBillHead");
                entityNames.Add("FEntityDetail");
                return LoadNodeByFormEntity(entityNames);
            }
            else
            {
                return LoadNodeByFastMatch();
            }
        }

        private List<TreeNode> LoadNodeByFastMatch()
        {
            List<TreeNode> treeNodeCollection = new List<TreeNode>();
            nodeDic.Clear();
            string strName = "";
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in _formMetadata.BusinessInfo.Entrys)
            {
                TreeNode treeNode = new TreeNode();
                // Keeps FBillHead, FEntityPlan and FsubHeadFinc for AR_receivable/AP_Payable, and
                // FBillHead and FEntityDetail for AR_RECEIVEBILL/AP_PAYBILL; by the grouping of
                // the inner OR, FRECEIVEBILLENTRY is kept whatever the form id.
                if (
                    (_formID.Equals("AR_receivable") || _formID.Equals("AP_Payable")) &&
                    (entity.Key.Equals("FBillHead") || entity.Key.Equals("FEntityPlan") || entity.Key.Equals("FsubHeadFinc"))
                    ||
                    (((_formID.Equals("AR_RECEIVEBILL") || _formID.Equals("AP_PAYBILL")) && (entity.Key.Equals("FBillHead") || entity.Key.Equals("FEntityDetail")) || entity.Key.Equals("FRECEIVEBILLENTRY")))
                    )
                {
                    treeNode.id = entity.Key;
                    treeNode.parentid = "0";
                    treeNode.cls = "parentnode";
                    treeNode.text = entity.Name;
                    treeNodeCollection.Add(treeNode);
                    foreach (Field field in entity.Fields)
                    {
                        // Only fields that are not proxies and whose layout appearance is visible
                        // on the bill become leaf nodes.
                        if ((field is ProxyField) == false && _formMetadata.GetLayoutInfo().GetFieldAppearance(field.Key).IsBillVisible())
                        {
                            TreeNode tnSub = new TreeNode();
                            // strName receives the field name stored under key 2052, which becomes
                            // the last part of the description.
                            field.Name.TryGetValue(2052, out strName);
                            tnSub.id = field.Key;
                            tnSub.parentid = entity.Key;
                            tnSub.cls = "normalnode";
                            tnSub.text = string.Format("{0}.{1}", entity.Name, field.Name);
                            // Format is "key,table,sqltype,name", where a field of type 56 yields
                            // SqlInt in the third part; Dictionary.Add throws if two entities
                            // share a field key.
                            nodeDic.Add(field.Key, field.Key + "," + field.TableName + "," + ConvertSQLType(field.FieldType) + "," + strName);
                            treeNode.children.Add(tnSub);
                        }
                    }
                }
            }
            return new List<TreeNode>(treeNodeCollection);
        }

        private List<TreeNode> LoadNodeByWriteOff()
        {
            List<TreeNode> treeNodeCollection = new List<TreeNode>();
            nodeDic.Clear();
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in _formMetadata.BusinessInfo.Entrys)
            {
                TreeNode treeNode = new TreeNode();
                treeNode.id = entity.Key;
                treeNode.parentid = "0";
                treeNode.cls = "parentnode";
                treeNode.text = entity.Name;
                treeNodeCollection.Add(treeNode);
                foreach (Field field in entity.Fields)
                {
                    // This loader has no bill-visibility check, so every non-proxy field of every
                    // entity is listed.
                    if ((field is ProxyField) == false)
                    {
                        TreeNode tnSub = new TreeNode();
                        tnSub.id = field.Key;
                        tnSub.parentid = entity.Key;
                        tnSub.cls = "normalnode";
                        tnSub.text = string.Format("{0}.{1}", entity.Name, field.Name);
                        // This mode returns a dash-separated string of key, database column name
                        // and entry name, not the comma format of the other modes.
                        nodeDic.Add(field.Key, field.Key +"-"+ field.FieldName+"-"+ field.Entity.EntryName);
                        treeNode.children.Add(tnSub);
                    }
                }
            }
            return new List<TreeNode>(treeNodeCollection);
        }

        private List<TreeNode> LoadNodeByFormEntity(List<string> entityNames)
        {
            List<TreeNode> treeNodeCollection = new List<TreeNode>();
            nodeDic.Clear();
            string strName = "";
            foreach (Kingdee.BOS.Core.Metadata.EntityElement.Entity entity in _formMetadata.BusinessInfo.Entrys)
            {
                TreeNode treeNode = new TreeNode();
                // The entityNames filter applies only to AR_receivable and AP_Payable; other forms
                // list all their entities.
                if ((_formID == "AR_receivable" || _formID == "AP_Payable") && !entityNames.Contains(entity.Key))
                {
                    continue;
                }
                treeNode.id = entity.Key;
                treeNode.parentid = "0";
                treeNode.cls = "parentnode";
                treeNode.text = entity.Name;
                treeNodeCollection.Add(treeNode);
                foreach (Field field in entity.Fields)
                {
                    if ((field is ProxyField) == true)
                        continue;
                    // Header fields stored in tables whose name ends in "_O" are left out.
                    if (field.EntityKey == "FBillHead" && field.TableName.EndsWith("_O"))
                        continue;
                    if (_formMetadata.GetLayoutInfo().GetFieldAppearance(field.Key).IsBillVisible())
                    {
                        TreeNode tnSub = new TreeNode();
                        field.Name.TryGetValue(2052, out strName);
                        tnSub.id = field.Key;
                        tnSub.parentid = entity.Key;
                        tnSub.cls = "normalnode";
                        tnSub.text = string.Format("{0}.{1}", entity.Name, field.Name);
                        // Unlike fast match, the first part here is the database FieldName and the
                        // third is the raw FieldType number, not passed through ConvertSQLType.
                        nodeDic.Add(field.Key, field.FieldName + "," + field.TableName + "," + field.FieldType + "," + strName);
                        treeNode.children.Add(tnSub);
                    }
                }
            }
            return new List<TreeNode>(treeNodeCollection);
        }
        public override void OnLoad(EventArgs e)
        {
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // 当鼠标单击属性树时，根据属性id，获取属性
            if (nodeDic.Keys.Contains(e.NodeId))
            {
                this._strFiled = nodeDic[e.NodeId];
            }
            else
            {
                // Entity nodes are never added to nodeDic, so clicking one clears the selection
                // and it cannot be returned.
                this._strFiled = "";
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (e.BarItemKey.Equals("tbRetract", StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrWhiteSpace(this._strFiled))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("请选择一个字段！", "003043000000820", SubSystemType.FIN, new object[0]), MessageBoxType.Notice);
                    return;
                }
                // 返回树节结点选中的数据
                this.View.ReturnToParentWindow(this._strFiled);
                // The form closes only after the value has been handed to the parent window.
                this.View.InvokeFormOperation(FormOperationEnum.Close);
            }
        }

        /// <summary>
        /// 转换的类型
        /// </summary>
        public string ConvertSQLType(int typeNum)
        {
            // Every switch branch overwrites this initial value. Codes 56 and 127 map to SqlInt,
            // 61 to SqlDatetime, 106 to SqlDecimal, 167 and 231 to Sqlvarchar, and any other code
            // to SqlNvarchar.
            string sqltype = "Sqlvarchar";
            switch (typeNum)
            {
                case 56:
                case 127:
                    sqltype = "SqlInt"; break;
                case 61:
                    sqltype = "SqlDatetime"; break;
                case 106:
                    sqltype = "SqlDecimal"; break;
                case 167:
                case 231:
                    sqltype = "Sqlvarchar"; break;
                default:
                    sqltype = "SqlNvarchar"; break;
            }
            return sqltype;
        }

        #region 查找属性
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.Equals("FButton", StringComparison.OrdinalIgnoreCase))
            {
                // FFieldName holds the search text; when it is null, nothing is searched.
                var val = View.Model.GetValue("FFieldName");
                if (val != null)
                {
                    _treeView = View.GetControl<TreeView>("FTreeView");
                    // 选中查询条件的元素
                    string strName = GetIndexFiterField(val.ToString());
                    // When nothing matched, an empty key is passed to Select.
                    _treeView.Select(strName);
                }
            }
        }
        //匹配最大下标过滤器
        int _index = 0;
        //前次过滤器
        string _strUpFiterName;
        //当前元素条件Key集合
        string[] _strFiterFields;

        TreeView _treeView;


        private string GetIndexFiterField(string strFiter)
        {
            // New search text rebuilds the match list and starts at the first match; repeating the
            // same text moves to the next match and wraps, so with three matches successive clicks
            // select index 0, 1, 2, 0.
            if (!strFiter.Equals(_strUpFiterName))
            {
                _strUpFiterName = strFiter;
                _index = 0;
                List<Element> elements = _formMetadata.BusinessInfo.Elements;
                // Matches by substring of the element name in the current user's locale across all
                // business elements, so a match can be a key that has no node in the tree.
                var fields = from r in elements where r.Name[this.Context.UserLocale.LCID].Contains(strFiter) select r.Key;
                _strFiterFields = fields.ToArray();
            }
            else
            {
                if ((_index + 1) == _strFiterFields.Length)
                {
                    _index = 0;
                }
                else
                {
                    _index = _index + 1;
                }
            }
            // An empty match list yields "", even after repeated clicks have pushed _index past
            // zero.
            if (_strFiterFields.Length > 0)
            {
                return _strFiterFields[_index];
            }
            else
            {
                return "";
            }
        }
        #endregion
    }
}
