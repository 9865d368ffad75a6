/*
 * Event data for setting a base-data field's value by number. It holds the field, its key, the
 * active row, optional query parameters and a filter string, two display flags, the number being
 * set and a Cancel flag.
 */
using System;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BeforeSetItemValueByNumberArgs : EventArgs
    {
        public string BaseDataFieldKey { get; set; }
        public Field BaseDataField { get; set; }
        public int    Row { get; set; }
        public DynamicObject    ActiveRow { get; set; }
        public QueryBuilderParemeter QueryBuilderParemeter { get; set; }
        public string Filter { get; set; }

        /// <summary>
        /// Turns both display flags on and Cancel off. Row, Filter, QueryBuilderParemeter and
        /// CurrentSetNumber keep their defaults of 0 or null until a caller sets them.
        /// </summary>
        public BeforeSetItemValueByNumberArgs(string basedatafieldkey, Field basedatefield, DynamicObject activeRow)
        {
            this.BaseDataFieldKey = basedatafieldkey;
            this.BaseDataField = basedatefield;
            this.ActiveRow = activeRow;
			this.IsShowApproved = true;
			this.IsShowUsed = true;
			this.Cancel = false;
        }

        /// <summary>
        /// 是否显示可用基础资料
        /// </summary>
        public bool IsShowUsed { get; set; }

        /// <summary>
        /// 是否显示已审核基础资料
        /// </summary>
        public bool IsShowApproved { get; set; }

        public string CurrentSetNumber { get; set; }

        public bool Cancel { get; set; }

    }
}
