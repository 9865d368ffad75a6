/*
 * Event arguments for a hyperlink click in a list, naming the entry, row and field that was
 * clicked. The parameterless constructor leaves both strings null and the row 0.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// List的。HyperlinkClick事件的参数。
    /// </summary>
    public class HyperlinkButtonClickArgs : AbstractListArgs
    {
        public HyperlinkButtonClickArgs() { }

        public string entryKey { get; set; }
        public string fieldKey { get; set; }
        public int row { get; set; }
        public HyperlinkButtonClickArgs(string entryKey, int row, string fieldKey)
        {
            this.entryKey = entryKey;
            this.row = row;
            this.fieldKey = fieldKey;
        }

    }
}
