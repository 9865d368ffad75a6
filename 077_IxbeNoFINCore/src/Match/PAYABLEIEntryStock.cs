/*
 * Maps rows of the table alias T_AP_PAYABLEIEntryStock to a CLR data entity with three Int64
 * columns, FPKID, FENTRYID and FMULBASE, each exposed through a setter that raises PropertyChanged
 * in the same way.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.Core.Match
{
    [Serializable, DataEntityType(Alias = "T_AP_PAYABLEIEntryStock")]
    public class PAYABLEIEntryStock : ClrDataEntity
    {
        #region Private Fields

        private Int64 _PKId;
        private Int64 _entryId;
        private Int64 _mulbase;
 

        #endregion

        #region Constructor
        public PAYABLEIEntryStock()
        {
        }
        #endregion

        #region Public Properties

        [SimpleProperty(true, Alias = "FPKID")]
        public Int64 PKId
        {
            get { return _PKId; }
            set
            {
                // Assigning the current value returns early, so PropertyChanged fires only on a
                // real change; the event is raised after the field is updated, so handlers see the
                // new value.
                if (value == _PKId)
                {
                    return;
                }
                _PKId = value;
                OnPropertyChanged(new PropertyChangedEventArgs("PKId"));
            }
        }

        [SimpleProperty(Alias = "FENTRYID")]
        public Int64 EntryId
        {
            get { return _entryId; }
            set
            {
                if (value == _entryId)
                {
                    return;
                }
                _entryId = value;
                OnPropertyChanged(new PropertyChangedEventArgs("EntryId"));
            }
        }

        [SimpleProperty(Alias = "FMULBASE")]
        public Int64 MulBase
        {
            get { return _mulbase; }
            set
            {
                if (value == _mulbase)
                {
                    return;
                }
                _mulbase = value;
                OnPropertyChanged(new PropertyChangedEventArgs("MulBase"));
            }
        }



   

        #endregion
    }
}
