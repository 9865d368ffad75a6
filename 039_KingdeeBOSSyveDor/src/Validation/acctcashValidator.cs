/*
 * Validates an ACCTCASH formula expression. Once the base validation passes, it checks the fetch
 * type parameter and then the begin and end periods, adding any failures to the shared validation
 * result.
 */
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Validation
{
    internal class acctcashValidator : BaseFuncValidator
    {
        /// <summary>
        /// 验证ACCTCASH公式表达式
        /// </summary>
        /// <returns></returns>
        public override ValidationResult Validate()
        {
            // If the base validation fails, its result is returned without running the checks
            // below.
            _validationResult = base.Validate();

            if (!_validationResult.IsValid)
                return _validationResult;

            CheckFatchType();
            // Runs even when CheckFatchType has added an error, so one call can report both
            // problems.
            CheckBeginPeriodGreaterThanEndPeriod(5, 6);

            return _validationResult;
        }

        /// <summary>
        /// 取数方式不准为空且必须符合BOS系统规范
        /// </summary>
        private void CheckFatchType()
        {
            // The fetch type is the third parameter, at index 2.
            String type = Convert.ToString(this.FuncExpression.ParamerValue[2]);
            String error;

            if (string.IsNullOrWhiteSpace(type))
            {
                error = ResManager.LoadKDString("“取数类型“不能为空。", "00215203030033313", SubSystemType.BOS);
                this._validationResult.Errors.Add(new ValidationFailure(this.FuncExpression.Name, error));
                return;
            }

            // The value is uppercased before the lookup, so "abc" matches an "ABC" entry in the
            // list.
            IList<String> typens = Tools.GetAllFecthType("AcctCash");

            if (!typens.Contains(type.ToUpperInvariant()))
            {
                error = string.Format(ResManager.LoadKDString("取数类型“{0}”不支持。", "00215203030032688", SubSystemType.BOS), type);
                this._validationResult.Errors.Add(new ValidationFailure(this.FuncExpression.Name, error));
            }
        }
    }
}
