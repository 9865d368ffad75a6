/*
 * Stores table definitions as dynamic objects and keeps a collection of them. TableDefine is a
 * typed view over a DynamicObject whose type must be a TableDefineType; it reads and writes
 * TableId, Seq, TableNumber, FormId and EntityKey through the property handles that type holds.
 * TableDefineCollection finds definitions by a linear first-match search on form and entity key,
 * table number or sequence. AddTableDefine either returns the existing definition for a form and
 * entity, or adds a new one with a fresh GUID id and a numbered table name. TableDefineType
 * registers the properties with aliases and rebinds its handles after deserialization.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Collections;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 表定义
    /// </summary>
    public class TableDefine : DynamicObjectView
    {
        private TableDefineType _dt;
        public TableDefine(DynamicObject obj)
            : base(obj)
        {
            // The cast throws InvalidCastException unless the object's type is a TableDefineType.
            // Every property below goes through its handles.
            _dt = (TableDefineType)obj.DynamicObjectType;
        }
        public string TableId
        {
            get
            {
                // The as-cast returns null for a missing or non-string value.
                return _dt.TableIdProperty.GetValue(DataEntity) as String;
            }
            set
            {
                _dt.TableIdProperty.SetValue(DataEntity, value);
            }
        }

        public int Seq
        {
            get
            {
                // Convert.ToInt32 turns a null value into 0.
                return Convert.ToInt32(_dt.SeqProperty.GetValue(DataEntity));
            }
            set
            {
                _dt.SeqProperty.SetValue(DataEntity, value);
            }
        }

        public string TableNumber
        {
            get
            {
                return _dt.TableNumberProperty.GetValue(DataEntity) as String;
            }
            set
            {
                _dt.TableNumberProperty.SetValue(DataEntity, value);
            }
        }

        public string FormId
        {
            get
            {
                return _dt.FormIdProperty.GetValue(DataEntity) as String;
            }
            set
            {
                _dt.FormIdProperty.SetValue(DataEntity, value);
            }
        }

        public string EntityKey
        {
            get
            {
                return _dt.EntityKeyProperty.GetValue(DataEntity) as String;
            }
            set
            {
                _dt.EntityKeyProperty.SetValue(DataEntity, value);
            }
        }
    }

    public class TableDefineCollection : DataEntityCollectionWithSnapshot<TableDefine>
    {
        public TableDefineCollection(IList<TableDefine> list) : base(null, list)
        {
        }

        public TableDefineCollection()
        {
        }

        public bool TryGetTableDefine(string formId, string entityKey, out TableDefine tableDefine)
        {
            // The first match wins, with both keys compared ignoring case. A miss leaves
            // tableDefine null and returns false.
            tableDefine = this.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.FormId, formId) && StringUtils.EqualsIgnoreCase(item.EntityKey, entityKey));
            if (tableDefine == null)
                return false;
            else
                return true;
        }
        public bool TryGetTableDefine(string tableNumber, out TableDefine tableDefine)
        {
            tableDefine = this.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.TableNumber, tableNumber));

            //InStock_entry表和T_STK_STKTRANSFERINENTRY是同一个表，如果为找不到则变换后再查询一次
            if (tableDefine == null && !string.IsNullOrWhiteSpace(tableNumber) && tableNumber.IndexOf("T_STK_STKTRANSFERINENTRY", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Fallback for numbers that start with T_STK_STKTRANSFERINENTRY, ignoring case.
                // For example, T_STK_STKTRANSFERINENTRY2 with no exact entry returns the
                // definition numbered T_STK_STKTRANSFERINENTRY.
                tableDefine = this.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.TableNumber, "T_STK_STKTRANSFERINENTRY"));
            }

            if (tableDefine == null)
                return false;
            else
                return true;
        }

        public bool TryGetTableDefine(int seq, out TableDefine tableDefine)
        {
            // The sequence match is exact, and the first definition with that Seq is returned.
            tableDefine = this.FirstOrDefault(item => item.Seq == seq);
            if (tableDefine == null)
                return false;
            else
                return true;
        }

        public TableDefine AddTableDefine(TableDefineType dt, string formId, string entityKey, string tableName)
        {
            // Locking the collection keeps two concurrent adds from both missing the lookup and
            // adding the same definition twice. The lookup methods themselves take no lock.
            lock (this)
            {
                TableDefine tableDefine = null;
                // An existing form and entity pair returns its definition unchanged, and tableName
                // is ignored.
                if (this.TryGetTableDefine(formId, entityKey, out tableDefine))
                    return tableDefine;

                tableDefine = new TableDefine(new DynamicObject(dt));
                tableDefine.TableId = Guid.NewGuid().ToString();
                tableDefine.TableNumber = tableName;
                tableDefine.FormId = formId;
                tableDefine.EntityKey = entityKey;

                // Picks a numeric suffix for tableName. An exact match, ignoring case, sets max to
                // 1. An entry that starts with tableName (case-sensitive) and whose rest parses to
                // n raises max to n+1 when n >= max; a rest that does not parse counts as 0.
                // Example: existing T_A, T_A1 and T_A2 give max 1, 2, then 3, so the new number is
                // T_A3.
                if (this.Count > 0)
                {
                    int max = 0;
                    foreach (TableDefine td in this)
                    {
                        if (StringUtils.EqualsIgnoreCase(td.TableNumber, tableName) && max == 0)
                        {
                            max = 1;
                        }
                        else if (td.TableNumber.IndexOf(tableName) == 0)
                        {
                            string numberSuffix = td.TableNumber.Substring(tableName.Length);
                            int intNum1 = 0;
                            int.TryParse(numberSuffix, out intNum1);
                            if (intNum1 >= max)
                            {
                                max = intNum1 + 1;
                            }
                        }
                    }

                    // With no related name, max stays 0 and tableName is used unchanged.
                    if (max > 0)
                    {
                        tableDefine.TableNumber = tableName + max.ToString();
                    }
                }

                this.Add(tableDefine);

                return tableDefine;
            }
        }
    }

    /// <summary>
    /// 表定义实体类型
    /// </summary>
    [Serializable]
    public class TableDefineType : DynamicObjectType
    {
        /// <summary>
        /// Property handles are not serialized. OnDeserialization looks them up again by the names
        /// registered in CreateProperties, so those names must stay in step.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _tableIdProperty;
        [NonSerialized]
        private DynamicProperty _seqProperty;
        [NonSerialized]
        private DynamicProperty _tableNumberProperty;
        [NonSerialized]
        private DynamicProperty _formIdProperty;
        [NonSerialized]
        private DynamicProperty _entityKeyProperty;

        public const string DEFAULTENTITYNAME = "TableDefine";

        /// <summary>
        /// Registers the five properties, each with an F-prefixed alias, and keeps their handles
        /// for TableDefine's accessors.
        /// </summary>
        private void CreateProperties()
        {
            _tableIdProperty = RegisterSimpleProperty("TableId", typeof(String), null, false, new SimplePropertyAttribute(true) { Alias = "FTableId" });
            _seqProperty = RegisterSimpleProperty("Seq", typeof(Int32), null, false, new SimplePropertyAttribute() { Alias = "FSeq" });
            _tableNumberProperty = RegisterSimpleProperty("TableNumber", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FTableNumber" });
            _formIdProperty = RegisterSimpleProperty("FormId", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FFormId" });
            _entityKeyProperty = RegisterSimpleProperty("EntityKey", typeof(String), null, false, new SimplePropertyAttribute() { Alias = "FEntityKey" });
        }

        protected override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);

            _tableIdProperty = this.Properties["TableId"];
            _seqProperty = this.Properties["Seq"];
            _tableNumberProperty = this.Properties["TableNumber"];
            _formIdProperty = this.Properties["FormId"];
            _entityKeyProperty = this.Properties["EntityKey"];
        }

        public DynamicProperty TableIdProperty
        {
            get
            {
                return _tableIdProperty;
            }
        }
        public DynamicProperty SeqProperty
        {
            get
            {
                return _seqProperty;
            }
        }
        public DynamicProperty TableNumberProperty
        {
            get
            {
                return _tableNumberProperty;
            }
        }
        public DynamicProperty FormIdProperty
        {
            get
            {
                return _formIdProperty;
            }
        }
        public DynamicProperty EntityKeyProperty
        {
            get
            {
                return _entityKeyProperty;
            }
        }
    }
}
