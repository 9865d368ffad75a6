/*
 * Result holders: the produced value, whether any function ran, and whether the new-version format
 * applied.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Function
{
    internal class FunctionResult
    {
        public object ResultValue;

        
    }

    internal class GetValueFunctionResult : FunctionResult
    {
        public bool RunFunction;

        public bool FunctionFormat;
    }
}
