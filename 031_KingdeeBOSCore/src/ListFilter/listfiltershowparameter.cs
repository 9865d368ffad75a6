/*
 * Filter show parameter for list filters that overwrites the form type in the base web parameters
 * with formType. formType defaults to the list filter form type, and subclasses can change it.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.ListFilter
{
    public class ListFilterShowParameter : FilterShowParameter
    {
        protected string formType = FormConst.FORMTYPE_LISTFILTER;

        public override JSONObject CreateWebParams()
        {
            JSONObject jsonObj = base.CreateWebParams();
            jsonObj.Put(FormConst.FORM_Type, formType);
            return jsonObj; 
        }
    }
}
