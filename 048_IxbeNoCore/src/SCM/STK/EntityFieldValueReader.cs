/*
 * Reads field values from dynamic data rows of a bill, where the field may sit on the row's own
 * entity or on an ancestor such as the head, a sub-head, an entry or a sub-entry. Initilize first
 * gives each entity of BillInfo a depth level. GetReadValueFuncs then builds one delegate per
 * requested field that climbs Parent by the level difference, stepping into the first row of a
 * sub-head collection where needed. The delegates are kept in two shared dictionaries, one for
 * plain values and one for reference ids, under a key built from field key, FUNCSEPSTRING and
 * current level. The read overloads run a delegate on a row and return its result only when it
 * already has the requested type.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 实体对象集合属性读取器
    /// </summary>
    public class EntityFieldValueReader
    {
        /// <summary>
        /// Maps entity key to depth level; null until Initilize or GetEntityLevelInfo runs, so
        /// every key lookup before that throws.
        /// </summary>
        private Dictionary<string, int> _entityLevels;
        /// <summary>
        /// Default delegate table used by GetFieldValueFunc and ReadFieldValue when no table is
        /// passed; GetReadValueFuncs replaces it with a new instance on each call.
        /// </summary>
        private Dictionary<string, Func<Field, DynamicObject, object>> _defFuncs;
        /// <summary>
        /// Reference-id delegates, filled only for RelatedFlexGroupField entries and keyed exactly
        /// like the plain table, so the same key finds both delegates.
        /// </summary>
        private Dictionary<string, Func<RelatedFlexGroupField, DynamicObject, object>> _defRelateRefIdFuncs;


        /// <summary>
        /// Metadata every lookup depends on: GetEntityLevelInfo walks its Entrys and
        /// GetReadValueFuncs resolves field keys through GetField, so it must be set before either
        /// runs.
        /// </summary>
        public BusinessInfo BillInfo { get; set; }

        public Context Context { get; set; }

        /// <summary>
        /// Exposes the live level dictionary, not a copy; callers can read levels to pick a current
        /// entity.
        /// </summary>
        public Dictionary<string, int> EntityLevels { get { return _entityLevels; } }

        /// <summary>
        /// 字段读取委托集合
        /// </summary>
        public Dictionary<string, Func<Field, DynamicObject, object>> CurrentFuncs
        {
            // Returns the current instance, so a caller that keeps it keeps a table that a later
            // GetReadValueFuncs call will no longer update.
            get { return _defFuncs; }
            set
            {
                // Setting this swaps the table used by ReadFieldValue and GetFieldValueFunc when
                // their funcs argument is null.
                _defFuncs = value;
            }
        }

        /// <summary>
        /// 可参考性字段[物料，职员，仓管员，仓库，批号]
        /// </summary>
        public  Dictionary<string, Func<RelatedFlexGroupField, DynamicObject, object>> CurrentRelateRefIdFuncs { get { return _defRelateRefIdFuncs; } set {
                // Swaps the table that ReadRelatedFieldRefIdValue uses when its funcs argument is
                // null.
                _defRelateRefIdFuncs = value;
            }
        }

        /// <summary>
        /// Joins field key and current entity level into a delegate key, for example field key,
        /// then this text, then "2" for a top sub-entry.
        /// </summary>
        public static readonly string FUNCSEPSTRING = "<_>-!#";

        /// <summary>
        /// Must run after BillInfo is set and before GetReadValueFuncs, because every key lookup
        /// needs the level dictionary.
        /// </summary>
        public void Initilize()
        {
            GetEntityLevelInfo();
         
        }

        /// <summary>
        /// 获取给定单据体的属性读取委托
        /// </summary>
        /// <param name="fieldKeys">字段标识</param>
        /// <param name="curEntity">目标实体</param>
        /// <returns></returns>
        public 
            Dictionary<string, Func<Field, DynamicObject, object>> GetReadValueFuncs(List<string> fieldKeys, Entity curEntity)
        {
            // Both tables are rebuilt from scratch, so only the fields in this call can be read
            // through the default tables afterwards.
            _defFuncs = new Dictionary<string, Func<Field, DynamicObject, object>>();
            _defRelateRefIdFuncs = new Dictionary<string, Func<RelatedFlexGroupField, DynamicObject, object>>();
            foreach (var fieldItem in fieldKeys)
            {
                string fieldSubHeadName = "";
                // Keys unknown to BillInfo give null and are skipped silently, so reading them
                // later fails on the dictionary lookup rather than here.
                var field = BillInfo.GetField(fieldItem);
                if (field != null)
                {
                    // Number of Parent steps from a row of curEntity up to the row holding the
                    // field. Example: current entity is a top sub-entry (level 2) and the field is
                    // on an entry (level 1), so 2 - 1 = 1 step. A negative result, a field deeper
                    // than the current entity, reaches the default case of GetLevelFunc and
                    // throws.
                    var entityLevel = _entityLevels[curEntity.Key] - _entityLevels[field.Entity.Key];
                    // Sub-head fields are stored in a collection property named by EntryName on
                    // the head-level object, so the delegate must open that collection instead of
                    // reading the object directly.
                    if (field.Entity is SubHeadEntity)
                    {
                        fieldSubHeadName = field.Entity.EntryName;
                    }

                    // The key uses the current entity's level, not its key, so two entities at the
                    // same level produce the same key for a field.
                    var funcKey = string.Format("{0}{1}{2}", field.Key, FUNCSEPSTRING, _entityLevels[curEntity.Key].ToString());
                    _defFuncs[funcKey] = GetLevelFunc(entityLevel, fieldSubHeadName);
                    // Reference-id fields get a second delegate with the same climb, reading
                    // RefIDDynamicProperty instead of DynamicProperty.
                    if (field is RelatedFlexGroupField)
                    {
                        _defRelateRefIdFuncs[funcKey] = GetRelatedRefIdLevelFunc(entityLevel, fieldSubHeadName);
                    }
                }
            }

            return _defFuncs;
        }

        /// <summary>
        /// Returns a prepared delegate so a caller can pass it to the func overloads and skip
        /// building the key on every row; an unprepared key throws KeyNotFoundException from the
        /// dictionary indexer.
        /// </summary>
        public Func<Field, DynamicObject, object> GetFieldValueFunc(Field field,Entity curEntity,Dictionary<string,Func<Field,DynamicObject,object>> funcs=null) {
            var tFuncs = funcs ?? _defFuncs;
            var funcKey = string.Format("{0}{1}{2}", field.Key, FUNCSEPSTRING, _entityLevels[curEntity.Key].ToString());
            return tFuncs[funcKey];
        }

        /// <summary>
        /// 读取数据实体值
        /// </summary>
        /// <typeparam name="T">转换类型</typeparam>
        /// <param name="rowData">数据实体对象</param>
        /// <param name="field">字段对象</param>
        /// <param name="curEntity">当前实体(如果层级没有确定，可以用GetEntityLevelInfo方法)</param>
        /// <param name="deftValue">默认值</param>
        /// <returns></returns>
        public T ReadFieldValue<T>(DynamicObject rowData, Field field, Entity curEntity,T deftValue = default(T),Dictionary<string, Func<Field, DynamicObject, object>> funcs = null)
        {
            // An explicit table overrides _defFuncs, letting a caller keep using a table saved
            // from an earlier GetReadValueFuncs call.
            var tFuncs = funcs ?? _defFuncs;
            if (field != null)
            {
                 var funcKey = string.Format("{0}{1}{2}", field.Key, FUNCSEPSTRING, _entityLevels[curEntity.Key].ToString());
                // Throws KeyNotFoundException if GetReadValueFuncs was not called for this field
                // at this current level.
                var tObj = tFuncs[funcKey].Invoke(field, rowData);
                // A pattern test, not a conversion: null, or a boxed decimal read as int, gives
                // deftValue rather than a converted value.
                if (tObj is T)
                {
                    return (T)tObj;
                }
                else
                {
                    return deftValue;
                }
            }
            return deftValue;
        }

        /// <summary>
        /// Same type test as above, but the caller supplies the delegate, so neither the level
        /// dictionary nor a delegate table is touched.
        /// </summary>
        public T ReadFieldValue<T>(DynamicObject rowData, Field field, Func<Field, DynamicObject, object> func,  T defValue)
        {
            if (field != null)
            {
                var tObj = func.Invoke(field, rowData);
                if (tObj is T)
                {
                    return (T)tObj;
                }
                else
                {
                    return defValue;
                }
            }
            return defValue;
        }
        /// <summary>
        /// 读取可参考性字段值
        /// </summary>
        /// <typeparam name="T">转换类型</typeparam>
        /// <param name="rowData">数据实体对象</param>
        /// <param name="field">可参考性字段对象</param>
        /// <param name="curEntity">当前实体(如果层级没有确定，可以用GetEntityLevelInfo方法)</param>
        /// <param name="deftValue">默认值</param>
        /// <returns></returns>
        public T ReadRelatedFieldRefIdValue<T>(DynamicObject rowData, RelatedFlexGroupField field, Entity curEntity, T deftValue, Dictionary<string, Func<RelatedFlexGroupField, DynamicObject, object>> funcs = null)
        {
            // Defaults to the reference-id table, which holds entries only for
            // RelatedFlexGroupField keys passed to GetReadValueFuncs.
            var tFuncs = funcs ?? _defRelateRefIdFuncs;
            if (field != null)
            {
                var funcKey = string.Format("{0}{1}{2}", field.Key, FUNCSEPSTRING, _entityLevels[curEntity.Key].ToString());
                // The delegate climbs the same number of levels as the plain one but returns the
                // value of RefIDDynamicProperty.
                var tObj = tFuncs[funcKey].Invoke(field, rowData);

                if (tObj is T)
                {
                    return (T)tObj;
                }
                else
                {
                    return deftValue;
                }
            }
            return deftValue;
        }

        /// <summary>
        /// Reference-id twin of the func overload above; a null field returns defValue without
        /// calling func.
        /// </summary>
        public T ReadRelatedFieldRefIdValue<T>(DynamicObject rowData, RelatedFlexGroupField field, Func<RelatedFlexGroupField, DynamicObject, object> func, T defValue)
        {
            if (field != null)
            {
                var tObj = func.Invoke(field, rowData);

                if (tObj is T)
                {
                    return (T)tObj;
                }
                else
                {
                    return defValue;
                }
            }
            return defValue;
        }

        /// <summary>
        /// Builds a delegate that walks up level Parent links from the given row; with a sub-head
        /// name it then reads the first row of that collection on the reached object. Levels 0 to 4
        /// are handled, which covers the deepest nesting GetEntityLevelInfo assigns up to a
        /// sub-entry two levels under a top sub-entry.
        /// </summary>
        private Func<Field, DynamicObject, object> GetLevelFunc(int level, string fieldSubHeadName)
        {
            Func<Field, DynamicObject, object> func = null;
            switch (level)
            {
                case 0:
                    // Level 0 means the row itself is the head-level object, so a sub-head
                    // collection is read straight from it.
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            var tSubEntry = (DynamicObjectCollection)entity[fieldSubHeadName];
                            // An empty sub-head collection gives null, which the read methods turn
                            // into the default value.
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.DynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.DynamicProperty.GetValue(entity);
                        };
                    }
                    break;
                case 1:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            // One step up: from an entry row to the head object that owns the
                            // sub-head collection.
                            var tParentDynObj = (DynamicObject)entity.Parent;
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.DynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.DynamicProperty.GetValue(((DynamicObject)entity.Parent));

                        };
                    }
                    break;
                case 2:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            // Two steps: for example from a top sub-entry row through its entry
                            // row to the head.
                            var tParentDynObj1 = ((DynamicObject)((DynamicObject)entity.Parent).Parent);
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj1[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.DynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.DynamicProperty.GetValue(((DynamicObject)((DynamicObject)entity.Parent).Parent));
                        };
                    }
                    break;
                case 3:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            // Three Parent steps, used when the current entity is one sub-entry
                            // level below a top sub-entry.
                            var tParentDynObj2 = ((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent);
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj2[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.DynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.DynamicProperty.GetValue(((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent));
                        };
                    }
                    break;
                case 4:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            // Four Parent steps, the deepest level built here.
                            var tParentDynObj3 = ((DynamicObject)((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent).Parent);
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj3[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.DynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.DynamicProperty.GetValue(((DynamicObject)((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent).Parent));
                        };
                    }
                    break;
                default:
                    func = (field, entity) => 
                    {
                        return null;
                    };
                    // Any other difference, including a negative one, throws a KDException with a
                    // localized message when the delegate is built, not when it is invoked.
                    throw new KDException(
                    "", 
                    ResManager.LoadKDString(
                        "单据体层级太多，暂不支持！",
                        "002405030023493",
                        SubSystemType.BOS));
            }

            return func;
        }

        /// <summary>
        /// Mirror of GetLevelFunc with the same level cases and sub-head handling, reading the
        /// reference id of a RelatedFlexGroupField instead of its value.
        /// </summary>
        private Func<RelatedFlexGroupField, DynamicObject, object> GetRelatedRefIdLevelFunc(int level, string fieldSubHeadName)
        {
            Func<RelatedFlexGroupField, DynamicObject, object> func = null;
            switch (level)
            {
                case 0:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            var tSubEntry = (DynamicObjectCollection)entity[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            // Only the first sub-head row is read; further rows are ignored.
                            return field.RefIDDynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.RefIDDynamicProperty.GetValue(entity);
                        };
                    }
                    break;
                case 1:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            var tParentDynObj = (DynamicObject)entity.Parent;
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.RefIDDynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.RefIDDynamicProperty.GetValue(((DynamicObject)entity.Parent));

                        };
                    }
                    break;
                case 2:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            var tParentDynObj1 = ((DynamicObject)((DynamicObject)entity.Parent).Parent);
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj1[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.RefIDDynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.RefIDDynamicProperty.GetValue(((DynamicObject)((DynamicObject)entity.Parent).Parent));
                        };
                    }
                    break;
                case 3:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            var tParentDynObj2 = ((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent);
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj2[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.RefIDDynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.RefIDDynamicProperty.GetValue(((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent));
                        };
                    }
                    break;
                case 4:
                    if (!string.IsNullOrWhiteSpace(fieldSubHeadName))
                    {
                        func = (field, entity) => 
                        {
                            var tParentDynObj3 = ((DynamicObject)((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent).Parent);
                            var tSubEntry = (DynamicObjectCollection)tParentDynObj3[fieldSubHeadName];
                            if (tSubEntry.Count < 1)
                            {
                                return null;
                            }
                            return field.RefIDDynamicProperty.GetValue(tSubEntry[0]);
                        };
                    }
                    else
                    {
                        func = (field, entity) => 
                        {
                            return field.RefIDDynamicProperty.GetValue(((DynamicObject)((DynamicObject)((DynamicObject)((DynamicObject)entity.Parent).Parent).Parent).Parent));
                        };
                    }
                    break;
                default:
                    func = (field, entity) => 
                    {
                        return null;
                    };
                    // Reached for negative differences and for differences above 4, stopping
                    // GetReadValueFuncs before either table is fully built.
                    throw new KDException(
                    "",
                    ResManager.LoadKDString(
                        "单据体层级太多，暂不支持！",
                        "002405030023493",
                        SubSystemType.BOS));
            }

            return func;
        }
        /// <summary>
        /// Levels run as follows: head and sub-heads are 0, plain entries are 1, top sub-entries are
        /// 2, and each deeper sub-entry adds 1. The dictionary is rebuilt from BillInfo.Entrys, so
        /// BillInfo must be set before this is called.
        /// </summary>
        public void GetEntityLevelInfo()
        {
            // A new dictionary is built each time, so levels always reflect the current BillInfo.
            _entityLevels = new Dictionary<string, int>();
            List<KeyValuePair<string, int>> entityOrders = new List<KeyValuePair<string, int>>();
            // Collects only top sub-entries; nested ones are reached later through ChildEntitys,
            // not through this loop.
            List<SubEntryEntity> tSupEntryList = new List<SubEntryEntity>();
            foreach (var entityItem in BillInfo.Entrys)
            {
                if (entityItem is HeadEntity)
                {
                    // Head and sub-heads share level 0, so a sub-head field seen from the head
                    // gives difference 0 and a sub-head collection read on the same object.
                    _entityLevels[entityItem.Key] = 0;
                }
                else if (entityItem is SubHeadEntity)
                {
                    _entityLevels[entityItem.Key] = 0;
                }
                else if (entityItem is EntryEntity && !(entityItem is SubEntryEntity))
                {
                    // Sub-entries are excluded here so they are not given level 1 and get their
                    // deeper levels from GetChildLevels instead.
                    _entityLevels[entityItem.Key] = 1;
                }
                else if (entityItem is SubEntryEntity)
                {
                    var tSubEntry = (SubEntryEntity)entityItem;
                    // Keeps a sub-entry only if its parent is not itself a sub-entry, so each
                    // nesting chain starts from its top sub-entry.
                    if(!(tSubEntry.ParentEntity is SubEntryEntity))
                    {
                        tSupEntryList.Add(tSubEntry);
                    }
                    
                }
            }

            if (tSupEntryList.Count > 0)
            {
                // Starting from 1, the entry level, so the first increment in GetChildLevels gives
                // top sub-entries level 2.
                entityOrders = GetChildLevels(1, tSupEntryList);
                foreach (KeyValuePair<string, int> keyItem in entityOrders)
                {
                    // Written after the main loop, so a sub-entry key also seen above gets its
                    // value from this pass.
                    _entityLevels[keyItem.Key] = keyItem.Value;
                }
            }
        }

        /// <summary>
        /// Recursively assigns curLevel + 1 to each given sub-entry and one more to each generation
        /// of ChildEntitys. Example: top sub-entry 2, its child 3, grandchild 4.
        /// </summary>
        private List<KeyValuePair<string, int>> GetChildLevels(int curLevel,List<SubEntryEntity> entitys)
        {
            List<KeyValuePair<string, int>> entitylevels = new List<KeyValuePair<string, int>>();
            // The increment changes only this call's copy, so siblings share a level and each
            // recursive call adds exactly one.
            curLevel++;
            foreach (var entityItem in entitys)
            {
                entitylevels.Add(new KeyValuePair<string, int>(entityItem.Key,curLevel));
                // Null or empty ChildEntitys ends the recursion for that branch.
                if (entityItem.ChildEntitys!=null&&entityItem.ChildEntitys.Count>0)
                {
                    entitylevels.AddRange(GetChildLevels(curLevel, entityItem.ChildEntitys));
                }
            }
            return entitylevels;
        }


    }

}
