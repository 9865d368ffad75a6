/*
 * Loads an assembly from a configured location. It tries the file path first and otherwise the
 * assembly name, and it either throws or logs on failure depending on the caller's flag.
 */
using System;
using System.IO;
using System.Reflection;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 程序集工具
    /// </summary>
    public static class AssemblyUtils
    {
        /// <summary>
        /// 加载程序集：先按文件路径，文件不存在时按程序集名（文件名去掉扩展名）。
        /// 加载失败时，throwOnError为true则抛出，否则记日志并返回null。
        /// </summary>
        public static Assembly LoadAssembly(string assemblyPath, bool throwOnError)
        {
            try
            {
                // A blank path returns null even when throwOnError is true.
                if (string.IsNullOrWhiteSpace(assemblyPath))
                {
                    return null;
                }
                // Backslashes become the platform separator, so Windows-style configured paths
                // also resolve on other systems.
                string path = assemblyPath.Replace('\\', Path.DirectorySeparatorChar);
                if (File.Exists(path))
                {
                    return Assembly.LoadFrom(path);
                }
                // For example, a missing file bin\A.B.dll falls back to Assembly.Load("A.B"),
                // which uses the runtime's normal probing.
                return Assembly.Load(Path.GetFileNameWithoutExtension(path));
            }
            catch (Exception ex)
            {
                if (throwOnError)
                {
                    // A bare throw rethrows the original exception with its stack trace unchanged.
                    throw;
                }
                Logger.Error("BOS", "LoadAssembly " + assemblyPath, ex);
                return null;
            }
        }
    }
}
