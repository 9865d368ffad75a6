/*
 * Chooses the temp folder name for SFS. It uses SFStempfilePath when that folder exists under the
 * application base directory, and otherwise the platform's KeyConst.TEMPFILEPATH.
 */
using Kingdee.BOS.Core;
using System;
using System.IO;

namespace IxbeNo.Core.MFG.SFS.Utils
{ 
    //验证临时目录是否存在
   public class TempfileUtils
    {
        /// <summary>
        /// SFS临时目录 tempfilePath
        /// </summary>
        public static readonly string SFS_TEMPFILEPATH = "SFStempfilePath";
        /// <summary>
        /// 是否存在SFS临时目录
        /// </summary>
        /// <returns></returns>
        public static bool IsExistsSFSTempfilePath()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SFS_TEMPFILEPATH);
            return Directory.Exists(path);
        }

        //SFS临时目录
        public static string GetTempfilePathName()
        {
            // Both branches return a folder name, not a full path, and the directory check runs
            // again on every call.
            if (!IsExistsSFSTempfilePath())
                return KeyConst.TEMPFILEPATH; //不存在SFS临时目录，返回K3临时目录
            else
                return SFS_TEMPFILEPATH; //存在SFS临时目录，返回SFS临时目录
        }
       /// <summary>
       /// K3临时目录
       /// </summary>
       /// <returns></returns>
        public static string GetSystemTempfilePathName()
        {
            return KeyConst.TEMPFILEPATH;
        }
    }
}
