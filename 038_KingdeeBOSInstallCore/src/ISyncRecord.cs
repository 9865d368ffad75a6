using System;
using Kingdee.BOS.DataCenterInfo;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 记录最后一次与管理中心同步相关处理《用户信息，授权信息，文件，虚拟目录》
    /// </summary>
    public interface ISyncRecord
    {

        /// <summary>
        /// 开始传输
        /// </summary>
        void BeginUpload();

        /// <summary>
        /// 上传最新数据中心信息
        /// </summary>
        /// <param name="fullDCInfo"></param>
        void UploadFullDCInfo(UploadFullDCInfo fullDCInfo);

        /// <summary>
        /// 更改为当前时间戳
        /// </summary>
        /// <param name="dataCenterId"></param>
        /// <param name="uploadDate"></param>
        void ChangeUploadDate(string dataCenterId, DateTime? uploadDate);

        /// <summary>
        /// 结束传输
        /// </summary>
        void EndUpload();

        /// <summary>
        /// 查询数据中心信息，用于接收客户端同步客户端节点信息
        /// </summary>
        /// <param name="mcUrl"></param>
        /// <param name="dataCenterId"></param>
        /// <param name="ptNo"></param>
        void SyncFullDCInfo(string mcUrl, string dataCenterId, string ptNo = "");
    }
}
