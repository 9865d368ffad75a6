/*
 * Pairs a string value with its display text; ToString returns the text, so a list shows the label
 * while the value stays attached.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    internal class BindingItem
    {
        public string value = string.Empty;
        public string text = string.Empty;

        public BindingItem(string v, string t)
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
