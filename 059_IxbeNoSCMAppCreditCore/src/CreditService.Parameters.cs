/*
 * Loads the system parameter object named CRE_SystemParameter through ICommonService and reads one
 * of its fields as a case-insensitive on/off flag.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;

namespace IxbeNo.SCM.App.Credit.Core
{
    public partial class CreditService : ICreditService
    {
        private DynamicObject GetCreParameter(Context ctx)
        {
            ICommonService service = ServiceHelper.GetService<ICommonService >();
            return service.GetSystemParameterObject(ctx, 0L, "CRE_SystemParameter");
        }

        private bool IsStartCredit(DynamicObject creparamObj, string key)
        {
            // Starts as "false", so a null or empty parameter object makes the result false.
            string fieldValue = "false";
            if (!ObjectUtils.IsNullOrEmpty(creparamObj))
            {
                fieldValue = Convert.ToString(creparamObj[key]);
            }
            // "True" or "TRUE" also yield true. Any other field value yields false.
            return StringUtils.EqualsIgnoreCase(fieldValue, "true");
        }

    }
}
