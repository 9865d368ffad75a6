/*
 * Base reader that rebuilds a ReportModel from XML of the shape the writer produces. FromXml fills
 * the style and layer caches first and creates the model with the subclass's CreateDataManager. It
 * then loads the data sources and the model and hands the root to the subclass hooks ParseModel
 * and ParseOthers. Every report object is read through ParseObject, which asks each toolbox item
 * in the trans chain in turn, so SetXmlTransChain must be called before reading or no objects are
 * recognized. SelectionFromXml reads the smaller document written by selectionToXml.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.Framework.Metadata;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.IO;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO
{
    /**
     *基于 XML 的报表文件读入器.
     */
    public abstract class AbstractR1XmlReader : IR1XmlRecursiveReader, IR1XmlReader
    {
        IList xmlTransChain;

        private String readingWarning;//读取xml过程中的错误信息，与DataSource有关

        private bool upgradable = true;

        /**
         * 从XML文档中读取出
         * @param root 一个报表对应的根XML元素
         * @return 报表
         */
        public ReportModel FromXml(XmlElement root, IDataXmlTrans dataXmlTrans)
        {
            // The warning is reset on each call, so GetWarning reports only problems from the
            // latest read.
            readingWarning = null;
            if (root != null)
            {
                Upgrade(root);
                // Styles and layers are cached before any object is parsed, so each object's XML
                // trans can look up style ids and hidden layers.
                StyleCache.CacheStyleFromXml(root);
                StyleCache.CacheLayerFromXml(root);
                // CreateDataManager throws NotSupportedException in this class, so a subclass must
                // override it for FromXml to work.
                ReportModel model = TemplateModelFactory.CreateReportModel(new CreateArg() { DataManager = CreateDataManager() });
                model.DataXmlTrans = dataXmlTrans;
                XmlElement dataSourceXml = root["DataSources"];
                // Only InvalidDataException turns into a warning and loading goes on; any other
                // exception leaves this method. A missing DataSources element is passed on as
                // null.
                try
                {
                    dataXmlTrans.FromXml(dataSourceXml, model.DataManager);
                }
                catch (InvalidDataException e)
                {
                    readingWarning = e.Message;
                }
                model.Load(root);

                // The DataManager property is separate from the model's own data manager and is
                // set by the caller, as UndoHelper does; without it the designer config is not
                // initialized.
                if (DataManager != null && model is TemplateModel)
                {
                    DesignerConfig.InitConfig(DataManager.DBTemplateId, (model as TemplateModel).Config);
                }
                // The model first loads its own settings, subclasses then add their parts, and
                // field info is updated last over the complete model.
                ParseModel(root, model);
                ParseOthers(model, root);
                model.UpdateFieldInfo();
                return model;
            }
            else return null;
        }

        public void SetXmlTransChain(IList list)
        {
            this.xmlTransChain = list;
        }

        /**
         * 重载的方法，用来顺序解析一个对象
         * @param node
         * @param styleCache
         * @return Object，这个对象肯定存在于transList里
         */
        public IReportObject ParseObject(IR1XmlRecursiveReader reader, XmlElement node, StyleCache styleCache)
        {
            // Without a chain no object can be recognized, so null is returned.
            if (this.xmlTransChain == null)
            {
                return null;
            }
            // The first trans that returns a non-null object wins, so the chain's order decides
            // which item claims an element; entries that are not IToolboxItem are skipped.
            foreach (object o in this.xmlTransChain)
            {
                if (o is IToolboxItem)
                {
                   IObjectXmlTrans xmlTrans = ((IToolboxItem)o).getAnObjectFactory().getXmlTrans();
                   IReportObject ro = xmlTrans.fromXml(reader, node, styleCache);
                   if (ro != null)
                   {
                       return ro;
                   }
                }
            }
            return null;
        }

        /// <summary>
        /// 发生错误的警告信息，一般为无法加载部分数据源
        /// </summary>
        /// <returns></returns>
        public String GetWarning()
        {
            return this.readingWarning;
        }
        public void SetUpgradable(bool isUpgradable)
        {
            this.upgradable = isUpgradable;
        }
        private StyleCache styleCache = new StyleCache();
        public StyleCache StyleCache
        {
            get { return styleCache; }
            set { styleCache = value; }
        }
        /// <summary>
        /// Expects a Selections element holding comma-separated ids and an Objects element holding
        /// root objects, which is the layout selectionToXml writes.
        /// </summary>
        public ReportSelectionModel SelectionFromXml(XmlElement root)
        {
            if (root != null)
            {
                this.StyleCache.CacheStyleFromXml(root);
                ReportSelectionModel model = new ReportSelectionModel();
                XmlElement xml = root["Selections"];
                String str = xml.InnerText;
                String[] toks = str.Split(',');
                // Maps each id to its element, including every sub-element of a composite object;
                // Hashtable.Add throws on a repeated id.
                Hashtable objs = new Hashtable();

                XmlElement objNode = root["Objects"];
                ICompositeObject compositeObject = null;

                foreach (XmlElement objXml in objNode.ChildNodes)
                {
                    IReportObject obj = this.ParseObject(this, objXml, this.StyleCache);
                    objs.Add(obj.GetId(), obj);
                    if (obj is ICompositeObject)
                    {
                        compositeObject = (ICompositeObject)obj;
                        IElement[] eles = compositeObject.getAllSubElements();
                        for (int i = 0; i < eles.Length; i++)
                        {
                            objs.Add(eles[i].GetId(), eles[i]);
                        }
                    }
                }

                for (int i = 0; i < toks.Length; i++)
                {
                    // Example: Selections "7,12", where 7 is a root object and 12 a sub-element of
                    // a composite, gives a path to object 7 and a path that the composite builds
                    // for 12.
                    IElement id = (IElement)objs[toks[i]];
                    ElementPath ep;
                    if (id is IReportObject)
                    {
                        ep = new ElementPath(id);
                    }
                    else
                    {
                        // Sub-element paths are built by the last composite object met in Objects.
                        ep = compositeObject.makeElementPath(id);
                    }
                    model.add(ep);
                }

                return model;
            }

            return null;
        }

        private void Upgrade(XmlElement root)
        {
            if (this.upgradable)
            {
            }
        }
        #region 迁移版本不支持异常

        public string CheckVersionTooMordern(XmlElement root)
        {
            return null;
        }
        #endregion
        #region 可重写方法

        protected abstract void ParseModel(XmlElement xmlRoot, ReportModel model);

        protected abstract void ParseOthers(ReportModel model, XmlElement xmlRoot);

        #endregion


        /// <summary>
        /// These defaults throw NotSupportedException; a subclass overrides the ones its format
        /// needs.
        /// </summary>
        public virtual void LoadContainer(IR1XmlRecursiveReader reader, XmlElement node, ICompositeContainer compositeContainer, IContainer container)
        {
            throw new NotSupportedException();
        }

        public virtual void LoadLayers(IR1XmlRecursiveReader reader, XmlElement node, ICompositeContainer compositeContainer, IContainer container)
        {
            throw new NotSupportedException();
        }

        public virtual IR1DataManager DataManager
        {
            get; set;
        }

        public virtual StaticResource GetResCache()
        {
            return null;
        }

        public virtual IR1Page CreatePage()
        {
            throw new NotSupportedException();
        }

        public virtual IR1DataManager CreateDataManager()
        {
            throw new NotSupportedException();
        }
    }
}
