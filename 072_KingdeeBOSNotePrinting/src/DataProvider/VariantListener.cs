/*
 * Supplies print-variable values from the Context given at construction: the current user name,
 * the current local time, or the current organization name.
 */
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    public class VariantListener : IPrintVariantListener
    {

        private Context context;

        public VariantListener(Context context)
        {
            this.context = context;
        }

        public string RequestVar(string type, string varName)
        {
            string result = String.Empty;
            // Names are matched exactly and case-sensitively; any other name returns an empty
            // string.
            if (String.Equals(varName, "currentuser"))
                result = context.UserName;
            if (String.Equals(varName, "now()"))
                result = DateTime.Now.ToString();
            if (String.Equals(varName, "currentorganization"))
                result = context.CurrentOrganizationInfo.Name;
            return result;
        }

    }
}
