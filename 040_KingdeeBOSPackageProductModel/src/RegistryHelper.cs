/*
 * Thin wrapper over Windows registry access. A static constructor picks the 64-bit registry view
 * on 64-bit Windows and the 32-bit view otherwise. The overloads without a view argument use that
 * view, so they reach the same node whatever the process bitness. The hive base key is opened
 * afresh on every call, and no key handle is kept between calls.
 */
using Microsoft.Win32;
using System;

namespace Kingdee.BOS.Package.ProductModel
{
    public class RegistryHelper
    {
        /// <summary>
        /// Set once by the static constructor and only read afterwards.
        /// </summary>
        private static RegistryView view;

        static RegistryHelper()
        {
            view = RegistryView.Registry32;
            if (Environment.Is64BitOperatingSystem)
            {
                view = RegistryView.Registry64;
            }
            else
            {
                view = RegistryView.Registry32;
            }
        }

        /// <summary>
        /// True when the subkey opens for reading; a missing subkey gives false.
        /// </summary>
        public static bool ExistSubKey(RegistryHive key, string subkey)
        {
            using (RegistryKey key2 = RegistryKey.OpenBaseKey(key, view))
            {
                return (key2.OpenSubKey(subkey) != null);
            }
        }

        /// <summary>
        /// Creates the subkey, including missing parent keys, or opens it if present; returns true
        /// whenever no exception is thrown.
        /// </summary>
        public static bool CreateSubKey(RegistryHive key, string subkey)
        {
            using (RegistryKey registry = RegistryKey.OpenBaseKey(key, view))
            {
                registry.CreateSubKey(subkey);
            }
            return true;
        }

        public static T Read<T>(RegistryHive key, string subkey, string KeyName, Func<object, T> reader)
        {
            return Read<T>(key, view, subkey, KeyName, reader);
        }

        /// <summary>
        /// Returns default(T) when either the subkey or the named value is missing. Otherwise
        /// reader converts the raw registry object; for example, a DWORD comes back boxed as int
        /// and can be read with o =&gt; (int)o.
        /// </summary>
        public static T Read<T>(RegistryHive key, RegistryView view, string subkey, string KeyName, Func<object, T> reader)
        {
            using (RegistryKey key2 = RegistryKey.OpenBaseKey(key, view))
            {
                using (RegistryKey key3 = key2.OpenSubKey(subkey))
                {
                    if (key3 == null)
                    {
                        return default(T);
                    }
                    object objB = key3.GetValue(KeyName);
                    if (objB != null)
                    {
                        return reader.Invoke(objB);
                    }
                    return default(T);
                }
            }
        }

        public static string Read(RegistryHive key, string subkey, string KeyName)
        {
            return Read(key, view, subkey, KeyName);
        }

        /// <summary>
        /// Unlike the generic Read, every exception, such as denied access, is swallowed and gives
        /// null; a present value is returned through ToString.
        /// </summary>
        public static string Read(RegistryHive key, RegistryView view, string subkey, string KeyName)
        {
            try
            {
                using (RegistryKey key2 = RegistryKey.OpenBaseKey(key, view))
                {
                    using (RegistryKey key3 = key2.OpenSubKey(subkey))
                    {
                        if ((key3 == null) || (key3.GetValue(KeyName) == null))
                        {
                            return null;
                        }
                        return key3.GetValue(KeyName).ToString();
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the subkey for writing, creating it if absent, then writes the value with the
        /// given kind and flushes both keys so the change is committed at once.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand)]
        public static bool Write(RegistryHive key, RegistryView view, string subkey, string KeyName, object Value,
            RegistryValueKind kind = RegistryValueKind.String)
        {
            using (RegistryKey key2 = RegistryKey.OpenBaseKey(key, view))
            {
                RegistryKey key3 = key2.OpenSubKey(subkey, true);
                if (key3 == null)
                {
                    key3 = key2.CreateSubKey(subkey);
                }
                key3.SetValue(KeyName, Value, kind);
                key3.Flush();
                key2.Flush();
                return true;
            }
        }

        /// <summary>
        /// Removes one named value; a missing subkey or a missing value still counts as success,
        /// because DeleteValue is called with throwOnMissingValue false.
        /// </summary>
        public static bool DeleteKey(RegistryHive key, RegistryView view, string subkey, string KeyName)
        {
            using (RegistryKey key2 = RegistryKey.OpenBaseKey(key, view))
            {
                using (RegistryKey key3 = key2.OpenSubKey(subkey, true))
                {
                    if (key3 == null)
                    {
                        return true;
                    }
                    key3.DeleteValue(KeyName, false);
                    return true;
                }
            }
        }

        public static bool DeleteSubKeyTree(RegistryHive key, string subkey)
        {
            return DeleteSubKeyTree(key, view, subkey);
        }

        /// <summary>
        /// The subkey is opened first only to check that it exists; the delete goes through the
        /// base key, and a missing subkey returns true.
        /// </summary>
        public static bool DeleteSubKeyTree(RegistryHive key, RegistryView view, string subkey)
        {
            using (RegistryKey key2 = RegistryKey.OpenBaseKey(key, view))
            {
                using (RegistryKey key3 = key2.OpenSubKey(subkey, true))
                {
                    if (key3 != null)
                    {
                        key2.DeleteSubKeyTree(subkey);
                    }
                    return true;
                }
            }
        }
    }
}
