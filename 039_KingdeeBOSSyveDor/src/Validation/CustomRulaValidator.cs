/*
 * Runs the per-parameter rules of one function call as compiled boolean scripts and records each
 * rule that returns false as a failure. Validate builds the Evaluator on first use from the rules
 * of all declared parameters and keeps it on the instance. ExecEvaluator then feeds each argument
 * value to the rules of the parameter at the same position.
 */
using Kingdee.BOS.SyveDor.Script;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Validation
{
    public class CustomRulaValidator : AbstractFuncValidator
    {
        /// <summary>
        /// Compiled once per instance and reused on later Validate calls.
        /// </summary>
        private Evaluator _evaluator = null;
        public override ValidationResult Validate()
        {
            _validationResult = new ValidationResult();
            try
            {
                if (_evaluator == null)
                {
                    _evaluator = CreateEvaluator();
                }
                ExecEvaluator();
            }
            catch (Exception ex)
            {
                // Any failure, including an error inside a rule script, is rethrown as KDException
                // carrying the function name and the original message.
                throw new KDException("", string.Format(ResManager.LoadKDString("{0} 自定义校验规则{1}", "00215203030033314", SubSystemType.BOS), FuncExpression.Name, ex.Message));

            }
            return _validationResult;
        }

        private void ExecEvaluator()
        {
            int index = 0;
            if (FuncData.ParameterList.Count > 0)
            {
                foreach (string paramValue in FuncExpression.ParamerValue)
                {
                    // Values and parameters are matched by position, so there must be no more
                    // argument values than declared parameters.
                    var param = FuncData.ParameterList[index++];
                    foreach (ParamRulaValidator paramValidator in param.ValidatorList)
                    {
                        bool result = _evaluator.EvaluateBool(paramValidator.RulaName, paramValue);
                        if (!result)
                        {
                            _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, paramValidator.RulaDesc));
                        }
                    }
                }
            }
        }
        private Evaluator CreateEvaluator()
        {
            List<EvaluatorItem> lstScriptItem = new List<EvaluatorItem>();
            foreach (var param in FuncData.ParameterList)
            {
                foreach (ParamRulaValidator paramValidator in param.ValidatorList)
                {
                    // Each rule is registered under its RulaName, which is the key ExecEvaluator
                    // later passes to EvaluateBool.
                    EvaluatorItem item = new EvaluatorItem(typeof(bool), paramValidator.RulaValidator, paramValidator.RulaName);
                    lstScriptItem.Add(item);
                }

            }
            return new Evaluator(lstScriptItem.ToArray());
        }

    }

}
