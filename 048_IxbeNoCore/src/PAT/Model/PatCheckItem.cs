/*
 * Holds one check item as a plain property bag whose values are filled and read by other code.
 * Most properties read and write a private backing field. SubSysName and StatuName are
 * auto-properties instead. No property validates or derives its value, so setting one never
 * changes another. Until assigned, values keep their type defaults: 0 for numbers, null for
 * strings and CheckResult, and DateTime.MinValue for dates.
 */
using System;

namespace IxbeNo.Core.PAT.Model
{
    public class PatCheckItem
    {
        /// <summary>
        /// Id stays 0 until set, so a fresh instance cannot be told apart from one whose id really
        /// is 0.
        /// </summary>
        private long _fid;
        private string _fsubsysnumber;
        private string _fassembly;
        private string _fprojectplugin;
        private string _fparamter;
        /// <summary>
        /// IsSysDefault, Status and IsSelect are held as int rather than bool, and any integer is
        /// accepted without a range check.
        /// </summary>
        private int _fissysdefault;
        private int _fstatus;
        private int _fisselect;
        private int _fseq;
        /// <summary>
        /// CreateTime and Endtime are independent; nothing checks that the end comes after the
        /// creation time.
        /// </summary>
        private DateTime _fcreatetime;
        private int _flocaleid;
        private string _fname;
        private string _fdescription;
        /// <summary>
        /// CheckResult is null until assigned, so readers must check it before use.
        /// </summary>
        private CheckResult _fcheckresult;
        private DateTime _endtime;

        public long Id
        {
            get
            {
                return _fid;
            }
            set
            {
                _fid = value;
            }
        }

        public string SubSysNumber
        {
            get
            {
                return _fsubsysnumber;
            }
            set
            {
                _fsubsysnumber = value;
            }
        }
        /// <summary>
        /// SubSysName is not derived from SubSysNumber; changing the number leaves the name as it
        /// was.
        /// </summary>
        public string SubSysName { get; set; }
        public string Assembly
        {
            get
            {
                return _fassembly;
            }
            set
            {
                _fassembly = value;
            }
        }
        public string ProjectPlugin
        {
            get
            {
                return _fprojectplugin;
            }
            set
            {
                _fprojectplugin = value;
            }
        }
        public string Paramter
        {
            get
            {
                return _fparamter;
            }
            set
            {
                _fparamter = value;
            }
        }
        public int IsSysDefault
        {
            get
            {
                return _fissysdefault;
            }
            set
            {
                _fissysdefault = value;
            }
        }
        public int Status
        {
            get
            {
                return _fstatus;
            }
            set
            {
                _fstatus = value;
            }
        }
        /// <summary>
        /// StatuName is separate from Status and is not updated when Status changes.
        /// </summary>
        public string StatuName { get; set; }
        public int IsSelect
        {
            get
            {
                return _fisselect;
            }
            set
            {
                _fisselect = value;
            }
        }
        public int Seq
        {
            get
            {
                return _fseq;
            }
            set
            {
                _fseq = value;
            }
        }
        public DateTime CreateTime
        {
            get
            {
                return _fcreatetime;
            }
            set
            {
                _fcreatetime = value;
            }
        }
        public int LocaleId
        {
            get
            {
                return _flocaleid;
            }
            set
            {
                _flocaleid = value;
            }
        }
        public string Name
        {
            get
            {
                return _fname;
            }
            set
            {
                _fname = value;
            }
        }
        public string Description
        {
            get
            {
                return _fdescription;
            }
            set
            {
                _fdescription = value;
            }
        }
        public CheckResult CheckResult
        {
            get
            {
                return _fcheckresult;
            }
            set
            {
                _fcheckresult = value;
            }
        }
        public DateTime Endtime
        {
            get
            {
                return _endtime;
            }
            set
            {
                _endtime = value;
            }
        }
    }
}
