/*
 * Edits the list of workbench check plug-ins, which travels between this form and its parent as
 * XML of the shape CheckPlugins > PlugIn (attributes FUsed, FSystemPreset) > ClassName, OrderId.
 * AfterBindData parses the CHECKCONDITION parameter into FGridPlugIn rows. The OK button
 * serializes the grid back into the same shape and returns it to the parent window. The other
 * buttons add, delete and reorder rows; rows flagged as system preset cannot be deleted.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    /// <summary>
    /// 工作台检测插件设置表单插件
    /// </summary>
    [Description("工作台设置表单插件")]
    public class WorkbenchCheckPlugIn : AbstractDynamicFormPlugIn
    {

        private bool SystemPreset { get; set; }
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // A missing parameter gives an empty string, in which case the grid is not rebuilt and
            // is only refreshed.
            string xmlConfig = Convert.ToString(View.OpenParameter.GetCustomParameter("CHECKCONDITION"));
            SystemPreset = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("SYSTEMPRESET"));

            //读取XML获取检测配置参数
            if (!string.IsNullOrWhiteSpace(xmlConfig))
            {
                Entity entity = View.BusinessInfo.GetEntity("FGridPlugIn");

                DynamicObjectCollection entityDataObject = Model.GetEntityDataObject(entity);
                // Cleared first so the grid holds only the rows parsed from the XML.
                entityDataObject.Clear();
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external DTDs or entities referenced by the XML are not
                    // fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(xmlConfig);

                    // The root element must be named CheckPlugins. Otherwise root is null, reading
                    // ChildNodes throws, and the catch below reports it.
                    XmlNode root = xmlDoc.SelectSingleNode("CheckPlugins");
                    XmlNodeList nodeList = root.ChildNodes;

                    //遍历所有子结点
                    foreach (XmlNode xmlNode in nodeList)//遍历所有子节点
                    {
                        DynamicObject entryRowData = new DynamicObject(entityDataObject.DynamicCollectionItemPropertyType);

                        // Each child of the root must be an element; any other node type fails the
                        // cast and ends the parse in the catch.
                        XmlElement xe = (XmlElement)xmlNode;
                        XmlNodeList nls = xe.ChildNodes;

                        // Attributes must hold "True"/"False" text. A missing attribute gives an
                        // empty string, which Convert.ToBoolean rejects.
                        entryRowData["FUsed"] = Convert.ToBoolean(xe.GetAttribute("FUsed"));
                        entryRowData["FSystemPreset"] = Convert.ToBoolean(xe.GetAttribute("FSystemPreset"));
                        // Children are read by position, not by name: the first is the class name
                        // and the second the order number.
                        entryRowData["FPlugin"] = nls.Item(0).InnerText;
                        entryRowData["SEQ"] = Convert.ToInt32(nls.Item(1).InnerText);
                        // Rows added before a parse error stay in the grid.
                        entityDataObject.Add(entryRowData);
                    }
                }
                catch (Exception ex)
                {
                    StringBuilder errMsg = new StringBuilder();
                    errMsg.AppendLine(ResManager.LoadKDString("读取XML数据出错，请检查！", "0034861000023070", SubSystemType.FIN));
                    errMsg.Append(ex.Message);
                    // After the error notice, the grid is still refreshed below.
                    View.ShowErrMessage(errMsg.ToString(), "", MessageBoxType.Notice);
                }
            }

            View.UpdateView("FGridPlugIn");
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Button keys are matched case-insensitively.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK"://确定操作
                    string xmlContext = string.Empty;
                    Entity entity = View.BusinessInfo.GetEntity("FGridPlugIn");

                    DynamicObjectCollection entityDataObject = Model.GetEntityDataObject(entity);
                    // An empty grid returns an empty string to the parent instead of an empty
                    // CheckPlugins element.
                    if (entityDataObject != null && entityDataObject.Count > 0)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement root = xmlDoc.CreateElement("CheckPlugins");

                        foreach (DynamicObject entryRowData in entityDataObject)
                        {
                            XmlElement element = xmlDoc.CreateElement("PlugIn");
                            XmlAttribute xmlAttUsed = xmlDoc.CreateAttribute("FUsed");
                            // Convert.ToString of a bool gives "True"/"False", which AfterBindData
                            // reads back with Convert.ToBoolean, so the round trip holds.
                            xmlAttUsed.InnerText = Convert.ToString(entryRowData["FUsed"]);
                            element.SetAttributeNode(xmlAttUsed);

                            XmlAttribute xmlAttSystemPreset = xmlDoc.CreateAttribute("FSystemPreset");
                            xmlAttSystemPreset.InnerText = Convert.ToString(entryRowData["FSystemPreset"]);
                            element.SetAttributeNode(xmlAttSystemPreset);

                            XmlElement clsName = xmlDoc.CreateElement("ClassName");
                            clsName.InnerText = Convert.ToString(entryRowData["FPlugin"]);
                            element.AppendChild(clsName);

                            XmlElement orderId = xmlDoc.CreateElement("OrderId");
                            // SEQ is saved as OrderId and becomes SEQ again when parsed.
                            orderId.InnerText = Convert.ToString(entryRowData["SEQ"]);
                            element.AppendChild(orderId);

                            root.AppendChild(element);
                        }
                        xmlDoc.AppendChild(root);

                        // The writer has no formatting set and no XML declaration was added, so
                        // the result is the bare element tree on one line.
                        System.IO.StringWriter sw = new System.IO.StringWriter();
                        System.Xml.XmlTextWriter xw = new XmlTextWriter(sw);
                        xmlDoc.WriteTo(xw);
                        xmlContext = sw.ToString();
                        xw.Close();
                        sw.Close();
                    }
                    View.ReturnToParentWindow(xmlContext);
                    View.Close();
                    break;

                case "FBTNREGISTERPLUGIN"://增加操作
                    // The count taken before the insert is the index of the appended row; for
                    // example, with 3 rows the new row is index 3 with FSEQ 4.
                    var currentRow = View.Model.GetEntryRowCount("FGridPlugIn");
                    View.Model.CreateNewEntryRow("FGridPlugIn");
                    View.Model.SetValue("FSEQ", currentRow + 1, currentRow);//自动填充序号值 
                    break;

                case "FBTNDELETEPLUGIN"://删除操作
                    // Reads the flag on the current row; system-preset rows only produce a warning
                    // and stay in the grid.
                    if (Convert.ToBoolean(View.Model.GetValue("FSystemPreset", View.Model.GetEntryCurrentRowIndex("FGridPlugIn"))))
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("系统预置的工作台设置插件不能删除！", "0034861000023071", SubSystemType.FIN));
                    }
                    else
                    {
                        int currentIndex = View.Model.GetEntryCurrentRowIndex("FGridPlugIn");
                        View.Model.DeleteEntryRow("FGridPlugIn", currentIndex);
                    }

                    break;

                case "FBTNMOVEUP"://上移
                    int entryIndex = View.Model.GetEntryCurrentRowIndex("FGridPlugIn");
                    // Skips the first row and any index below 1, so only rows that have a row
                    // above them move.
                    if (entryIndex > 0)
                    {
                        Entity moveUpEntity = View.BusinessInfo.GetEntity("FGridPlugIn");

                        DynamicObjectCollection moveUpRows = Model.GetEntityDataObject(moveUpEntity);
                        // The row object is taken before deletion and re-inserted one slot higher;
                        // for example, index 2 is removed and inserted at 1. SEQ values are not
                        // renumbered.
                        DynamicObject movedUpRow = View.Model.GetEntityDataObject(moveUpEntity, entryIndex);

                        View.Model.DeleteEntryRow("FGridPlugIn", entryIndex);
                        View.Model.CreateNewEntryRow(moveUpEntity, entryIndex - 1, movedUpRow);
                    }
                    break;

                case "FBTNMOVEDOWN"://下移
                     entryIndex = View.Model.GetEntryCurrentRowIndex("FGridPlugIn");
                    Entity moveDownEntity = View.BusinessInfo.GetEntity("FGridPlugIn");

                    DynamicObjectCollection moveDownRows = Model.GetEntityDataObject(moveDownEntity);
                    // The last row cannot move down; for example, with 4 rows, index 1 is removed
                    // and re-inserted at 2.
                    if (entryIndex < moveDownRows.Count - 1)
                    {
                        DynamicObject entryRowData = View.Model.GetEntityDataObject(moveDownEntity, entryIndex);

                        View.Model.DeleteEntryRow("FGridPlugIn", entryIndex);
                        View.Model.CreateNewEntryRow(moveDownEntity, entryIndex + 1, entryRowData);
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
