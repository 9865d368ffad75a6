/*
 * Turns a formula string into an evaluable expression and computes its value. Init rejects blank
 * text and any backslash, then runs the ANTLR lexer and parser to get a CommonTree. From that tree
 * it builds two views: a BaseExpression object tree and an ExpressionTree. Building the object
 * tree reports each reference name into References and each function node into ListFunctions.
 * Evaluate makes a fresh ExpressionEvaluator, hands it the function provider, the
 * EvaluateParameter handlers and the ReferenceValues dictionary, fills that dictionary from
 * ReferenceValueProvider, and visits the object tree. Validate is a static check that parses
 * without building anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using ExpressionParser = Kingdee.BOS.MeldaRo.ExpressionParser;
using Kingdee.BOS.MeldaRo.Parser;
using Kingdee.BOS.MeldaRo.Exceptions;
using Kingdee.BOS.Resource;
using Kingdee.BOS.SyveDor.Interfaces;

namespace Kingdee.BOS.SyveDor.Expressions
{
    [Serializable]
    public class Expression : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once by Init from the parse; Evaluate visits it with a new ExpressionEvaluator on
        /// each call.
        /// </summary>
        private BaseExpression _parsedExpression;

        /// <summary>
        /// Created empty in Init and filled by BaseExpression.Create with the function nodes it
        /// meets while building the object tree.
        /// </summary>
        List<FunctionExpression> _listFunctions;

        private String _R1C1Name;

        private int _SheetIndex;


        public string R1C1Name
        {
            get { return _R1C1Name; }
            set { _R1C1Name = value; }
        }


        public List<FunctionExpression> ListFunctions
        {
            get { return _listFunctions; }
        }

        public BaseExpression ParsedExpression
        {
            get { return _parsedExpression; }
            private set { _parsedExpression = value; }
        }

        public ExpressionTree ParsedTree
        {
            get;
            private set;
        }

        public Expression(String expr)
        {
            IFunctionProvider prv = new FunctionsProvider();
            Init(expr, prv, null);
        }

        public Expression(String expr, IFunctionProvider functionProvider)
        {
            Init(expr, functionProvider, null);
        }

        public Expression(String expr, IFunctionProvider functionProvider, IReferenceValueProvider refValProvider)
        {
            Init(expr, functionProvider, refValProvider);
        }

        private void Init(String expr, IFunctionProvider functionProvider, IReferenceValueProvider refValProvider)
        {
            if (string.IsNullOrWhiteSpace(expr))
            {
                throw new ArgumentException(ResManager.LoadKDString("公式不能为空。", "002410000008863", SubSystemType.REPORT), "expr");
            }

            // Backslashes are refused before lexing and reported in the same wrapped message
            // format as a parse failure, so a formula such as A1\B1 fails here rather than in the
            // lexer.
            if (expr.Contains("\\"))
            {
                throw new KDBusinessException("", string.Format(ResManager.LoadKDString("公式{0}解析失败，详细原因：{1}", "002410030044145", SubSystemType.REPORT), expr, "no viable alternative at character '\\'"));
            }

            // A set, so a formula such as A1+A1 records A1 once, and PopulateParameters asks the
            // provider for it only once.
            References = new HashSet<String>();
            ReferenceValues = new Dictionary<string, object>();
            FunctionsProvider = functionProvider;
            ReferenceValueProvider = refValProvider;
            ExpressionText = expr;

            _listFunctions = new List<FunctionExpression>();
            CommonTree tree;
            try
            {
                ExpressionLexer lexer = new ExpressionLexer(new ANTLRStringStream(expr));
                ExpressionParser parser = new ExpressionParser(new CommonTokenStream(lexer));
                // Parse turns parser-reported errors into a ParseException. The catch below wraps
                // that, and any other failure, into a KDBusinessException that carries the formula
                // text and the inner message.
                tree = Parse(parser);
            }
            catch (Exception ex)
            {
                throw new KDBusinessException("", string.Format(ResManager.LoadKDString("公式{0}解析失败，详细原因：{1} {2}", "002410000008864", SubSystemType.REPORT), expr, ex.Message, ""));
            }

            // The callback adds the name of each reference node met while the object tree is
            // built.
            ParsedExpression = BaseExpression.Create(tree, (p) => { References.Add(p.Name); }, _listFunctions);

            ParsedTree = ExpressionTree.Create(tree);
        }

        public IFunctionProvider FunctionsProvider
        {
            get;
            set;
        }

        public IReferenceValueProvider ReferenceValueProvider
        {
            get;
            set;
        }

        public string ExpressionText
        {
            get;
            private set;
        }

        public HashSet<string> References
        {
            get;
            private set;
        }

        public IDictionary<string, object> ReferenceValues
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EvaluateParameterHandler EvaluateParameter;

        /// <summary>
        /// Unlike the constructor, this returns false for errors the parser records, while
        /// exceptions surface as ParseException. Blank text and backslashes are not checked here.
        /// </summary>
        public static bool Validate(string expression)
        {
            ExpressionLexer lexer = new ExpressionLexer(new ANTLRStringStream(expression));
            ExpressionParser parser = new ExpressionParser(new CommonTokenStream(lexer));

            try
            {
                parser.Expression();
                if (parser.HasError)
                {
                    return false;
                }
                return true;
            }
            catch (ParseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The parser records syntax errors in HasError instead of throwing. The flag is therefore
        /// checked after Expression() and turned into a ParseException carrying the error message
        /// and position.
        /// </summary>
        private CommonTree Parse(ExtendedParserBase parser)
        {
            try
            {
                var exp = parser.Expression();
                var tree = exp.Tree;
                if (parser.HasError)
                {
                    throw new ParseException(parser.ErrorMessage + " " + parser.ErrorPosition);
                }
                return tree;
            }
            catch (ParseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ParseException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Each call builds a new evaluator and subscribes whichever EvaluateParameter handlers are
        /// attached at that moment.
        /// </summary>
        public object Evaluate()
        {
            var visitor = new ExpressionEvaluator();
            visitor.FunctionProvider = this.FunctionsProvider;
            visitor.EvaluateParameter += EvaluateParameter;
            // The evaluator gets the same dictionary instance, so it reads the values
            // PopulateParameters writes on the next line.
            visitor.References = this.ReferenceValues;
            PopulateParameters(ReferenceValueProvider);
            ParsedExpression.Accept(visitor);
            return visitor.Result;
        }

        /// <summary>
        /// Overwrites the entry for each collected reference with the provider's current value. The
        /// provider must be non-null whenever the formula has references.
        /// </summary>
        public void PopulateParameters(IReferenceValueProvider provider)
        {
            foreach (var reference in References)
            {
                ReferenceValues[reference] = provider.GetValue(reference);

            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
