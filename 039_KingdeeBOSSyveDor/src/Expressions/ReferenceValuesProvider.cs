/*
 * Resolves a cell reference such as "Sheet1!A1" or "A1" against the context's workbook and returns
 * the cell's value for a formula. Numeric values come back as decimal, rounded when DecimalPlaces
 * is zero or more. Other values come back as their string form, and a missing cell or a cell with
 * no value yields the int 0.
 */
using System;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ReferenceValuesProvider : IReferenceValueProvider
    {
        private GARTEDORCalContext _GARTEDORCalContext;

        /// <summary>
        /// Negative values skip rounding; 0 rounds to whole numbers.
        /// </summary>
        private int _decimalPlaces = -1;

        /// <summary>
        /// 保留小数位数 -1为不取整
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                return _decimalPlaces;
            }
            set
            {
                _decimalPlaces = value;
            }
        }
        public ReferenceValuesProvider(GARTEDORCalContext context)
        {
            _GARTEDORCalContext = context;
        }

        public object GetValue(string name)
        {
            // Only the first two pieces are used, so "a!b!c" reads sheet "a" at "b".
            string[] ss = name.Split(new char[] { '!' });
            string sht = string.Empty;
            string cellPos = string.Empty;
            // The sheet part is used when the split gives two or more pieces; "Sheet1!A1"
            // is read from "Sheet1" at position "A1".
            if (ss.Length >= 2)
            {
                sht = ss[0];
                cellPos = ss[1];
            }
            else
            {
                cellPos = ss[0];
            }

            object rs = null;
            int[] pos = Kingdee.BOS.MeldaRo.Util.Tools.ConvertA1ToNumber(cellPos);
            KDSheet theSheet;
            // A blank or whitespace-only sheet part, as in " !A1", also falls back to the sheet at
            // ActivieSheetIndex.
            if (!string.IsNullOrWhiteSpace(sht))
            {
                // Single quotes around a sheet name are removed before it is looked up.
                theSheet = _GARTEDORCalContext.WorkBook.GetSheet(sht.Trim(new char[] { '\'' }));
            }
            else
            {
                //取当前Sheet
                theSheet = _GARTEDORCalContext.WorkBook.GetSheet(_GARTEDORCalContext.ActivieSheetIndex);
            }
            
            // The numbers from ConvertA1ToNumber are shifted down by one before the lookup.
            KDCell orginCell = theSheet.GetCell(pos[0] - 1, pos[1] - 1, false);
            SyveDor.Util.Variant orginValue = null;
            if (orginCell != null)
            {
                orginValue = orginCell.GetValue();
            }

            if (orginValue != null)
            {
                if (orginValue.IsNumeric())
                {
                    decimal num = orginValue.ToDecimal();
                    if (DecimalPlaces >= 0)
                    {
                        // Decimal.Round rounds midpoints to the even digit: with DecimalPlaces 2,
                        // 2.345 becomes 2.34 and 2.355 becomes 2.36.
                        rs = Decimal.Round(num, this.DecimalPlaces);
                    }
                    else
                    {
                        rs = num;
                    }
                    
                }
                else
                {
                    rs = orginValue.ToString();
                }
            }

            // The fallback is a boxed int, not a decimal, so callers get 0 of a different type
            // than a numeric cell returns.
            if (rs == null)
            {
                rs = 0;
            }

            return rs;
        }
    }
}
