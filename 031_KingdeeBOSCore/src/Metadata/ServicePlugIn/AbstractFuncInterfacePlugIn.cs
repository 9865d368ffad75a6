/*
 * Default function-interface plug-in: it requires no interface, lets every check pass and does
 * nothing after save or delete, so subclasses override only the hooks they need.
 */
using Kingdee.BOS.Core.Metadata.ServicePlugIn.Args;

namespace Kingdee.BOS.Core.Metadata.ServicePlugIn
{
    public class AbstractFuncInterfacePlugIn : IFuncInterfacePlugIn
    {
        #region IFuncInterfacePlugIn 成员

        public virtual bool MustImplementFuncInterface(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs)
        {
            return false;
        }

        public virtual bool Check(AbstractBusinessMetadata metadata, BeforeSaveMetadataArgs eventArgs)
        {
            return true;
        }

        public virtual void AfterSave(AfterSaveMetadataArgs args)
        {
            
        }

        public virtual void AfterDelete(AfterDeleteMetadataArgs args)
        {

        }
        #endregion
    }
}
