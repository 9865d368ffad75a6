/*
 * Integer field type with its own element type number and a control-behavior bit mask. Every value
 * assigned to FunControl first loses a fixed set of behavior flags: multi, import, the export
 * templates, copy, cross report, series new, batch fill and bulk edit. The result then passes
 * through the inherited MustIncludeFunControl. DefaultFunControl and the DefaultValue attributes
 * repeat the constructor's numbers.
 */
using System;

using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class AttachmentCountField : IntegerField
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AttachmentCountField()
            : this("")
        {

        }
		/// <summary>
		/// Backing store for FunControl; the constructor's assignment goes through the setter, so
		/// the stored mask is the filtered form of this value.
		/// </summary>
		private int _funControl = 61454;
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="key">标识</param>
		public AttachmentCountField(string key)
            : base(key)
        {
            this.ElementType = 60529;
            // 控件行为定义
			this.FunControl = 61454;
        }

        /// <summary>
        /// The override only forwards to the base; it adds the DefaultValue attribute that matches
        /// the constructor's value.
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(60529)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

		/// <summary>
		/// 控件行为定义
		/// </summary>
		/// <remarks>FunControl</remarks>
		[SimpleProperty]
		[System.ComponentModel.DefaultValue(61454)]
		public override int FunControl
		{
			get { return _funControl; }
			// Removal runs before MustIncludeFunControl, so any flag that method requires stays
			// set even when it also appears in the filter list.
			set { _funControl = FilterFunControl(value); _funControl = MustIncludeFunControl(_funControl); }
		}

		/// <summary>
		/// Same number as the initial mask and the DefaultValue attribute on FunControl.
		/// </summary>
		protected override int DefaultFunControl
		{
			get { return 61454; }
		}

		protected override int FilterFunControl(int funControl)
		{
			// Each flag is subtracted only when all its bits are set, so subtraction never borrows
			// from other bits; for example, 0b1010 with flag 0b0010 becomes 0b1000, the same as
			// clearing it with AND NOT.
			if ((funControl & Field.FUNCONTROL_MULTI) == Field.FUNCONTROL_MULTI) funControl -= Field.FUNCONTROL_MULTI;
			if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD) funControl -= Field.FUNCONTROL_IMPORT_FIELD;
			if ((funControl & Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE) funControl -= Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE;
			if ((funControl & Field.FUNCONTROL_COPY) == Field.FUNCONTROL_COPY) funControl -= Field.FUNCONTROL_COPY;
			if ((funControl & Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) funControl -= Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
			if ((funControl & Field.FUNCONTROL_CROSS_REPORT) == Field.FUNCONTROL_CROSS_REPORT) funControl -= Field.FUNCONTROL_CROSS_REPORT;
			if ((funControl & Field.FUNCONTROL_SERIES_NEW_TOTE) == Field.FUNCONTROL_SERIES_NEW_TOTE) funControl -= Field.FUNCONTROL_SERIES_NEW_TOTE;
			if ((funControl & Field.FUNCONTROL_BATCHFILL) == Field.FUNCONTROL_BATCHFILL) funControl -= Field.FUNCONTROL_BATCHFILL;
			if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT) funControl -= Field.FUNCONTROL_BULK_EDIT;
			return funControl;
		}
	}
}
