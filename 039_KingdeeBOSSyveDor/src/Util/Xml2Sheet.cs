/*
 * Splits a spread XML document into one document per sheet and loads each one into a FarPoint
 * SheetView keyed by sheet index. GetSheetViews finds the Spread element among the document's
 * top-level nodes. For every child section of Spread, it gathers each nested Sheet element by its
 * index attribute and copies that element's content into the sheet's document, under an element
 * named after the section. EnsureSheetDocument creates the per-index document on first use. Each
 * assembled document is then written to a memory stream and handed to SpreadSerializer.OpenXml.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Kingdee.BOS.SyveDor.Util
{
    public class Xml2Sheet
    {
        public Dictionary<int, SheetView> GetSheetViews(XmlDocument xmlDoc)
        {
            XmlNode spreadNode = xmlDoc.FirstChild;
            // Only top-level siblings are checked, so a Spread element nested deeper is not found
            // and the method throws.
            while (spreadNode != null && !spreadNode.Name.Equals("Spread"))
            {
                spreadNode = spreadNode.NextSibling;
            }
            if (spreadNode == null)
                throw new Exception(ResManager.LoadKDString("出错", "002414030020984", SubSystemType.BOS));

            Dictionary<int, XmlDocument> sheetDocs = new Dictionary<int, XmlDocument>();
            foreach (XmlNode child in spreadNode.ChildNodes)
            {
                // Example: a Spread child named Cells that holds Sheet index="0" and Sheet
                // index="1" adds a Cells element to document 0 and another to document 1. Each new
                // element gets the inner XML of the matching Sheet.
                XmlNodeList sheetNodeList = child.SelectNodes(".//Sheet");
                foreach (XmlNode sheetNode in sheetNodeList)
                {
                    int sheetIndex = -1;
                    // A Sheet whose index is not an integer is skipped. A Sheet without an index
                    // attribute makes Attributes["index"] null, and reading .Value then throws.
                    bool indexResult = Int32.TryParse(sheetNode.Attributes["index"].Value, out sheetIndex);
                    if (indexResult)
                    {
                        sheetDocs = EnsureSheetDocument(sheetDocs, sheetIndex);
                        XmlDocument sheetDoc = sheetDocs[sheetIndex];
                        XmlNode ParentNode = sheetDoc.SelectSingleNode("/Sheet");
                        if (ParentNode != null)
                        {
                            XmlNode cloneChildNode = sheetDoc.CreateNode(XmlNodeType.Element, child.Name, "");
                            cloneChildNode.InnerXml = sheetNode.InnerXml;
                            ParentNode.AppendChild(cloneChildNode);
                        }
                    }
                }//end foreach
            }// end foreach

            Dictionary<int, SheetView> views = new Dictionary<int, SheetView>();
            foreach (KeyValuePair<int, XmlDocument> pair in sheetDocs)
            {
                using (MemoryStream ms = new MemoryStream())
                using (XmlTextWriter xtw = new XmlTextWriter(ms, Encoding.UTF8))
                {
                    pair.Value.WriteContentTo(xtw);
                    xtw.Flush();
                    // The writer leaves the stream at its end, so it is rewound before OpenXml
                    // reads it.
                    ms.Position = 0;

                    SheetView sheet = new SheetView();
                    SpreadSerializer.OpenXml(sheet, ms);
                    views.Add(pair.Key, sheet);

                    xtw.Close();
                }
            }
            return views;
        }

        /// <summary>
        /// Creates at most one document per index, each with an XML declaration and a Sheet root
        /// whose class attribute names SheetView. Returns the same dictionary it was given.
        /// </summary>
        private static Dictionary<int, XmlDocument> EnsureSheetDocument(Dictionary<int, XmlDocument> sheetDocs, int sheetIndex)
        {
            if (!sheetDocs.ContainsKey(sheetIndex))
            {
                XmlDocument oneDoc = new XmlDocument();
                XmlNode declNode = oneDoc.CreateXmlDeclaration("1.0", "utf-8", "");
                XmlNode sheetNode = oneDoc.CreateNode(XmlNodeType.Element, "Sheet", "");
                XmlAttribute sheetClass = oneDoc.CreateAttribute("class");
                sheetClass.Value = "FarPoint.Win.Spread.SheetView";
                sheetNode.Attributes.Append(sheetClass);
                oneDoc.AppendChild(declNode);
                oneDoc.AppendChild(sheetNode);
                sheetDocs.Add(sheetIndex, oneDoc);
            }
            return sheetDocs;
        }
    }
}
