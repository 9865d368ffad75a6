/*
 * Serializable description of one virtual directory, with name, display name, type and physical
 * path, as listed in WebSiteInfo.VirtualDirs.
 */
using System;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 虚拟目录
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class VirtualDirectoryInfo
    {
        public VirtualDirectoryInfo()
        {
            // Type is set explicitly, so a new instance, including one made by CopyPrimitiveTo
            // before its initializer runs, starts as VDType.None.
            Type = VDType.None;
        }
        /// <summary>
        /// 虚拟目录名称
        /// </summary>
        [DataMember()]
        public string Name { get; set; }

        /// <summary>
        /// 虚拟目录路径
        /// </summary>
        [DataMember()]
        public string DisplayName { get; set; }

        /// <summary>
        /// 虚拟目录类型
        /// </summary>
        [DataMember()]
        public VDType Type { get; set; }
        /// <summary>
        /// 物理路径
        /// </summary>
        [DataMember()]
        public string PhysicalPath { get; set; }
        /// <summary>
        /// Copies only Name, Type and DisplayName. PhysicalPath is not carried over and stays null
        /// in the new object.
        /// </summary>
        public VirtualDirectoryInfo CopyPrimitiveTo()
        {
            return new VirtualDirectoryInfo()
            {
                Name = Name,
                Type = Type,
                DisplayName = DisplayName
            };
        }
    }

}
