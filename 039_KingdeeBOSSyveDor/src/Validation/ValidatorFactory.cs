/*
 * Hands out validator instances for FormulaValidator and caches them per function name.
 * GetValidatorInstance looks for a type named after the function in lower case followed by
 * Validator, and falls back to BaseFuncValidator. GetCustomRulaValidatorInstance produces a
 * CustomRulaValidator. Both return null for names not in the custom function list and attach the
 * matching CustomFuncData once, on creation. Both also set FuncExpression on every call, so a
 * returned instance must be used before the next request for the same name.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Validation.Results;
using System;

namespace Kingdee.BOS.SyveDor.Validation
{
    internal class ValidatorFactory
    {
        private List<CustomFuncData> _lstCustomFuncData;
        private Dictionary<string, AbstractFuncValidator> dctSystemCatchValidator;

        private Dictionary<string, AbstractFuncValidator> dctCustomCatchValidator;

        public ValidatorFactory(List<CustomFuncData> lstCustomFuncData)
        {
            _lstCustomFuncData = lstCustomFuncData;
            dctSystemCatchValidator = new Dictionary<string, AbstractFuncValidator>();
            dctCustomCatchValidator = new Dictionary<string, AbstractFuncValidator>();
        }
        /// <summary>
        /// 获取函数校验器的语法检查器实例
        /// </summary>
        public AbstractFuncValidator GetValidatorInstance(FunctionExpression funcExpression)
        {
            AbstractFuncValidator validator = null;
            if (!dctSystemCatchValidator.TryGetValue(funcExpression.Name, out validator))
            {
                // The lookup ignores case, but the cache is keyed by the name exactly as written,
                // so acct and ACCT get separate cached instances.
                var funcData = _lstCustomFuncData.FirstOrDefault(c => c.Number.ToUpperInvariant() == funcExpression.Name.ToUpperInvariant());
                if (funcData == null)
                {
                    return null;
                }
                // For a call named ACCT the lower-cased name gives acctValidator, which matches
                // the class of that name in this namespace.
                string validatorTypeName = $"Kingdee.BOS.SyveDor.Validation.{funcExpression.Name.ToLowerInvariant()}Validator,Kingdee.BOS.SyveDor";
                validator = GetValidatorInstance(validatorTypeName);
                if (validator == null)
                {
                    validator = new BaseFuncValidator();
                }
                validator.FuncData = funcData;
                dctSystemCatchValidator[funcExpression.Name] = validator;
            }
            validator.FuncExpression = funcExpression;
            return validator;
        }

        public AbstractFuncValidator GetCustomRulaValidatorInstance(FunctionExpression funcExpression)
        {
            AbstractFuncValidator validator = null;
            if (!dctCustomCatchValidator.TryGetValue(funcExpression.Name, out validator) || !(validator is CustomRulaValidator))
            {
                var funcData = _lstCustomFuncData.FirstOrDefault(c => c.Number.ToUpperInvariant() == funcExpression.Name.ToUpperInvariant());
                if (funcData == null)
                {
                    return null;
                }            
                validator = new CustomRulaValidator();
                validator.FuncData = funcData;
                // The cache matters here because CustomRulaValidator keeps its compiled Evaluator,
                // so rules are compiled once per name per factory.
                dctCustomCatchValidator[funcExpression.Name] = validator;
            }
            validator.FuncExpression = funcExpression;
            return validator;
        }



        private AbstractFuncValidator GetValidatorInstance(string validatorClass)
        {
            if (string.IsNullOrWhiteSpace(validatorClass))
            {
                return null;
            }
            // With this overload an unknown type name yields null rather than an exception. A type
            // not derived from AbstractFuncValidator also ends as null through the as cast.
            Type obj = Type.GetType(validatorClass);
            if (obj == null)
            {
                return null;
            }
            return Activator.CreateInstance(obj) as AbstractFuncValidator;

        }

    }
}
