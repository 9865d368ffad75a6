/*
 * Converts numeric strings from layout attributes into the units the note printer uses, and picks
 * a barcode element class from a barcode type name.
 */
using Kingdee.BOS.Mobile.NotePrinter;
using Kingdee.BOS.Mobile.NotePrinter.Barcode;
using System;

namespace Kingdee.BOS.Mobile.Web.NotePrinter
{
    /// <summary>
    /// string转double
    /// </summary>
    public static class stringex
    {
        /// <summary>
        /// 默认值转换为mm
        /// px = (96/25.4mm)*mm
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ToDoubleByDefaultForpx2mm(this string str)
        {
            // Any string that fails to parse yields 0 instead of throwing, including null, empty
            // or a missing attribute.
            double num;

            if (double.TryParse(str, out num))
            {
                // Scales by 254/96, so an input of 96 becomes 254 and 48 becomes 127.
                return ((num * 254) / 96);
            }

            return 0;
        }

        /// <summary>
        /// pt转换为mm
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ToDoubleBypttomm(this string str)
        {
            // Fixed factor: a FontSize of 10 becomes 35.146.
            double _ratio = 3.5146;

            double num;
            if (double.TryParse(str, out num))
            {
                return (num * _ratio);
            }

            return 0;
        }
    }


    public static class NotePaintCreateBarcodeFactory
    {
        public static NotePaintBarcodeBase GetBarcode(string barCodeType)
        {
            NotePaintBarcodeBase notePaintBarCode = null;
            // Compares exactly against the enum member's name, so only "EAN_8" and "EAN_13" are
            // accepted; case and spelling must match.
            if (barCodeType == NotePrintBarCodeType.EAN_8.ToString())
            {
                notePaintBarCode = new NotePaintEAN_8Element();
            }
            else if (barCodeType == NotePrintBarCodeType.EAN_13.ToString())
            {
                notePaintBarCode = new NotePaintEAN_13Element();
            }
            else
            {
                // Any other name, including null, throws rather than returning null, so callers
                // get no element for unsupported types.
                throw new Exception("未支持");
            }
            return notePaintBarCode;
        }
    }
}
