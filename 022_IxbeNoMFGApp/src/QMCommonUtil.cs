/*
 * Rewrites a suffixed key property on each entry so it matches the entry's analysis method. For
 * every index i, the property named combineProps[i] + "Key" is set to combineKeys[i] plus "Q", "B"
 * or "T" for the qualitative, arithmetic and geography-fill methods.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;

namespace IxbeNo.MFG.App
{
    public static class QMCommonUtil
    {
        public static void SetCombineKeyInEntity(Context ctx, IEnumerable<DynamicObject> entrys,string[] combineKeys,string[] combineProps)
        {
            foreach (var entry in entrys)
            {
                for(int i =0 ; i < combineProps.Length; i++)
                {
                    // The analysis method is read again for each pair, and a missing value becomes
                    // 0 before the cast to the enum.
                    var analysisMethod = (Enums.Enu_QM_AnalysisMethod)entry.GetDynamicObjectItemValue<int>("AnalysisMethod",0);
                    var key = entry.GetDynamicObjectItemValue<string>(combineProps[i] + "Key", null);
                    // combineKeys and combineProps are paired by index, so combineKeys needs at
                    // least as many items as combineProps. A key that already equals the target,
                    // ignoring case, is left alone, and any other analysis method leaves the key
                    // unchanged. Example: combineKeys[i] "AB" with the Arithmetic method gives
                    // "ABB".
                    if((analysisMethod == Enums.Enu_QM_AnalysisMethod.Qualitative) && !key.EqualsIgnoreCase(combineKeys[i] + "Q"))
                    {
                        entry.SetDynamicObjectItemValue(combineProps[i] + "Key", combineKeys[i] + "Q"); 
                    }
                    else if(analysisMethod == Enums.Enu_QM_AnalysisMethod.Arithmetic && !key.EqualsIgnoreCase(combineKeys[i] + "B"))
                    {
                        entry.SetDynamicObjectItemValue(combineProps[i] + "Key", combineKeys[i] + "B"); 
                    }
                    else if(analysisMethod == Enums.Enu_QM_AnalysisMethod.GeographyFill && !key.EqualsIgnoreCase(combineKeys[i] + "T"))
                    {
                        entry.SetDynamicObjectItemValue(combineProps[i] + "Key", combineKeys[i] + "T"); 
                    }
                }
            }
        }
    }
}
