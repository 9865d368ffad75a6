/*
 * Base for string element properties whose default is the empty string. XML text goes into the
 * property map unchanged, and only non-empty strings are registered in a static resource.
 */
namespace Kingdee.BOS.NotePrinting.Framework.Metadata.Property
{
    using ReportOne.Common.Element;
    using ReportOne.Common.Element.Properties;
    using Kingdee.BOS.NotePrinting.Resources;
    using Kingdee.BOS.Util;

    /// <summary>
    /// String类型属性
    /// </summary>
    internal abstract class StringProp : AbstractElementProperty
    {
        private static readonly string DefaultValString = string.Empty;

        public override object DefaultValue { get { return DefaultValString; } }

        protected override object XmlVal2ProVal(string xmlVal)
        {
            // No trimming or conversion is done; the attribute text is the property value.
            return xmlVal;
        }

        protected override void SetPropIntoRes(AbstractElement element, StaticResource res, object propVal)
        {
            // Any value that is not a string stays at the empty default and so is skipped below.
            string newVal = DefaultValString;
            if (propVal is string) newVal = (string)propVal;
            // String == compares by content, so both an empty string and a non-string value return
            // here.
            if (newVal == DefaultValString) return;
            res.RegisProperty(element.GetId(), this.PropKey, propVal);
        }
    }
}
