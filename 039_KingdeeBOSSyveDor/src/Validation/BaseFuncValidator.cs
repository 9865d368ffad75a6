/*
 * Checks the argument texts supplied to a function call against the parameter definitions in
 * FuncData. Validate builds a fresh result and checks the argument count first, stopping if that
 * check failed. Otherwise it runs the required, type and blank checks in turn, each one pairing a
 * supplied value with the definition at the same position and adding a failure that names the
 * parameter. Subclasses call base.Validate, add their own checks, and can use the period-order
 * helper, which reads two arguments by index.
 */
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Validation
{
    /// <summary>
    ///     函数参数基础验证器
    /// </summary>
    internal class BaseFuncValidator : AbstractFuncValidator
    {
        /// <summary>
        ///     验证
        /// </summary>
        /// <returns></returns>
        public override ValidationResult Validate()
        {
            // A new result is created on every call, so failures from an earlier Validate do not
            // carry over.
            _validationResult = new ValidationResult();

            CheckParamCount();

            // Stop here when the count check fails: the later checks index the supplied values by
            // parameter position and rely on both lists lining up.
            if (!_validationResult.IsValid)
            {
                return _validationResult;
            }

            // These three checks all run even when an earlier one reports a failure, so one call
            // can collect failures from more than one check.
            CheckParamIsMust();

            CheckParamType();

            CheckParamBlank();

            return _validationResult;
        }

        /// <summary>
        ///     检查参数里有空格
        /// </summary>
        private void CheckParamBlank()
        {
            // A function with no defined parameters has no names to report against, so the blank
            // check is skipped.
            if (FuncData.ParameterList.Count <= 0)
            {
                return;
            }

            var index = 0;

            // Each supplied value that Tools.IsStartOrEndBlank flags is reported under the name of
            // the definition at the same index.
            foreach (var paramValue in FuncExpression.ParamerValue)
            {
                var paramName = FuncData.ParameterList[index++].Name;

                if (Tools.IsStartOrEndBlank(paramValue))
                {
                    _validationResult.Errors.Add(
                        new ValidationFailure(
                            FuncExpression.Name,
                            paramName + " " + ResManager.LoadKDString("存在空格。", "00215203030033315", SubSystemType.SoldeRel)
                        )
                    );
                }
            }
        }

        /// <summary>
        ///     判断参数是否必填
        /// </summary>
        private void CheckParamIsMust()
        {
            var index = 0;
            string paramValue;

            foreach (var customParam in FuncData.ParameterList)
            {
                // Only required parameters are checked, but index advances for every definition so
                // it stays aligned with the supplied values.
                if (customParam.IsParamMust)
                {
                    paramValue = FuncExpression.ParamerValue[index];
                    if (string.IsNullOrWhiteSpace(paramValue))
                    {
                        _validationResult.Errors.Add(
                            new ValidationFailure(
                                FuncExpression.Name,
                                customParam.Name + " " + ResManager.LoadKDString("不能为空。", "00215203030033316", SubSystemType.SoldeRel)
                            )
                        );
                    }
                }
                index++;
            }
        }

        /// <summary>
        ///     检查参数类型
        /// </summary>
        private void CheckParamType()
        {
            var index = 0;
            string paramValue;

            foreach (var customParam in FuncData.ParameterList)
            {
                paramValue = FuncExpression.ParamerValue[index++];

                // Blank values are skipped here, because whether a blank is allowed is decided by
                // the required check.
                if (string.IsNullOrWhiteSpace(paramValue))
                {
                    continue;
                }

                // Type codes 3, 4 and 8 are checked with Tools.IsInteger, Tools.IsValidDate and
                // Tools.IsNumeric respectively; any other type code accepts any text.
                if (customParam.ParameterType == 3 && !Tools.IsInteger(paramValue))
                {
                    _validationResult.Errors.Add(
                        new ValidationFailure(
                            FuncExpression.Name,
                            customParam.Name + " " + ResManager.LoadKDString("不是有效整数。", "00215203030033317", SubSystemType.SoldeRel)
                        )
                    );
                }

                if (customParam.ParameterType == 4 && !Tools.IsValidDate(paramValue))
                {
                    _validationResult.Errors.Add(
                        new ValidationFailure(
                            FuncExpression.Name,
                            customParam.Name + " " + ResManager.LoadKDString("不是有效日期。", "00215203030033318", SubSystemType.SoldeRel)
                        )
                    );
                }

                if (customParam.ParameterType == 8 && !Tools.IsNumeric(paramValue))
                {
                    _validationResult.Errors.Add(
                        new ValidationFailure(
                            FuncExpression.Name,
                            customParam.Name + " " + ResManager.LoadKDString("不是有效数值。", "00215203030033319", SubSystemType.SoldeRel)
                        )
                    );
                }
            }
        }

        #region 检查函数参数个数是否等于公式定义的个数

        /// <summary>
        ///     检查函数参数个数是否等于公式定义的个数
        /// </summary>
        private void CheckParamCount()
        {
            var cnt = FuncData.ParameterList.Count;

            // With no defined parameters, any number of supplied values passes.
            if (cnt == 0)
            {
                return; //无参函数
            }

            // For example, a definition with three parameters called with two values fails here,
            // and Validate then skips the other checks.
            if (cnt != FuncExpression.ParamerValue.Count)
            {
                _validationResult.Errors.Add(
                    new ValidationFailure(
                        FuncExpression.Name,
                        ResManager.LoadKDString("参数个数与公式定义不一致。", "00215203030033320", SubSystemType.SoldeRel)
                    )
                );
            }
        }

        #endregion

        /// <summary>
        ///     检查开始期间是否大于结束期间
        /// </summary>
        protected void CheckBeginPeriodGreaterThanEndPeriod(int beginPeriodIndex, int endPeriodIndex)
        {
            var beginPeriodValue = FuncExpression.ParamerValue[beginPeriodIndex];
            var endPeriodValue = FuncExpression.ParamerValue[endPeriodIndex];

            // A blank period counts as 0. A non-integer text stops the check with a begin-period
            // or end-period failure, and the begin value is checked first.
            if (string.IsNullOrWhiteSpace(beginPeriodValue))
            {
                beginPeriodValue = "0";
            }

            if (string.IsNullOrWhiteSpace(endPeriodValue))
            {
                endPeriodValue = "0";
            }

            int beginPeriod;
            if (!int.TryParse(beginPeriodValue, out beginPeriod))
            {
                _validationResult.Errors.Add(
                    new ValidationFailure(
                        FuncExpression.Name,
                        ResManager.LoadKDString("开始期间不正确。", "00215203030036033", SubSystemType.SoldeRel)
                    )
                );
                return;
            }

            int endPeriod;
            if (!int.TryParse(endPeriodValue, out endPeriod))
            {
                _validationResult.Errors.Add(
                    new ValidationFailure(
                        FuncExpression.Name,
                        ResManager.LoadKDString("结束期间不正确。", "00215203030036032", SubSystemType.SoldeRel)
                    )
                );
                return;
            }

            // The order is enforced only when both periods are nonzero and have the same sign.
            // Begin 5 and end 3 gives 15 > 0 and fails; begin 5 with a blank end gives 5 * 0 = 0
            // and passes; begin 2 and end -1 gives -2 and passes.
            if (beginPeriod > endPeriod && beginPeriod * endPeriod > 0)
            {
                _validationResult.Errors.Add(
                    new ValidationFailure(
                        FuncExpression.Name,
                        ResManager.LoadKDString("开始期间大于结束期间。", "00215203030036031", SubSystemType.SoldeRel)
                    )
                );
            }
        }
    }
}
