/*
 * Carries the selection for a conversion: the selected list rows, the form id taken from the first
 * row, and empty lists of field keys and validators. The setters are private, so callers fill
 * those lists and cannot replace them.
 */
using Kingdee.BOS.Core.List;


using System.Collections.Generic;

using System.Linq;


namespace IxbeNo.Core.MFG.EntityHelper
{
    #region IxbeNo.Core.MFG.EntityHelper
    public class ConvertContext
    {

        /// <summary>
        /// 需要复制单据体值的字段集合
        /// </summary>
        public IList<string> FieldKeys { get; private set; }

        /// <summary>
        /// 转换字段验证集合
        /// </summary>
        
        public List<Kingdee.BOS.Core.Validation.AbstractValidator> Validators { get; private set; }


        //此上下文里的选择行
        public IEnumerable<ListSelectedRow> SelectedRows { get;private set; }
        //此上下文里的选择行来源单据的FormId
        public string SelectFormId { get; private set; }

        public ConvertContext(IEnumerable<ListSelectedRow> selectedRows)
        {
            this.FieldKeys = new List<string>();
            this.Validators = new List<Kingdee.BOS.Core.Validation.AbstractValidator>();
            this.SelectedRows = selectedRows;
            // SelectFormId is read once here, so it reflects only the first row at construction
            // time.
            this.SelectFormId = SetSelectFromId();
        }

        private string SetSelectFromId()
        {
            if (SelectedRows != null)
            {
                var firstRow = SelectedRows.FirstOrDefault();
                // The pattern is a null test, so an empty selection, whose FirstOrDefault is null,
                // also yields null.
                if (firstRow is object)
                    return firstRow.FormID;
                else return null;
            }
            return null;
        }
    }
    #endregion    
}
