/*
 * Validates one formula string against the list of custom functions and returns every failure
 * found. A formula that calls none of those functions, apart from Sum, Min, Max and Average, goes
 * to ExcelFormulaValidator for a self-reference check. Any other formula is parsed into an
 * Expression. Each function it calls is length-checked and then handed to validators from a
 * ValidatorFactory built over the same list. CustomParams is passed by reference to those
 * validators, which read lookup data from it, such as CurrentCell and the known code lists that
 * acctValidator uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Validation
{
    using Expression = Kingdee.BOS.SyveDor.Expressions.Expression; // not the namespace Kingdee.BOS.Expression
    /// <summary>
    /// 公式验证器
    /// </summary>
    public class FormulaValidator
    {
        private List<CustomFuncData> _lstCustomFuncData;
        private ValidatorFactory _validatorFactory = null;

        /// <summary>
        /// Recomputed on each access from the numbers of all custom functions except Sum, Min, Max
        /// and Average, so a formula that calls only those four takes the Excel path.
        /// </summary>
        private List<string> _lstKDFunc => _lstCustomFuncData.Select(f => f.Number).Except(new List<string>() { "Sum", "Min", "Max", "Average" }).ToList();

        public FormulaValidator(List<CustomFuncData> lstCustomFuncData)
        {
            _lstCustomFuncData = lstCustomFuncData;
            _validatorFactory = new ValidatorFactory(lstCustomFuncData);
            this.CustomParams = new Dictionary<string, object>();
        }

        public Dictionary<string, object> CustomParams { get; set; }

        public ValidationResult Validate(string strFormula)
        {
            ValidationResult validationResult = new ValidationResult();
            object currentCell = string.Empty;
            // A missing key sets currentCell to null, which Convert.ToString turns into an empty
            // string, so the self-reference check is then skipped.
            CustomParams.TryGetValue("CurrentCell", out currentCell);
            string strCurrentCell = Convert.ToString(currentCell);

            //如果不包含KD函数，直接进行Excel内置函数验证
            if (!_lstKDFunc.Any(f => strFormula.IndexOf(f + "(", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                // The test above is a plain substring search for a name followed directly by an
                // opening parenthesis, ignoring case. ACCT( therefore matches a function numbered
                // acct, but ACCT ( with a space does not.
                ExcelFormulaValidator excelValidator = new ExcelFormulaValidator(strCurrentCell, strFormula);
                validationResult = excelValidator.Validate();
                return validationResult;
            }

            Expression expression = null;
            try
            {
                expression = new Expression(strFormula);
            }
            catch (Exception ex)
            {
                // A parse error ends validation with its message as the only failure.
                string csg = ex.Message;
                ValidationFailure vFailure = new Results.ValidationFailure(ResManager.LoadKDString("公式解析失败", "002410030022657", SubSystemType.BOS), csg);
                validationResult.Errors.Add(vFailure);
                return validationResult;
            }

            if (expression != null)
            {
                foreach (var func in expression.ListFunctions)
                {
                    // Only the arguments of known custom functions are length-checked. A literal
                    // argument over 4000 characters returns at once, so the functions after it are
                    // not validated.
                    if (_lstCustomFuncData.Any(f => f.Number.Equals(func.Name, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        foreach (var item in func.Expressions)
                        {
                            ValueExpression vExpression = item as ValueExpression;
                            if (vExpression != null && vExpression.Text.Length > 4000)
                            {
                                //这里写死4000
                                ValidationFailure vFailure = new Results.ValidationFailure(ResManager.LoadKDString("公式长度检查", "00215203030037534", SubSystemType.BOS), string.Format(ResManager.LoadKDString("当前单元格存在公式参数长度超过最大限制{0}", "00215203030037531", SubSystemType.BOS), 4000));
                                validationResult.Errors.Add(vFailure);
                                return validationResult;
                            }
                        }
                    }
                    // 校验内置KD函数的参数以及参数值符合预期
                    var validator = _validatorFactory.GetValidatorInstance(func);
                    if (validator != null)
                    {
                        // The same dictionary instance is shared, not copied.
                        validator.CustomParams = this.CustomParams;
                        ValidationResult result = validator.Validate();
                        if (!result.IsValid)
                        {
                            validationResult.Errors.AddRange(result.Errors);
                        }
                        else
                        {
                            // Custom rules run only after the function's own validator reports no
                            // errors, so rule failures are never added on top of argument-format
                            // failures.
                            var validator2 = _validatorFactory.GetCustomRulaValidatorInstance(func);
                            if (validator2 != null)
                            {
                                validator2.CustomParams = this.CustomParams;
                                ValidationResult result2 = validator2.Validate();
                                if (!result2.IsValid)
                                {
                                    validationResult.Errors.AddRange(result2.Errors);
                                }
                            }
                        }
                    }
                }
            }
            return validationResult;
        }


    }
}
