/*
 * Builds the field tree a note-printing designer browses, and finds fields in a data-source list.
 * UpdataDataTree is the entry point: it adds, in order, a system-variable node, a common-formula
 * node, a workflow node and a bill node under the TreeView root. Each data source's fields come
 * from IR1DataManager.GetObject and are placed by AddWFProcessNode or AddDataNode; AddDataNode
 * asks DataSourceUtil for the sub-fields of fields that carry a FieldObject. updateFieldInfo
 * searches a List<Field> by name, first calling UpdateDatasource to hand the list to
 * DataSourceUtil.GetSubFieldByMetaData when the name is not already present.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using Field = Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Utils
{
    public class DataUtil
    {
        /// <summary>
        /// 更新字段信息
        /// </summary>
        /// <param name="field"></param>
        /// <param name="mc"></param>
        /// <returns></returns>
        public static Field updateFieldInfo(Field field, object mc)
        {
            // Stays null when field is null, when mc is not a List<Field>, or when no entry
            // matches, so callers must handle a null result.
            Field retField = null;
            if (field != null)
            {
                var datasource = mc as List<Field>;
                if (datasource != null)
                {
                    // A dotted name such as "A.B" triggers a refresh when no entry has exactly
                    // that name. An undotted name triggers one when no entry that has a
                    // ParentField matches, so a top-level entry with the same name does not block
                    // the refresh.
                    if (field.Name.Contains("."))
                    {
                        if (!datasource.Exists(p => p.Name.Equals(field.Name)))
                        {
                            UpdateDatasource(field.Name, datasource);// 如果属性在数据源中，不存在则更新
                        }
                    }
                    else
                    {
                        if (!datasource.Exists(p => p.ParentField != null && p.Name.Equals(field.Name)))
                        {
                            UpdateDatasource(field.Name, datasource);// 如果属性在数据源中，不存在则更新（此处是为了兼容复杂属性）
                        }
                    }

                    // The scan runs after any refresh. It compares names case-insensitively while
                    // the Exists checks above are case-sensitive, so a name differing only in case
                    // still causes a refresh. Null entries are skipped and the first match wins.
                    foreach (var f in datasource)
                    {
                        if (f == null)
                        {
                            continue;
                        }

                        // Only entries without a FieldObject are returned, so a header entry that
                        // has sub-fields is never the result even when its name matches.
                        if (string.Equals(f.Name, field.Name, System.StringComparison.OrdinalIgnoreCase) && f.FieldObject == null)
                        {
                            retField = f;
                            break;
                        }
                    }
                }
            }

            return retField;
        }

        private static void UpdateDatasource(string notePrintFieldKey, List<Field> fields)
        {
            // Takes the text before the first dot: "A.B" gives "A". An undotted name comes back
            // whole, because Split returns the full string when there is no separator.
            var key = notePrintFieldKey.Split('.')[0];
            var header = fields.FirstOrDefault(p => p.Name.Equals(key));
            // 如果获取到的主体实体对应的实体字段为null，或者获取到的主体实体对应的实体字段存在但是不含List<Field> MetaFieldList（可能不是最新的数据），则去插件中重新获取一次元数据
            if (header == null || header.FieldObject == null)
            {
                // 判断是单据体则找主体，判断主体则找单据体
                if (notePrintFieldKey.EndsWith("_Tag"))
                    key = notePrintFieldKey.Substring(0, notePrintFieldKey.Length - 4);
                // The retry drops a trailing "_Tag" (four characters), so "F_Tag" looks up "F".
                // For other names the key stays the first segment and only the comparison becomes
                // case-insensitive.
                header = fields.FirstOrDefault(p => p.Name.Equals(key, System.StringComparison.OrdinalIgnoreCase));
            }
            // Nothing is loaded unless a header exists and carries a FieldObject, which
            // GetSubFieldByMetaData needs as its source.
            if (header == null || header.FieldObject == null) return;
            DataSourceUtil.GetSubFieldByMetaData(header, fields); // 解析二级字段，将当前的header对象的MetaFieldList属性指向最新的二级字段集合
        }

        /// <summary>
        /// Resolves the form metadata of the object a base data field looks up, by the FormId of
        /// its LookUpObject, through the metadata service proxy. Returns null when there is no
        /// LookUpObject or the FormId is empty.
        /// </summary>
        private static FormMetadata GetBaseDataFieldLinkInfo(BaseDataField baseDataField)
        {
            FormMetadata rtnValue = null;
            string fieldId = null;
            if (baseDataField.LookUpObject != null)
            {
                fieldId = baseDataField.LookUpObject.FormId;
            }
            
            if (!string.IsNullOrEmpty(fieldId))
            {
                MetadataServiceV9Proxy formMetaData = new MetadataServiceV9Proxy();
                rtnValue = formMetaData.GetFormMetadata(fieldId, true);
            }

            return rtnValue;
        }
        /// <summary>
        /// 增加字段树节点
        /// </summary>
        /// <param name="dataNode"></param>
        /// <param name="fields"></param>
        /// <param name="fieldIcon"></param>
        private static void AddFieldNodes(Node dataNode, IList fields, Icon fieldIcon)
        {
            // Sorts by display text, treating null items as empty text. ToList builds a new list
            // and assigns it to the parameter, so the caller's list keeps its order.
            fields = fields.Cast<object>().OrderBy(r => r != null ? r.ToString() : string.Empty).ToList(); // 排序
            for (int i = 0; i < fields.Count; i++)
            {
                // Each node keeps the item as its data object and uses the item's text as its
                // label. These nodes get no children.
                Node subNode = new Node(fields[i]);
                subNode.Prompt = fields[i].ToString();
                dataNode.Nodes.Add(subNode);
            }
        }

        /// <summary>
        /// 属性树
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="fields"></param>
        /// <param name="fieldIcon"></param>
        public static void AddDataNode(Node parentNode, IList fields, Icon fieldIcon)
        {
            // Only a List<Field> produces nodes. Any other IList adds nothing. The list is sorted
            // by Alias before nodes are built.
            var fs = fields as List<Field>;
            if (fs != null)
            {
                fs = fs.OrderBy(r => r.Alias).ToList(); // 排序
                foreach (var item in fs)
                {
                    var node = new Node(item);
                    node.Prompt = item.ToString();
                    var field = item as Field;
                    // Fields with a FieldObject become branches. Their children come from
                    // DataSourceUtil.GetSubField, which searches the same sorted list. Fields
                    // without one are added as leaves only if IsSimleField accepts them; all
                    // others are dropped.
                    if (field.FieldObject != null)
                    {
                        var subFields = DataSourceUtil.GetSubField(field, fs);
                        if (subFields != null)
                        {
                            foreach (Field subField in subFields)
                            {
                                Node subNode = new Node(subField);
                                subNode.Prompt = subField.ToString();
                                node.Nodes.Add(subNode);
                            }
                        }
                        // With no children found, the placeholder keeps the node expandable so its
                        // fields can be filled in later.
                        if (node.GetNodeCount(false) == 0)
                        {
                            // 加入一个虚构的节点，用于展开的时候读取数据
                            Node dummyNode = new Node();
                            dummyNode.Prompt = ResManager.LoadKDString("正在读取数据...", "002024030006751",SubSystemType.REPORT);
                            node.Nodes.Add(dummyNode);
                        }
                        parentNode.Nodes.Add(node);
                    }
                    else if (DataSourceUtil.IsSimleField(field))
                    {
                        parentNode.Nodes.Add(node);
                    }
                }
            }
        }

        /// <summary>
        /// 工作流节点树
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="fields"></param>
        /// <param name="finalNodeName"></param>
        /// <param name="fieldIcon"></param>
        public static void AddWFProcessNode(Node parentNode, IList fields, string finalNodeName, Icon fieldIcon)
        {
            if (fields == null || fields.Count == 0) return;
            var fs = new List<Field>();
            // Multi-approval fields keep the order they arrive in. Every other workflow source is
            // sorted by Alias.
            if (finalNodeName == "workflow.wfMultiApproval")
            {
                fs = fields as List<Field>;
            }
            else
            {
                fs = (fields as List<Field>).OrderBy(f => f.Alias).ToList();
            }
            if (ListUtils.IsEmpty(fs)) return;
            foreach (var item in fs)
            {
                var node = new Node(item);
                node.Prompt = item.ToString();
                var field = item as Field;
                // For approve-line, discuss and multi-approval sources every field becomes a node,
                // even without a FieldObject. Children are the fields whose name starts with the
                // parent's name plus "_", so "X_Y" sits under "X". Those children are also added
                // as their own top-level nodes here.
                if (field.FieldObject != null || finalNodeName.Equals("workflow.approveLine") ||
                    finalNodeName.Equals("workflow.wfDiscuss") || finalNodeName.Equals("workflow.wfMultiApproval"))
                {
                    var subFields = fs.Where(p => p.Name.StartsWith(field.Name + "_")).ToList();
                    foreach (Field subField in subFields)
                    {
                        var subNode = new Node(subField);
                        subNode.Prompt = subField.InnerToString(false);
                        node.Nodes.Add(subNode);
                    }
                    parentNode.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// 更新数据树
        /// </summary>
        /// <param name="root"></param>
        /// <param name="dm"></param>
        /// <param name="targetTree"></param>
        public static void UpdataDataTree(TreeView root, IR1DataManager dm, TreeView targetTree)
        {
            // This call order sets the tree order: system variables, common formulas, workflow,
            // then the bill.
            AddSysParameters(root, dm);
            AddCommonFormula(root);
            Node rootWFNode = new Node(ResManager.LoadKDString("工作流", "002024030006763", SubSystemType.REPORT));
            rootWFNode.Prompt = ResManager.LoadKDString("工作流", "002024030006763", SubSystemType.REPORT);
            rootWFNode.Expand();
            root.Nodes.Add(rootWFNode);
            // Workflow sources are the data extends whose Name contains "workflow.", sorted by
            // Alias. Each source's name is passed as finalNodeName so AddWFProcessNode can apply
            // its special cases. When there are none, the workflow node gets a single text-only
            // child instead.
            var wfProcessDatas = dm.GetDataExtends().Where(e => e.Name.Contains("workflow.")).OrderBy(r => r.Alias).ToArray();
            if (wfProcessDatas.Count() > 0)
            {
                for (int i = 0; i < wfProcessDatas.Length; i++)                 
                {
                    var wfProcessFieldType = wfProcessDatas[i];                    
                    var fields = dm.GetObject(wfProcessFieldType.Name);
                    Node dataNode = new Node(wfProcessFieldType);
                    dataNode.Prompt = wfProcessFieldType.Alias;                    
                    dataNode.Expand();
                    rootWFNode.Nodes.Add(dataNode);
                    AddWFProcessNode(dataNode, fields as IList, wfProcessFieldType.Name, null);
                }
            }
            else
            {
                Node wFnNullNode = new Node();
                wFnNullNode.Prompt = ResManager.LoadKDString("没有配置工作流.", "002024030006766", SubSystemType.REPORT);
                rootWFNode.Nodes.Add(wFnNullNode);
            }
            AddBillNode(root, dm);
        }

        public static void AddSysParameters(TreeView root, IR1DataManager dm)
        {
            // The node is added only when the manager supports system parameters and returns a
            // non-null list. Its data object is a SystemParameter DataExtend named "context".
            if (dm.IsSupportSysParameters())
            {
                var fields = dm.GetSystemParams();
                if (fields != null)
                {
                    Node dataNode = new Node(new DataExtend(DataSourceType.SystemParameter) { Name = "context", Alias = ResManager.LoadKDString("(系统变量)", "002024030006643",SubSystemType.REPORT) });
                    dataNode.Prompt = ResManager.LoadKDString("系统变量", "002024030006754", SubSystemType.REPORT);
                    root.Nodes.Add(dataNode);
                    AddFieldNodes(dataNode, fields, null);
                }
            }
        }

        public static void AddCommonFormula(TreeView root)
        {
            var fields = GetCommonFormula();
            if (fields != null)
            {
                // GetCommonFormula never returns null, so this node is always added. Its data
                // object is a CommonFormula DataExtend named "formula".
                Node dataNode = new Node(new DataExtend(DataSourceType.CommonFormula) { Name = "formula", Alias = ResManager.LoadKDString("(常用公式)", "002024030006757", SubSystemType.REPORT) });
                dataNode.Prompt = ResManager.LoadKDString("常用公式", "002024030006760", SubSystemType.REPORT);
                root.Nodes.Add(dataNode);
                AddFieldNodes(dataNode, fields, null);
            }
        }

        /// <summary>
        /// Returns a fixed list of nine formula fields whose Name holds the expression text and
        /// whose IsFormula flag is set. AddFieldNodes re-sorts them by text, so this order is not
        /// the display order.
        /// </summary>
        private static IList GetCommonFormula()
        {
            var fields = new List<Field>();
            Field f = new Field();
            f.Name = "GetPageNumber()";
            f.Alias = ResManager.LoadKDString("页码", "002024030006769", SubSystemType.REPORT);
            f.IsFormula = true;
            fields.Add(f);

            Field f1 = new Field();
            f1.Name = "GetPageTotal()";
            f1.Alias = ResManager.LoadKDString("总页数", "002024030006772", SubSystemType.REPORT);
            f1.IsFormula = true;
            fields.Add(f1);

            Field f2 = new Field();
            f2.Name = "X/Y";
            f2.Alias = ResManager.LoadKDString("第X/Y页", "002024030006775", SubSystemType.REPORT);
            f2.IsFormula = true;
            fields.Add(f2);

            Field f3 = new Field();
            f3.Name = "X,Y";
            f3.Alias = ResManager.LoadKDString("第X页, 共Y页", "002024030006778", SubSystemType.REPORT);
            f3.IsFormula = true;
            fields.Add(f3);

            Field f4 = new Field();
            f4.Name = "Now()";
            f4.Alias = ResManager.LoadKDString("当前时间", "002024030006781", SubSystemType.REPORT);
            f4.IsFormula = true;
            fields.Add(f4);

            Field f5 = new Field();
            f5.Name = "CurrentZoneTime()";
            f5.Alias = ResManager.LoadKDString("当前用户时区时间", "002024000003311", SubSystemType.REPORT);
            f5.IsFormula = true;
            fields.Add(f5);

            Field f6 = new Field();
            f6.Name = "GetRowNumber(0)";
            f6.Alias = ResManager.LoadKDString("数据行行号", "002024030006784", SubSystemType.REPORT);
            f6.IsFormula = true;
            fields.Add(f6);

            Field f7 = new Field();
            f7.Name = "GetGroupNumber(0)";
            f7.Alias = ResManager.LoadKDString("分组行行号", "002024030031612", SubSystemType.REPORT);
            f7.IsFormula = true;
            fields.Add(f7);

            Field f8 = new Field();
            f8.Name = "GetGroupNumberRowNum(0)";
            f8.Alias = ResManager.LoadKDString("分组内行号", "002024030031872", SubSystemType.REPORT);
            f8.IsFormula = true;
            fields.Add(f8);

            return fields;
        }


        /// <summary>
        /// 【单据】节点
        /// </summary>
        /// <param name="root"></param>
        /// <param name="dm"></param>
        public static void AddBillNode(TreeView root, IR1DataManager dm)
        {
            // The bill node has no data object, only a label taken from dm.BillName, and every
            // metadata source is placed beneath it.
            Node nodeBill = new Node();
            nodeBill.Prompt = dm.BillName;
            root.Nodes.Add(nodeBill);

            // Only MetaData-type sources are shown, sorted by Alias. One named exactly "workflow"
            // is skipped, and each remaining source is expanded and filled by AddDataNode.
            var nodes = dm.GetDataExtends().Where(e => e.NodeType == DataSourceType.MetaData).OrderBy(r => r.Alias).ToArray();
            for (int i = 0; i < nodes.Length; i++)
            {
                var billFieldType = nodes[i];
                if (billFieldType.Name.Equals("workflow"))
                {
                    continue;
                }
                var fields = dm.GetObject(billFieldType.Name);
                Node dataNode = new Node(billFieldType);
                dataNode.Prompt = billFieldType.Alias;                
                dataNode.Expand();
                nodeBill.Nodes.Add(dataNode);
                AddDataNode(dataNode, fields as IList, null);
            }
        }
    }
}
