/*
 * Loads the print page setting for the sheet in a PrintContext and turns its stored header and
 * footer into printer-ready strings. The constructor picks a saved setting through the report
 * service proxy and deserializes its XML into a KDPrintInfo. It then unpacks the compressed header
 * and footer into six RTF regions and hands them to HeaderAndFooterParser. When nothing is found,
 * a default setting with fixed margins is built instead, and the six RTF properties stay null.
 */
using System;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class UserPrintSetting
    {
        public PrintContext Context { get; private set; }
        public Kingdee.BOS.WinForm.GARTEDOR20Lib.KDPrintInfo PrintInfo { get; private set; }
        /// <summary>
        /// Editable RTF of each region as stored. PrintInfo.Header and Footer hold the parsed
        /// printer format instead once ParseHeaderAndFooter has run.
        /// </summary>
        public string HeaderLeftRTF { get; private set; }
        public string HeaderCenterRTF { get; private set; }
        public string HeaderRightRTF { get; private set; }
        public string FooterLeftRTF { get; private set; }
        public string FooterCenterRTF { get; private set; }
        public string FooterRightRTF { get; private set; }
        public UserPrintSetting(PrintContext ctx)
        {
            this.Context = ctx;
            // The whole load, including the service calls, runs in the constructor, so a failing
            // call or bad XML surfaces as an exception from the constructor.
            InitUserPrintSetting();
        }
        private void InitUserPrintSetting()
        {
            string xml = string.Empty;
            Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt.GARTEDORRptServiceProxy proxy = new Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt.GARTEDORRptServiceProxy();
            // Sources are checked in order. A sample context loads by SheetId with false.
            // Otherwise SheetId loads with true, falling back to SheetSampleId with false when
            // that returns blank. With no SheetId, SheetSampleId loads with false, and with both
            // ids empty nothing is loaded.
            if (this.Context.IsSample)//加载示例
            {
                 xml = proxy.LoadPrintPageSetting(this.Context.SheetId.ToString(), false);
            }
            else
            {
                if (!this.Context.SheetId.Equals(Guid.Empty))
                {
                    xml = proxy.LoadPrintPageSetting(this.Context.SheetId.ToString(), true);
                    //当个人没有打印设置时，读示例打印设置
                    if (string.IsNullOrWhiteSpace(xml) && !this.Context.SheetSampleId.Equals(Guid.Empty))
                    {
                        xml = proxy.LoadPrintPageSetting(this.Context.SheetSampleId.ToString(), false);
                    }
                }
                else if (!this.Context.SheetSampleId.Equals(Guid.Empty))
                {
                    xml = proxy.LoadPrintPageSetting(this.Context.SheetSampleId.ToString(), false);
                }
            }

            if (!string.IsNullOrWhiteSpace(xml))
            {
                // The stored XML is read with a declaration prepended, and the deserialized
                // KDPrintInfo is then rewritten in place by ParseHeaderAndFooter.
                System.IO.StringReader reader = new System.IO.StringReader("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
                System.Xml.Serialization.XmlSerializer xzSer1 = new System.Xml.Serialization.XmlSerializer(typeof(Kingdee.BOS.WinForm.GARTEDOR20Lib.KDPrintInfo));
                PrintInfo = (Kingdee.BOS.WinForm.GARTEDOR20Lib.KDPrintInfo)xzSer1.Deserialize(reader);
                this.ParseHeaderAndFooter(this.PrintInfo.Header, this.PrintInfo.Footer);
            }
            if (this.PrintInfo == null)
            {
                //初始化
                this.SetDefaultPrintInfo();
            }
        }

        /// <summary>
        /// 分解页眉页脚后的zip源数据
        /// </summary>
        /// <param name="header"></param>
        /// <param name="footer"></param>
        private void ParseHeaderAndFooter(string header, string footer)
        {
            // Header and footer arrive compressed. Each is unzipped, decoded as UTF-16 and read as
            // XML fragments left, center and right, whose inner text is the RTF of that region; a
            // missing element gives an empty string.
            Kingdee.BOS.KDZipLib common = new Kingdee.BOS.KDZipLib();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

            string temp = "_x26_";

            // RTF text may hold a bare '&', such as a keyword marker like &p, and a bare '&' is
            // not allowed in XML text. So each '&' is swapped for the placeholder before parsing
            // and restored in every InnerText.
            header = Encoding.Unicode.GetString(common.UnZipText(header)).Replace("&", temp);
            // The fragment is wrapped in a root element so the sibling elements form one document.
            // The same XmlDocument is reloaded for the footer.
            doc.LoadXml(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><root>{0}</root>", header));
            System.Xml.XmlNode leftNode = doc.SelectSingleNode("/root/left");
            this.HeaderLeftRTF = leftNode == null ? string.Empty : leftNode.InnerText.Replace(temp, "&");
            System.Xml.XmlNode centerNode = doc.SelectSingleNode("/root/center");
            this.HeaderCenterRTF = centerNode == null ? string.Empty : centerNode.InnerText.Replace(temp, "&");
            System.Xml.XmlNode rightNode = doc.SelectSingleNode("/root/right");
            this.HeaderRightRTF = rightNode == null ? string.Empty : rightNode.InnerText.Replace(temp, "&");

            footer = Encoding.Unicode.GetString(common.UnZipText(footer)).Replace("&", temp);
            doc.LoadXml(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><root>{0}</root>", footer));
            System.Xml.XmlNode footerLeftNode = doc.SelectSingleNode("/root/left");
            this.FooterLeftRTF = footerLeftNode == null ? string.Empty : footerLeftNode.InnerText.Replace(temp, "&");
            System.Xml.XmlNode footerCenterNode = doc.SelectSingleNode("/root/center");
            this.FooterCenterRTF = footerCenterNode == null ? string.Empty : footerCenterNode.InnerText.Replace(temp, "&");
            System.Xml.XmlNode footerRightNode = doc.SelectSingleNode("/root/right");
            this.FooterRightRTF = footerRightNode == null ? string.Empty : footerRightNode.InnerText.Replace(temp, "&");

            // The parser gets the same context, so keywords resolve to this sheet's names. Its
            // output replaces PrintInfo.Header and Footer and sets Colors, which requires
            // PrintInfo to be assigned before this method runs.
            Kingdee.BOS.WinForm.SoldeRelCtl.HeaderAndFooterParser parser = new HeaderAndFooterParser(this.Context);
            parser.Parse(this.HeaderLeftRTF, this.HeaderCenterRTF, this.HeaderRightRTF, this.FooterLeftRTF, this.FooterCenterRTF, this.FooterRightRTF);

            PrintInfo.Header = parser.Header;
            PrintInfo.Footer = parser.Footer;
            PrintInfo.Colors = parser.Colors;
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        private void SetDefaultPrintInfo()
        {
            PrintInfo = new Kingdee.BOS.WinForm.GARTEDOR20Lib.KDPrintInfo();
            // Margins are 1.8 cm left and top, 1.9 cm right and bottom, and 0.8 cm for header and
            // footer height, each converted to pixels by the same helper.
            int left = Kingdee.BOS.MeldaRo.Util.Tools.CentimetreToPixelsWidth(1.8M);
            int right = Kingdee.BOS.MeldaRo.Util.Tools.CentimetreToPixelsWidth(1.9M);
            int top = Kingdee.BOS.MeldaRo.Util.Tools.CentimetreToPixelsWidth(1.8M);
            int bottom = Kingdee.BOS.MeldaRo.Util.Tools.CentimetreToPixelsWidth(1.9M);

            int headerHeight = Kingdee.BOS.MeldaRo.Util.Tools.CentimetreToPixelsWidth(0.8M);
            int footerHeight = Kingdee.BOS.MeldaRo.Util.Tools.CentimetreToPixelsWidth(0.8M);

            Kingdee.BOS.WinForm.GARTEDOR20Lib.KDPrintMargin kDPrint = new Kingdee.BOS.WinForm.GARTEDOR20Lib.KDPrintMargin(left, right, top, bottom, headerHeight, footerHeight);
            PrintInfo.Margin = kDPrint;

            PrintInfo.ShowColumnHeader = GARTEDOR20Lib.KDPrintHeader.Continued;
            PrintInfo.ShowRowHeader = GARTEDOR20Lib.KDPrintHeader.Continued;

            // A new PrintDocument reports the default printer's paper sizes, and the first whose
            // name contains "A4" is taken. If none does, PaperSize keeps whatever the new
            // KDPrintInfo gave it.
            System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
            System.Drawing.Printing.PrinterSettings.PaperSizeCollection papers = printDocument.PrinterSettings.PaperSizes;
            foreach (System.Drawing.Printing.PaperSize item in papers)
            {
                if (item.PaperName.Contains("A4"))
                {
                    PrintInfo.PaperSize = item;
                    break;
                }
            }
        }
    }
}
