/*
 * Declares a public class with no members, state or behaviour.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Ctrl.Script.MiniScript;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Script
{
    public class ScriptExecutor
    {
    }
}
