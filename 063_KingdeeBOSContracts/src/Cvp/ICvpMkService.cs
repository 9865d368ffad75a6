/*
 * Declares saving and reading CVP mk schemes, field settings and field mk types, and fetching a
 * rule by mk type.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Cvp.Mk;

namespace Kingdee.BOS.Contracts.Cvp
{
    public interface ICvpMkService
    {
        bool SaveMkScheme(Context ctx, List<CvpMkSchemeSetting> settings);

        bool SaveMkFieldSet(Context ctx, CvpMkFieldSetting setting);

        bool SaveFieldMkType(Context ctx, Dictionary<string, string> setDictionary);

        List<CvpMkSchemeInfo> GetMkScheme(Context ctx, string formId);

        CvpMkRuleInfo GetMkRule(Context ctx, string mkType);
    }
}
