/*
 * Turns a barcode widget's output into an image cell for printing, and offers static helpers that
 * draw barcode and QR images from a BarcodeObject setting. CreateViewt supplies an ImageCell, and
 * ExportSpecial fills it from image bytes through the single-argument loadImage. The four-argument
 * loadImage chooses among three routes: QR encoding, the BarcodeLib-based CreateBarcode, and a
 * newer route that builds a BarcodeParameter and hands it to either a client proxy or a service
 * helper. The lookup table and property readers at the end of the class are static, shared by
 * every call, and only read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using BarcodeLib;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.ServiceFacade.PelvaRa.Print;
using ThoughtWorks.QRCode.Codec;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Exporter.Impl
{
    /// <summary>
    /// Derives from AR1PNode_W2V and overrides view creation and the barcode-specific fill step;
    /// the remaining static members are rendering helpers.
    /// </summary>
    public class R1PBarcode_W2V : AR1PNode_W2V
    {
        /// <summary>
        /// Every barcode widget gets an ImageCell whatever node is passed in. ExportSpecial casts
        /// the view back to ImageCell, so the two methods must stay in step.
        /// </summary>
        protected override IPainter CreateViewt(IPrintWidget node)
        {
            var view = new ImageCell();

            return view;
        }

        protected override void ExportSpecial(IPrintWidget widget, IPainter view)
        {
            PWBarcode cusNode = (PWBarcode)widget;
            ImageCell imgCell = (ImageCell)view;
            // The output value is expected to hold image bytes that are already encoded. A null
            // value leaves the cell with no image and no scale, and a value that is not a byte[]
            // sets a null image.
            object value = cusNode.getOutputValue();
            //设置图片文件

            if (value != null)
            {
                imgCell.setImage(loadImage(value));
                imgCell.setScale(cusNode.getScaleType());
            }
        }

        #region 这段抄的tabye目的是将写代码的控件生成图片，用于条码样式，
        /// <summary>
        /// Decodes raw image bytes into an Image. Only a byte[] value is accepted; null or any
        /// other type returns null. For example, PNG bytes become a Bitmap, while a string holding
        /// barcode text gives null.
        /// </summary>
        public static Image loadImage(Object value)
        {
            if (value != null)
            {
                byte[] bytes = null;
                if (value is byte[])
                {
                    bytes = (byte[])value;
                }
                if (bytes != null)
                {
                    // 构造图片编码流
                    return Image.FromStream(new MemoryStream(bytes));
                }
            }

            return null;
        }

        /// <summary>
        /// 设置图片文件
        /// </summary>
        /// <param name="setting">存放图片的数据对象</param>
        /// <param name="text">存放图片的数据集</param>
        /// <param name="InvokeType">0： 客户端自判断 1：服务器端生成 2：客户端生成</param>
        /// <param name="isExport">是否用于导出导出时拥有服务器的方法权限，预览时无权限</param>
        /// <returns>返回Image图片</returns>
        public static Image loadImage(BarcodeObject setting, Object text, int InvokeType, bool isExport = false)
        {
            Image img = null;
            // A localized value list is cut down to its first entry, so only that entry is used as
            // the text and encoded through its ToString.
            if (text is List<LocaleValue>)
            {
                List<LocaleValue> Llvs = text as List<LocaleValue>;
                text = Llvs[0];
            }
            // Null, empty or whitespace-only text returns null without reading the setting, so
            // callers must handle a missing image.
            if (text != null && !String.IsNullOrWhiteSpace(text.ToString()))
            {
                // The QR check comes first. An EncodeType of exactly Qrcode (case-sensitive)
                // always yields a QR image, whatever IsNewType or InvokeType say.
                if (setting.EncodeType == "Qrcode")
                {
                    img = CreatQRCodeImage(text);
                }
                else if (setting.IsNewType)
                {
                    // With InvokeType 1, a process with no HttpContext uses the service only when
                    // exporting and the client proxy for preview, while a web request always uses
                    // the service. InvokeType 0, 2 or any other value goes to the client proxy.
                    // Example: InvokeType 1, HttpContext null and isExport false takes
                    // CreateBarcodeNewByClient.
                    if (InvokeType == 1)
                    {
                        if (HttpContext.Current == null) //winform
                        {
                            if (isExport)
                                img = CreateBarcodeNewByService(setting, text);
                            else
                                img = CreateBarcodeNewByClient(setting, text); //预览时用client，但是初始化配置在前端的BarcodeParameter
                        }
                        else
                        {
                            img = CreateBarcodeNewByService(setting, text); //web              
                        }
                    }
                    else
                    {
                        img = CreateBarcodeNewByClient(setting, text);
                    }
                }
                else
                {
                    // Settings not flagged IsNewType are drawn locally with BarcodeLib.
                    img = CreateBarcode(setting, text);
                }
            }

            return img;
        }

        /// <summary>
        /// Encodes the text's ToString as UTF-8 bytes in a QR code at module scale 4 with error
        /// correction level M. Any exception from the encoder is caught and null is returned.
        /// </summary>
        private static Image CreatQRCodeImage(Object text)
        {
            System.Drawing.Image res = null;
            try
            {
                QRCodeEncoder encode = new QRCodeEncoder();
                encode.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                encode.QRCodeScale = 4;
                encode.QRCodeVersion = 0;
                encode.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
                System.Drawing.Bitmap bmp = encode.Encode(text.ToString(), System.Text.Encoding.GetEncoding("UTF-8"));
                res = (Image)bmp;
            }
            catch
            {

            }
            return res;
        }

        /// <summary>
        /// Draws a linear barcode with BarcodeLib. It takes alignment, symbology, label font, label
        /// position and rotation from the setting, then encodes black bars on white. Any exception
        /// during these steps makes the method return null, and the label font is disposed in every
        /// case.
        /// </summary>
        private static Image CreateBarcode(BarcodeObject setting, Object text)
        {
            Font labelFont = null;
            System.Drawing.Image img = null;

            try
            {
                Barcode b = new Barcode();

                //alignment
                b.Alignment = AlignmentPositions.LEFT;
                // Alignment stays LEFT when BarcodeAlign is null or empty. Any non-empty value
                // other than left or right becomes CENTER; case and surrounding spaces are
                // ignored, so "Center " and "middle" both center.
                if (!String.IsNullOrEmpty(setting.BarcodeAlign))
                {
                    switch (setting.BarcodeAlign.Trim().ToLowerInvariant())
                    {
                        case "left"://左对齐
                            b.Alignment = AlignmentPositions.LEFT;
                            break;

                        case "right"://右对齐
                            b.Alignment = AlignmentPositions.RIGHT;
                            break;

                        default://默认是居中对齐
                            b.Alignment = AlignmentPositions.CENTER;
                            break;
                    }
                }

                //contentType
                TYPE encodeType = TYPE.CODE128;
                // Symbology defaults to CODE128 when EncodeType is null or empty. Otherwise the
                // trimmed name is looked up case-sensitively in _CONTENT_TYPE, and its index is
                // mapped to a BarcodeLib TYPE. Example: "EAN-13" gives index 4 and TYPE.EAN13.
                if (!String.IsNullOrEmpty(setting.EncodeType))
                {
                    string s_ContentType = setting.EncodeType.ToString().Trim();
                    if (s_ContentType != null)
                    {
                        int i0;
                        if (_CONTENT_TYPE.TryGetValue(s_ContentType, out i0))
                        {

                            switch (i0)
                            {
                                case 0:
                                    encodeType = TYPE.UPCA;
                                    break;
                                case 1:
                                    encodeType = TYPE.UPCE;
                                    break;
                                case 2:
                                    encodeType = TYPE.UPC_SUPPLEMENTAL_2DIGIT;
                                    break;
                                case 3:
                                    encodeType = TYPE.UPC_SUPPLEMENTAL_5DIGIT;
                                    break;
                                case 4:
                                    encodeType = TYPE.EAN13;
                                    break;
                                case 5:
                                    encodeType = TYPE.JAN13;
                                    break;
                                case 6:
                                    encodeType = TYPE.EAN8;
                                    break;
                                case 7:
                                    encodeType = TYPE.ITF14;
                                    break;
                                case 8:
                                    encodeType = TYPE.Codabar;
                                    break;
                                case 9:
                                    encodeType = TYPE.PostNet;
                                    break;
                                case 10:
                                    encodeType = TYPE.BOOKLAND;
                                    break;
                                case 11:
                                    encodeType = TYPE.CODE11;
                                    break;
                                case 12:
                                    encodeType = TYPE.CODE39;
                                    break;
                                case 13:
                                    encodeType = TYPE.CODE39Extended;
                                    break;
                                case 14:
                                    encodeType = TYPE.CODE93;
                                    break;
                                case 15:
                                    encodeType = TYPE.LOGMARS;
                                    break;
                                case 16:
                                    encodeType = TYPE.MSI_Mod10;
                                    break;
                                case 17:
                                    encodeType = TYPE.Interleaved2of5;
                                    break;
                                case 18:
                                    encodeType = TYPE.Standard2of5;
                                    break;
                                case 19:
                                    encodeType = TYPE.CODE128;
                                    break;
                                case 20:
                                    encodeType = TYPE.CODE128A;
                                    break;
                                case 21:
                                    encodeType = TYPE.CODE128B;
                                    break;
                                case 22:
                                    encodeType = TYPE.CODE128C;
                                    break;
                                case 23:
                                    encodeType = TYPE.TELEPEN;
                                    break;
                                case 24:
                                    encodeType = TYPE.FIM;
                                    break;
                                case 25:
                                    encodeType = TYPE.PHARMACODE;
                                    break;
                                default:
                                    encodeType = TYPE.CODE128;
                                    break;
                            }
                        }
                        else
                        {
                            // A name missing from the table, such as "ean-13" or "Code128", marks
                            // the type UNSPECIFIED. Encoding is then skipped entirely and the
                            // method returns null.
                            encodeType = TYPE.UNSPECIFIED;
                        }
                    }
                }
                //encodeType
                if (encodeType != TYPE.UNSPECIFIED)
                {
                    //generateLabel
                    b.IncludeLabel = setting.IsGenerateLabel;
                    b.LabelPosition = LabelPositions.BOTTOMCENTER;
                    // The label font is built from the setting's style attributes. Bold, italic,
                    // underline and strikeout flags are OR-ed onto Regular, so a bold italic style
                    // yields FontStyle.Bold | FontStyle.Italic.
                    StyleAttributes fontSa = Styles.getSA(setting.GetStyleAttribute());

                    FontStyle fs = FontStyle.Regular;
                    if (fontSa.isBold())
                        fs = FontStyle.Bold;
                    if (fontSa.isItalic())
                        fs |= FontStyle.Italic;
                    if (fontSa.isUnderline())
                        fs |= FontStyle.Underline;
                    if (fontSa.isStrikeThrough())
                        fs |= FontStyle.Strikeout;

                    labelFont = new Font(fontSa.getFontName(), fontSa.getFontSize(), fs);
                    b.LabelFont = labelFont;
                    // Label position starts at BOTTOMCENTER and is replaced only by a recognised
                    // LabelLocation, compared case-insensitively; unknown names also fall back to
                    // BOTTOMCENTER.
                    if (!String.IsNullOrEmpty(setting.LabelLocation))
                    {
                        switch (setting.LabelLocation.Trim().ToUpperInvariant())
                        {
                            case "BOTTOMLEFT"://左下
                                b.LabelPosition = LabelPositions.BOTTOMLEFT;
                                break;

                            case "BOTTOMRIGHT"://右下
                                b.LabelPosition = LabelPositions.BOTTOMRIGHT;
                                break;

                            case "TOPCENTER":
                                b.LabelPosition = LabelPositions.TOPCENTER;
                                break;

                            case "TOPLEFT"://左上
                                b.LabelPosition = LabelPositions.TOPLEFT;
                                break;

                            case "TOPRIGHT"://右上
                                b.LabelPosition = LabelPositions.TOPRIGHT;
                                break;

                            default://默认是居中
                                b.LabelPosition = LabelPositions.BOTTOMCENTER;
                                break;
                        }
                    }

                    //其他设置
                    if (setting.Rotation != 0)
                    {
                        // With a nonzero Rotation, the Encode overload without a size is used, so
                        // the configured width and height are not passed. Values other than 90,
                        // 180 or 270 leave the rotation unset but still take this branch.
                        SetRotation(b, setting.Rotation.ToString());
                        img = b.Encode(encodeType, text.ToString(), Color.Black, Color.White);
                    }
                    else
                    {
                        // Unrotated barcodes are encoded at the width and height returned by
                        // getWidthLom and getHeightLom.
                        img = b.Encode(encodeType, text.ToString(), Color.Black, Color.White, setting.getWidthLom(), setting.getHeightLom());
                    }

                }


            }
            catch (Exception)
            {
            }
            finally
            {
                // The label font is released whether encoding succeeded or threw.
                if (labelFont != null)
                {
                    labelFont.Dispose();
                }
            }
            return img;
        }

        #region 这个是赋码对应的宽高，就暂停时候不用乘以2了
        /// <summary>
        /// Builds the parameter block and draws through NewBarcodeServiceProxy. If the size mode is
        /// auto and a user-defined stretching ratio is set, the mode is switched to min before the
        /// call; the service route makes no such switch.
        /// </summary>
        private static Image CreateBarcodeNewByClient(BarcodeObject setting, Object text)
        {
            BarcodeParameter para = GetBarcodeParameter(setting, text);
            if (para.ModeSizeTpye == "auto" && setting.IsUserDefineStretchingRatio)
            {
                para.ModeSizeTpye = "min";
            }
            NewBarcodeServiceProxy service = new NewBarcodeServiceProxy();
            return service.CreateBarcode(para, text.ToString());
        }

        /// <summary>
        /// Draws through BarcodeServiceHelper with the same parameters as the client route, but
        /// passes the text object itself rather than its string.
        /// </summary>
        private static Image CreateBarcodeNewByService(BarcodeObject setting, Object text)
        {
            BarcodeParameter para = GetBarcodeParameter(setting, text);
            return BarcodeServiceHelper.CreateBarcode(para, text);
        }

        /// <summary>
        /// Copies the setting into a new BarcodeParameter. It also builds a label font from the
        /// style attributes the same way CreateBarcode does, then applies magnification, format and
        /// escape translation from the shared property readers.
        /// </summary>
        private static BarcodeParameter GetBarcodeParameter(BarcodeObject setting, Object text)
        {
            BarcodeParameter para = new BarcodeParameter();
            para.EncodeType = setting.EncodeType;
            para.IsGenerateLabel = setting.IsGenerateLabel;
            StyleAttributes fontSa = Styles.getSA(setting.GetStyleAttribute());
            FontStyle fs = FontStyle.Regular;
            if (fontSa.isBold())
                fs = FontStyle.Bold;
            if (fontSa.isItalic())
                fs |= FontStyle.Italic;
            if (fontSa.isUnderline())
                fs |= FontStyle.Underline;
            if (fontSa.isStrikeThrough())
                fs |= FontStyle.Strikeout;

            para.BarcodeFont = new Font(fontSa.getFontName(), fontSa.getFontSize(), fs);

            para.LabelLocation = setting.LabelLocation;
            para.DPI = setting.DPI;
            para.ModeSizeTpye = setting.ModeSizeTpye;
            para.NewModeSize = setting.NewModeSize;
            para.ModeSize = setting.ModeSize;
            para.Height = setting.getHeight();
            para.Rotation = setting.Rotation;
            para.Width = setting.getWidth();
            para.IsUserDefineStretchingRatio = setting.IsUserDefineStretchingRatio;
            para.UserDefinedStretchingRatio = setting.UserDefinedStretchingRatio;

            para.DataMatrix.DataMatrixFormat = setting.DataMatrix.DataMatrixFormat;
            para.DataMatrix.IsRectangular = setting.DataMatrix.IsRectangular;
            para.DataMatrix.Size = setting.DataMatrix.Size;
            para.BarcodeAlign = setting.BarcodeAlign;
            para.DataMatrix.ShallEnForceBinaryEncoding = setting.DataMatrix.ShallEnForceBinaryEncoding;

            // Magnification is read through a property reader and parsed with a default of 0; only
            // values from 2 up to Magnification_ServerMax scale the result. Example: magnification
            // 2 with height 100, width 200 and font size 9 gives height 200, width 400 and font
            // size 18. A value of 0 or 1, or one that cannot be parsed, leaves sizes unchanged.
            var magValue = ObjectUtils.Object2Int(barcodeMagnificationProperty.GetValue(setting), 0);
            if (magValue > 1 && magValue <= BarcodeMagnificationProperty.Magnification_ServerMax)
            {
                para.Height = magValue * para.Height;
                para.Width = magValue * para.Width;
                para.BarcodeFont = new Font(fontSa.getFontName(), fontSa.getFontSize() * magValue, fs);
            }

            // Format is set only when it is non-blank; a blank value leaves para.Format as
            // constructed.
            var format = ObjectUtils.Object2String(barcodeFormatProperty.GetValue(setting));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(format))
            {
                para.Format = format;
            }
            // Escape-sequence translation defaults to false when the property value cannot be read
            // as a boolean.
            para.TranslateEscapeSequences = ObjectUtils.Object2Bool(barcodeTranslateProperty.GetValue(setting), false);
            return para;
        }
        #endregion
        /// <summary>
        /// Maps a rotation string of 90, 180 or 270 onto the Barcode's RotateFlipType. Any other
        /// string, such as "45", leaves the property as it was.
        /// </summary>
        private static void SetRotation(Barcode b, string rotation)
        {
            switch (rotation)
            {
                case "90":
                    b.RotateFlipType = RotateFlipType.Rotate90FlipNone;
                    break;

                case "180":
                    b.RotateFlipType = RotateFlipType.Rotate180FlipNone;
                    break;

                case "270":
                    b.RotateFlipType = RotateFlipType.Rotate270FlipNone;
                    break;
            }
        }

        private static void SetRotation(Image img, string rotation)
        {
            switch (rotation)
            {
                case "90":
                    img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;

                case "180":
                    img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;

                case "270":
                    img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
            }
        }
        /// <summary>
        /// Maps the display names of linear symbologies to the case numbers in CreateBarcode's
        /// switch. Keys must match EncodeType strings exactly. A name added here also needs a
        /// matching case, or it falls to CODE128 through the default branch.
        /// </summary>
        private static readonly Dictionary<string, int> _CONTENT_TYPE = new Dictionary<string, int>(26)
        {
            { "UPC-A", 0 },
            { "UPC-E", 1 },
            { "UPC 2 Digit Ext.", 2 },
            { "UPC 5 Digit Ext.", 3 },
            { "EAN-13", 4 },
            { "JAN-13", 5 },
            { "EAN-8", 6 },
            { "ITF-14", 7 },
            { "Codabar", 8 },
            { "PostNet", 9 },
            { "Bookland/ISBN", 10 },
            { "Code 11", 11 },
            { "Code 39", 12 },
            { "Code 39 Extended", 13 },
            { "Code 93", 14 },
            { "LOGMARS", 15 },
            { "MSI", 16 },
            { "Interleaved 2 of 5", 17 },
            { "Standard 2 of 5", 18 },
            { "Code 128", 19 },
            { "Code 128-A", 20 },
            { "Code 128-B", 21 },
            { "Code 128-C", 22 },
            { "Telepen", 23 },
            { "FIM", 24 },
            { "Pharmacode", 25 }
        };
        /// <summary>
        /// Readers shared by GetBarcodeParameter to pull the format, escape-translation and
        /// magnification values out of a BarcodeObject.
        /// </summary>
        private static readonly BarcodeFormatProperty barcodeFormatProperty = new BarcodeFormatProperty();
        private static readonly BarcodeTranslateProperty barcodeTranslateProperty = new BarcodeTranslateProperty();
        private static readonly BarcodeMagnificationProperty barcodeMagnificationProperty = new BarcodeMagnificationProperty();
        #endregion
    }

}
