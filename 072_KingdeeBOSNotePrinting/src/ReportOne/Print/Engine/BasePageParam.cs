/*
 * Shared base for page-building parameters, carrying the runtime model and static resources that
 * the derived parameter types inherit.
 */
using Kingdee.BOS.NotePrinting.Resources;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine
{
    internal class BasePageParam
    {
        public RuntimeModel RuntimeModel { get; set; }
        public StaticResource StaticResource { get; set; }
    }
}
