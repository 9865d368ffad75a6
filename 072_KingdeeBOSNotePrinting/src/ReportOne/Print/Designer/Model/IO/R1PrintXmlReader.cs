/*
 * Reads an "r1-print" report template from XML into a ReportModel for the print designer.
 * ParseModel checks the Report element's type, builds the page through parsePage and then loads
 * the Layers element. parsePage starts from CreatePage's default size and applies the stored size,
 * sync flags, style, background image and child objects. LoadContainer and LoadLayers attach each
 * parsed object to its container, either directly or through a composite container, and
 * LoadContainer also stamps elements with the data manager's template id. ParseOthers reads the
 * print settings and then passes the root to the model's own Load.
 */
using System;
using System.Xml;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.Resources;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.IO
{
    public class R1PrintXmlReader : AbstractR1XmlReader
    {
        /// <summary>
        /// Created on demand by CreateDataManager or set through DataManager; while it is null,
        /// LoadContainer sets no template ids.
        /// </summary>
        private IR1DataManager _dataManager;

        /// <summary>
        /// Set only by the constructor that takes a StaticResource. The parameterless constructor
        /// leaves it null, and GetResCache returns it as is.
        /// </summary>
        private readonly StaticResource ResCache;


        public override IR1DataManager DataManager
        {
            get { return _dataManager; }
            set { _dataManager = value; }
        }

        /// <summary>
        /// Default page size in the page's Lom units; parsePage overwrites both values from the
        /// XML.
        /// </summary>
        public override IR1Page CreatePage()
        {
            IR1Page page = new R1PrintPage();
            page.setWidthLom(1720);
            page.setHeightLom(2470);
            return page;
        }

        /// <summary>
        /// Creates the data manager once and returns the same instance on later calls.
        /// </summary>
        public override IR1DataManager CreateDataManager()
        {
            if (_dataManager == null)
            {
                _dataManager = new R1PrintDataManager();
            }
            return _dataManager;
        }

        protected override void ParseModel(XmlElement xmlRoot, ReportModel model)
        {
            XmlElement root = xmlRoot["Report"];
            // A template whose Report type attribute is anything other than "r1-print" is rejected
            // with a localized exception.
            string type = root.Attributes["type"].Value;
            if (type != null && type != "r1-print")
            {
                throw new Exception(ResManager.LoadKDString("模板类型不正确", "002024030007144", SubSystemType.BOS));
            }

            XmlElement nodePage = root["Page"];
            model.Page = parsePage(nodePage);

            // Layers is read from the document root, beside Report, not from inside it; a template
            // without it loads no layers.
            XmlElement layers = xmlRoot["Layers"];
            //Load layer contains the layer tag.
            if ( layers != null )
            {
                LoadLayers( this, layers, null, model.Page );
            }
        }

        private IR1Page parsePage(XmlElement nodePage)
        {
            R1PrintPage page = (R1PrintPage)CreatePage();
            page.SetId(nodePage.Attributes["id"].Value);
            page.setWidthLom(Int32.Parse(nodePage.Attributes["width"].Value));
            page.setHeightLom(Int32.Parse(nodePage.Attributes["height"].Value));

            // A sync flag changes only when its attribute is present and exactly "false". Any
            // other value, or no attribute, keeps the page's own setting, which matches the writer
            // emitting the attribute only for false.
            if (nodePage.Attributes["widthSyncFromPaper"] != null
                && "false" == nodePage.Attributes["widthSyncFromPaper"].Value)
            {
                page.setWidthSyncFromPaper(false);
            }

            if (nodePage.Attributes["heightSyncFromPaper"] != null
                && "false" == nodePage.Attributes["heightSyncFromPaper"].Value)
            {
                page.setHeightSyncFromPaper(false);
            }

            if (nodePage.Attributes["styleId"] != null)
            {
                var styleId = nodePage.Attributes["styleId"].Value;
                // The style is looked up by id in the style cache; an unknown id leaves the page
                // style unchanged.
                StyleAttributes style = StyleCache.GetStyle(styleId);
                if (style != null)
                {
                    page.SetStyleAttribute(style);
                }
            }

            XmlElement background = nodePage["Background"];
            if (null != background)
            {
                // The background holds the image bytes as base64 text. When it is non-empty,
                // offSetX and offSetY must both be present and be integers, otherwise parsing
                // throws.
                string base64Str = background.InnerText;
                if (!string.IsNullOrEmpty(base64Str))
                {
                    // 将Base64文本转为byte[]
                    page.ImageContent = Convert.FromBase64String(base64Str);

                    // background位置属性
                    page.PictureOffsetY = Int32.Parse(background.Attributes["offSetY"].Value);
                    page.PictureOffsetX = Int32.Parse(background.Attributes["offSetX"].Value);
                }
            }

            // Child objects are read after all page properties are set.
            LoadContainer(this, nodePage, null, page);
            return page;
        }

        protected override void ParseOthers(ReportModel model, XmlElement xmlRoot)
        {
            XmlElement nodePrintInfo = xmlRoot["PrintInfo"];
            R1PrintInfo printInfo = R1PrintInfo.FromXml(nodePrintInfo);
            R1PrintModelHelper.SetPrintInfo(model, printInfo);

            model.Load(xmlRoot);
        }

        /// <summary>
        /// 加载一个容器，加载时为元素设置模板ID
        /// </summary>
        public override void LoadContainer(IR1XmlRecursiveReader reader, XmlElement node, ICompositeContainer compositeContainer, IContainer container)
        {
            // The container itself and each parsed element child receive DBTemplateId, which ties
            // every element loaded through here to the current template.
            if (container is AbstractElement && DataManager != null)
            {
                ((AbstractElement)container).DBTemplateId = DataManager.DBTemplateId;
            }
            // Children sit inside a "Sub-objects" element, and without one the container stays
            // empty. Null results from ParseObject are skipped.
            XmlElement children = node["Sub-objects"];
            if (children != null)
            {
                foreach (XmlElement childNode in children)
                {
                    IReportObject child = ParseObject(reader, childNode, StyleCache);
                    if (child != null)
                    {
                        if (child is AbstractElement && DataManager != null)
                        {
                            ((AbstractElement)child).DBTemplateId = DataManager.DBTemplateId;
                        }
                        // With no composite container, the child is added to the container itself;
                        // otherwise the composite container places it.
                        if (compositeContainer == null)
                        {
                            container.addChild(child, null);
                        }
                        else
                        {
                            compositeContainer.addChild(container, child);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Load layers.
        /// </summary>
        public override void LoadLayers(IR1XmlRecursiveReader reader, XmlElement node, ICompositeContainer compositeContainer,
            IContainer container)
        {
            // Unlike LoadContainer, layer nodes are direct children of the node with no
            // Sub-objects wrapper, and no template id is set on them.
            foreach (XmlElement childNode in node)
            {
                IReportObject child = ParseObject(reader, childNode, StyleCache);

                if (child != null)
                {
                    if (compositeContainer == null)
                    {
                        container.addChild(child, null);
                    }
                    else
                    {
                        compositeContainer.addChild(container, child);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for every input.
        /// </summary>
        public string checkVersionTooMordern(XmlElement root)
        {
            return null;

        }

        public R1PrintXmlReader()
        {

        }

        /// <summary>
        /// Used when the reader needs static resources, which GetResCache then exposes.
        /// </summary>
        public R1PrintXmlReader(StaticResource resCache)
        {
            this.ResCache = resCache;
        }

        public override StaticResource GetResCache()
        {
            return this.ResCache;
        }
    }
}
