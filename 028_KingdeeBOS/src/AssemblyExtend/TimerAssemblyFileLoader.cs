/*
 * Gives the base timer loader a registry of assembly file paths. AddFile and AddFiles register
 * paths and ignore duplicates that differ only in case. On each tick GetToLoadedFiles returns a
 * snapshot of every registered path for the base class to check and load. Paths are never removed,
 * so a registered file is checked on every tick.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
    /// 定时加载程序集文件类
    /// </summary>
    public class TimerAssemblyFileLoader : AbstractTimerAssemblyLoader
    {
        private ConcurrentDictionary<string, string> _assemblyFiles;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="assemblyContainer"></param>
        public TimerAssemblyFileLoader(IAssemblyContainer assemblyContainer)
            : base(assemblyContainer)
        {
            this._assemblyFiles = new ConcurrentDictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetToLoadedFiles()
        {
            // The list is built from the entries present at call time; paths added after this call
            // are picked up on the next tick.
            List<string> files = this._assemblyFiles.Select(c => c.Value).ToList();
            return files;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="files"></param>
        public void AddFiles(List<string> files)
        {
            if(files != null)
            {
                foreach(string file in files)
                {
                    string value = null;
                    // A path already present, compared ignoring case, is left as is, so
                    // registering the same file twice has no effect.
                    if(!this._assemblyFiles.TryGetValue(file, out value))
                    {
                        this._assemblyFiles.TryAdd(file, file);
                    }
                }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="fileName"></param>
        public void AddFile(string fileName)
        {
            // Null or empty names are ignored.
            if (!string.IsNullOrEmpty(fileName))
            {
                string value = null;
                if (!this._assemblyFiles.TryGetValue(fileName, out value))
                {
                    this._assemblyFiles.TryAdd(fileName, fileName);
                }
            }
        }
    }
}
