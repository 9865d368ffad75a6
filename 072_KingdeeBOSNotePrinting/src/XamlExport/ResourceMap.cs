using System.Collections.Generic;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.XamlExport
{
    /// <summary>
    /// Which registered resource (by name) each brick of one export uses.
    /// </summary>
    internal class ResourceMap
    {
        private readonly Dictionary<string, string> _textStyles = new Dictionary<string, string>();

        public Dictionary<VisualBrick, string> BorderStylesDictionary { get; } = new Dictionary<VisualBrick, string>();

        public Dictionary<BrickBase, string> ImageResourcesDictionary { get; } = new Dictionary<BrickBase, string>();

        public Dictionary<LineBrick, string> LineStylesDictionary { get; } = new Dictionary<LineBrick, string>();

        public Dictionary<TextBrick, string> TextBlockStylesDictionary { get; } = new Dictionary<TextBrick, string>();

        public bool ShouldAddCheckBoxTemplates { get; set; }

        /// <summary>
        /// The border style with no border and a transparent background (empty until registered).
        /// </summary>
        public string TransparentBorderStyleKey { get; private set; }

        public void SetTransparentBorderStyleKey(string key)
        {
            this.TransparentBorderStyleKey = key;
        }

        public bool TextStyleContainsKey(string styleKey)
        {
            return this._textStyles.ContainsKey(styleKey);
        }

        public void SetTextStyle(string styleKey, string resourceId)
        {
            this._textStyles[styleKey] = resourceId;
        }
    }
}
