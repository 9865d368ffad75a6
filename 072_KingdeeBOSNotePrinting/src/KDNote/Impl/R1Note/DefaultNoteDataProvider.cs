using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;

namespace Kingdee.BOS.NotePrinting.KDNote.Impl.R1Note
{
    /// <summary>
    /// The note print's default data provider: the provider behaviour AbstractPrintDataProvider
    /// gives (no own data, every field and workflow field allowed). Special data sources such as
    /// the approval source (SpecicalData_Approve) fall back to it when no other provider is handed on.
    /// </summary>
    public class DefaultNoteDataProvider : AbstractPrintDataProvider
    {
    }
}
