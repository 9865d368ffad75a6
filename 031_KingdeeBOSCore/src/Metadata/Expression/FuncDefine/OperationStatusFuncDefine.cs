/*
 * Exposes a parameterless function to expression evaluation that returns the open status of the
 * current form as text. One of the factory methods wraps a context and an evaluation object in a
 * new instance. GetFuncDefine then returns a delegate bound to that instance. Calling the delegate
 * reads the "ActiveObject" row from the dictionary, follows the row's model to its open parameter,
 * and converts Status to a string.
 */
using Kingdee.BOS.Core.DependencyRules;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
    [System.Serializable]
    public class OperationStatusFuncDefine : AbstractFuncDefine
    {
        public OperationStatusFuncDefine()
        {

        }

        public OperationStatusFuncDefine(object obj)
        {
            this.m_obj = obj;
        }

        public OperationStatusFuncDefine(Context ctx, object obj)
        {
            this.m_ctx = ctx;
            this.m_obj = obj;
        }

        public OperationStatusFuncDefine(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
        {
            this.m_ctx = ctx;
            this.m_objV2 = obj;
        }

        private string GetOperationStatus()
        {
            // The dictionary from the V2 constructor wins; otherwise the plain object must itself
            // be a string-keyed dictionary.
            System.Collections.Generic.IDictionary<string, object> dictionary = null;
            if (this.m_objV2 != null)
            {
                dictionary = this.m_objV2;
            }
            else
            {
                dictionary = this.m_obj as System.Collections.Generic.IDictionary<string, object>;
            }
            // Indexing a dictionary that lacks "ActiveObject" throws KeyNotFoundException instead
            // of returning null.
            IBOSDynamicRow iBOSDynamicRow = dictionary["ActiveObject"] as IBOSDynamicRow;
            Kingdee.BOS.Core.DynamicForm.IDynamicFormModel model = iBOSDynamicRow.Model;
            return model.OpenParameter.Status.ToString();
        }

        /// <summary>
        /// Returns a delegate, not a value, so the status is read each time the evaluator invokes
        /// it.
        /// </summary>
        public override object GetFuncDefine()
        {
            System.Func<string> result;
            result = new System.Func<string>(this.GetOperationStatus);
            return result;
        }

        public override IFuncDefine GetFunctionDefine(Context ctx, object dyObj)
        {
            return new OperationStatusFuncDefine(ctx, dyObj);
        }

        public override IFuncDefine GetFunctionDefineV2(Context ctx, System.Collections.Generic.IDictionary<string, object> obj)
        {
            return new OperationStatusFuncDefine(ctx, obj);
        }
    }
}
