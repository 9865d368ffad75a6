/*
 * Exposes FarPoint's Max, Min and Now calculations as KDBaseFunctionInfo functions. Each class
 * creates its FarPoint function object in its constructor and forwards evaluation and the argument
 * limits to it, while reporting a fixed name that matches its KDFunctionAttribDes key. Max and Min
 * also declare dynamic parameters of type decimal; Now overrides neither of those members. Each
 * class keeps its own NeedRecalculateWithItem flag, which starts as true and can be changed per
 * instance.
 */
using FarPoint.CalcEngine;
using System;
using System.Windows.Forms;
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    #region 使用FarPoint从MAX函数重定义的
    [Serializable]
    [KDFunctionAttribDes("Max")]
    public class MaxFunctionInfo : KDBaseFunctionInfo
    {
        /// <summary>
        /// Created once per instance and reused for every evaluation and argument-count query.
        /// </summary>
        private FarPoint.CalcEngine.MaxFunctionInfo _maxFunc = null;
        /// <summary>
        /// Starts as true; the setter on the override lets a caller switch recalculation off for
        /// this instance only.
        /// </summary>
        private bool _NeedRecalculateWithItem = true;

        public MaxFunctionInfo()
        {
            _maxFunc = new FarPoint.CalcEngine.MaxFunctionInfo();
        }

        /// <summary>
        /// The arguments are passed to FarPoint unchanged, so its evaluation rules and result types
        /// apply as they are.
        /// </summary>
        protected override object EvaluateFunction(object[] args)
        {
            return _maxFunc.Evaluate(args);
        }

        /// <summary>
        /// Argument limits come from the wrapped FarPoint function rather than being fixed here.
        /// </summary>
        public override int MaxArgs
        {
            get
            {
                return _maxFunc.MaxArgs;
            }
        }

        public override int MinArgs
        {
            get
            {
                return _maxFunc.MinArgs;
            }
        }

        public override string Name
        {
            get
            {
                return "Max";
            }
        }

        /// <summary>
        /// Paired with FuncParamDynamic returning true: the variable parameters are declared as
        /// decimal.
        /// </summary>
        public override Type  DynamicParamType
        {
 	       get
           {
               return typeof(decimal);
           }
         }

        public override bool NeedRecalculateWithItem
        {
            get
            {
                return _NeedRecalculateWithItem;
            }
            set
            {
                _NeedRecalculateWithItem = value;
            }
        }

        public override bool FuncParamDynamic
        {
            get
            {
                return true;
            }
        }

    }
    #endregion 使用FarPoint从MAX函数重定义的

    #region 使用FarPoint从MIN函数重定义的
    [Serializable]
    [KDFunctionAttribDes("Min")]
    public class MinFunctionInfo : KDBaseFunctionInfo
    {
        /// <summary>
        /// Same pattern as the Max wrapper: one FarPoint Min instance per object.
        /// </summary>
        private FarPoint.CalcEngine.MinFunctionInfo _minFunc = null;
        private bool _NeedRecalculateWithItem = true;

        public MinFunctionInfo()
        {
            _minFunc = new FarPoint.CalcEngine.MinFunctionInfo();
        }

        protected override object EvaluateFunction(object[] args)
        {
            return _minFunc.Evaluate(args);
        }

        public override int MaxArgs
        {
            get
            {
                return _minFunc.MaxArgs;
            }
        }

        public override int MinArgs
        {
            get
            {
                return _minFunc.MinArgs;
            }
        }

        public override string Name
        {
            get
            {
                return "Min";
            }
        }

        public override Type DynamicParamType
        {
            get
            {
                return typeof(decimal);
            }
        }

        public override bool NeedRecalculateWithItem
        {
            get
            {
                return _NeedRecalculateWithItem;
            }
            set
            {
                _NeedRecalculateWithItem = value;
            }
        }

        public override bool FuncParamDynamic
        {
            get
            {
                return true;
            }
        }
    }
    #endregion 使用FarPoint从MIN函数重定义的

    #region 使用FarPoint从NOW函数重定义的
    [Serializable]
    [KDFunctionAttribDes("Now")]
    public class NowFunctionInfo : KDBaseFunctionInfo
    {
        /// <summary>
        /// The FarPoint Now instance is created in the constructor; evaluation and argument limits
        /// are taken from it.
        /// </summary>
        private FarPoint.CalcEngine.NowFunctionInfo _nowFunc = null;
        private bool _NeedRecalculateWithItem = true;

        public NowFunctionInfo()
        {
            _nowFunc = new FarPoint.CalcEngine.NowFunctionInfo();
        }

        /// <summary>
        /// The result is whatever FarPoint Now returns for the given arguments, produced anew at
        /// each evaluation.
        /// </summary>
        protected override object EvaluateFunction(object[] args)
        {
            return _nowFunc.Evaluate(args);
        }

        public override int MaxArgs
        {
            get
            {
                return _nowFunc.MaxArgs;
            }
        }

        public override int MinArgs
        {
            get
            {
                return _nowFunc.MinArgs;
            }
        }

        public override string Name
        {
            get
            {
                return "Now";
            }
        }

        public override bool NeedRecalculateWithItem
        {
            get
            {
                return _NeedRecalculateWithItem;
            }
            set
            {
                _NeedRecalculateWithItem = value;
            }
        }
    }
    #endregion 使用FarPoint从NOW函数重定义的
}
