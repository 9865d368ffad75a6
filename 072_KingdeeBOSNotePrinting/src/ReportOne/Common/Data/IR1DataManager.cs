/*
 * Declares the data manager of a template. Data extends are added together with their real data,
 * removed, looked up by name, or listed either whole or filtered by the keys to include. Objects
 * are read back by name. Report parameters and system parameters each have getters, setters and an
 * IsSupport check. CheckError returns the problems found as an array of ErrorInfo. The manager
 * also carries the bill name, the database template id and the form metadata.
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

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
    /// <summary>
    /// The data sources (data extends) and parameters that a template can bind to.
    /// </summary>
    public interface IR1DataManager
    {
        void AddData(DataExtend ext, object realData);
        string BillName { get; set; }
        ErrorInfo[] CheckError();
        string DBTemplateId { get; set; }
        FormMetadata FormMetaData { get; set; }
        DataExtend[] GetAllDataExtends(string[] keysIncluded);
        DataExtend GetDataExtend(string name);
        DataExtend[] GetDataExtends();
        object GetObject(string name);
        IList GetReportParameters();
        IList GetSystemParams();
        bool IsSupportReportParameters();
        bool IsSupportSysParameters();
        void RemveData(DataExtend ext);
        void SetListenerUseful(bool isUseful);
        void SetReportParameters(IList param);
        void SetSysParameters(IList systemParams);
    }
}
