using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.App.Core
{
    // STAND-IN: reading data entities through the application server's ORM engine (not in the tree);
    // see OperationEngineStandIn.
    public class BusinessDataReader
    {
        private readonly Context _ctx;

        public BusinessDataReader(Context ctx)
        {
            this._ctx = ctx;
        }

        /// <summary>Throws NotSupportedException: the engine that loads the data entities is not in this build.</summary>
        public DynamicObject[] Load(object[] pkValues, DynamicObjectType type, bool loadReferenceData)
        {
            throw OperationEngineStandIn.NotSupported("Load");
        }
    }
}
