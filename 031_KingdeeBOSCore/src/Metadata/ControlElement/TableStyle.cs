/*
 * Base class for table row and column styles; it gives each style an id and a size type that
 * starts as Absolute.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    [DataEntityType]
    public abstract class TableStyle
    {
        private string _id;

        public TableStyle()
        {
            this.SizeType = TableSizeType.Absolute;
        }

        [SimpleProperty(true)]
        public string Id {
            get
            {
                // The id is generated on first read and then kept. Assigning null or an empty
                // string makes the next read generate a new one.
                if (string.IsNullOrEmpty(this._id))
                    this._id = Guid.NewGuid().ToString();
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [SimpleProperty][DefaultValue(TableSizeType.Absolute)]
        public TableSizeType SizeType { get; set; }
    }
}
