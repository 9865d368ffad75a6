using System;

namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 操作日志转存规则
    /// </summary>
    public class OperateLogRule
    {
        /// <summary>
        /// 当前已缓存的日志数量
        /// </summary>
        public double count { get; set; }
        /// <summary>
        /// 上次转存是否成功
        /// </summary>
        public Boolean parseResult { get; set; }
        /// <summary>
        /// 日志备份开关
        /// </summary>
        public Boolean enableFileBackup { get; set; }
        /// <summary>
        /// 日志备份至文件服务器
        /// </summary>
        public Boolean backToFileServer { get; set; }
        /// <summary>
        /// 强制备份开关
        /// 说明：只是在基础设置上的备份开关设置为否，然后每天会强制转存一次的日志
        /// </summary>
        public Boolean forceFileBackup { get; set; }
        /// <summary>
        /// 立即备份
        /// </summary>
        public Boolean backUpRightNow { get; set; }
        /// <summary>
        /// 强制备份的表数量
        /// </summary>
        public int backupDay { get; set; }
        /// <summary>
        /// 当前天数
        /// </summary>
        public int backupTime { get; set; }
        /// <summary>
        /// 日志表缓存阈值
        /// </summary>
        public int backupToLogTime { get; set; }
        /// <summary>
        /// 最后转存时间
        /// </summary>
        public string lastBKDate { get; set; }
        /// <summary>
        /// 是否已转存至历史日志表
        /// 对此进行判断，只有转存至历史日志表的日志才进行备份到文件转存操作
        /// </summary>
        public Boolean enableLogDBBackup { get; set; }
        /// <summary>
        /// 日志表保留天数
        /// </summary>
        public int operateLogFileDay { get; set; }
        /// <summary>
        /// 本地日志保留天数
        /// </summary>
        public int opreateLogBKLength { get; set; }
        /// <summary>
        /// 本地备份目录
        /// </summary>
        public string backupPath { get; set; }
    }
}
