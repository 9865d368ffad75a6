/*
 * Defines a generic key, name and details container for mobile expense settings, and builds the
 * default list of switches. GetMobileERConfigs always adds the auto-draft switch, and adds the AI
 * switch only when the current thread culture has LCID 2052. Both switches start turned on.
 */
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Core.Mobile;
using System;
using System.Collections.Generic;
namespace IxbeNo.FIN.Core.Object.ER
{
    public class MobileERConfig<T>
    {
        public string Key { get; set; }

        public string Name { get; set; }

        public T Details { get; set; }
    }

    public class MobileERConfig : MobileERConfig<object>
    {
        public static List<MobileERConfig> GetMobileERConfigs()
        {
            var configList = new List<MobileERConfig>();
            // This one detail object is shared by both entries, so changing its Value through one
            // entry also changes it for the other.
            var detail = new MobileERConfigDetail<Boolean>();
            detail.Type = FINMobileEnums.ERConfigType.SWITCH;
            detail.Value = true;
            configList.Add(new MobileERConfig()
            {
                Key = MobileERConfigConst.AutoDraft,
                Name = ResManager.LoadKDString("录单自动暂存", "0032939000021856", SubSystemType.FIN),
                Details = detail
            });
            // The check reads CurrentCulture, not CurrentUICulture, so it follows the thread's
            // formatting culture.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.LCID == 2052)
            {
                configList.Add(new MobileERConfig()
                {
                    Key = MobileERConfigConst.EnableAI,
                    Name = ResManager.LoadKDString("启用小K", "0032939000023015", SubSystemType.FIN),
                    Details = detail
                });
            }
            return configList;
        }
    }

    public class MobileERConfigDetail<T>
    {
        public FINMobileEnums.ERConfigType Type { get; set; }

        public T Value { get; set; }
    }
}
