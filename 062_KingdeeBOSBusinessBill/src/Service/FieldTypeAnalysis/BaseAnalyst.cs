/*
 * Holds the context, view, data row and value that field analysts read; AmountFieldAnalyst uses
 * Context and DataValue.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Business.Bill.Service.FieldTypeAnalysis
{
    public class BaseAnalyst
    {
        public Context Context { get; set; }

        public Kingdee.BOS.Core.DynamicForm.IDynamicFormView View { get; set; }

        public DynamicObject DataRow { get; set; }

        public object DataValue { get; set; }
    }
}
