/*
 * A shared list of extra functions whose names FastValidate also treats as function markers.
 */
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    internal static class FunctionTranslateContainer
    {
        public static List<GetValueFunction> FunctionList = new List<GetValueFunction>();
    }
}
