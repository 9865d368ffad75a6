/*
 * Validates an ACCTEXT formula expression. Once the base validation passes, it checks that the
 * fetch type parameter is present and is one of the types listed for AcctExt, adding any failure
 * to the shared validation result.
 */
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Validation
{
    internal class acctextValidator : BaseFuncValidator
    {
        /// <summary>
        /// 验证ACCTEXT公式表达式
        /// </summary>
        /// <returns></returns>
        public override ValidationResult Validate()
        {
            // If the base validation fails, its result is returned without the fetch type check.
            _validationResult = base.Validate();

            if (!_validationResult.IsValid)
                return _validationResult;

            CheckFatchType();

            return _validationResult;
        }

        /// <summary>
        /// 取数方式不准为空且必须符合BOS系统规范
        /// </summary>
        private void CheckFatchType()
        {
            // Here the fetch type is the fourth parameter, at index 3.
            String type = Convert.ToString(this.FuncExpression.ParamerValue[3]);
            String error;

            if (string.IsNullOrWhiteSpace(type))
            {
                error = ResManager.LoadKDString("“取数类型“不能为空。", "00215203030033313", SubSystemType.BOS);
                this._validationResult.Errors.Add(new ValidationFailure(this.FuncExpression.Name, error));
                // A blank type stops here with one error instead of also being reported as
                // unsupported.
                return;
            }

            IList<String> typens = Tools.GetAllFecthType("AcctExt");

            // Uppercased before the lookup, so whether the list matches does not depend on the
            // case the user typed, as long as the list holds uppercase names.
            if (!typens.Contains(type.ToUpperInvariant()))
            {
                error = string.Format(ResManager.LoadKDString("取数类型“{0}”不支持。", "00215203030032688", SubSystemType.BOS), type);
                this._validationResult.Errors.Add(new ValidationFailure(this.FuncExpression.Name, error));
            }
        }
    }
}
