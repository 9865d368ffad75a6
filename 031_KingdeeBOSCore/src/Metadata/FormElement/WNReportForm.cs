/*
 * Report form metadata holding its report type, a list of service plug-ins and optional design and
 * data source objects whose attributes mark how the metadata layer stores them.
 * BillWNReportDesignInfo keeps a binary layout and a list of bound column names, each exposed as a
 * text property: Base64 for the layout and converter-serialized text for the columns.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.WNReport.DS;
using Kingdee.BOS.Core.Metadata.WNReport.SqlOver;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    [Serializable]
    public class WNReportForm : Form
    {

        /// <summary>
        /// Chains to the keyed constructor with an empty key, then sets DevReportType to None.
        /// </summary>
        public WNReportForm() : this(string.Empty)
        {
            this.DevReportType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_DevReportType.None;
        }

        public WNReportForm(string key) : base(key)
        {
            // Starts the plug-in list empty so callers can add to it without a null check.
            this.WNReportServicePlugins = new List<PlugIn>();
        }
        /// <summary>
        /// 动态报表类型
        /// </summary>
        [SimpleProperty]
        public Kingdee.BOS.Core.Enums.BOSEnums.Enu_DevReportType DevReportType { get; set; }
        [CollectionProperty]
        public List<PlugIn> WNReportServicePlugins { get; set; }

        /// <summary>
        /// The complex property objects are not created by the constructors and stay null until
        /// assigned.
        /// </summary>
        [ComplexProperty]
        public BillWNReportDesignInfo BillDesignInfo { get; set; }

        [ComplexProperty]
        public WNDataSource DataSourceInfo { get; set; }

        [ComplexProperty]
        public WNSumDataSource SumDataSourceInfo { get; set; }

        [ComplexProperty]
        public WNCrossDataSource CrossDataSourceInfo { get; set; }

        [ComplexProperty]
        public WNSqlOverReportInfo SqlOverReportInfo { get; set; }
    }

    [Serializable]
    public class BillWNReportDesignInfo : ICloneable
    {
        public BillWNReportDesignInfo()
        {
            this.BindingColumns = new List<string>();
        }

        #region 属性
        /// <summary>
        /// 数据来源的表单ID
        /// </summary>
        [SimpleProperty]
        public string SourceFormId { get; set; }

        /// <summary>
        /// 报表设计布局
        /// </summary>
        public byte[] DevLayout { get; set; }

        /// <summary>
        /// 报表设计布局(json)
        /// </summary>
        [SimpleProperty]
        public string Layout
        {
            get
            {
                // An unset DevLayout reads as an empty string.
                if (this.DevLayout == null)
                {
                    return string.Empty;
                }
                return Convert.ToBase64String(this.DevLayout);
            }
            set
            {
                // Decodes Base64, so bytes {1, 2, 3} round-trip as "AQID"; a null or malformed
                // string makes Convert throw.
                this.DevLayout = Convert.FromBase64String(value);
            }
        }

        /// <summary>
        /// BindingColumns holds the data; BindingCols is only its serialized text form, and setting
        /// it replaces the whole list.
        /// </summary>
        public List<string> BindingColumns { get; set; }
        /// <summary>
        /// 绑定列名
        /// </summary>
        [SimpleProperty]
        public string BindingCols
        {
            get
            {
                return KDObjectConverter.SerializeObject(this.BindingColumns);
            }
            set
            {
                this.BindingColumns = KDObjectConverter.DeserializeObject<List<string>>(value);
            }
        }



        #endregion

        #region 函数
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
        #endregion
    }
}
