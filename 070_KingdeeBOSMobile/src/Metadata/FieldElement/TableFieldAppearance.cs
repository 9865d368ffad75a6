/*
 * Describes how the mobile table field appears and what it sends to the client. The constructor
 * sets element type 1216, creates both data source objects and sets IsFill to 0. CreateControl
 * always adds the kdtablefield xtype and isFill, and adds the row-click, header-height and
 * header-color keys only when they hold meaningful values. GetBindValue puts the field's value for
 * the bound row under "value".
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Report;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Mobile.Metadata.FieldElement
{
    /// <summary>
    /// 列表字段
    /// </summary>
    [Serializable]
    public class TableFieldAppearance : FieldAppearance
    {

        public TableFieldAppearance() : this("") { }

        public TableFieldAppearance(string key) : base(key)
        {
            // Matches the 1216 set by TableField, so the field and its appearance carry the same
            // element type.
            this.ElementType = 1216;
            //SQL动态报表数据源
            this.SQLDataSource = new TableSQLDataSource();
            // Both data source objects are created here, so a new appearance never holds null for
            // them even before any settings are loaded.
            this.EasyReportSettingInfo = new TableEasyReportSettingInfo();
            // Matches the DefaultValue(0) attribute on IsFill, so a new table does not fill its
            // parent.
            this.IsFill = 0;

        }

        [SimpleProperty]
        [DefaultValue(1216)]
        public override Int32 ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 是否填充父容器。0-不填充；1-填充
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int IsFill { get; set; }

        /// <summary>
        /// 表头和列之间间隙的高度
        /// </summary>
        [SimpleProperty]
        public int HeadHeight { get; set; }

        /// <summary>
        /// 分界线在何处, 0表示不分界, 1表示从第0列开始, 2表示从第1列开始...
        /// </summary>
        [SimpleProperty]
        public int SplitAt { get; set; }

        /// <summary>
        /// 表头-背景色
        /// </summary>
        [SimpleProperty]
        public string HeadBackColor { get; set; }


        /// <summary>
        /// 表头-字体颜色
        /// </summary>
        [SimpleProperty]
        public string HeadTextColor { get; set; }

        /// <summary>
        /// 明细行是否触发点击
        /// </summary>
        [SimpleProperty]
        public int FireRowClickEvent { get; set; }

        /// <summary>
        /// 筛选面板key
        /// </summary>
        [SimpleProperty]
        public string FilterPanelKey { get; set; }

        public override JSONObject CreateControl()
        {
            JSONObject res = base.CreateControl();
            res.Put("xtype", "kdtablefield");
            // isFill is sent every time, even when it is 0, while the keys below are added only
            // when they hold a value.
            res.Put("isFill", IsFill);
            // Only the exact value 1 turns on row clicks. A value of 0, 2 or anything else adds no
            // fireclick key.
            if (this.FireRowClickEvent == 1)
            {
                res.Put("fireclick", 1);
            }
            // A header height of zero or below is left out, so the client uses its own spacing.
            // For example, 20 is sent as headheight 20.
            if (this.HeadHeight > 0)
            {
                res.Put("headheight", this.HeadHeight);
            }

            // Null, empty or whitespace-only colors are left out rather than sent as blank
            // strings; the text color below follows the same rule.
            if (!string.IsNullOrWhiteSpace(this.HeadBackColor))
            {
                res.Put("headbackcolor", this.HeadBackColor);
            }

            if (!string.IsNullOrWhiteSpace(this.HeadTextColor))
            {
                res.Put("headtextcolor", this.HeadTextColor);
            }

            return res;
        }

        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject result = base.GetBindValue(arg);

            // The value is read from the row in the bind arguments and replaces any "value" entry
            // the base result already held.
            var fldVal = this.Field.GetFieldValue(arg.RowData);
            result["value"] = fldVal;
            return result;
        }

        /// <summary>
        /// 数据来源: 0是sql	1是单据
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int DataSourceType { get; set; }

        /// <summary>
        /// sql动态报表数据源
        /// </summary>
        [ComplexProperty]
        public TableSQLDataSource SQLDataSource { get; set; }

        /// <summary>
        /// 简单报表数据源
        /// </summary>
        [ComplexProperty]
        public TableEasyReportSettingInfo EasyReportSettingInfo { get; set; }

    }
}
