/*
 * Serializable description of a website: name, physical path, bindings, virtual directories and
 * type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    [Serializable()]
    [DataContract()]
    public class WebSiteInfo
    {
        public WebSiteInfo()
        {
            Type = VDType.None;
        }
        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public string PhysicalPath { get; set; }

        /// <summary>
        /// The constructor creates neither list, so BindingInfors and VirtualDirs are null until
        /// assigned.
        /// </summary>
        [DataMember()]
        public List<SiteBindingInfor> BindingInfors { get; set; }

        [DataMember()]
        public List<VirtualDirectoryInfo> VirtualDirs { get; set; }

        [DataMember()]
        public VDType Type { get; set; }

        /// <summary>
        /// Copies only Name and Type. PhysicalPath, bindings and virtual directories stay null in
        /// the copy and are not shared with the original.
        /// </summary>
        public WebSiteInfo CopyPrimitiveTo()
        {
            return new WebSiteInfo()
            {
                Name = Name,
                Type = Type
            };
        }
    }
}
