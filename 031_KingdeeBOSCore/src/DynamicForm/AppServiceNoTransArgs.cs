/*
 * Wraps an array of data objects; DataEntities holds the very array reference the constructor
 * receives.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm
{
    public class AppServiceNoTransArgs
    {
        public AppServiceNoTransArgs(DynamicObject[] dataObjects)
        {
            DataEntities = dataObjects;
        }

        public DynamicObject[] DataEntities { get; private set; }
    }
}
