using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Core
{
    // STAND-IN: saving through the application server's operation engine (not in the tree); see OperationEngineStandIn.
    public class SaveService
    {
        /// <summary>Throws NotSupportedException: the engine that writes the data entities is not in this build.</summary>
        public DynamicObject[] Save(Context ctx, DynamicObject[] dataObject)
        {
            throw OperationEngineStandIn.NotSupported("Save");
        }
    }
}
