/*
 * Pairs a component item with the PreSaveType decided by that item's PreSave call, for example
 * Update for extension-package entries.
 */
namespace Kingdee.BOS.Package.ProductModel
{
    public class PreSaveResult
    {
        public PreSaveResult(IComponentItem item, PreSaveType result)
        {
            this.Item = item;
            this.Result = result;
        }
        public IComponentItem Item { get; set; }
        public PreSaveType Result { get; set; }
    }
}
