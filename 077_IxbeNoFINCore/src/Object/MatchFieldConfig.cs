/*
 * Describes one field setting as a row of T_AP_FieldConfig, with a child collection of
 * MatchFieldConfigLocale rows for per-language names. Most properties are plain mapped columns.
 * Their setters store a private field and raise PropertyChanged with the property name only when
 * the value changes. Flags such as IsSystemDefault, IsDefaultShow and IsMustSelect are strings,
 * not booleans, so their meaning depends on the text callers store. Three separate order values,
 * ShowSeq, ShowSeqInner and ShowSeqWriteOff, sit beside three display flags, and the class does
 * not link any order to a flag.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;


namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 核销单据配置表
    /// </summary>
    [Serializable, DataEntityType(Alias = "T_AP_FieldConfig")]
    public class MatchFieldConfig : ClrDataEntity
    {
        /// <summary>
        /// Backing fields. Longs start at 0 and strings at null, so a new instance has Lenght,
        /// Width and all three order values at 0 until they are set.
        /// </summary>
        private long _fid;
        private string _number;
        private string _fieldName;
        private string _matchType;
        private string _matchFieldProperty;
        private string _isSystemDefault;
        private string _fieldType;
        private string _isDefaultShow;
        private string _isMustSelect;
        private long _lenght;
        private string _joinField;
        private long _width;
        private string _showName;
        private long _showSeq;
        private string _isShowSpecial;
        private string _isShowSpecialInner;

        /// <summary>
        /// _isShowWriteOff backs the property FISSHOWWRITEOFF, and _isShowSpecialInner backs
        /// ISSHOWSPECIALInner. Field and property names do not follow one pattern, so trace each
        /// property through its getter rather than by name.
        /// </summary>
        private string _isShowWriteOff; 
        private long _showSeqWriteOff;
        private long _showSeqInner;
        public MatchFieldConfig()
        {
            // Creates an empty LangInfos collection so a new instance can take locale rows at once
            // without a null check. The public auto setter can still replace the collection later.
            LangInfos = new DataEntityCollection<IxbeNo.FIN.Core.Match.MatchFieldConfigLocale>();
            
        }

        /// <summary>
        /// FId is the only property here flagged true in its attribute. The child locale rows carry
        /// their own PKID.
        /// </summary>
        [SimpleProperty(true, Alias = "FId")]
        public long FId //FieldConfig单据头ID,自动生成
        {
            get { return _fid; }
            set
            {
                // Equal values return early. For example, assigning the current FId again raises
                // nothing, and assigning 0 to a new instance raises nothing either.
                if (value == _fid)
                {
                    return;
                }
                _fid = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("FId"));
            }
        }

        [SimpleProperty(  Alias = "FNumber")]
        public string Number    //页面系统默认字段名,即标准字段名,手动录入,如:FNumber,FNAME
        {
            get { return _number; }
            set
            {
                if (value == _number)
                {
                    return;
                }
                _number = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Number"));
            }
        }

        [SimpleProperty(Alias = "FFieldName")]
        public string FieldName       //用户自定义字段名虽然是名前缀+标准字段名的模式,但前缀不需要手动输入只需要输入标准字段名即可
        {
            get { return _fieldName; }
            set
            {
                if (value == _fieldName)
                {
                    return;
                }
                _fieldName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("FieldName"));
            }
        }

        [SimpleProperty(  Alias = "FMatchType")]
        public string MatchType
        {
            get { return _matchType; }
            set
            {
                // MatchType is compared as text, so values that differ only in case count as
                // different and raise an event.
                if (value == _matchType)
                {
                    return;
                }
                _matchType = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("MatchType"));
            }
        }

        [SimpleProperty( Alias = "FMatchFieldProperty")]
        public string MatchFieldProperty
        {
            get { return _matchFieldProperty; }
            set
            {
                if (value == _matchFieldProperty)
                {
                    return;
                }
                _matchFieldProperty = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("MatchFieldProperty"));
            }
        }

        [SimpleProperty(Alias = "FIsSystemDefault")]
        public string IsSystemDefault
        {
            get { return _isSystemDefault; }
            set
            {
                if (value == _isSystemDefault)
                {
                    return;
                }
                _isSystemDefault = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsSystemDefault"));
            }
        }

        [SimpleProperty(Alias = "FFieldType")]
        public string FieldType
        {
            get { return _fieldType; }
            set
            {
                if (value == _fieldType)
                {
                    return;
                }
                _fieldType = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("FieldType"));
            }
        }

        [SimpleProperty(Alias = "FIsDefaultShow")]
        public string IsDefaultShow
        {
            get { return _isDefaultShow; }
            set
            {
                if (value == _isDefaultShow)
                {
                    return;
                }
                _isDefaultShow = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsDefaultShow"));
            }
        }

        [SimpleProperty(Alias = "FIsMustSelect")]
        public string IsMustSelect
        {
            get { return _isMustSelect; }
            set
            {
                if (value == _isMustSelect)
                {
                    return;
                }
                _isMustSelect = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsMustSelect"));
            }
        }

        /// <summary>
        /// Lenght keeps this spelling in the property, the alias and the event name, so all three
        /// must be matched as written.
        /// </summary>
        [SimpleProperty(Alias = "FLenght")]
        public long Lenght
        {
            get { return _lenght; }
            set
            {
                if (value == _lenght)
                {
                    return;
                }
                _lenght = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Lenght"));
            }
        }

        [SimpleProperty(Alias = "FJoinField")]
        public string JoinField
        {
            get { return _joinField; }
            set
            {
                if (value == _joinField)
                {
                    return;
                }
                _joinField = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("JoinField"));
            }
        }

        /// <summary>
        /// Width is a long with no range check, so 0 or a negative value is stored as given.
        /// </summary>
        [SimpleProperty(Alias = "FWidth")]
        public long Width
        {
            get { return _width; }
            set
            {
                if (value == _width)
                {
                    return;
                }
                _width = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Width"));
            }
        }

        [SimpleProperty(Alias = "FShowName")]
        public string ShowName
        {
            get { return _showName; }
            set
            {
                if (value == _showName)
                {
                    return;
                }
                _showName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ShowName"));
            }
        }

        /// <summary>
        /// Mapped as a collection, not a column; its rows are MatchFieldConfigLocale items aliased
        /// to T_AP_FieldConfig_L. The auto property raises no PropertyChanged, so replacing the
        /// whole collection is not announced.
        /// </summary>
        [CollectionProperty]
        public DataEntityCollection<IxbeNo.FIN.Core.Match.MatchFieldConfigLocale> LangInfos { get; set; }

        /// <summary>
        /// One of three independent order values. Nothing here checks range or uniqueness, so two
        /// configurations may share the same ShowSeq.
        /// </summary>
        [SimpleProperty(Alias = "FShowSeq")]
        public long ShowSeq
        {
            get { return _showSeq; }
            set
            {
                if (value == _showSeq)
                {
                    return;
                }
                _showSeq = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ShowSeq"));
            }
        }

        [SimpleProperty(Alias = "FIsShowSpecial")]
        public string IsShowSpecial
        {
            get { return _isShowSpecial; }
            set
            {
                if (value == _isShowSpecial)
                {
                    return;
                }
                _isShowSpecial = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsShowSpecial"));
            }
        }

        /// <summary>
        /// The property and event name both use ISSHOWSPECIALInner in this mixed case, which
        /// differs from the field name _isShowSpecialInner.
        /// </summary>
        [SimpleProperty(Alias = "FISSHOWSPECIALInner")]
        public string ISSHOWSPECIALInner
        {
            get { return _isShowSpecialInner; }
            set
            {
                if (value == _isShowSpecialInner)
                {
                    return;
                }
                _isShowSpecialInner = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ISSHOWSPECIALInner"));
            }
        }

        /// <summary>
        /// ShowSeqInner is separate from ShowSeq; changing one never updates the other.
        /// </summary>
        [SimpleProperty(Alias = "FShowSeqInner")]
        public long ShowSeqInner
        {
            get { return _showSeqInner; }
            set
            {
                if (value == _showSeqInner)
                {
                    return;
                }
                _showSeqInner = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ShowSeqInner"));
            }
        }

        /// <summary>
        /// The property name copies the alias FISSHOWWRITEOFF, so the event also reports
        /// FISSHOWWRITEOFF.
        /// </summary>
        [SimpleProperty(Alias = "FISSHOWWRITEOFF")]
        public string FISSHOWWRITEOFF
        {
            get { return _isShowWriteOff; }
            set
            {
                if (value == _isShowWriteOff)
                {
                    return;
                }
                _isShowWriteOff = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("FISSHOWWRITEOFF"));
            }
        }

        /// <summary>
        /// Like other setters, the change event here carries the property name ShowSeqWriteOff,
        /// not the column alias FWRITEOFFSEQ.
        /// </summary>
        [SimpleProperty(Alias = "FWRITEOFFSEQ")]
        public long ShowSeqWriteOff
        {
            get { return _showSeqWriteOff; }
            set
            {
                // 0 is both the default and an accepted value, so assigning 0 before any other
                // value raises no event.
                if (value == _showSeqWriteOff)
                {
                    return;
                }
                _showSeqWriteOff = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ShowSeqWriteOff"));
            }
        }
    }
}
