/*
 * Reads the product version from the file version of Kingdee.BOS.CloudEdition.dll. It checks the
 * private bin path first, then the application base, then the base directory, and the first file
 * that exists wins. GetProductVersion caches its result in a static field. GetProductVersionDesc
 * recomputes on every call: it prefers the assembly description of the ProductEdition type unless
 * configuration selects v1. Both return "*.*.*.*" when nothing usable is found.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.Util
{
    public static class ProductVersionUtils
    {
        private const string MAIN_VERSION_FILE_NAME = "Kingdee.BOS.CloudEdition.dll";

        /// <summary>
        /// Holds either the real version or the placeholder. Because the placeholder is cached too,
        /// a file missing at the first call is never looked for again while the process runs.
        /// </summary>
        private static string _productVersion;

        public static string GetProductVersion()
        {
            if (string.IsNullOrEmpty(_productVersion))
            {

                string pvn = GetProductVersionFromFile();
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pvn))
                {
                    pvn = "*.*.*.*";
                }
                _productVersion = pvn;
            }
            return _productVersion;
        }

        public static string GetProductVersionDesc()
        {
            var pvn = GetProductVersionDescFromFile();
            // The description lookup runs first, but the setting value "v1" replaces its result
            // with the plain file version.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_cloudVersionModelVer") == "v1")
            {
                pvn = GetProductVersionFromFile();
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pvn))
            {
                return "*.*.*.*";
            }
            return pvn;
        }

        private static string GetProductVersionFromFile()
        {
            string dllFilePath = "";
            // The three locations are tried in a fixed order, and the first file that exists
            // decides the result even if a later location holds a different version.
            if (AppDomain.CurrentDomain.SetupInformation.PrivateBinPath != null)
            {
                dllFilePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.PrivateBinPath, MAIN_VERSION_FILE_NAME);
                if (File.Exists(dllFilePath))
                {
                    return FileVersionInfo.GetVersionInfo(dllFilePath).FileVersion;
                }
            }
            if (AppDomain.CurrentDomain.SetupInformation.ApplicationBase != null)
            {
                dllFilePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, MAIN_VERSION_FILE_NAME);
                if (File.Exists(dllFilePath))
                {
                    return FileVersionInfo.GetVersionInfo(dllFilePath).FileVersion;
                }
            }
            dllFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MAIN_VERSION_FILE_NAME);
            if (File.Exists(dllFilePath))
            {
                return FileVersionInfo.GetVersionInfo(dllFilePath).FileVersion;
            }
            // Callers turn this empty result into the "*.*.*.*" placeholder.
            return string.Empty;
        }

        private static string GetProductVersionDescFromFile()
        {
            // Returns null rather than throwing when the CloudEdition assembly cannot be loaded,
            // and each missing step here falls back to the file version.
            var productEditionType = Type.GetType("Kingdee.BOS.CloudEdition.ProductEdition,Kingdee.BOS.CloudEdition");
            if (productEditionType == null)
            {
                return GetProductVersionFromFile();
            }
            var assembly = productEditionType.Assembly;
            var attribute = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true).FirstOrDefault();
            if (attribute == null)
            {
                return GetProductVersionFromFile();
            }
            var description = (attribute as AssemblyDescriptionAttribute).Description;
            // An empty description also falls back, so a build without an AssemblyDescription
            // still reports its numeric version.
            if (StringUtils.IsEmpty(description))
            {
                return GetProductVersionFromFile();
            }
            return description;
        }
    }
}
