/*
 * Plain property bag for one styled item of a mobile warning message, with all members strings
 * except the IsTitle flag.
 */
namespace Kingdee.BOS.Core.Warn.Message
{
    public class WarnMobileMessageStyle
    {
        public string Key { get; set; }

        public bool IsTitle { get; set; }

        public string Value { get; set; }

        public string Caption { get; set; }

        public string FontSize { get; set; }

        public string ForeColor { get; set; }

        public string StyleKey { get; set; }

        public string VariableType { get; set; }

        public string DisplayValue { get; set; }

        public string Tag { get; set; }
    }
}
