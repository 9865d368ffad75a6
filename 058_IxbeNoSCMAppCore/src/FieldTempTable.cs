/*
 * Holds the column names of two tables as string constants, so SQL built elsewhere can refer to
 * columns through these names rather than literals. FieldTempTable lists the columns of a
 * temporary table that carries stock rows from bills: organisation, keeper, owner, warehouse,
 * material, lot, dates, quantities and bill identity. FieldBalTable names the inventory balance
 * table T_STK_INVBAL and its columns, including period opening, closing, received and issued
 * quantities. Both classes use the same spelling for shared dimensions, so rows can be matched
 * column for column.
 */
namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 临时表表结构字段列表
    /// </summary>
    public class FieldTempTable
    {
        /// <summary>
        /// Each constant's value is its own name, so it can be used directly as a column name in
        /// SQL text.
        /// </summary>
        public const string FFORMID = "FFORMID";
        public const string FSTOCKORGID = "FSTOCKORGID";
        public const string FUPSTOCKFLAG = "FUPSTOCKFLAG";
        public const string FQTYADDOPTION = "FQTYADDOPTION";
        public const string FKEEPERTYPEID = "FKEEPERTYPEID";
        public const string FKEEPERID = "FKEEPERID";
        public const string FOWNERTYPEID = "FOWNERTYPEID";
        public const string FOWNERID = "FOWNERID";
        public const string FSTOCKID = "FSTOCKID";
        public const string FSTOCKLOCID = "FSTOCKLOCID";
        public const string FMATERIALID = "FMATERIALID";
        public const string FSTOCKSTATUSID = "FSTOCKSTATUSID";
        public const string FAUXPROPID = "FAUXPROPID";
        /// <summary>
        /// The lot, produce date and expiry date columns describe the batch that the stock row
        /// belongs to.
        /// </summary>
        public const string FLOT = "FLOT";
        public const string FPRODUCEDATE = "FPRODUCEDATE";
        public const string FEXPIRYDATE = "FEXPIRYDATE";
        /// <summary>
        /// Base and secondary quantities go in pairs, each with its own unit column (FBASEUNITID,
        /// FSECUNITID).
        /// </summary>
        public const string FBASEQTY = "FBASEQTY";
        public const string FBASEUNITID = "FBASEUNITID";
        public const string FSECQTY = "FSECQTY";
        public const string FSECUNITID = "FSECUNITID";
        public const string FBOMID = "FBOMID";
        public const string FMTONO = "FMTONO";
        public const string FPROJECTNO = "FPROJECTNO";
        public const string FBILLDATE = "FBILLDATE";
        public const string FBILLNO = "FBILLNO";
        public const string FBILLID = "FBILLID";
        public const string FBILLSTATUS = "FBILLSTATUS";
        /// <summary>
        /// The bill columns (date, number, id, status, cancel status) identify which bill produced
        /// each temporary row.
        /// </summary>
        public const string FBILLCANCELSTATUS = "FBILLCANCELSTATUS";
    }

    /// <summary>
    /// Column names of the inventory balance table, one row per balance type and date for each
    /// combination of stock dimensions.
    /// </summary>
    public class FieldBalTable
    {
        public const string TABLENAME = "T_STK_INVBAL";
        public const string FID = "FID"; //库存主键
        public const string FBALTYPE = "FBALTYPE"; //余额类型
        public const string FBALDATE = "FBALDATE"; //余额日期
        public const string FSTOCKORGID = "FSTOCKORGID"; //库存组织
        public const string FOWNERTYPEID = "FOWNERTYPEID"; //货主类型
        public const string FOWNERID = "FOWNERID"; //货主
        public const string FKEEPERTYPEID = "FKEEPERTYPEID"; //保管者类型
        public const string FKEEPERID = "FKEEPERID"; //保管者
        public const string FSTOCKID = "FSTOCKID"; //仓库
        public const string FSTOCKLOCID = "FSTOCKLOCID"; //库位
        public const string FMATERIALID = "FMATERIALID"; //物料
        public const string FBOMID = "FBOMID"; //BOM
        public const string FAUXPROPID = "FAUXPROPID"; //辅助属性
        public const string FMTONO = "FMTONO"; //计划跟踪号
        public const string FPROJECTNO = "FPROJECTNO"; //项目号
        public const string FBASEUNITID = "FBASEUNITID"; //基本单位
        public const string FSECUNITID = "FSECUNITID"; //库存辅单位
        public const string FSTOCKSTATUSID = "FSTOCKSTATUSID"; //库存状态
        public const string FLOT = "FLOT"; //批次
        /// <summary>
        /// The constant is spelled FPRODUCTDATE, but its value "FPRODUCEDATE" is the same column
        /// name as FieldTempTable.FPRODUCEDATE.
        /// </summary>
        public const string FPRODUCTDATE = "FPRODUCEDATE"; //生产日期
        public const string FEXPIRYDATE = "FEXPIRYDATE"; //到期日
        /// <summary>
        /// Closing balance columns hold the period-end quantity in base and secondary units.
        /// </summary>
        public const string FBASEENDQTY = "FBASEENDQTY"; //基本单位期末余额
        public const string FSECENDQTY = "FSECENDQTY"; //库存辅单位期末余额
        public const string FBASEBEGQTY = "FBASEBEGQTY"; //基本单位期初余额
        public const string FSECBEGQTY = "FSECBEGQTY"; //辅单位期初余额
        /// <summary>
        /// The received and issued columns are cumulative totals in both units, kept next to the
        /// opening and closing balances.
        /// </summary>
        public const string FBASERECEIVEQTY = "FBASERECEIVEQTY"; //基本单位累计收料
        public const string FSECRECEIVEQTY = "FSECRECEIVEQTY"; //辅单位累计收料
        public const string FBASESENDQTY = "FBASESENDQTY"; //基本单位累计发料
        public const string FSECSENDQTY = "FSECSENDQTY"; //辅单位累计发料
    }
}
