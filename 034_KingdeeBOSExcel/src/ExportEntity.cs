/*
 * ExcelBuildParameter collects one SheetBuildParameter per sheet, keyed by a cleaned, unique sheet
 * name, and separately records the sheet index the caller gave. GetOrderedSheetBuildParameters
 * later returns the parameters sorted by that index. SheetBuildParameter only carries the name,
 * header, footer rows and the callback that supplies data rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Excel
{
    /// <summary>
    /// 导出Excel参数
    /// </summary>
    public class ExcelBuildParameter
    {
        /// <summary>
        /// 获取所有需要导出的Sheet，按照放入的顺序排序
        /// </summary>
        /// <returns></returns>
        public List<SheetBuildParameter> GetOrderedSheetBuildParameters()
        {
            // Sorting by the caller's index, not by insertion into the dictionary, sets the final
            // sheet order.
            List<KeyValuePair<string, int>> list = dicSheetIndex.OrderBy(e => e.Value).ToList();
            List<SheetBuildParameter> result = new List<SheetBuildParameter>();
            foreach(var val in list)
            {
                if (this.dicParameter.ContainsKey(val.Key))
                    result.Add(this.dicParameter[val.Key]);
            }
            return result;
        }
        
        /// <summary>
        /// 增加需要导出的Sheet数据
        /// </summary>
        /// <param name="sheetIndex">Excel文件中sheet索引</param>
        /// <param name="sheetName">sheet名称</param>
        /// <param name="header"></param>
        /// <param name="footer"></param>
        /// <param name="getRows"></param>
        public void AddSheetBuildParameter(int sheetIndex, string sheetName, ExcelHeader2 header, List<IExcelRow2> footer, Func<GetRowsResult2> getRows)
        {
            // 替换掉非法字符
            sheetName = ExcelTool.GetValidSheetName(sheetName);
            // 超过31个字符的长度后，取后面的部分
            if (sheetName.Length > 31)
            {
                sheetName = sheetName.Substring(sheetName.Length - 31, 31);
            }
            // 出现重复的后缀上索引
            if (dicParameter.ContainsKey(sheetName))
            {
                string tempName = string.Format("{0}_{1}", sheetName, sheetIndex);
                // To keep within 31 characters, the base name is cut so the suffix fits. With a
                // 31-character name and index 12, n is 2, so 28 characters plus "_12" gives 31.
                if (tempName.Length > 31)
                {
                    int n = sheetIndex.ToString().Length;
                    sheetName = string.Format("{0}_{1}", sheetName.Substring(0, 31-n-1), sheetIndex);
                }
                else
                {
                    sheetName = tempName;
                }
            }
            // If the suffixed name is also taken, registration fails instead of overwriting an
            // existing sheet.
            if (dicParameter.ContainsKey(sheetName))
            {
                throw new ArgumentException(string.Format("Duplicate sheet name[{0}]", sheetName), "sheetName");
            }

            this.dicParameter[sheetName] = new SheetBuildParameter(sheetName, header, footer, getRows);
            // Both dictionaries are keyed by the same final name. GetOrderedSheetBuildParameters
            // depends on each index entry having a matching parameter entry.
            this.dicSheetIndex[sheetName] = sheetIndex;
        }

        /// <summary>
        /// Sheet名称和构建参数
        /// </summary>
        private Dictionary<string, SheetBuildParameter> dicParameter = new Dictionary<string, SheetBuildParameter>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Sheet名称和Excel中Sheet序号
        /// </summary>
        private Dictionary<string, int> dicSheetIndex = new Dictionary<string, int>();
    }

    public class SheetBuildParameter
    {
        public string SheetName { get; set; }

        /// <summary>
        /// 数据行回调函数
        /// </summary>
        public Func<GetRowsResult2> FuncGetRows { get; set; }

        public ExcelHeader2 Header { get; set; }

        /// <summary>
        /// 参考计费的导出，导出的内容按页导出，尾部合计的数据暂定可为外部传进来
        /// </summary>
        public List<IExcelRow2> Footer { get; set; }

        /// <summary>
        /// The name is stored as given; ExcelBuildParameter has already cleaned it and made it
        /// unique.
        /// </summary>
        public SheetBuildParameter(string sheetName, ExcelHeader2 header, List<IExcelRow2> footer, Func<GetRowsResult2> funcGetRows)
        {
            this.SheetName = sheetName;
            this.Header = header;
            this.Footer = footer;
            this.FuncGetRows = funcGetRows;
        }
    }
}
