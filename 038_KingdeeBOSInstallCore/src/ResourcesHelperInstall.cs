/*
 * Chooses a localized ResourceManager from a Windows locale ID and looks up UI strings through it.
 * The base class maps LCID 1033 to the manager from GetENResourceManager, 2052 to
 * GetCHSResourceManager and 3076 to GetCHTResourceManager. Any other ID falls back to English.
 * ResourcesHelperInstall supplies the three managers and a lazily created shared instance.
 */
using System.Configuration;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading;

using Kingdee.BOS.Install.Core.Resources;

namespace Kingdee.BOS.Install.Core
{
    public abstract class ResourcesBaseHelperInStall
    {
        protected abstract ResourceManager GetCHSResourceManager();

        protected abstract ResourceManager GetCHTResourceManager();

        protected abstract ResourceManager GetENResourceManager();

        public virtual ResourceManager GetResourceManager()
        {
            return GetResourceManager(CurrentUICulture);
        }

        /// <summary>
        /// Reading this property has a side effect. When the LCID app setting exists, it replaces
        /// the thread's LCID and sets both the current thread's UI culture and formatting culture
        /// to it, so later culture-sensitive code on that thread changes too. A non-numeric setting
        /// makes int.Parse throw.
        /// </summary>
        internal static int CurrentUICulture
        {
            get
            {
                int lcid = Thread.CurrentThread.CurrentUICulture.LCID;

                if (ConfigurationManager.AppSettings.Get("LCID") != null)
                {
                    lcid = int.Parse(ConfigurationManager.AppSettings.Get("LCID"));
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(lcid);
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(lcid);
                }
                return lcid;
            }
        }

        public virtual ResourceManager GetResourceManager(int lcID)
        {
            int num = lcID;
            switch (num)
            {
                case 1033:
                    return this.GetENResourceManager();

                case 2052:
                    return this.GetCHSResourceManager();

                case 3076:
                    return this.GetCHTResourceManager();
            }
            // Any unlisted ID, for example 1028, lands here and gets English.
            return this.GetENResourceManager();
        }

        /// <summary>
        /// When the lookup finds nothing or an empty string, the key itself is returned, so a
        /// missing translation shows the key instead of blank text.
        /// </summary>
        public string ReadRes(string resKey)
        {
            string resString = GetResourceManager().GetString(resKey);
            if (string.IsNullOrEmpty(resString))
            {
                return resKey;
            }
            return resString;
        }
    }

    public class ResourcesHelperInstall : ResourcesBaseHelperInStall
    {
        private static ResourcesHelperInstall helper = null;

        protected override ResourceManager GetCHSResourceManager()
        {
            return Resources.Resource.ResourceManager;
        }

        protected override ResourceManager GetCHTResourceManager()
        {
            return Resource_zh_TW.ResourceManager;
        }

        protected override ResourceManager GetENResourceManager()
        {
            return Resource_en_US.ResourceManager;
        }

        /// <summary>
        /// Created on the first call and reused afterwards; the class keeps no per-instance state.
        /// </summary>
        public static ResourcesHelperInstall GetInstance()
        {
            if (helper == null)
            {
                helper = new ResourcesHelperInstall();
            }
            return helper;
        }
    }
}
