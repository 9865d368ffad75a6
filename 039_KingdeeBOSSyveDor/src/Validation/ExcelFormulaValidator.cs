/*
 * Checks a formula that calls none of the custom functions for a reference to the cell that holds
 * it. The constructor stores the holding cell and the formula. Validate returns a fresh
 * ValidationResult after running the self-reference check, which adds at most one failure.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Validation
{
    /// <summary>
    /// 原生Excel公式验证
    /// </summary>
    internal class ExcelFormulaValidator
    {
        /// <summary>
        /// Address of the cell being edited, compared as text against the formula's operands.
        /// </summary>
        private string _currentCell;
        private string _formula;

        public ExcelFormulaValidator(string currentCell, string formula)
        {
            _currentCell = currentCell;
            _formula = formula;
        }
        public ValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();

            if (!validationResult.IsValid)
            {
                return validationResult;
            }
            ValidateCircularRef(validationResult);
            if (!validationResult.IsValid)
            {
                return validationResult;
            }
            return validationResult;
        }

        private void ValidateContainEqualSign(ValidationResult validationResult)
        {
            if (_formula.Contains("="))
            {
                string msg = string.Format(ResManager.LoadKDString("公式中存在“=” {0}", "00215203030032197", SubSystemType.BOS), _formula);
                ValidationFailure failure = new Results.ValidationFailure(ResManager.LoadKDString("公式解析失败", "002410030022657", SubSystemType.BOS), msg);
                validationResult.Errors.Add(failure);
            }
        }

        private void ValidateCircularRef(ValidationResult validationResult)
        {
            // A blank cell address or a blank formula skips the check and leaves the result valid.
            if (!string.IsNullOrWhiteSpace(_currentCell) && !string.IsNullOrWhiteSpace(_formula))
            {
                // Splits on arithmetic operators, parentheses and commas and trims each piece. For
                // cell B2, the formula B2+C3 yields B2 and C3 and is flagged, while SUM(B2:B5)
                // yields SUM, B2:B5 and an empty piece and is not flagged.
                var refs = _formula.Split(new char[] { '+', '-', '*', '/', '(', ')', ',' })
                    .Select(c => c.Trim());

                // The comparison is exact and case-sensitive, so a lower-case b2 or a range that
                // contains the cell does not match.
                if (refs.Any(p => p == _currentCell))
                {
                    string msg = string.Format(ResManager.LoadKDString("自己引用自己 {0}", "00215203030032198", SubSystemType.BOS), _formula);
                    ValidationFailure failure = new Results.ValidationFailure(ResManager.LoadKDString("公式解析失败", "002410030022657", SubSystemType.BOS), msg);
                    validationResult.Errors.Add(failure);
                }
            }
        }

        private void ValidateAbsoluteRef(ValidationResult validationResult)
        {
            Regex reg = new Regex(@".*\$[a-zA-z]+\$\d+.*");
            bool ismatch = reg.IsMatch(_formula);
            if (ismatch)
            {
                string msg = string.Format(ResManager.LoadKDString("不支持绝对单元格引用 {0}", "00215203030033947", SubSystemType.BOS), _formula);
                ValidationFailure failure = new Results.ValidationFailure(ResManager.LoadKDString("公式解析失败", "002410030022657", SubSystemType.BOS), msg);
                validationResult.Errors.Add(failure);
            }
        }
    }
}
