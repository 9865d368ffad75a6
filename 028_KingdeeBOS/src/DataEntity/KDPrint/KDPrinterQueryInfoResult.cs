/*
 * Serializable reply to a printer query. It holds the chosen printer, the list of all printers, a
 * Selected flag, an error flag with its message, and a job id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataEntity.KDPrint
{
    [Serializable]
    [DataContract]
    public class KDPrinterQueryInfoResult
    {
        private KDPrinterQueryInfo _Printer;

        private List<KDPrinterQueryInfo> _AllPrinters;

        [DataMember]
        public bool Selected { get; set; }

        /// <summary>
        /// Creates an empty KDPrinterQueryInfo on first read, so the getter never returns null. A
        /// null assignment is replaced by a new empty object on the next read.
        /// </summary>
        [DataMember]
        public KDPrinterQueryInfo Printer
        {
            get
            {
                if (_Printer == null)
                {
                    _Printer = new KDPrinterQueryInfo();
                }
                return _Printer;
            }
            set
            {
                _Printer = value;
            }
        }

        /// <summary>
        /// Same lazy pattern: reading after a null assignment gives a new empty list, not null.
        /// </summary>
        [DataMember]
        public List<KDPrinterQueryInfo> AllPrinters
        {
            get
            {
                if (_AllPrinters == null)
                {
                    _AllPrinters = new List<KDPrinterQueryInfo>();
                }
                return _AllPrinters;
            }
            set
            {
                _AllPrinters = value;
            }
        }

        [DataMember]
        public bool Error { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string JobId { get; set; }
    }
}
