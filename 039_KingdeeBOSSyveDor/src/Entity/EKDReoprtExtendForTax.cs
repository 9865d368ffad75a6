/*
 * Finds the layout of report sheets by matching cell text, then lists the cells that hold values.
 * GetSheetStruct scans each visible sheet of the spread from TurnToSpread. It records columns
 * holding known item names and rows holding known data-type headings, keeps only positions seen
 * more than once, and returns them per sheet name. GetLstRptItem takes one of those entries and
 * finds the sheet again in a spread from a new TurnToSpread call. For each data cell below the
 * headings it emits a TaxRptItemInfo labelled by GetDataTypeName. The two name arrays drive all
 * matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.MeldaRo;
using FarPoint.Win.Spread;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.SyveDor.Entity
{
    public static class EKDReoprtExtendForTax
    {

        /// <summary>
        /// 获取每个sheet表中的项目行及项目数据范围列
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        public static Dictionary<string, Tuple<List<int>, List<int>>> GetSheetStruct(this EDalvaVia report)
        {
            Dictionary<string, Tuple<List<int>, List<int>>> retDct = new Dictionary<string, Tuple<List<int>, List<int>>>();

            // Each method gets its spread from TurnToSpread and disposes it when done, so
            // GetLstRptItem obtains its own spread rather than reusing this one.
            using (FpSpread spread = report.TurnToSpread())
            {
                foreach (SheetView sheetView in spread.Sheets)
                {
                    // Hidden sheets get no dictionary entry at all, so callers looking up their
                    // names must use TryGetValue or ContainsKey.
                    if (!sheetView.Visible)
                    {
                        continue;//隐藏sheet不处理
                    }

                    List<int> lstItemNmaeRowIndex = new List<int>();
                    List<int> lstItemDataTypeColIndex = new List<int>();
                    // Every matching cell adds one entry, so a position appears in a list once per
                    // matching cell; GetMoreThanOneValue later counts those repeats.
                    for (int rowIndex = 0; rowIndex <= sheetView.NonEmptyRowCount; rowIndex++)
                    {
                        for (int colIndex = 0; colIndex <= sheetView.NonEmptyColumnCount; colIndex++)
                        {
                            string txtContent = sheetView.Cells[rowIndex, colIndex].Text;
                            // Blank cells and text that StringUtils.IsNumeric accepts are skipped
                            // before matching, so amounts never count as headings.
                            if (string.IsNullOrWhiteSpace(txtContent) || StringUtils.IsNumeric(txtContent))
                            {
                                continue;//如果是数字或者空，则跳过
                            }



                            // A cell matching an item name adds its column index. For example, two
                            // item names in column 0 on different rows give [0, 0]. One text
                            // appears in both arrays, so such a cell adds to both lists.
                            if (arryCommonItemName.Contains(txtContent.Trim()))
                            {
                                lstItemNmaeRowIndex.Add(colIndex);
                            }

                            // A data-type heading adds its row index, so several headings on one
                            // row record that row several times.
                            if (arryCommonDataTypeName.Contains(txtContent.Trim()))
                            {
                                lstItemDataTypeColIndex.Add(rowIndex);
                            }
                        }
                    }

                    #region 削减名称和日期
                    // Positions seen only once are dropped, and the results come back sorted
                    // ascending with duplicates removed.
                    List<int> lstRow = GetMoreThanOneValue(lstItemNmaeRowIndex);
                    List<int> lstCol = GetMoreThanOneValue(lstItemDataTypeColIndex);

                    #endregion

                    // Item1 holds the heading rows and Item2 the item-name columns, which is the
                    // order GetLstRptItem reads them in. Add throws ArgumentException if two
                    // visible sheets share a name.
                    retDct.Add(sheetView.SheetName, new Tuple<List<int>, List<int>>(lstCol, lstRow));
                }
            }


            return retDct;
        }



        /// <summary>
        /// Expects rowCol from GetSheetStruct for the same sheetName. The result is empty when
        /// either position list is empty or no sheet has that name.
        /// </summary>
        public static List<TaxRptItemInfo> GetLstRptItem(this EDalvaVia report, string sheetName, Tuple<List<int>, List<int>> rowCol)
        {
            List<TaxRptItemInfo> retLst = new List<TaxRptItemInfo>();
            List<int> lstRow = rowCol.Item1;
            List<int> lstCol = rowCol.Item2;
            if (lstRow.Count == 0 || lstCol.Count == 0)
            {
                return retLst;
            }

            // Data rows start just below the last heading row; for example, heading rows [2, 3]
            // make data start at row 4.
            int maxRow = lstRow.Max();

            using (FpSpread spread = report.TurnToSpread())
            {
                foreach (SheetView sheetView in spread.Sheets)
                {

                    if (sheetView.SheetName != sheetName)
                    {
                        continue;
                    }


                    for (int nCol = 0; nCol < lstCol.Count; nCol++)
                    {
                        int startCol = lstCol[nCol];
                        // Each item-name column starts a block that runs up to, but not including,
                        // the next one, and the last block runs to NonEmptyColumnCount. For
                        // example, columns [0, 4] with NonEmptyColumnCount 9 give blocks 0–3 and
                        // 4–8.
                        int nextStartCol = sheetView.NonEmptyColumnCount;
                        if ((nCol + 1) < lstCol.Count)
                        {
                            nextStartCol = lstCol[nCol + 1];
                        }

                        //数据类型名称
                        string dataTypeName = GetDataTypeName(lstRow, sheetView, startCol);

                        for (int colIndex = startCol; colIndex < nextStartCol; colIndex++)
                        {
                            // Rows run from maxRow+1 up to NonEmptyRowCount exclusive, and the
                            // item text is read from column startCol for every colIndex in the
                            // block.
                            for (int rowIndex = maxRow + 1; rowIndex < sheetView.NonEmptyRowCount; rowIndex++)
                            {
                                string txtContent = sheetView.Cells[rowIndex, startCol].Text.Trim();

                                // Col is stored as colIndex + 1 while Row keeps the zero-based
                                // rowIndex; blank item text still produces an entry with an empty
                                // RptItem.
                                TaxRptItemInfo rptItemInfo = new TaxRptItemInfo() { RptItem = txtContent, DataType = dataTypeName, Row = rowIndex, Col = colIndex + 1 };

                                retLst.Add(rptItemInfo);
                            }
                        }
                    }
                }
            }
            return retLst;
        }

        /// <summary>
        /// Reads the cell one column right of col in each heading row and joins the texts with "/".
        /// For example, texts "A" and "B" give "A/B"; an empty lstRow gives an empty string.
        /// </summary>
        private static string GetDataTypeName(List<int> lstRow, SheetView sheetView, int col)
        {
            StringBuilder items = new StringBuilder();
            foreach (int row in lstRow)
            {
                if (items.Length > 0)
                {
                    items.Append("/");
                }
                items.Append(sheetView.Cells[row, col + 1].Text);
            }

            return items.ToString();
        }




        /// <summary>
        /// Counts each value and keeps those seen more than once, in ascending order. For example,
        /// [3, 5, 3, 7, 5, 3] groups to 3×3, 5×2 and 7×1, giving [3, 5]. Null or empty input
        /// returns a new empty list.
        /// </summary>
        public static List<int> GetMoreThanOneValue(List<int> lstValue)
        {
            if (lstValue == null || lstValue.Count == 0)
            {
                return new List<int>();
            }

            var q = from item in lstValue
                    group item by item into gro
                    orderby gro.Key
                    select new { num = gro.Key, nums = gro.Count() };

            return q.Where(o => o.nums > 1).Select(o => o.num).ToList();//出现次数大于1次，才认为是有效的行
        }




        /// <summary>
        /// Matching is exact equality after trimming, so a label with extra words, spaces inside it
        /// or different punctuation is not recognised.
        /// </summary>
        private static string[] arryCommonItemName = new string[] { "银行存款", "货币资金", "应收票据", "长期应收款", "固定资产", "销售费用", "财务费用", "向股东分配利润",
                                                                 "资产减值损失", "前期差错更正", "所有者投入资本", "短期借款", "应付票据", "应付利息", "其他应付款", "长期借款","未分配利润","负债和股东权益合计"};


        /// <summary>
        /// Data-type headings are matched the same exact way; one entry here also appears in
        /// arryCommonItemName.
        /// </summary>
        private static string[] arryCommonDataTypeName = new string[] { "本期金额", "本年累计金额", "期末数", "年初数", "本年金额", "实收资本", "资本公积", "减：库存股", "盈余公积", "未分配利润", "所有者权益合计" };
    }








    /// <summary>
    /// One value cell found by GetLstRptItem: its item text, the joined data-type label and its
    /// position.
    /// </summary>
    public class TaxRptItemInfo
    {
        /// <summary>
        /// 项目名称
        /// </summary>
        public string RptItem { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 列号
        /// </summary>
        public int Col { get; set; }


    }
}
