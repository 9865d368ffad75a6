namespace Kingdee.BOS.NotePrinting.Framework.Metadata.Property
{
    using ReportOne.Common.Element;
    using ReportOne.Common.Element.Properties;
    using Kingdee.BOS.NotePrinting.Resources;

    /// <summary>
    /// Integer类型属性
    /// </summary>
    internal abstract class IntProp : AbstractElementProperty
    {
        /// <summary>
        /// This zero is the value that parsing falls back to. It is
        /// independent of any subclass override of DefaultValue.
        /// </summary>
        private static readonly int DefaultValueInt = 0;

        public override object DefaultValue { get { return DefaultValueInt; } }

        protected override object XmlVal2ProVal(string xmlVal)
        {
            int xmlValInt = DefaultValueInt;
            // If parsing fails, TryParse sets the out value to 0. For example, "abc" becomes 0.
            int.TryParse(xmlVal, out xmlValInt);
            return xmlValInt;
        }

        protected override void SetPropIntoRes(AbstractElement element, StaticResource res, object propVal)
        {
            int newVal = DefaultValueInt;
            // Non-int values are not registered, nor is a value equal to DefaultValue.
            if(propVal is int) newVal = (int)propVal;
            if(!(propVal is int) || newVal.Equals(this.DefaultValue)) return;
            res.RegisProperty(element.GetId(), this.PropKey, propVal);
        }
    }
}
