/*
 * Stores one data-source name string and a set of type names it accepts. The constructor fills the
 * set, and IsTypeSupport checks membership with an exact, case-sensitive string match.
 */
using System;
using System.Collections;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    public class BindDataSource : IBindDataSource
    {

        public BindDataSource(String[] supportedDataTypeNames): base()
        {
            SetSupportedTypes(supportedDataTypeNames);
        }

        private String _ds;
        private ArrayList _supportedTypes;

        public virtual void SetDs(String ds)
        {
            this._ds = ds;
        }

        public virtual String GetDs()
        {
            return _ds;
        }

        public virtual bool IsTypeSupport(String typeName)
        {
            if (_supportedTypes != null)
            {
                return _supportedTypes.Contains(typeName);
            }
            return false;
        }

        public virtual void SetSupportedTypes(String[] typeNames)
        {
            // This replaces any earlier set instead of merging into it. A null array leaves an
            // empty list, so every later IsTypeSupport call returns false.
            _supportedTypes = new ArrayList();
            if (typeNames != null)
            {
                for (int i = 0; i < typeNames.Length; i++)
                {
                    _supportedTypes.Add(typeNames[i]);
                }
            }
        }

    }
}
