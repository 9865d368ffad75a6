/*
 * Models one worksheet of a workbook. It keeps sparse sorted arrays of rows and columns, whose
 * rows hold the cells, along with sheet-local defined names, block-dependency records for
 * recalculation, and lazily created option, name-list, chart, title and print objects. Report
 * settings such as period, year, currency and conversion are not held in fields but as text in
 * entries of the Names list, so each such property parses on every read and falls back to a
 * default when the entry's text is empty. Formulas are parsed with a pooled parser borrowed from
 * the workbook's shared dependents object and run with the nested ParserHelper as context. Static
 * helpers convert zero-based indexes to and from A1 or R1C1 names and clamp indexes to the sheet
 * limits, while the nested CellBlockEdit shifts dependencies, rows and columns when an area is
 * inserted or deleted.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.SyveDor.Expr;
using Kingdee.BOS.SyveDor.Util;
using Kingdee.BOS.MeldaRo.Enums;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using FarPoint.Win;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// IntMark and CompareTo both report the sheet's position in its workbook, which is found by
    /// looking up the sheet's current name.
    /// </summary>
    public class KDSheet : IIntMarkEntry, IComparable
    {
        /// <summary>
        /// True when row lies outside 0..ROW_MAX; for example -1 and 1048576 are invalid, while 0
        /// and 1048575 are valid.
        /// </summary>
        public static bool InvalidRow(int row)
        {
            return row < 0 || row > ROW_MAX;
        }

        #region 

        /// <summary>
        /// Created on first access, so every name-backed property below has a list to read from
        /// even on a new sheet.
        /// </summary>
        public KDNameList Names
        {
            get
            {
                if (_kdnames == null)
                {
                    _kdnames = new KDNameList();
                }
                return _kdnames;

            }
        }

        /// <summary>
        /// Created empty on first read; with no setter, callers change the list in place.
        /// </summary>
        public KDChartList Charts
        {
            get
            {
                if (_kdCharts == null)
                {
                    _kdCharts = new KDChartList();
                }
                return _kdCharts;

            }
        }

        /// <summary>
        /// Created empty on first read; with no setter, callers change it in place.
        /// </summary>
        public KDTitleInfo TitleInfo
        {
            get
            {
                if (_kdTitleInfo == null)
                {
                    _kdTitleInfo = new KDTitleInfo();
                }
                return _kdTitleInfo;

            }
        }

        /// <summary>
        /// Unlike the other lazy members this one can be replaced; assigning null makes the next
        /// read create a new empty instance.
        /// </summary>
        public KDPresentation Presentation
        {
            get
            {
                if (_kdPresentation == null)
                {
                    _kdPresentation = new KDPresentation();
                }
                return _kdPresentation;

            }
            set
            {
                this._kdPresentation = value;
            }
        }
        #endregion

        /// <summary>
        /// True when col lies outside 0..COL_MAX, so 65536 columns (indexes 0 to 65535) are valid.
        /// </summary>
        public static bool InvalidCol(int col)
        {
            return col < 0 || col > COL_MAX;
        }


        /// <summary>
        /// Computed on every read by looking the current sheet name up in the workbook, so it
        /// follows renames and reordering; the setter always throws KeyNotFoundException with a
        /// localized message, so the mark cannot be assigned.
        /// </summary>
        public int IntMark
        {
            get
            {
                return _book.GetSheetIndexByName(this._sheetName);
            }
            set
            {
                throw new KeyNotFoundException(ResManager.LoadKDString("不支持", "002410030020862", SubSystemType.GARTEDOR));
            }
        }

        #region 属性

        /// <summary>
        /// 报表顺序号
        /// </summary>
        public int FIndex
        {
            get
            {
                // Returns the cached position without computing it: -1 after construction and
                // after UpdateSheetIndex, until GetIndex (called from CompareTo) fills it in.
                return this._index;
            }
        }

        /// <summary>
        /// 报表期间
        /// </summary>
        public int FPeriod
        {
            get
            {
                // An empty entry means the period has not been set and reads as -1; any other text
                // is parsed with Convert.ToInt32, which throws on non-numeric text.
                if (this.Names["FPeriod", true].RefersTo == "")
                {
                    return -1;
                }
                return Convert.ToInt32(this.Names["FPeriod", true].RefersTo);
            }
            set
            {
                // Stored as decimal text, which the getter parses back.
                this.Names["FPeriod", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 报表日期
        /// </summary>
        public DateTime FDay
        {
            get
            {
                // Missing, blank or pre-1900 values all read back as 1 January 1900, so callers
                // never see an earlier date; the stored text is converted once for the test and
                // again for the result.
                if ((ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Names["FDay", true].RefersTo)) || Convert.ToDateTime(this.Names["FDay", true].RefersTo) < new DateTime(1900, 1, 1))
                {
                    return new DateTime(1900, 1, 1);
                }
                return Convert.ToDateTime(this.Names["FDay", true].RefersTo);
            }
            set
            {
                // Written as DateTime.ToString text, which the getter converts back with
                // Convert.ToDateTime.
                this.Names["FDay", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 报表年度
        /// </summary>
        public int FYear
        {
            get
            {
                // Unset reads as -1, the same marker FPeriod uses, which KWYear checks before
                // falling back to the current year.
                if (this.Names["FYear", true].RefersTo == "")
                {
                    return -1;
                }
                return Convert.ToInt32(this.Names["FYear", true].RefersTo);
            }
            set
            {
                this.Names["FYear", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 报表期间类型
        /// </summary>
        public GARTEDOREnums.enuCycle FCycleID
        {
            get
            {
                // An empty entry maps to enuCycle.None; otherwise the stored integer is cast to
                // the enum, and a cast accepts any integer whether or not it names a defined
                // member.
                if (this.Names["FCycleID", true].RefersTo == "")
                {
                    return GARTEDOREnums.enuCycle.None;
                }
                return (GARTEDOREnums.enuCycle)Convert.ToInt32(this.Names["FCycleID", true].RefersTo);
            }
            set
            {
                // Stored as the enum's integer value rather than its name, to match the cast in
                // the getter.
                this.Names["FCycleID", true].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        ///  报表内码ID
        /// </summary>
        public Guid FRptID
        {
            get
            {
                // An empty entry reads as Guid.Empty; a non-empty entry must be valid Guid text,
                // or the Guid constructor throws.
                if (this.Names["FRptID", true].RefersTo != "")
                {
                    return new Guid(this.Names["FRptID"].RefersTo);
                }
                return Guid.Empty;
            }
            set
            {
                // Guid.Empty is written as empty text, which the getter turns back into
                // Guid.Empty, so the unset state has a single stored form.
                if (value == Guid.Empty)
                {
                    this.Names["FRptID", true].RefersTo = "";
                    return;
                }
                this.Names["FRptID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// KDS报表模板页签
        /// </summary>
        public Guid FSheetID
        {
            get
            {
                // Uses the same encoding as FRptID: empty text stands for Guid.Empty in both
                // directions.
                if (this.Names["FSheetID", true].RefersTo != "")
                {
                    return new Guid(this.Names["FSheetID"].RefersTo);
                }
                return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                {
                    this.Names["FSheetID", true].RefersTo = "";
                    return;
                }
                this.Names["FSheetID", true].RefersTo = value.ToString();
            }
        }
        /// <summary>
        ///  KDS报表模板页签名称
        /// </summary>
        public string FName
        {
            get
            {
                // Alias of SheetName, so assigning it also goes through the workbook's name
                // adjustment in SheetName's setter.
                return SheetName;
            }
            set
            {
                SheetName = value;
            }
        }



        /// <summary>
        /// KDS报表模板页签币别ID
        /// </summary>
        public long FCurrencyID
        {
            get
            {
                // Unset reads as -1; stored text is parsed as an Int32 and returned as a long.
                if (this.Names["FCurrencyID", true].RefersTo == "")
                {
                    return -1;
                }
                return Convert.ToInt32(this.Names["FCurrencyID", true].RefersTo);
            }
            set
            {
                this.Names["FCurrencyID", true].RefersTo = value.ToString();
            }
        }


        /// <summary>
        /// KDS页签的类型，Normal ＝ 1 普通页签 Sample = 2 范例页签 Temp = 3临时页签
        /// </summary>
        public GARTEDOREnums.enuSheetType FSheetType
        {
            get
            {
                // Unset reads as Normal, so a sheet without this entry behaves as an ordinary
                // sheet.
                if (this.Names["FSheetType", true].RefersTo == "")
                {
                    return GARTEDOREnums.enuSheetType.Normal;
                }
                return (GARTEDOREnums.enuSheetType)Convert.ToInt32(this.Names["FSheetType", true].RefersTo);
            }
            set
            {
                this.Names["FSheetType", true].RefersTo = ((int)value).ToString();
            }
        }

        /// <summary>
        /// KDS报表模板范例页签内码
        /// </summary>
        public Guid FSampleID
        {
            get
            {
                // Same encoding as FRptID: empty text reads and writes as Guid.Empty.
                if (this.Names["FSampleID", true].RefersTo != "")
                {
                    return new Guid(this.Names["FSampleID"].RefersTo);
                }
                return Guid.Empty;
            }
            set
            {
                if (value == Guid.Empty)
                {
                    this.Names["FSampleID", true].RefersTo = "";
                    return;
                }
                this.Names["FSampleID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// KDS报表模板页签指标ID
        /// </summary>
        public int FItemID
        {
            get
            {
                // Unset reads as -1.
                if (this.Names["FItemID", true].RefersTo == "")
                {
                    return -1;
                }
                return Convert.ToInt32(this.Names["FItemID", true].RefersTo);
            }
            set
            {
                this.Names["FItemID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// KDS报表模板页签指标类别id
        /// </summary>                        
        public int FItemClassID
        {
            get
            {
                // Unset reads as -1.
                if (this.Names["FItemClassID", true].RefersTo == "")
                {
                    return -1;
                }
                return Convert.ToInt32(this.Names["FItemClassID", true].RefersTo);
            }
            set
            {
                this.Names["FItemClassID", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// KDS报表模板是否汇总表
        /// </summary>
        public bool FIsSummaryTSheet
        {
            get
            {
                // Unset reads as false. The setter stores bool.ToString text ("True"/"False"),
                // which Convert.ToBoolean accepts back; any other text throws.
                if (this.Names["FIsSummaryTSheet", true].RefersTo == "")
                {
                    return false;
                }
                return Convert.ToBoolean(this.Names["FIsSummaryTSheet", true].RefersTo);
            }
            set
            {
                this.Names["FIsSummaryTSheet", true].RefersTo = value.ToString();
            }
        }




        /// <summary>
        /// 币别单位
        /// </summary>
        public long FCurrUnit
        {
            get
            {
                // Unset reads as 1, unlike the other numeric entries here, which default to -1.
                if (this.Names["FCurrUnit", true].RefersTo == "")
                {
                    return 1;
                }
                return Convert.ToInt32(this.Names["FCurrUnit", true].RefersTo);
            }
            set
            {
                this.Names["FCurrUnit", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool FIsVisible
        {
            get
            {
                // Unset reads as true, so a sheet is visible unless the entry explicitly holds
                // False.
                if (this.Names["FIsVisible", true].RefersTo == "")
                {
                    return true;
                }
                return Convert.ToBoolean(this.Names["FIsVisible", true].RefersTo);
            }
            set
            {
                this.Names["FIsVisible", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 是否锁定
        /// </summary>
        public bool FIsLocked
        {
            get
            {
                // Unset reads as false.
                if (this.Names["FIsLocked", true].RefersTo == "")
                {
                    return false;
                }
                return Convert.ToBoolean(this.Names["FIsLocked", true].RefersTo);
            }
            set
            {
                this.Names["FIsLocked", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 重算标志
        /// </summary>
        public bool KWReCalc
        {
            get
            {
                // Unset reads as false.
                if (this.Names["KWReCalc", true].RefersTo == "")
                {
                    return false;
                }
                return Convert.ToBoolean(this.Names["KWReCalc", true].RefersTo);
            }
            set
            {
                this.Names["KWReCalc", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 是否转换
        /// </summary>
        public bool KWConvert
        {
            get
            {
                // Unset reads as false.
                if (this.Names["KWConvert", true].RefersTo == "")
                {
                    return false;
                }
                return Convert.ToBoolean(this.Names["KWConvert", true].RefersTo);
            }
            set
            {
                this.Names["KWConvert", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// 汇率运算符号
        /// </summary>
        public string KWConvertOper
        {
            get
            {
                // Empty text reads as "MUL"; any other stored text is returned as is, without a
                // check against a fixed set of operators.
                if ((this.Names["KWConvertOper", true].RefersTo.Length == 0))
                {
                    return "MUL";
                }
                return this.Names["KWConvertOper", true].RefersTo;
            }
            set
            {
                this.Names["KWConvertOper", true].RefersTo = value;
            }
        }

        /// <summary>
        /// 转换汇率
        /// </summary>
        public decimal KWConvertFactor
        {
            get
            {
                // Unset reads as 1. Stored text is parsed as a decimal under the current culture;
                // for example "6.5" gives 6.5 where '.' is the decimal separator.
                if (this.Names["KWConvertFactor", true].RefersTo == "")
                {
                    return 1;
                }
                return Convert.ToDecimal(this.Names["KWConvertFactor", true].RefersTo);
            }
            set
            {
                this.Names["KWConvertFactor", true].RefersTo = value.ToString();
            }
        }


        /// <summary>
        /// 控制位
        /// </summary>
        public bool KWControlBit
        {
            get
            {
                // Unset reads as false.
                if (this.Names["KWControlBit", true].RefersTo == "")
                {
                    return false;
                }
                return Convert.ToBoolean(this.Names["KWControlBit", true].RefersTo);
            }
            set
            {
                this.Names["KWControlBit", true].RefersTo = value.ToString();
            }
        }


        /// <summary>
        /// 精度
        /// </summary>
        public int KWRoundBit
        {
            get
            {
                // Unset reads as 2.
                if (this.Names["KWRoundBit", true].RefersTo == "")
                {
                    return 2;
                }
                return Convert.ToInt32(this.Names["KWRoundBit", true].RefersTo);
            }
            set
            {
                this.Names["KWRoundBit", true].RefersTo = value.ToString();
            }
        }


        /// <summary>
        /// 含外币核算
        /// </summary>
        public bool KWIncludeVoucher
        {
            get
            {
                // Unset reads as false.
                if (this.Names["KWIncludeVoucher", true].RefersTo == "")
                {
                    return false;
                }
                return Convert.ToBoolean(this.Names["KWIncludeVoucher", true].RefersTo);
            }
            set
            {
                this.Names["KWIncludeVoucher", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// GARTEDORCurrency
        /// </summary>
        public string KWCurrency
        {
            get
            {
                // Raw entry text with no default; whatever the entry holds is returned.
                return this.Names["KWCurrency", true].RefersTo;
            }
            set
            {
                this.Names["KWCurrency", true].RefersTo = value;
            }
        }

        /// <summary>
        /// GARTEDORBeginPeriod
        /// </summary>
        public int KWBeginPeriod
        {
            get
            {
                // When unset, falls back to FPeriod if it is positive, otherwise to the current
                // month; for example, with FPeriod unset (-1) in March this reads 3. The fallback
                // is worked out on each read and never written back.
                if (this.Names["KWBeginPeriod", true].RefersTo == "")
                {
                    if (FPeriod > 0)
                    {
                        return FPeriod;
                    }
                    return DateTime.Now.Month;
                }
                return Convert.ToInt32(this.Names["KWBeginPeriod", true].RefersTo);
            }
            set
            {
                this.Names["KWBeginPeriod", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// GARTEDOREndPeriod
        /// </summary>
        public int KWEndPeriod
        {
            get
            {
                // Uses the same fallback chain as KWBeginPeriod, so an unset begin period and an
                // unset end period read the same value.
                if (this.Names["KWEndPeriod", true].RefersTo == "")
                {
                    if (FPeriod > 0)
                    {
                        return FPeriod;
                    }
                    return DateTime.Now.Month;
                }
                return Convert.ToInt32(this.Names["KWEndPeriod", true].RefersTo);
            }
            set
            {
                this.Names["KWEndPeriod", true].RefersTo = value.ToString();
            }
        }



        /// <summary>
        /// GARTEDORYear
        /// </summary>
        public int KWYear
        {
            get
            {
                // When unset, uses FYear if it is positive, otherwise the current calendar year;
                // nothing is stored.
                if (this.Names["KWYear", true].RefersTo == "")
                {
                    if (FYear > 0)
                    {
                        return FYear;
                    }
                    return DateTime.Now.Year;
                }
                return Convert.ToInt32(this.Names["KWYear", true].RefersTo);
            }
            set
            {
                this.Names["KWYear", true].RefersTo = value.ToString();
            }
        }

        /// <summary>
        /// GARTEDORDsn
        /// </summary>
        public string KWDsn
        {
            get
            {
                // Raw entry text with no default.
                return this.Names["KWDsn", true].RefersTo;
            }
            set
            {
                this.Names["KWDsn", true].RefersTo = value;
            }
        }

        /// <summary>
        /// GARTEDORServer
        /// </summary>
        public string KWServer
        {
            get
            {
                // Raw entry text with no default.
                return this.Names["KWServer", true].RefersTo;
            }
            set
            {
                this.Names["KWServer", true].RefersTo = value;
            }
        }

        #endregion

        /// <summary>
        /// Returns false for null or empty names and for names containing any of * \ ? / [ ] or :.
        /// For example, "Q1:Q2" is rejected while "Q1 Q2" passes. Length and uniqueness are not
        /// checked here.
        /// </summary>
        public static bool CheckSheetName(string name)
        {
            if (name == null || name.Length < 1)
            {
                return false;
            }
            // Each alternative has the form .*X.* for one forbidden character, so a match anywhere
            // in the name rejects it.
            string pattern = "(.*\\*.*)|(.*\\\\.*)|(.*\\?.*)|(.*\\/.*)|(.*\\[.*)|(.*\\].*)|(.*\\:.*)";
            if (Regex.IsMatch(name, pattern))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Column part first, then row part, each with its own '$' flag; for example, row 0, col 0
        /// with absRow true and absCol false gives "A$1", and row 4, col 27 with both flags gives
        /// "$AB$5".
        /// </summary>
        public static string GetCellA1Name(int row, int col, bool absRow, bool absCol)
        {
            return GetColumnName(col, 0, true, absCol) + GetRowName(row, 0, true, absRow);
        }

        /// <summary>
        /// A single cell collapses to one reference; otherwise the two corners are joined by ':'.
        /// For example, (0,0,2,1,false) gives "A1:B3". The abs flag applies to rows and columns of
        /// both corners.
        /// </summary>
        public static string GetCellA1Name(int row, int col, int row2, int col2, bool abs)
        {
            if (row == row2 && col == col2)
            {
                return GetCellA1Name(row, col, abs, abs);
            }
            return GetCellA1Name(row, col, abs, abs) + ":" + GetCellA1Name(row2, col2, abs, abs);
        }

        /// <summary>
        /// In A1 style the zero-based index becomes bijective base-26 letters. The last letter is
        /// col % 26, and each higher letter is col % 26 - 1, borrowing one from the quotient when
        /// that is negative. Traces: 0 gives A, 25 gives Z, 26 gives AA, 701 gives ZZ, 702 gives
        /// AAA.
        /// </summary>
        public static string GetColumnName(int col, int baseIndex, bool bA1Style, bool abs)
        {
            StringBuilder name = new StringBuilder();
            if (bA1Style)
            {
                name.Append((char)('A' + col % 26));
                col /= 26;
                for (; col > 0; col /= 26)
                {
                    int digit = col % 26 - 1;
                    // For 701 the quotient is 26, and 26 % 26 - 1 is -1, so col drops to 25 and
                    // the digit becomes 25 (Z); then 25 / 26 ends the loop.
                    if (digit < 0)
                    {
                        col += digit;
                        digit += 26;
                    }
                    name.Insert(0, (char)('A' + digit));
                }
                if (abs)
                {
                    // The '$' goes before all the letters, so an absolute column 27 renders as
                    // $AB.
                    name.Insert(0, '$');
                }
            }
            else
            {
                // In R1C1 style an absolute column is C with the one-based number (col 4 gives
                // C5). A relative column is C followed by its bracketed offset from baseIndex (col
                // 5 with base 3 gives C[2]), or a bare C when the offset is zero.
                name.Append('C');
                if (abs)
                {
                    name.Append(col + 1);
                }
                else if (col != baseIndex)
                {
                    name.Append('[');
                    name.Append(col - baseIndex);
                    name.Append(']');
                }
            }
            return name.ToString();
        }

        /// <summary>
        /// Inverse of the A1 letter encoding. Letters are read right to left with weights 1, 26,
        /// 676 and so on, each counting 1 to 26, and the total is reduced by one to be zero-based:
        /// "AA" gives 1*26 + 1 - 1 = 26. Any character below 'A' or above 'z', such as a digit or
        /// '$', makes the result -1, and an empty string also yields -1 because only the final
        /// decrement runs.
        /// </summary>
        public static int GetColumnIndexByName(string name)
        {
            int index = 0;
            char[] chars = name.ToCharArray();
            int weight = 1;
            char first = 'A';
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                int ch = chars[i];
                if (ch < first || ch > 'z')
                {
                    return -1;
                }
                index += (ch - first + 1) * weight;
                weight *= 26;
            }
            index--;
            return index;
        }

        /// <summary>
        /// A1 style writes the one-based row number with an optional '$' (row 0 absolute gives $1).
        /// R1C1 style follows the same absolute, offset and bare rules as GetColumnName, with R
        /// instead of C.
        /// </summary>
        public static string GetRowName(int row, int baseIndex, bool bA1Style, bool abs)
        {
            StringBuilder name = new StringBuilder();
            if (bA1Style)
            {
                if (abs)
                {
                    name.Append('$');
                }
                name.Append(row + 1);
            }
            else
            {
                name.Append('R');
                if (abs)
                {
                    name.Append(row + 1);
                }
                else if (row != baseIndex)
                {
                    name.Append('[');
                    name.Append(row - baseIndex);
                    name.Append(']');
                }
            }
            return name.ToString();
        }

        /// <summary>
        /// Last valid zero-based row and column indexes; they bound InvalidRow and InvalidCol, the
        /// clamps in GetValidRow and GetValidCol, and the whole-sheet ranges and iterators.
        /// </summary>
        public static readonly int ROW_MAX = 1048575;
        public static readonly int COL_MAX = 65535;

        /// <summary>
        /// Named boolean values that make call sites readable: each pair names true and false for
        /// one kind of flag argument, such as descending order or row direction; ASCENT is false
        /// because it is passed as bDescend.
        /// </summary>
        public static readonly bool ASCENT = false;
        public static readonly bool DESCENT = true;
        public static readonly bool CELLOBJECT = false;
        public static readonly bool CONTENT = true;
        public static readonly bool CREATE = true;
        public static readonly bool NOT_CREATE = false;
        public static readonly bool ROW = true;
        public static readonly bool COL = false;
        public static readonly bool INSERT = true;
        public static readonly bool DELETE = false;
        public static readonly bool DIR_Y = true;
        public static readonly bool DIR_X = false;
        public static readonly bool UPDATE = true;
        public static readonly bool NOT_UPDATE = false;

        /// <summary>
        /// Default sizes before scaling; DefRowHeight, DefColWidth, ColHeaderHeight and
        /// RowHeaderWidth multiply them by SheetOption.Scale.
        /// </summary>
        private int _defRowHeight = 19;
        private int _defColWidth = 72;
        private int _rowHeaderWidth = 45;
        private int _colHeaderHeight = 20;

        /// <summary>
        /// Stored lower bounds for ExpandedCols and ExpandedRows, which never report less than the
        /// highest existing index plus one.
        /// </summary>
        private int _ExpandedCols;
        private int _ExpandedRows;
        private SheetOption _sheetOption;
        private GARTEDORWorkBook _book;
        /// <summary>
        /// Cached workbook position; -1 means not yet computed. GetIndex fills it in and
        /// UpdateSheetIndex clears it.
        /// </summary>
        private int _index;
        private string _sheetName;
        /// <summary>
        /// Cached formula form of the sheet name; a rename sets it to null so SyntaxName rebuilds
        /// it.
        /// </summary>
        private string _syntaxName;
        private ParserHelper _parserHelper;
        private bool _bEnableCalculation;

        /// <summary>
        /// Shared with the workbook (taken from book.Deps in the constructor), unlike the block
        /// dependencies and names below, which belong to this sheet alone.
        /// </summary>
        private Dependents _deps;
        private SortedCellBlockNodeArray _blockDeps;
        private SortedNamedObjectNodeArray _names;

        /// <summary>
        /// Sparse sorted storage: only rows and columns that have been created appear, kept in
        /// order of their index.
        /// </summary>
        private SortedRowArray _rows;
        private SortedColumnArray _cols;
        private KDNameList _kdnames;
        private KDChartList _kdCharts;
        private KDTitleInfo _kdTitleInfo;
        private KDPresentation _kdPresentation;
        private string _style;
        private PrintSystem _ps;

        #region 构造函数

        /// <summary>
        /// book must be non-null, because its Deps and the name array's construction read it. The
        /// index starts at -1, calculation starts enabled, and every per-sheet collection starts
        /// empty.
        /// </summary>
        public KDSheet(GARTEDORWorkBook book, string name)
        {
            this._book = book;
            this._sheetName = name;
            this._index = -1;
            this._bEnableCalculation = true;
            this._deps = book.Deps;
            this._blockDeps = new SortedCellBlockNodeArray();
            this._names = new SortedNamedObjectNodeArray(_book);
            _parserHelper = new ParserHelper(this);
            this._rows = new SortedRowArray();
            this._cols = new SortedColumnArray();


        }

        /// <summary>
        /// 获取KDSheet的副本
        /// </summary>
        /// <returns></returns>
        public KDSheet GetCopy()
        {
            // The copy shares the workbook and name and takes the sheet options, calculation flag
            // and default row and column sizes. It starts with the constructor's new empty rows,
            // columns, names and block dependencies, so no cells carry over, and it is not added
            // to the workbook here.
            KDSheet newSheet = new KDSheet(this._book, this._sheetName);
            newSheet.SheetOption.CopyFrom(this.SheetOption);
            newSheet._bEnableCalculation = this._bEnableCalculation;
            newSheet._defRowHeight = this._defRowHeight;
            newSheet._defColWidth = this._defColWidth;
            return newSheet;
        }

        #endregion

        public KDCell GetFirstCell(CellBlock cb, bool bCreateIfEmpty)
        {
            // Returns the cell at the block's top-left corner, creating it only when
            // bCreateIfEmpty is true; otherwise the result is null if that row or cell does not
            // exist yet.
            return this.GetCell(cb._row, cb._col, bCreateIfEmpty);
        }

        public string SheetName
        {
            get
            {
                return this._sheetName;
            }
            set
            {
                // Assigning the current name does nothing. Otherwise the workbook's
                // GetNewSheetName decides the name actually used, which may differ from value, and
                // the cached SyntaxName is cleared only when that name differs from the current
                // one.
                if (this._sheetName == value)
                {
                    return;
                }
                string container = this._book.GetNewSheetName(value, true);
                if (string.Compare(this._sheetName, container) != 0)
                {
                    this._sheetName = container;
                    _syntaxName = null;

                }
            }
        }

        public bool EnableCalculation
        {
            get
            {
                return this._bEnableCalculation;
            }
            set
            {
                if (this._bEnableCalculation != value)
                {
                    this._bEnableCalculation = value;
                }
            }
        }

        public KDRow GetRow(int row, bool bCreateIfEmpty)
        {
            KDRow obj = null;
            // A non-negative search result is the position of an existing row. A negative result
            // means the row is absent, and that same negative value is passed to Insert as the
            // position. With bCreateIfEmpty false a missing row returns null, not a blank row.
            int num = this._rows.Search(row);
            if (num >= 0)
            {
                obj = this._rows.GetAt(num);
            }
            else if (bCreateIfEmpty)
            {
                obj = new KDRow(this, row);
                this._rows.Insert(obj, num);
            }
            return obj;
        }

        public string SyntaxName
        {
            get
            {
                if (_syntaxName == null)
                {
                    // Names containing a space are wrapped in single quotes, so "Sheet 1" becomes
                    // 'Sheet 1' while "Sheet1" stays bare; only a space triggers the quoting. The
                    // result is cached until SheetName changes.
                    if (this._sheetName.IndexOf(' ') >= 0)
                    {
                        _syntaxName = '\'' + _sheetName + '\'';
                    }
                    else
                    {
                        _syntaxName = _sheetName;
                    }
                }
                return this._syntaxName;
            }
        }

        public int SheetIndex
        {
            get
            {
                // Looked up by name on every call, unlike FIndex, which returns the cached value.
                return _book.GetSheetIndexByName(this._sheetName);
            }
        }

        public SheetOption SheetOption
        {
            get
            {
                // Created on first access with this sheet as its owner.
                if (_sheetOption == null)
                {
                    _sheetOption = new SheetOption(this);

                }
                return this._sheetOption;
            }
        }

        private RowsIterator GetRowsIterator(int row, int row2, bool bDescend)
        {
            // Visits existing rows between row and row2; CellBlockEdit uses it to shift or remove
            // cells one row at a time.
            return new RowsIterator(this, row, row2, bDescend);
        }

        public int GetMaxRowIndex()
        {
            // Takes the larger of the highest existing row and the Row2 of the merge block at the
            // last position in the merger, so a merged area extending below the last populated row
            // still counts; only that one block is consulted.
            int maxRow = this._rows.GetMaxIntMark();
            MergeBlocks merger = this.SheetOption.Merger;
            int size = merger.Size;
            if (size > 0)
            {
                maxRow = Math.Max(maxRow, merger.GetBlock(size - 1).Row2);
            }
            return maxRow;
        }

        public int GetMaxColIndex()
        {
            // Same rule as GetMaxRowIndex for columns, using Col2 of the last merge block.
            int maxCol = this._cols.GetMaxIntMark();
            MergeBlocks merger = this.SheetOption.Merger;
            int size = merger.Size;
            if (size > 0)
            {
                maxCol = Math.Max(maxCol, merger.GetBlock(size - 1).Col2);
            }
            return maxCol;
        }


        /// <summary>
        /// 1->A (0 ASII)
        /// </summary>

        public static string GetCellA1Name(CellBlock cb, bool abs)
        {
            // Renders a block as an A1 address through the corner-based overload; for example, a
            // block from (1,0) to (1,0) gives A2, and one from (0,0) to (9,3) gives A1:D10.
            return GetCellA1Name(cb._row, cb._col, cb._row2, cb._col2, abs);
        }

        public GARTEDORWorkBook Book
        {
            get
            {
                return _book;
            }
            set
            {
                _book = value;
            }
        }

        public KDSheet GetSheetByName(string sheetName)
        {
            // A negative index means no sheet has that name, in which case ExprErr.goError is
            // called with BadReference and the name before the lookup by index.
            int sheetIndex = _book.GetSheetIndexByName(sheetName);
            if (sheetIndex < 0)
            {
                ExprErr.goError(ExprErr.BadReference, sheetName);
            }
            return _book.GetSheet(sheetIndex);
        }


        public void Queue()
        {
            // Empty names are removed first. Then each content cell across the whole sheet,
            // visited in ascending order, is queued on the dependents object shared with the
            // workbook.
            _names.RemoveEmptyName();

            Dependents dependents = GetDeps();

            ICellsIterator iterator = GetCellsIterator(null, ASCENT, true);
            while (iterator.MoveNext())
            {
                ((KDCell)iterator.Current).Queue(dependents);
            }
        }

        public ICellsIterator GetCellsIterator(CellBlock cb, bool bDescend, bool forContentCell)
        {
            // A null block means the whole sheet, 0..ROW_MAX by 0..COL_MAX; in both cases
            // forContentCell picks ContentCellsIterator over CellsIterator.
            if (cb == null)
            {
                if (forContentCell)
                {
                    return new ContentCellsIterator(this, 0, 0, ROW_MAX, COL_MAX, bDescend);
                }
                return new CellsIterator(this, 0, 0, ROW_MAX, COL_MAX, bDescend);
            }
            if (forContentCell)
            {
                return new ContentCellsIterator(this, cb, bDescend);
            }
            return new CellsIterator(this, cb, bDescend);
        }

        public NamedObjectNode GetNamedObject(string name, bool lookBook)
        {
            // Sheet-local names win. The workbook's names are searched only when lookBook is true
            // and no local name matched, so a local name hides a workbook name of the same
            // spelling; the result is null when neither has it.
            NamedObjectNode node = _names.Search(name);
            if (node == null)
            {
                if (lookBook)
                {
                    node = this._book.NameObjects.Search(name);
                }
            }
            return node;
        }

        public KDColumn GetColumn(int col, bool bCreateIfEmpty)
        {
            KDColumn column = null;
            // Same search-or-insert pattern as GetRow: a negative search result means absent and
            // is passed to Insert as the position.
            int num = this._cols.Search(col);
            if (num >= 0)
            {
                column = (KDColumn)_cols.GetAt(num);
            }
            else if (bCreateIfEmpty)
            {
                column = new KDColumn(this, col);
                this._cols.Insert(column, num);
            }
            return column;
        }

        public SortedRowArray GetRows()
        {
            return this._rows;
        }

        public SortedColumnArray GetCols()
        {
            return this._cols;
        }

        internal void UpdateSheetIndex()
        {
            // Clears the cached position so that the next GetIndex looks it up again by name;
            // without it, CompareTo and FIndex keep the first position found.
            this._index = -1;
        }

        /// <summary>
        /// Unscaled default; DefRowHeight applies the scale.
        /// </summary>
        public int OriginalDefRowHeight
        {
            get
            {
                return this._defRowHeight;
            }
            set
            {
                this._defRowHeight = value;
            }
        }
        public int DefRowHeight
        {
            get
            {
                // Scaled, then truncated by the int cast: with the default of 19 and a scale of
                // 1.5 this gives 28.
                return (int)(this._defRowHeight * this.SheetOption.Scale);
            }
        }

        public int DefColWidth
        {
            get
            {
                // Scaled, then truncated: with the default of 72 and a scale of 0.75 this gives
                // 54.
                return (int)(this._defColWidth * this.SheetOption.Scale);
            }
        }

        public int OriginalDefColWidth
        {
            get
            {
                return this._defColWidth;
            }
            set
            {
                this._defColWidth = value;
            }
        }

        public int ColHeaderHeight
        {
            get
            {
                // The base of 20 has no setter, so only the scale changes this value.
                return (int)(this._colHeaderHeight * this.SheetOption.Scale);
            }
        }

        public int RowHeaderWidth
        {
            get
            {
                // The base of 45 has no setter; at scale 2 this gives 90.
                return (int)(this._rowHeaderWidth * this.SheetOption.Scale);
            }

        }

        public string Style
        {
            get
            {
                return this._style;
            }
            set
            {
                this._style = value;
            }
        }

        public PrintSystem PrintSystem
        {
            get
            {
                // Created on first access.
                if (_ps == null)
                {
                    _ps = new PrintSystem();
                }
                return _ps;
            }
        }
        /// <summary>
        /// Orders sheets by workbook first and then by position. The same reference is equal, and
        /// any non-KDSheet argument, including null, gives -1. A sheet with no workbook sorts
        /// before one that has a workbook, two sheets without one tie on that step, and otherwise
        /// the workbooks' own CompareTo decides. Positions from GetIndex are compared only when the
        /// books tie; for example, index 1 against index 3 gives -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (this == obj)
            {
                return 0;
            }
            int num = -1;
            if (obj is KDSheet)
            {
                KDSheet sheet = (KDSheet)obj;
                if (this._book == null)
                {
                    num = (sheet._book == null) ? 0 : -1;
                }
                else
                {
                    num = (sheet._book == null) ? 1 : this._book.CompareTo(sheet._book);
                }
                if (num == 0)
                {
                    int index = this.GetIndex();
                    int otherIndex = sheet.GetIndex();
                    num = (index < otherIndex) ? -1 : ((index > otherIndex) ? 1 : 0);
                }
            }
            return num;
        }

        private int GetIndex()
        {
            // A negative lookup result is stored but still counts as not cached, so the next call
            // searches again.
            if (this._index < 0)
            {
                this._index = _book.GetSheetIndexByName(this._sheetName);
            }
            return this._index;
        }

        public Dependents GetDeps()
        {
            // This is the object shared with the workbook, so queueing through it affects
            // recalculation for the whole workbook.
            return this._deps;
        }

        /// <summary>
        /// Dependency records for cell blocks on this sheet; CellBlockEdit shifts them on insert
        /// and delete.
        /// </summary>
        public SortedCellBlockNodeArray BlockDeps
        {
            get
            {
                return this._blockDeps;
            }
        }

        public bool IsEnableCalculation()
        {
            return this._bEnableCalculation;
        }

        public SortedNamedObjectNodeArray NameObjects
        {
            get
            {
                return this._names;
            }
        }

        public int ExpandedCols
        {
            get
            {
                // Never less than the highest existing column index plus one: with columns up to
                // index 9 and a stored value of 5 it reads 10, and with a stored value of 20 it
                // reads 20.
                return Math.Max(_ExpandedCols, _cols.GetMaxIntMark() + 1);
            }
            set
            {
                this._ExpandedCols = value;
            }
        }

        public int ExpandedRows
        {
            get
            {
                // Same rule as ExpandedCols, using the highest existing row index plus one.
                return Math.Max(_ExpandedRows, _rows.GetMaxIntMark() + 1);
            }
            set
            {
                this._ExpandedRows = value;
            }
        }

        public Variant CalcFormula(string formula)
        {
            Variant result = Variant.emptyVariant;
            // An empty formula returns Variant.emptyVariant without parsing. Otherwise the text is
            // parsed by GetExpr and run with the shared stack buffer and this sheet's ParserHelper
            // as context.
            if (formula != "")
            {

                result = GetExpr(formula).Execute(GetDeps().GetStackBuffer(), this._parserHelper);
            }
            return result;
        }

        public Expr.Expr GetExpr(string formula)
        {
            Expr.Expr expr = null;
            // Borrows a parser from the pool in the shared dependents and sets its A1 or R1C1 mode
            // from the dependents' IsA1Style. The finally block returns the parser to the pool
            // even when Parse throws. The returned expression can still carry a syntax error,
            // which callers check through IsSyntaxError.
            Dependents.ParserBuffer parserBuffer = GetDeps().GetParserBuffer();
            Parser parser = parserBuffer.GetInstance();
            try
            {
                parser.IsA1Style = _deps.IsA1Style;
                parser.Parse(_parserHelper, formula);
                expr = parser.GetExpr();
            }
            finally
            {
                parserBuffer.Recycle(parser);
            }
            return expr;
        }
        public CellBlockNode SetDependent(ICalculable refer, CellBlockNode cbReferTo)
        {
            // Records in this sheet's block dependency array that refer depends on the block, and
            // returns the node that array keeps for it.
            return this._blockDeps.SetDependent(refer, cbReferTo);
        }

        public NamedObjectNode SetDependent(ICalculable refer, NamedObjectNode referTo)
        {
            // Local names are registered in this sheet's array and all others in the workbook's
            // array, matching where GetNamedObject searches for them.
            SortedNamedObjectNodeArray nodes = referTo.IsLocal() ? this._names : this._book.NameObjects;
            return nodes.SetDependent(refer, referTo);
        }

        public KDCell GetCell(int row, int col, bool bCreateIfEmpty = false)
        {
            // Lookup only by default. With bCreateIfEmpty true both the row and the cell are
            // created as needed; with false, a missing row returns null before any cell search.
            KDRow row2 = GetRow(row, bCreateIfEmpty);
            if (row2 != null)
            {
                return row2.GetCell(col, bCreateIfEmpty);
            }
            return null;
        }


        public Range GetRange(int row, int col, int row2, int col2)
        {
            // Every GetRange overload ends here or in the block-array form, building a Range over
            // the workbook and this sheet.
            return new Range(this._book, this, CellBlock.GetNewCellBlock(row, col, row2, col2));
        }

        public Range GetSheetRange()
        {
            // The whole sheet, 0..ROW_MAX by 0..COL_MAX.
            return GetRange(0, 0, ROW_MAX, COL_MAX);
        }

        public Range GetRange(CellBlock cb)
        {
            return GetRange(cb._row, cb._col, cb._row2, cb._col2);
        }

        public Range GetRange(KDCell cell)
        {
            return GetRange(cell.Row, cell.Col, cell.Row, cell.Col);
        }

        public Range GetRange(int row, int col)
        {
            return GetRange(row, col, row, col);
        }

        public Range GetRowRange(int row, int row2)
        {
            // Rows row..row2 spanning every column, 0..COL_MAX.
            return GetRange(row, 0, row2, COL_MAX);
        }

        public Range GetColRange(int col, int col2)
        {
            // Columns col..col2 spanning every row, 0..ROW_MAX.
            return GetRange(0, col, ROW_MAX, col2);
        }
        public Range GetRange(SortedCellBlockArray blocks)
        {
            return new Range(_book, this, blocks);
        }

        public Range GetRange(string range, bool withDefined)
        {
            // With withDefined true a defined name is tried first, sheet-local before workbook,
            // and the range it refers to is returned. Otherwise, or when no name matches, the text
            // is parsed as a formula and accepted only if every node is a cell block, a comma
            // operator or an array node. A syntax error or any other node kind makes the result
            // null.
            if (withDefined)
            {
                SortedNamedObjectNodeArray names = this.NameObjects;
                NamedObjectNode node3 = names.Search(range);
                if (node3 != null)
                {
                    return node3.GetRefersToRange();
                }
                SortedNamedObjectNodeArray bookNames = this._book.NameObjects;
                node3 = bookNames.Search(range);
                if (node3 != null)
                {
                    return node3.GetRefersToRange();
                }
            }
            SortedCellBlockArray blocks = null;
            Expr.Expr expr = GetExpr(range);
            if (!expr.IsSyntaxError)
            {
                blocks = new SortedCellBlockArray();
                foreach (IExprNode node in expr.GetNodes())
                {
                    // Commas and array nodes are skipped; any other node drops the collected
                    // blocks and stops the scan.
                    if (!(node is CellBlock))
                    {
                        if ((node == ExprOperator.COMMA) || (node is ExprArray))
                        {
                            continue;
                        }
                        blocks = null;
                        break;
                    }
                    blocks.insert((CellBlock)node);
                }
            }
            if (blocks == null)
            {
                return null;
            }
            return GetRange(blocks);
        }

        public Range GetRange(string range)
        {
            return GetRange(range, false);
        }

        private KDCell GetCell(KDRow rowObj, int col, bool bCreateIfEmpty)
        {
            // Looks up a cell in a row already fetched, so there is no second row search; a null
            // row yields null.
            if (rowObj != null)
            {
                return rowObj.GetCell(col, bCreateIfEmpty);
            }
            return null;
        }

        public bool IsDisposed()
        {
            // A sheet counts as disposed once its Book is null.
            return _book == null;
        }

        public int GetValidRow(int row)
        {
            // Clamps into 0..ROW_MAX: -5 gives 0, 2000000 gives 1048575, and 10 stays 10.
            if (row >= 0)
            {
                if (row <= ROW_MAX)
                {
                    return row;
                }
                return ROW_MAX;
            }
            return 0;
        }

        public int GetValidCol(int col)
        {
            // Clamps into 0..COL_MAX: -1 gives 0, 70000 gives 65535, and other values pass
            // through.
            if (col >= 0)
            {
                if (col <= COL_MAX)
                {
                    return col;
                }
                return COL_MAX;
            }
            return 0;
        }

        internal CellBlockEdit GetCellBlockEdit(CellBlock block)
        {
            // The edit block's corners are clamped to the sheet limits by its constructor.
            return new CellBlockEdit(this, block);
        }

        internal CellBlockEdit GetNewBlockEdit()
        {
            // Starts as the single cell at row 0, column 0.
            return new CellBlockEdit(this, 0, 0, 0, 0);
        }

        /// <summary>
        /// 根据行号或列号插入一行或多行或多列，会复制当前行或当前列的格式设置和内容，若无可复制则默认值
        /// </summary>
        /// <param name="insertPos">插入起始位置</param>
        /// <param name="size">插入大小</param>
        /// <param name="bRow">是否插入行</param>
        /// <returns>返回插入后的range</returns>
        public Range InsertRowCol(int insertPos, int size, bool bRow)
        {
            // For example, insertPos 3 with size 2 targets rows (or columns) 3 and 4.
            Range range;

            if (bRow)
            {
                // The end index is insertPos + size - 1, so the block covers size rows; the
                // insertion itself is done by Range.Insert.
                range = GetRowRange(insertPos, insertPos + size - 1);
            }
            else
            {
                // Columns use the same end index but span every row, 0..ROW_MAX.
                range = GetColRange(insertPos, insertPos + size - 1);
            }
            range.Insert();
            return range;
        }


        /// <summary>
        /// A cell block bound to a sheet. Its insert and delete apply a shift of its area to the
        /// sheet's dependency records and the workbook's 3D references, and, for whole rows or
        /// columns only, to the row and column storage.
        /// </summary>
        internal sealed class CellBlockEdit : CellBlock
        {
            private KDSheet _sheet;

            /// <summary>
            /// Each corner is clamped with GetValidRow or GetValidCol first, so input such as -1 or
            /// ROW_MAX + 1 becomes 0 or ROW_MAX.
            /// </summary>
            internal CellBlockEdit(KDSheet sheet, int row, int col, int row2, int col2)
                   : base(sheet.GetValidRow(row), sheet.GetValidCol(col), sheet.GetValidRow(row2), sheet.GetValidCol(col2))
            {
                this._sheet = sheet;
            }

            internal CellBlockEdit(KDSheet sheet, CellBlock cb)
                : this(sheet, cb._row, cb._col, cb._row2, cb._col2)
            {
            }

            public KDSheet getSheet()
            {
                return this._sheet;
            }

            private void queue3DDeps(CellBlock block, bool yDir)
            {
                // Walks the workbook's 3D block references from last to first and queues each one,
                // with Queue(false), that includes this sheet and is touched by the shift.
                // Vertically, a reference qualifies when it ends at or below the block's first row
                // and its columns lie within the block's column span; horizontally, rows and
                // columns swap roles.
                SortedCellBlockNodeArray blockDeps = this._sheet.Book.Get3DBlockDeps();
                for (int i = blockDeps.Size - 1; i >= 0; i--)
                {
                    CellBlock3DNode node = (CellBlock3DNode)blockDeps.GetAt(i);
                    if (yDir)
                    {
                        if ((block.Row <= node.Row2) && (block.Col <= node.Col) && (block.Col2 >= node.Col2) && node.containsSheet(this._sheet))
                        {
                            node.Queue(false);
                        }
                    }
                    else if ((block.Col <= node.Col2) && (block.Row <= node.Row) && (block.Row2 >= node.Row2) && node.containsSheet(this._sheet))
                    {
                        node.Queue(false);
                    }
                }
            }

            public void insert(bool yDir)
            {
                // For whole-row or whole-column blocks the direction comes from the block's shape
                // and the yDir argument is overridden; other blocks keep the caller's yDir.
                if (this.IsRow() || this.IsCol())
                {
                    yDir = IsRow();
                }
                // Dependency records are shifted and 3D references queued before any rows or
                // columns move; for a partial block nothing else happens.
                this._sheet._blockDeps.Insdel(this, INSERT, yDir);
                queue3DDeps(this, yDir);
                int num = yDir ? this._sheet.GetMaxRowIndex() : this._sheet.GetMaxColIndex();

                if (this.IsRow() || this.IsCol())
                {
                    if (IsRow())
                    {
                        // Whole rows: the row array receives the insert over _row.._row2 with
                        // UPDATE.
                        this._sheet._rows.Insert(this._row, this._row2, UPDATE);
                    }
                    else
                    {
                        // Whole columns: each existing row first handles its own cells with
                        // NOT_UPDATE, and then the column array handles the insert with UPDATE.
                        RowsIterator iterator = _sheet.GetRowsIterator(0, ROW_MAX, ASCENT);
                        while (iterator.MoveNext())
                        {
                            ((KDRow)iterator.Current).Insert(_col, _col2, NOT_UPDATE);
                        }
                        this._sheet._cols.Insert(this._col, _col2, UPDATE);
                    }
                }
            }

            public void delete(bool yDir)
            {
                // Mirrors insert, using DELETE and Remove in the same order: dependency records
                // and 3D references first, then row or column storage for whole rows or columns
                // only.
                if (this.IsRow() || this.IsCol())
                {
                    yDir = IsRow();
                }
                this._sheet._blockDeps.Insdel(this, DELETE, yDir);
                queue3DDeps(this, yDir);
                if (this.IsRow() || this.IsCol())
                {
                    if (yDir)
                    {
                        this._sheet._rows.Remove(this._row, this._row2, UPDATE);
                    }
                    else
                    {
                        RowsIterator iterator = _sheet.GetRowsIterator(0, ROW_MAX, ASCENT);
                        while (iterator.MoveNext())
                        {
                            ((KDRow)iterator.Current).Remove(_col, _col2, NOT_UPDATE);
                        }
                        this._sheet._cols.Remove(this._col, _col2, UPDATE);
                    }

                }
            }
        }

        /// <summary>
        /// Plain stored value with no link to the row array or to ExpandedRows.
        /// </summary>
        public int RowCount
        {
            get;
            set;
        }

        /// <summary>
        /// Plain stored value with no link to the column array or to ExpandedCols.
        /// </summary>
        public int ColumnCount
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the text that the SheetTag setter encodes; SheetTag's getter decodes it again.
        /// </summary>
        public object KDSheetTag
        {
            get;
            set;
        }

        public object SheetTag
        {

            get
            {
                // Decodes on every read: KDSheetTag's text, or empty text when it is null, becomes
                // the inner text of a SheetTag element, and Serializer creates an object from that
                // node.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlNode node = doc.CreateElement("SheetTag");
                node.InnerText = KDSheetTag == null ? "" : KDSheetTag.ToString();

                var xr = new System.Xml.XmlNodeReader(node);
                return Serializer.CreateObjectInstanceAndDeserialize(Serializer.ExtractNode(xr), typeof(object));
            }

            set
            {
                // Serializer.EncodeObject turns the value into text, and that text is what
                // KDSheetTag stores.
                string sheettagXML = Serializer.EncodeObject(value);
                KDSheetTag = sheettagXML;
            }
        }

        /// <summary>
        /// Auto-properties with no check against ROW_MAX or COL_MAX.
        /// </summary>
        public int FrozenRowCount
        {
            get;
            set;
        }
        public int FrozenColumnCount
        {
            get;
            set;
        }
        public int ActiveRowIndex
        {
            get;
            set;
        }

        public int ActiveColumnIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Stored text only; nothing in this class reads it.
        /// </summary>
        public string DrawingXML
        {
            get;
            set;
        }
        /// <summary>
        /// ParserHelper - helper for cell refers.
        /// </summary>
        public class ParserHelper : ICalculable, IComparable
        {

            /// <summary>
            /// Lets the parser and the executor reach the owning sheet through GetSheet. Its
            /// ICalculable members return fixed answers: it never asks for recalculation, always
            /// reports itself as queued, ignores state changes, and has no value.
            /// </summary>
            private KDSheet _sheet;
            public ParserHelper(KDSheet sheet)
            {
                this._sheet = sheet;
            }

            public KDSheet GetSheet()
            {
                return _sheet;
            }

            public bool IsNeedRecalc()
            {
                return false;
            }
            public void SetNeedRecalc(bool bRecalc)
            {

            }
            public bool IsQueued()
            {
                return true;
            }
            public void SetQueued(bool bQueued)
            {

            }
            public void UpdateFormula()
            {

            }
            public void UpdateExpr()
            {

            }
            public bool Calc()
            {
                return true;
            }
            public Variant GetValue()
            {
                return null;
            }
            public int CompareTo(object obj)
            {
                // Any two helpers compare equal, and a helper compares greater than anything else,
                // including null.
                if ((this == obj) || obj is ParserHelper)
                {
                    return 0;
                }
                return 1;
            }
        }
    }
}
