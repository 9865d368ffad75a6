/*
 * Serializable virtual directory record, plus the VDType enum it shares with SiteInfor and an
 * internal identity enum.
 */
using System;

namespace Kingdee.BOS.MC.ServiceFacade.BrariRia
{
    [Serializable]
    public class VirtualDirectoryInfo
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string PhysicalPath { get; set; }

        public VDType Type { get; set; }
    }

    [Serializable]
    internal enum AppPoolIdentityType
    {
        LocalSystem,
        LocalService,
        NetworkService,
        SpecificUser,
        ApplicationPoolIdentity
    }

    [Serializable]
    public enum VDType
    {
        /// <summary>
        /// None is the default value, so an unassigned Type reads as None.
        /// </summary>
        None,
        Business,
        Management,
        ClickOnce
    }
}
