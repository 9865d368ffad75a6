// Part 099: a custom (server-computed) function registered with a sheet's calculation engine so that
// formulas naming it parse; its value comes from the server's recalculation, not from the client.
using FarPoint.CalcEngine;

namespace Kingdee.BOS.WinForm.GARTEDOR20Lib.FormulaEx
{
    public class CustomFunction : FunctionInfo
    {
        public string FunctionName { get; set; }
        public override string Name { get { return FunctionName; } }
        public override int MinArgs { get { return 0; } }
        public override int MaxArgs { get { return 255; } }
        /// <summary>No client-side value: the server's recalculation fills the cell.</summary>
        public override object Evaluate(object[] args) { return null; }
    }
}
