/*
 * Renders barcode images and measures barcode widths with the TBarCode library, from a
 * BarcodeParameter and a value to encode. Both public builders follow the same steps on a new
 * Barcode: apply the license through SetLicense, map the EncodeType display name to a BarcodeType,
 * clean the data with GetBarcodeData, then apply label placement, DPI and sizing before drawing or
 * measuring. Exceptions are logged and turned into a null image or a width of 0 instead of
 * reaching the caller. GetBarcodeConfig lists the DataMatrix enum names that the DataMatrix
 * settings are parsed against. No state is kept between calls, since every call builds its own
 * Barcode.
 */
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Drawing;
using TECIT.TBarCode;

namespace Kingdee.BOS.ServiceHelper.Report
{

    /// <summary>
    /// Static-only helper with no fields, so calls from several threads share nothing in this
    /// class.
    /// </summary>
    public class BarcodeServiceHelper
    {
        /// <summary>
        /// Returns null when the encode type is not recognised or when any step fails, so callers
        /// must expect a null image.
        /// </summary>
        public static Image CreateBarcode(BarcodeParameter setting, object text)
        {
            return CreateBarcodeNew(setting, text);
        }

        /// <summary>
        /// Builds and configures one Barcode in a fixed order: license, symbology (plus DataMatrix
        /// options), data, label, DPI, size mode, output format, escape handling and rotation, and
        /// draws the bitmap last so every setting applies to it.
        /// </summary>
        private static Image CreateBarcodeNew(BarcodeParameter setting, object text)
        {
            // Stays null unless DrawBitmap completes, and that null is what the method returns on
            // every failure path.
            Image img = null;
            try
            {
                // A new Barcode is created for each call, so settings from one request never carry
                // over to the next.
                Barcode _myBarcode = new Barcode();
                // 设置许可证信息
                SetLicense(_myBarcode);
                #region 条码类型
                // Code128 is used only when EncodeType is null or empty. A non-empty name that
                // matches no case below becomes Unknown, which produces no image.
                BarcodeType type = BarcodeType.Code128;
                if (!string.IsNullOrEmpty(setting.EncodeType))
                {
                    // Matching is exact and case-sensitive after outer white space is trimmed: "
                    // EAN 13 " selects EAN13, but "ean 13" or "EAN13" falls to the default case.
                    switch (setting.EncodeType.ToString().Trim())
                    {
                        case "Code 11":
                            type = BarcodeType.Code11;
                            break;

                        case "Code 128":
                            type = BarcodeType.Code128;
                            break;

                        case "Code 128 A":
                            type = BarcodeType.Code128A;
                            break;
                        case "Code 128 B":
                            type = BarcodeType.Code128B;
                            break;
                        case "Code 128 C":
                            type = BarcodeType.Code128C;
                            break;
                        // The "Code 2 Of 5" names must keep this exact capitalisation, for example
                        // "Code 2 Of 5 Iata" and not "Code 2 of 5 IATA".
                        case "Code 2 Of 5 Standard":
                            type = BarcodeType.Code2Of5S;
                            break;
                        case "Code 2 Of 5 Interleaved":
                            type = BarcodeType.Code2Of5I;
                            break;
                        case "Code 2 Of 5 Iata":
                            type = BarcodeType.Code2Of5IATA;
                            break;
                        case "Code 2 Of 5 Matrix":
                            type = BarcodeType.Code2Of5M;
                            break;
                        case "Code 2 Of 5 DataLogic":
                            type = BarcodeType.Code2Of5DL;
                            break;
                        case "Code 32":
                            type = BarcodeType.Code32;
                            break;
                        case "Code 39":
                            type = BarcodeType.Code39;
                            break;
                        case "Code 39 Full ASCII":
                            type = BarcodeType.Code39FullAscii;
                            break;
                        case "Code 93":
                            type = BarcodeType.Code93;
                            break;
                        case "Code 93 Full ASCII":
                            type = BarcodeType.Code93FullAscii;
                            break;
                        case "EAN 13":
                            type = BarcodeType.EAN13;
                            break;
                        case "EAN 13 + 2 Digits":
                            type = BarcodeType.EAN13P2;
                            break;
                        case "EAN 13 + 5 Digits":
                            type = BarcodeType.EAN13P5;
                            break;
                        // Names with parentheses must match exactly, with no space before the
                        // bracket, as in "EAN 14(GTIN 14)".
                        case "EAN 14(GTIN 14)":
                            type = BarcodeType.EAN14;
                            break;
                        case "EAN 8":
                            type = BarcodeType.EAN8;
                            break;
                        case "EAN 8 + 2 Digits":
                            type = BarcodeType.EAN8P2;
                            break;
                        case "EAN 8 + 5 Digits":
                            type = BarcodeType.EAN8P5;
                            break;
                        case "EAN/UCC 128":
                            type = BarcodeType.EAN128;
                            break;
                        case "Flattermarken":
                            type = BarcodeType.ArbitraryFlatttermarken;
                            break;
                        case "ISBN 13":
                            type = BarcodeType.ISBN13;
                            break;
                        case "ISBN 13 + 5 Digits":
                            type = BarcodeType.ISBN13P5;
                            break;
                        case "ISMN":
                            type = BarcodeType.Ismn;
                            break;
                        case "ISSN":
                            type = BarcodeType.Issn;
                            break;
                        case "ISSN + 2 Digits":
                            type = BarcodeType.IssnP2;
                            break;
                        case "ITF 14(GTIN 14)":
                            type = BarcodeType.Itf14;
                            break;
                        case "LOGMARS":
                            type = BarcodeType.Logmars;
                            break;
                        case "MSI":
                            type = BarcodeType.Msi;
                            break;
                        case "NVE 18":
                            type = BarcodeType.Nve18;
                            break;
                        case "Pharmacode One-Track":
                            type = BarcodeType.PharmacodeOneTrack;
                            break;
                        case "Pharmacode Two-Track":
                            type = BarcodeType.PharmacodeTwoTrack;
                            break;
                        case "Plessey":
                            type = BarcodeType.Plessey;
                            break;
                        case "Plessey Bidirectional":
                            type = BarcodeType.PlesseyBidirectional;
                            break;
                        // "PZN7" maps to the plain PZN member, while "PZN8" has its own member.
                        case "PZN7":
                            type = BarcodeType.PZN;
                            break;
                        case "PZN8":
                            type = BarcodeType.PZN8;
                            break;
                        case "SSCC 18":
                            type = BarcodeType.Sscc18;
                            break;
                        case "Telepen":
                            type = BarcodeType.Telepen;
                            break;
                        case "Telepen Alpha":
                            type = BarcodeType.TelepenAlpha;
                            break;
                        case "UCC 128":
                            type = BarcodeType.UCC128;
                            break;
                        case "UPC 12":
                            type = BarcodeType.UPC12;
                            break;
                        case "UPC A":
                            type = BarcodeType.UpcA;
                            break;
                        case "UPC A + 2 Digits":
                            type = BarcodeType.UpcAP2;
                            break;
                        case "UPC A + 5 Digits":
                            type = BarcodeType.UpcAP5;
                            break;
                        case "UPC E":
                            type = BarcodeType.UpcE;
                            break;
                        case "UPC E + 2 Digits":
                            type = BarcodeType.UpcEP2;
                            break;
                        case "UPC E + 5 Digits":
                            type = BarcodeType.UpcEP5;
                            break;
                        case "VIN/FIN":
                            type = BarcodeType.Vin;
                            break;

                        //2D
                        case "PDF417":
                            // PDF417 takes no extra settings here and keeps the library's defaults
                            // for its own options.
                            type = BarcodeType.Pdf417;
                            break;
                        case "DataMatrix":
                            type = BarcodeType.DataMatrix;
                            // The DataMatrix options go onto _myBarcode.DataMatrix before
                            // BarcodeType is assigned further down. When setting.DataMatrix is
                            // null, all four options keep the library defaults.
                            if (setting.DataMatrix != null)
                            {
                                // 图形格式
                                if (setting.DataMatrix.DataMatrixFormat != null && Enum.IsDefined(typeof(DataMatrixFormat), setting.DataMatrix.DataMatrixFormat))
                                {
                                    // Enum.IsDefined with a string compares against member names,
                                    // case-sensitively, so only an exact member name (as
                                    // GetBarcodeConfig lists them) reaches Enum.Parse. Any other
                                    // text leaves the format unchanged instead of letting Parse
                                    // throw.
                                    _myBarcode.DataMatrix.Format = (DataMatrixFormat)Enum.Parse(typeof(DataMatrixFormat), setting.DataMatrix.DataMatrixFormat);
                                }
                                // 启用矩形模式
                                _myBarcode.DataMatrix.IsRectangular = setting.DataMatrix.IsRectangular;
                                // 启用字节编码
                                _myBarcode.DataMatrix.ShallEnforceBinaryEncoding = setting.DataMatrix.ShallEnForceBinaryEncoding;
                                // 图形尺寸
                                if (setting.DataMatrix.Size != null && Enum.IsDefined(typeof(DataMatrixSize), setting.DataMatrix.Size))
                                {
                                    // Same guard as the format: only an exact DataMatrixSize
                                    // member name is parsed, and any other value keeps the default
                                    // size.
                                    _myBarcode.DataMatrix.Size = (DataMatrixSize)Enum.Parse(typeof(DataMatrixSize), setting.DataMatrix.Size);
                                }
                            }
                            break;

                        default:

                            // Unknown skips the whole configuration block below, so the method
                            // returns null. GetBarcodeData still runs first, so empty text is
                            // still logged as an error.
                            type = BarcodeType.Unknown;
                            break;
                    }
                }
                #endregion

                // The type is assigned before GetBarcodeData is called because the data cleanup
                // reads it back from the barcode.
                _myBarcode.BarcodeType = type;
                // A null text makes ToString throw a NullReferenceException. The catch below logs
                // it and the method returns null.
                string data = GetBarcodeData(text.ToString(), _myBarcode.BarcodeType);
                _myBarcode.Data = data;
                // All label, size and drawing settings apply only to recognised symbologies.
                if (type != BarcodeType.Unknown)
                {

                    // The label starts below the bars and centred, and LabelLocation can override
                    // both values next.
                    _myBarcode.IsTextVisible = setting.IsGenerateLabel;
                    _myBarcode.TextAlignment = Alignment.Center;
                    _myBarcode.IsTextAbove = false;

                    // The font is assigned whether or not the label is visible, so it is ready
                    // when IsGenerateLabel is true.
                    _myBarcode.Font = setting.BarcodeFont;

                    if (!string.IsNullOrEmpty(setting.LabelLocation))
                    {
                        // The location is trimmed and upper-cased, so "topLeft" selects TOPLEFT,
                        // but "Top Left" with an inner space does not. Unmatched values, including
                        // a bottom-centre name, fall to the default below and centre.
                        switch (setting.LabelLocation.Trim().ToUpperInvariant())
                        {
                            case "BOTTOMLEFT":
                                {
                                    _myBarcode.IsTextAbove = false;
                                    _myBarcode.TextAlignment = Alignment.Left;
                                    break;
                                }
                            case "BOTTOMRIGHT":
                                {
                                    _myBarcode.IsTextAbove = false;
                                    _myBarcode.TextAlignment = Alignment.Right;
                                    break;
                                }
                            case "TOPCENTER":
                                {
                                    _myBarcode.IsTextAbove = true;
                                    _myBarcode.TextAlignment = Alignment.Center;
                                    break;
                                }
                            case "TOPLEFT":
                                {
                                    _myBarcode.IsTextAbove = true;
                                    _myBarcode.TextAlignment = Alignment.Left;
                                    break;
                                }
                            case "TOPRIGHT":
                                {
                                    _myBarcode.IsTextAbove = true;
                                    _myBarcode.TextAlignment = Alignment.Right;
                                    break;
                                }
                            default:
                                {
                                    _myBarcode.IsTextAbove = false;
                                    _myBarcode.TextAlignment = Alignment.Center;
                                    break;
                                }
                        }
                    }

                    // DPI is set before the size-mode branch, so the optimal-size calculation
                    // there runs on a barcode that already carries it.
                    _myBarcode.Dpi = setting.DPI;

                    // ModeSizeTpye is compared exactly and case-sensitively. Null or any value
                    // other than "min", "custom" or "default" goes to the fit-to-rectangle branch.
                    if (setting.ModeSizeTpye == "min")
                    {
                        _myBarcode.SizeMode = SizeMode.MinimalModuleWidth;
                    }
                    else if (setting.ModeSizeTpye == "custom")
                    {
                        _myBarcode.SizeMode = SizeMode.CustomModuleWidth;
                        // In custom mode the module width comes straight from ModeSize, and no
                        // bounding rectangle is set here.
                        _myBarcode.ModuleWidth = setting.ModeSize;
                    }
                    else if (setting.ModeSizeTpye == "default")
                    {
                        // "default" sets only a fixed Width by Height rectangle and leaves
                        // SizeMode at the value the new Barcode starts with.
                        _myBarcode.BoundingRectangle = new Rectangle(0, 0, setting.Width, setting.Height);
                    }
                    else
                    {
                        // The fit mode needs a bounding rectangle, which is computed from the
                        // barcode's optimal size.
                        _myBarcode.SizeMode = SizeMode.FitToBoundingRectangle;
                        // Computed after type, data, font, label and DPI are set, so the width
                        // accounts for all of them.
                        var barCodeOptimalSize = _myBarcode.CalculateOptimalBitmapSize(null, 1, 1);
                        // Only the width comes from the optimal size, and the height comes from
                        // the setting. For example, an optimal width of 180 with Height 60 gives a
                        // 180 by 60 rectangle.
                        var imgRect = new Rectangle(0, 0, barCodeOptimalSize.Width, setting.Height);
                        _myBarcode.BoundingRectangle = imgRect;
                    }

                    // 输出格式
                    _myBarcode.Format = setting.Format;
                    // 转义序列
                    _myBarcode.TranslateEscapeSequences = setting.TranslateEscapeSequences;
                    // 旋转
                    SetNewRotation(_myBarcode, setting.Rotation.ToString());

                    // Drawing comes last, after output format, escape-sequence translation and the
                    // rotation from SetNewRotation have been applied.
                    img = _myBarcode.DrawBitmap();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed. This includes empty data, null text,
                // library errors during sizing or drawing, and a null setting. The caller receives
                // null instead of an exception.
                Logger.Error("NotePrinting", "CreateBarcodeNew", ex);
            }
            // Null for unknown types and after any exception, otherwise the drawn bitmap.
            return img;
        }

        /// <summary>
        /// Validates the text and strips Code 39 start/stop markers. It is used by both builders
        /// after BarcodeType is assigned.
        /// </summary>
        private static string GetBarcodeData(string data, BarcodeType type)
        {

            // Data.
            if (string.IsNullOrEmpty(data))
            {
                // A plain Exception is thrown for null or empty data. Both callers catch it, so it
                // surfaces only as a log entry and a null image or zero width.
                throw new Exception("No bar code data specified");
            }

            // Turn off the start and stop characters (if applicable).
            if (type == BarcodeType.Code39 || type == BarcodeType.Code39FullAscii)
            {
                // Trim removes every leading and trailing asterisk, not just one pair. "*A1*" and
                // "**A1*" both become "A1", while an inner asterisk as in "A*1" stays. Other
                // symbologies keep the data as given.
                char[] tokenStartStop = new char[] { '*' };
                data = data.Trim(tokenStartStop);
            }
            return data;
        }

        /// <summary>
        /// Maps the rotation text, in degrees, to bar and text rotations. The text must be exactly
        /// "90", "180" or "270", so "90.0" falls to the default case.
        /// </summary>
        private static void SetNewRotation(Barcode barcode, string rotation)
        {
            switch (rotation)
            {
                case "90":

                    // A requested 90 turns the bars with Rotate270 and the text with Rotate90, and
                    // the 270 case below uses the opposite pairing.
                    barcode.Rotation = Rotation.Rotate270;
                    barcode.TextRotation = Rotation.Rotate90;
                    break;

                case "180":
                    barcode.Rotation = Rotation.Rotate180;
                    barcode.TextRotation = Rotation.Rotate180;
                    break;

                case "270":
                    barcode.Rotation = Rotation.Rotate90;
                    barcode.TextRotation = Rotation.Rotate270;
                    break;

                // Any other text, including "0", resets only the bar rotation. TextRotation keeps
                // the value the new Barcode already has.
                default:
                    barcode.Rotation = Rotation.NoRotation;
                    break;
            }
        }

        /// <summary>
        /// Applies the fixed count-based licensing values to a Barcode. Both builders call it right
        /// after creating the barcode, before any other setting.
        /// </summary>
        private static void SetLicense(Barcode _myBarcode)
        {
            //数量授权
            _myBarcode.Licensee = "Web: Sample Suite, Example Software Co., Ltd";
            _myBarcode.LicenseKey = "YOUR_LICENSE_KEY";
            _myBarcode.LicensedProduct = TBarCodeProduct.TBarCodeNative;
            _myBarcode.LicenseType = LicenseType.Count;
            _myBarcode.LicenseCount = 1;
        }

        #region 计算条码宽度
        /// <summary>
        /// Returns the width the barcode would have under the same label and sizing rules as
        /// CreateBarcodeNew, as a decimal. It returns 0 for an unrecognised type and after any
        /// error, so a result of 0 does not say which happened.
        /// </summary>
        public static decimal CalculateBarcodeWidth(BarcodeParameter setting, object text)
        {
            try
            {
                // Like the drawing path, each measurement configures its own new Barcode.
                Barcode _myBarcode = new Barcode();
                // 设置许可证信息
                SetLicense(_myBarcode);
                #region 条码类型
                // Code128 is again used only for a null or empty EncodeType.
                BarcodeType type = BarcodeType.Code128;
                if (!string.IsNullOrEmpty(setting.EncodeType))
                {
                    // Uses the same name mapping as CreateBarcodeNew but has no PDF417 or
                    // DataMatrix entries. Those names fall to the default case, become Unknown,
                    // and measure as 0.
                    switch (setting.EncodeType.ToString().Trim())
                    {
                        case "Code 11":
                            type = BarcodeType.Code11;
                            break;

                        case "Code 128":
                            type = BarcodeType.Code128;
                            break;

                        case "Code 128 A":
                            type = BarcodeType.Code128A;
                            break;
                        case "Code 128 B":
                            type = BarcodeType.Code128B;
                            break;
                        case "Code 128 C":
                            type = BarcodeType.Code128C;
                            break;
                        case "Code 2 Of 5 Standard":
                            type = BarcodeType.Code2Of5S;
                            break;
                        case "Code 2 Of 5 Interleaved":
                            type = BarcodeType.Code2Of5I;
                            break;
                        case "Code 2 Of 5 Iata":
                            type = BarcodeType.Code2Of5IATA;
                            break;
                        case "Code 2 Of 5 Matrix":
                            type = BarcodeType.Code2Of5M;
                            break;
                        case "Code 2 Of 5 DataLogic":
                            type = BarcodeType.Code2Of5DL;
                            break;
                        case "Code 32":
                            type = BarcodeType.Code32;
                            break;
                        case "Code 39":
                            type = BarcodeType.Code39;
                            break;
                        case "Code 39 Full ASCII":
                            type = BarcodeType.Code39FullAscii;
                            break;
                        case "Code 93":
                            type = BarcodeType.Code93;
                            break;
                        case "Code 93 Full ASCII":
                            type = BarcodeType.Code93FullAscii;
                            break;
                        case "EAN 13":
                            type = BarcodeType.EAN13;
                            break;
                        case "EAN 13 + 2 Digits":
                            type = BarcodeType.EAN13P2;
                            break;
                        case "EAN 13 + 5 Digits":
                            type = BarcodeType.EAN13P5;
                            break;
                        case "EAN 14(GTIN 14)":
                            type = BarcodeType.EAN14;
                            break;
                        case "EAN 8":
                            type = BarcodeType.EAN8;
                            break;
                        case "EAN 8 + 2 Digits":
                            type = BarcodeType.EAN8P2;
                            break;
                        case "EAN 8 + 5 Digits":
                            type = BarcodeType.EAN8P5;
                            break;
                        case "EAN/UCC 128":
                            type = BarcodeType.EAN128;
                            break;
                        case "Flattermarken":
                            type = BarcodeType.ArbitraryFlatttermarken;
                            break;
                        case "ISBN 13":
                            type = BarcodeType.ISBN13;
                            break;
                        case "ISBN 13 + 5 Digits":
                            type = BarcodeType.ISBN13P5;
                            break;
                        case "ISMN":
                            type = BarcodeType.Ismn;
                            break;
                        case "ISSN":
                            type = BarcodeType.Issn;
                            break;
                        case "ISSN + 2 Digits":
                            type = BarcodeType.IssnP2;
                            break;
                        case "ITF 14(GTIN 14)":
                            type = BarcodeType.Itf14;
                            break;
                        case "LOGMARS":
                            type = BarcodeType.Logmars;
                            break;
                        case "MSI":
                            type = BarcodeType.Msi;
                            break;
                        case "NVE 18":
                            type = BarcodeType.Nve18;
                            break;
                        case "Pharmacode One-Track":
                            type = BarcodeType.PharmacodeOneTrack;
                            break;
                        case "Pharmacode Two-Track":
                            type = BarcodeType.PharmacodeTwoTrack;
                            break;
                        case "Plessey":
                            type = BarcodeType.Plessey;
                            break;
                        case "Plessey Bidirectional":
                            type = BarcodeType.PlesseyBidirectional;
                            break;
                        case "PZN7":
                            type = BarcodeType.PZN;
                            break;
                        case "PZN8":
                            type = BarcodeType.PZN8;
                            break;
                        case "SSCC 18":
                            type = BarcodeType.Sscc18;
                            break;
                        case "Telepen":
                            type = BarcodeType.Telepen;
                            break;
                        case "Telepen Alpha":
                            type = BarcodeType.TelepenAlpha;
                            break;
                        case "UCC 128":
                            type = BarcodeType.UCC128;
                            break;
                        case "UPC 12":
                            type = BarcodeType.UPC12;
                            break;
                        case "UPC A":
                            type = BarcodeType.UpcA;
                            break;
                        case "UPC A + 2 Digits":
                            type = BarcodeType.UpcAP2;
                            break;
                        case "UPC A + 5 Digits":
                            type = BarcodeType.UpcAP5;
                            break;
                        case "UPC E":
                            type = BarcodeType.UpcE;
                            break;
                        case "UPC E + 2 Digits":
                            type = BarcodeType.UpcEP2;
                            break;
                        case "UPC E + 5 Digits":
                            type = BarcodeType.UpcEP5;
                            break;
                        case "VIN/FIN":
                            type = BarcodeType.Vin;
                            break;                       
                        default:

                            // Unknown skips the measurement block, so the method returns 0 after
                            // GetBarcodeData has still validated the text.
                            type = BarcodeType.Unknown;
                            break;
                    }
                }
                #endregion

                _myBarcode.BarcodeType = type;
                // As in drawing, null text or empty data throws here and ends in the catch with a
                // result of 0.
                string data = GetBarcodeData(text.ToString(), _myBarcode.BarcodeType);
                _myBarcode.Data = data;
                // Label, DPI and sizing are applied only for recognised types, because the
                // measured width depends on them.
                if (type != BarcodeType.Unknown)
                {

                    // The label is configured even though nothing is drawn, so the measurement
                    // runs on the same label settings a drawn barcode would use.
                    _myBarcode.IsTextVisible = setting.IsGenerateLabel;
                    _myBarcode.TextAlignment = Alignment.Center;
                    _myBarcode.IsTextAbove = false;

                    _myBarcode.Font = setting.BarcodeFont;

                    if (!string.IsNullOrEmpty(setting.LabelLocation))
                    {
                        switch (setting.LabelLocation.Trim().ToUpperInvariant())
                        {
                            case "BOTTOMLEFT":
                                {
                                    _myBarcode.IsTextAbove = false;
                                    _myBarcode.TextAlignment = Alignment.Left;
                                    break;
                                }
                            case "BOTTOMRIGHT":
                                {
                                    _myBarcode.IsTextAbove = false;
                                    _myBarcode.TextAlignment = Alignment.Right;
                                    break;
                                }
                            case "TOPCENTER":
                                {
                                    _myBarcode.IsTextAbove = true;
                                    _myBarcode.TextAlignment = Alignment.Center;
                                    break;
                                }
                            case "TOPLEFT":
                                {
                                    _myBarcode.IsTextAbove = true;
                                    _myBarcode.TextAlignment = Alignment.Left;
                                    break;
                                }
                            case "TOPRIGHT":
                                {
                                    _myBarcode.IsTextAbove = true;
                                    _myBarcode.TextAlignment = Alignment.Right;
                                    break;
                                }
                            default:
                                {
                                    _myBarcode.IsTextAbove = false;
                                    _myBarcode.TextAlignment = Alignment.Center;
                                    break;
                                }
                        }
                    }

                    // DPI is set before the sizing branch, matching the order used for drawing.
                    _myBarcode.Dpi = setting.DPI;

                    // Unlike the drawing path, there is no "default" branch here, so "default"
                    // takes the fit-to-rectangle branch below along with null and unrecognised
                    // values.
                    if (setting.ModeSizeTpye == "min")
                    {
                        _myBarcode.SizeMode = SizeMode.MinimalModuleWidth;
                    }
                    else if (setting.ModeSizeTpye == "custom")
                    {
                        _myBarcode.SizeMode = SizeMode.CustomModuleWidth;
                        _myBarcode.ModuleWidth = setting.ModeSize;
                    }
                    else
                    {
                        _myBarcode.SizeMode = SizeMode.FitToBoundingRectangle;
                        // The optimal bitmap width becomes the rectangle width, and the height
                        // comes from setting.Height.
                        var barCodeOptimalSize = _myBarcode.CalculateOptimalBitmapSize(null, 1, 1);
                        var imgRect = new Rectangle(0, 0, barCodeOptimalSize.Width, setting.Height);
                        _myBarcode.BoundingRectangle = imgRect;
                    }

                    // The width is measured after the sizing mode and rectangle are in place, and
                    // the null argument is passed through to the library unchanged.
                    float barcodeWidth=_myBarcode.CalculateBarcodeWidth(null);
                    // Convert.ToDecimal on a float keeps at most seven significant digits, so
                    // 123.456789f becomes 123.4568.
                    decimal width = Convert.ToDecimal(barcodeWidth);
                    return width;                    
                }
            }
            catch (Exception ex)
            {
                // The error is logged under the same source and method names as the drawing path,
                // and the method then returns 0.
                Logger.Error("NotePrinting", "CreateBarcodeNew", ex);
            }
            // Reached for unrecognised types and after any caught exception.
            return 0;
        }
        #endregion

        #region 获取条码编码格式支持的配置项。
        /// <summary>
        /// 获取条码编码格式支持的配置项。
        /// </summary>
        public static List<string> GetBarcodeConfig(string key)
        {
            // A new list is returned on each call, so callers may change it freely.
            List<string> config = new List<string>();
            // The key must be the full type name of one of the two DataMatrix enums, compared
            // exactly.
            switch (key)
            {
                case "TECIT.TBarCode.DataMatrixSize":
                    // Adds the member names in the order Enum.GetValues returns them. These are
                    // the exact strings that the DataMatrix size check in CreateBarcodeNew
                    // accepts.
                    foreach (var x in Enum.GetValues(typeof(DataMatrixSize)))
                    {
                        config.Add(x.ToString());
                    }
                    break;
                case "TECIT.TBarCode.DataMatrixFormat":
                    // These names are the exact strings that the DataMatrix format check in
                    // CreateBarcodeNew accepts.
                    foreach (var x in Enum.GetValues(typeof(DataMatrixFormat)))
                    {
                        config.Add(x.ToString());
                    }
                    break;
                // Any other key, including null, yields an empty list instead of an error.
                default:
                    break;
            }
            return config;
        }
        #endregion
    }
}
