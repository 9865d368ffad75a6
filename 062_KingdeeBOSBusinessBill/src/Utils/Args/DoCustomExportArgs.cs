/*
 * Carries the inputs for a custom Excel export: file name and directory, multi-level header rows,
 * data rows and Excel settings. It is marked serializable.
 */
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Excel.Setting;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Utils.Args
{
    [Serializable]
    public class DoCustomExportArgs
    {
        /// <summary>
        /// The collections and the setting are created up front so callers can add to them
        /// directly, while FileName and Directory stay null until they are set.
        /// </summary>
        public DoCustomExportArgs()
        {
            Headers = new List<List<ExcelField>>();
            DataSource = new List<DynamicObject>();
            ExcelSetting = new ExcelSetting();
        }

        public string FileName { get; set; }

        public string Directory { get; set; }

        /// <summary>
        /// 导出头部字段列表
        /// </summary>
        ///         
        public List<List<ExcelField>> Headers { get; set; }


        /// <summary>
        /// 导出数据源
        /// </summary>
        public List<DynamicObject> DataSource { get; set; }

        ///  <summary>
        /// Excel导出参数
        ///  </summary>
        public ExcelSetting ExcelSetting { get; set; }
    }
}
