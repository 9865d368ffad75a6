/*
 * Base writer that turns a ReportModel, or only a selection, into a DocRoot XML element. toXml
 * creates the fixed Parameters, DataSources, Styles and Layers sections and appends the report
 * element built by the subclass. It writes styles only after the report, so every style cached
 * while serializing objects is included. Each object is serialized by parseObject, which asks each
 * toolbox item in the trans chain in turn, and saveContainer uses it for container children. The
 * style cache lives as long as the writer and is never cleared, so reusing one instance carries
 * earlier styles into later output.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;

using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System;
using System.Collections;
using System.Text;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
    /**
     * XML报表文件的写出器抽象类,非线程安全.
     */
    public abstract class AbstractR1XmlWriter : IR1XmlWriter, IR1XmlRecursiveWriter
    {
        private StyleCache _styleCache = new StyleCache();

        /**
         * 获得StyleCache
         * @return
         */
        protected StyleCache getStyleCache()
        {
            return this._styleCache;
        }

        private IList _xmlTransChain;

        public void setXmlTransChain(IList list)
        {
            this._xmlTransChain = list;
        }

        /// <summary>
        /// SelectionFromXml reads this output back. Selections holds the comma-separated ids of
        /// each path's last component, and Objects holds each path's root object. Example: paths
        /// A/x, A/y and B give "x,y,B" and the objects A then B.
        /// </summary>
        public XmlElement selectionToXml(ReportSelectionModel selectionModel)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DocRoot");
            XmlElement selections = doc.CreateElement("Selections");
            root.AppendChild(selections);

            StringBuilder selObjStr = new StringBuilder();
            XmlElement objectsNode = doc.CreateElement("Objects");
            root.AppendChild(objectsNode);

            // getAll returns the newest selection first, so ids are written in that order.
            ElementPath[] eles = selectionModel.getAll();
            IReportObject lastObject = null;
            for (int i = 0; i < eles.Length; i++)
            {
                ElementPath rootComponent = eles[i];
                IReportObject selObj = (IReportObject)rootComponent.getRootPathComponent();
                IElement selEle = (IElement)rootComponent.getLastPathComponent();
                if (selObjStr.Length > 0)
                {
                    selObjStr.Append(",");
                }
                selObjStr.Append(selEle.GetId());

                // A root object is written once for each run of selections that share it.
                if (lastObject != selObj)
                {
                    objectsNode.AppendChild(this.parseObject(this, selObj, this.getStyleCache(), objectsNode));
                    lastObject = selObj;
                }

                if (lastObject == null)
                {
                    lastObject = selObj;
                }
            }
            selections.InnerText = selObjStr.ToString();

            // Styles come after Objects so that styles cached while serializing those objects are
            // written.
            XmlElement styles = doc.CreateElement("Styles");
            root.AppendChild(styles);
            this.storeStyles(styles);

            return root;
        }


        public virtual XmlElement toXml(ReportModel model, IDataXmlTrans dataXmlTrans)
        {
            // createRoot returns a root that already has Parameters, DataSources, Styles and
            // Layers children, so the indexer lookups here find them.
            XmlElement root = this.createRoot();
            this.storeParams(model, root["Parameters"]);
            dataXmlTrans.ToXml(model.DataManager, root["DataSources"]);
            // The report element follows the four fixed sections; storeStyles runs after it
            // because serializing the report fills the style cache.
            root.AppendChild(this.createReport(model, root));
            this.storeStyles(root["Styles"]);
            this.StoreLayers(model, root["Layers"]);
            this.storeOthers(model, root);
            return root;
        }

        private XmlElement createRoot()
        {
            XmlDocument doc = new XmlDocument();
            doc.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement newroot = doc.CreateElement("DocRoot");
            XmlElement ds = doc.CreateElement("DataSources");
            XmlElement parameter = doc.CreateElement("Parameters");
            XmlElement styles = doc.CreateElement("Styles");
            XmlElement layers = doc.CreateElement("Layers");// 图层
            newroot.AppendChild(parameter);
            newroot.AppendChild(ds);
            newroot.AppendChild(styles);
            newroot.AppendChild(layers);
            return newroot;
        }

        protected void storeParams(ReportModel model, XmlElement xmlParams)
        {
            if (model.DataManager.IsSupportReportParameters())
            {
                IList parameters = model.GetParams();
                foreach (object rp in parameters)
                {
                }
            }
        }

        protected abstract void StoreLayers(ReportModel model, XmlElement xmlRoot);

        protected abstract XmlElement createReport(ReportModel model, XmlElement xml);

        protected abstract void storeOthers(ReportModel model, XmlElement xmlRoot);

        private void storeStyles(XmlElement stylesNode)
        {
            // Writes the whole id-to-style map, including styles cached by earlier calls on this
            // writer.
            Hashtable styleCache = getStyleCache().GetCache();
            StyleParser.writeStyles(stylesNode, stylesNode.NamespaceURI, styleCache);
        }



        /**
         * 保存一个Container
         * @param container 
         * @param node container在XML中将成为该节点的子节点
         */
        public virtual void saveContainer(IR1XmlRecursiveWriter writer, IContainer container, XmlElement node)
        {
            if (container.getChildrenCount() == 0)
            {
                return;
            }

            foreach (Object o in container.getChildren())
            {
                // Every child is cast to IReportObject; a child that no trans accepts yields null
                // and is left out.
                IReportObject ro = (IReportObject)o;
                XmlElement childNode = this.parseObject(writer, ro, this.getStyleCache(), node);
                if (childNode != null)
                {
                    node.AppendChild(childNode);
                }
            }
        }

        public virtual XmlElement parseObject(IR1XmlRecursiveWriter writer, IReportObject ro, StyleCache styleCache, XmlElement xml)
        {
            if (this._xmlTransChain == null)
            {
                return null;
            }

            // The first trans that returns a non-null element wins, so the chain's order decides
            // which item writes an object; with a null chain nothing is written.
            foreach (Object o1 in this._xmlTransChain)
            {
                Object o = o1;
                if (o is IToolboxItem)
                {
                    IObjectXmlTrans xmlTrans = ((IToolboxItem)o).getAnObjectFactory().getXmlTrans();
                    XmlElement ele = xmlTrans.toXml(writer, ro, styleCache, xml);
                    if (ele != null)
                    {
                        return ele;
                    }
                }
            }
            return null;
        }
    }
}
