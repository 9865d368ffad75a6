/*
 * Describes a mobile light app by id, display name and public account credentials, and exposes a
 * fixed catalogue of four such apps whose names are loaded as SCM subsystem resource strings.
 */
using System.Collections.Generic;
using Kingdee.BOS.Resource;

namespace IxbeNo.Core.SCM.Mobile
{
    public class SCMLightApp
    {
        public string AppId { get; set; }
        public string AppName { get; set; }
        public string PublicAccount { get; set; }
        public string PublicAccountKey { get; set; }
        /// <summary>
        /// Every read builds a fresh list of four new instances, so a caller may edit or reorder
        /// the result without affecting later reads, and each read loads the resource strings
        /// again.
        /// </summary>
        public static List<SCMLightApp> SystemLightApps
        {
            get
            {
                return new List<SCMLightApp>()
                {
                    new SCMLightApp()
                    {
                        // AppName is resolved through ResManager.LoadKDString from the inline
                        // text, a resource id and the SCM subsystem, and the other three entries
                        // follow the same pattern with their own resource ids.
                        AppId="YOUR_APP_ID_1",
                        AppName=ResManager.LoadKDString("Cloud移动销售Pro","002405000008212",SubSystemType.SCM),
                        PublicAccount="YOUR_PUBLIC_ACCOUNT_1",
                        PublicAccountKey= "YOUR_PUBLIC_ACCOUNT_KEY_1"
                    },
                    new SCMLightApp()
                    {
                         AppId="YOUR_APP_ID_2",
                        AppName=ResManager.LoadKDString("Cloud移动销售","002405000008213",SubSystemType.SCM),
                        PublicAccount="YOUR_PUBLIC_ACCOUNT_2",
                        PublicAccountKey= "YOUR_PUBLIC_ACCOUNT_KEY_2"
                    },
                    new SCMLightApp()
                    {
                       AppId="YOUR_APP_ID_3",
                        AppName=ResManager.LoadKDString("Cloud库存查询","002405000008214",SubSystemType.SCM),
                        PublicAccount="YOUR_PUBLIC_ACCOUNT_3",
                        PublicAccountKey= "YOUR_PUBLIC_ACCOUNT_KEY_3"
                    },
                    new SCMLightApp()
                    {
                        AppId="YOUR_APP_ID_4",
                        AppName=ResManager.LoadKDString("Cloud经营分析","002405000008215",SubSystemType.SCM),
                        PublicAccount="YOUR_PUBLIC_ACCOUNT_4",
                        PublicAccountKey= "YOUR_PUBLIC_ACCOUNT_KEY_4"
                    }
                };
            }
        }
    }
}
