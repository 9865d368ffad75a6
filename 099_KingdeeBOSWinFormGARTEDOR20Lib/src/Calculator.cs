// Part 099: the client-side calculators of the report: a small arithmetic evaluator over a sheet's cells
// (the round-balance formulas such as "A1+B2-C3"), and the formula wizard's function list loader.
using System;
using System.Globalization;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.ClassModule;

namespace Kingdee.BOS.WinForm.GARTEDORFunc
{
    /// <summary>Evaluates + - * / and parentheses over numbers and A1 cell references of one sheet.</summary>
    public class SimpleFormulaCalculator
    {
        private readonly GARTEDORWorkSheet _sheet;
        private string _text;
        private int _pos;

        public SimpleFormulaCalculator(GARTEDORWorkSheet sheet) { _sheet = sheet; }

        /// <summary>The value of the formula (a leading "=" is allowed), rounded to the given decimals.</summary>
        public decimal Calculate(string formula, int decimals)
        {
            _text = (formula ?? "").Trim().TrimStart('=').Replace(" ", "").Replace("$", "");
            _pos = 0;
            decimal value = Sum();
            if (_pos < _text.Length) throw new FormatException("Unexpected '" + _text[_pos] + "' in " + formula);
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        private decimal Sum()
        {
            decimal v = Product();
            while (_pos < _text.Length && (_text[_pos] == '+' || _text[_pos] == '-'))
            {
                char op = _text[_pos++];
                decimal r = Product();
                v = op == '+' ? v + r : v - r;
            }
            return v;
        }
        private decimal Product()
        {
            decimal v = Unary();
            while (_pos < _text.Length && (_text[_pos] == '*' || _text[_pos] == '/'))
            {
                char op = _text[_pos++];
                decimal r = Unary();
                v = op == '*' ? v * r : (r == 0 ? 0 : v / r);
            }
            return v;
        }
        private decimal Unary()
        {
            if (_pos < _text.Length && _text[_pos] == '-') { _pos++; return -Unary(); }
            if (_pos < _text.Length && _text[_pos] == '+') { _pos++; return Unary(); }
            if (_pos < _text.Length && _text[_pos] == '(')
            {
                _pos++;
                decimal v = Sum();
                if (_pos >= _text.Length || _text[_pos] != ')') throw new FormatException("Missing ')' in " + _text);
                _pos++;
                return v;
            }
            int start = _pos;
            if (_pos < _text.Length && char.IsLetter(_text[_pos]))
            {
                while (_pos < _text.Length && char.IsLetter(_text[_pos])) _pos++;
                while (_pos < _text.Length && char.IsDigit(_text[_pos])) _pos++;
                var cell = _sheet.GetRange(_text.Substring(start, _pos - start).ToUpperInvariant());
                decimal d;
                return decimal.TryParse(Convert.ToString(_sheet.GetValue(cell.RowIndex, cell.ColumnIndex), CultureInfo.InvariantCulture),
                    NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0m;
            }
            while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.')) _pos++;
            if (start == _pos) throw new FormatException("Number or cell expected in " + _text);
            return decimal.Parse(_text.Substring(start, _pos - start), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The formula wizard's function information; created with load set, it fills the known function list once.</summary>
    public class FuncInfo
    {
        public FuncInfo(bool load)
        {
            if (load && ModPublic.AllFuncs.Count == 0 && ModPublic.GARTEDORContext != null)
                ModPublic.AllFuncs.AddRange(new GARTEDORRptServiceProxy().GetCustomFuncDatas(ModPublic.GARTEDORContext));
        }
    }
}
