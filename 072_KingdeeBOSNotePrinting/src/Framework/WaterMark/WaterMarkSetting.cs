/*
 * Renders a page-sized watermark from either a picture or a text string, and stores its settings
 * as XML. Generate clears a PageSize bitmap and lets Draw pick the default, stretched or tiled
 * layout. DrawPicture positions the result, and then Opacity is applied. PrepareDrawText supplies
 * the text, either literally or as a "${...}" placeholder. XmlSerializer writes the plain fields,
 * while the [XmlIgnore] Picture and TextFont travel as extra child elements. PageSize and
 * DrawBackColor are never written, so PageSize must be set after loading and before Generate.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Text;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Core.Metadata.Util;
using ImageUtil = Kingdee.BOS.NotePrinting.Util.ImageUtil;

namespace Kingdee.BOS.NotePrinting.Framework.WaterMark
{
    /// <summary>
    /// 水印设置
    /// </summary>
    public class WaterMarkSetting : ICloneable
    {
        /// <summary>
        /// Name of the root element that XmlSerializer produces for this class, and of the wrapper
        /// element that WriteXml and LoadFormXml use inside the print info XML.
        /// </summary>
        static readonly string XmlKey = "WaterMarkSetting";

        /// <summary>
        /// With ContentType None, Draw returns at once, so a fresh instance gives only the cleared
        /// transparent page from Generate.
        /// </summary>
        public WaterMarkSetting()
        {
            this.ContentType = WaterMarkContentType.None;
            this.DrawBackColor = Color.Transparent;
            IsNativeImage = false;
        }

        #region fields
        /// <summary>
        /// 背景色
        /// </summary>
        [XmlIgnore]
        public Color DrawBackColor;

        /// <summary>
        /// 页面大小
        /// </summary>
        [XmlIgnore]
        public Size PageSize; // 纸张尺寸

        /// <summary>
        /// 水印类型
        /// </summary>
        public WaterMarkContentType ContentType;

        /// <summary>
        /// 图片路径
        /// </summary>
        public string PictureName;

        /// <summary>
        /// 图片
        /// </summary>
        [XmlIgnore]
        public Image Picture;

        /// <summary>
        /// 文本内容
        /// </summary>
        public string Text;

        /// <summary>
        /// 动态字段
        /// </summary>
        public string DynamicField;
        /// <summary>
        /// 绑定字段
        /// </summary>
        public string DataSource;  // 数据对象
        /// <summary>
        /// Appended to DataSource after a dot in the Binding placeholder; when it is empty, the dot
        /// is left out.
        /// </summary>
        public string FieldKey;
        /// <summary>
        /// 文本字体
        /// </summary>
        [XmlIgnore]
        public Font TextFont;

        /// <summary>
        /// 水印角度
        /// </summary>
        public int Angle;

        /// <summary>
        /// 显示方式
        /// </summary>
        public WaterMarkDisplayType DisplayType;

        /// <summary>
        /// 间距
        /// </summary>
        public int SplicInterval;

        /// <summary>
        /// 透明度
        /// </summary>
        public int Opacity;

        /// <summary>
        /// 垂直位置对齐方式
        /// </summary>
        public VerticalAlignment VertAlig;

        /// <summary>
        /// 水平位置对齐方式
        /// </summary>
        public HorizontalAlignment HortAlig;
        /// <summary>
        /// 是否原生图片
        /// </summary>
        [XmlIgnore]
        public bool IsNativeImage { get; private set; }
        #endregion
        #region method
        /// <summary>
        /// PageSize must have a positive width and height, because a zero-sized Bitmap makes the
        /// constructor throw ArgumentException. Opacity is read as a percentage: 50 becomes 0.5f
        /// before ImageUtil.SetOpacty.
        /// </summary>
        public System.Drawing.Image Generate()
        {
            using (Bitmap pageImageCache = new Bitmap(PageSize.Width, PageSize.Height))
            {
                using (Graphics g = Graphics.FromImage(pageImageCache))
                {
                    // Fills the page with DrawBackColor, transparent by default, so every area
                    // outside the watermark keeps that color.
                    g.Clear(DrawBackColor);
                    this.Draw(g);
                    // 应用透明度
                    float opacty = (this.Opacity * 1.0f) / 100;
                    return ImageUtil.SetOpacty(pageImageCache, opacty);
                }
            }
        }
    
        /// <summary>
        /// Dispatches on DisplayType. A value other than Default, Stretch or Splic draws nothing,
        /// and so does ContentType None.
        /// </summary>
        void Draw(Graphics g)
        {
            if (ContentType == WaterMarkContentType.None)
                return;

            switch (this.DisplayType)
            {
                case WaterMarkDisplayType.Default:
                    this.DrawDefault(g);
                    break;
                case WaterMarkDisplayType.Stretch:
                    this.DrawStretch(g);
                    break;
                case WaterMarkDisplayType.Splic:
                    this.DrawSplic(g);
                    break;
            }
        }
    
        /// <summary>
        /// Builds the string for the text content types; Picture and None give null, and so does
        /// Text when Text is null. Binding with DataSource "Bill" and FieldKey "No" gives
        /// "${Bill.No}", and with an empty FieldKey gives "${Bill}". Dynamic with a null
        /// DynamicField gives "${}".
        /// </summary>
        string PrepareDrawText()
        {            
            string text = null;
            switch (ContentType)
            {
                case WaterMarkContentType.Text:
                    text = this.Text;
                    break;
                case WaterMarkContentType.Dynamic:
                    text = "${" + (this.DynamicField ?? string.Empty) + "}";
                    break;
                case WaterMarkContentType.Binding:
                    text = "${" + (DataSource ?? string.Empty) + (string.IsNullOrEmpty(FieldKey) ? string.Empty : ".") + (FieldKey ?? string.Empty) + "}";
                    break;
            }
            return text;
        }
    
        /// <summary>
        /// Draws one copy of the picture or the text image at its own size, at the position chosen
        /// by VertAlig and HortAlig.
        /// </summary>
        void DrawDefault(Graphics g)
        {
            if (ContentType == WaterMarkContentType.Picture)
            {
                if (Picture == null)
                    return;
                DrawPicture(g, Picture);
            }
            else
            {
                // The generated text image is disposed after drawing, whereas Picture stays with
                // this setting. A null or empty text, or a missing TextFont, gives null and draws
                // nothing.
                using (System.Drawing.Image img = GenerateTextImage(g, this.PrepareDrawText()))
                {
                    if (img == null)
                        return;
                    DrawPicture(g, img);
                }
            }
        }

        /// <summary>
        /// Scales the picture to PageSize through ImageUtil.GetZoomImage, or regenerates the text
        /// at a font size that fits the page, and then aligns the result.
        /// </summary>
        void DrawStretch(Graphics g)
        {
            if (ContentType == WaterMarkContentType.Picture)
            {
                if (Picture == null)
                    return;
                // The cast requires Picture to be a Bitmap. The zoomed copy is disposed once it
                // has been drawn.
                using (Bitmap preStretchImg = ImageUtil.GetZoomImage((Bitmap)Picture, (SizeF)PageSize))
                {
                    DrawPicture(g, preStretchImg);
                }
            }
            else
            {
                using (Image img = GenerateStretchTextImage(g, this.PrepareDrawText()))
                {
                    if (img == null)
                        return;
                    DrawPicture(g, img);
                }
            }
        }

        /// <summary>
        /// Tiles the picture or the text image across the page with ImageUtil.GetMergeImage,
        /// passing SplicInterval for both spacing arguments. The merged image is then aligned like
        /// a single one.
        /// </summary>
        void DrawSplic(Graphics g)
        {
            Bitmap preStretchImg;
            if (ContentType == WaterMarkContentType.Picture)
            {
                if (Picture == null)
                    return;
                // 获取拼接图片
                preStretchImg = ImageUtil.GetMergeImage((Bitmap)Picture, (SizeF)PageSize, SplicInterval, SplicInterval);
                try
                {
                    DrawPicture(g, preStretchImg);
                }
                finally
                {
                    preStretchImg?.Dispose();
                }
            }
            else
            {
                // The text image, rotated when Angle is nonzero, serves as the tile; the merged
                // image is disposed before it.
                using (Image img = GenerateTextImage(g, this.PrepareDrawText()))
                {
                    if (img == null)
                        return;
                    // 获取拼接图片
                    preStretchImg = ImageUtil.GetMergeImage((Bitmap)img, (SizeF)PageSize, SplicInterval, SplicInterval);
                    try
                    {
                        DrawPicture(g, preStretchImg);
                    }
                    finally
                    {
                        preStretchImg?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no text or no TextFont. Otherwise it measures the string and
        /// rounds each side up, for example 120.3 by 18.6 to 121 by 19 pixels. It then draws the
        /// text in black on a transparent bitmap, starting at the top-left corner. A nonzero Angle
        /// hands the bitmap to ImageUtil.GetRotateBitmap and returns that result instead.
        /// </summary>
        Image GenerateTextImage(Graphics graphics, string text)
        {
            if (string.IsNullOrEmpty(text) || TextFont == null)
                return null;

            SizeF txtSize = graphics.MeasureString(text, TextFont);
            int imgWidth = (int)Math.Ceiling(txtSize.Width);
            int imgHeight = (int)Math.Ceiling(txtSize.Height);
            Bitmap textPicCache = new Bitmap(imgWidth, imgHeight);
            using (SolidBrush brush = new SolidBrush(Color.Black))
            { 
                using (Graphics g = Graphics.FromImage(textPicCache))
                {
                    // Clearing to transparent leaves only the glyphs visible when the image is
                    // drawn onto the page.
                    g.Clear(Color.Transparent);
                    g.DrawString(text, TextFont, brush, PointF.Empty);
                }
            }
            if(this.Angle == 0)
            {
                return textPicCache;
            }
            else
            {
                Bitmap rotateImg = ImageUtil.GetRotateBitmap(textPicCache, this.Angle);
                return rotateImg;
            }
        }

        /// <summary>
        /// Works like GenerateTextImage, but first rescales the font so the text, once rotated by
        /// Angle, fits the page while keeping its proportions.
        /// </summary>
        System.Drawing.Image GenerateStretchTextImage(Graphics graphics, string text)
        {
            if (string.IsNullOrEmpty(text) || TextFont == null)
                return null;

            SizeF txtSize = graphics.MeasureString(text, TextFont);
            int imgWidth = (int)Math.Ceiling(txtSize.Width);
            int imgHeight = (int)Math.Ceiling(txtSize.Height);

            // 获取旋转后的图片等比拉伸后的大小
            Size rotateSize = ImageUtil.GetRotateSize(imgWidth, imgHeight, this.Angle);
            // Taking the smaller of the two ratios makes both sides fit. Example: a rotated size
            // of 200 by 50 on an 800 by 600 page gives ratios of 4 and 12, so the factor is 4 and
            // a 10-point font becomes 40 points.
            double wScaleFactor = this.PageSize.Width * (1.0 / rotateSize.Width);
            double hScaleFactor = this.PageSize.Height * (1.0 / rotateSize.Height);
            double factor = Math.Min(wScaleFactor, hScaleFactor);

            float fontSize = (float)(TextFont.Size * factor);

            Bitmap textPicCache = null;
            // Only the family and the scaled size are carried over, so style flags of TextFont,
            // such as bold, do not reach this font.
            using (Font font = new Font(TextFont.FontFamily, fontSize))
            {
                // The bitmap is sized from a fresh measurement with the scaled font, not from the
                // earlier size multiplied by the factor.
                txtSize = graphics.MeasureString(text, font);
                imgWidth = (int)Math.Ceiling(txtSize.Width);
                imgHeight = (int)Math.Ceiling(txtSize.Height);
                textPicCache = new Bitmap(imgWidth, imgHeight);
                using (SolidBrush brush = new SolidBrush(Color.Black))
                {
                    using (Graphics g = Graphics.FromImage(textPicCache))
                    {
                        g.Clear(Color.Transparent);
                        g.DrawString(text, font, brush, PointF.Empty);
                    }
                }
            }
            if (this.Angle == 0)
            {
                return textPicCache;
            }
            else
            {
                Bitmap rotateImg = ImageUtil.GetRotateBitmap(textPicCache, this.Angle);
                return rotateImg;
            }
        }

        /// <summary>
        /// Offsets default to 0, which means top and left; Center, Bottom and Right move the image.
        /// Example: a 200 by 100 image on an 800 by 600 page, centered both ways, gets left
        /// (800-200)/2=300 and top (600-100)/2=250; Bottom gives top 500. An image larger than the
        /// page gets negative offsets and overhangs the edges.
        /// </summary>
        void DrawPicture(Graphics graphics, Image drawPic)
        {
            if (drawPic == null)
                return;

            int left = 0, top = 0;
            switch (VertAlig)
            {
                case VerticalAlignment.Center:
                    top = (this.PageSize.Height - drawPic.Height) / 2;
                    break;
                case VerticalAlignment.Bottom:
                    top = (this.PageSize.Height - drawPic.Height);
                    break;
            }
            switch (HortAlig)
            {
                case HorizontalAlignment.Center:
                    left = (PageSize.Width - drawPic.Width) / 2;
                    break;
                case HorizontalAlignment.Right:
                    left = PageSize.Width - drawPic.Width;
                    break;
            }
            Rectangle rf = new Rectangle(left, top, drawPic.Width, drawPic.Height);
            // Destination and source rectangles have the same size, so the image is drawn pixel
            // for pixel without scaling.
            graphics.DrawImage(drawPic, rf, new Rectangle(0, 0, drawPic.Width, drawPic.Height), GraphicsUnit.Pixel);
        }
        
        /// <summary>
        /// Builds the static content key. Non-blank Text gives "UserWaterMarkText:" plus the text,
        /// and a Picture loaded from XML gives "UserWaterMarkImage". Every other case, including
        /// Dynamic and Binding, gives an empty string.
        /// </summary>
        internal string GetStaticResKey()
        {
            string key = string.Empty;
            switch (ContentType)
            {
                case WaterMarkContentType.Text:
                    key = string.IsNullOrWhiteSpace(this.Text) ? string.Empty : string.Format("UserWaterMarkText:{0}", this.Text);
                    break;
                case WaterMarkContentType.Picture:
                    key = this.IsNativeImage ? ("UserWaterMarkImage") : string.Empty;
                    break;
            }
            return key;
        }
        #endregion

        #region fomate
        /// <summary>
        /// 加载水印XML信息
        /// </summary>
        public static void LoadFormXml(R1PrintInfo printInfo, XmlElement xmlElement)
        {
            // A null printInfo, or a missing WaterMarkSetting child, leaves
            // printInfo.WaterMarkSetting unchanged.
            if (printInfo == null)
                return;

            XmlElement xe = xmlElement[WaterMarkSetting.XmlKey];
            if (xe == null)
                return;

            // The child's inner text holds the whole serialized setting as escaped XML, as
            // WriteXml stores it; an empty inner text yields null here.
            WaterMarkSetting waterMarker = WaterMarkSetting.ConvertFromXmlString(xe.InnerText);
            printInfo.WaterMarkSetting = waterMarker;
        }

        /// <summary>
        /// Works in two passes. XmlSerializer first fills the plain fields, and then the same text
        /// is parsed again as an XmlDocument to read the Picture and TextFont elements that the
        /// serializer ignores. Null or empty input returns null.
        /// </summary>
        public static WaterMarkSetting ConvertFromXmlString(string xmlText)
        {
            if (string.IsNullOrEmpty(xmlText))
                return null;

            WaterMarkSetting waterMarker = null;
            using (StringReader sr = new StringReader(xmlText))
            {
                var serializer = new XmlSerializer(typeof(WaterMarkSetting));
                waterMarker = serializer.Deserialize(sr) as WaterMarkSetting;
            }
            if (waterMarker == null)
                return waterMarker;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText);
            XmlElement waterMarkElement = xmlDoc[WaterMarkSetting.XmlKey];
            if (waterMarkElement == null)
                return waterMarker;

            // 读取图片
            XmlElement imgElement = waterMarkElement["Picture"];
            if(imgElement != null)
            {
                // Marks the picture as carried inside the XML, which is what lets GetStaticResKey
                // return the image key.
                waterMarker.IsNativeImage = true;

                string base64 = imgElement.InnerText;
                // Malformed Base64 makes Convert.FromBase64String throw FormatException, which
                // reaches the caller.
                byte[] imgBinaryData = Convert.FromBase64String(base64);
                // The stream stays open, because GDI+ may need its source stream for the
                // lifetime of the image.
                MemoryStream ms = new MemoryStream(imgBinaryData);
                Image img = Image.FromStream(ms);
                waterMarker.Picture = img;
            }

            // 读取字体
            XmlElement fontElement = waterMarkElement["TextFont"];
            if(fontElement != null)
            {
                string fontStr = fontElement.InnerText;
                // Reads the string that Convert2XmlString wrote with FontUtil.ConvertTo.
                Font font = FontUtil.ConvertFrom(fontStr);
                waterMarker.TextFont = font;
            }

            return waterMarker;
        }

        /// <summary>
        /// 写入水印xml信息
        /// </summary>
        public static void WriteXml(XmlElement xmlPrintInfo, WaterMarkSetting waterMarkObj)
        {
            // A null setting serializes to an empty string, so nothing is appended.
            string waterMarkXml = WaterMarkSetting.Convert2XmlString(waterMarkObj);
            if (waterMarkXml == null || string.IsNullOrEmpty(waterMarkXml))
                return;

            // Created through OwnerDocument so the node belongs to the target document. The
            // serialized XML is set as text and is escaped when written.
            XmlElement waterMarkElement = xmlPrintInfo.OwnerDocument.CreateElement(XmlKey);
            waterMarkElement.InnerText = waterMarkXml;

            xmlPrintInfo.AppendChild(waterMarkElement);
        }

        /// <summary>
        /// Counterpart of ConvertFromXmlString. Returns an empty string for null; otherwise it
        /// serializes the plain fields and reloads them as an XmlDocument. It then appends a
        /// Picture element holding the image as Base64 and a TextFont element.
        /// </summary>
        public static string Convert2XmlString(WaterMarkSetting waterMarkObj)
        {
            if (waterMarkObj == null)
                return string.Empty;

            string xmlText = WaterMarkSetting.SearializeXmlInner(waterMarkObj);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlText);
            XmlElement waterMarkElement = xmlDoc[WaterMarkSetting.XmlKey];
            if (waterMarkElement == null)
                return string.Empty;

            if(waterMarkObj.Picture != null)
            {
                // picture
                XmlElement imgElement = xmlDoc.CreateElement("Picture");
                using (MemoryStream ms = new MemoryStream())
                {
                    // PNG is used whatever the picture's source format. The buffer is read back
                    // from position 0 after the save.
                    waterMarkObj.Picture.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    byte[] picArray = new byte[ms.Length];
                    ms.Position = 0;
                    ms.Read(picArray, 0, picArray.Length);
                    imgElement.InnerText = Convert.ToBase64String(picArray);
                }
                waterMarkElement.AppendChild(imgElement);
            }

            if(waterMarkObj.TextFont != null)
            {
                 XmlElement fontElement = xmlDoc.CreateElement("TextFont");
                 var fontStr = FontUtil.ConvertTo(waterMarkObj.TextFont);
                 fontElement.InnerText = fontStr;

                waterMarkElement.AppendChild(fontElement);
            }

            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Writes the plain fields with XmlSerializer. The empty namespace mapping keeps xsi and
        /// xsd declarations off the root, and OmitXmlDeclaration makes the text begin directly with
        /// the WaterMarkSetting element.
        /// </summary>
        internal static string SearializeXmlInner(WaterMarkSetting obj)
        {
            // serializer namspace
            System.Xml.Serialization.XmlSerializerNamespaces ns =
                new System.Xml.Serialization.XmlSerializerNamespaces(new
                    System.Xml.XmlQualifiedName[] {
                new System.Xml.XmlQualifiedName(string.Empty, string.Empty)
                    });

            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings()
            {
                OmitXmlDeclaration = true,
                Encoding = System.Text.Encoding.UTF8,
                Indent = true
            };
            StringBuilder builder = new StringBuilder();
            XmlSerializer x = new XmlSerializer(typeof(WaterMarkSetting));
            using (StringWriter XmlStr = new StringWriter(builder))
            {
                var Writer = XmlWriter.Create(XmlStr, settings);
                x.Serialize(Writer, obj, ns);
            }
            return builder.ToString();
        }
        #endregion
        /// <summary>
        /// Makes a shallow copy: Picture and TextFont are the same objects in both instances, so
        /// disposing one in either copy affects the other.
        /// </summary>
        public object Clone()
        {
            return base.MemberwiseClone();
        }
    }
}
