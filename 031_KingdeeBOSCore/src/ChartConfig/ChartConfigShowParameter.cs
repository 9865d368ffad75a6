/*
 * Adds the chart configuration form type to the web parameters after the base class has built
 * them.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.ChartConfig
{
    public class ChartConfigShowParameter:DynamicFormShowParameter
    {
        override public JSONObject CreateWebParams()
        {
           JSONObject initeParam=base.CreateWebParams();
           initeParam.Put(FormConst.FORM_Type,"chartconfig");
           return initeParam;
        }
    }
}
