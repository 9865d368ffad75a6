/*
 * Polls a set of assembly files on a timer, loads a private copy of each one that is new or
 * changed, and hands the loaded assemblies to a container. The constructor fixes the poll period,
 * a short instance id and the directory for copies. Start creates the timer once, makes sure that
 * directory exists and deletes old .dll copies from it. Each timer tick calls DoLoad, which runs
 * StartLoadAssemblys; that calls LoadAssemblys over the paths from GetToLoadedFiles and passes
 * each result to the container's AddOrUpdate. Subclasses supply the paths by overriding
 * GetToLoadedFiles, and a per-path last write time decides what is loaded again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.AssemblyExtend
{
	/// <summary>
	/// 抽象的定时加载程序集类
	/// </summary>
	public abstract class AbstractTimerAssemblyLoader : IAssemblLoadHandler
		, IDisposable
	{

		#region 属性
        /// <summary>
        /// 
        /// </summary>
        public IAssemblyContainer AssemblyContainer { get; private set; }

		/// <summary>
		/// Set once by the constructor; every copy of a loaded file is placed in this directory.
		/// </summary>
		private string _loadPath = null;
		/// <summary>
		/// 
		/// </summary>
		protected virtual string LoadPath
		{
			get { return _loadPath; }
		}

		private IAssemblLoadTimer _assemblLoadTimer;

		private TimeSpan _periodTimeSpan;
		/// <summary>
		/// 
		/// </summary>
		protected virtual TimeSpan PeriodTimeSpan
		{
			get { return _periodTimeSpan; }
		}

		private string _id;
		/// <summary>
		/// 
		/// </summary>
		public virtual string Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Keyed by source path, ignoring case, this holds the file's last write time from when it
		/// was last copied and loaded. A file whose time still matches is skipped on later ticks.
		/// </summary>
		private ConcurrentDictionary<string, DateTime> _assemblyLastWriteTimes = new ConcurrentDictionary<string, DateTime>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// 是否正在加载程序集
		/// </summary>
		private bool _isLoading = false;
		#endregion

		#region 构造

        /// <summary>
        /// 
        /// </summary>
        /// <param name="assemblyContainer"></param>
        public AbstractTimerAssemblyLoader(IAssemblyContainer assemblyContainer)
            : this(assemblyContainer, null)
        {
        }
		/// <summary>
		/// 
		/// </summary>
		/// <param name="assemblyContainer"></param>
		/// <param name="loadPath"></param>
		public AbstractTimerAssemblyLoader(IAssemblyContainer assemblyContainer, string loadPath)
		{
            this.AssemblyContainer = assemblyContainer;
            
			// The default period is three minutes. The app setting "_assemblyLoadTimeSpan"
			// replaces it with a number of seconds only when it parses as an integer above 10, so
			// "30" gives 30 seconds while "10" or "abc" keep three minutes.
			TimeSpan period = new TimeSpan(0, 3, 0);
            if (KDConfiguration.Current != null)
            {
                string sPeriod = KDConfiguration.Current.GetAppSettingItemValue("_assemblyLoadTimeSpan");
                int intervalSecond;
                if (!StringUtils.IsEmpty(sPeriod) && int.TryParse(sPeriod, out intervalSecond) && intervalSecond > 10)
                {
                    period = new TimeSpan(0, 0, intervalSecond);
                }
            }
			this._periodTimeSpan = period;

			// The id is the last hyphen-separated group of a new GUID, twelve hex characters. It
			// goes into each copy's file name, which keeps copies made by different loader
			// instances apart.
			this._id = Guid.NewGuid().ToString().Split('-').Last();
			if (!string.IsNullOrEmpty(loadPath))
			{
				this._loadPath = loadPath;
			}
			else
			{
				// Without an explicit path, copies go to a "private" subfolder of the
				// application's calling path.
				string path = PathUtils.GetAppCallingPath();
				this._loadPath = Path.Combine(path, "private");
			}
		}
		#endregion

		#region 公共方法
		/// <summary>
		/// 
		/// </summary>
		public virtual void Start()
		{
			// The timer is created and started only on the first call, so calling Start again adds
			// no second timer, though it repeats the directory check and the clean-up.
			if (_assemblLoadTimer == null)
			{
				_assemblLoadTimer = new AssemblLoadTimer(this.PeriodTimeSpan, this);
				_assemblLoadTimer.Start();
			}

            // The directory must exist before ClearLoadedAssemblys lists it; otherwise GetFiles
            // would throw there and the error would only be logged.
            if (!Directory.Exists(this.LoadPath))
            {
                Directory.CreateDirectory(this.LoadPath);
            }

            //开始启动时，需要清空已加载的程序集
            this.ClearLoadedAssemblys();
		}
		/// <summary>
		/// 重载程序集
		/// </summary>
		public virtual void Reload()
		{
            // Empties the container before loading again. In the load that follows, only files
            // whose last write time differs from the recorded one are copied and added.
            this.AssemblyContainer.Clear();
            this.StartLoadAssemblys();
		}
		/// <summary>
		/// 
		/// </summary>
		public void Dispose()
		{
			// With the container cleared, later ticks return early in StartLoadAssemblys.
			this.AssemblyContainer = null;
            if (_assemblLoadTimer != null)
            {
                _assemblLoadTimer.Stop();
                // Disposing the timer also clears its handler reference, so a callback still
                // queued finds no handler to call.
                _assemblLoadTimer.Dispose();
                _assemblLoadTimer = null;
            }
		}

		#endregion

		#region IAssemblLoadHandler 成员

        /// <summary>
        /// 
        /// </summary>
		public virtual void DoLoad()
		{
			// Runs from the timer's thread-pool callback, not on the thread that called Start.
			this.StartLoadAssemblys();
		}

		#endregion

		#region 保护和私有方法

        /// <summary>
        /// 执行加载程序集
        /// </summary>
		protected virtual void StartLoadAssemblys()
		{
            // A disposed loader has a null container, so loading stops here.
            if (this.AssemblyContainer == null)
            {
                return;
            }

			// A call that sees a load already in progress returns without doing anything. Timer
			// callbacks can overlap when a load takes longer than the period.
			if (_isLoading) 
            {
                return;
			}
            try
            {
                _isLoading = true;
                List<Assembly> assemblys = this.LoadAssemblys();

                //处理加载后的程序集
                foreach (Assembly assmb in assemblys)
                {
                    this.AssemblyContainer.AddOrUpdate(assmb);
                }
            }
            catch (Exception ex)
            {
                // Per-file errors are caught inside LoadAssemblys, so this catches failures
                // outside that loop, such as creating the directory or the container's
                // AddOrUpdate, and ends the pass after logging.
                this.Log("load the dll path is error.message:{0},stacktrace:{1}", ex.Message, ex.StackTrace);
            }
            finally
            {
                // Reset in finally so an exception cannot leave the loader marked as busy.
                _isLoading = false;
            }
		}
        /// <summary>
        /// 加载程序集
        /// </summary>
        /// <returns></returns>
        protected virtual List<Assembly> LoadAssemblys()
        {
            List<Assembly> assemblys = new List<Assembly>();
            //目录不存则建目录
            if (!Directory.Exists(this.LoadPath))
            {
                Directory.CreateDirectory(this.LoadPath);
            }
            //拿到需要加载的程序集文件
            List<string> toLoadFiles = this.GetToLoadedFiles();
            // Each file is handled in its own try block, so one bad path is logged and skipped
            // without stopping the rest.
            foreach (string fileName in toLoadFiles)
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        //如果文件不存些，则告诉调用者
                        this.Log("can not load assembly file in {0},because file not exists.,file：{1}", this.GetType().FullName, fileName);
                        continue;
                    }

                    //验证指定的程序集是否已被加载
                    FileInfo toFileInfo = new FileInfo(fileName);
                    DateTime toLastWriteTime = toFileInfo.LastWriteTime;
                    // A file is skipped when its current last write time equals the one recorded
                    // at its last successful load. A file seen for the first time has no entry and
                    // passes this check.
                    if (this._assemblyLastWriteTimes.TryGetValue(fileName, out DateTime lastLoadedWriteTime) &&
                        lastLoadedWriteTime == toLastWriteTime)
                    {
                        continue;
                    }

                    //拿到指定文件名字和扩展名
                    string fName = Path.GetFileNameWithoutExtension(fileName);
                    // The name and extension form the copy's file name as name.id.ticks.ext. For
                    // example, Foo.dll with id 3f2a9c1b7d4e and ticks 638000000000000000 becomes
                    // Foo.3f2a9c1b7d4e.638000000000000000.dll, so each new version of a file gets
                    // a copy with a new name.
                    string fExtName = Path.GetExtension(fileName);

                    // Only .dll and .exe extensions, compared ignoring case, go on to be copied.
                    if (!string.Equals(fExtName, ".dll", StringComparison.InvariantCultureIgnoreCase) && 
                        !string.Equals(fExtName, ".exe", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.Log("the file invalid.file:{0}");
                        continue;
                    }

                    //组合成加载程序集后的文件名，格式是：[文件名.ID.最后写时间.文件扩展名]，如：xx.abff123.xx.dll
                    string loadFileName = string.Format("{0}.{1}.{2}{3}", fName, this._id, toFileInfo.LastWriteTime.Ticks, fExtName);

                    //组合出程序集要加载至的路劲及文件名
                    string loadPathFile = Path.Combine(this.LoadPath, loadFileName);

                    //正常来说，进行到这里，这个目录文件是不应当存在的。   
                    File.Copy(fileName, loadPathFile, false);

                    //加载程序集
                    Assembly assembly = this.LoadAssemblyByFile(loadPathFile);
                    // Reaching here means the copy and the load succeeded. A failing File.Copy
                    // (for example when a copy of that name already exists, since overwrite is
                    // off) or a failing LoadFile jumps to the catch below with no write time
                    // recorded, so the file is tried again next tick.
                    if (assembly != null)
                    {
                        assemblys.Add(assembly);
                    }

                    //从最后写时间中，缓存新的最后写时间
                    if (this._assemblyLastWriteTimes.TryGetValue(fileName, out DateTime tempLastLoadedWriteTime))
                    {
                        // TryGetValue, TryRemove and then TryAdd together replace the recorded
                        // time; TryAdd alone would leave an existing entry unchanged.
                        this._assemblyLastWriteTimes.TryRemove(fileName, out tempLastLoadedWriteTime);
                    }
                    // The recorded time is the one read before copying, so a file rewritten during
                    // the copy shows a different time on the next tick and is loaded again.
                    _assemblyLastWriteTimes.TryAdd(fileName, toLastWriteTime);
                }
                catch (Exception ex)
                {
                    this.Log("load the dll path is error.file:{0},message:{1},stacktrace:{2}", fileName,ex.Message, ex.StackTrace);
                }
            }
            return assemblys;
        }
        /// <summary>
        /// 加载程序集
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        protected virtual Assembly LoadAssemblyByFile(string file)
        {
            if (!File.Exists(file))
            {
                return null;
            }

            // The copy, not the source, is the file the loaded assembly comes from, which leaves
            // the source path free for the next version.
            Assembly assembly = Assembly.LoadFile(file);
            if (assembly != null)
            {
                // Success is logged only when the app setting "_isTimerAssemblyLoaderLog" is
                // exactly "true" in lower case.
                if (this.AssemblyContainer != null && KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_isTimerAssemblyLoaderLog") == "true")
                {
                    this.Log("load the dll path is success.file:{0}", file);
                }
            }
            return assembly;
        }
        /// <summary>
        /// 获取已加载的文件集合
        /// </summary>
        /// <returns></returns>
        protected virtual List<string> GetToLoadedFiles()
        {
            // Returns an empty list, so a loader that does not override this loads nothing on any
            // tick.
            List<string> files = new List<string>();

            return files;
        }
		/// <summary>
		/// 清除所有已加载的程序集（dll文件）
		/// </summary>
		protected virtual void ClearLoadedAssemblys()
		{
            try
            {
                 // Only files matching *.dll are removed here; .exe copies made by LoadAssemblys
                 // remain.
                 string[] files = Directory.GetFiles(LoadPath, "*.dll");
                 if (files != null)
                {
                    foreach (string file in files)
                    {
                        try
                        {
                            // A delete that fails, for example on a file in use, is logged and the
                            // loop goes on with the next file.
                            File.Delete(file);
                             
                        }
                        catch (Exception ex)
                        {
                            this.Log("delete file is error in load assembly.message:{1},stacktrace:{2}", file,ex.Message, ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Log("clear assembly files is error.message:{0},stacktrace:{1}", ex.Message, ex.StackTrace);
            }
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="msgFormat"></param>
        /// <param name="args"></param>
        protected void Log(string msgFormat, params object[] args)
        {
            // Without arguments the format string is logged as is, with no string.Format call, so
            // any braces in it stay literal.
            string msg = msgFormat;
            if(args != null && args.Length > 0)
            {
                msg = string.Format(msgFormat, args);
            }
            
            // Messages go to the Info level under the "ASMLOAD" category.
            Kingdee.BOS.Log.Logger.Info("ASMLOAD", msg);
        }

		#endregion
	}
}
