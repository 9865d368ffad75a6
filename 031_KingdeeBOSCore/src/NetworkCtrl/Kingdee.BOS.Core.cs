/*
 * Declares the serializable data objects used for network (mutex) control, deployment packaging
 * and data-permission rules, with no business logic beyond small conversions. The ORM entities
 * derive from ClrDataEntity and carry table and column aliases in attributes. Their setters share
 * one pattern: compare with the stored value, return if equal, otherwise store it and raise
 * PropertyChanged with the property name as a literal string. NetworkCtrlObject owns a collection
 * of NetworkCtrlObject_L rows, and its localized NetCtrlName and Description are read from and
 * written into those rows by locale id. NetworkCtrlResult lists travel as strings through
 * KDObjectConverter, and the deploy and permission classes are plain holders.
 */
#pragma warning disable CS1591

using System.Linq;

namespace Kingdee.BOS.Core.NetworkCtrl
{
    /// <summary>
    /// 互斥监控表
    /// </summary>
    [global::Kingdee.BOS.Orm.DataEntity.DataEntityType(Alias = "T_BAS_NETWORKCTRLRECORDS")]
    [global::System.Serializable]
    public class NetWorkCtrlMonitorInfo : global::Kingdee.BOS.Orm.DataEntity.ClrDataEntity
    {
        /// <summary>
        /// Backing store for Id; it starts null, and with EmitDefaultValue = false a null Id is
        /// left out of DataContract output rather than written as null.
        /// </summary>
        private string _id;

        /// <summary>
        /// Id
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "Id", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(true, Alias = "FID", DbType = global::System.Data.DbType.String)]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                // Skipping equal values means a no-op assignment raises no PropertyChanged event;
                // string == compares contents, so a new string instance with the same text, or
                // null over null, also returns here.
                if (value == _id) return;
                _id = value;
                // The event carries the property name as a literal, so renaming Id means updating
                // this string too, or listeners keyed on "Id" stop seeing changes; every setter in
                // these entities follows the same rule.
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }
        /// <summary>
        /// Token holds a string with no format checks; any value, including null or empty, is
        /// stored as given.
        /// </summary>
        private string _token;
        /// <summary>
        /// Token
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FTOKEN", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "Token", EmitDefaultValue = false)]
        public string Token
        {
            get
            {
                return _token;
            }
            set
            {
                if (value == _token) return;
                _token = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Token"));
            }
        }

        /// <summary>
        /// Number is stored under FNUMBER, the same column alias NetworkCtrlObject uses for
        /// NetCtrlNumber, though the two classes map different tables.
        /// </summary>
        private string _number;
        /// <summary>
        /// Number
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "Number", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FNUMBER", DbType = global::System.Data.DbType.String)]
        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                if (value == _number) return;
                _number = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Number"));
            }
        }

        /// <summary>
        /// NetCtrlId is a plain string; nothing in this class checks that it matches the Id of an
        /// existing NetworkCtrlObject, so that consistency is left to callers.
        /// </summary>
        private string _netCtrlId;

        /// <summary>
        /// 控制项Id
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FNETCTRLID", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "NetCtrlId", EmitDefaultValue = false)]
        public string NetCtrlId
        {
            get
            {
                return _netCtrlId;
            }
            set
            {
                if (value == _netCtrlId) return;
                _netCtrlId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("NetCtrlId"));
            }
        }

        /// <summary>
        /// InterID is a string, so values such as the "-1" default of NetWorkRunTimeParam.InterID
        /// pass through unchanged, with no numeric parsing.
        /// </summary>
        private string _interId;

        /// <summary>
        /// 内码
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "InterID", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FINTERID", DbType = global::System.Data.DbType.String)]
        public string InterID
        {
            get
            {
                return _interId;
            }
            set
            {
                if (value == _interId) return;
                _interId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("InterID"));
            }
        }

        /// <summary>
        /// ComputerName maps to the FSTATION column, so the column name differs from the property
        /// name; queries written against the table must use FSTATION.
        /// </summary>
        private string _computerName;
        /// <summary>
        /// 计算机名
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FSTATION", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "ComputerName", EmitDefaultValue = false)]
        public string ComputerName
        {
            get
            {
                return _computerName;
            }
            set
            {
                if (value == _computerName) return;
                _computerName = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("ComputerName"));
            }
        }

        /// <summary>
        /// IP is free text; no address format is checked, so IPv4, IPv6 or empty strings are all
        /// accepted.
        /// </summary>
        private string _ip;
        /// <summary>
        /// IP
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FIP", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "IP", EmitDefaultValue = false)]
        public string IP
        {
            get
            {
                return _ip;
            }
            set
            {
                if (value == _ip) return;
                _ip = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IP"));
            }
        }

        /// <summary>
        /// OperationDesc is free text; an empty string, unlike null, is not a default value and so
        /// is still emitted by DataContract serialization.
        /// </summary>
        private string _operationDesc;
        /// <summary>
        /// 操作说明
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FOPERATIONDESC", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "OperationDesc", EmitDefaultValue = false)]
        public string OperationDesc
        {
            get
            {
                return _operationDesc;
            }
            set
            {
                if (value == _operationDesc) return;
                _operationDesc = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("OperationDesc"));
            }
        }
        /// <summary>
        /// StartMenID is an int mapped to an Int32 column; because EmitDefaultValue is false, a
        /// value of 0 is omitted from DataContract output and reads back as 0 on the other side
        /// anyway.
        /// </summary>
        private int _startMenId;

        /// <summary>
        /// 用户Id
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "StartMenID", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FUSERID", DbType = global::System.Data.DbType.Int32)]
        public int StartMenID
        {
            get
            {
                return _startMenId;
            }
            set
            {
                if (value == _startMenId) return;
                _startMenId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("StartMenID"));
            }
        }

        /// <summary>
        /// OrgID is a long on an Int64 column, unlike StartMenID, which is an int, so assigning
        /// OrgID into an int needs an explicit, range-checked cast.
        /// </summary>
        private long _orgId;
        /// <summary>
        /// 组织Id
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FEXECUTIVEORG", DbType = global::System.Data.DbType.Int64)]
        [global::System.Runtime.Serialization.DataMember(Name = "OrgID", EmitDefaultValue = false)]
        public long OrgID
        {
            get
            {
                return _orgId;
            }
            set
            {
                if (value == _orgId) return;
                _orgId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("OrgID"));
            }
        }

        /// <summary>
        /// The enum is persisted as Int32; this setter does not reject a numeric value that is not
        /// a defined NetworkCtrlType member and would store that integer.
        /// </summary>
        private NetworkCtrlType _netCtrlType;
        /// <summary>
        /// 控制类型
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FNETCTRLTYPE", DbType = global::System.Data.DbType.Int32)]
        [global::System.Runtime.Serialization.DataMember(Name = "NetCtrlType", EmitDefaultValue = false)]
        public NetworkCtrlType NetCtrlType
        {
            get
            {
                return _netCtrlType;
            }
            set
            {
                if (value == _netCtrlType) return;
                _netCtrlType = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("NetCtrlType"));
            }
        }


        /// <summary>
        /// Year and Period are plain ints with no range checks; 0 is the unset value and, with
        /// EmitDefaultValue false, is not serialized.
        /// </summary>
        private int _year;
        /// <summary>
        /// 会计年
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "Year", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FYEAR", DbType = global::System.Data.DbType.Int32)]
        public int Year
        {
            get
            {
                return _year;
            }
            set
            {
                if (value == _year) return;
                _year = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Year"));
            }
        }

        private int _period;
        /// <summary>
        /// 会计期间
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "Period", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FPERIOD", DbType = global::System.Data.DbType.Int32)]
        public int Period
        {
            get
            {
                return _period;
            }
            set
            {
                if (value == _period) return;
                _period = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Period"));
            }
        }

        /// <summary>
        /// The DataMember name is given explicitly, so renaming this property would leave the
        /// serialized name "FuncDeatilId" unchanged, but the PropertyChanged literal below would
        /// still need updating.
        /// </summary>
        private string _funcDeatilId;

        /// <summary>
        /// 功能详细
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "FuncDeatilId", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FDETAILFUNCID", DbType = global::System.Data.DbType.String)]
        public string FuncDeatilId
        {
            get
            {
                return _funcDeatilId;
            }
            set
            {
                if (value == _funcDeatilId) return;
                _funcDeatilId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("FuncDeatilId"));
            }
        }

        /// <summary>
        /// StartTime defaults to DateTime.MinValue, which EmitDefaultValue = false omits from
        /// DataContract output.
        /// </summary>
        private global::System.DateTime _startTime;
        /// <summary>
        /// 时间
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FTIME", DbType = global::System.Data.DbType.DateTime)]
        [global::System.Runtime.Serialization.DataMember(Name = "StartTime", EmitDefaultValue = false)]
        public global::System.DateTime StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                // DateTime == compares ticks only, so a value differing just in Kind (Local versus
                // Utc with the same ticks) counts as equal and does not raise PropertyChanged.
                if (value == _startTime) return;
                _startTime = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("StartTime"));
            }
        }
    }

    /// <summary>
    /// 互斥对象表
    /// </summary>
    [global::Kingdee.BOS.Orm.DataEntity.DataEntityType(Alias = "T_BAS_NETWORKCTRLMUTEX")]
    [global::System.Serializable]
    public class NetworkCtrlMutexObject : global::Kingdee.BOS.Orm.DataEntity.ClrDataEntity
    {
        /// <summary>
        /// The parameterless constructor leaves Id, NetCtrlId and MutexObjId null; all three are
        /// set through their setters afterwards.
        /// </summary>
        public NetworkCtrlMutexObject()
        { }

        /// <summary>
        /// Assigns through the property setters, so each non-null argument raises its own
        /// PropertyChanged; passing null keeps the field null and raises nothing, because null ==
        /// null returns early. Id is not set here and stays null.
        /// </summary>
        public NetworkCtrlMutexObject(string netCtrlID, string mutexObjID)
        {
            this.NetCtrlId = netCtrlID;
            this.MutexObjId = mutexObjID;
        }

        /// <summary>
        /// Unlike the other entities, the DataMember attributes in this class give no Name or
        /// EmitDefaultValue, so members serialize under their property names and null values are
        /// still written.
        /// </summary>
        private string _id;
        /// <summary>
        /// Id
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(true, Alias = "FID", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (value == _id) return;
                _id = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }
        private string _netCtrlId;
        /// <summary>
        /// 控制项Id
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FNETCTRLID", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember]
        public string NetCtrlId
        {
            get
            {
                return _netCtrlId;
            }
            set
            {
                if (value == _netCtrlId) return;
                _netCtrlId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("NetCtrlId"));
            }
        }
        /// <summary>
        /// Each instance holds one NetCtrlId–MutexObjId pair; duplicate pairs are not detected by
        /// this class.
        /// </summary>
        private string _mutexObjId;
        /// <summary>
        /// 互斥对象Id
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FMUTEXOBJID", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember]
        public string MutexObjId
        {
            get
            {
                return _mutexObjId;
            }
            set
            {
                if (value == _mutexObjId) return;
                _mutexObjId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("MutexObjId"));
            }
        }
    }

    /// <summary>
    /// 控制对象表
    /// </summary>
    [global::Kingdee.BOS.Orm.DataEntity.DataEntityType(Alias = "T_BAS_NETWORKCTRLOBJECT")]
    [global::System.Serializable]
    public class NetworkCtrlObject : global::Kingdee.BOS.Orm.DataEntity.ClrDataEntity
    {
        /// <summary>
        /// Creating the language collection here, with this entity passed to it, is what lets
        /// NetCtrlName and Description read and append rows on a fresh object; without it both
        /// would hit a null collection.
        /// </summary>
        public NetworkCtrlObject()
        {
            this._langInfos = new global::Kingdee.BOS.Orm.DataEntity.DataEntityCollection<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlObject_L>(this);

        }

        private string _id;
        /// <summary>
        /// Id
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "Id", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(true, Alias = "FID", DbType = global::System.Data.DbType.String)]
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (value == _id) return;
                _id = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Id"));
            }
        }

        /// <summary>
        /// Start is persisted as the string column FSTART, holding "1" or "0" as written by the
        /// Start setter; any other string assigned directly to StartInternal is stored as given.
        /// </summary>
        private string _start;

        /// <summary>
        /// 启用
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "StartInternal", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FSTART", DbType = global::System.Data.DbType.String)]
        public string StartInternal
        {
            get
            {
                return _start;
            }
            set
            {
                if (value == _start) return;
                _start = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("StartInternal"));
            }
        }

        /// <summary>
        /// Start
        /// </summary>
        [global::Newtonsoft.Json.JsonIgnore]
        public bool Start
        {
            get
            {
                // Only the exact string "1" reads as true; null, "0", "true" or " 1" all read as
                // false.
                return (StartInternal == "1");
            }
            // Writing Start goes through StartInternal, so the change is announced as
            // "StartInternal", never as "Start"; setting Start = true twice raises the event only
            // once.
            set { StartInternal = (value) ? "1" : "0"; }
        }

        /// <summary>
        /// NetCtrlNumber maps to FNUMBER in the control-object table; this class does not enforce
        /// uniqueness of the number.
        /// </summary>
        private string _netCtrlNumber;

        /// <summary>
        /// 控制项编号
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FNUMBER", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "NetCtrlNumber", EmitDefaultValue = false)]
        public string NetCtrlNumber
        {
            get
            {
                return _netCtrlNumber;
            }
            set
            {
                if (value == _netCtrlNumber) return;
                _netCtrlNumber = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("NetCtrlNumber"));
            }
        }

        /// <summary>
        /// 控制项名称
        /// </summary>
        [global::Newtonsoft.Json.JsonIgnore]
        public LocaleValue NetCtrlName
        {
            get
            {
                var name = new LocaleValue();
                foreach (var info in this._langInfos)
                {
                    name.Add(new global::System.Collections.Generic.KeyValuePair<int, string>(info.LocalId, info.Name));
                }

                // The returned value is a ClrLocalValue built over the same _langInfos rows with
                // the field name "Name"; Description builds the equivalent over "Description", so
                // both properties draw on one set of per-locale rows.
                return new global::Kingdee.BOS.Core.Metadata.FieldElement.ClrLocalValue<NetworkCtrlObject_L>(this._langInfos, "Name");
            }
            set
            {
                // A null assignment is ignored and leaves every row as it was; locale keys absent
                // from the new value are not removed, so this setter only adds or overwrites.
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        // Looks up the row by LocalId; if several rows share one LocalId, only the
                        // first is updated.
                        var langInfo = this.LangInfos.Where(o => o.LocalId == item.Key).FirstOrDefault();
                        if (langInfo == null)
                        {
                            // A locale with no row yet gets a new NetworkCtrlObject_L appended,
                            // and its Name is set below. Example: rows exist for locale 10 only,
                            // and the value holds 10 → "A" and 20 → "B"; row 10 is renamed to "A"
                            // and a new row 20 with Name "B" is added, its Description left unset
                            // so it reads as a single space.
                            langInfo = new NetworkCtrlObject_L();
                            langInfo.LocalId = item.Key;
                            this.LangInfos.Add(langInfo);
                        }
                        langInfo.Name = item.Value;
                    }
                }
            }
        }

        private global::Kingdee.BOS.Orm.DataEntity.DataEntityCollection<NetworkCtrlObject_L> _langInfos;

        /// <summary>
        /// LangInfos
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.CollectionProperty(Alias = "T_BAS_NETWORKCTRLOBJECT_l")]
        [global::System.Runtime.Serialization.DataMember]
        public global::Kingdee.BOS.Orm.DataEntity.DataEntityCollection<NetworkCtrlObject_L> LangInfos
        {
            get { return _langInfos; }
            // Replacing the collection raises no PropertyChanged, and later NetCtrlName and
            // Description calls work on the new collection; the value must be non-null for those
            // two properties to work.
            set { _langInfos = value; }
        }

        /// <summary>
        /// 控制项说明
        /// </summary>
        [global::Newtonsoft.Json.JsonIgnore]
        public LocaleValue Description
        {
            get
            {
                // Same pattern as NetCtrlName: the getter wraps _langInfos with the field name
                // "Description".
                return new global::Kingdee.BOS.Core.Metadata.FieldElement.ClrLocalValue<NetworkCtrlObject_L>(this._langInfos, "Description");
            }
            set
            {
                // Mirrors the NetCtrlName setter: null is ignored, existing locale rows are
                // overwritten and missing ones appended; a row appended here keeps an unset Name,
                // which reads back as a single space.
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        var langInfo = this.LangInfos.Where(o => o.LocalId == item.Key).FirstOrDefault();
                        if (langInfo == null)
                        {
                            langInfo = new NetworkCtrlObject_L();
                            langInfo.LocalId = item.Key;
                            this.LangInfos.Add(langInfo);
                        }
                        langInfo.Description = item.Value;
                    }
                }
            }
        }

        private string _metaObjectId;

        /// <summary>
        /// 元数据Id
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FMETAOBJECTID", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "MetaObjectId", EmitDefaultValue = false)]
        public string MetaObjectId
        {
            get
            {
                return _metaObjectId;
            }
            set
            {
                if (value == _metaObjectId) return;
                _metaObjectId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("MetaObjectId"));
            }
        }

        /// <summary>
        /// 元数据名称
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "MetaObjectName", EmitDefaultValue = false)]
        public LocaleValue MetaObjectName { get; set; }

        /// <summary>
        /// OperationId and MetaObjectId are free strings; this class checks no link between them
        /// and any metadata object.
        /// </summary>
        private string _operationId;

        /// <summary>
        /// 操作Id
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FOPERATIONID", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember(Name = "OperationId", EmitDefaultValue = false)]
        public string OperationId
        {
            get
            {
                return _operationId;
            }
            set
            {
                if (value == _operationId) return;
                _operationId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("OperationId"));
            }
        }

        /// <summary>
        /// Type uses the same enum as NetWorkCtrlMonitorInfo.NetCtrlType and is stored as Int32; a
        /// zero value is dropped from DataContract output.
        /// </summary>
        private NetworkCtrlType _type;
        /// <summary>
        /// 类型
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FTYPE", DbType = global::System.Data.DbType.Int32)]
        [global::System.Runtime.Serialization.DataMember(Name = "Type", EmitDefaultValue = false)]
        public NetworkCtrlType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (value == _type) return;
                _type = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Type"));
            }
        }

        /// <summary>
        /// IsDefault follows the Start scheme: the string column holds "1" or "0", and the bool
        /// wrapper below converts between them.
        /// </summary>
        private string _isDefault;
        /// <summary>
        /// 默认
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(Name = "IsDefaultInternal", EmitDefaultValue = false)]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FISDEFAULT", DbType = global::System.Data.DbType.String)]
        public string IsDefaultInternal
        {
            get
            {
                return _isDefault;
            }
            set
            {
                if (value == _isDefault) return;
                _isDefault = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("IsDefaultInternal"));
            }
        }

        /// <summary>
        /// 默认
        /// </summary>
        [global::Newtonsoft.Json.JsonIgnore]
        public bool IsDefault
        {
            get
            {
                // True only for the exact string "1"; a null IsDefaultInternal on a new object
                // reads as false.
                return (IsDefaultInternal == "1");
            }
            // Writes "1" or "0"; the change event is raised under "IsDefaultInternal".
            set { IsDefaultInternal = value ? "1" : "0"; }
        }

    }

    /// <summary>
    /// 控制对象表_多语言
    /// </summary>
    [global::Kingdee.BOS.Orm.DataEntity.DataEntityType(Alias = "T_BAS_NETWORKCTRLOBJECT_l")]
    [global::System.Serializable]
    public class NetworkCtrlObject_L : global::Kingdee.BOS.Core.Metadata.FieldElement.ClrLocalValueItem
    {
        /// <summary>
        /// PKId is the row's own key column FPKID, separate from LocalId, which NetworkCtrlObject
        /// uses to match a row to a locale.
        /// </summary>
        private string _pkId;
        /// <summary>
        /// 内码
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(true, Alias = "FPKID", DbType = global::System.Data.DbType.String)]
        public string PKId
        {
            get
            {
                return _pkId;
            }
            set
            {
                if (value == _pkId) return;
                _pkId = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("PKId"));
            }
        }
        private string _id;

        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FNAME", DbType = global::System.Data.DbType.String)]
        public string Name
        {
            get
            {
                // Any null, empty or whitespace-only name reads back as a single space, so this
                // getter never returns null or empty. Example: after Name = "" the getter returns
                // " ", while the field still holds "".
                if (!string.IsNullOrWhiteSpace(_name))
                {
                    return _name;
                }
                return " ";
            }
            set
            {
                // The setter compares against the raw field, not the getter result; with _name
                // null, assigning " " changes the field and raises PropertyChanged even though the
                // getter returned " " both before and after.
                if (value == _name) return;
                _name = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Name"));
            }
        }
        private string _description;
        /// <summary>
        /// 控制项说明
        /// </summary>
        [global::Kingdee.BOS.Orm.DataEntity.SimpleProperty(Alias = "FDESCRIPTION", DbType = global::System.Data.DbType.String)]
        [global::System.Runtime.Serialization.DataMember]
        public string Description
        {
            get
            {
                // Same fallback as Name: null or whitespace-only descriptions read as a single
                // space.
                if (!string.IsNullOrWhiteSpace(_description))
                {
                    return _description;
                }
                return " ";
            }
            set
            {
                if (value == _description) return;
                _description = value;
                this.OnPropertyChanged(new global::System.ComponentModel.PropertyChangedEventArgs("Description"));
            }
        }
    }


    /// <summary>
    /// Plain serializable result record with no ORM mapping; lists of it round-trip as text through
    /// ConvertToString and ConvertFromString.
    /// </summary>
    [global::System.Serializable]
    public class NetworkCtrlResult
    {
        public string NetCtrlID { get; set; }

        public string TaskID { get; set; }

        public bool StartSuccess { get; set; }

        public string Message { get; set; }

        public string ConflictUserName { get; set; }

        public bool DoRecord { get; set; }

        public string InterID { get; set; }

        public string NetCtrlName { get; set; }

        public string ObjectName { get; set; }

        public string OperationName { get; set; }

        /// <summary>
        /// ConflictMonitorInfos has no initializer and is null until assigned; each entry is a full
        /// NetWorkCtrlMonitorInfo entity.
        /// </summary>
        public global::System.Collections.Generic.List<NetWorkCtrlMonitorInfo> ConflictMonitorInfos { get; set; }

        public string AllocationNetCtrld { get; set; }

        /// <summary>
        /// Serializes the whole list, including nested ConflictMonitorInfos, with
        /// KDObjectConverter; passing the result to ConvertFromString rebuilds the list.
        /// </summary>
        public static string ConvertToString(global::System.Collections.Generic.List<NetworkCtrlResult> result)
        {
            var info = global::Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(result);
            return info;
        }

        public static global::System.Collections.Generic.List<NetworkCtrlResult> ConvertFromString(string info)
        {
            // Deserializes text produced by ConvertToString into a new List of NetworkCtrlResult;
            // the type argument fixes the expected shape as a list, not a single object.
            var result = global::Kingdee.BOS.JSON.KDObjectConverter.DeserializeObject<global::System.Collections.Generic.List<NetworkCtrlResult>>(info);
            return result;
        }
    }

    [global::System.Serializable]
    public class NetWorkRunTimeParam
    {
        /// <summary>
        /// The constructor fills defaults so most members are non-null: empty strings, fresh
        /// LocaleValue objects and an empty RelateNetCtrlObj list. BillName and OperationName are
        /// not set here and stay null.
        /// </summary>
        public NetWorkRunTimeParam()
        {
            this.OperationDesc = "";
            // InterID defaults to the string "-1", so an InterID that has not been assigned is not
            // null or empty.
            this.InterID = "-1";
            this.FuncDeatilID = "";
            this.DateCenterName = new LocaleValue();
            this.TopSystemName = new LocaleValue();
            this.SubSystemName = new LocaleValue();
            this.FuncDeatilName = new LocaleValue();
            // RelateNetCtrlObj starts as an empty list, so callers can add control objects without
            // a null check.
            this.RelateNetCtrlObj = new global::System.Collections.Generic.List<NetworkCtrlObject>();
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string OperationDesc { get; set; }

        /// <summary>
        /// InterID
        /// </summary>
        public string InterID { get; set; }

        /// <summary>
        /// 数据中心名称
        /// </summary>
        public LocaleValue DateCenterName { get; set; }

        /// <summary>
        /// 顶级系统名称
        /// </summary>
        public LocaleValue TopSystemName { get; set; }

        /// <summary>
        /// 子系统名称
        /// </summary>
        public LocaleValue SubSystemName { get; set; }

        /// <summary>
        /// 功能名称
        /// </summary>
        public LocaleValue FuncDeatilName { get; set; }

        /// <summary>
        /// 功能Id
        /// </summary>
        public string FuncDeatilID { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public LocaleValue BillName { get; set; }

        public LocaleValue OperationName { get; set; }
        /// <summary>
        /// 所有可用的控制项
        /// </summary>
        public global::System.Collections.Generic.List<NetworkCtrlObject> RelateNetCtrlObj { get; set; }

    }
}

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// Groups the surrogates describing one deployable function; the name and number properties
    /// below read and write through them instead of holding their own values.
    /// </summary>
    [global::System.Serializable]
    public class DeployFuncInfo
    {
        /// <summary>
        /// 顶级系统Id
        /// </summary>
        public TopClassSurrogate TopClassSurrogate { get; set; }

        /// <summary>
        /// 子系统Id
        /// </summary>
        public SubSystemSurrogate SubSystemSurrogate { get; set; }

        /// <summary>
        /// 根功能Id
        /// </summary>
        public global::Kingdee.BOS.Core.Metadata.SystemElement.ConsoleSubFunc ConsoleSubFunc { get; set; }

        /// <summary>
        /// 具体功能
        /// </summary>
        public ConsoleDetailFuncEx ConsoleDetailFuncEx { get; set; }

        /// <summary>
        /// 顶级系统名称
        /// </summary>
        public LocaleValue TopClassName
        {
            // Both accessors dereference TopClassSurrogate, so it must be assigned first, or
            // reading or writing TopClassName throws NullReferenceException; the same holds for
            // every forwarding property in this class.
            get { return TopClassSurrogate.Name; }
            set { TopClassSurrogate.Name = value; }
        }

        /// <summary>
        /// 子系统名称
        /// </summary>
        public LocaleValue SubSystemName
        {
            get { return SubSystemSurrogate.Name; }
            set { SubSystemSurrogate.Name = value; }
        }

        /// <summary>
        /// 功能大类名称
        /// </summary>
        public LocaleValue ConsoleSubFuncName
        {
            get { return ConsoleSubFunc.Name; }
            set { ConsoleSubFunc.Name = value; }
        }

        /// <summary>
        /// 元数据类型名称
        /// </summary>
        public LocaleValue ObjectTypeName
        {
            // Setting ObjectTypeName changes the Name of the referenced ObjectTypeSurrogate object
            // itself, so any other holder of that object sees the change.
            get { return ObjectTypeSurrogate.Name; }
            set { ObjectTypeSurrogate.Name = value; }
        }
        /// <summary>
        /// 具体功能编码
        /// </summary>
        public string ConsoleDetailFuncNumber
        {
            get { return ConsoleDetailFuncEx.Number; }
            set { ConsoleDetailFuncEx.Number = value; }
        }

        /// <summary>
        /// 具体功能名称
        /// </summary>
        public LocaleValue ConsoleDetailFuncName
        {
            get { return ConsoleDetailFuncEx.Name; }
            set { ConsoleDetailFuncEx.Name = value; }
        }

        public string PublishTypeName
        {
            get { return ConsoleDetailFuncEx.PublishTypeName; }
        }

        /// <summary>
        /// 元数据类型标识
        /// </summary>
        public ObjectTypeSurrogate ObjectTypeSurrogate { get; set; }
    }
    /// <summary>
    /// Package description for deployment; the seven collections start as empty lists, so a new
    /// instance can be filled with Add calls, while the setters accept any replacement list,
    /// including null.
    /// </summary>
    [global::System.Serializable]
    public class DeployMetadata
    {
        private global::System.Collections.Generic.List<DeployMetaObjInfo> _metaObjects = new global::System.Collections.Generic.List<DeployMetaObjInfo>();
        private global::System.Collections.Generic.List<DeployFileInfo> _fileObjects = new global::System.Collections.Generic.List<DeployFileInfo>();
        private global::System.Collections.Generic.List<DeployFuncInfo> _funcObjects = new global::System.Collections.Generic.List<DeployFuncInfo>();
        private global::System.Collections.Generic.List<DeployExtObjInfo> _workflowObjects = new global::System.Collections.Generic.List<DeployExtObjInfo>();
        private global::System.Collections.Generic.List<DeployExtObjInfo> _businessflowObjects = new global::System.Collections.Generic.List<DeployExtObjInfo>();
        private global::System.Collections.Generic.List<DeployExtObjInfo> _writeBackObjects = new global::System.Collections.Generic.List<DeployExtObjInfo>();
        private global::System.Collections.Generic.List<DeployExtObjInfo> _convertObjects = new global::System.Collections.Generic.List<DeployExtObjInfo>();

        /// <summary>
        /// 组织类型
        /// </summary>
        public int OrgType { get; set; }

        /// <summary>
        /// 打包的文件名
        /// </summary>
        public string PackFileName { get; set; }

        /// <summary>
        /// 账套类型
        /// </summary>
        public string AccountType { get; set; }

        /// <summary>
        /// 打包的元数据对象
        /// </summary>
        public global::System.Collections.Generic.List<DeployMetaObjInfo> MetaObjects { get { return _metaObjects; } set { this._metaObjects = value; } }

        /// <summary>
        /// DeployMetaObj is a separate bool beside MetaObjects; nothing in this class derives it
        /// from whether the list has items, so it must be set explicitly.
        /// </summary>
        public bool DeployMetaObj { get; set; }

        /// <summary>
        /// 打包的文件对象
        /// </summary>
        public global::System.Collections.Generic.List<DeployFileInfo> FileObjects { get { return _fileObjects; } set { this._fileObjects = value; } }

        public bool DeployFileObj { get; set; }

        /// <summary>
        /// 打包的功能对象
        /// </summary>
        public global::System.Collections.Generic.List<DeployFuncInfo> FuncObjects { get { return _funcObjects; } set { this._funcObjects = value; } }

        public bool DeployFuncObj { get; set; }

        /// <summary>
        /// 打包的工作流对象
        /// </summary>
        public global::System.Collections.Generic.List<DeployExtObjInfo> WorkflowObjects { get { return _workflowObjects; } set { this._workflowObjects = value; } }

        /// <summary>
        /// 打包的业务流程对象
        /// </summary>
        public global::System.Collections.Generic.List<DeployExtObjInfo> BusinessflowObjects { get { return _businessflowObjects; } set { this._businessflowObjects = value; } }

        /// <summary>
        /// 打包的单据回填表对象
        /// </summary>
        public global::System.Collections.Generic.List<DeployExtObjInfo> WriteBackObjects { get { return _writeBackObjects; } set { this._writeBackObjects = value; } }

        /// <summary>
        /// 打包的单据转换对象
        /// </summary>
        public global::System.Collections.Generic.List<DeployExtObjInfo> ConvertObjects { get { return _convertObjects; } set { this._convertObjects = value; } }

        /// <summary>
        /// SerializeFileName is static and constant and independent of PackFileName, so every
        /// instance reports the same file name.
        /// </summary>
        public static string SerializeFileName
        {
            get { return "DeployMetadata.bin"; }
        }
    }

    /// <summary>
    /// Describes one entry of the workflow, business-flow, write-back or convert lists in
    /// DeployMetadata by form and object id and name, plus its metadata payloads.
    /// </summary>
    [global::System.Serializable]
    public class DeployExtObjInfo
    {
        public string FormId { get; set; }

        public string FormName { get; set; }

        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Metadatas starts empty and holds untyped objects, so reading an entry needs a cast to
        /// the expected type.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Metadatas = new global::System.Collections.Generic.List<object>();
        public global::System.Collections.Generic.List<object> Metadatas { get { return _Metadatas; } set { this._Metadatas = value; } }
    }
}
namespace Kingdee.BOS.Core.Permission.Objects
{
    /// <summary>
    /// 合并后的数据规则存储对象
    /// </summary>
    [global::System.Serializable]
    public class DataRuleFilterDetail
    {
        /// <summary>
        /// The constructor is the only way to set the values: both properties have private setters,
        /// so an instance is fixed once created.
        /// </summary>
        public DataRuleFilterDetail(long orgId, string strDataRuleFilter)
        {
            this.OrgId = orgId;
            this.DataRuleFilter = strDataRuleFilter;
        }

        public long OrgId { get; private set; }

        public string DataRuleFilter { get; private set; }
    }

    /// <summary>
    /// 基础资料临时表对象
    /// </summary>
    [global::System.Serializable]
    public class BaseDataTempTable
    {
        /// <summary>
        /// Note the argument order: form id, then primary-key field name, then temp table name,
        /// while the body assigns TempTable before PKFieldName; swapping the last two arguments at
        /// a call site would not be caught, since both are strings.
        /// </summary>
        public BaseDataTempTable(string baseDataFormId, string pkFieldName, string tempTable)
        {
            this.BaseDataFormId = baseDataFormId;
            this.TempTable = tempTable;
            this.PKFieldName = pkFieldName;
        }

        public string BaseDataFormId { get; private set; }

        public string TempTable { get; private set; }

        public string PKFieldName { get; private set; }
    }
}

namespace Kingdee.BOS.Core.Permission.Args
{
    /// <summary>
    /// 数据规则请求参数
    /// </summary>
    public class DataRuleArgs : global::System.EventArgs
    {
        /// <summary>
        /// Only SQLFilterParams is created here; DataRules, Filter and CustomParams are null until
        /// the caller assigns them, so readers should check them before use.
        /// </summary>
        public DataRuleArgs()
        {
            this.SQLFilterParams = new global::System.Collections.Generic.List<SqlParam>();
        }
        /// <summary>
        /// 数据规则列表
        /// </summary>
        public global::System.Collections.Generic.List<DataRule> DataRules { get; set; }
        /// <summary>
        /// 字符串过滤条件
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// SQL参数值
        /// </summary>
        public global::System.Collections.Generic.List<SqlParam> SQLFilterParams { get; set; }

        /// <summary>
        /// 自定义参数集合
        /// </summary>
        public global::System.Collections.Generic.Dictionary<string, object> CustomParams { get; set; }
    }
}
