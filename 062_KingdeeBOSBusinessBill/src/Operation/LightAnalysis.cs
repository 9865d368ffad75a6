/*
 * Opens the light analysis form whose show parameter LightAnalysisServiceHelper builds from the
 * current view, returning true. Any exception is logged under "LightAnalysis", its message is
 * shown as a warning, and false is returned.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class LightAnalysis : AbstractFormOperation
    {

        public override IFormOperation GetNewInstance()
        {
            return new LightAnalysis();
        }

        protected override bool ExecuteOperation()
        {
            try
            {
                var showParameter = LightAnalysisServiceHelper.GetQingFormShowParameter(this.View);
                View.ShowForm(showParameter);
                return true;
            }
            catch (System.Exception ex)
            {
                // The exception's message is both logged and shown to the user as is.
                Logger.Error("LightAnalysis", ex.Message, ex);
                this.View.ShowWarnningMessage(ex.Message);
                return false;
            }
        }



    }
}
