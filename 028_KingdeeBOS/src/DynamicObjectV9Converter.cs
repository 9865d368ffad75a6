/*
 * Write-only Json.NET converter that writes a DynamicObject as a JSON object holding its
 * properties plus bookkeeping entries. These are the type description on root objects, the deleted
 * rows of child collections, and the dirty flags, snapshots and from-database flag of its entity
 * state. Child objects are written through the same serializer, so nested objects come back to
 * this converter when it is registered with that serializer.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS
{
    public class DynamicObjectV9Converter : JsonConverter
    {
        /// <summary>
        /// Looked up once by reflection because GetDirtyFlags is non-public. If it is not found
        /// this stays null, and the whole entity-state block is skipped, including $$FromDatabase.
        /// </summary>
        static MethodInfo methond_BoolDataEntityState_GetDirtyFlags = typeof(BoolDataEntityState)
            .GetMethod("GetDirtyFlags", BindingFlags.NonPublic | BindingFlags.Instance);

        public DynamicObjectV9Converter()
        {
        }
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DynamicObject);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }
        public override bool CanRead { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var obj = value as DynamicObject;


            if (obj == null)
            {
                return;
            }
            var dynamicObjectType = obj.DynamicObjectType;
            writer.WriteStartObject();

            // Only an object with no Parent and not marked IgnoreDt carries $$DynamicObjectType,
            // so children that have a Parent do not repeat the type description.
            if (obj.Parent == null && !obj.IgnoreDt)
            {
                writer.WritePropertyName("$$DynamicObjectType");
                serializer.Serialize(writer, dynamicObjectType);
            }

            foreach (var prop in dynamicObjectType.Properties)
            {
                if (prop is DynamicCollectionProperty)
                {
                    DynamicObjectCollection collection = prop.GetValue(obj) as DynamicObjectCollection;
                    writer.WritePropertyName(prop.Name);
                    // A null collection is written as null and then gets no $$DeleteRows entry.
                    serializer.Serialize(writer, collection?.ToArray());
                    if (collection != null)
                    {
                        writer.WritePropertyName(prop.Name + "$$DeleteRows");
                        serializer.Serialize(writer, collection.DeleteRows);
                    }
                }
                else if (prop is DynamicComplexProperty)
                {
                    DynamicObject detail = prop.GetValue(obj) as DynamicObject;
                    if (detail != null)
                    {
                        // Setting IgnoreDt changes the child object itself and stays set after
                        // serialization. It suppresses the child's type entry even if the child
                        // has no Parent.
                        detail.IgnoreDt = true;
                    }
                    writer.WritePropertyName(prop.Name);
                    serializer.Serialize(writer, prop.GetValue(obj));
                }
                else
                {
                    writer.WritePropertyName(prop.Name);
                    serializer.Serialize(writer, prop.GetValue(obj));
                }
            }

            var state = obj.DataEntityState as BoolDataEntityState;
            if (state != null && methond_BoolDataEntityState_GetDirtyFlags != null)
            {
                var dirtyFlags = methond_BoolDataEntityState_GetDirtyFlags.Invoke(state, null) as int[];
                if (dirtyFlags != null)
                {
                    writer.WritePropertyName("$$DirtyFlags");
                    // Flags are joined into one string; for example, flags 0, 3 and 5 are written
                    // as "0,3,5".
                    serializer.Serialize(writer, string.Join(",", dirtyFlags));
                }

                if (state.PkSnapSet != null)
                {
                    writer.WritePropertyName("$$Snapshots");
                    serializer.Serialize(writer, state.PkSnapSet.Snapshots.ToArray());
                }
                writer.WritePropertyName("$$FromDatabase");
                serializer.Serialize(writer, state.FromDatabase);
            }
            writer.WriteEndObject();
        }
    }
}
