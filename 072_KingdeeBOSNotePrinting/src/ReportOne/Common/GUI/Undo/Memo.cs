/*
 * Undo snapshot of a report that holds the report XML root, a prompt string and the selection at
 * the time of the snapshot. The selection is stored as XML holding element ids rather than as
 * ElementPath objects, so it can later be rebuilt against whatever ReportModel is current by
 * looking those ids up. selectionElementsToXml and xmlToSelectionElements are the two halves of
 * that round trip, and getSelection runs the second half on demand.
 */
using System;
using System.Xml;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Undo
{
    public class Memo
    {
        private String _prompt;
        private XmlElement _xmlRoot;
        private XmlElement _selection;

        /// <summary>
        /// The root is kept as given, not copied, and the selection XML is created from the same
        /// owner document.
        /// </summary>
        public Memo(XmlElement xmlRoot, ElementPath[] selection)
        {
            _xmlRoot = xmlRoot;
            _selection = selectionElementsToXml(selection, xmlRoot);
        }

        public String getPrompt()
        {
            return _prompt;
        }

        public void setPrompt(String prompt)
        {
            _prompt = prompt;
        }

        public XmlElement getReportXml()
        {
            return _xmlRoot;
        }

        public ElementPath[] getSelection(ReportModel reportModel)
        {
            return xmlToSelectionElements(_selection, reportModel);
        }

        /// <summary>
        /// Builds a detached Selections element, since CreateElement on the owner document does not
        /// insert it anywhere and nothing here appends it to xml. Each path becomes one Target. A
        /// report object stores only its own id in reportObject, while an inner element stores its
        /// root object's id in reportObject and its own id in reportElement. For example, cell c1
        /// in grid g1 gives Target reportObject="g1" reportElement="c1".
        /// </summary>
        public static XmlElement selectionElementsToXml(ElementPath[] eps, XmlElement xml)
        {
            XmlElement eleSelection = xml.OwnerDocument.CreateElement("Selections");
            for (int i = 0; i < eps.Length; ++i)
            {
                ElementPath ep = eps[i];
                XmlElement target = xml.OwnerDocument.CreateElement("Target");
                IElement ele = (IElement)ep.getLastPathComponent();
                if (ele is IReportObject)
                {
                    XmlAttribute atPage = xml.OwnerDocument.CreateAttribute("reportObject");
                    atPage.Value = ele.GetId();
                    target.Attributes.Append(atPage);
                }
                else
                {
                    IReportObject ro = (IReportObject)ep.getRootPathComponent();
                    XmlAttribute atReportObject = xml.OwnerDocument.CreateAttribute("reportObject");
                    atReportObject.Value = ro.GetId();
                    target.Attributes.Append(atReportObject);

                    XmlAttribute atReportElement = xml.OwnerDocument.CreateAttribute("reportElement");
                    atReportElement.Value = ele.GetId();
                    target.Attributes.Append(atReportElement);
                }
                eleSelection.AppendChild(target);
            }
            return eleSelection;
        }

        /// <summary>
        /// Resolves each Target back to a path. With a reportElement, the root object builds the
        /// path through makeElementPath; otherwise a path of just the report object is made, and it
        /// is skipped when the id no longer resolves. Every Target must carry a reportObject
        /// attribute. Returns null, not an empty array, when nothing was resolved.
        /// </summary>
        private static ElementPath[] xmlToSelectionElements(XmlElement root, ReportModel reportModel)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            foreach (XmlElement each1 in root.ChildNodes)
            {
                String eleReportObject = each1.Attributes["reportObject"].Value;
                IReportObject ro = (IReportObject)(object)reportModel.GetElementById(eleReportObject);

                if (each1.Attributes["reportElement"] != null)
                {
                    String eleReportElement = each1.Attributes["reportElement"].Value;
                    IElement ele = reportModel.GetElementById(eleReportElement);
                    ICompositeObject co = (ICompositeObject)(object)ro;
                    list.Add(co.makeElementPath(ele));
                }
                else
                {
                    if (ro != null)
                        list.Add(new ElementPath(ro));
                }
            }
            if (list.Count == 0)
            {
                return null;
            }
            else
                return (ElementPath[])list.ToArray(typeof(ElementPath));
        }
    }
}
