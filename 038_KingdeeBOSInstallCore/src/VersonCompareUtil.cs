/*
 * Orders a package version against the version already applied in a data center.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 包版本比较
    /// </summary>
    public static class VersonCompareUtil
    {
        /// <summary>
        /// 包的版本与数据中心已应用的版本比较：小于0为更旧，0为相同，大于0为更新（null最旧）
        /// </summary>
        public static int CompareVersion(Version pkgVersion, Version dbVersion, bool isFromKingdee)
        {
            // Version compares Major, Minor, Build and Revision, and a missing part counts as
            // lower, so 1.2 sorts before 1.2.0. For example, 8.0.1 against 8.0.0 gives a positive
            // result.
            return Comparer<Version>.Default.Compare(pkgVersion, dbVersion);
        }
    }
}
