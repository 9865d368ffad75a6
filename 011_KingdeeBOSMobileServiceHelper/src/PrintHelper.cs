/*
 * Public entry point for printing with a stored template. CreateHelper loads one audited,
 * non-forbidden template by number and, optionally, organization, and wraps it in an
 * InnerPrintHelper. The instance methods then create header/footer entities, or build string,
 * barcode, picture and column elements and format each one through that inner helper. The
 * constructor is private, so instances come only from CreateHelper, which always assigns
 * innerHelper.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Mobile.Contract;
using Kingdee.BOS.Mobile.Printer.Common;
using Kingdee.BOS.Mobile.Printer.Entities;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    /// <summary>
    /// 提供打印访问的帮助类
    /// 注意：确保先构建Helper，再操作；不支持对象重用。
    /// </summary>
    public class PrintHelper
    {

        public static PrintHelper CreateHelper(Context ctx, string number, long orgid = 0)
        {
            PrintHelper ph = new PrintHelper();
            DynamicObject formatConfig = null;
            //加载已审核且未禁用的打印格式模板
            string safeNumber = number == null ? null : number.Replace("'", "''");
            // An orgid of 0 adds no organization condition; any other value restricts the filter
            // to FUseOrgId equal to that id.
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter($"FNumber='{safeNumber}' {(orgid == 0 ? "" : string.Format("and FUseOrgId={0}", orgid))} and FDocumentStatus ='C' and FForbidStatus='A'");
            var fcfgs = BusinessDataServiceHelper.Load(ctx, MOB_PrintFormatTemplate, null, filter);
            if (!ListUtils.IsEmpty(fcfgs))
            {
                // If several templates match, only the first one returned is used. With none, the
                // template stays null, so entities come back empty and Format does nothing.
                formatConfig = fcfgs.FirstOrDefault();
            }
            ph.innerHelper = new InnerPrintHelper(formatConfig);
            return ph;
        }
        private PrintHelper()
        {

        }
        private const string MOB_PrintFormatTemplate = "MOB_PrintFormatTemplate";

        /// <summary>
        /// Assigned once by CreateHelper and used by every instance method.
        /// </summary>
        InnerPrintHelper innerHelper = null;


        /// <summary>
        /// 根据模板创建一个打印对象
        /// </summary>
        public PrintEntity CreateEntity()
        {
            return innerHelper.CreatePrintEntity();
        }


        /// <summary>
        /// 格式化打印元素
        /// </summary>
        public void Format(IPrintElement pe)
        {
            innerHelper.FormatPrintElement(pe);
        }





        /// <summary>
        /// 生成需要格式化的字符串打印元素
        /// 元素的Value属性未赋值时，Name属性格式化后为空
        /// </summary>
        public PrintStringEelement GetFormatString(string str)
        {
            // Each GetFormat method constructs the element and then formats it, so its Format
            // picks up "com_" properties and properties prefixed with the element's Name.
            PrintStringEelement pe = new PrintStringEelement(str);
            this.Format(pe);
            return pe;
        }

        /// <summary>
        /// 生成需要格式化的1维码打印元素
        /// </summary>
        public Print1DBarcodeElement GetFormat1DBarcode(string str)
        {
            Print1DBarcodeElement pe = new Print1DBarcodeElement(str);
            this.Format(pe);
            return pe;
        }

        /// <summary>
        /// 生成需要格式化的2维码打印元素
        /// </summary>
        public Print2DBarcodeElement GetFormat2DBarcode(string str)
        {
            Print2DBarcodeElement pe = new Print2DBarcodeElement(str);
            this.Format(pe);
            return pe;
        }


        /// <summary>
        /// 生成需要格式化的图片打印元素
        /// </summary>
        public PrintPictureElement GetFormatPicture(string path)
        {

            PrintPictureElement pe = new PrintPictureElement(path);
            this.Format(pe);
            return pe;
        }


        /// <summary>
        /// 生成需要格式化的多列打印元素
        /// </summary>
        public PrintColumnsElement GetFormatCollumns(string[] strArray)
        {
            // Column elements are formatted with the "str_" prefix plus the per-column arrays
            // taken from the template's column rows.
            PrintColumnsElement pe = new PrintColumnsElement(strArray);
            this.Format(pe);
            return pe;
        }
    }

}
