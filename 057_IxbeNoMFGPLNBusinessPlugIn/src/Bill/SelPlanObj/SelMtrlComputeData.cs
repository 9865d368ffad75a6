/*
 * Reuses the material lookup list that SelMaterialData builds by passing the view to its
 * constructor. OnSelCompleted is overridden with an empty body, so a finished selection writes
 * nothing back.
 */
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm;


namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SelPlanObj
{
    /// <summary>
    /// 物料源
    /// </summary>
    internal class SelMtrlComputeData : SelMaterialData
    {
        /// <summary>
        /// 构造物料选择
        /// </summary>
        /// <param name="view"></param>
        public SelMtrlComputeData(IDynamicFormView view)
            : base(view)
        {
 
        }

        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
          
        }
    }
}
