/*
 * Supplies the common base for the FunctionInfo classes alongside it, extending the FarPoint
 * CalcEngine FunctionInfo with argument-count checks, error trapping and GUI validation helpers.
 * Callers reach it either with computed values through Evaluate(object[]) or with expression trees
 * through Evaluate(IList<BaseExpression>, ExpressionVisitor), which computes each argument and
 * then goes through the first. That method enforces MinArgs and MaxArgs, then calls the
 * overridable EvaluateFunction, turning any exception into an error string. Subclasses override
 * Name, the limits, EvaluateFunction and Validate4GUI, building their checks from the protected
 * validation helpers.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    public class KDBaseFunctionInfo : FunctionInfo, IFunctionInfo
    {
        GARTEDORCalContext _CalcContext;
        /// <summary>
        /// Both flags default to false. A subclass may override the properties outright, as
        /// AverageFunctionInfo does for NeedRecalculateWithItem with its own field.
        /// </summary>
        bool _needDataCache=false;
        bool _needRecalculateWithItem = false;

        public GARTEDORCalContext CalcContext
        {
            get { return _CalcContext; }
            set { _CalcContext = value; }
        }

        public virtual bool AlwaysEvaluate
        {
            get
            {
                return true;
            }
        }

        public virtual bool NeedDataCache
        {
            get
            {
                return _needDataCache;
            }
            set
            {
                _needDataCache = value;
            }
        }

        public virtual bool NeedRecalculateWithItem
        {
            get
            {
                return _needRecalculateWithItem;
            }
            set
            {
                _needRecalculateWithItem = value;
            }
        }

        /// <summary>
        /// 函数参数是否动态
        /// </summary>
        public virtual bool FuncParamDynamic
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both limits default to one, so a subclass that does not override them accepts a single
        /// argument.
        /// </summary>
        public override int MaxArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override string Name
        {
            get
            {
                return "KDBaseFunctionInfo";
            }
        }

        /// <summary>
        /// 函数返回结果类型
        /// </summary>
        public virtual Type DynamicParamType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Counts are checked before anything runs. For a function with MinArgs and MaxArgs of 7,
        /// six or eight arguments return the string #VALUE? instead of throwing. A null array fails
        /// on args.Length before the try block, so that exception reaches the caller.
        /// </summary>
        public override object Evaluate(object[] args)
        {
            if (args.Length < this.MinArgs || args.Length > this.MaxArgs)
            {
                return "#VALUE?";
            }

            object value = null;
            try
            {
                value = this.EvaluateFunction(args);
            }
            catch (Exception exception)
            {
                // Errors become result values, not exceptions. With a debugger attached, the raw
                // message is returned after a # sign; otherwise a localized generic error text is
                // returned. Either way the exception never propagates to the caller.
                value = Debugger.IsAttached ? string.Format("#{0}", exception.Message) : ResManager.LoadKDString("#发生未知错误", "002410030020888", SubSystemType.REPORT); ;
            }

            return value;
        }

        /// <summary>
        /// Default body for functions that compute nothing themselves: Evaluate returns this empty
        /// string whenever the argument count fits.
        /// </summary>
        protected virtual object EvaluateFunction(object[] args)
        {
            return "";
        }

        /// <summary>
        /// 执行函数计算
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="expressionVisitor"></param>
        /// <returns></returns>
        public virtual object Evaluate(IList<BaseExpression> arguments, ExpressionVisitor expressionVisitor)
        {
            object res = null;
            List<object> parmsList = new List<object>();
            // Every argument expression is evaluated in order through the visitor before the count
            // is checked. A call with the wrong number of arguments therefore still evaluates them
            // all.
            for (int i = 0; i < arguments.Count; i++)
            {
                parmsList.Add(expressionVisitor.Evaluate(arguments[i]));
            }
            var parms = parmsList.ToArray();
            // Routes through the virtual Evaluate(object[]), so subclass overrides and the base
            // count check and error handling all apply.
            res = Evaluate(parms);
            return res;
        }

        /// <summary>
        /// By default no batching is done and an empty map is returned; an override may return one
        /// result per expression.
        /// </summary>
        public virtual Dictionary<FunctionExpression, object> BatchEvaluate(List<FunctionExpression> listFunctions, ExpressionVisitor expressionVisitor)
        {
            return new Dictionary<FunctionExpression, object>();
        }

        public virtual string GenCacheKey(object[] args)
        {
            // Each argument is converted with Convert.ToString (empty for null), trimmed and
            // followed by two underscores. For example, {" A ", 5, null} gives "A__5____", and an
            // empty array gives an empty key. Surrounding spaces, and null versus empty text,
            // therefore do not change the key.
            string key = "";
            for (int i = 0; i < args.Length; i++)
            {
                key += Convert.ToString(args[i]).Trim() + "__";
            }
            return key;
        }


        public virtual string GenCacheKey(FunctionExpression expression)
        {
            // Uses the expression's own FunctionKey rather than building a key from argument
            // values.
            return expression.FunctionKey;
        }

        /// <summary>
        /// 校验函数参数合法性-用于执行计算时的校验
        /// </summary>
        public virtual Kingdee.BOS.Core.DynamicForm.IOperationResult Validate(object[] args)
        {
            // The runtime check always succeeds unless a subclass overrides it.
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// 校验函数参数合法性
        /// </summary>
        public virtual Kingdee.BOS.Core.DynamicForm.IOperationResult Validate4GUI(object[] args)
        {
            // Default GUI check: success with no errors. Subclasses override it and combine the
            // protected helpers below.
            IOperationResult result = new OperationResult();
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// CR相关函数的公共校验
        /// </summary>
        protected Kingdee.BOS.Core.DynamicForm.IOperationResult Validate4CRFuncGUI(object[] args)
        {
            // Both checks write to the same result, so a call missing both the item (index 2) and
            // the data type (index 6) reports two errors. args must hold at least seven elements
            // or indexing throws.
            IOperationResult result = new OperationResult();
            ValidateRptItem(args, 2, result);
            ValidateRptItemDataType(args, 6, result);
            return result;
        }

        /// <summary>
        /// 校验项目是否合法
        /// </summary>
        protected void ValidateRptItem(object[] args, int rptItemIndexInArgs, IOperationResult opResult)
        {
            // Null and whitespace-only values count as missing. The index is not range-checked, so
            // a shorter array throws IndexOutOfRangeException.
            string rptItem = args[rptItemIndexInArgs] == null ? string.Empty : args[rptItemIndexInArgs].ToString();
            // A function whose Name is exactly CR_AcctItem (case-sensitive) may leave the item
            // empty. Any other name gets the required-item error.
            if (string.IsNullOrWhiteSpace(rptItem) && !this.Name.Equals("CR_AcctItem"))
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("[项目]为必录", "002410030023544", SubSystemType.REPORT);
                // Errors accumulate: this entry is added and IsSuccess cleared, while earlier
                // errors on opResult are kept.
                opResult.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                opResult.IsSuccess = false;
            }
        }

        /// <summary>
        /// 校验项目是否合法
        /// </summary>
        protected void ValidateRptItemDataType(object[] args, int itemDataTypeIndexInArgs, IOperationResult opResult)
        {
            // Same null and whitespace rule as ValidateRptItem, but with no name exemption.
            string rptItemDataType = args[itemDataTypeIndexInArgs] == null ? string.Empty : args[itemDataTypeIndexInArgs].ToString();
            if (string.IsNullOrWhiteSpace(rptItemDataType))
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("[数据类型]为必录", "002410030023545", SubSystemType.REPORT);
                opResult.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                opResult.IsSuccess = false;
            }
        }

        /// <summary>
        ///校验报表信息 
        /// </summary>
        protected void ValidateRptInfoFunction(object[] args, int rptInofIndexInArgs, IOperationResult opResult)
        {
            // Same pattern for the report-information argument, with its own message text.
            string rptItemDataType = args[rptInofIndexInArgs] == null ? string.Empty : args[rptInofIndexInArgs].ToString();
            if (string.IsNullOrWhiteSpace(rptItemDataType))
            {
                string title = ResManager.LoadKDString("合法性检测", "002410030023543", SubSystemType.REPORT);
                string text = ResManager.LoadKDString("[报表信息]为必录", "002410030027643", SubSystemType.REPORT);
                opResult.ValidationErrors.Add(new BOS.Core.Validation.ValidationErrorInfo(string.Empty, "0", 0, 0, "0", text, title, BOS.Core.Validation.ErrorLevel.SysError));
                opResult.IsSuccess = false;
            }
        }
    }
}
