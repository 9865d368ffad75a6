/*
 * Maps dynamic entity types to tables and runs reads, selects, saves and deletes through an
 * IDbDriver. DataManagerUtils.GetDataManager returns a DynamicDataManager, which builds a TableMap
 * from the type's metadata on every call: main table, side tables by table group, and collection
 * properties whose item types are mapped the same way. Reads load main rows in key batches,
 * recurse into entry tables, then mark the objects loaded and store key snapshots. Saves and
 * deletes collect SQL statements recursively, entries included, and hand the whole list to
 * ExecuteBatch at once. GetSaveDataSet walks the same maps to describe a save without running it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Drivers;
using Kingdee.BOS.Orm.Exceptions;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Metadata.Database;

namespace Kingdee.BOS.Orm
{
    /// <summary>Reads, selects, saves and deletes the data entities of one dynamic type through a database driver.</summary>
    public interface IDataManager
    {
        DynamicObjectType DataEntityType { get; }

        /// <summary>The entities whose keys are given, in that order (a key with no row is left out).</summary>
        IEnumerable Read(IEnumerable oids);

        /// <summary>The entities whose main-table rows meet the filter (a SQL condition on the type's table).</summary>
        IEnumerable Select(string filter, OperateOption option = null);

        /// <summary>Inserts the new entities, updates the loaded ones, deletes their removed entry rows.</summary>
        void Save(IEnumerable dataEntities);

        /// <summary>Deletes the entities of these keys with their entry rows.</summary>
        void Delete(IEnumerable oids);

        /// <summary>What a save of the entities would write: per table the rows to save with their changed values, and the rows to delete.</summary>
        ISaveDataSet GetSaveDataSet(object[] dataEntities, bool includeDefaultValue);
    }

    public static class DataManagerUtils
    {
        /// <summary>A data manager of the type over the driver; the option may carry "BatchSize" (keys per query).</summary>
        public static IDataManager GetDataManager(IDataEntityType dt, IDbDriver driver, OperateOption option = null)
        {
            // A null type passes this check and reaches DynamicDataManager, whose constructor
            // throws ArgumentNullException.
            DynamicObjectType type = dt as DynamicObjectType;
            if (dt != null && type == null)
            {
                throw new ORMDesignException("ORM", string.Format("The type {0} is not a dynamic type: the data manager maps dynamic types only.", dt.Name));
            }
            return new DynamicDataManager(type, driver, option);
        }

        /// <summary>The items as an array of T (null gives an empty array).</summary>
        public static T[] ToArray<T>(IEnumerable items)
        {
            if (items == null)
            {
                return new T[0];
            }
            return items.Cast<T>().ToArray();
        }
    }

    /// <summary>The first column of each row of a reader made when the enumeration starts (the reader is disposed at its end).</summary>
    public class DataReaderEnumerable : IEnumerable
    {
        private readonly Func<IDataReader> _readerFactory;

        public DataReaderEnumerable(Func<IDataReader> readerFactory)
        {
            this._readerFactory = readerFactory;
        }

        public IEnumerator GetEnumerator()
        {
            // The factory runs only when enumeration begins, so each enumeration opens a fresh
            // reader. Leaving a foreach early still disposes the reader through the iterator's
            // using block.
            using (IDataReader reader = this._readerFactory())
            {
                while (reader.Read())
                {
                    yield return reader.GetValue(0);
                }
            }
        }
    }

    /// <summary>
    /// The tables of a dynamic type: the type's own table (DataEntityTypeAttribute.Alias, else its name) holds its simple
    /// properties (column = the property's Alias) under its primary key; a property with a TableGroup lives in the side
    /// table "table_group" under the same key; each collection property's item type has its own table whose rows carry
    /// the owner's key in the column named as the owner's key column. Complex (reference) and multi-language properties
    /// are not stored by this manager.
    /// </summary>
    internal sealed class DynamicDataManager : IDataManager
    {
        private readonly DynamicObjectType _type;
        private readonly IDbDriver _driver;
        private readonly int _batchSize;

        public DynamicDataManager(DynamicObjectType type, IDbDriver driver, OperateOption option)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (driver == null)
            {
                throw new ArgumentNullException("driver");
            }
            this._type = type;
            this._driver = driver;
            int batchSize = 0;
            // A missing or non-positive BatchSize gives 2000 keys per query. For example, 4500
            // keys with the default run as three queries of 2000, 2000 and 500.
            this._batchSize = option != null && option.TryGetVariableValue("BatchSize", out batchSize) && batchSize > 0 ? batchSize : 2000;
        }

        public DynamicObjectType DataEntityType
        {
            get { return this._type; }
        }

        #region metadata

        /// <summary>
        /// Built anew by MapOf on every call and never cached, so metadata changes show on the next
        /// operation.
        /// </summary>
        private sealed class TableMap
        {
            public DynamicObjectType Type;
            public string Table;
            public DynamicSimpleProperty Pk;
            /// <summary>Table name -> its simple properties (the main table first).</summary>
            public List<KeyValuePair<string, List<DynamicSimpleProperty>>> Parts;
            public List<DynamicCollectionProperty> Collections;
        }

        private static TableMap MapOf(DynamicObjectType type)
        {
            DynamicSimpleProperty pk = type.PrimaryKey;
            if (pk == null)
            {
                throw new ORMDesignException("ORM", string.Format("The type {0} has no primary key property.", type.Name));
            }
            DataEntityTypeAttribute entity = type.GetCustomAttributes(typeof(DataEntityTypeAttribute), true).OfType<DataEntityTypeAttribute>().FirstOrDefault();
            // The table name is the attribute's Alias when set, else the type name.
            string table = entity != null && !string.IsNullOrWhiteSpace(entity.Alias) ? entity.Alias : type.Name;
            TableMap map = new TableMap { Type = type, Table = table, Pk = pk, Parts = new List<KeyValuePair<string, List<DynamicSimpleProperty>>>(), Collections = new List<DynamicCollectionProperty>() };
            map.Parts.Add(new KeyValuePair<string, List<DynamicSimpleProperty>>(table, new List<DynamicSimpleProperty>()));
            foreach (DynamicProperty property in type.Properties)
            {
                if (property.IsDbIgnore)
                {
                    continue;
                }
                DynamicCollectionProperty collection = property as DynamicCollectionProperty;
                if (collection != null)
                {
                    map.Collections.Add(collection);
                    continue;
                }
                DynamicSimpleProperty simple = property as DynamicSimpleProperty;
                // The primary key is kept out of Parts because every query adds it itself.
                // LocaleValue and non-simple properties get no column here.
                if (simple == null || simple == pk || typeof(LocaleValue).IsAssignableFrom(simple.PropertyType))
                {
                    continue;
                }
                SimplePropertyAttribute att = simple.GetCustomAttributes(typeof(SimplePropertyAttribute), true).OfType<SimplePropertyAttribute>().FirstOrDefault();
                // A TableGroup of G on table T puts the column in T_G. Tables are matched ignoring
                // case, so Parts holds one entry per table, in the order first met, with the main
                // table at index 0.
                string partTable = att != null && !string.IsNullOrWhiteSpace(att.TableGroup) ? table + "_" + att.TableGroup : table;
                int index = map.Parts.FindIndex(p => string.Equals(p.Key, partTable, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    map.Parts.Add(new KeyValuePair<string, List<DynamicSimpleProperty>>(partTable, new List<DynamicSimpleProperty>()));
                    index = map.Parts.Count - 1;
                }
                map.Parts[index].Value.Add(simple);
            }
            return map;
        }

        private static bool IsNumeric(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            // Only these four kinds count as numeric. Any other key kind, a Guid included, is sent
            // as text.
            return t == typeof(long) || t == typeof(int) || t == typeof(short) || t == typeof(decimal);
        }

        /// <summary>The keys as one array parameter of the key's kind.</summary>
        private static SqlParam KeysParam(string name, DynamicSimpleProperty pk, IEnumerable<object> keys)
        {
            if (IsNumeric(pk.PropertyType))
            {
                // Convert.ToInt64 throws for a key that cannot be read as a number.
                return new SqlParam(name, KDDbType.Int64Array, keys.Select(k => Convert.ToInt64(k)).ToArray());
            }
            return new SqlParam(name, KDDbType.StringArray, keys.Select(k => Convert.ToString(k)).ToArray());
        }

        /// <summary>The value as a parameter of the property's column type; a bool stored in a text column is written "1"/"0", as reads take it back.</summary>
        private static SqlParam ValueParam(string name, DynamicSimpleProperty property, object value)
        {
            if (value is bool && (property.DbType == DbType.String || property.DbType == DbType.StringFixedLength || property.DbType == DbType.AnsiString || property.DbType == DbType.AnsiStringFixedLength))
            {
                value = (bool)value ? "1" : "0";
            }
            // Null becomes DBNull.Value, which the insert path tests for in order to write
            // DEFAULT.
            return new SqlParam(name, (KDDbType)property.DbType, value ?? DBNull.Value);
        }

        private static bool IsEmptyKey(object key)
        {
            if (key == null || key is DBNull)
            {
                return true;
            }
            if (key is string)
            {
                return string.IsNullOrWhiteSpace((string)key);
            }
            try
            {
                // Any value Convert.ToDecimal reads as zero counts as empty, so 0, 0L and false
                // are empty. A value it cannot convert, such as a Guid, throws inside and counts
                // as not empty.
                return Convert.ToDecimal(key) == 0m;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region read

        public IEnumerable Read(IEnumerable oids)
        {
            List<object> keys = new List<object>();
            HashSet<string> seen = new HashSet<string>();
            if (oids != null)
            {
                foreach (object oid in oids)
                {
                    // Keys compare as text, so 5 and "5" are one key. Empty keys are dropped, and
                    // the first occurrence keeps its position.
                    if (!IsEmptyKey(oid) && seen.Add(Convert.ToString(oid)))
                    {
                        keys.Add(oid);
                    }
                }
            }
            TableMap map = MapOf(this._type);
            Dictionary<string, DynamicObject> loaded = new Dictionary<string, DynamicObject>();
            for (int i = 0; i < keys.Count; i += this._batchSize)
            {
                // Each batch filters on the main key column. Passing a null keyProperty makes Load
                // use the type's own key kind.
                foreach (DynamicObject obj in this.Load(map, map.Pk.Alias, keys.Skip(i).Take(this._batchSize).ToList(), null))
                {
                    // Results are indexed by key text so the output can follow the caller's order.
                    // A key with no row never enters loaded.
                    loaded[Convert.ToString(map.Pk.GetValue(obj))] = obj;
                }
            }
            List<DynamicObject> result = new List<DynamicObject>();
            foreach (object key in keys)
            {
                DynamicObject obj;
                if (loaded.TryGetValue(Convert.ToString(key), out obj))
                {
                    result.Add(obj);
                }
            }
            // For example, keys 7, 3, 9 where 3 has no row give the objects for 7 and then 9.
            return result.ToArray();
        }

        public IEnumerable Select(string filter, OperateOption option = null)
        {
            TableMap map = MapOf(this._type);
            // The filter text is placed after WHERE as given. The keys it yields then go through
            // Read, so duplicates and empty keys are dropped and batching applies.
            string sql = string.Format("SELECT {0} FROM {1}{2}", map.Pk.Alias, map.Table, string.IsNullOrWhiteSpace(filter) ? string.Empty : " WHERE " + filter);
            List<object> keys = new List<object>();
            using (IDataReader reader = this._driver.ExecuteReader(sql, null))
            {
                while (reader.Read())
                {
                    keys.Add(reader.GetValue(0));
                }
            }
            return this.Read(keys);
        }

        /// <summary>The rows of the map's type whose keyColumn is one of the keys (with their entry rows), marked as loaded.</summary>
        private List<DynamicObject> Load(TableMap map, string keyColumn, List<object> keys, DynamicSimpleProperty keyProperty)
        {
            List<DynamicObject> result = new List<DynamicObject>();
            if (keys.Count == 0)
            {
                // With no keys, no query runs; this also ends the recursion for owners that have
                // no rows.
                return result;
            }
            // The key is always column 0, so properties[i] and reader column i line up. Each part
            // then adds its columns in Parts order.
            List<string> columns = new List<string> { "T0." + map.Pk.Alias };
            List<DynamicSimpleProperty> properties = new List<DynamicSimpleProperty> { map.Pk };
            System.Text.StringBuilder from = new System.Text.StringBuilder(map.Table + " T0");
            for (int p = 0; p < map.Parts.Count; p++)
            {
                string alias = p == 0 ? "T0" : "T" + p;
                if (p > 0)
                {
                    // Side tables are left-joined on the key, so a missing side row gives nulls
                    // instead of losing the entity. For example, parts T and T_G with key K give
                    // "T T0 LEFT JOIN T_G T1 ON T1.K = T0.K".
                    from.AppendFormat(" LEFT JOIN {0} {1} ON {1}.{2} = T0.{2}", map.Parts[p].Key, alias, map.Pk.Alias);
                }
                foreach (DynamicSimpleProperty property in map.Parts[p].Value)
                {
                    columns.Add(alias + "." + property.Alias);
                    properties.Add(property);
                }
            }
            // Seq orders the rows only when it is a main-table column of the type; otherwise rows
            // come in key order. That is also the order in which entry rows are added to their
            // collection.
            bool hasSeq = map.Type.Properties.ContainsKey("Seq") && map.Parts[0].Value.Contains(map.Type.Properties["Seq"]);
            string sql = string.Format("SELECT {0} FROM {1} WHERE T0.{2} = ANY(@KEYS) ORDER BY {3}", string.Join(", ", columns), from, keyColumn,
                hasSeq ? "T0." + map.Type.Properties["Seq"].Alias + ", T0." + map.Pk.Alias : "T0." + map.Pk.Alias);
            // For entry tables the keys are owner keys, so the parameter kind follows keyProperty,
            // the owner's key, not the entry key.
            SqlParam keysParam = KeysParam("@KEYS", keyProperty ?? map.Pk, keys);
            using (IDataReader reader = this._driver.ExecuteReader(sql, new[] { keysParam }))
            {
                while (reader.Read())
                {
                    DynamicObject obj = new DynamicObject(map.Type);
                    for (int i = 0; i < properties.Count; i++)
                    {
                        object value = reader.GetValue(i);
                        // DBNull becomes null before SetValue.
                        properties[i].SetValue(obj, value is DBNull ? null : value);
                    }
                    result.Add(obj);
                }
            }
            foreach (DynamicCollectionProperty collection in map.Collections)
            {
                TableMap itemMap = MapOf(collection.CollectionItemPropertyType);
                List<object> ownerKeys = result.Select(o => map.Pk.GetValue(o)).ToList();
                // Entry rows are loaded through the same method, so deeper entries are read
                // recursively, one query per level and collection. The filter column is the one
                // named like the owner's key column.
                List<DynamicObject> items = this.Load(itemMap, map.Pk.Alias, ownerKeys, map.Pk);
                // ToDictionary throws if two owner rows give the same key text.
                Dictionary<string, DynamicObject> owners = result.ToDictionary(o => Convert.ToString(map.Pk.GetValue(o)));
                Dictionary<string, List<object>> snapshot = new Dictionary<string, List<object>>();
                // The owner key of an item row is read again from the item table (it need not be a property of the item type).
                Dictionary<string, string> itemOwner = this.OwnersOf(itemMap, map.Pk, items);
                foreach (DynamicObject item in items)
                {
                    string ownerId;
                    DynamicObject owner;
                    // Item rows whose owner cannot be found are skipped.
                    if (!itemOwner.TryGetValue(Convert.ToString(itemMap.Pk.GetValue(item)), out ownerId) || !owners.TryGetValue(ownerId, out owner))
                    {
                        continue;
                    }
                    ((DynamicObjectCollection)collection.GetValue(owner)).Add(item);
                    List<object> ids;
                    if (!snapshot.TryGetValue(ownerId, out ids))
                    {
                        snapshot[ownerId] = ids = new List<object>();
                    }
                    // Snapshot keys are collected per owner in the order the rows were added.
                    ids.Add(itemMap.Pk.GetValue(item));
                }
                foreach (DynamicObject owner in result)
                {
                    List<object> ids;
                    snapshot.TryGetValue(Convert.ToString(map.Pk.GetValue(owner)), out ids);
                    // Every owner gets one snapshot per collection, with an empty key array when
                    // it has no rows. An existing set is extended, not replaced.
                    PkSnapshotSet set = map.Type.GetPkSnapshot(owner) ?? new PkSnapshotSet();
                    set.Snapshots.Add(new PkSnapshot { TableName = itemMap.Table, EntityName = collection.Name, Oids = (ids ?? new List<object>()).ToArray() });
                    map.Type.SetPkSnapshot(owner, set);
                }
            }
            foreach (DynamicObject obj in result)
            {
                // Objects are marked loaded last, after their entries are attached. The entries
                // were already marked by their own Load call.
                map.Type.SetFromDatabase(obj);
            }
            return result;
        }

        /// <summary>Item key -> owner key, read from the item table.</summary>
        private Dictionary<string, string> OwnersOf(TableMap itemMap, DynamicSimpleProperty ownerPk, List<DynamicObject> items)
        {
            Dictionary<string, string> owners = new Dictionary<string, string>();
            if (items.Count == 0)
            {
                return owners;
            }
            // When item and owner keys share a column name, each item's own key is its owner key,
            // so no query is needed.
            if (string.Equals(itemMap.Pk.Alias, ownerPk.Alias, StringComparison.OrdinalIgnoreCase))
            {
                // A one-row entry keyed by its owner's key.
                foreach (DynamicObject item in items)
                {
                    string key = Convert.ToString(itemMap.Pk.GetValue(item));
                    owners[key] = key;
                }
                return owners;
            }
            // Otherwise the owner column is read back from the item table for the loaded item
            // keys.
            string sql = string.Format("SELECT {0}, {1} FROM {2} WHERE {0} = ANY(@KEYS)", itemMap.Pk.Alias, ownerPk.Alias, itemMap.Table);
            using (IDataReader reader = this._driver.ExecuteReader(sql, new[] { KeysParam("@KEYS", itemMap.Pk, items.Select(i => itemMap.Pk.GetValue(i))) }))
            {
                while (reader.Read())
                {
                    owners[Convert.ToString(reader.GetValue(0))] = Convert.ToString(reader.GetValue(1));
                }
            }
            return owners;
        }

        #endregion

        #region save and delete

        public void Save(IEnumerable dataEntities)
        {
            // Null entries are dropped. An element that is not a DynamicObject throws at Cast.
            List<DynamicObject> objects = dataEntities == null ? new List<DynamicObject>() : dataEntities.Cast<DynamicObject>().Where(o => o != null).ToList();
            if (objects.Count == 0)
            {
                return;
            }
            TableMap map = MapOf(this._type);
            List<KeyValuePair<string, List<SqlParam>>> statements = new List<KeyValuePair<string, List<SqlParam>>>();
            List<DynamicObject> saved = new List<DynamicObject>();
            foreach (DynamicObject obj in objects)
            {
                this.AddSave(map, obj, null, null, statements, saved);
            }
            // All statements, entries included, go in one ExecuteBatch. Objects are marked loaded
            // only after it returns, so a batch that throws leaves their state unchanged.
            this._driver.ExecuteBatch(statements);
            foreach (DynamicObject obj in saved)
            {
                obj.DynamicObjectType.SetFromDatabase(obj);
            }
        }

        private void AddSave(TableMap map, DynamicObject obj, DynamicSimpleProperty ownerPk, object ownerKey, List<KeyValuePair<string, List<SqlParam>>> statements, List<DynamicObject> saved)
        {
            object key = map.Pk.GetValue(obj);
            // For an empty key, one-row entries take the owner's key and text keys get a new Guid
            // string. Numeric keys throw.
            if (IsEmptyKey(key))
            {
                if (ownerPk != null && string.Equals(map.Pk.Alias, ownerPk.Alias, StringComparison.OrdinalIgnoreCase))
                {
                    key = ownerKey;
                }
                else if (!IsNumeric(map.Pk.PropertyType))
                {
                    key = Guid.NewGuid().ToString();
                }
                else
                {
                    throw new ORMDesignException("ORM", string.Format("A row of {0} has no key: set the keys (e.g. DBService.AutoSetPrimaryKey) before saving.", map.Table));
                }
                map.Pk.SetValue(obj, key);
            }
            // isNew chooses INSERT or UPDATE for the main table. Side tables are always deleted
            // and inserted again.
            bool isNew = !obj.DataEntityState.FromDatabase;
            for (int p = 0; p < map.Parts.Count; p++)
            {
                List<DynamicSimpleProperty> properties = map.Parts[p].Value.ToList();
                // For an entry row, the owner key column is added only when neither the entry key
                // nor one of its main-table properties already has that name.
                bool ownerColumnIsProperty = ownerPk == null || string.Equals(map.Pk.Alias, ownerPk.Alias, StringComparison.OrdinalIgnoreCase)
                    || properties.Any(pr => string.Equals(pr.Alias, ownerPk.Alias, StringComparison.OrdinalIgnoreCase));
                List<string> columns = properties.Select(pr => pr.Alias).ToList();
                // Parameter names are @V0, @V1 and so on, by position within the part.
                List<SqlParam> values = properties.Select((pr, i) => ValueParam("@V" + i, pr, pr.GetValue(obj))).ToList();
                if (p == 0 && !ownerColumnIsProperty)
                {
                    // The owner key column of an entry row.
                    columns.Add(ownerPk.Alias);
                    values.Add(ValueParam("@V" + values.Count, ownerPk, ownerKey));
                }
                SqlParam keyParam = ValueParam("@PK", map.Pk, key);
                if (p > 0)
                {
                    // A side table row may be missing for a loaded entity: write it anew.
                    statements.Add(Statement(string.Format("DELETE FROM {0} WHERE {1} = @PK", map.Parts[p].Key, map.Pk.Alias), keyParam));
                }
                if (isNew || p > 0)
                {
                    // A column without a value takes the column's default (the product's tables give text ' ' and numbers 0), not NULL.
                    List<SqlParam> all = values.Where(v => !(v.Value is DBNull)).ToList();
                    all.Add(keyParam);
                    statements.Add(new KeyValuePair<string, List<SqlParam>>(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", map.Parts[p].Key,
                        string.Join(", ", columns.Concat(new[] { map.Pk.Alias })), string.Join(", ", values.Select(v => v.Value is DBNull ? "DEFAULT" : v.Name).Concat(new[] { "@PK" }))), all));
                }
                else if (columns.Count > 0)
                {
                    // An UPDATE writes every column of the part, changed or not. A main table with
                    // no columns beyond the key gets no statement.
                    List<SqlParam> all = new List<SqlParam>(values) { keyParam };
                    statements.Add(new KeyValuePair<string, List<SqlParam>>(string.Format("UPDATE {0} SET {1} WHERE {2} = @PK", map.Parts[p].Key,
                        string.Join(", ", columns.Select((c, i) => c + " = " + values[i].Name)), map.Pk.Alias), all));
                }
            }
            // Added after its own statements. Every entry saved below joins the same list, so all
            // of them are marked loaded after the batch.
            saved.Add(obj);
            foreach (DynamicCollectionProperty collection in map.Collections)
            {
                TableMap itemMap = MapOf(collection.CollectionItemPropertyType);
                DynamicObjectCollection items = (DynamicObjectCollection)collection.GetValue(obj);
                foreach (DynamicObject removed in items.DeleteRows)
                {
                    // Each removed row gets its own delete set, including its side rows and deeper
                    // entries. DeleteRows is emptied as soon as these are queued, before the batch
                    // runs.
                    this.AddDelete(itemMap, new List<object> { itemMap.Pk.GetValue(removed) }, itemMap.Pk.Alias, itemMap.Pk, statements);
                }
                items.DeleteRows.Clear();
                foreach (DynamicObject item in items)
                {
                    // Entries are saved with this object's key as ownerKey, which recurses into
                    // deeper collections.
                    this.AddSave(itemMap, item, map.Pk, key, statements, saved);
                }
            }
        }

        private static KeyValuePair<string, List<SqlParam>> Statement(string sql, SqlParam param)
        {
            return new KeyValuePair<string, List<SqlParam>>(sql, new List<SqlParam> { param });
        }

        public void Delete(IEnumerable oids)
        {
            // Empty keys are dropped; duplicates are kept.
            List<object> keys = oids == null ? new List<object>() : oids.Cast<object>().Where(k => !IsEmptyKey(k)).ToList();
            if (keys.Count == 0)
            {
                return;
            }
            TableMap map = MapOf(this._type);
            List<KeyValuePair<string, List<SqlParam>>> statements = new List<KeyValuePair<string, List<SqlParam>>>();
            for (int i = 0; i < keys.Count; i += this._batchSize)
            {
                // Each batch adds its own entry, side and main deletes, and all batches run in one
                // ExecuteBatch.
                this.AddDelete(map, keys.Skip(i).Take(this._batchSize).ToList(), map.Pk.Alias, map.Pk, statements);
            }
            this._driver.ExecuteBatch(statements);
        }

        /// <summary>Deletes the rows of the map's type whose keyColumn is one of the keys, their entry rows first.</summary>
        private void AddDelete(TableMap map, List<object> keys, string keyColumn, DynamicSimpleProperty keyProperty, List<KeyValuePair<string, List<SqlParam>>> statements)
        {
            // rowsOf selects this type's keys for the given keys and is embedded as a subquery.
            // Every statement that includes it therefore carries its own @KEYS parameter.
            string rowsOf = string.Format("SELECT {0} FROM {1} WHERE {2} = ANY(@KEYS)", map.Pk.Alias, map.Table, keyColumn);
            foreach (DynamicCollectionProperty collection in map.Collections)
            {
                TableMap itemMap = MapOf(collection.CollectionItemPropertyType);
                // Deeper entries need this type's row keys before anything is deleted. Those keys
                // are read now, by a query outside the batch, and the entry type is then deleted
                // by owner key, recursively.
                if (itemMap.Collections.Count > 0)
                {
                    // Entries of entries: their keys are read now, before the rows go.
                    List<object> owners = new List<object>();
                    using (IDataReader reader = this._driver.ExecuteReader(rowsOf, new[] { KeysParam("@KEYS", keyProperty, keys) }))
                    {
                        while (reader.Read())
                        {
                            owners.Add(reader.GetValue(0));
                        }
                    }
                    this.AddDelete(itemMap, owners, map.Pk.Alias, map.Pk, statements);
                }
                else
                {
                    foreach (KeyValuePair<string, List<DynamicSimpleProperty>> part in itemMap.Parts.Skip(1))
                    {
                        // Entry side-table rows are found through the entry table, so these
                        // deletes are queued before the entry table's own delete.
                        statements.Add(Statement(string.Format("DELETE FROM {0} WHERE {1} IN (SELECT {1} FROM {2} WHERE {3} IN ({4}))", part.Key, itemMap.Pk.Alias, itemMap.Table, map.Pk.Alias, rowsOf),
                            KeysParam("@KEYS", keyProperty, keys)));
                    }
                    statements.Add(Statement(string.Format("DELETE FROM {0} WHERE {1} IN ({2})", itemMap.Table, map.Pk.Alias, rowsOf), KeysParam("@KEYS", keyProperty, keys)));
                }
            }
            // Side tables of this type go before the main table, because their subquery reads the
            // main table.
            foreach (KeyValuePair<string, List<DynamicSimpleProperty>> part in map.Parts.Skip(1))
            {
                statements.Add(Statement(string.Format("DELETE FROM {0} WHERE {1} IN ({2})", part.Key, map.Pk.Alias, rowsOf), KeysParam("@KEYS", keyProperty, keys)));
            }
            // Main rows go last, since the statements run in the order queued.
            statements.Add(Statement(string.Format("DELETE FROM {0} WHERE {1} = ANY(@KEYS)", map.Table, keyColumn), KeysParam("@KEYS", keyProperty, keys)));
        }

        #endregion

        #region save data set

        public ISaveDataSet GetSaveDataSet(object[] dataEntities, bool includeDefaultValue)
        {
            SaveDataSet set = new SaveDataSet();
            TableMap map = MapOf(this._type);
            // A null array and elements that are not DynamicObject are ignored.
            foreach (DynamicObject obj in (dataEntities ?? new object[0]).OfType<DynamicObject>())
            {
                this.AddToSet(map, obj, includeDefaultValue, set);
            }
            return set;
        }

        private void AddToSet(TableMap map, DynamicObject obj, bool includeDefaultValue, SaveDataSet set)
        {
            bool isNew = !obj.DataEntityState.FromDatabase;
            // GetDirtyProperties decides what counts as changed. New rows take every column
            // regardless.
            HashSet<IDataEntityProperty> dirty = new HashSet<IDataEntityProperty>(map.Type.GetDirtyProperties(obj, includeDefaultValue));
            object key = map.Pk.GetValue(obj);
            foreach (KeyValuePair<string, List<DynamicSimpleProperty>> part in map.Parts)
            {
                // A table is created on first use, with the key first and then the part's columns.
                // Later rows for the same table reuse it.
                SaveDataTable table = set.Tables.GetOrAdd(part.Key, new[] { map.Pk.Alias }.Concat(part.Value.Select(p => p.Alias)));
                SaveMetaRow row = new SaveMetaRow { Operate = isNew ? RowOperateType.Insert : RowOperateType.Update, Oid = new MetaRowOid { Value = key } };
                foreach (DynamicSimpleProperty property in part.Value)
                {
                    if (isNew || dirty.Contains(property))
                    {
                        row.DirtyValues.Add(new ColumnValuePair { Column = table.Schema.Columns[table.Schema.IndexOf(property.Alias)], Value = property.GetValue(obj) });
                    }
                }
                // A loaded row with no changes adds nothing to that table.
                if (isNew || row.DirtyValues.Count > 0)
                {
                    table.AddSaveRow(row);
                }
            }
            foreach (DynamicCollectionProperty collection in map.Collections)
            {
                TableMap itemMap = MapOf(collection.CollectionItemPropertyType);
                DynamicObjectCollection items = (DynamicObjectCollection)collection.GetValue(obj);
                // The entry table is made here, so deleted rows have a table even when no entry
                // remains. Its columns come from the entry's main table only.
                SaveDataTable itemTable = set.Tables.GetOrAdd(itemMap.Table, new[] { itemMap.Pk.Alias }.Concat(itemMap.Parts[0].Value.Select(p => p.Alias)));
                foreach (DynamicObject removed in items.DeleteRows)
                {
                    // Deleted rows are listed from DeleteRows without emptying it, unlike Save.
                    itemTable.AddDeleteRow(new DeleteMetaRow { Oid = itemMap.Pk.GetValue(removed) });
                }
                foreach (DynamicObject item in items)
                {
                    this.AddToSet(itemMap, item, includeDefaultValue, set);
                }
            }
        }

        #endregion
    }

}

namespace Kingdee.BOS.Orm.Drivers
{
    using Kingdee.BOS.Orm.Metadata.Database;

    /// <summary>What a save would write, per table.</summary>
    public interface ISaveDataSet
    {
        SaveDataTableCollection Tables { get; }
    }

    public class SaveDataSet : ISaveDataSet
    {
        private readonly SaveDataTableCollection _tables = new SaveDataTableCollection();

        public SaveDataTableCollection Tables
        {
            get { return this._tables; }
        }
    }

    /// <summary>The tables of a save data set, in the order met, by position or by name (case-insensitive; a table with nothing to write gives an empty one).</summary>
    public class SaveDataTableCollection : IEnumerable<SaveDataTable>
    {
        private readonly List<SaveDataTable> _tables = new List<SaveDataTable>();

        public int Count
        {
            get { return this._tables.Count; }
        }

        public SaveDataTable this[int index]
        {
            get { return this._tables[index]; }
        }

        public SaveDataTable this[string tableName]
        {
            get
            {
                SaveDataTable table = this._tables.Find(t => string.Equals(t.Schema.Name, tableName, StringComparison.OrdinalIgnoreCase));
                // An unknown name gives a new empty table that is not stored in the collection.
                return table ?? new SaveDataTable(new DbMetadataTable(tableName, new string[0]));
            }
        }

        internal SaveDataTable GetOrAdd(string tableName, IEnumerable<string> columns)
        {
            // The columns are fixed by the first call for a name; the columns passed in later
            // calls are ignored.
            SaveDataTable table = this._tables.Find(t => string.Equals(t.Schema.Name, tableName, StringComparison.OrdinalIgnoreCase));
            if (table == null)
            {
                table = new SaveDataTable(new DbMetadataTable(tableName, columns));
                this._tables.Add(table);
            }
            return table;
        }

        public IEnumerator<SaveDataTable> GetEnumerator()
        {
            return this._tables.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public class SaveDataTable
    {
        private readonly List<ISaveMetaRow> _saveRows = new List<ISaveMetaRow>();
        private readonly List<IDeleteMetaRow> _deleteRows = new List<IDeleteMetaRow>();

        public SaveDataTable(DbMetadataTable schema)
        {
            this.Schema = schema;
        }

        /// <summary>The table's name and columns.</summary>
        public DbMetadataTable Schema { get; private set; }

        /// <summary>Rows to insert or update, with the values that changed.</summary>
        public ISaveMetaRow[] SaveRows
        {
            // Returns copies, so changing the returned array does not change the table; rows are
            // added only through AddSaveRow and AddDeleteRow.
            get { return this._saveRows.ToArray(); }
        }

        /// <summary>Loaded rows removed from their collection.</summary>
        public IDeleteMetaRow[] DeleteRows
        {
            get { return this._deleteRows.ToArray(); }
        }

        internal void AddSaveRow(ISaveMetaRow row)
        {
            this._saveRows.Add(row);
        }

        internal void AddDeleteRow(IDeleteMetaRow row)
        {
            this._deleteRows.Add(row);
        }
    }
}

namespace Kingdee.BOS.Orm.Metadata.Database
{
    /// <summary>What a save does with a row. The tree gives no numbers: 0, 1, 2 in this order, chosen without evidence.</summary>
    public enum RowOperateType
    {
        Insert = 0,
        Update = 1,
        Delete = 2,
    }

    /// <summary>A table's name and columns (a column's ColumnIndex is its position here).</summary>
    public class DbMetadataTable
    {
        private readonly List<DbMetadataColumn> _columns = new List<DbMetadataColumn>();

        public DbMetadataTable(string name, IEnumerable<string> columnNames)
        {
            this.Name = name;
            foreach (string column in columnNames)
            {
                // Duplicate names, compared ignoring case, are kept once. For example, id, ID and
                // name give the two columns ID and NAME at positions 0 and 1.
                if (this.IndexOf(column) < 0)
                {
                    this._columns.Add(new DbMetadataColumn { Name = column.ToUpperInvariant(), ColumnIndex = this._columns.Count });
                }
            }
        }

        public string Name { get; private set; }

        public List<DbMetadataColumn> Columns
        {
            get { return this._columns; }
        }

        /// <summary>The position of the column of that name (case-insensitive), or -1.</summary>
        public int IndexOf(string columnName)
        {
            return this._columns.FindIndex(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>A column (Name upper-cased).</summary>
    public class DbMetadataColumn
    {
        public string Name { get; set; }

        public int ColumnIndex { get; set; }
    }

    public interface IColumnValuePair
    {
        DbMetadataColumn Column { get; }

        object Value { get; }
    }

    public class ColumnValuePair : IColumnValuePair
    {
        public DbMetadataColumn Column { get; set; }

        public object Value { get; set; }
    }

    /// <summary>The key of a saved row.</summary>
    public class MetaRowOid
    {
        public object Value { get; set; }
    }

    public interface ISaveMetaRow
    {
        RowOperateType Operate { get; }

        MetaRowOid Oid { get; }

        Kingdee.BOS.Collections.Generic.ForWriteList<IColumnValuePair> DirtyValues { get; }
    }

    public class SaveMetaRow : ISaveMetaRow
    {
        private readonly Kingdee.BOS.Collections.Generic.ForWriteList<IColumnValuePair> _dirtyValues = new Kingdee.BOS.Collections.Generic.ForWriteList<IColumnValuePair>();

        public RowOperateType Operate { get; set; }

        public MetaRowOid Oid { get; set; }

        public Kingdee.BOS.Collections.Generic.ForWriteList<IColumnValuePair> DirtyValues
        {
            get { return this._dirtyValues; }
        }
    }

    public interface IDeleteMetaRow
    {
        object Oid { get; }
    }

    public class DeleteMetaRow : IDeleteMetaRow
    {
        public object Oid { get; set; }
    }
}
