/*
 * Validates an AcctCashExt call: it runs the base argument checks and, only when those pass,
 * checks that the third argument names a supported fetch type.
 */
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.Resource;
using System;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Validation
{
    internal class acctcashextValidator : BaseFuncValidator
    {
        public override ValidationResult Validate()
        {
            _validationResult = base.Validate();

            if (!_validationResult.IsValid)
            {
                return _validationResult;
            }

            CheckFatchType();

            return _validationResult;
        }

        /// <summary>
        ///     验证取数类型：不需要验证科目编码
        /// </summary>
        private void CheckFatchType()
        {
            // The fetch type is the third value, at index 2; a blank value is reported as required
            // and ends the check.
            var fetchType = Convert.ToString(FuncExpression.ParamerValue[2]);
            if (string.IsNullOrWhiteSpace(fetchType))
            {
                var msg = ResManager.LoadKDString("“取数类型”不能为空。", "00215203030040243", SubSystemType.SoldeRel);
                _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
                return;
            }
            // The supplied text is upper-cased with the invariant culture before it is looked up
            // in the list for AcctCashExt; an unknown type is reported using the text exactly as
            // it was supplied.
            var fetchTypeList = Tools.GetAllFecthType("AcctCashExt");
            if (!fetchTypeList.Contains(fetchType.ToUpperInvariant()))
            {
                var msg = string.Format(ResManager.LoadKDString("取数类型“{0}”不支持。", "00215203030032688", SubSystemType.SoldeRel), fetchType);
                _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
            }
        }
    }
}
