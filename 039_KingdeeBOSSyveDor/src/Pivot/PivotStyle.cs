/*
 * Builds a table of named cell styles for pivot sheets, keyed by the STYLE_ constants. Both
 * constructors first set all four sides of a shared border, then fill the table by calling the
 * style factory methods. The second constructor passes separate decimal precisions for amounts
 * (data and data total) and prices. Numeric styles get their format string from a currency cell
 * type through GetFormatterJson. Header, title, row-head and total styles are locked and tinted,
 * while plain text, data, date and percentage styles carry only alignment, border and format.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Kingdee.BOS.SyveDor.Pivot
{
    [Serializable]
    public class PivotStyle
    {
        public const string DATAFORMAT = "#,##0.000000000";


        public const string STYLE_HEAD = "head";
        public const string STYLE_ROWHEAD = "rowhead";
        public const string STYLE_ROWHEAD_SEQ = "rowhead_seq";
        public const string STYLE_COLUMN = "column";
        public const string STYLE_TITLE = "title";
        public const string STYLE_TEXT = "text";
        public const string STYLE_TEXTTOTAL = "texttotal";
        public const string STYLE_DATAPERCENTAGE = "datapercentage";
        public const string STYLE_DATAPERCENTAGETOTAL = "datapercentagetotal";

        public const string STYLE_DATA = "data";
        public const string STYLE_PRICE = "price";
        public const string STYLE_DATATOTAL = "datatotal";
        public const string STYLE_DATE = "date";
        public const string STYLE_PRE = "percentage";
        public const string STYLE_INVALID = "invalid";
        
        /// <summary>
        /// Every style built by the factory methods is given this field, so its sides must be set
        /// before the styles are created.
        /// </summary>
        Border border = new Border();

        Dictionary<string, CellStyle> _dicPivotStyle = new Dictionary<string, CellStyle>();

        /// <summary>
        /// 构造
        /// </summary>
        public PivotStyle()
        {

            // Border sides are set before the dictionary is filled because each factory method
            // reads the border field as it builds its style.
            border.BorderTop = BorderStyle.Normal;
            border.BorderLeft = BorderStyle.Normal;
            border.BorderRight = BorderStyle.Normal;
            border.BorderBottom = BorderStyle.Normal;

            // Each key is added once; Dictionary.Add would throw on a repeated key, so a new style
            // name needs its own constant.
            _dicPivotStyle.Add(STYLE_HEAD, GetHeadStyle());
            _dicPivotStyle.Add(STYLE_COLUMN, GetHeadStyle());
            _dicPivotStyle.Add(STYLE_TITLE, GetHeadStyle());
            _dicPivotStyle.Add(STYLE_ROWHEAD, GetRowHeadStyle(false));
            _dicPivotStyle.Add(STYLE_ROWHEAD_SEQ, GetRowHeadStyle(true));

            _dicPivotStyle.Add(STYLE_TEXT, GetTextStyle());
            _dicPivotStyle.Add(STYLE_TEXTTOTAL, GetTextTotalStyle());
            _dicPivotStyle.Add(STYLE_DATA, GetDataStyle());
            // In this constructor price cells use the same default two-decimal data style as
            // amounts.
            _dicPivotStyle.Add(STYLE_PRICE, GetDataStyle());
            _dicPivotStyle.Add(STYLE_DATATOTAL, GetDataTotalStyle());
            _dicPivotStyle.Add(STYLE_DATE, GetDateStyle());
            _dicPivotStyle.Add(STYLE_PRE, GetPercentageStyle());
            _dicPivotStyle.Add(STYLE_INVALID, GetInvalidStyle());

            _dicPivotStyle.Add(STYLE_DATAPERCENTAGE, GetDataPercentageStyle());
            _dicPivotStyle.Add(STYLE_DATAPERCENTAGETOTAL, GetDataPercentageTotalStyle());
        }

        /// <summary>
        /// 根据小数点精度构造格式
        /// </summary>
        /// <param name="amountDigits"></param>
        /// <param name="priceDigits"></param>
        public PivotStyle(int amountDigits, int priceDigits)
        {
            border.BorderTop = BorderStyle.Normal;
            border.BorderLeft = BorderStyle.Normal;
            border.BorderRight = BorderStyle.Normal;
            border.BorderBottom = BorderStyle.Normal;

            _dicPivotStyle.Add(STYLE_HEAD, GetHeadStyle());
            _dicPivotStyle.Add(STYLE_COLUMN, GetHeadStyle());
            _dicPivotStyle.Add(STYLE_ROWHEAD, GetRowHeadStyle(false));
            _dicPivotStyle.Add(STYLE_ROWHEAD_SEQ, GetRowHeadStyle(true));
            _dicPivotStyle.Add(STYLE_TITLE, GetHeadStyle());
            _dicPivotStyle.Add(STYLE_TEXT, GetTextStyle());
            _dicPivotStyle.Add(STYLE_TEXTTOTAL, GetTextTotalStyle());
            // Amount precision drives both the data and data-total styles, and price precision
            // drives only the price style.
            _dicPivotStyle.Add(STYLE_DATA, GetDataStyle(amountDigits));
            _dicPivotStyle.Add(STYLE_PRICE, GetDataStyle(priceDigits));
            _dicPivotStyle.Add(STYLE_DATATOTAL, GetDataTotalStyle(amountDigits));
            _dicPivotStyle.Add(STYLE_DATE, GetDateStyle());
            _dicPivotStyle.Add(STYLE_PRE, GetPercentageStyle());
            _dicPivotStyle.Add(STYLE_INVALID, GetInvalidStyle());

            _dicPivotStyle.Add(STYLE_DATAPERCENTAGE, GetDataPercentageStyle());
            _dicPivotStyle.Add(STYLE_DATAPERCENTAGETOTAL, GetDataPercentageTotalStyle());
        }

        public Dictionary<string, CellStyle> PivotStyles
        {
            get { return _dicPivotStyle; }
            set { _dicPivotStyle = value; }
        }

        public CellStyle GetInvalidStyle()
        {
            // The invalid style is centered, locked and given a DiagonalUp, with no background
            // color.
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                
                Border=border,
                DiagonalUp=new DiagonalUp(),
                Locked = true
            };
        }
        /// <summary>
        /// 取头样式
        /// </summary>
        /// <returns></returns>
        public CellStyle GetHeadStyle()
        {
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                BackColor = System.Drawing.Color.LightCyan,
                Border = border,
                Formatter = "@",
                Locked = true
            };
        }
        /// <summary>
        /// 取行头样式
        /// </summary>
        /// <returns></returns>
        public CellStyle GetRowHeadStyle(bool isSeq)
        {
            CellStyle style = new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                BackColor = System.Drawing.Color.LightCyan,
                Border = border,
                Locked = true
            };
            // The sequence-number variant of the row head is unlocked and centered, unlike the
            // locked, left-aligned row head.
            if (isSeq)
            {
                //行序号的处理方式一
                style.Locked = false;
                style.HorizontalAlignment = HorizontalAlignment.Center;
            }
            style.Formatter = "@";
            return style;   
        }
        /// <summary>
        /// 文本式样
        /// </summary>
        /// <returns></returns>
        public CellStyle GetTextStyle()
        {
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                
                Border = border
            };
        }

        /// <summary>
        /// Builds the right-aligned amount style whose number format depends on the precision.
        /// </summary>
        public CellStyle GetDataStyle(int precisions=2)
        {
            CellStyle cellStyle = new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                
            };

            PivotCurrencyCellType cellType = new PivotCurrencyCellType();
            cellType.DecimalPlaces = precisions;
            // A format string is set only for 1 to 9 decimals; with 0 or 10 and above the
            // Formatter is left unset. For example, precision 2 formats through a currency cell
            // type with DecimalPlaces 2.
            if (precisions > 0 && precisions < 10)
            {
                cellStyle.Formatter = GetFormatterJson(cellType);
            }
            // The border is assigned after the formatter step, so both branches get it.
            cellStyle.Border = border;
            return cellStyle;

        }

        /// <summary>
        /// The total variant adds a tinted background and locking, but uses the same 1-to-9
        /// precision rule for its formatter.
        /// </summary>
        public CellStyle GetDataTotalStyle(int precisions=2)
        {
            CellStyle cellStyle = new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                BackColor = System.Drawing.Color.AntiqueWhite,
                Border = border,
                Locked = true
            };

            PivotCurrencyCellType cellType = new PivotCurrencyCellType();
            cellType.DecimalPlaces = precisions;
            // As in GetDataStyle, precision outside 1-9 leaves the Formatter unset.
            if (precisions > 0 && precisions < 10)
            {
                cellStyle.Formatter = GetFormatterJson(cellType);
            }
            return cellStyle;

        }
        /// <summary>
        /// 日期式样
        /// </summary>
        /// <returns></returns>
        public CellStyle GetDateStyle()
        {
            // Dates are shown as year-month-day with a fixed format string.
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Formatter = "yyyy-MM-dd",
                Border=border
            };
        }
        /// <summary>
        /// 百分式式样
        /// </summary>
        /// <returns></returns>
        public CellStyle GetPercentageStyle()
        {
            // Percentages are shown with two decimals; this and the data percentage style build
            // identical settings.
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Formatter = "0.00%",
                Border=border
            };
        }

        /// <summary>
        /// 百分式式样
        /// </summary>
        /// <returns></returns>
        public CellStyle GetDataPercentageStyle()
        {
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Formatter = "0.00%",
                Border=border
            };
        }


        /// <summary>
        /// 百分式式样
        /// </summary>
        /// <returns></returns>
        public CellStyle GetDataPercentageTotalStyle()
        {
            // Matches the percentage style but is tinted and locked like the other total styles.
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                BackColor = System.Drawing.Color.AntiqueWhite,
                Border=border,
                Locked = true,
                Formatter = "0.00%"
            };
        }
        /// <summary>
        /// 文本式样
        /// </summary>
        /// <returns></returns>
        public CellStyle GetTextTotalStyle()
        {
            return new CellStyle
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                BackColor = System.Drawing.Color.AntiqueWhite,
                Border = border,
                Locked = true
            };
        }

        //取数值样式
        private static string GetFormatterJson(PivotBaseCellType styleInfo)
        {
            // Picks the format method for the runtime type of the cell type; a type not matched by
            // any branch yields an empty string.
            string numberFormatJson = string.Empty;
            
            if (styleInfo is PivotNumberCellType)
            {
                PivotNumberCellType numberCellType = styleInfo as PivotNumberCellType;
                numberFormatJson = numberCellType.GetNumberFormatter();
            }
            else if (styleInfo is PivotCurrencyCellType)
            {
                PivotCurrencyCellType CurrencyCellType = styleInfo as PivotCurrencyCellType;
                numberFormatJson = CurrencyCellType.GetCurrencyFormat();
            }
            else if (styleInfo is PivotPercentCellType)
            {
                PivotPercentCellType PercentCellType = styleInfo as PivotPercentCellType;
                numberFormatJson = PercentCellType.GetPercentFormatter();
            }
            else if (styleInfo is PivotDateTimeCellType)
            {
                PivotDateTimeCellType DateTimeCellType = styleInfo as PivotDateTimeCellType;
                numberFormatJson = DateTimeCellType.GetDateTimeFormatter();
            }
            else if (styleInfo is PivotTextCellType)
            {
                PivotTextCellType TextCellType = styleInfo as PivotTextCellType;
                numberFormatJson = TextCellType.GetTextFormatter();
            }
            return numberFormatJson;
        }

    }
}
