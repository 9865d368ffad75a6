/*
 * Row entry of a table layout whose Height becomes each cell's height in
 * TableLayoutPanelAppearance.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class RowStyle : TableStyle
    {
        public RowStyle()
        {
        }

        [SimpleProperty]
        public float Height { get; set; }
    }
}
