/*
 * Holds runtime values of process variables. VariableInstance pairs a name with a value that
 * starts from a Variable's deserialized default. VariableInstanceCollection keeps instances in
 * list order and adds case-insensitive lookup by name through a dictionary that it builds lazily
 * and drops whenever an item is inserted. VariableInstanceForSer converts a whole collection to
 * and from serialized text with KDObjectConverter.
 */
using Kingdee.BOS.IBPM.Model.Element;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Kingdee.BOS.IBPM.Model.Runtime
{
    [Serializable]
    [DataEntityType]
    public class VariableInstance
    {
        private string _name;
        private object _value;

        [SimpleProperty(true)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [ComplexProperty]
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }


        /// <summary>
        /// Takes the variable's name and its default turned into an object, so a variable with a
        /// blank default starts with a null value.
        /// </summary>
        public VariableInstance(Variable var)
        {
            if(var== null)
            {
                throw new ArgumentNullException("var");
            }
            _name = var.Name;
            _value = var.GetDefaultValue();
        }

        public VariableInstance()
        {
            
        }
    }

    /// <summary>
    /// 为了序列化绕过报错
    /// </summary>
    public class VariableInstanceForSer
    {
        /// <summary>
        /// Blank input yields null, not an empty collection; other text is deserialized.
        /// </summary>
        public static VariableInstanceCollection GetCollection(string collectionStr)
        {
            if (!collectionStr.IsNullOrEmptyOrWhiteSpace())
            {
                var c =  KDObjectConverter.DeserializeObject<VariableInstanceCollection>(collectionStr);
                return c;
            }
            return null;
        }

        /// <summary>
        /// An empty collection gives an empty string, which GetCollection turns back into null
        /// rather than an empty collection.
        /// </summary>
        public static string GetCollenctionStr(VariableInstanceCollection collection)
        {
            if (!collection.IsEmpty())
            {
                return KDObjectConverter.SerializeObject(collection);
            }
            return string.Empty;
        }
    }

    [Serializable]
    [DataEntityType]
    public class VariableInstanceCollection : Collection<VariableInstance>
    {
        private Dictionary<string, VariableInstance> _variableInstanceDic;

        /// <summary>
        /// Built on demand when the list has items; it stays null for an empty collection, which
        /// makes every lookup fail.
        /// </summary>
        private Dictionary<string, VariableInstance> VariableInstanceDic
        {
            get
            {
                // 延迟加载 兼容处理
                if(_variableInstanceDic == null && this.Count > 0)
                {
                    InitDictionary(this);
                }
                return _variableInstanceDic;
            }
        }

        public VariableInstanceCollection(IEnumerable<Variable> varibaleCollection)
            : this(GetInstances(varibaleCollection))
        {
        }

        public VariableInstanceCollection()
        {
        }

        public VariableInstanceCollection(IList<VariableInstance> list)
            : base(list)
        {
            InitDictionary(list);
        }

        private void InitDictionary(IList<VariableInstance> list)
        {
            // Keyed case-insensitively and filled with indexer assignment, so names differing only
            // in case share one entry and the later item wins: "Amount" then "AMOUNT" leaves only
            // the second reachable by name, though both stay in the list. An item with a null Name
            // makes the build throw.
            _variableInstanceDic = new Dictionary<string, VariableInstance>(Items.Count, new IngoreCaseStringComparer());
            // Inserting an item drops the dictionary so it is rebuilt on next use.
            foreach (VariableInstance item in Items)
            {
                _variableInstanceDic[item.Name] = item;
            }
        }

        protected override void InsertItem(int index, VariableInstance item)
        {
            base.InsertItem(index, item);
            // Collection.Add routes through InsertItem, so both Add and Insert land here.
            _variableInstanceDic = null;
        }


        /// <summary>
        /// Unknown names, and any name on an empty collection, throw IBPMException instead of
        /// returning null.
        /// </summary>
        public VariableInstance this[string varName]
        {
            get
            {
                VariableInstance instance = null;
                if (VariableInstanceDic != null)
                {
                    VariableInstanceDic.TryGetValue(varName, out instance);
                }
                if(instance == null)
                {
                    throw new IBPMException("Invalid variable name: " + varName);
                }
                return instance;
            }
        }

        /// <summary>
        /// 尝试赋值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns>是否成功</returns>
        public bool TrySetValue(string name, object value)
        {
            // Returns false instead of adding when the name is absent; only existing instances are
            // updated.
            if (VariableInstanceDic == null) return false;
            if(VariableInstanceDic.ContainsKey(name))
            {
                VariableInstanceDic[name].Value = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试取值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns>是否存在并赋值</returns>
        public bool TryGetValue(string name, out object value)
        {
            // value is null whenever false is returned; a found instance whose Value is null also
            // yields null, but with true.
            value = null;
            if (VariableInstanceDic == null) return false;
            VariableInstance instance = null;
            bool ret = VariableInstanceDic.TryGetValue(name, out instance);
            value = instance != null ? instance.Value : null;
            return ret;
        }


        private static IList<VariableInstance> GetInstances(IEnumerable<Variable> varCollection)
        {
            // varCollection is enumerated several times (Count, Any, Select, foreach), so it must
            // yield the same items on each pass.
            List<VariableInstance> list = new List<VariableInstance>(varCollection.Count());
            // One null entry fails the whole batch; the message lists every entry, so variables a,
            // null, b give "VariableInstance is null : a,null,b".
            if (varCollection.Any(r => r == null))
            {
                string msg = string.Format("VariableInstance is null : {0}",
                                                          string.Join(",",
                                                                      varCollection.Select(r => r == null ? "null" : r.Name)));
                throw new Exception(msg);
            }
            foreach (Variable var in varCollection)
            {
                list.Add(new VariableInstance(var));
            }
            return list;
        }


        [Serializable]
        public class IngoreCaseStringComparer : IEqualityComparer<string>
        {
            /// <summary>
            /// OrdinalIgnoreCase equality paired with a hash of the upper-invariant text, so
            /// "amount" and "AMOUNT" hash alike and compare equal.
            /// </summary>
            public bool Equals(string x, string y)
            {
                return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(string obj)
            {
                if (obj == null) return 0;
                return obj.ToUpperInvariant().GetHashCode();
            }
        }
    }
}
