/*
 * Designer model that adds read-only form metadata and the current locale id.
 */
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Designer
{
    public interface IMetaDataDesignerModel : IDesignerModel
    {
        FormMetadata FormMetaData { get;}
        int CurrentLocaleId { get;}
    }
}
