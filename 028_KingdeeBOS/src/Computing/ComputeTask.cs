/*
 * Persistent compute task that keeps its rich state in two forms: live objects (BOS context,
 * property dictionary, executor type, log list) and the string columns saved with the entity.
 * SerializeProperties fills the strings from the objects before saving, and DeserializeProperties
 * rebuilds the objects after loading; nothing keeps the two forms in step between those calls.
 * Both methods pick JSON or Base64 encoding from KDConfiguration. IsForbidComputeTaskCheck decides
 * whether the property dictionary may be stored as a Base64 blob, and CheckPropertyValidate
 * enforces that rule.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Kingdee.BOS.Apm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.Computing
{
    [Serializable]
    [DataEntityType(Alias = "T_BOS_COMPUTETASK")]
    public class ComputeTask : SimpleComputeTask
    {
        /// <summary>
        /// Serialized counterparts of _context, _properties, _executorType and _logs, exposed
        /// through the persisted string properties.
        /// </summary>
        private string _contextString;

        private string _propertyString;
        
        private string _executorTypeString;

        private string _logString;

        private Context _context;

        private IDictionary<string, object> _properties;

        /// <summary>
        /// Kept out of binary serialization; the type travels as its assembly-qualified name in
        /// _executorTypeString.
        /// </summary>
        [NonSerialized]
        private System.Type _executorType;

        private Collection<ComputeLog> _logs;

        #region 属性

        [SimpleProperty(Alias = "FExecutorType")]
        public string ExecutorTypeString
        {
            get
            {
                return this._executorTypeString;
            }
            set
            {
                // Assigning an equal value returns early, so change notification fires only on a
                // real change; the other string properties follow the same pattern.
                if (value == this._executorTypeString)
                {
                    return;
                }
                this._executorTypeString = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("ExecutorTypeString"));
            }
        }

        [SimpleProperty(Alias = "FProperties")]
        public string PropertyString
        {
            get {
                return this._propertyString;
            }
            set
            {
                if (value == this._propertyString)
                {
                    return;
                }
                this._propertyString = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("PropertyString"));
            }
        }

        [SimpleProperty(Alias = "FBOSContext")]
        public string ContextString
        {
            get
            {
                return this._contextString;
            }
            set
            {
                if (value == this._contextString)
                {
                    return;
                }
                this._contextString = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("ContextString"));
            }
        }

        [SimpleProperty(Alias = "FLog")]
        public string LogString
        {
            get
            {
                return this._logString;
            }
            set
            {
                if (value == this._logString)
                {
                    return;
                }
                this._logString = value;
                base.OnPropertyChanged(new PropertyChangedEventArgs("LogString"));
            }
        }

        /// <summary>
        /// PropertyString may hold either a numeric id or a serialized dictionary. A value such as
        /// 12345 yields 12345, while anything that is not a long, including null, yields 0.
        /// </summary>
        public long PropertyId 
        {
            get 
            {
                long id = 0;
                if (long.TryParse(this.PropertyString, out id)) {
                     return id; 
                }

                return 0;
            }
        }

        public Context BOSContext
        {
            get
            {
                return this._context;
            }
            set
            {
                this._context = value;
            }
        }

        [JsonIgnore]
        public IDictionary<string, object> Properties
        {
            get
            {
                return this._properties;
            }
            set
            {
                this._properties = value;
            }
        }

        public System.Type ExecutorType
        {
            get
            {
                return this._executorType;
            }
            set
            {
                this._executorType = value;
            }
        }

        public Collection<ComputeLog> Logs
        {
            get
            {
                return this._logs;
            }
            set
            {
                this._logs = value;
            }
        }

        /// <summary>
        /// Apm configuration
        /// </summary>
        public ApmConfig ApmConfig { get; set; }
        #endregion

        /// <summary>
        /// Starts with an empty dictionary and an empty log list, so Properties and Logs can be
        /// used at once.
        /// </summary>
        public ComputeTask()
        {
            this._properties = new Dictionary<string, object>();
            this._logs = new Collection<ComputeLog>();
        }

        public  void DeserializeProperties()
        {
            // The configuration flag picks the encoding, and it must match the flag in force when
            // SerializeProperties wrote the strings.
            if (KDConfiguration.Current.EnableKDSVCJsonProg)
            {
                this._context = KDJsonConverterHelper.Deserialize<Context>(this._contextString, KDJsonConverterHelper.GetReadConverters());
                // In JSON mode the dictionary is decoded from Base64 only when the check is
                // forbidden and the string is not a long id. Otherwise _properties keeps what it
                // held, for example the empty dictionary from the constructor.
                if (KDConfiguration.Current.IsForbidComputeTaskCheck)
                {
                    long id = 0;
                    if (!long.TryParse(this._propertyString, out id))
                    {
                        this._properties = SerializatonUtil.DeserializeFromBase64<Dictionary<string, object>>(this._propertyString);
                    }
                }
                this._logs = KDJsonConverterHelper.Deserialize<Collection<ComputeLog>>(this._logString, null);
            }
            else
            {
                // Base64 mode decodes all three strings unconditionally.
                this._context = SerializatonUtil.DeserializeFromBase64<Context>(this._contextString);
                this._properties = SerializatonUtil.DeserializeFromBase64<Dictionary<string, object>>(this._propertyString);
                this._logs = SerializatonUtil.DeserializeFromBase64<Collection<ComputeLog>>(this._logString);
            }
            // Type.GetType returns null when the name cannot be resolved, which leaves
            // ExecutorType null.
            this._executorType = System.Type.GetType(this._executorTypeString);
        }

        /// <summary>
        /// Writes through the public setters rather than the fields, so each changed column raises
        /// change notification. Passing CompleteAfter as true leaves PropertyString untouched in
        /// both modes.
        /// </summary>
        public void SerializeProperties(bool CompleteAfter = false)
        {
            if (KDConfiguration.Current.EnableKDSVCJsonProg)
            {
                this.ContextString = KDJsonConverterHelper.Serialize(this._context, null);
                // The dictionary is written only when the check is forbidden and PropertyString
                // does not already hold a long id, so a stored id is never overwritten here.
                if (!CompleteAfter&&KDConfiguration.Current.IsForbidComputeTaskCheck)
                {
                    long id = 0;
                    if (!long.TryParse(this._propertyString, out id))
                    {
                        this.PropertyString = SerializatonUtil.SerializeToBase64(this._properties);
                    }

                }
                this.LogString = KDJsonConverterHelper.Serialize(this._logs, null);
            }
            else
            {
                this.ContextString = SerializatonUtil.SerializeToBase64(this._context);
                if (!CompleteAfter)
                {
                    this.PropertyString = SerializatonUtil.SerializeToBase64(this._properties);
                }
                this.LogString = SerializatonUtil.SerializeToBase64(this._logs);
            }
            // With no executor type set, the previous ExecutorTypeString is kept rather than
            // cleared.
            if (this._executorType != null)
            {
                this.ExecutorTypeString = this._executorType.AssemblyQualifiedName;
            }
        }

        /// <summary>
        /// Unless IsForbidComputeTaskCheck is on, a non-blank PropertyString that is
        /// Base64-formatted is rejected with KDException, so in that mode a Base64 property blob
        /// cannot pass.
        /// </summary>
        public void CheckPropertyValidate() 
        {
            if ((!KDConfiguration.Current.IsForbidComputeTaskCheck) && (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.PropertyString))
               && this.PropertyString.IsBase64Formatted())
            {
                throw new KDException("ComputeTask PropertyString", "ComputeTask PropertyString can not be Base64formatted");
            }
        }


    }
}
