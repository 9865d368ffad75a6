/*
 * Concrete form business service whose factory override returns a new instance of this class.
 */
using IxbeNo.Core.MFG.BizService;
using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public class DefaultFormBusinessService : AbstractMfgDynForgaldeRo
	{
		public override IFormBusinessSercice GetNewInstance()
		{
			// Each call builds a new object instead of returning the current one.
			return new DefaultFormBusinessService();
		}
	}
}
