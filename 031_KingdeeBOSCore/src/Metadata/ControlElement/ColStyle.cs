/*
 * Column entry of a table layout whose Width becomes each cell's width in
 * TableLayoutPanelAppearance.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ControlElement
{
    [Serializable]
    public class ColStyle : TableStyle
    {
        public ColStyle()
        {
        }

        [SimpleProperty]
        public float Width { get; set; }
    }
}
