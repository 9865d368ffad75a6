/*
 * Carries a request for dynamic columns: the print data source ID and the column container ID say
 * where the columns belong, and a handler fills DynamicColumns. A second constructor also records
 * a data grid ID; with the first, DataGridId stays null. ContainerType is not set by either
 * constructor, so it holds the enum's zero value until assigned.
 */
using Kingdee.BOS.Core.NotePrint;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 取动态列事件参数
    /// </summary>
    public class QueryDynamicColumnsEventArgs : System.EventArgs
    {

        /// <summary>
        /// 取动态列事件参数
        /// </summary>
        public QueryDynamicColumnsEventArgs(String dataSourceId, string dynamicColumnId)
        {
            this.DataSourceId = dataSourceId;
            this.DynamicColumnId = dynamicColumnId;
        }

        /// <summary>
        /// 打印表单数据源标识
        /// </summary>
        public String DataSourceId { get; private set; }

        /// <summary>
        /// 动态列的容器标识
        /// </summary>
        public String DynamicColumnId { get; private set; }

        /// <summary>
        /// 动态列
        /// </summary>
        public List<DynamicColumn> DynamicColumns { get; set; }

        /// <summary>
        /// Backing field for ContainerType; the property reads and writes it with no extra logic.
        /// </summary>
        private DataGridContainerType containerType;

        /// <summary>
        /// 动态列容器类型
        /// </summary>
        public DataGridContainerType ContainerType
        {
            get
            {
                return containerType;
            }

            set
            {
                containerType = value;
            }
        }

        /// <summary>
        /// 动态列数据网格
        /// </summary>
        public String DataGridId { get; private set; }

        /// <summary>
        /// 取动态列事件参数
        /// </summary>
        public QueryDynamicColumnsEventArgs(String dataSourceId,string dynamicColumnId,string dataGridId)
        {
            // This constructor repeats the two assignments of the shorter one instead of chaining
            // to it, then adds DataGridId.
            this.DataSourceId = dataSourceId;
            this.DynamicColumnId = dynamicColumnId;
            this.DataGridId = dataGridId;
        }
    }
}
