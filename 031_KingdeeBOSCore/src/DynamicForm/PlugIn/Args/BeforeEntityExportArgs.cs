/*
 * Argument handed to a handler before entity data is exported. Headers and DataSource each map a
 * string key to a list, one of export columns and one of data rows. All four properties are
 * settable and null until assigned, so a handler can replace them or supply a file name.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 实体导出前事件
    /// </summary>
    public class BeforeEntityExportArgs : EventArgs
    {
        /// <summary>
        /// 导出字段
        /// </summary>
        public Dictionary<string, List<ExcelField>> Headers
        {
            get;
            set;
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        public Dictionary<string, List<DynamicObject>> DataSource
        {
            get;
            set;
        }
        /// <summary>
        /// 当前导出界面上的实体编码列表
        /// </summary>
        public List<string> ExportEntityKeyList
        {
            get;
            set;
        }
        /// <summary>
        /// 用户自定义输出文件名
        /// </summary>
        public string CustomFileName
        {
            get;
            set;
        }
    }
}
