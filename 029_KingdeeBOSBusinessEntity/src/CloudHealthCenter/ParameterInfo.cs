/*
 * Serializable record of one parameter: key, value, owning host id, name and description. Each is
 * a property over its own private field, with no checks.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// Runtime serialization of a [Serializable] class records these private field names, so
    /// renaming a field changes the serialized form.
    /// </summary>
    [Serializable]
    public class ParameterInfo
    {
        /// <summary>
        /// All five fields stay null until their setters run.
        /// </summary>
        private string _parakey;
        private string _paravalue;
        private string _parahostid;
        private string _paraname;
        private string _paradescription;
        /// <summary>
        /// 参数标识
        /// </summary>
        public string ParaKey
        {
            get { return _parakey; }
            set { _parakey = value; }
        }
        /// <summary>
        /// 参数值
        /// </summary>
        public string ParaValue
        {
            get { return _paravalue; }
            set { _paravalue = value; }
        }
        /// <summary>
        /// 部署ID
        /// </summary>
        public string ParahostId
        {
            get { return _parahostid; }
            set { _parahostid = value; }
        }
        /// <summary>
        /// 参数名称
        /// </summary>
        public string ParaName
        {
            get { return _paraname; }
            set { _paraname = value; }
        }

        /// <summary>
        /// 参数描述
        /// </summary>
        public string ParaDescription
        {
            get { return _paradescription; }
            set { _paradescription = value; }
        }
    }
}
