/*
 * Assembles the full check report as one XML document. The constructor writes a VerifyInfo root
 * with a title block (check time, computer name, user) and a Report element identified by id, name
 * and title. Each check result implementing IRptVerifyResult is deep-copied under Report through
 * AddVerifyRelationResult. GetRptResult then reads the success flags back from the imported
 * results, and GetXmlResult serializes the whole document.
 */
using System;
using System.Linq;
using System.Xml;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Verify
{
    public class RptVerifyResult
    {
        private XmlDocument xmlDoc;

        public RptVerifyResult(Guid rptId, string rptName, string rptTitle, string strVerifyUser, string strVerifyComputerName, DateTime dtVerfiyTime)
        {
            xmlDoc = new XmlDocument();

            // Adds an XML declaration node ahead of the VerifyInfo root element.
            XmlNode xmlhStyleSheetType = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "<?xml version=\"1.0\" ?>", string.Empty);
            xmlDoc.AppendChild(xmlhStyleSheetType);

            XmlNode xmlVerfiyInfoNode = xmlDoc.CreateNode(XmlNodeType.Element, "VerifyInfo", "");
            xmlDoc.AppendChild(xmlVerfiyInfoNode);

            XmlNode xmlVerifyTitleNode = xmlDoc.CreateNode(XmlNodeType.Element, "VerifyTitleInfo", "");
            xmlVerfiyInfoNode.AppendChild(xmlVerifyTitleNode);

            XmlNode xmlVerifyDateNode = xmlDoc.CreateNode(XmlNodeType.Element, "VerifyDateTime", "");
            // Each title line is a localized label with the value substituted; the time uses
            // DateTime's default string form under the current culture.
            xmlVerifyDateNode.InnerText = string.Format(ResManager.LoadKDString("检查时间：{0}", "002410030020963", SubSystemType.GL), dtVerfiyTime);

            xmlVerifyTitleNode.AppendChild(xmlVerifyDateNode);

            XmlNode xmlVerifyPCNameNode = xmlDoc.CreateNode(XmlNodeType.Element, "VerifyComputerName", "");
            xmlVerifyPCNameNode.InnerText = string.Format(ResManager.LoadKDString("计算机名：{0}", "002410030020964", SubSystemType.GL), strVerifyComputerName);

            xmlVerifyTitleNode.AppendChild(xmlVerifyPCNameNode);

            XmlNode xmlVerifyUserNode = xmlDoc.CreateNode(XmlNodeType.Element, "VerifyUser", "");
            xmlVerifyUserNode.InnerText = string.Format(ResManager.LoadKDString("检查人：{0}", "002410030020965", SubSystemType.GL), strVerifyUser);

            xmlVerifyTitleNode.AppendChild(xmlVerifyUserNode);

            XmlNode reportNode = xmlDoc.CreateNode(XmlNodeType.Element, "Report", "");
            xmlVerfiyInfoNode.AppendChild(reportNode);

            XmlAttribute attr_rptId = xmlDoc.CreateAttribute("Id");
            attr_rptId.Value = rptId.ToString();
            reportNode.Attributes.Append(attr_rptId);

            XmlAttribute attr_rptName = xmlDoc.CreateAttribute("Name");
            attr_rptName.Value = rptName;
            reportNode.Attributes.Append(attr_rptName);

            XmlNode xmlReportTitleNode = xmlDoc.CreateNode(XmlNodeType.Element, "Title", "");
            xmlReportTitleNode.InnerText = rptTitle;
            reportNode.AppendChild(xmlReportTitleNode);
        }

        /// <summary>
        /// Checks the item result first and consults the inner result only if that passed; a
        /// missing node counts as success. For example, an item IsSuccess of "False" returns false
        /// at once, while no imported results at all returns true.
        /// </summary>
        public bool GetRptResult()
        {
            bool isSuccess = true;
            string rltXpath = string.Empty;

            //【报表项目勾稽关系检查】
            rltXpath = "/VerifyInfo/Report/ItemRelationResult/IsSuccess";

            XmlNode itemRltResultNode = xmlDoc.SelectSingleNode(rltXpath);

            if(itemRltResultNode!=null)
            {
                // The text is the "True" or "False" written by bool.ToString in the result
                // classes; if several results of the same kind were imported, only the first is
                // read.
                isSuccess = Convert.ToBoolean(itemRltResultNode.InnerText);
            }

            if (isSuccess)
            {
                //【表内勾稽关系检查】
                rltXpath = string.Format("/VerifyInfo/Report/InRelationResult/IsSuccess");

                XmlNode innerRltResultNode = xmlDoc.SelectSingleNode(rltXpath);

                if (innerRltResultNode != null)
                {
                    isSuccess = Convert.ToBoolean(innerRltResultNode.InnerText);
                }
            }
            return isSuccess;
        }

        private XmlNode ReportfoNode
        {
            get
            {
                return xmlDoc.SelectSingleNode("/VerifyInfo/Report");

            }
        }

        public void AddVerifyRelationResult(IRptVerifyResult verifyResult)
        {
            // ImportNode with deep set to true copies the whole subtree into this document, so
            // later changes to verifyResult are not reflected here.
            XmlNode xmlrltResultNode = xmlDoc.ImportNode(verifyResult.ResultNode,true);
            this.ReportfoNode.AppendChild(xmlrltResultNode);
        }

        public string GetXmlResult()
        {
            // Returns the serialized document, including the declaration added in the constructor.
            return this.xmlDoc.OuterXml;
        }
    }
}
