/*
 * Tree node for a cell range such as A1:B3, optionally prefixed by a sheet name and '!'. The
 * constructor immediately expands the range into one ReferenceExpression per cell. It relies on
 * helpers that convert column letters to zero-based indexes and back, and one-based row numbers to
 * zero-based rows.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Expressions
{
    public class ReferenceRangeExpression : BaseExpression
    {
        /// <summary>
        /// 单元格引用范围表达式构造函数
        /// ***带有范围区域的引用***
        /// </summary>
        /// <param name="name">单元格引用名称</param>
        public ReferenceRangeExpression(string name)
        {
            this.Name = name;           
            // Expansion happens at construction, so a malformed name throws ArgumentException or
            // FormatException before the node exists.
            References = EnumerateRange(this.Name);
        }

        /// <summary>
        /// 单元格引用范围名称
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 单元格引用范围集合
        /// </summary>
        public List<ReferenceExpression> References {get; private set; }

        public override void Accept(ExpressionVisitor visitor)
        {
            visitor.Visit(this);
            this.ExpressionResult = visitor.Result;
        }

        /// <summary>
        /// 单元格范围列表
        /// </summary>
        /// <param name="rangeName"></param>
        /// <returns></returns>
        public static List<ReferenceExpression> EnumerateRange(string rangeName)
        {
            //根据new A1:A3,找到对应的区域所有单元格的引用，如A1，A2，A3作为列表返回
            String[] names = rangeName.Split('!');
            string sheetNs = string.Empty;
            string cellRef = string.Empty;
            // Only the first two pieces are used, and text after a second '!' is dropped. The
            // prefix keeps its '!' so it can be put in front of every cell name.
            if (names.Length >= 2)
            {
                sheetNs = names[0] + "!";
                cellRef = names[1];
            }
            else
            {
                cellRef = names[0];
            }
           
            String[] range = cellRef.Split(':');
            // Exactly one ':' is required, so a single cell such as A1 throws.
            if (range.Length != 2)
            {
                throw new ArgumentException("Wrong format of cell range");
            }
            List<ReferenceExpression> references = new List<ReferenceExpression>();

            string firstCell = range[0];
            string lastCell = range[1];
            int f_col = GetColumn(firstCell);
            int f_row = GetRow(firstCell);

            int l_col = GetColumn(lastCell);
            int l_row = GetRow(lastCell);

            // Cells are listed column by column: Sheet1!A1:B2 gives Sheet1!A1, Sheet1!A2,
            // Sheet1!B1, Sheet1!B2. If the first cell lies right of or below the last, the loops
            // run zero times and the list is empty.
            for (int col = f_col; col <= l_col; col++)
            {
                for (int row = f_row; row <= l_row; row++)
                {
                    string cellName =sheetNs + GetCellNameByIndexes(row, col);
                    ReferenceExpression re = new ReferenceExpression(cellName);
                    
                    references.Add(re);
                }
            }

            return references;
        }

        public static int GetColumn(string cellName)
        {
            int i = 0;
            for (; i < cellName.Length; i++)
            {
                // The column letters end at the first digit, so for AB12 the prefix AB is
                // converted.
                if (Char.IsDigit(cellName[i]))
                {
                    break;
                }
            }

            return ColumnNameToIndex((cellName.Substring(0, i)));
        }

        public static int GetRow(String cellName)
        {
            int i = 0;
            for (; i < cellName.Length; i++)
            {
                if (Char.IsDigit(cellName[i]))
                {
                    break;
                }
            }
            // Everything from the first digit on is parsed as the row and shifted to zero-based,
            // so B12 gives 11. A name without digits makes int.Parse throw FormatException.
            return int.Parse(cellName.Substring(i)) - 1;
        }

        public static int ColumnNameToIndex(String s)
        {
            int n = 0;
            for (int x = 0; x < s.Length; x++)
            {
                char c = s[x];
                if (!Char.IsLetter(c))
                    return n > 0 ? n - 1 : 0;
                // Bijective base 26: AB gives 1, then 1*26+2 = 28, returned as 27. Reading stops
                // at the first non-letter, and an empty name gives 0, the same as A.
                n *= 26; //A equals 0
                n += (c - 'A' + 1);
            }
            return n > 0 ? n - 1 : 0;
        }

        public static string ColumnIndexToName(int index)
        {
            if (index == 0)
            {
                return "A";
            }

            //直接求认，不影响效率
            string name = "";
            // Inverse of ColumnNameToIndex: for 27, 27 % 26 = 1 gives B, then i = 27/26 - 1 = 0
            // gives A, producing AB. The loop ends when i drops below zero.
            for (int i = index; i >= 0; i = (i / 26) - 1)
            {
                int s = i % 26;
                char a = (char)('A' + s);

                name = a + name;
            }

            return name;
        }

        public static string GetCellNameByIndexes(int row, int column)
        {
            // Row is zero-based, so GetCellNameByIndexes(11, 27) returns AB12.
            return ColumnIndexToName(column) + (row + 1);
        }
    }
}
