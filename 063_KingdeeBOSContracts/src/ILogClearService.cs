namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Returns the attachment Id of a backup, looked up by the backup record's Id.
    /// </summary>
    public interface ILogClearService
    {
        /// <summary>
        /// 获取备份附件Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id">备份信息Id</param>
        /// <returns></returns>
        string GetBackupFileId(Context ctx, string id);
    }
}
