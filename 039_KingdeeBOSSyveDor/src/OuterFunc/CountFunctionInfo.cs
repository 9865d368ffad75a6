/*
 * Wraps the spreadsheet calc engine's built-in Count function as a report function named Count. A
 * private engine instance is created in the constructor, and both evaluation and the
 * argument-count limits are forwarded to it. The function also declares that its parameter list is
 * dynamic, with decimal as the parameter type.
 */
using FarPoint.CalcEngine;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    [Serializable]
    [KDFunctionAttribDes("Count")]
    public class CountFunctionInfo : KDBaseFunctionInfo
    {
        #region  属性
        /// <summary>
        /// 单元格引擎的原生计算函数对象
        /// </summary>
        private FarPoint.CalcEngine.CountFunctionInfo _countFunc;

        #endregion  属性
        #region 构造函数
        public CountFunctionInfo()
            : base()
        {
            // Created once per instance. EvaluateFunction, MinArgs and MaxArgs all read it, so it
            // must exist before any of them is used.
            _countFunc = new FarPoint.CalcEngine.CountFunctionInfo();
        }
        #endregion 构造函数
        /// <summary>
        /// 重载计算单元格名称的值
        /// </summary>
        /// <param name="args">函数参数列表</param>
        /// <returns></returns>
        override protected object EvaluateFunction(object[] args)
        {
            // Arguments are passed through unchanged, so the counting rules are the engine's own.
            return _countFunc.Evaluate(args);
        }
        #region 继承基类属性
        public override int MaxArgs
        {
            get { return _countFunc.MaxArgs; }
        }

        public override int MinArgs
        {
            get { return _countFunc.MinArgs; }
        }

        public override string Name
        {
            get { return "Count"; }
        }

        public override Type DynamicParamType
        {
            get {  return typeof(decimal);}
        }
        public override bool FuncParamDynamic
        {
            get {  return true;}
        }
        #endregion
    }
}
