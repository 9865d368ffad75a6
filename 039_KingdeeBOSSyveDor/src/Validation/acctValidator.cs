/*
 * Adds account-specific argument checks on top of BaseFuncValidator's own validation. Validate
 * runs the base checks first and stops if they fail. Otherwise it runs the account, fetch-type,
 * year, currency and period checks in that order, each adding to the shared _validationResult, so
 * several failures can be reported together. The checks read arguments by position from
 * FuncExpression.ParamerValue. They compare codes against lists the caller supplies through
 * CustomParams, and a list that is absent or not a List<string> turns that comparison off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.Validation.Results;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Validation
{
    internal class acctValidator : BaseFuncValidator
    {
        public override ValidationResult Validate()
        {
            _validationResult = base.Validate();
            if (!_validationResult.IsValid)
            {
                return _validationResult;
            }

            CheckAcctFlex();

            CheckFatchType();

            CheckValidYear();

            CheckCurrency();

            // Positions 5 and 6 are passed to the inherited period check, which, like the others,
            // runs even when earlier checks have already failed.
            CheckBeginPeriodGreaterThanEndPeriod(5, 6);

            return _validationResult;
        }

        /// <summary>
        /// 检查科目核算维度格式
        /// </summary>
        private void CheckAcctFlex()
        {
            // Position 1 holds the account and dimension text. Blank or malformed text ends this
            // check with one failure and skips the existence lookups.
            string acctFlex = Convert.ToString(FuncExpression.ParamerValue[1]);
            if (string.IsNullOrWhiteSpace(acctFlex))
            {
                string msg = ResManager.LoadKDString("“科目编码”不能为空。", "00215203030033309", SubSystemType.BOS,new object[0]);
                _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
                return;
            }

            HashSet<string> lstFlexNumber = new HashSet<string>();
            HashSet<string> lstAcctNumber = new HashSet<string>();
            bool isValid = CheckAndGetAcctFlexNumber(acctFlex, lstAcctNumber, lstFlexNumber);
            if (!isValid)
            {
                string msg = ResManager.LoadKDString("“核算维度格式”不正确。", "00215203030033310", SubSystemType.BOS, new object[0]);
                _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
                return;
            }

            if (CustomParams.TryGetValue("AllAcctNumber", out object allAcctNumber))
            {
                List<string> lstAllAcctNumber = allAcctNumber as List<string>;
                if (lstAllAcctNumber != null)
                {
                    // Matching is case-sensitive, and every unknown code is listed in a single
                    // failure, joined with a full-width comma.
                    var lstInvalidAcctNumber = lstAcctNumber.Where(f => !lstAllAcctNumber.Contains(f));
                    if (lstInvalidAcctNumber.Count() > 0)
                    {
                        string msg = string.Format(ResManager.LoadKDString("科目编码：{0} 不存在。", "00215203030036181", SubSystemType.BOS, new object[0]), string.Join("，", lstInvalidAcctNumber));
                        _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
                    }
                }
            }

            if (CustomParams.TryGetValue("AllFlexItemNumber", out object allFlexItemNumber))
            {
                List<string> lstAllFlexItemNumber = allFlexItemNumber as List<string>;
                if (lstAllFlexItemNumber != null)
                {
                    // The same rule applies to dimension category codes, which are taken from the
                    // first part of each bracketed group.
                    var lstInvalidFlexNumber = lstFlexNumber.Where(f => !lstAllFlexItemNumber.Contains(f));
                    if (lstInvalidFlexNumber.Count() > 0)
                    {
                        string msg = string.Format(ResManager.LoadKDString("核算维度类别编码：{0} 不存在。", "00215203030033311", SubSystemType.BOS, new object[0]), string.Join("，", lstInvalidFlexNumber));
                        _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
                    }
                }
            }

        }

        /// <summary>
        /// “币别”参数不是必填参数
        /// </summary>
        private void CheckCurrency()
        {
            // Position 3 is optional. Blank text, no AllCurrencyNumber entry or an entry of
            // another type all pass silently; otherwise the code must match a list item exactly,
            // including case.
            string currency = Convert.ToString(FuncExpression.ParamerValue[3]);
            if (string.IsNullOrWhiteSpace(currency))
            {
                return;
            }
            if (!CustomParams.TryGetValue("AllCurrencyNumber", out object allCurrencyNumber))
            {
                return;
            }
            List<string> lstAllCurrencyNumber = allCurrencyNumber as List<string>;
            if (lstAllCurrencyNumber == null)
            {
                return;
            }

            if (lstAllCurrencyNumber.Contains(currency))
            {
                return;
            }

            string msg = $"币别编码：{currency}不存在。";
            _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
        }

        private void CheckValidYear()
        {
            // Position 4; blank text skips the year check entirely.
            string fecthType = Convert.ToString(FuncExpression.ParamerValue[4]);
            if (!string.IsNullOrWhiteSpace(fecthType))
            {
                // Non-numeric text is reported as an incorrect year; zero or negative values skip
                // the range check.
                bool isNumber = int.TryParse(fecthType, out int validYear);
                if (!isNumber || validYear > 0)
                {
                    // Tools.IsValidYear receives the original text, and a positive number that it
                    // rejects is reported with the same message as non-numeric text.
                    bool isValidYear = isNumber && Tools.IsValidYear(fecthType);
                    if (!isValidYear)
                    {
                        string msg = ResManager.LoadKDString("“年度参数”不正确。", "00215203030033312", SubSystemType.BOS);
                        _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
                    }
                }
            }
        }


        private void CheckFatchType()
        {
            string fecthType = Convert.ToString(FuncExpression.ParamerValue[2]);
            if (string.IsNullOrWhiteSpace(fecthType))
            {
                string msg = ResManager.LoadKDString("“取数类型“不能为空。", "00215203030033313", SubSystemType.BOS, new object[0]);
                _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
                return;
            }

            // Position 2 is required. The input is upper-cased but Contains is exact, so only
            // upper-case entries in the fetched list can match; for example, bal becomes BAL
            // before the lookup.
            IList<string> lstFetchType = Tools.GetAllFecthType("Acct");
            if (!lstFetchType.Contains(fecthType.ToUpperInvariant()))
            {
                string msg = string.Format(ResManager.LoadKDString("取数类型“{0}”不支持。", "00215203030032688", SubSystemType.BOS,new object[0]), fecthType);
                _validationResult.Errors.Add(new ValidationFailure(FuncExpression.Name, msg));
            }
        }

        /// <summary>
        /// 获取并检查核算维度格式
        /// 以“|”分开每组核算维度,“科目编码”维度无需左右[]
        /// 其余核算维度以“[”与“]”包围，内部以“~+~”分隔为2至3段，第一段为核算维度类别编码
        /// </summary>
        private bool CheckAndGetAcctFlexNumber(string acctFlex, HashSet<string> lstAcctNumber, HashSet<string> lstFlexNumber)
        {
            // Both sets are filled as parsing goes, so they may hold partial data when false is
            // returned, and the caller then ignores them.
            bool result = true;
            try
            {
                int index = 0;
                // Example: 1001:1002|[D1~+~X~+~Y] gives accounts 1001 and 1002 from the first
                // segment, and dimension category D1 from the second segment, which has three
                // parts.
                foreach (var item in acctFlex.Split('|'))
                {
                    //科目编码
                    if (index == 0)
                    {
                        // The first segment is the account part, so a ~+~ separator there is
                        // rejected.
                        if (item.Contains("~+~"))
                        {
                            result = false;
                            break;
                        }
                        if (item.Contains(":"))
                        {
                            // A colon marks an account range. Only the text before the first colon
                            // and the text after it up to any further colon is kept, and 1001:
                            // adds an empty code that CheckAcctFlex then reports as unknown.
                            var lst = item.Split(':');
                            lstAcctNumber.Add(lst[0]);
                            lstAcctNumber.Add(lst[1]);
                        }
                        else
                        {
                            lstAcctNumber.Add(item);
                        }
                    }
                    else//核算维度
                    {
                        if (!item.StartsWith("[") || !item.EndsWith("]"))
                        {
                            result = false;
                            break;
                        }

                        // All brackets are stripped, not just the outer pair, and empty parts are
                        // dropped, so [D1~+~~+~X] still counts as two parts.
                        var lst = item.Replace("[", "").Replace("]", "").Split(new string[] { "~+~" }, StringSplitOptions.RemoveEmptyEntries);
                        if (lst.Count() < 2 || lst.Count() > 3)
                        {
                            result = false;
                            break;
                        }
                        string flexNumber = lst[0];
                        lstFlexNumber.Add(flexNumber);
                    }
                    index++;
                }
            }
            catch (Exception)
            {
                // Any unexpected exception during parsing is reported as an invalid format rather
                // than passed on.
                result = false;
            }
            return result;
        }

    }
}
