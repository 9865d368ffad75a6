/*
 * Defines the field element that shows an amount in upper-case (大写) form, tagged with element type
 * 1020. It has no column name of its own: FieldName always reads as empty and ignores writes. Its
 * FunControl bit mask goes through FilterFunControl, which clears four behaviors not wanted here,
 * and then through MustIncludeFunControl before it is stored. The upper-case style can be set once
 * for all languages or per language, and AmountDisplayFieldAppearance chooses between them at
 * display time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using ORMAttr = Kingdee.BOS.Orm.DataEntity.SimplePropertyAttribute;
using ORMCLAttr = Kingdee.BOS.Orm.DataEntity.CollectionPropertyAttribute;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 描    述：大写金额元素
    /// </summary>
    [Serializable]
    public class AmountDisplayField : Field
    {
        #region 构造方法

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public AmountDisplayField()
            : this("")
        {
        }

        /// <summary>
        /// 有参构造函数
        /// </summary>
        /// <param name="key">立档key</param>
        public AmountDisplayField(string key)
            : base(key)
        {
            // Sets the element type through the overridden property, so new instances hold the
            // same 1020 that the DefaultValue attribute on ElementType declares.
            ElementType = 1020;
        }

        /// <summary>
        /// 字段名
        /// </summary>
        public override string FieldName
        {
            // Always empty, and the setter discards values, so neither assignment nor
            // deserialization can give this element a field name.
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Starts at the same 62543 that DefaultFunControl returns. This initial value is stored
        /// directly and does not pass through the setter's filtering.
        /// </summary>
        private int _funControl = 62543;

        #endregion

        #region 属性

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(1020)]
        [ORMAttr()]
        public override int ElementType 
        {
            get { return base.ElementType; }
            set { base.ElementType = value; }
        }

        /// <summary>
        /// 大小写样式
        /// </summary>
        [ORMAttr]
        public string UpperStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 多语言大小写样式
        /// </summary>
        [ORMCLAttr]
        public List<MultiUpperStyle> MultiLangUpperStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 字段功能控制，该域控件的功能是否允许被禁用，0比特（最低位）为基础资料新增按钮，数值表示所有可以禁用的功能之和
        /// 1  右键新增按钮
        /// 2  右键查看按钮
        /// 4  右键修改按钮
        /// 8  右键删除按钮
        /// 16 右键关联查询
        /// 32 右键引入
        /// 64 可作为返回字段
        /// 128 可作为条件字段
        /// 256 可作为排序字段
        /// 512 可作为列表字段
        /// 1024 支持作为报表分组字段
        /// 2048 在列表点击查询对应单据
        /// 4096 可作为报表汇总字段
        /// 8192 单据切换时，是否按照编码进行对应
        /// 16384 列表调整列保存后，其他用户是否取个人列表，还是面向所有（如果有多个界面共用此控件，则取第一个控件的值进行控制）</summary>
        /// <remarks>[默认] 62543</remarks>
        [ORMAttr]
        [DefaultValue(62543)]
        public override int FunControl 
        {
            get
            {
                return this._funControl;
            } 
            set
            {
                // Order matters: the four unwanted flags are cleared first, and that result is
                // then passed to MustIncludeFunControl, whose output is what gets stored.
                this._funControl = this.FilterFunControl(value);
                this._funControl = this.MustIncludeFunControl(this._funControl);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取元素默认的行为控制
        /// </summary>
        protected override int DefaultFunControl
        {
            get { return 62543; }
        }

        /// <summary>
        /// 过滤函数管控
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            // 不需要附加的行为去除掉
            if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD)
            {
                // Each flag is subtracted only after checking that all of its bits are set.
                // Subtraction therefore just clears those bits and never borrows from other bits.
                // A value without the flag is left unchanged, so applying the filter twice gives
                // the same result as once.
                funControl -= Field.FUNCONTROL_IMPORT_FIELD;
            }

            if ((funControl & Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }

            if ((funControl & Field.FUNCONTROL_CROSS_REPORT) == Field.FUNCONTROL_CROSS_REPORT)
            {
                funControl -= Field.FUNCONTROL_CROSS_REPORT;
            }

            if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT)
            {
                funControl -= Field.FUNCONTROL_BULK_EDIT;
            }

            return funControl;
        }
        #endregion
    }
}
