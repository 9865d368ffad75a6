/*
 * Loads form metadata by id through the application metadata service, passing true as its third
 * argument, and returns it as FormMetadata or null; SetFormMeataToCache loads every listed id and
 * discards the results.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;

namespace IxbeNo.MFG.App
{
    public static class AppMetadataContext
    {
        public static FormMetadata LoadWithNoVerCheck(Context ctx, string formId)
        {
            var obj = AppServiceContext.MetadataService.Load(ctx, formId, true);
            return obj as FormMetadata;
        }

        public static void ClearMetadataCache()
        { 
        }

        public static void SetFormMeataToCache(Context ctx, List<string> lstFormid)
        {
            foreach (var formid in lstFormid)
            { 
                LoadWithNoVerCheck(ctx, formid);
            }
        }

    }
}
