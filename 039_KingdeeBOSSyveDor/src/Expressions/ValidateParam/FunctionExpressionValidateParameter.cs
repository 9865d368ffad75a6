/*
 * Builds a case-insensitive catalogue, in the constructor, of the functions an expression may
 * call: SUM, MAX, MIN, AVERAGE, COUNT and REF. Each entry carries per-argument rules on allowed
 * value types and forbidden sub-expression kinds. Callers can narrow the catalogue with an allow
 * list and a forbid list; allowed names are filtered against the catalogue, while forbidden names
 * are kept as given. FunctionExpressionDescription records a function's name, argument count and
 * argument rules keyed by sequence number, and FuncArgumentDescription holds one argument's flags
 * and type lists. Every list and dictionary is returned by reference, so callers read and change
 * the same instances.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.SyveDor.Expressions;

namespace Kingdee.BOS.SyveDor.Expressions.ValidateParam
{
    public class FunctionExpressionValidateParameter:BaseExpressionValidateParameter
    {
        public  IList<string> AllowFuncNames
        {
            get
            {
                return _allowFuncNames;
            }
        }

        public IList<string> ForbidFuncNames
        {
            get
            {
                return _forbidFuncNames;
            }
        }


        /// <summary>
        /// Splits a comma-separated list and keeps only the pieces found in RegistedDescripions.
        /// The lookup ignores case, so "sum,average" adds both names. Pieces are not trimmed, so
        /// "SUM, MAX" adds only "SUM", because " MAX" matches no key. A null or blank input adds
        /// nothing, and repeated calls can add the same name twice.
        /// </summary>
        public void AddAllowFunctions(string funcNames)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(funcNames))
            {
                return;
            }
            string[] tempNames = funcNames.Split(new string[] { "," }, StringSplitOptions.None);
            foreach (string tempName in tempNames)
            {
                // Splitting with StringSplitOptions.None keeps empty pieces, such as the middle
                // one in "SUM,,MAX"; this check drops them along with pieces that are only
                // whitespace.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempName))
                {
                    continue;
                }
                if (this.RegistedDescripions.ContainsKey(tempName))
                {
                    _allowFuncNames.Add(tempName);
                }
            }
        }

        /// <summary>
        /// Unlike AddAllowFunctions, this adds every non-blank piece whether or not it is
        /// registered, so names outside the catalogue still land in the forbid list.
        /// </summary>
        public void AddForbidFuctions(string funcNames)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(funcNames))
            {
                return;
            }
            string[] tempNames = funcNames.Split(new string[] { "," }, StringSplitOptions.None);
            foreach (string tempName in tempNames)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(tempName))
                {
                    continue;
                }
                _forbidFuncNames.Add(tempName);
             }
        }

        IList<string> _allowFuncNames = new List<string>();
        IList<string> _forbidFuncNames = new List<string>();

        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so "count" and "COUNT" find the same entry.
        /// Dictionary.Add throws if a name is registered twice.
        /// </summary>
        IDictionary<string, FunctionExpressionDescription> _registedDescripions = new Dictionary<string, FunctionExpressionDescription>(StringComparer.OrdinalIgnoreCase);

        public FunctionExpressionValidateParameter()
        {
            // The catalogue must be filled before AddAllowFunctions is called, because that method
            // keeps only names already registered.
            RegistFuncExpressionDescs();
        }

        public IDictionary<string,FunctionExpressionDescription> RegistedDescripions
        {
            get
            {
                return _registedDescripions;
            }
        }

        #region 注册函数表达式的描述
        /// <summary>
        /// Each Regist method adds one entry, and this runs once per instance, so each of the six
        /// names is added exactly once.
        /// </summary>
        private void RegistFuncExpressionDescs()
        {
            RegistSum();
            RegistMax();
            RegistMin();
            RegistAverage();
            RegistCount();
            RegistRef();
        }

        private void RegistSum()
        {
            //所有的数字表达式都可以。此外，如果是单个单元格，不能是一个Boolea型表达式，Integer和Float类型表达式。
            FunctionExpressionDescription tempFnDesc = new FunctionExpressionDescription() { Name = "SUM", ArgsCount = -1 };
            // Only one argument rule, keyed 0, is registered here, even though ArgsCount is -1.
            FuncArgumentDescription arg0 = new FuncArgumentDescription() { Seq = 0 };
            InitFuncExpArgDescWithoutBool(arg0);
            InitFuncExpArgDescWithNumeric(arg0);
            tempFnDesc.ArgumentDescriptions.Add(arg0.Seq, arg0);

            RegistedDescripions.Add(tempFnDesc.Name, tempFnDesc);
        }
        private void RegistMax()
        {
            FunctionExpressionDescription tempFnDesc = new FunctionExpressionDescription() { Name = "MAX", ArgsCount = -1 };
            FuncArgumentDescription arg0 = new FuncArgumentDescription() { Seq = 0 };
            InitFuncExpArgDescWithoutBool(arg0);
            InitFuncExpArgDescWithNumeric(arg0);
            tempFnDesc.ArgumentDescriptions.Add(arg0.Seq, arg0);

            RegistedDescripions.Add(tempFnDesc.Name, tempFnDesc);
        }
        private void RegistMin()
        {
            FunctionExpressionDescription tempFnDesc = new FunctionExpressionDescription() { Name = "MIN", ArgsCount = -1 };
            FuncArgumentDescription arg0 = new FuncArgumentDescription() { Seq = 0 };
            InitFuncExpArgDescWithoutBool(arg0);
            InitFuncExpArgDescWithNumeric(arg0);
            tempFnDesc.ArgumentDescriptions.Add(arg0.Seq, arg0);

            RegistedDescripions.Add(tempFnDesc.Name, tempFnDesc);
        }
        private void RegistAverage()
        {
            FunctionExpressionDescription tempFnDesc = new FunctionExpressionDescription() { Name = "AVERAGE", ArgsCount = -1 };
            FuncArgumentDescription arg0 = new FuncArgumentDescription() { Seq = 0 };
            InitFuncExpArgDescWithoutBool(arg0);
            InitFuncExpArgDescWithNumeric(arg0);
            tempFnDesc.ArgumentDescriptions.Add(arg0.Seq, arg0);

            RegistedDescripions.Add(tempFnDesc.Name, tempFnDesc);
        }
        private void RegistCount()
        {
            FunctionExpressionDescription tempFnDesc = new FunctionExpressionDescription() { Name = "COUNT", ArgsCount = -1 };
            FuncArgumentDescription arg0 = new FuncArgumentDescription() { Seq = 0 };
            // COUNT skips InitFuncExpArgDescWithoutBool, so its argument has no unary ban and no
            // forbidden binary kinds. It also accepts String in addition to the Float and Integer
            // that the other aggregates allow.
            arg0.Types.Add(ValueExpressionType.Float);
            arg0.Types.Add(ValueExpressionType.Integer);
            arg0.Types.Add(ValueExpressionType.String);

            tempFnDesc.ArgumentDescriptions.Add(arg0.Seq, arg0);

            RegistedDescripions.Add(tempFnDesc.Name, tempFnDesc);
        }
        private void RegistRef()
        {
            // REF takes exactly two arguments, and their rules are keyed by Seq 1 and 2 rather
            // than 0 as in the aggregates, so lookups in ArgumentDescriptions must use those keys.
            // Both arguments accept only String value types.
            FunctionExpressionDescription tempFnDesc = new FunctionExpressionDescription() { Name = "REF", ArgsCount = 2 };

            //源对象表达式,有以下几种:
            //1. 常量表达式。包括：参数、单元格值 。不能为Boolean型表达式、Integer和Float类型表达式。
            FuncArgumentDescription arg0 = new FuncArgumentDescription() { Seq = 1 };
            InitFuncExpArgDescWithoutBool(arg0);
            InitFuncExpArgDescWithString(arg0);
            tempFnDesc.ArgumentDescriptions.Add(arg0.Seq, arg0);

            FuncArgumentDescription arg1 = new FuncArgumentDescription() { Seq = 2 };
            //2. 表字段常量表达式,不允许是Numeric,Boolean型表达式
            InitFuncExpArgDescWithoutBool(arg1);
            InitFuncExpArgDescWithString(arg1);
            tempFnDesc.ArgumentDescriptions.Add(arg1.Seq, arg1);

            RegistedDescripions.Add(tempFnDesc.Name, tempFnDesc);
        }

        /// <summary>
        /// Forbids eight binary kinds: And, Or and the six comparisons. It appends without
        /// clearing, so calling it twice on one argument would list each kind twice.
        /// </summary>
        private void InitFuncExpArgDescWithoutBool(FuncArgumentDescription tempArgDesc)
        {
            tempArgDesc.ForbitUnaryExpression = true;//不允许一元表达式，其他都允许 
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.And);//不允许二元表达式在这个参数表达式中,只有二元算数表达式在这个参数表达式中可以
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.Or);
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.Equal);
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.Greater);
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.GreaterOrEqual);
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.Lesser);
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.LesserOrEqual);
            tempArgDesc.ForbitBinaryExpressionType.Add(BinaryExpressionType.NotEqual);
        }


        /// <summary>
        /// Appends Float and Integer to the argument's allowed value types; it adds to any types
        /// already present rather than replacing them.
        /// </summary>
        private void InitFuncExpArgDescWithNumeric(FuncArgumentDescription tempArgDesc)
        {
            tempArgDesc.Types.Add(ValueExpressionType.Float);
            tempArgDesc.Types.Add(ValueExpressionType.Integer);
        }
        private void InitFuncExpArgDescWithString(FuncArgumentDescription tempArgDesc)
        {
            tempArgDesc.Types.Add(ValueExpressionType.String);
        }
        #endregion
    }

    public class FunctionExpressionDescription
    {
        string _name = string.Empty;
        int _argsCount;
        /// <summary>
        /// Keyed by each argument's Seq; adding two arguments with the same Seq throws
        /// ArgumentException.
        /// </summary>
        IDictionary<int, FuncArgumentDescription> _argumentDescriptions = new Dictionary<int, FuncArgumentDescription>();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 表达式的个数,如果没有限制，则为-1
        /// </summary>
        public int ArgsCount
        {
            get { return _argsCount; }
            set { _argsCount = value; }
        }

        public IDictionary<int, FuncArgumentDescription> ArgumentDescriptions
        {
            get
            {
                return _argumentDescriptions;
            }
        }

    }

    /// <summary>
    /// Every Forbit flag starts false and both binary-type lists start empty, so a new description
    /// forbids nothing until it is configured.
    /// </summary>
    public class FuncArgumentDescription
    {
        int _seq;

        bool _forbitValueExpression;
        IList<ValueExpressionType> _types = new List<ValueExpressionType>();

        bool _forbitReferenceExpression;
        bool _forbitReferenceRangeExpression;

        bool _forbitParameterExpression;

        bool _forbitUnaryExpression;

        bool _forbitBinaryExpression;
        /// <summary>
        /// AllowBinaryExpressionType is kept separately from the forbidden list, and the
        /// registrations in this class fill only the forbidden one.
        /// </summary>
        IList<BinaryExpressionType> _allowBinaryExpressionType = new List<BinaryExpressionType>();
        IList<BinaryExpressionType> _forbitBinaryExpressionType = new List<BinaryExpressionType>(); 

        bool _forbitFunctionExpression;

        public int Seq
        {
            get { return _seq; }
            set { _seq = value; }
        }

        public bool ForbitValueExpression
        {
            get { return _forbitValueExpression; }
            set { _forbitValueExpression = value; }
        }

        public IList<ValueExpressionType> Types
        {
            get
            {
                return _types;
            }
        }

        public bool ForbitReferenceExpression
        {
            get { return _forbitReferenceExpression; }
            set { _forbitReferenceExpression = value; }
        }

        public bool ForbitReferenceRangeExpression
        {
            get { return _forbitReferenceRangeExpression; }
            set { _forbitReferenceRangeExpression = value; }
        }

        public bool ForbitParameterExpression
        {
            get { return _forbitParameterExpression; }
            set { _forbitParameterExpression = value; }
        }

        public bool ForbitUnaryExpression
        {
            get { return _forbitUnaryExpression; }
            set { _forbitUnaryExpression = value; }
        }

        public bool ForbitBinaryExpression
        {
            get { return _forbitBinaryExpression; }
            set { _forbitBinaryExpression = value; }
        }

        public bool ForbitFunctionExpression
        {
            get { return _forbitFunctionExpression; }
            set { _forbitFunctionExpression = value; }
        }

        public IList<BinaryExpressionType> AllowBinaryExpressionType
        {
            get { return _allowBinaryExpressionType; }
        }

        public IList<BinaryExpressionType> ForbitBinaryExpressionType
        {
            get { return _forbitBinaryExpressionType;}
        }
    }
}
