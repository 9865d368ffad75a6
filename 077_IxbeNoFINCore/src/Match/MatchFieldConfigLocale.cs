/*
 * Maps one row of T_AP_FieldConfig_L as a ClrLocalValueItem. MatchFieldConfig holds rows of this
 * type in its LangInfos collection. Each row carries a key, a name, an inner name and a write-off
 * name. Each setter stores the value and raises PropertyChanged only when the value differs, using
 * a != test rather than an early return, with the same effect.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Match
{
    [
    Serializable,
    DataEntityType(Alias = "T_AP_FieldConfig_L")
    ]
    public class MatchFieldConfigLocale : ClrLocalValueItem
    {
        private Int64 _fPkId;
        private string _name;
        private string _InnerNAME;
        private string _showWriteOffName;
        /// <summary>
        /// PKID is the only property flagged by the true first argument in its attribute, unlike
        /// the three text columns.
        /// </summary>
        [SimpleProperty(true, Alias = "FPKID")]
        public Int64 PKID
        {
            get
            {
                return this._fPkId;
            }
            set
            {
                if (value != this._fPkId)
                {
                    this._fPkId = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("PKID"));
                }
            }
        }

        [SimpleProperty(Alias = "FNAME")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // != on strings compares content, so reassigning the same text raises no event. A
                // switch between null and an empty string does raise one.
                if (value != this._name)
                {
                    this._name = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Name"));
                }
            }
        }

        /// <summary>
        /// The property, alias and event all keep the mixed-case spelling InnerNAME, so listeners
        /// matching on the event name have to use it exactly as written.
        /// </summary>
        [SimpleProperty(Alias = "FInnerNAME")]
        public string InnerNAME
        {
            get
            {
                return _InnerNAME;
            }
            set
            {
                if (value != _InnerNAME)
                {
                    _InnerNAME = value;
                    OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("InnerNAME"));
                }
            }
        }

        /// <summary>
        /// The change event is raised with the property name ShowWriteOffName, not the column alias
        /// FWRITEOFFNAME, so listeners must use that name.
        /// </summary>
        [SimpleProperty(Alias = "FWRITEOFFNAME")]
        public string ShowWriteOffName
        {
            get
            {
                return this._showWriteOffName;
            }
            set
            {
                if (value != this._showWriteOffName)
                {
                    this._showWriteOffName = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ShowWriteOffName"));
                }
            }
        }
    }

}
