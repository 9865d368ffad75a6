/*
 * Declares a special data source for notes. GetUsableDataProvider returns the provider to use for
 * a SystemR1PrintDataSource, given an existing provider, and GetDataProcessor returns the
 * processor for that data.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Data;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note;

namespace Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note.SpecialData
{
    /// <summary>
    /// A special data source of notes (approval and others): its data provider and processor.
    /// </summary>
    public interface INoteSpecialData
    {
        AbstractDataProcessor GetDataProcessor();
        /// <summary>
        /// Takes the existing provider as delegateObj and returns the same type, so an implementer
        /// may return delegateObj itself when it has nothing special for the source.
        /// </summary>
        AbstractPrintDataProvider GetUsableDataProvider(SystemR1PrintDataSource ds, AbstractPrintDataProvider delegateObj);
    }
}
