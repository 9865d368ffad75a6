/*
 * Serializable records that describe a custom function, its parameters and the validation rules
 * for each parameter. ParamRulaValidator checks the text of a validator signature when it is
 * constructed and extracts the function name from it, throwing KDException if the signature is not
 * in the accepted form.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.CustomFunc
{
    [Serializable]
    public class CustomFuncData
    {
        /// <summary>
        /// The list starts empty, so ParameterCount is 0 for a new instance, and it also reports 0
        /// if the list is later set to null.
        /// </summary>
        public CustomFuncData() {
            ParameterList = new List<CustomFuncParam>();
        }
        public long FID { get; set; }
        public string Number { get; set; }
        public string Description { get; set; }
        public int ParameterCount
        {
            get
            {
                if (ParameterList != null)
                {
                    return ParameterList.Count;
                }
                return 0;
            }
        }
        public bool IsSysPreset { get; set; }
        public string UseType { get; set; }
        public int GroupID { get; set; }
        public string GroupNumber { get; set; }
        public string FunctionInfo { get; set; }
        public List<CustomFuncParam> ParameterList { get; set; }
        public string SourceType { get; set; }
    }

    [Serializable]
    public class CustomFuncParam
    {
        public CustomFuncParam() {
            ValidatorList = new List<ParamRulaValidator>();
        }
        public string Number { get; set; }
        public string Name { get; set; }
        public int ParameterType { get; set; }
        public bool IsParamMust { get; set; }
        public List<ParamRulaValidator> ValidatorList { get; set; }
    }

    [Serializable]
    public class ParamRulaValidator
    {
        /// <summary>
        /// ValidatorCheck either returns true or throws, so every constructed instance has all
        /// three properties filled from a checked signature.
        /// </summary>
        public ParamRulaValidator(string rulaDesc, string rulaValidator)
        {
            if (ValidatorCheck(rulaValidator))
            {
                RulaDesc = rulaDesc;
                RulaValidator = rulaValidator;
                // 从原始的具体的校验函数名称中，获取到校验函数的名称
                // 样例: RulaValidator: public bool tttt_1(string _DCMonth) -> RulaName: tttt_1
                string rulaName = GetRulaFuncName(rulaValidator);
                RulaName = rulaName;
            }
        }

        /// <summary>
        /// 原始的具体的校验函数
        /// 举例: public bool tttt_1(string _DCMonth)
        /// </summary>
        public string RulaValidator { get; set; }

        /// <summary>
        /// 校验函数的名称
        /// </summary>
        public string RulaName { get; private set; }

        public string RulaDesc { get; set; }

        /// <summary>
        /// Accepts only text that, once trimmed, starts with "public", has "bool" as its second
        /// space-separated token, and has a parameter list starting with "string"; any other shape
        /// throws with a message naming the rule that was broken.
        /// </summary>
        private bool ValidatorCheck(string rulaValidator)
        {
            string rulaVali = rulaValidator.Trim();
            if (!rulaVali.StartsWith("public"))
            {
                throw new KDException("", string.Format("自定义校验规则 {0} 必须是public的函数。", rulaValidator));
            }

            // Splitting on single spaces means extra spaces between "public" and "bool" produce an
            // empty token here, which is rejected as a wrong return type.
            if (rulaVali.Split(' ')[1] != "bool")
            {
                throw new KDException("", string.Format("自定义校验规则 {0} 函数返回值类型必须为bool。", rulaValidator));
            }

            int p1 = rulaVali.IndexOf('(');
            int p2 = rulaVali.IndexOf(')');
            // Only the text between the first '(' and the first ')' is checked, and only its
            // start, so "string a, int b" is also accepted.
            string inType = rulaVali.Substring(p1 + 1, p2 - p1 - 1).Trim();
            if (!inType.StartsWith("string"))
            {
                throw new KDException("", string.Format("自定义校验规则 {0} 函数输入参数必须是字符串。", rulaValidator));
            }
            return true;
        }

        private string GetRulaFuncName(string rulaValidator)
        {
            // Everything before '(' is kept and the two keywords are removed, e.g. "public bool
            // IsMonth(string s)" becomes "public bool IsMonth " and then "IsMonth".
            string rulaFunc = rulaValidator.Substring(0, rulaValidator.IndexOf('('));
            return rulaFunc.Replace("public", "").Replace("bool", "").Trim();
        }
    }
}
