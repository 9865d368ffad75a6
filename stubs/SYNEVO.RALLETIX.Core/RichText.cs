// Stand-in for the customer library SYNEVO.RALLETIX.Core, which is not in the tree.
// Only what 088's InlayHtml reads: the rich-text editor's latest text per user ID
// (the editor page opened by InlayHtml delivers it; InlayHtml saves it into FRichText and drops it on close).
using System.Collections.Generic;

namespace SYNEVO.RALLETIX.Core
{
    public static class RichText
    {
        /// <summary>Editor text by user ID.</summary>
        public static Dictionary<string, string> RihTextKeys = new Dictionary<string, string>();
    }
}
