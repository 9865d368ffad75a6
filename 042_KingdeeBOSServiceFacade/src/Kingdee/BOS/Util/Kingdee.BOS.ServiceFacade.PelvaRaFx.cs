/*
 * Writes exception text to dated log files and collects machine details for their headers.
 * WriteClientLog sends the message to the server logger when a management site URL is configured.
 * Otherwise it takes a lock and resolves a folder of the form root\Log\yyyy-MM-dd. It then starts
 * a background cleanup of older folders and files, renames a file larger than 1.5 MB aside with a
 * time suffix, and appends the message. A new or near-empty file first gets a banner of
 * environment facts from KDMachineInfo, which queries each KD_WmiType class once and caches the
 * results in a static dictionary until Dispose releases them. AsyncResult carries either a value
 * or a ServiceException, and KDServiceRequestSimpleLocker counts pending HTTP requests to two
 * service URLs so GetLock can report whether any are pending.
 */
namespace Kingdee.BOS.Util
{
  public static class CFLogUtils
  {
    internal static string GetLogDictionarySearchPattern()
    {
      string empty = string.Empty;
      return empty;
    }

    /// <summary>
    /// Builds the DirectoryInfo for today's log folder without touching the disk, so callers must
    /// check Exists. For example, "C:\app" becomes "C:\app\Log\" plus the local date as yyyy-MM-dd.
    /// A null or blank root becomes empty, which yields "\Log\yyyy-MM-dd", a path rooted at the
    /// current drive. The folder changes at local midnight because DateTime.Now is used.
    /// </summary>
    internal static System.IO.DirectoryInfo GetLogDictionaryInfo(string rootPath)
    {
      if (string.IsNullOrWhiteSpace(rootPath))
        rootPath = string.Empty;
      // The backslash is added only when missing, so "C:\app" and "C:\app\" resolve to the same
      // folder.
      string path = rootPath + (rootPath.EndsWith("\\") ? string.Empty : "\\") + "Log\\" + System.DateTime.Now.ToString("yyyy-MM-dd");
      return new System.IO.DirectoryInfo(path);
    }

    /// <summary>
    /// The trailing wildcard matches both the current file and the renamed copies, because every
    /// name from GetLogFileName begins with "ExceptionLog_" plus the app name and an underscore.
    /// </summary>
    internal static string GetLogFileSearchPattern(string AppName)
    {
      return string.Format("ExceptionLog_{0}*", AppName);
    }

    internal static string GetLogFileName(string rootPath, string AppName, string version, string fileExt = "txt", bool isRename = false)
    {
      if (string.IsNullOrWhiteSpace(rootPath))
        rootPath = string.Empty;
      // The rename suffix is the time as HHmmss followed by the unpadded milliseconds. At
      // 14:03:05.042 it is "_14030542", which keeps a renamed file distinct from the live one.
      string renameSuffix = isRename ? string.Format("_{0}{1}", (object) System.DateTime.Now.ToString("HHmmss"), (object) System.DateTime.Now.TimeOfDay.Milliseconds) : string.Empty;
      string[] c = new string[7];
      c[0] = rootPath;
      c[1] = rootPath.EndsWith("\\") ? string.Empty : "\\";
      int index1 = 2;
      string dateFolder = System.DateTime.Now.ToString("yyyy-MM-dd");
      c[index1] = dateFolder;
      int index2 = 3;
      string appName = AppName;
      c[index2] = appName;
      int index3 = 4;
      string versionText = version;
      c[index3] = versionText;
      int index4 = 5;
      string suffixText = renameSuffix;
      c[index4] = suffixText;
      int index5 = 6;
      string extText = fileExt;
      c[index5] = extText;
      // Slots 0 and 1 are the root and its optional separator. Slot 2 is the date folder, 3 the
      // app, 4 the version, 5 the rename suffix and 6 the extension.
      return string.Format("{0}{1}Log\\{2}\\ExceptionLog_{3}_{4}{5}.{6}", c);
    }

    /// <summary>
    /// Queues the cleanup on a new Task and returns at once, so the caller's write never waits on
    /// deletions. Today's folder is located from rootPath. Files matching the app's pattern are
    /// pruned there, and sibling date folders are pruned only when isServer is false.
    /// </summary>
    internal static void DeleteObsolateLogs(string AppName, string rootPath, bool isServer)
    {
      // The file limit is read when the call is made, while the folder limit and the reserve count
      // are read when the task runs.
      int logFilesLimit = Kingdee.BOS.Util.CFLogUtils.LogFilesLimit;
      System.Action action = () =>
      {
        // The lock serializes cleanups with each other. It is CFLogUtils's own lock object,
        // separate from the one WriteClientLog holds.
        lock (Kingdee.BOS.Util.CFLogUtils.lockLogFileOpe)
        {
          try
          {
            try
            {
              // The flag is checked again inside the lock, so a task queued while another was
              // running exits without repeating the work.
              if (Kingdee.BOS.Util.CFLogUtils.DeleteObsolateLogsRunning)
                return;
              Kingdee.BOS.Util.CFLogUtils.DeleteObsolateLogsRunning = true;
              System.IO.DirectoryInfo logDirectory = Kingdee.BOS.Util.CFLogUtils.GetLogDictionaryInfo(rootPath);
              // Without today's folder there is nothing to prune, and even the sibling folders are
              // left alone.
              if (!logDirectory.Exists)
                return;
              if (!isServer)
              {
                System.Collections.Generic.List<System.IO.DirectoryInfo> directories = System.Linq.Enumerable.ToList<System.IO.DirectoryInfo>((System.Collections.Generic.IEnumerable<System.IO.DirectoryInfo>) logDirectory.Parent.GetDirectories());
                // The names are yyyy-MM-dd, so a descending string sort puts the newest date
                // first. When the count is within the limit the sort is skipped, and the loop
                // below does not run either because it starts at the limit.
                if (directories.Count > Kingdee.BOS.Util.CFLogUtils.LogDirectorysLimit)
                  directories.Sort((System.IO.DirectoryInfo d1, System.IO.DirectoryInfo d2) => d2.Name.CompareTo(d1.Name));
                System.Collections.Generic.List<System.IO.DirectoryInfo> obsoleteDirectories = new System.Collections.Generic.List<System.IO.DirectoryInfo>();
                // Worked example: 9 folders with the limit at 7 selects indexes 7 and 8, the two
                // oldest dates. The folder for today sorts first and is kept.
                for (int i = Kingdee.BOS.Util.CFLogUtils.LogDirectorysLimit; i < directories.Count; i++)
                  obsoleteDirectories.Add(directories[i]);
                foreach (System.IO.DirectoryInfo obsoleteDirectory in obsoleteDirectories)
                {
                  try
                  {
                    // Deletion is recursive. A folder that fails, for example because a file is
                    // locked, is skipped and the loop continues.
                    obsoleteDirectory.Delete(true);
                  }
                  catch (System.Exception ex)
                  {
                  }
                }
              }
              string searchPattern = Kingdee.BOS.Util.CFLogUtils.GetLogFileSearchPattern(AppName);
              System.Collections.Generic.List<System.IO.FileInfo> files = System.Linq.Enumerable.ToList<System.IO.FileInfo>((System.Collections.Generic.IEnumerable<System.IO.FileInfo>) logDirectory.GetFiles(searchPattern, System.IO.SearchOption.TopDirectoryOnly));
              if (files.Count > logFilesLimit)
              {
                // Files are sorted newest first by last write time, not by name, so renamed
                // rotation files are ordered by when they were last written.
                files.Sort((System.IO.FileInfo f1, System.IO.FileInfo f2) => f2.LastWriteTime.CompareTo(f1.LastWriteTime));
                System.Collections.Generic.List<System.IO.FileInfo> obsoleteFiles = new System.Collections.Generic.List<System.IO.FileInfo>();
                // When the limit exceeds the reserve, the window starts at limit minus reserve and
                // stops reserve short of the end. With limit 10, reserve 2 and 13 files, indexes 8
                // to 10 are deleted. That keeps the 8 newest and the 2 oldest, which is 10 files.
                // If the reserve is at least the limit, every file past the newest limit is
                // deleted.
                int start = logFilesLimit - Kingdee.BOS.Util.CFLogUtils.LogFilesReserves > 0 ? logFilesLimit - Kingdee.BOS.Util.CFLogUtils.LogFilesReserves : logFilesLimit;
                int end = logFilesLimit - Kingdee.BOS.Util.CFLogUtils.LogFilesReserves > 0 ? files.Count - Kingdee.BOS.Util.CFLogUtils.LogFilesReserves : files.Count;
                for (int i = start; i < end; i++)
                  obsoleteFiles.Add(files[i]);
                foreach (System.IO.FileInfo obsoleteFile in obsoleteFiles)
                {
                  try
                  {
                    obsoleteFile.Delete();
                  }
                  catch (System.Exception ex)
                  {
                  }
                }
              }
            }
            catch (System.Exception ex)
            {
            }
          }
          finally
          {
            // This finally block also runs on the early returns above, so the flag never stays set
            // after a task ends.
            Kingdee.BOS.Util.CFLogUtils.DeleteObsolateLogsRunning = false;
          }
        }
      };
      try
      {
        // Skips starting a task while a cleanup is marked as running. Any failure to start the
        // task is swallowed, so logging never throws from here.
        if (Kingdee.BOS.Util.CFLogUtils.DeleteObsolateLogsRunning)
          return;
        new System.Threading.Tasks.Task(action).Start();
      }
      catch (System.Exception ex)
      {
      }
    }

    /// <summary>
    /// Guards the cleanup body so that only one task prunes at a time.
    /// </summary>
    private static object lockLogFileOpe = new object();
    /// <summary>
    /// Retention settings are internal static fields, so other code in the assembly can change them
    /// before the next cleanup.
    /// </summary>
    internal static int LogFilesLimit = 10;
    internal static int LogFilesReserves = 2;
    /// <summary>
    /// The number of date folders kept when pruning on a non-server layout.
    /// </summary>
    internal static int LogDirectorysLimit = 7;
    /// <summary>
    /// Marks an active cleanup. It is set and cleared inside the task and also read without the
    /// lock before a new task is queued.
    /// </summary>
    internal static bool DeleteObsolateLogsRunning = false;
  }
}

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
  /// <summary>
  /// An exception type that also hosts the static helpers for writing client log files and
  /// gathering machine details for them.
  /// </summary>
  public class PelvaRaException : Kingdee.BOS.KDException
  {
    public const string C_XPFClient = "Kingdee.BOS.XPF.App";
    public const string C_BOSIDEClient = "Kingdee.BOS.IDE";
    public const string C_BOSREPORTClient = "Kingdee.BOS.REPORTClient";
    public const string C_GuardClient = "Kingdee.BOS.GuardClient";

    public PelvaRaException(string Code, string Message)
      : base(Code, Message)
    {
    }

    /// <summary>
    /// Returns true when the configuration has a non-blank managementSiteUrl, and false when there
    /// is no current configuration or the value is blank. If reading the configuration throws, it
    /// still returns true.
    /// </summary>
    public static bool IsAppServer()
    {
      bool flag = true;
      try
      {
        string str = Kingdee.BOS.KDConfiguration.Current == null ? string.Empty : Kingdee.BOS.KDConfiguration.Current.GetAppSettingItemValue("managementSiteUrl");
        flag = !string.IsNullOrWhiteSpace(str);
      }
      catch (System.Exception ex)
      {
        flag = true;
      }
      return flag;
    }

    /// <summary>
    /// Returns a message for the user. On success it names the log file, and on failure it carries
    /// the write error with its stack trace. It returns an empty string when the text went to the
    /// server logger, and "Message is null!" for a blank message, in which case nothing is written.
    /// </summary>
    public static string WriteClientLog(System.Type verType, string msg, string rootPath, string AppName)
    {
      int repeatMsgMaxLen = 4000;
      int logFileMaxLen = 1572864;
      string resultMessage = string.Empty;
      string logFile = string.Empty;
      string name = string.Empty;
      string version1 = string.Empty;
      string fileExt = "txt";
      bool isServer = false;
      if (string.IsNullOrWhiteSpace(msg))
        return "Message is null!";
      if (msg.Length > repeatMsgMaxLen)
      {
        // Long messages are cut to 3992 characters plus the 8-character " ... ..." marker, so the
        // result is exactly 4000 characters.
        msg = msg.Substring(0, repeatMsgMaxLen - 8) + " ... ...";
      }
      // On an app server the message goes to Logger.Info under "BOS " plus AppName, and no file is
      // written or pruned.
      if (Kingdee.BOS.ServiceFacade.PelvaRa.PelvaRaException.IsAppServer())
      {
        Kingdee.BOS.Log.Logger.Info(string.Format("BOS {0}", (object) AppName), msg, true);
        return string.Empty;
      }
      // Holds the class-wide lock across rotation and writing, so concurrent callers in this
      // process do not interleave lines or rename a file mid-write.
      lock (Kingdee.BOS.ServiceFacade.PelvaRa.PelvaRaException.lockLogFileOpe)
      {
        try
        {
          // If verType is null while AppName is blank, the exception lands in the catch below and
          // logFile stays empty. The write step then fails and its error text is returned.
          if (string.IsNullOrWhiteSpace(AppName))
            AppName = verType.Name;
          // verType's assembly supplies the version and name printed in the banner and trailer,
          // and its location decides the log root. This class's assembly is the fallback when
          // verType is null.
          System.Reflection.Assembly assembly1 = verType != (System.Type) null ? verType.Assembly : typeof (Kingdee.BOS.ServiceFacade.PelvaRa.PelvaRaException).Assembly;
          System.Reflection.AssemblyName assemblyName1 = assembly1 != (System.Reflection.Assembly) null ? assembly1.GetName() : (System.Reflection.AssemblyName) null;
          version1 = assemblyName1 != null ? assemblyName1.Version.ToString() : (string) null;
          name = assemblyName1 != null ? assemblyName1.Name : "";
          string version3 = version1 != null ? version1 : (string) null;
          string codeBasePath = new System.Uri(assembly1.CodeBase).AbsolutePath;
          // CodeBase is a URI, so its path carries percent escapes such as %20. Decoding them
          // restores the real folder name before it is compared and combined.
          string assemblyPath = System.Web.HttpUtility.UrlDecode(codeBasePath);
          System.IO.FileInfo fileInfo = new System.IO.FileInfo(assemblyPath);
          System.IO.DirectoryInfo directoryInfo1 = fileInfo.Directory;
          // An assembly folder ending in "bin" is treated as a server layout. Logs then go to the
          // sibling app_data folder with a .log extension, and sibling date folders are not
          // pruned. For example, "D:\site\bin" gives the root "D:\site\app_data\".
          if (directoryInfo1.FullName.EndsWith("bin", System.StringComparison.OrdinalIgnoreCase))
          {
            isServer = true;
            rootPath = directoryInfo1.Parent.FullName + "\\app_data\\";
            fileExt = "log";
          }
          System.IO.DirectoryInfo directoryInfo2 = Kingdee.BOS.ServiceFacade.PelvaRa.PelvaRaException.GetLogDictionaryInfo(rootPath);
          // The first write of a day creates the folder and skips cleanup. Later writes that day
          // queue a cleanup.
          if (!directoryInfo2.Exists)
          {
            directoryInfo2.Create();
          }
          else
          {
            Kingdee.BOS.Util.CFLogUtils.DeleteObsolateLogs(AppName, rootPath, isServer);
          }
          logFile = Kingdee.BOS.ServiceFacade.PelvaRa.PelvaRaException.GetLogFileName(rootPath, AppName, version3, fileExt, false);
          System.IO.FileInfo fileInfo1 = new System.IO.FileInfo(logFile);
          // A file over 1.5 MB is renamed with a time suffix, so the open below starts a fresh
          // file under the original name. Any failure here only leaves logFile as computed.
          if (fileInfo1.Exists && fileInfo1.Length > (long) logFileMaxLen)
          {
            string renamedLogFile = Kingdee.BOS.ServiceFacade.PelvaRa.PelvaRaException.GetLogFileName(rootPath, AppName, version3, fileExt, true);
            fileInfo1.MoveTo(renamedLogFile);
          }
        }
        catch (System.Exception ex)
        {
        }
        // This step runs even if the preparation above failed, so a bad path surfaces as the error
        // message rather than an exception.
        try
        {
          System.IO.FileInfo logInfo = new System.IO.FileInfo(logFile);
          bool flag = logInfo.Exists;
          // An existing file is opened for append. Otherwise the file is created, which is how a
          // new or rotated log starts.
          System.IO.FileStream O_Stream = flag ? logInfo.Open(System.IO.FileMode.Append, System.IO.FileAccess.Write) : logInfo.Open(System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
          using (O_Stream)
          {
            using (System.IO.StreamWriter informatItem = new System.IO.StreamWriter((System.IO.Stream) O_Stream))
            {
              string logPrgHeader = string.Format("[{0} {1}]", (object) System.DateTime.Now.ToLongDateString(), (object) System.DateTime.Now.ToLongTimeString());
              // The separator line is twice as long as the date-and-time header that opens each
              // entry.
              int num = logPrgHeader.Length * 2;
              string star50 = new string('*', num);
              // A file that did not exist, or that is under 10 bytes, gets the environment banner
              // once before its first entry.
              if (!flag || logInfo.Length < 10L)
              {
                informatItem.WriteLine(star50);
                // Each banner line pads its caption to 35 characters through AlginCaption, so the
                // values line up after the "<=>" marker.
                informatItem.WriteLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("64BitOS|" + System.Environment.Is64BitOperatingSystem.ToString(), 35, '|', "<=>  "));
                informatItem.WriteLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("64BitProcess|" + System.Environment.Is64BitProcess.ToString(), 35, '|', "<=>  "));
                informatItem.WriteLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("Processors|" + System.Environment.ProcessorCount.ToString(), 35, '|', "<=>  "));
                informatItem.WriteLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("K/3 Cloud Build|" + string.Format("{0} ({1})", (object) version1, (object) name), 35, '|', "<=>  "));
                informatItem.WriteLine(star50);
                informatItem.WriteLine(Kingdee.BOS.ServiceFacade.PelvaRa.PelvaRaException.GetLocalMachineInfo());
                informatItem.WriteLine(star50);
              }
              informatItem.WriteLine();
              informatItem.WriteLine(logPrgHeader);
              informatItem.WriteLine(msg);
              // The trailer records which assembly version and name produced the entry, in the
              // same aligned form.
              informatItem.WriteLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("[From|{0} ({1})]", (object) version1, (object) name), 35, '|', "<=>  "));
              informatItem.WriteLine(star50);
              informatItem.WriteLine();
              informatItem.Close();
            }
            O_Stream.Close();
          }
          // The localized text is looked up by its resource key and followed by the full log path
          // in brackets on a new line.
          resultMessage = Kingdee.BOS.Resource.ResManager.LoadKDString("产生异常，如有需要可参考日志文件。", "014001000000049") + "\r\n【" + logFile + "】";
        }
        catch (System.Exception ex)
        {
          // The error text names the log path and appends the exception message and stack trace,
          // so the caller sees why the write failed.
          resultMessage = Kingdee.BOS.Resource.ResManager.LoadKDString("日志写入异常，检查程序目录的读写权限或日志文件【", "014001000000052") + logFile + Kingdee.BOS.Resource.ResManager.LoadKDString("】是否只读。", "014001000000055") + "\r\n" + ex.Message + "\r\n" + ex.StackTrace;
        }
      }
      return resultMessage;
    }

    /// <summary>
    /// Passes through to CFLogUtils so that the folder here is the one the cleanup searches.
    /// </summary>
    private static System.IO.DirectoryInfo GetLogDictionaryInfo(string rootPath)
    {
      return Kingdee.BOS.Util.CFLogUtils.GetLogDictionaryInfo(rootPath);
    }

    /// <summary>
    /// Passes through to CFLogUtils, which keeps rotation names and cleanup patterns consistent.
    /// </summary>
    private static string GetLogFileName(string rootPath, string AppName, string version, string fileExt = "txt", bool isRename = false)
    {
      return Kingdee.BOS.Util.CFLogUtils.GetLogFileName(rootPath, AppName, version, fileExt, isRename);
    }

    /// <summary>
    /// Collects the sections in the order OS, CPU, memory, network, disk, GPU. Disposing the
    /// KDMachineInfo releases the static query cache, so each call queries afresh. An exception in
    /// any section stops the remaining ones and appends its message, stack trace and a line of 20
    /// '#' characters.
    /// </summary>
    public static string GetLocalMachineInfo()
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      try
      {
        using (Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo kdMachineInfo = new Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo())
        {
          stringBuilder.AppendLine(kdMachineInfo.GetOSInfo());
          stringBuilder.AppendLine(kdMachineInfo.GetCpuInfo());
          stringBuilder.AppendLine(kdMachineInfo.GetMemoryInfo());
          stringBuilder.AppendLine(kdMachineInfo.GetNetworkInfo());
          stringBuilder.AppendLine(kdMachineInfo.GetHardDiskInfo());
          stringBuilder.AppendLine(kdMachineInfo.GetGPUInfo());
        }
      }
      catch (System.Exception ex)
      {
        stringBuilder.AppendLine(ex.Message);
        stringBuilder.AppendLine(ex.StackTrace);
        stringBuilder.AppendLine(new string('#', 20));
      }
      return stringBuilder.ToString();
    }

    private static object lockLogFileOpe = new object();
  }

  /// <summary>
  /// Formats machine details into aligned "caption &lt;=&gt; value" lines. It reads some values
  /// from the runtime and DNS, and others from System.Management queries cached in a static
  /// dictionary.
  /// </summary>
  public class KDMachineInfo : System.IDisposable
  {
    private const char C_SPILTECHAR = '|';
    private const int C_CAPLEN = 35;
    /// <summary>
    /// A cache shared by all instances, keyed by KD_WmiType member name. It is null until the first
    /// lookup and is reset to null by Release.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, System.Management.ManagementObjectCollection> WmiDict = (System.Collections.Generic.Dictionary<string, System.Management.ManagementObjectCollection>) null;
    /// <summary>
    /// Guards creation and release of the shared cache.
    /// </summary>
    private static object lockObj = new object();

    public void Dispose()
    {
      this.Release();
    }

    /// <summary>
    /// Disposes every cached collection, ignoring per-item failures, then drops the dictionary so
    /// the next lookup rebuilds it. Because the cache is static, disposing any one instance clears
    /// it for all.
    /// </summary>
    private void Release()
    {
      lock (Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.lockObj)
      {
        if (Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict != null)
        {
          using (System.Collections.Generic.Dictionary<string, System.Management.ManagementObjectCollection>.Enumerator enumerator = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              System.Collections.Generic.KeyValuePair<string, System.Management.ManagementObjectCollection> current = enumerator.Current;
              try
              {
                if (current.Value != null)
                  current.Value.Dispose();
              }
              catch (System.Exception ex)
              {
              }
            }
          }
          Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict.Clear();
          Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict = (System.Collections.Generic.Dictionary<string, System.Management.ManagementObjectCollection>) null;
        }
      }
    }

    private static System.Management.ManagementObjectCollection GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType key)
    {
      // The enum value is turned into its member name, which is the key the cache was filled with.
      return Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(((object) key).ToString());
    }

    /// <summary>
    /// Uses a double-checked null test so only one thread builds the cache. Building it runs a
    /// "SELECT * FROM" query for every KD_WmiType member, so each member name must be a queryable
    /// class. A key not in the enum throws KeyNotFoundException.
    /// </summary>
    private static System.Management.ManagementObjectCollection GetSearchItem(string key)
    {
      if (Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict == null)
      {
        lock (Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.lockObj)
        {
          if (Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict == null)
          {
            Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict = new System.Collections.Generic.Dictionary<string, System.Management.ManagementObjectCollection>();
            string[] names = System.Enum.GetNames(typeof (Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType));
            foreach (string selecttype in names)
            {
              System.Management.ManagementObjectSearcher managementObjectSearcher = new System.Management.ManagementObjectSearcher("SELECT * FROM " + selecttype);
              // The searcher is disposed after Get, while the returned collection stays cached for
              // later enumeration.
              using (managementObjectSearcher)
              {
                System.Management.ManagementObjectCollection objectCollection = managementObjectSearcher.Get();
                Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict.Add(selecttype, objectCollection);
              }
            }
          }
        }
      }
      return Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.WmiDict[key];
    }

    /// <summary>
    /// Returns the VolumeSerialNumber of the first logical disk, or an empty string when the query
    /// yields no disks.
    /// </summary>
    public string GetHardDiskNumber()
    {
      string str = string.Empty;
      // The cached collection stays in WmiDict and is disposed by Release, so later reads of this
      // key can enumerate it again.
      System.Management.ManagementObjectCollection searchItem = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType.Win32_LogicalDisk);
      {
        foreach (System.Management.ManagementBaseObject managementBaseObject in searchItem)
        {
          str = managementBaseObject["VolumeSerialNumber"].ToString();
          break;
        }
      }
      return str;
    }

    /// <summary>
    /// Returns the Processorid of the first processor only, or an empty string when none is listed.
    /// </summary>
    public string GetCPUNumber()
    {
      string str = string.Empty;
      System.Management.ManagementObjectCollection searchItem = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType.Win32_Processor);
      {
        foreach (System.Management.ManagementBaseObject managementBaseObject in searchItem)
        {
          str = managementBaseObject["Processorid"].ToString();
          break;
        }
      }
      return str;
    }

    /// <summary>
    /// Returns the PartNumber of the first memory module, or an empty string when none is listed.
    /// </summary>
    public string GetMemoryNumber()
    {
      string str = string.Empty;
      System.Management.ManagementObjectCollection searchItem = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType.Win32_PhysicalMemory);
      {
        foreach (System.Management.ManagementBaseObject managementBaseObject in searchItem)
        {
          str = managementBaseObject["PartNumber"].ToString();
          break;
        }
      }
      return str;
    }

    /// <summary>
    /// Lists only drives that are ready, so empty optical or unmounted drives are left out.
    /// </summary>
    public string GetHardDiskInfo()
    {
      System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      stringBuilder.AppendLine("# HardDisk Info. #");
      foreach (System.IO.DriveInfo driveInfo in drives)
      {
        if (driveInfo.IsReady)
        {
          double totalMB = (double) driveInfo.TotalSize / 1024.0 / 1024.0;
          double freeMB = (double) driveInfo.TotalFreeSpace / 1024.0 / 1024.0;
          // Format slots {2}, {3}, {4} and {1} are the file system, total MB, free MB and free
          // percent. For a 107374182400-byte drive with 53687091200 bytes free, this prints
          // "NTFS/102400MB/51200MB/50.00% Available;". The sizes are truncated by the cast to
          // long.
          stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("{0}           " + '|'.ToString() + "{2}/{3}MB/{4}MB/{1}% Available;", new object[5]
          {
            (object) driveInfo.Name,
            (object) string.Format("{0:F2}", (object) (freeMB / totalMB * 100.0)),
            (object) driveInfo.DriveFormat,
            (object) ((long) totalMB),
            (object) ((long) freeMB)
          }), 35, '|', "<=>  "));
        }
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// AlginCaption trims each caption before padding it to 35 characters, so the uneven spaces in
    /// these literals do not change the alignment.
    /// </summary>
    public string GetOSInfo()
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      stringBuilder.AppendLine("# OS Info. #");
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("Machine       " + '|'.ToString() + "{0};", (object) System.Environment.MachineName), 35, '|', "<=>  "));
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("OS            " + '|'.ToString() + "{0};", (object) System.Environment.OSVersion), 35, '|', "<=>  "));
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("System Folder " + '|'.ToString() + "{0};", (object) System.Environment.SystemDirectory), 35, '|', "<=>  "));
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("Language      " + '|'.ToString() + "{0};", (object) System.Globalization.CultureInfo.InstalledUICulture.EnglishName), 35, '|', "<=>  "));
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("NativeCalendarName      " + '|'.ToString() + "{0};", (object) System.Globalization.CultureInfo.InstalledUICulture.DateTimeFormat.NativeCalendarName), 35, '|', "<=>  "));
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format(".NET          " + '|'.ToString() + "{0};", (object) System.Environment.Version), 35, '|', "<=>  "));
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("Current Folder" + '|'.ToString() + "{0};", (object) System.Environment.CurrentDirectory), 35, '|', "<=>  "));
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("Current User  " + '|'.ToString() + "{0};", (object) System.Environment.UserName), 35, '|', "<=>  "));
      return stringBuilder.ToString();
    }

    public string GetNetworkInfo()
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      // The two address lines come from DNS for the local host name. The rest comes from the
      // adapter query.
      stringBuilder.AppendLine("# Network Adapters #");
      string hostName = System.Net.Dns.GetHostName();
      System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(hostName);
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("IPv4          " + '|'.ToString() + "{0}", (object) hostEntry.AddressList[0]), 35, '|', "<=>  "));
      hostEntry = System.Net.Dns.GetHostEntry(hostName);
      stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("IPv6          " + '|'.ToString() + "{0};", (object) hostEntry.AddressList[0]), 35, '|', "<=>  "));
      System.Management.ManagementObjectCollection searchItem = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType.Win32_NetworkAdapterConfiguration);
      {
        foreach (System.Management.ManagementBaseObject managementBaseObject in searchItem)
        {
          // The boolean property renders as "True", so only adapters with IP enabled are listed.
          if (managementBaseObject["IPEnabled"].ToString() == "True")
          {
            stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("MAC           " + '|'.ToString() + "{0};", managementBaseObject["MacAddress"]), 35, '|', "<=>  "));
            stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("Caption       " + '|'.ToString() + "{0};", managementBaseObject["Caption"]), 35, '|', "<=>  "));
            stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("Description   " + '|'.ToString() + "{0};", managementBaseObject["Description"]), 35, '|', "<=>  "));
            // Every non-empty property of an enabled adapter follows, so MAC, Caption and
            // Description also appear again in this dump.
            foreach (System.Management.PropertyData prop in managementBaseObject.Properties)
            {
              string strline = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.FetchPropInfo(prop);
              if (!string.IsNullOrWhiteSpace(strline))
              {
                stringBuilder.AppendLine(strline);
              }
            }
          }
        }
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Capacity values are in bytes and are summed over all modules. Two modules of 8589934592
    /// bytes give 17179869184, which prints as 16384 MB. Convert.ToInt64 turns a null Capacity into
    /// 0, and any exception is written into the section instead of being thrown.
    /// </summary>
    public string GetMemoryInfo()
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      stringBuilder.AppendLine("# Memory Info. #");
      try
      {
        long totalCapacity = 0;
        System.Management.ManagementObjectCollection searchItem = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType.Win32_PhysicalMemory);
        {
          // moduleCount counts the memory modules but is never read.
          int moduleCount = 1;
          foreach (System.Management.ManagementBaseObject managementBaseObject in searchItem)
          {
            object obj = managementBaseObject["Capacity"];
            totalCapacity += System.Convert.ToInt64(obj);
            ++moduleCount;
          }
          stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("Ram Total     " + '|'.ToString() + "[{0} MB];", (object) (totalCapacity / 1024L / 1024L)), 35, '|', "<=>  "));
        }
      }
      catch (System.Exception ex)
      {
        stringBuilder.AppendLine("Exception:" + ex.Message);
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes four lines per processor, taking each value as the query reports it. A missing
    /// property concatenates as empty.
    /// </summary>
    public string GetCpuInfo()
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      stringBuilder.AppendLine("# CPU Info. #");
      System.Management.ManagementObjectCollection searchItem = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType.Win32_Processor);
      {
        foreach (System.Management.ManagementBaseObject managementBaseObject in searchItem)
        {
          stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("CPU Supplier  " + '|'.ToString() + managementBaseObject["Manufacturer"] + ";", 35, '|', "<=>  "));
          stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("Prod. Name    " + '|'.ToString() + managementBaseObject["Name"] + ";", 35, '|', "<=>  "));
          stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("Max Fre.      " + '|'.ToString() + managementBaseObject["MaxClockSpeed"] + ";", 35, '|', "<=>  "));
          stringBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption("Cur Fre.      " + '|'.ToString() + managementBaseObject["CurrentClockSpeed"] + ";", 35, '|', "<=>  "));
        }
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Named properties go into the main builder, and every other non-empty property goes into the
    /// detail builder. The details are appended once, after all adapters, under a line of 20 dots.
    /// </summary>
    public string GetGPUInfo()
    {
      System.Text.StringBuilder gpuInfoBuilder = new System.Text.StringBuilder();
      System.Text.StringBuilder detailBuilder = new System.Text.StringBuilder();
      try
      {
        gpuInfoBuilder.AppendLine("# Dislay Adapters #");
        detailBuilder.AppendLine(new string('.', 20));
        System.Management.ManagementObjectCollection mng = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.GetSearchItem(Kingdee.BOS.ServiceFacade.PelvaRa.KD_WmiType.Win32_VideoController);
        {
          int adapterIndex = 0;
          foreach (System.Management.ManagementBaseObject managementBaseObject in mng)
          {
            ++adapterIndex;
            // Each adapter is numbered from 1 in a dashed header.
            gpuInfoBuilder.AppendLine(string.Format("----------{0}----------", (object) adapterIndex));
            foreach (System.Management.PropertyData prop in managementBaseObject.Properties)
            {
              object obj = prop.Value;
              switch (prop.Name)
              {
                case "Description":
                  gpuInfoBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("* Description" + '|'.ToString() + "[{0}]", obj), 35, '|', "<=>  "));
                  // The continue statements move on to the next property, so named properties are
                  // kept out of the detail dump.
                  continue;
                case "AcceleratorCapabilities":
                  gpuInfoBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("* AcceleratorCapabilities" + '|'.ToString() + "[{0}]", prop.Value), 35, '|', "<=>  "));
                  continue;
                case "AdapterRAM":
                  // AdapterRAM is in bytes and becomes MB as a decimal, so 4294967296 prints 4096.
                  // A null value or one that cannot be parsed leaves 0.
                  decimal d = new decimal(0);
                  if (obj != null)
                    decimal.TryParse(obj.ToString(), out d);
                  gpuInfoBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("* AdapterRAM" + '|'.ToString() + "[{0}  MB]", (object) (d / new decimal(1048576))), 35, '|', "<=>  "));
                  continue;
                case "InstalledDisplayDrivers":
                  gpuInfoBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("* InstalledDisplayDrivers" + '|'.ToString() + "[{0}]", obj), 35, '|', "<=>  "));
                  continue;
                case "Status":
                  gpuInfoBuilder.AppendLine(Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("* Status" + '|'.ToString() + "[{0}]", obj), 35, '|', "<=>  "));
                  continue;
              }
              string strline = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.FetchPropInfo(prop);
              if (!string.IsNullOrWhiteSpace(strline))
              {
                detailBuilder.AppendLine(strline);
              }
            }
          }
          gpuInfoBuilder.AppendLine(detailBuilder.ToString());
        }
      }
      catch (System.Exception ex)
      {
        gpuInfoBuilder.AppendLine(ex.Message);
        gpuInfoBuilder.AppendLine(ex.StackTrace);
        gpuInfoBuilder.AppendLine(new string('#', 20));
      }
      return gpuInfoBuilder.ToString();
    }

    /// <summary>
    /// Splits on splitChar, trims the first part, and pads or cuts it to exactly capLen characters
    /// before capSplit. The other parts are rejoined with "|". For example, "Processors|8" gives
    /// "Processors", 25 spaces, then "&lt;=&gt;  8". Text without the separator returns an empty
    /// string.
    /// </summary>
    public static string AlginCaption(string kvpstring, int capLen = 35, char splitChar = '|', string capSplit = "<=>  ")
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      string[] strArray = kvpstring.Split(new char[1]
      {
        splitChar
      });
      if (strArray.Length > 1)
      {
        stringBuilder.Append((strArray[0].Trim() + new string(' ', capLen)).Substring(0, capLen));
        stringBuilder.Append(capSplit);
        stringBuilder.Append(string.Join("|", strArray, 1, strArray.Length - 1));
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns one aligned line for a property, or an empty string when its value is null or blank.
    /// The array type is detected from the value's ToString, which for arrays is the type name.
    /// </summary>
    private static string FetchPropInfo(System.Management.PropertyData prop)
    {
      string strline = string.Empty;
      string str = string.Empty;
      object obj = prop.Value;
      if (obj != null && obj.ToString() == "System.String[]")
      {
        // A string array becomes comma-joined text. An empty array becomes "", which then produces
        // no line.
        string[] strArray = (string[]) obj;
        if (strArray.Length > 0)
          str = string.Join(",", strArray);
        obj = (object) str;
      }
      else if (obj != null && obj.ToString() == "System.UInt16[]")
      {
        // A ushort array such as {1, 3} becomes "1,3".
        ushort[] numArray = (ushort[]) obj;
        if (numArray.Length > 0)
          str = string.Join<ushort>(",", (System.Collections.Generic.IEnumerable<ushort>) numArray);
        obj = (object) str;
      }
      if (obj != null && !string.IsNullOrWhiteSpace(obj.ToString()))
      {
        strline = Kingdee.BOS.ServiceFacade.PelvaRa.KDMachineInfo.AlginCaption(string.Format("{0}         " + '|'.ToString() + "{1};", (object) prop.Name, obj), 35, '|', "<=>  ");
      }
      return strline;
    }
  }

  /// <summary>
  /// Holds either a successful value or a ServiceException. Only code in this assembly can create
  /// instances or set Successful and Exception, while ReturnValue can be set publicly.
  /// </summary>
  public class AsyncResult<T>
  {
    internal AsyncResult()
    {
    }

    /// <summary>
    /// A failed result leaves ReturnValue at default(T), so callers should check Successful first.
    /// </summary>
    internal static Kingdee.BOS.ServiceFacade.PelvaRa.AsyncResult<T> Fail(Kingdee.BOS.ServiceFacade.PelvaRa.ServiceException ex)
    {
      Kingdee.BOS.ServiceFacade.PelvaRa.AsyncResult<T> asyncResult = new Kingdee.BOS.ServiceFacade.PelvaRa.AsyncResult<T>();
      asyncResult.Successful = false;
      asyncResult.ReturnValue = default (T);
      asyncResult.Exception = ex;
      return asyncResult;
    }

    internal static Kingdee.BOS.ServiceFacade.PelvaRa.AsyncResult<T> Success(T result)
    {
      Kingdee.BOS.ServiceFacade.PelvaRa.AsyncResult<T> asyncResult = new Kingdee.BOS.ServiceFacade.PelvaRa.AsyncResult<T>();
      asyncResult.Successful = true;
      asyncResult.ReturnValue = result;
      asyncResult.Exception = null;
      return asyncResult;
    }

    public bool Successful { get; internal set; }

    public T ReturnValue { get; set; }

    public Kingdee.BOS.ServiceFacade.PelvaRa.ServiceException Exception { get; internal set; }
  }

  /// <summary>
  /// Keeps a process-wide count of pending HTTP requests whose URL contains one of two service type
  /// names. GetLock uses the count to answer whether a non-concurrent action may proceed.
  /// </summary>
  public static class KDServiceRequestSimpleLocker
  {
    private const string C_DYNAMIC_SERVICE = "Kingdee.BOS.ServiceFacade.ServicesStub.DynamicForm.DynamicForgaldeRo";
    private const string C_ACCTOUNT_SERVICE = "Kingdee.BOS.ServiceFacade.ServicesStub.Account.AccountService";
    /// <summary>
    /// Maps each service name to its lower-case form, which is the text searched for in lower-cased
    /// request URLs.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, string> _Services = new System.Collections.Generic.Dictionary<string, string>();
    private static int _RequstingCount = 0;
    private static object _lockReqeustCount = new object();

    static KDServiceRequestSimpleLocker()
    {
      // Values are stored in lower case because IsLockReq lower-cases the URL before searching.
      Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._Services[Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker.C_DYNAMIC_SERVICE] = Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker.C_DYNAMIC_SERVICE.ToLowerInvariant();
      Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._Services[Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker.C_ACCTOUNT_SERVICE] = Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker.C_ACCTOUNT_SERVICE.ToLowerInvariant();
    }

    /// <summary>
    /// With concurrency allowed this always returns true. Otherwise it returns true only when no
    /// tracked request is pending. The count is read here without the lock.
    /// </summary>
    public static bool GetLock(bool concurrency = true)
    {
      bool flag = true;
      if (!concurrency)
        flag = Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount <= 0;
      return flag;
    }

    public static void Reset()
    {
      lock (Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._lockReqeustCount)
        Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount = 0;
    }

    public static void LockRequest(System.Net.HttpWebRequest req)
    {
      // A null request does not count, because includeNull is false here.
      if (!Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker.IsLockReq(req, false))
        return;
      lock (Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._lockReqeustCount)
      {
        // A negative count is reset to 0 before the increment, so the count starts from 0 again.
        if (Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount < 0)
          Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount = 0;
        ++Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount;
      }
    }

    /// <summary>
    /// Unlike LockRequest, a null request counts here, so ReleaseRequest(null) decrements. With a
    /// count of 1 it drops to 0.
    /// </summary>
    public static void ReleaseRequest(System.Net.HttpWebRequest req)
    {
      if (!Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker.IsLockReq(req, true))
        return;
      lock (Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._lockReqeustCount)
      {
        --Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount;
        // The count never stays below zero, so extra releases cannot make later GetLock calls
        // return false.
        if (Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount >= 0)
          return;
        Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._RequstingCount = 0;
      }
    }

    private static bool IsLockReq(System.Net.HttpWebRequest req, bool includeNull = true)
    {
      bool flag = includeNull && req == null;
      if (req != null)
      {
        string url = req.RequestUri.ToString().ToLowerInvariant();
        using (System.Collections.Generic.Dictionary<string, string>.Enumerator enumerator = Kingdee.BOS.ServiceFacade.PelvaRa.KDServiceRequestSimpleLocker._Services.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            System.Collections.Generic.KeyValuePair<string, string> local = enumerator.Current;
            flag = url.IndexOf(local.Value) > 0;
            if (flag)
              break;
          }
        }
      }
      return flag;
    }
  }
}
