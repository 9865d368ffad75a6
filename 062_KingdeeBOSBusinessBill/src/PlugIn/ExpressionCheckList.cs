/*
 * Drives a list of model types with a left-hand tree of top classes and subsystems, and narrows it
 * to types whose form metadata holds a "/" in certain expression elements. TreeLoadData builds the
 * tree from the top classes and console subsystems and keeps its root in a field for later clicks.
 * Clicking a subsystem node queries that subsystem's object types, parses each one's kernel XML
 * and turns the matching ids into an FID filter. PrepareFilterParameter adds a further condition
 * to every list query, limiting it to ids listed with status '1' in the console detail table.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    [Description("表达式继承控制列表插件")]
    public class ExpressionCheckList : AbstractListPlugIn
    {
        private TreeNode _groupRootNode;
        /// <summary>
        /// Shared flag for the XML walk, reset by checkFormIdByObject before each walk; it is not
        /// the local named result inside TreeNodeClick, which shadows it there.
        /// </summary>
        bool result;
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);

            TreeViewFilterParameter treeViewFilterParameter = ((ITreeListModel)this.Model).TreeViewFilterParameter as TreeViewFilterParameter;
            // The filter is cleared on every click, so clicking the root or a top-class node
            // leaves the list without a tree filter.
            treeViewFilterParameter.FilterString = "";
            treeViewFilterParameter.IgnoreSelectedGroupIds = false;  //是否忽略树视图选择
            if (e.NodeId == "0")
            {
                return;
            }

            // Top-class nodes are the root's direct children; this lookup needs TreeLoadData to
            // have set _groupRootNode first.
            if (_groupRootNode.children.FirstOrDefault(item => item.id.Equals(e.NodeId)) != null)
            {
                return;
            }
            // Subsystem node ids carry an "S" prefix, so node "S123" gives subsystem id "123".
            string subSystemId = e.NodeId.Substring(1);
            List<string> objectlist = new List<string>();
            SqlParam[] paras = new SqlParam[] { new SqlParam("@FSubSysId", DbType.String, subSystemId) };
            DynamicObjectCollection result = DBServiceHelper.ExecuteDynamicObject(this.View.Context, "select FID from t_meta_objecttype where  FSubSysId = @FSubSysId", null, null, CommandType.Text, paras);
            foreach (DynamicObject item in result)
            {
                string _mobobjecttypeid = Convert.ToString(item["FID"]);
                if (this.checkFormIdByObject(_mobobjecttypeid))
                {
                    // Each id is quoted with inner quotes doubled, e.g. A'B becomes 'A''B'; ids a
                    // and b then give the filter FID in ('a','b').
                    objectlist.Add(string.Format("'{0}'", _mobobjecttypeid.Replace("'", "''")));
                }
            }
            String filterString;
            // When no model type in the subsystem qualifies, the filter matches no rows. Group
            // selection is still ignored below.
            if (objectlist.Count > 0)
            {
                filterString = string.Format(" FID in ({0}) ", string.Join(",", ((string[])objectlist.ToArray())));
                treeViewFilterParameter.FilterString = filterString;
            }
            else
            {
                treeViewFilterParameter.FilterString = " 1 = 0 ";
            }
            // This is set in both cases, so the list no longer narrows by the selected tree
            // group.
            treeViewFilterParameter.IgnoreSelectedGroupIds = true;
        }

        /// <summary>
        /// Loads the object type's kernel XML by id and reports whether it contains a matching
        /// expression element. It returns false when the XML's root element is not FormMetadata.
        /// </summary>
        private bool checkFormIdByObject(string id)
        {
            string sql = string.Format("select FKERNELXML from t_meta_objecttype where FID= '{0}'", id.Replace("'", "''"));
            DataSet ds = DBServiceHelper.ExecuteDataSet(this.View.Context, sql);
            DataTable table = ds.Tables[0];
            string FKERNELXML = table.Rows[0][0].ToString();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(FKERNELXML);
            XmlNode rootNode = doc.SelectSingleNode("FormMetadata");
            if (rootNode == null)
            {
                return false;
            }
            // Cleared here because DOMDepthFirst returns at once on a true value, which would
            // otherwise carry over from the previous object.
            this.result = false;
            return this.DOMDepthFirst(rootNode);
        }


        /// <summary>
        /// Walks the XML children-first: it recurses into every child, then tests the current node
        /// if it is a PreCondition, Express or Parameters element whose text, including its
        /// descendants' text, contains "/". Once the flag is set, every later call returns true at
        /// entry, so the remaining siblings end quickly though the loop still runs to its end.
        /// Child return values are ignored; the result travels through the field.
        /// </summary>
        public bool DOMDepthFirst(XmlNode currentNode)
        {
            if (this.result)
            {
                return true;
            }
            for (XmlNode childNode = currentNode.FirstChild; childNode != null; childNode = childNode.NextSibling)
            {
                this.DOMDepthFirst(childNode);
            }
            if (currentNode.Name == "PreCondition" || currentNode.Name == "Express" || currentNode.Name == "Parameters")
            {
                if (currentNode.InnerText.Contains("/"))
                {
                    this.result = true;
                    return true;
                }
            }
            return this.result;
        }


        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Appended to every list query, so even a subsystem filter from the tree is further
            // limited to ids with status '1' in T_META_CONSOLEDETAIL.
            string filter = " FID IN \r\n                (SELECT FOBJECTID FROM T_META_CONSOLEDETAIL WHERE FSTATUS = '1')";   //由于模型类型是继承的，这里过滤掉不合规则的数据
            e.AppendQueryFilter(filter);
        }



        public override void TreeLoadData(TreeLoadDataArgs e)
        {
            var fGroupTreeView = this.View.GetControl<TreeView>("FGroupTreeView");
            _groupRootNode = BuildSubSystemTree(this.Context);
            fGroupTreeView.SetRootNode(_groupRootNode);
            fGroupTreeView.SetExpanded(true);
            // Cancel is set so the event does not go on to the default tree loading.
            e.Cancel = true;
        }

        private static TreeNode BuildSubSystemTree(Context ctx)
        {
            TreeNode rootNode = new TreeNode { id = "0", text = ResManager.LoadKDString("全部", "002546030019252", SubSystemType.BOSOP, new object[0]), parentid = "0" };
            AddTopSystemNodes(ctx, ref rootNode);
            AddSubSystemNodes(ctx, ref rootNode);
            return rootNode;
        }

        private static void AddTopSystemNodes(Context ctx, ref TreeNode rootNode)
        {
            List<TopClass> topClasses = MetaDataServiceHelper.GetTopClasses(ctx);
            List<TreeNode> treeNodeList = new List<TreeNode>();
            // Top classes are ordered by Seq and become nodes with id "T" plus the class id, each
            // starting with an empty child list for subsystems.
            foreach (var topClass in topClasses.OrderBy(t => t.Seq))
            {
                string id = "T" + topClass.Id;
                string name = topClass.Name.ToString();
                var itemNode = new TreeNode
                {
                    id = id,
                    text = name,
                    parentid = rootNode.id,
                    children = new List<TreeNode>()
                };

                treeNodeList.Add(itemNode);
            }
            rootNode.children = treeNodeList;
        }

        private static void AddSubSystemNodes(Context ctx, ref TreeNode rootNode)
        {
            List<SubSystem> subSystems = BusinessDataServiceHelper.GetConsoleSubSystem(ctx);
            foreach (var subSystem in subSystems.OrderBy(t => t.Seq))
            {
                string id = "S" + subSystem.Id;
                string name = subSystem.Name.ToString();
                string topClassNodeId = "T" + subSystem.TopClassID;

                // A subsystem goes under the top-class node whose id matches "T" plus its
                // TopClassID; a subsystem whose top class is not in the tree is left out.
                var topClassNode = rootNode.children.FirstOrDefault(item => item.id.Equals(topClassNodeId));
                if (topClassNode != null)
                {
                    var itemNode = new TreeNode
                    {
                        id = id,
                        text = name,
                        parentid = topClassNode.id
                    };

                    topClassNode.children.Add(itemNode);
                }
            }
        }


    }
}
