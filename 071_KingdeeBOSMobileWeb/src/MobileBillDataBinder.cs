/*
 * Runs the base initial binding, then scans the view's layout appearances for mobile proxy fields
 * whose source is an assistant field, collecting each match into two parallel lists.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Metadata.FieldElement;
using Kingdee.BOS.Web.DynamicForm;

namespace Kingdee.BOS.Mobile.Web
{
    public class MobileBillDataBinder : DataBinder
    {
        public override void BindInitiData()
        {
            base.BindInitiData();
            List<MobileProxyFieldAppearance> assFields = new List<MobileProxyFieldAppearance>();
            List<MobileProxyField> mulAssFields = new List<MobileProxyField>();
            for (int i = 0; i < this.View.LayoutInfo.Appearances.Count; i++)
            {
                MobileProxyFieldAppearance proxyFieldAppearance = this.View.LayoutInfo.Appearances[i] as MobileProxyFieldAppearance;
                if (proxyFieldAppearance != null)
                {
                    // The cast throws InvalidCastException if a proxy appearance's Field is not a
                    // MobileProxyField.
                    MobileProxyField proxyField = (MobileProxyField)proxyFieldAppearance.Field;
                    if (proxyField.SourceField is AssistantField)
                    {
                        // Both lists grow together, so the appearance at any index belongs to the
                        // field at the same index.
                        assFields.Add(proxyFieldAppearance);
                        mulAssFields.Add(proxyField);
                    }
                }
            }
        }
    }
}
