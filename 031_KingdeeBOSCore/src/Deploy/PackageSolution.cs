/*
 * Groups a license solution's name and path with its delivery packages. The constructor starts
 * PackageList empty, so packages can be added without a null check, though the setter still allows
 * replacing the list.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 授权许可
    /// </summary>
    [Serializable]
    public class PackageSolution
    {
        public PackageSolution()
        {
            PackageList = new List<CustomPackage>();
        }

        /// <summary>
        /// 授权许可名称
        /// </summary>
        public string PackageSlnName { set; get; }

        /// <summary>
        /// 授权许可路径
        /// </summary>
        public string PackageSlnPath { set; get; }

        /// <summary>
        /// 交付包列表
        /// </summary>
        public List<CustomPackage> PackageList {set;get;}

    }
}
