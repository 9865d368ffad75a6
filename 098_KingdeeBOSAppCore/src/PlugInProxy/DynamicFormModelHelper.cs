// Kingdee.BOS.App.Core (part 098): creates the application server's form model proxy and finds the
// bill head of a data row.
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Core.PlugInProxy
{
    public static class DynamicFormModelHelper
    {
        /// <summary>
        /// A model over the business info for the context; the default-value calculator, when
        /// given, is the one the model fills new rows with.
        /// </summary>
        public static DynamicFormModelProxy CreateModelProxy(Context ctx, BusinessInfo businessInfo, IDefaultValueCalculator defaultValueCalculator = null)
        {
            ForgaldeRoProvider provider = new ForgaldeRoProvider();
            provider.Add(typeof(DynamicFormModelPlugInProxy), new DynamicFormModelPlugInProxy());
            if (defaultValueCalculator != null)
            {
                provider.Add(typeof(IDefaultValueCalculator), defaultValueCalculator);
            }
            DynamicFormModelProxy model = new DynamicFormModelProxy();
            model.SetContext(ctx, businessInfo, provider);
            return model;
        }

        /// <summary>
        /// The bill head the row belongs to (the row itself when it has no parent object).
        /// </summary>
        public static DynamicObject GetHeadDataObject(DynamicObject row)
        {
            DynamicObject head = row;
            while (head != null && head.Parent is DynamicObject)
            {
                head = (DynamicObject)head.Parent;
            }
            return head;
        }
    }
}
