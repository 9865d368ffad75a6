/*
 * Wraps a ReportTitle so expressions can read its properties by reflection. When printed, the
 * wrapper shows its TitleValue, or an empty string when no title is held.
 */
#region Codegen
using Kingdee.BOS.Core.Report;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class ReportTitleAdapter:ReflectionAdapter<ReportTitle>
    {
        private ReportTitle Title
        {
            get { return AdaterObj; }
        }

        public ReportTitleAdapter(ReportTitle adpaterObj)
            : base(adpaterObj)
        {
        }

        public override string ToString()
        {
            return Title != null ? Title.TitleValue : string.Empty;
        }
    }
}
