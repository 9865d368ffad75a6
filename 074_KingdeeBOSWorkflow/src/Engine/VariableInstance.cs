/*
 * Defines process variables as name/value pairs, a collection that looks them up by name
 * regardless of case, and a wrapper that turns such a collection into a string and back with
 * WorkflowSerializer. A collection built from variable definitions indexes its names at once,
 * while one filled by deserialization indexes them on the first lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow.Engine
{
    [Serializable]
    [DataEntityType]
    public class VariableInstance
    {
        #region Fields

        private string _name;
        private object _value;

        #endregion

        #region Properties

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

        #endregion

        #region Constructor

        /// <summary>
        /// The instance starts with the definition's default value.
        /// </summary>
        public VariableInstance(Variable var)
        {
            if (var == null)
            {
                throw new ArgumentNullException("var");
            }

            _name = var.Name;
            _value = var.GetDefaultValue();
        }

        /// <summary>
        /// Leaves the name and value null for code that fills them in later.
        /// </summary>
        public VariableInstance()
        {

        }
        #endregion
    }

    /// <summary>
    /// 序列化流程变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class VariableInstanceForSer
    {
        [CollectionProperty]
        public VariableInstanceCollection VariableInstances { get; set; }

        /// <summary>
        /// 反序列化成流程变量集合
        /// </summary>
        /// <param name="collectionStr">序列化字符串</param>
        public static VariableInstanceCollection GetCollection(string collectionStr)
        {
            // Blank input yields null rather than an empty collection.
            VariableInstanceCollection premier = null;
            if (!String.IsNullOrWhiteSpace(collectionStr))
            {
                WorkflowSerializer ser = new WorkflowSerializer();
                premier = ser.Deserialize<VariableInstanceForSer>(collectionStr).VariableInstances;
            }
            return premier;
        }

        /// <summary>
        /// 把流程变量序列化成字符串
        /// </summary>
        /// <param name="collection">流程变量集合</param>
        public static string GetCollenctionStr(VariableInstanceCollection collection)
        {
            // Returns null for a null or empty collection, so an empty collection does not survive
            // a round trip: GetCollection then returns null.
            string premCollStr = null;
            if (collection != null && collection.Count > 0)
            {
                VariableInstanceForSer varInst = new VariableInstanceForSer { VariableInstances = collection };
                WorkflowSerializer ser = new WorkflowSerializer();
                premCollStr = ser.Serialize(varInst);
            }
            return premCollStr;
        }
    }

    /// <summary>
    /// 流程变量集合
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class VariableInstanceCollection : Collection<VariableInstance>
    {
        /// <summary>
        /// Case-insensitive name index; it is built once, so items added through the collection
        /// afterwards are not indexed.
        /// </summary>
        private Dictionary<string, VariableInstance> _variableInstanceDic;

        private Dictionary<string, VariableInstance> VariableInstanceDic
        {
            get
            {
                // Lazy path for collections filled after the parameterless constructor; an empty
                // collection keeps returning null here.
                if (_variableInstanceDic == null && Count > 0)
                {
                    InitDictionary(this);
                }

                return _variableInstanceDic;
            }
        }

        #region Constructor

        public VariableInstanceCollection(IEnumerable<Variable> varibaleCollection)
            : this(GetInstances(varibaleCollection))
        {
        }

        /// <summary>
        /// bos 反序列化时需要用到
        /// </summary>
        public VariableInstanceCollection()
        {

        }

        /// <summary>
        /// The given list becomes the backing store, so the index is built from it straight away.
        /// </summary>
        internal VariableInstanceCollection(IList<VariableInstance> list)
            : base(list)
        {
            InitDictionary(list);
        }

        private void InitDictionary(IList<VariableInstance> list)
        {
            // Reads Items rather than its argument; when two names match ignoring case, the later
            // item wins.
            _variableInstanceDic = new Dictionary<string, VariableInstance>(Items.Count, new IngoreCaseStringComparer());

            foreach (VariableInstance var in Items)
            {
                _variableInstanceDic[var.Name] = var;
            }
        }

        #endregion

        #region Methods

        public VariableInstance this[string varName]
        {
            get
            {
                VariableInstance var = null;
                if (VariableInstanceDic != null) { VariableInstanceDic.TryGetValue(varName, out var); }
                // An unknown name, and any lookup on an empty collection, throws
                // WorkflowException.
                if (var == null) { throw new WorkflowException("Invalid variable name: " + varName); }

                return var;
            }
        }

        public bool TrySetValue(string name, object value)
        {
            // Only existing variables are updated; a missing name returns false and nothing is
            // added.
            if (this.VariableInstanceDic == null)
            {
                return false;
            }
            if (VariableInstanceDic.ContainsKey(name))
            {
                this.VariableInstanceDic[name].Value = value;
                return true;
            }
            return false;
        }

        public bool TryGetValue(string name, out object value)
        {
            value = null;

            if (this.VariableInstanceDic == null)
            {
                return false;
            }

            VariableInstance varInstance = null;
            bool ret = VariableInstanceDic.TryGetValue(name, out varInstance);
            // On a miss the out value is null and the result is false.
            value = varInstance != null ? varInstance.Value : null;
            return ret;
        }


        private static IList<VariableInstance> GetInstances(IEnumerable<Variable> varCollection)
        {
            List<VariableInstance> list = new List<VariableInstance>(varCollection.Count());
            // Rejects the whole set if any definition is null and lists every name, with "null" in
            // the gaps, for example "VariableInstance is null : A,null,B".
            if (varCollection.Any(r => r == null))
            {
                string str = "VariableInstance is null : " + string.Join(",", varCollection.Select(r => (r == null ? "null" : r.Name)));
                throw new Exception(str);
            }
            foreach (var var in varCollection)
            {
                list.Add(new VariableInstance(var));
            }

            return list;
        }

        #endregion

        #region IngoreCaseStringComparer

        /// <summary>
        /// String类型的key大小写不敏感
        /// </summary>
        [Serializable]
        public class IngoreCaseStringComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                return String.Equals(x, y, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Null hashes to 0; other strings hash their invariant upper-case form, so keys that
            /// differ only in case get the same hash.
            /// </summary>
            public int GetHashCode(string obj)
            {
                if (obj == null) { return 0; }
                return obj.ToUpperInvariant().GetHashCode();
            }
        }

        #endregion
    }
}
