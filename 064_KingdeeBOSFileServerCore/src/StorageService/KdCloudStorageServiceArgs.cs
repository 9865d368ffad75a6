namespace Kingdee.BOS.FileServer.Core.StorageService
{
    /// <summary>
    /// KdCloudStorageService配置对象
    /// </summary>
    public class KdCloudStorageServiceArgs
    {
        /// <summary>
        /// 账号
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
    }
}
