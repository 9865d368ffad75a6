/*
 * Joins the given strings in order, then swaps the first and last Offset characters of the result.
 * Offset starts at 1 and can be changed through its setter.
 */
using System.Text;

namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
    public class StringOffsetMeger
    {
        public int Offset { get; set; }

        public StringOffsetMeger()
        {
            Offset = 1;
        }

        public string Meger(string[] strArrary)
        {
            if (strArrary == null || strArrary.Length == 0)
            {
                return string.Empty;
            }

            StringBuilder stringBuilder = new StringBuilder();
            foreach (string item in strArrary)
            {
                stringBuilder.Append(item);
            }

            string text = stringBuilder.ToString();
            // With Offset 1, "abcdef" has length 6 > 2, so the result is "f" + "bcde" + "a" =
            // "fbcdea". If the length is above Offset but at most twice Offset, the last Offset
            // characters move to the front, e.g. "ab" becomes "ba". Text no longer than Offset
            // comes back unchanged.
            if (text.Length > Offset + Offset)
            {
                text = text.Substring(text.Length - Offset, Offset) + text.Substring(Offset, text.Length - Offset - Offset) + text.Substring(0, Offset);
            }
            else if (text.Length > Offset)
            {
                text = text.Substring(text.Length - Offset, Offset) + text.Substring(0, text.Length - Offset);
            }

            return text;
        }
    }
}
