/*
 * Builds note pages for a print job by handing the work to an inner print implementation that
 * SysRptPrintFactory picks from the print implementation and the job. Before asking for pages, it
 * copies its persistence, serialization and guide settings into the inner object. Afterwards it
 * copies them back, along with RuntimeModel, so callers see what the inner call left behind. If
 * the factory returns null, both the data provider and the page list come back null.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.Framework.PrintImpl
{
    /// <summary>
    /// 打印系统单据
    /// </summary>
    class SysRptPrintImpl : AbstractSysRptPrintImpl
    {
        private readonly PrintJob PrintJob;

        private readonly AbstractPrintImpl InnerRptPrintImpl;

        public SysRptPrintImpl(NotePrintImplement printImpl, PrintJob printJob) : base(printImpl)
        {
            PrintJob = printJob;
            // Resolved once per instance and may be null, which both overrides check before use.
            InnerRptPrintImpl = SysRptPrintFactory.GetSysPrintImpl(printImpl, printJob);
        }

        internal override BaseDataProvider GetDataProvider()
        {
            if (InnerRptPrintImpl == null) return null;
            return InnerRptPrintImpl.GetDataProvider();
        }

        internal override List<NotePage> GetPages()
        {
            if (InnerRptPrintImpl == null) return null;

            // Pushed in before GetPages runs, so the inner object builds pages with this
            // instance's current settings.
            InnerRptPrintImpl.IsInvokeFromPersistent = IsInvokeFromPersistent;
            InnerRptPrintImpl.NotePrintPageCount = NotePrintPageCount;
            InnerRptPrintImpl.NeedPersistent = NeedPersistent;
            InnerRptPrintImpl.NotePageSerializerDelegate = this.NotePageSerializerDelegate;
            InnerRptPrintImpl.BatchNotePageSerializerDelegate = this.BatchNotePageSerializerDelegate;
            InnerRptPrintImpl.IsPersistentSave = IsPersistentSave;
            InnerRptPrintImpl.AllGuides = AllGuides;
            InnerRptPrintImpl.PrintJobId = PrintJobId;

            List<NotePage> result = InnerRptPrintImpl.GetPages();

            // Read back after the call to pick up any changes the inner object made; RuntimeModel
            // is only read back, never pushed in.
            IsInvokeFromPersistent = InnerRptPrintImpl.IsInvokeFromPersistent;
            RuntimeModel = InnerRptPrintImpl.RuntimeModel;
            NotePrintPageCount = InnerRptPrintImpl.NotePrintPageCount;
            NeedPersistent = InnerRptPrintImpl.NeedPersistent;
            NotePageSerializerDelegate = InnerRptPrintImpl.NotePageSerializerDelegate;
            BatchNotePageSerializerDelegate = InnerRptPrintImpl.BatchNotePageSerializerDelegate;
            IsPersistentSave = InnerRptPrintImpl.IsPersistentSave;
            AllGuides = InnerRptPrintImpl.AllGuides;
            PrintJobId = InnerRptPrintImpl.PrintJobId;

            return result;
        }
    }
}
