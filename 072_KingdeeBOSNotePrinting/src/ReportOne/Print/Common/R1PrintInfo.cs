/*
 * Holds a print layout's paper, orientation, margin, header/footer and page-splitting settings,
 * and turns them into a PrintInfo XML element and back. Lengths are in tenths of a millimetre. A
 * paper named Custom uses its stored width and height. Any other paper name is looked up as a
 * PaperKind member and converted from hundredths of an inch. ToXml and FromXml use the element
 * layout sketched above ToXml, and the watermark settings are handed to WaterMarkSetting on the
 * same element. GetPrintableAreaSize subtracts the margins from the paper, swapping sides for
 * landscape, and SetPrintableAreaSize reverses this by making the paper a custom size.
 */
using Kingdee.BOS.NotePrinting.Framework.WaterMark;
using System;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    /// <summary>
    /// 打印样式信息：纸张型号、方向、页边距等
    /// </summary>
    public class R1PrintInfo
    {
        /// <summary>
        /// Orientation holds one of these two strings. Only an exact match with LANDSCAPE swaps
        /// width and height in the printable-area methods; any other value behaves as portrait.
        /// </summary>
        public const string PORTRAIT = "PORTRAIT";
        public const string LANDSCAPE = "LANDSCAPE";
        /// <summary>
        /// IsCustomPaper compares against this name without regard to case. It is also a PaperKind
        /// member name, so GetAllPaperNames lists it.
        /// </summary>
        public const string CustomPaper = "Custom";

        /// <summary>
        /// Defaults to A4, a PaperKind member name that GetPaperSize resolves through the enum.
        /// </summary>
        private string _paperName = "A4";
        private string _orientation = PORTRAIT;

        /// <summary>
        /// GetPaperSize reads these two fields only while the paper is custom. For named papers the
        /// size comes from PaperKind instead.
        /// </summary>
        private int _paperWidth = 2100; //纸张宽(0.1毫米)
        private int _paperHeight = 2970; //纸张高(0.1毫米)
        /// <summary>
        /// Margins and header/footer sizes share the paper's tenth-of-a-millimetre unit, since
        /// GetPrintableAreaSize subtracts them directly from the paper size.
        /// </summary>
        private int _marginLeft = 190;
        private int _marginRight = 190;
        private int _marginTop = 250;
        private int _marginBottom = 250;
        private int _headerHeight = 150;
        private int _headerMargin = 100;
        private int _footerHeight = 150;
        private int _footerMargin = 100;

        /// <summary>
        /// Written to the verSpace attribute only while vertical splitting is on; ToXml writes 0
        /// otherwise.
        /// </summary>
        private int _verPageSpace = 0;

        private bool _isDynamicPaper = false;
        private bool _isVerEconomizePaper = false;

        /// <summary>
        /// Written to the horSpace attribute only while horizontal splitting is on; ToXml writes 0
        /// otherwise.
        /// </summary>
        private int _horPageSpace = 0;

        private bool _isHorEconomizePaper = false;

        /// <summary>
        /// Only stored and exposed by this class. ToXml and FromXml do not include it.
        /// </summary>
        private int _dynamicPaperHeight = 0;

        private bool _isEconomizePaper = false;

        /// <summary>
        /// Persisted as the isNewPageNumByEconomizePaper attribute of the EconomizePaper element.
        /// </summary>
        private bool _isNewPageNumByEconomizePaper = false;

        /// <summary>
        /// Persisted as the BackgroundPicture text, so it records only whether a background picture
        /// is used.
        /// </summary>
        private bool _haveBackgroundPicture = false;

        public int DynamicPaperHeight
        {
            get { return _dynamicPaperHeight; }
            set { _dynamicPaperHeight = value; }
        }

        /// <summary>
        /// The setter accepts any string. FromXml turns everything other than LANDSCAPE into
        /// PORTRAIT.
        /// </summary>
        public string Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        public string PaperName
        {
            get { return _paperName; }
            set { _paperName = value; }
        }

        public int MarginLeft
        {
            get { return _marginLeft; }
            set { _marginLeft = value; }
        }

        public int MarginRight
        {
            get { return _marginRight; }
            set { _marginRight = value; }
        }

        public int MarginTop
        {
            get { return _marginTop; }
            set { _marginTop = value; }
        }

        public int MarginBottom
        {
            get { return _marginBottom; }
            set { _marginBottom = value; }
        }

        public int HeaderHeight
        {
            get { return _headerHeight; }
            set { _headerHeight = value; }
        }

        public int HeaderMargin
        {
            get { return _headerMargin; }
            set { _headerMargin = value; }
        }

        public int FooterHeight
        {
            get { return _footerHeight; }
            set { _footerHeight = value; }
        }

        public int FooterMargin
        {
            get { return _footerMargin; }
            set { _footerMargin = value; }
        }

        public bool HaveBackground
        {
            get { return _haveBackgroundPicture; }
            set { _haveBackgroundPicture = value; }
        }

        public bool IsDynamicPaper
        {
            get { return _isDynamicPaper; }
            set { _isDynamicPaper = value; }
        }

        //是否启用按主表记录Key换页
        public bool IsEconomizePaper
        {
            get { return _isEconomizePaper; }
            set { _isEconomizePaper = value; }
        }

        //是否垂直跨页
        public bool IsVerEconomizePaper
        {
            get { return _isVerEconomizePaper; }
            set { _isVerEconomizePaper = value; }
        }

        //是否水平跨页
        public bool IsHorEconomizePaper
        {
            get { return _isHorEconomizePaper; }
            set { _isHorEconomizePaper = value; }
        }

        public int HorPageSpace
        {
            get { return _horPageSpace; }
            set { _horPageSpace = value; }
        }

        //间隔一行，等于0时，表示不间隔
        public int VerPageSpace
        {
            get { return _verPageSpace; }
            set { _verPageSpace = value; }
        }

        /// <summary>
        /// Computed from GetPaperSize on every read and given in portrait terms, because
        /// orientation does not swap it. GetPrintableAreaSize is the member that accounts for
        /// landscape.
        /// </summary>
        public int PaperHeight
        {
            get { return GetPaperSize().Height; }
        }

        public int PaperWidth
        {
            get { return GetPaperSize().Width; }
        }

        public bool IsNewPageNumByEconomizePaper
        {
            get { return _isNewPageNumByEconomizePaper; }
            set { _isNewPageNumByEconomizePaper = value; }
        }

        /// <summary>
        /// Null until it is set. ToXml passes it as is to WaterMarkSetting.WriteXml, and FromXml
        /// hands the new object to WaterMarkSetting.LoadFormXml.
        /// </summary>
        public WaterMarkSetting WaterMarkSetting { get; set; }

        /// <summary>
        /// Starts as portrait A4 with the field defaults above.
        /// </summary>
        public R1PrintInfo()
        {
        }

        /// <summary>
        /// 扩展--拷贝构造
        /// </summary>
        /// <param name="old"></param>
        public R1PrintInfo(R1PrintInfo old)
        {
            // Copies the paper name and custom size, orientation, margins, header and footer
            // values, and the dynamic, economize and background flags. The splitting options, the
            // dynamic height and WaterMarkSetting keep the defaults of a new object.
            this._paperName = old._paperName;
            this._orientation = old._orientation;
            this._paperWidth = old._paperWidth;
            this._paperHeight = old._paperHeight;
            this._marginLeft = old._marginLeft;
            this._marginRight = old._marginRight;
            this._marginTop = old._marginTop;
            this._marginBottom = old._marginBottom;
            this._headerHeight = old._headerHeight;
            this._headerMargin = old._headerMargin;
            this._footerHeight = old._footerHeight;
            this._footerMargin = old._footerMargin;
            this._isDynamicPaper = old._isDynamicPaper;
            this._isEconomizePaper = old._isEconomizePaper;
            this._haveBackgroundPicture = old._haveBackgroundPicture;
        }

        /// <summary>
        /// 底纸类型
        /// </summary>
        /// <returns></returns>
        public static string[] GetAllPaperNames()
        {
            // Lists every System.Drawing.Printing.PaperKind member name, including Custom, so each
            // entry is a name GetPaperSize(string) can parse.
            return new MyMediaSizeName().GetStringTable();
        }

        //<PrintInfo>
        //    <PaperSetup>
        //        <Paper>A4</Paper>
        //        <Orientation>PORTRAIT</Orientation>
        //        <PageMargin left="190" right="190" top="250" bottom="250" />
        //        <Header height="150" margin="100" />
        //        <Footer height="150" margin="100" />
        //    </PaperSetup>
        //    <PrinterSetup>
        //        <DynamicPaper>True</DynamicPaper>
        //    </PrinterSetup>
        //    <PreviewSetup>
        //        <BackgroundPicture></BackgroundPicture>
        //    </PreviewSetup>
        //</PrintInfo>
        public static XmlElement ToXml(R1PrintInfo printInfo, XmlElement root)
        {
            // root only supplies the OwnerDocument. The new PrintInfo element is returned without
            // being attached to root, so the caller must append it.
            XmlElement node_root = root.OwnerDocument.CreateElement("PrintInfo");
            XmlElement node_paperSetup = root.OwnerDocument.CreateElement("PaperSetup");

            XmlElement node_paper = root.OwnerDocument.CreateElement("Paper");
            XmlElement node_orientation = root.OwnerDocument.CreateElement("Orientation");
            XmlElement node_pageMargin = root.OwnerDocument.CreateElement("PageMargin");
            XmlElement node_header = root.OwnerDocument.CreateElement("Header");
            XmlElement node_footer = root.OwnerDocument.CreateElement("Footer");

            node_paper.InnerText = printInfo._paperName;
            // Only custom paper gets width and height attributes. A named paper is rebuilt from
            // its name alone.
            if (printInfo.IsCustomPaper)
            {
                XmlAttribute attrWidth = root.OwnerDocument.CreateAttribute("width");
                attrWidth.Value = printInfo.GetCustomWidth().ToString();
                node_paper.Attributes.Append(attrWidth);

                XmlAttribute attrHeight = root.OwnerDocument.CreateAttribute("height");
                attrHeight.Value = printInfo.GetCustomHeight().ToString();
                node_paper.Attributes.Append(attrHeight);
            }

            // Written as stored, so any value other than LANDSCAPE comes back as PORTRAIT through
            // FromXml.
            node_orientation.InnerText = printInfo.Orientation;

            XmlAttribute attrMLeft = root.OwnerDocument.CreateAttribute("left");
            attrMLeft.Value = printInfo._marginLeft.ToString();
            node_pageMargin.Attributes.Append(attrMLeft);
            XmlAttribute attrMRight = root.OwnerDocument.CreateAttribute("right");
            attrMRight.Value = printInfo._marginRight.ToString();
            node_pageMargin.Attributes.Append(attrMRight);
            XmlAttribute attrMTop = root.OwnerDocument.CreateAttribute("top");
            attrMTop.Value = printInfo._marginTop.ToString();
            node_pageMargin.Attributes.Append(attrMTop);
            XmlAttribute attrMBottom = root.OwnerDocument.CreateAttribute("bottom");
            attrMBottom.Value = printInfo._marginBottom.ToString();
            node_pageMargin.Attributes.Append(attrMBottom);

            XmlAttribute attrHeight2 = root.OwnerDocument.CreateAttribute("height");
            attrHeight2.Value = printInfo._headerHeight.ToString();
            node_header.Attributes.Append(attrHeight2);
            XmlAttribute attrMargin2 = root.OwnerDocument.CreateAttribute("margin");
            attrMargin2.Value = printInfo.HeaderMargin.ToString();
            node_header.Attributes.Append(attrMargin2);

            XmlAttribute attrHeight3 = root.OwnerDocument.CreateAttribute("height");
            attrHeight3.Value = printInfo.FooterHeight.ToString();
            node_footer.Attributes.Append(attrHeight3);
            XmlAttribute attrMargin3 = root.OwnerDocument.CreateAttribute("margin");
            attrMargin3.Value = printInfo.FooterMargin.ToString();
            node_footer.Attributes.Append(attrMargin3);

            XmlElement node_printerSetup = root.OwnerDocument.CreateElement("PrinterSetup");
            XmlElement node_dynamic = root.OwnerDocument.CreateElement("DynamicPaper");
            // bool.ToString writes True or False, which bool.Parse and Convert.ToBoolean in
            // FromXml read back without regard to case.
            node_dynamic.InnerText = printInfo.IsDynamicPaper.ToString();

            XmlElement node_economize = root.OwnerDocument.CreateElement("EconomizePaper");

            //垂直换页
            XmlAttribute economizeAttr_verEconomizePaper = root.OwnerDocument.CreateAttribute("isVerEconomizePaper");
            economizeAttr_verEconomizePaper.Value = printInfo.IsVerEconomizePaper.ToString();
            node_economize.Attributes.Append(economizeAttr_verEconomizePaper);
            XmlAttribute economizeAttr_verSpace = root.OwnerDocument.CreateAttribute("verSpace");
            // verSpace is forced to 0 while vertical splitting is off, so a gap set earlier is not
            // persisted.
            if (printInfo.IsVerEconomizePaper)
            {
                economizeAttr_verSpace.Value = printInfo.VerPageSpace.ToString();
            }
            else
            {
                economizeAttr_verSpace.Value = "0";
            }
            node_economize.Attributes.Append(economizeAttr_verSpace);

            //水平换页
            XmlAttribute economizeAttr_horEconomizePaper = root.OwnerDocument.CreateAttribute("isHorEconomizePaper");
            economizeAttr_horEconomizePaper.Value = printInfo.IsHorEconomizePaper.ToString();
            node_economize.Attributes.Append(economizeAttr_horEconomizePaper);

            XmlAttribute economizeAttr_horSpace = root.OwnerDocument.CreateAttribute("horSpace");
            if (printInfo.IsHorEconomizePaper)
            {
                economizeAttr_horSpace.Value = printInfo.HorPageSpace.ToString();
            }
            else
            {
                economizeAttr_horSpace.Value = "0";
            }
            node_economize.Attributes.Append(economizeAttr_horSpace);

            //按主表KEY值换页
            XmlAttribute economizeAttr = root.OwnerDocument.CreateAttribute("isNewPageNumByEconomizePaper");
            economizeAttr.Value = printInfo.IsNewPageNumByEconomizePaper.ToString();
            node_economize.Attributes.Append(economizeAttr);

            // The economize flag goes in the element text, while the splitting options sit in its
            // attributes.
            node_economize.InnerText = printInfo.IsEconomizePaper.ToString();

            XmlElement node_previewSetup = root.OwnerDocument.CreateElement("PreviewSetup");
            XmlElement node_background = root.OwnerDocument.CreateElement("BackgroundPicture");
            node_background.InnerText = printInfo.HaveBackground.ToString();

            // Children are attached in a fixed order: PaperSetup, then PrinterSetup, then
            // PreviewSetup, followed by the watermark call.
            node_paperSetup.AppendChild(node_paper);
            node_paperSetup.AppendChild(node_orientation);
            node_paperSetup.AppendChild(node_pageMargin);
            node_paperSetup.AppendChild(node_header);
            node_paperSetup.AppendChild(node_footer);

            node_printerSetup.AppendChild(node_dynamic);
            node_printerSetup.AppendChild(node_economize);

            node_previewSetup.AppendChild(node_background);

            node_root.AppendChild(node_paperSetup);
            node_root.AppendChild(node_printerSetup);
            node_root.AppendChild(node_previewSetup);
            // Called on the type, with the new element and this object's watermark settings, which
            // may be null.
            WaterMarkSetting.WriteXml(node_root, printInfo.WaterMarkSetting);
            return node_root;
        }

        public static R1PrintInfo FromXml(XmlElement xmlNode)
        {
            // Starts from the defaults, so any optional node or attribute that is absent keeps its
            // default value.
            R1PrintInfo printInfo = new R1PrintInfo();

            // PaperSetup and its Paper, Orientation, PageMargin, Header and Footer children are
            // required. A missing one causes a NullReferenceException, and a non-integer attribute
            // a FormatException from int.Parse.
            XmlElement node_paperSetup = xmlNode["PaperSetup"];

            XmlElement node_paper = node_paperSetup["Paper"];
            XmlElement node_orientation = node_paperSetup["Orientation"];
            XmlElement node_pageMargin = node_paperSetup["PageMargin"];
            XmlElement node_header = node_paperSetup["Header"];
            XmlElement node_footer = node_paperSetup["Footer"];

            printInfo._paperName = node_paper.InnerText;
            // The name is assigned first so that IsCustomPaper can test it. SetCustomPaper then
            // rewrites it, so "custom" is stored as "Custom" with the parsed width and height.
            if (printInfo.IsCustomPaper)
            {
                int width = int.Parse(node_paper.Attributes["width"].Value);
                int height = int.Parse(node_paper.Attributes["height"].Value);
                printInfo.SetCustomPaper(width, height);
            }

            // Exact, case-sensitive comparison, so "landscape" in lower case loads as PORTRAIT.
            if (LANDSCAPE == node_orientation.InnerText)
            {
                printInfo.Orientation = LANDSCAPE;

            }
            else
            {
                printInfo.Orientation = PORTRAIT;
            }

            printInfo.MarginLeft = int.Parse(node_pageMargin.Attributes["left"].Value);
            printInfo.MarginRight = int.Parse(node_pageMargin.Attributes["right"].Value);
            printInfo.MarginTop = int.Parse(node_pageMargin.Attributes["top"].Value);
            printInfo.MarginBottom = int.Parse(node_pageMargin.Attributes["bottom"].Value);

            printInfo.HeaderHeight = int.Parse(node_header.Attributes["height"].Value);
            printInfo.HeaderMargin = int.Parse(node_header.Attributes["margin"].Value);

            printInfo.FooterHeight = int.Parse(node_footer.Attributes["height"].Value);
            printInfo.FooterMargin = int.Parse(node_footer.Attributes["margin"].Value);

            XmlElement node_printerSetup = xmlNode["PrinterSetup"];

            XmlElement node_dynamicPaper = node_printerSetup["DynamicPaper"];
            // An absent or empty DynamicPaper keeps false. Any other text must parse as a bool, or
            // bool.Parse throws.
            if (node_dynamicPaper != null && node_dynamicPaper.InnerText.Length > 0)
            {
                printInfo.IsDynamicPaper = bool.Parse(node_dynamicPaper.InnerText);
            }

            // EconomizePaper is optional, and each of its attributes is read only if present.
            // Convert.ToBoolean and Convert.ToInt32 throw on text they cannot parse.
            XmlElement node_economizePaper = node_printerSetup["EconomizePaper"];
            if (node_economizePaper != null)
            {
                //垂直跨页
                if (node_economizePaper.Attributes["isVerEconomizePaper"] != null)
                {
                    printInfo.IsVerEconomizePaper = Convert.ToBoolean(node_economizePaper.Attributes["isVerEconomizePaper"].Value);
                }
                if (node_economizePaper.Attributes["verSpace"] != null)
                {
                    printInfo.VerPageSpace = Convert.ToInt32(node_economizePaper.Attributes["verSpace"].Value);
                }
                //水平跨页
                if (node_economizePaper.Attributes["isHorEconomizePaper"] != null)
                {
                    printInfo.IsHorEconomizePaper = Convert.ToBoolean(node_economizePaper.Attributes["isHorEconomizePaper"].Value);
                }
                if (node_economizePaper.Attributes["horSpace"] != null)
                {
                    printInfo.HorPageSpace = Convert.ToInt32(node_economizePaper.Attributes["horSpace"].Value);
                }
                if (node_economizePaper.Attributes["isNewPageNumByEconomizePaper"] != null)
                {
                    printInfo.IsNewPageNumByEconomizePaper =
                        Convert.ToBoolean(node_economizePaper.Attributes["isNewPageNumByEconomizePaper"].Value);
                }
            }

            // PreviewSetup is required, while BackgroundPicture is optional.
            XmlElement node_previewSetup = xmlNode["PreviewSetup"];
            XmlElement node_background = node_previewSetup["BackgroundPicture"];
            if (node_background != null)
            {
                printInfo.HaveBackground = bool.Parse(node_background.InnerText);
            }
            // Runs last, on the PrintInfo element itself, after all paper fields are set.
            WaterMarkSetting.LoadFormXml(printInfo, xmlNode);
            return printInfo;
        }

        public bool IsCustomPaper
        {
            get
            {
                // Case-insensitive, so Custom, custom and CUSTOM all count as custom paper.
                return string.Compare(_paperName, CustomPaper, true) == 0;
            }
        }

        /// <summary>
        /// Switches to custom paper and leaves the orientation unchanged. SetPrintableAreaSize
        /// passes sizes here in portrait terms, in tenths of a millimetre.
        /// </summary>
        public void SetCustomPaper(int width, int height)
        {
            _paperName = CustomPaper;
            _paperWidth = width;
            _paperHeight = height;
        }

        /// <summary>
        /// Returns the stored width even when the paper is not custom, in which case it may differ
        /// from GetPaperSize.
        /// </summary>
        public int GetCustomWidth()
        {
            return _paperWidth;
        }

        public int GetCustomHeight()
        {
            return _paperHeight;
        }

        public Size GetPaperSize()
        {
            // Custom paper uses its stored size; any other name goes through the PaperKind lookup.
            if (IsCustomPaper)
            {
                return new Size(GetCustomWidth(), GetCustomHeight());
            }
            else
            {
                return GetPaperSize(_paperName);
            }
        }
        /// <summary>
        /// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
        /// PaperKind member, so PaperName must hold an exact enum member name unless it is custom.
        /// </summary>
        public static Size GetPaperSize(string paperName)
        {
            //计算纸张宽度
            Size size = PageSizeInfo.GetPageSize((PaperKind)Enum.Parse(typeof(PaperKind), paperName));
            Size sizeMM = GraphicsUnitConverter.Convert(size, GraphicsDpi.HundredthsOfAnInch, GraphicsDpi.Millimeter);
            // Converting to whole millimetres and then multiplying by 10 gives tenths of a
            // millimetre at 1 mm resolution. For example, A4 at about 827 by 1169 hundredths of an
            // inch becomes about 210 by 297 mm, so 2100 by 2970.
            int w = sizeMM.Width * 10, h = sizeMM.Height * 10;
            return new Size(w, h);
        }

        public Size GetPrintableAreaSize()
        {
            // Works in tenths of a millimetre, the same unit as the margins.
            Size paperSize = this.GetPaperSize();
            int w, h;
            // Landscape turns the sheet, so the paper height becomes the printable width. With A4
            // and the default margins, portrait gives 2100-190-190=1720 by 2970-250-250=2470, and
            // landscape gives 2970-380=2590 by 2100-500=1600.
            if (_orientation == R1PrintInfo.LANDSCAPE)
            {
                w = paperSize.Height - _marginLeft - _marginRight;
                h = paperSize.Width - _marginTop - _marginBottom;
            }
            else
            {
                w = paperSize.Width - _marginLeft - _marginRight;
                h = paperSize.Height - _marginTop - _marginBottom;
            }

            // Margins larger than the paper clamp the area to zero instead of giving a negative
            // size.
            if (w < 0)
            {
                w = 0;
            }
            if (h < 0)
            {
                h = 0;
            }
            return new Size(w, h);
        }

        /// <summary>
        /// Inverse of GetPrintableAreaSize: adds the margins back and stores the result as custom
        /// paper. In landscape the sides are swapped back, so 2590 by 1600 with the default margins
        /// gives a paper 1600+500=2100 wide and 2590+380=2970 high. Margins and orientation must
        /// already be set, because they are read here.
        /// </summary>
        public void SetPrintableAreaSize(Size pageSize)
        {
            int paperWidth, paperHeight;
            if (_orientation == R1PrintInfo.LANDSCAPE)
            {
                paperWidth = pageSize.Height + _marginTop + _marginBottom;
                paperHeight = pageSize.Width + _marginLeft + _marginRight;
            }
            else
            {
                paperWidth = pageSize.Width + _marginLeft + _marginRight;
                paperHeight = pageSize.Height + _marginTop + _marginBottom;
            }

            SetCustomPaper(paperWidth, paperHeight);
        }

        /// <summary>
        /// Only used by GetAllPaperNames.
        /// </summary>
        private class MyMediaSizeName
        {
            internal MyMediaSizeName()
            {
            }

            public string[] GetStringTable()
            {
                return Enum.GetNames(typeof(PaperKind));
            }
        }
    }
}
