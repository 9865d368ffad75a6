/*
 * Pairs a parameter name, stored as the DefObj Name, with a reference data name and a value
 * string. CopyMe and Create both start from DefObj.Copy. CopyMe then carries over the reference
 * name and value, while Create takes only what Copy brings from the Parameter.
 */
using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    public class DataParameterSource : DefObj
    {
        private String referenceDataName;
        private String value;

        public String GetParamName()
        {
            return Name;
        }

        public void SetParamName(String paramName)
        {
            this.Name = paramName;
        }

        public String GetReferenceDataName()
        {
            return referenceDataName;
        }

        public void SetReferenceDataName(String referenceDataName)
        {
            this.referenceDataName = referenceDataName;
        }

        public String GetValue()
        {
            return value;
        }

        public void SetValue(String value)
        {
            this.value = value;
        }

        public DataParameterSource CopyMe()
        {
            DataParameterSource vcParamSource = new DataParameterSource();
            vcParamSource.Copy(this);
            vcParamSource.SetReferenceDataName(GetReferenceDataName());
            vcParamSource.SetValue(GetValue());
            return vcParamSource;
        }

        public static DataParameterSource Create(Parameter param)
        {
            DataParameterSource vcParamSource = new DataParameterSource();
            // The reference data name and value are not set here, so they stay null.
            vcParamSource.Copy(param);
            return vcParamSource;
        }
    }
}
