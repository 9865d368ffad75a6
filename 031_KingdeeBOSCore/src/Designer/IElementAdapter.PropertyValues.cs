/*
 * Part of the partial element-adapter interface: reads and writes property values by name and
 * exposes a designer model.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
namespace Kingdee.BOS.Core.Designer
{
    public partial interface IElementAdapter
    {
        object GetPropertyValue(string p);
        void SetPropertyValue(string p, object value, bool p_2);

        IDesignerModel Model { get; }
    }
}
