using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public abstract class AbsReserveConver : IReserveConvert
    {
        protected Context _ctx;

        public abstract List<ReserveLinkSelectRow> ToLink();

        public AbsReserveConver(Context ctx) => _ctx = ctx;

        /// <summary>
        /// Returns the same target instance it was given.
        /// </summary>
        protected virtual DynamicObject Convert(DynamicObject sourceData, DynamicObject targetData)
        {
            foreach (DynamicProperty property in targetData.DynamicObjectType.Properties)
            {
                // Skipping the primary key keeps the target's own identity; copying it would make
                // the target share the source record's key.
                if (!property.Equals(targetData.DynamicObjectType.PrimaryKey))
                {
                    DynamicProperty sourceProperty = null;
                    object obj = null;
                    // Fields are matched by name only; target fields absent from the source keep
                    // their current values.
                    if (sourceData.DynamicObjectType.Properties.TryGetValue(property.Name, out sourceProperty))
                    {
                        obj = sourceProperty.GetValue(sourceData);
                        property.SetValue(targetData, obj);
                    }
                }
            }
            return targetData;
        }
    }
}
