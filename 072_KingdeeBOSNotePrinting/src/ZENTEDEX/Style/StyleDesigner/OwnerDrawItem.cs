using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    /// <summary>
    /// An entry of an owner-drawn list (the negative-number styles of the digit format pane): its
    /// text and its own text colour (Color.Empty: the list's normal text colour).
    /// </summary>
    public class OwnerDrawItem
    {
        public OwnerDrawItem(string name, Color foreColor)
        {
            this.Name = name;
            this.ForeColor = foreColor;
        }

        public string Name { get; private set; }

        public Color ForeColor { get; private set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
