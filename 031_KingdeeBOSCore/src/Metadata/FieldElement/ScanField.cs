/*
 * Describes a text field filled by scanning. The constructor sets the scan element type and an
 * edit length of 100. SetFieldValue strips trailing whitespace from string input before TextField
 * writes it. QuerySetting carries a ScanQuerySettingPara, a plain serializable entity holding how
 * scanned text is looked up; its int flags default to 0. QuerySetting has no initializer, so it
 * stays null until assigned.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 扫描控件字段
    /// </summary>
    [Serializable]
    public class ScanField : TextField
    {

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ScanField()
            : this(string.Empty)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">关键字：字段标识</param>
        public ScanField(string key) : base(key) { this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SCANFIELD; this.Editlen = 100; }

        /// <summary>
        /// 控件类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SCANFIELD)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>
        /// 扫描查询参数
        /// </summary>
        [ComplexProperty]
        public ScanQuerySettingPara QuerySetting { get; set; }

        /// <summary>
        /// 设置字段值
        /// </summary>
        /// <param name="model">表单视图模型</param>
        /// <param name="activeRow">当前行数据</param>
        /// <param name="value">字段值</param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // Values that are not strings, including null, pass through unchanged.
            object newValue = value;

            if (value is string)
            {
                // Only trailing whitespace is removed, so "A001\r\n" is stored as "A001" while any
                // leading spaces remain.
                newValue = Convert.ToString(value).TrimEnd();
            }

            // The trimmed value goes to TextField's own SetFieldValue, which does the actual write
            // to the row.
            base.SetFieldValue(model, activeRow, newValue);
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="metadata">所属的单据元数据对象</param>
        /// <param name="currentLocaleId">当前区域标识</param>
        /// <param name="propertys">字段元素属性列表</param>
        /// <param name="isv">调用标识</param>
        /// <returns>检查结果</returns>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Adds no scan-specific checks, so the result is exactly what TextField's Check
            // returns.
            var result = base.Check(metadata, currentLocaleId, propertys, isv);

            return result;
        }
    }

    /// <summary>
    /// 扫描界面的查询设置
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ScanQuerySettingPara
    {

        /// <summary>
        /// 扫描到的文本信息，查找到的数据规划到的字段
        /// </summary>
        [SimpleProperty]
        public string SrcDisplayFieldName { get; set; }

        /// <summary>
        /// 扫描查询类型，综合/动态
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int QueryType { get; set; }

        /// <summary>
        /// 手工选择查询结果，扫描输入时，如果查询出多条不直接更新，需要手工选
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int IsManualSelect { get; set; }

        /// <summary>
        /// 扫描后精确匹配一条记录自动回填数据是否提示
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int IsShowMsg { get; set; }

        /// <summary>
        /// 查询字段列表
        /// </summary>
        [SimpleProperty]
        public string QueryFieldNameList { get; set; }

    }
}
