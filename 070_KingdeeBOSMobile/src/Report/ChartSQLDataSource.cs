/*
 * Serializable, cloneable descriptions of where chart data comes from. ChartSQLDataSource holds
 * the SQL text and type, a stored-procedure flag, caption and axis names, filter grid fields and
 * keyword fields. TableApiDataSource instead identifies a report and a chart by gid and name. Both
 * classes copy themselves through ObjectUtils.CreateCopy.
 */
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Report
{
    [Serializable]
    public class ChartSQLDataSource : ICloneable
    {
        /// <summary>
        /// The constructor fills the lists and empty SQL so that readers never see null in them.
        /// SQLType starts at 1 here, whereas TableEasyReportSettingInfo starts its SQLType at 3.
        /// </summary>
        public ChartSQLDataSource()
        {
            FieldList = new List<RptFilterGridField>();
            KeyWordList = new List<RptKeyWordField>();
            SQL = "";
            SQLType = 1;
        }
        public string Caption { get; set; }
        public string XAxisName { get; set; }
        public string YAxisName { get; set; }

        [SimplePropertyAttribute]
        [DefaultValue("")]
        public string SQL { get; set; }
        [SimpleProperty]
        public int SQLType { get; set; }

        /// <summary>
        /// The setter is private, so callers change the list's contents but cannot swap in another
        /// list.
        /// </summary>
        [CollectionProperty]
        public List<RptFilterGridField> FieldList { get; private set; }
        
        [CollectionProperty]
        public List<RptKeyWordField> KeyWordList { get; set; }

        [SimpleProperty]
        [DefaultValue(false)]
        public bool IsStoredProc { get; set; }



        /// <summary>
        /// Clone hands the whole object to ObjectUtils.CreateCopy, so the lists are copied however
        /// that utility copies them rather than by code in this class.
        /// </summary>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }

        /// <summary>
        /// 动态表单源（自定义API）
        /// </summary>
        [Serializable]
        public class TableApiDataSource : ICloneable
        {
            /// <summary>
            /// 报表Gid
            /// </summary>
            [SimpleProperty]
            [DefaultValue("")]
            public string CategoryGid { get; set; }

            /// <summary>
            /// 报表名称
            /// </summary>
            [SimpleProperty]
            [DefaultValue("")]
            public string CategoryName { get; set; }

            /// <summary>
            /// 图表Gid
            /// </summary>
            [SimpleProperty]
            [DefaultValue("")]
            public string ChartGid { get; set; }

            /// <summary>
            /// 图表名称
            /// </summary>
            [SimpleProperty]
            [DefaultValue("")]
            public string ChartName { get; set; }

            public object Clone()
            {
                return ObjectUtils.CreateCopy(this);
            }
        }
}
