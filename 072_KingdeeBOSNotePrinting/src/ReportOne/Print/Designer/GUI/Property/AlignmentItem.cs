/*
 * Wraps a horizontal or vertical alignment value with its display text. ToString returns that
 * text, so a list that shows its items through ToString displays the label while the enum value
 * stays attached to the item.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    internal class HAlignmentItem
    {
        public HorizontalAlignment value = HorizontalAlignment.LEFT;
        public string text = "";

        public HAlignmentItem(HorizontalAlignment v, string t)
        {
            this.value = v;
            this.text = t;
        }

        /// <summary>
        /// Returns the label rather than the enum name.
        /// </summary>
        public override string ToString()
        {
            return this.text;
        }
    }

    internal class VAlignmentItem
    {
        public VerticalAlignment value = VerticalAlignment.TOP;
        public string text = "";

        public VAlignmentItem(VerticalAlignment v, string t)
        {
            this.value = v;
            this.text = t;
        }

        public override string ToString()
        {
            return this.text;
        }
    }
}
