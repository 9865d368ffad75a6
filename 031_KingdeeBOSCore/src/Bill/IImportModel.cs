/*
 * Lets import code store a flex-field data object under a key.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Bill
{
    public interface IImportModel
    {
        void SetFlexFieldDataDic(string key, DynamicObject dyObject);
    }
}
