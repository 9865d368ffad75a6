/*
 * Declares two CheckRuleForBackData overloads: a date-valued check that returns a string, and a
 * rule-id check that returns a bool.
 */
using System;

namespace Kingdee.BOS.Contracts.BillCodeRule
{
    public interface IBillNoRuleService
    {
        String CheckRuleForBackData(Context ctx, String formId, String fieldKey, DateTime value);

        bool CheckRuleForBackData(Context ctx, String formId,String ruleId, String fieldKey);
    }
}
