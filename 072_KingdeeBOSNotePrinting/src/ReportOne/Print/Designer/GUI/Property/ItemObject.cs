/*
 * Pairs a stored value with display text. ToString returns the text, so list controls show that
 * text while the value stays with the item.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    public class ItemObject
    {
        public string text = string.Empty;
        public string value = string.Empty;

        public ItemObject(string v, string t)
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
