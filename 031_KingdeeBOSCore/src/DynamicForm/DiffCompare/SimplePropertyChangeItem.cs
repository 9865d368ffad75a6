/*
 * Records one field difference by keeping references to the current entity, the base entity and
 * the field, rather than the differing values themselves, which stay inside the two entities.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.DiffCompare
{
    public class SimplePropertyChangeItem: IChangeItem
    {
        public SimplePropertyChangeItem(DynamicObject currentDataEntity, DynamicObject baseEntityDataEntity, Field field)
        {
            CurrentDataEntity = currentDataEntity;
            BaseEntityDataEntity = baseEntityDataEntity;
            Field = field;
        }

        public DynamicObject CurrentDataEntity { get; private set; }
        public DynamicObject BaseEntityDataEntity { get; private set; }
        public Field Field { get; private set; }
    }
}
