/*
 * Keeps a report's data sources in two stores: an ordered list of DataExtend descriptions and a
 * hashtable that maps each source name to its runtime data object. The add, insert, remove and
 * rename methods are what keep the two stores in step. Lookups treat "report" and "context" as
 * reserved. GetDataExtend builds a fresh descriptor for each of them, and GetObject answers
 * context with the system parameters and report with null. Subclasses decide report-parameter
 * support and data-type icons.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.Data.Modal;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print
{
    public abstract partial class AbstractR1DataManager : IR1DataManager
    {
        public string DBTemplateId { get; set; }

        /// <summary>
        /// The order of this list is the order GetDataExtends returns, and it is the order
        /// InsertData's index refers to.
        /// </summary>
        private ArrayList _listExts = new ArrayList();
        /// <summary>
        /// Keys are DataExtend names under the default Hashtable comparer. These keys are
        /// case-sensitive, unlike the name checks made on _listExts.
        /// </summary>
        private Hashtable _cacheDatas = new Hashtable();

        private bool _isListenerUseful = true;
        private IList _systemParams;
        private string _billName;
        private FormMetadata _formMetaData;
        private ReportModel _reportModel;

        public string BillName
        {
            get { return _billName; }
            set { _billName = value; }
        }

        #region 构造器

        public AbstractR1DataManager()
        {
            _listExts = new ArrayList();
            _cacheDatas = new Hashtable();
        }

        #endregion

        /// <summary>
        /// Whether the template's data sources take report parameters; the kind of data manager
        /// decides (with the three members below).
        /// </summary>
        public abstract bool IsSupportReportParameters();

        public abstract void SetReportParameters(IList param);

        public abstract IList GetReportParameters();

        /// <summary>
        /// Icon shown for a data type in the designer's data tree; null when there is none.
        /// </summary>
        public abstract System.Drawing.Icon GetDataTypeIcon(string type);

        protected void FirePropertyChangeEvent(string key, object oldValue, object newValue)
        {
            if (!_isListenerUseful) { return; }
        }

        public void SetListenerUseful(bool isUseful)
        {
            _isListenerUseful = isUseful;
        }

        public bool IsSupportSysParameters()
        {
            // This always returns true, so GetIncluded always supplies the context source when
            // asked for param.context.
            return true;
        }

        public void SetSysParameters(IList systemParams)
        {
            this._systemParams = systemParams;
        }

        public IList GetSystemParams()
        {
            return _systemParams;
        }

        public bool IsNameExist(string name, DataExtend self)
        {
            // Names are matched case-insensitively against every other extend. Self is skipped by
            // reference, so changing only the casing of an extend's own name is not reported as a
            // clash.
            foreach (object ex in _listExts)
            {
                DataExtend ext = (DataExtend)ex;
                if (self != ext)
                {
                    if (string.Compare(name, ext.Name, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsNameKeyWord(string name)
        {
            // This matches the reserved names used by DataExtend.ID_REPORT_PARAM and
            // ID_SYSTEM_PARAM, regardless of case.
            if (string.Compare(name, "report", true) == 0 || string.Compare(name, "context", true) == 0)
            {
                return true;
            }

            return false;
        }

        public bool IsAliasExist(string alias, DataExtend self)
        {
            foreach (object ex in _listExts)
            {
                DataExtend ext = (DataExtend)ex;
                // An empty alias never counts as a clash. A null ext.Alias compares as unequal to
                // any non-empty alias.
                if (self != ext && !StringUtil.IsEmpty(alias))
                {
                    if (string.Compare(alias, ext.Alias, true) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void AddData(DataExtend ext, object realData)
        {
            // The extend is always appended. If data is already cached under the same name it is
            // kept, so a second extend with that name shares the first one's data object.
            this._listExts.Add(ext);
            if (!_cacheDatas.ContainsKey(ext.Name))
            {
                _cacheDatas.Add(ext.Name, realData);
            }
        }

        public void InsertData(int index, DataExtend ext, object realData)
        {
            // This records the position in the extend's properties. Unlike AddData, Hashtable.Add
            // throws ArgumentException when the name is already cached. ArrayList.Insert throws
            // ArgumentOutOfRangeException unless index is between 0 and Count.
            ext.SetProperty("index", index);
            this._listExts.Insert(index, ext);
            _cacheDatas.Add(ext.Name, realData);
        }

        public void RemveData(DataExtend ext)
        {
            if (_listExts.Contains(ext))
            {
                _listExts.Remove(ext);
                _cacheDatas.Remove(ext.Name);
            }
        }

        public void RenameData(DataExtend ext, string oldName, string newName)
        {
            // Only the cache key changes; the extend's Name and its place in the list stay as they
            // were. A missing oldName moves a null value, and an existing newName makes Add throw
            // ArgumentException.
            object realData = _cacheDatas[oldName];
            _cacheDatas.Remove(oldName);
            _cacheDatas.Add(newName, realData);
        }

        public void RealiasData(DataExtend ext)
        {
        }

        public void EditDataParameter(DataExtend ext)
        {
        }

        public object GetObject(string name)
        {
            // A null or empty name gives null before any lookup.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            else if (string.Compare(name, "report", true) == 0)
            {
                return null;
            }
            else if (string.Compare(name, "context", true) == 0)
            {
                return this.GetSystemParams();
            }

            // Other names look up the hashtable exactly, so the casing must match the stored name.
            // A missing name gives null.
            return _cacheDatas[name];
        }

        public DataExtend[] GetDataExtends()
        {
            // A new array is built on each call, so changing it does not alter the stored order.
            return (DataExtend[])_listExts.ToArray(typeof(DataExtend));
        }

        public DataExtend[] GetAllDataExtends(string[] keysIncluded)
        {
            ArrayList list = new ArrayList();
            // Reserved extends come first, in keysIncluded order, and then every stored extend
            // follows. For example, keys {"param.context","param.report"} with report parameters
            // unsupported give the context extend and then the stored list. Unknown keys are
            // skipped.
            if (keysIncluded != null)
            {
                for (int i = 0; i < keysIncluded.Length; i++)
                {
                    DataExtend ext = GetIncluded(keysIncluded[i]);
                    if (ext != null)
                    {
                        list.Add(ext);
                    }
                }
            }
            list.AddRange(_listExts);
            return (DataExtend[])list.ToArray(typeof(DataExtend));
        }

        private DataExtend GetIncluded(string key)
        {
            // Keys must match exactly, including case, and each call builds a new DataExtend.
            if (DataExtend.TYPE_SYSTEM_PARAM == key && IsSupportSysParameters())
            {
                return DataExtend.CreateSysParamDataExt();
            }
            else if (DataExtend.TYPE_REPORT_PARAM == key && IsSupportReportParameters())
            {
                return DataExtend.CreateReportParamDataExt();
            }
            return null;
        }

        public DataExtend GetDataExtend(string name)
        {
            // Reserved names return a newly built descriptor on each call, so two lookups never
            // give the same object. Other names return the first stored extend that matches
            // case-insensitively, or null.
            if (string.Compare(name, "report", true) == 0)
            {
                return DataExtend.CreateReportParamDataExt();
            }
            else if (string.Compare(name, "context", true) == 0)
            {
                return DataExtend.CreateSysParamDataExt();
            }
            else
            {
                foreach (object ex in _listExts)
                {
                    DataExtend ext = (DataExtend)ex;
                    if (string.Compare(name, ext.Name, true) == 0)
                    {
                        return ext;
                    }
                }

                return null;
            }
        }

        public string GetNameByObj(object obj)
        {
            // This is a linear search by value Equals, and obj must not be null because its Equals
            // is called. When several names share one data object (see AddData), the key the
            // hashtable enumerates first is returned.
            foreach (string varName in _cacheDatas.Keys)
            {
                if (obj.Equals(_cacheDatas[varName]))
                {
                    return varName;
                }
            }
            return null;
        }

        public ErrorInfo[] CheckError()
        {
            // This returns null rather than an empty array, so callers have to check for null.
            return null;
        }

        public FormMetadata FormMetaData { get => _formMetaData; set => _formMetaData = value; }
        internal ReportModel ReportModel { get => _reportModel; set => _reportModel = value; }

        public void SetDirty()
        {
            // Nothing happens when no ReportModel is attached.
            if (this.ReportModel != null) this.ReportModel.IsDirty = true;
        }
    }
}
