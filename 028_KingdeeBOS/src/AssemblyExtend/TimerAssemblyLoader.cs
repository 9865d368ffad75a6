/*
 * Watches a folder of dll files and, on a timer, loads each changed file into the assembly
 * container. A FileSystemWatcher and the initial scan in Start both record file paths in a shared
 * concurrent dictionary. ReloadCall runs from the timer or from Reload and drains that dictionary.
 * It copies each listed file into a load folder under a unique name, and LoadDll loads the copy
 * and passes it to AssemblyContainer.AddOrUpdate. Reload loads nothing unless Start or the watcher
 * has recorded files.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Kingdee.BOS.AssemblyExtend
{
    /// <summary>
    /// 定时程序集加载器
    /// </summary>
    public class TimerAssemblyLoader : IDisposable
    {
        private string _dllPath;
        private string _loadPath;
        private Timer _timer;
        /// <summary>
        /// Interval between timer ticks, set once in the constructor; the first tick always comes
        /// 500 ms after Start.
        /// </summary>
        private TimeSpan _periodTimeSpan;
        private FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// Pending changes, keyed by full dll path with the time the change was seen. Keys compare
        /// case-insensitively, so two spellings of one path share an entry. Entries are added by
        /// the watcher and by Start, and are removed by ReloadCall.
        /// </summary>
        private ConcurrentDictionary<string, DateTime> _dllLastWriteTimes;
        private string _id;

        public IAssemblyContainer AssemblyContainer { get; private set; }
        
        /// <summary>
        /// 定时程序集加载器ID
        /// </summary>
        public string Id
        {
            get { return _id; }
        }
        
        public TimerAssemblyLoader(IAssemblyContainer assemblyContainer
            ,string dllPath
            ,string loadPath)
            :this(assemblyContainer,dllPath)
        {
            // The chained constructor runs first and sets the default load path, so this
            // assignment replaces it.
            _loadPath = loadPath;
        }

        public TimerAssemblyLoader(
            IAssemblyContainer assemblyContainer
            , string dllPath)
        {
            this.AssemblyContainer = assemblyContainer;
            this._dllPath = dllPath;
            // Defaults to 3 minutes. The setting is read as whole seconds and is used only if it
            // is an integer above 10: "30" gives 30 s, while "10", "abc" or an empty value keep 3
            // minutes.
            TimeSpan tsTime = new TimeSpan(0, 3, 0);
            //优先读取配置
            if (KDConfiguration.Current != null)
            {
                string strConfigPeriodTimeSpan = KDConfiguration.Current.GetAppSettingItemValue("_assemblyLoadTimeSpan");
                int intConfigPeriodTimeSpan;
                if (!StringUtils.IsEmpty(strConfigPeriodTimeSpan) && int.TryParse(strConfigPeriodTimeSpan, out intConfigPeriodTimeSpan)
                    &&intConfigPeriodTimeSpan>10)
                {
                    tsTime = new TimeSpan(0, 0, intConfigPeriodTimeSpan);
                }
            }
            _periodTimeSpan = tsTime;
            _dllLastWriteTimes = new ConcurrentDictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);
            // Default load folder is a "private" subfolder of the dll folder; the three-argument
            // constructor overrides it.
            _loadPath = Path.Combine(dllPath, "private");
            // The last group of a GUID (12 hex characters) goes into every copy name, so copies
            // from different loader instances get different names.
            _id = Guid.NewGuid().ToString().Split('-').Last();
        }

        /// <summary>
        /// 启动定时程序集加载器
        /// </summary>
        public void Start()
        {
            string dllPath = _dllPath;
            // With no dll folder, no watcher, timer or load folder is set up, so no loading ever
            // happens for this instance.
            if (!Directory.Exists(dllPath))
            {
                Logger.Info("ASMLOAD", string.Format("the timer assembly loader strat is error.dll path is not eixts.path:{0}",dllPath));
                return;
            }
            this._fileSystemWatcher = new FileSystemWatcher()
            {
                Path=dllPath,
                NotifyFilter=NotifyFilters.LastWrite,
                Filter="*.dll"
            };
            // Remove-then-add replaces the stamp with a fresh time. ReloadCall removes only exact
            // key-and-value pairs, so a newer stamp survives that removal.
            _fileSystemWatcher.Changed += (s, e) =>
              {
                  var dllFileName = e.FullPath;
                  if (_dllLastWriteTimes.ContainsKey(dllFileName))
                  {
                      DateTime dtRemove;
                      _dllLastWriteTimes.TryRemove(dllFileName, out dtRemove);
                  }
                  _dllLastWriteTimes.TryAdd(dllFileName, DateTime.Now);
              };
            // The watcher is enabled before the scan, so a change made during the scan is also
            // recorded; TryAdd below leaves an existing entry alone.
            this._fileSystemWatcher.EnableRaisingEvents = true;
            try
            {
                // Every dll already in the folder is stamped now, so the first tick loads all of
                // them. That tick comes 500 ms later.
                string[] dllFiles = Directory.GetFiles(dllPath, "*.dll");
                if (dllFiles!=null)
                {
                    foreach (var itemDllFiles in dllFiles)
                    {
                        this._dllLastWriteTimes.TryAdd(itemDllFiles, DateTime.Now);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BAS",string.Format("get dll files is error,path:{0}",dllPath),ex);
            }
            // The null check keeps a second Start call from creating a second timer.
            if (this._timer == null)
            {
                this._timer = new Timer(TimerLoad, null, new TimeSpan(0, 0, 0, 0, 500), _periodTimeSpan);
            }
            if (!Directory.Exists(_loadPath))
            {
                Directory.CreateDirectory(_loadPath);
            }
            // Deletes copies left in the load folder. A file that cannot be deleted, for example
            // one still loaded by this process, is logged and skipped.
            ClearLoadPathDll();

        }
        /// <summary>
        /// 重新装载
        /// </summary>
        public void Reload()
        {
            ReloadCall();
        }
        public void Dispose()
        {
            // After Dispose the container reference is gone and the disposed timer raises no
            // further ticks.
            this.AssemblyContainer = null;
            if (this._timer!=null)
            {
                _timer.Dispose();
                _timer = null;
            }
            if (this._fileSystemWatcher!=null)
            {
                this._fileSystemWatcher = null;
            }
        }
        private void TimerLoad(object obj)
        {
            ReloadCall();
        }
        private bool _isLoading = false;
        private void ReloadCall()
        {
            // A tick or Reload that arrives while a load is running returns at once. Nothing has
            // been drained at that point, so its pending entries wait for the next run.
            if (_isLoading) return;
            try
            {
                _isLoading = true;
                if (!Directory.Exists(_loadPath))
                {
                    Directory.CreateDirectory(_loadPath);
                }
                // Every file stamped since the last load is loaded, whatever the period.
                List<KeyValuePair<string, DateTime>> snapshot = this._dllLastWriteTimes.ToList();
                List<string> dlls = (from r in snapshot
                                        select r.Key).ToList();
                // Only the snapshotted entries are removed, so each recorded change is loaded at
                // most once and a change recorded after the snapshot waits for the next tick.
                foreach (var pair in snapshot)
                {
                    ((ICollection<KeyValuePair<string, DateTime>>)this._dllLastWriteTimes).Remove(pair);
                }
                foreach (var item in dlls)
                {
                    try
                    {
                        // Loading a copy keeps the file in the watched folder free to be replaced,
                        // because a file loaded with Assembly.LoadFile stays in use by the
                        // process.
                        FileInfo fileInfo = new FileInfo(item);
                        string fileName = Path.GetFileNameWithoutExtension(item);
                        // Example: Foo.dll with id a1b2c3d4e5f6 is copied as
                        // "Foo.a1b2c3d4e5f6.<ticks>.dll", where <ticks> is the source file's
                        // LastWriteTime.Ticks. A rewrite of the file gives a new copy name.
                        string copyFileName = string.Format("{0}.{1}.{2}.dll", fileName, this._id, fileInfo.LastWriteTime.Ticks);
                        string copyFilePath = Path.Combine(_loadPath, copyFileName);
                        // With overwrite off, copying the same file again with an unchanged write
                        // time throws. The error is logged and that entry is dropped, because it
                        // was already removed from the dictionary.
                        File.Copy(item,copyFilePath,false);
                        LoadDll(copyFilePath);
                    }
                    catch (Exception ex1)
                    {
                        this.Log("load the dll path is error.file:{0},message:{1},stacktrace:{2}", item, ex1.Message, ex1.StackTrace);
                        continue;
                    }
                }

            }
            catch (Exception ex)
            {
                this.Log("load the dll path is error.message:{0},stacktrace:{1}", ex.Message, ex.StackTrace);
            }
            finally
            {
                this._isLoading = false;
            }
        }
        private void LoadDll(string file)
        {
            if (!File.Exists(file))
            {
                return;
            }
            Assembly assembly = Assembly.LoadFile(file);
            if (assembly != null)
            {
                AssemblyContainer.AddOrUpdate(assembly);
                // The log entry is written only when the setting is exactly "true"; "True" or "1"
                // do not enable it.
                if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_isTimerAssemblyLoaderLog") == "true")
                {
                    this.Log("load the dll path is success.file:{0}",file);
                }
            }
        }
        /// <summary>
        /// 清除加载目录的文件
        /// </summary>
        private void ClearLoadPathDll()
        {
            try
            {
                string[] dllFiles = Directory.GetFiles(_loadPath, "*.dll");

                if (dllFiles != null)
                {
                    foreach (var item in dllFiles)
                    {
                        try
                        {
                            File.Delete(item);
                        }catch (Exception ex0)
                        {
                            Log("delete file is error in load assembly.message:{1},stacktrace:{2}", item, ex0.Message, ex0.StackTrace);
                            continue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("clear assembly files is error.message:{0},stacktrace:{1}", ex.Message, ex.StackTrace);
            }
        }
        private void Log(string msgFormat, params object[] args)
        {
            string msg = msgFormat;
            // string.Format runs only when arguments are given, so a message with no arguments is
            // logged as is, even if it contains braces.
            if (args != null && args.Length > 0)
            {
                msg = string.Format(msgFormat, args);
            }
            Logger.Info("ASMLOAD", msg);
        }

    }
}
