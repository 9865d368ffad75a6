/*
 * Maps one row of table T_CA_CONFIGPARAMETER as a Kingdee BOS ClrDataEntity. Each mapped property
 * keeps its value in a backing field and raises PropertyChanged only when the value really
 * changes. BosOrmType reads the table alias as TableName, and FId is the only property whose
 * SimpleProperty attribute passes true.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Core.CostConfig
{
    /// <summary>
    /// 配置参数
    /// </summary>
    [Serializable, DataEntityType(Alias = "T_CA_CONFIGPARAMETER")]
    public class ConfigInfoTable : ClrDataEntity
    {
        private string _fid;
        private string _fromId;
        private string _key;
        private long _Versions;
        private string _parameters;
        /// <summary>
        /// 标识
        /// </summary>
        [SimpleProperty(true, Alias ="FId")]
        public string FId
        {
            get { return _fid; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises no event and
                // listeners see only real changes.
                if (value != _fid)
                {
                    _fid = value;
                    // The event name is a string literal and must match the property name exactly.
                    this.OnPropertyChanged(new PropertyChangedEventArgs("FId"));
                }
            }
        }

        /// <summary>
        /// 来源步骤
        /// </summary>
        [SimpleProperty(Alias = "FFROMID")]
        public string FromId
        {
            get { return _fromId; }
            set
            {
                if (value != _fromId)
                {
                    _fromId = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("FromId"));
                }
            }
        }

        /// <summary>
        /// 业务标识
        /// </summary>
        [SimpleProperty(Alias = "FKEY")]
        public string Key
        {
            get { return _key; }
            set
            {
                if (value != _key)
                {
                    _key = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Key"));
                }
            }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        [SimpleProperty(Alias = "FVersions")]
        public long Versions
        {
            get { return _Versions; }
            set
            {
                // Versions is a long, so a new entity starts at 0, and setting 0 on it raises no
                // event.
                if (value != _Versions)
                {
                    _Versions = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Versions"));
                }
            }
        }

        /// <summary>
        /// 参数
        /// </summary>
        [SimpleProperty(Alias = "FPARAMETERS")]
        public string Parameters
        {
            get { return _parameters; }
            set
            {
                // Parameters holds the stored text. ParametersValue below has no SimpleProperty
                // attribute and is a plain auto-property, so it is not mapped through that
                // attribute and is not announced through PropertyChanged.
                if (value != _parameters)
                {
                    _parameters = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Parameters"));
                }
            }
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public DynamicObject ParametersValue { get; set; }

    }
}
