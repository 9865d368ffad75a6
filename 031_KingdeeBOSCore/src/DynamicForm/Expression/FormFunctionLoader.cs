/*
 * Holds a form model and an integer, both given to the constructor. ParseFunction splits an
 * expression into parts with the shared ExpressionParser and returns null when no parts come back.
 */
using Kingdee.BOS.Core.DynamicForm.Function;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Expression;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.Expression
{
    /// <summary>
    /// Internal to its assembly; unlike AbstractFunctionLoader, it does not implement
    /// IFunctionLoader.
    /// </summary>
    class FormFunctionLoader
    {
        private const string FUNC_GETSELECTEDROW = "getSelectedRow";
        private const string FUNC_AppendFilter = "appendFilter";
        private const string FUNC_GETCUSTOMPARAMETER = "getCustomParameter";
        IDynamicFormModel iDynamicFormModel;
        private int p;
        public FormFunctionLoader(IDynamicFormModel iDynamicFormModel, int p)
        {
            this.iDynamicFormModel = iDynamicFormModel;
            this.p = p;
        }
        internal IFunction ParseFunction(string expr)
        {
            string[] funs = ExpressionParser.getInstance().ParseFunction(expr);
            if(funs.Length==0)
            {
                return null;
            }
            IFunction function = null;
            return function;
        }
    }
    }
