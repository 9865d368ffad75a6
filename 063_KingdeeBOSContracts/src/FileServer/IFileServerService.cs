using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Contracts.FileServer
{
    /// <summary>
    /// 文件服务器服务
    /// </summary>
    public interface IFileServerService
    {
        /// <summary>
        /// 文件存储生效方式
        /// </summary>
        bool UsedFileServer(Context ctx);

        /// <summary>
        /// 保存个文件
        /// </summary>
        bool SaveCloudFile(Context ctx, KDFile file);

        /// <summary>
        /// 查找一个文件
        /// </summary>
        KDFile FindById(Context ctx, string fid);

        /// <summary>
        /// 批量查找文件
        /// </summary>
        List<KDFile> FindByIds(Context ctx, List<string> fids);
        /// <summary>
        /// 查找文件信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        KDFile GetKDFileById(Context ctx, string fid);

        /// <summary>
        /// 保存文件存储服务器
        /// </summary>
        bool SaveFileAddress(Context ctx, DynamicObject obj);

        /// <summary>
        /// 获得已配置的文件类型对应的存储服务类的名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        string GetUsedStorageServiceClassName(Context ctx);

        /// <summary>
        /// 删除文件服务器地址
        /// </summary>
        bool DeleteFileServerAddress(Context ctx, string[] pkIds);

        /// <summary>
        /// 加载文件服务器地址
        /// </summary>
        DynamicObject[] LoadFileServerAddress(Context ctx);

        /// <summary>
        /// 保存文件存储生效方式
        /// </summary>
        bool SaveStorageService(Context ctx, string fid, string className, string configXml, bool used);

        /// <summary>
        /// 获取文件存储方式
        ///     1: DataBase
        ///     2: FileService
        /// </summary>
        int GetFileStorgaeType(Context ctx);

        /// <summary>
        /// 更新配置版本
        /// </summary>
        int UpdateFileServerConfigVersion(Context ctx);

        /// <summary>
        /// Removes the file record identified by fid. DeleteAttachment removes a bill's attachments
        /// instead. Before removing a file that other attachments may point to, callers can check
        /// ExistOtherRef.
        /// </summary>
        void Delete(Context ctx, string fid);

        /// <summary>
        /// 删除单据的附件
        /// </summary>
        bool DeleteAttachment(Context ctx, object pk, AttachmentKey attachmentKey, BusinessInfo billInfo);

        /// <summary>
        /// 是否文件服务器服务已经被使用
        /// </summary>
        bool IsFileServerServiceUsed(Context ctx, string[] ids);

        /// <summary>
        /// 是否云存储服务已经被使用
        /// </summary>
        bool IsCloudStorageServiceUsed(Context ctx, string[] ids);

        /// <summary>
        /// 文件服务器是否存在
        /// </summary>
        bool IsFileServerAddressSynchronous(Context ctx, string id);

        /// <summary>
        /// 文件服务器同步
        /// </summary>
        void SynchronousFileServerAddressToFileInfo(Context ctx, string id);

        /// <summary>
        /// 将数据库存储转换为文件服务器存储
        /// </summary>
        /// <param name="fId">文件Id</param>
        /// <param name="fFileId">文件编号</param>
        /// <returns></returns>
        bool ChangeDB2FileServer(Context ctx, string fId, string fFileId);

        /// <summary>
        /// 更新SWF文件的URL
        /// </summary>
        bool UpdateSwfLocation(Context context, KDFile kFile);
        /// <summary>
        /// 更新附件文件的预览类型和页数
        /// </summary>
        /// <param name="context"></param>
        /// <param name="kFile"></param>
        /// <returns></returns>
        bool UpdatePreviewInfo(Context context, KDFile kFile);
        /// <summary>
        /// 保存缩略图信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="nFile"></param>
        /// <returns></returns>
        bool SaveNailInfo(Context context, NailFileInfo nFile);

        /// <summary>
        /// 删除缩略图信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="thumbnailId"></param>
        void DeleteNailInfo(Context ctx, string thumbnailId);

        /// <summary>
        /// 获取缩略图信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="thumbnailId"></param>
        /// <returns></returns>
        NailFileInfo GetNailFileInfoById(Context ctx, string thumbnailId);

        /// <summary>
        /// 更新文件表的缩略图序号
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fileId"></param>
        /// <param name="thumbnailId"></param>
        /// <returns></returns>
        bool UpdateFileNailNumber(Context context, string fileId, string thumbnailId);
        /// <summary>
        /// 更新附件表的缩略图序号
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attachmentId"></param>
        /// <param name="thumbnailId"></param>
        /// <returns></returns>
        bool UpdateAttachmentNailNumber(Context context, int attachmentId, string thumbnailId);

        /// <summary>
        /// 获取文件
        /// </summary>
        /// <param name="fId">文件ID</param>
        /// <returns>KDFile</returns>
        KDFile GetTransferRecord(Context ctx, string fId);

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fId">文件ID</param>
        void DeleteTransferRecord(Context ctx, string fId);

        /// <summary>
        /// 获取传输数据(数据库到数据库、数据库到共享服、共享服到数据库) -- 附件传输插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <param name="excludeAttaIds">排除传输的附件Id集合</param>
        /// <param name="attaIdList">附件Id集合</param>
        /// <returns>是否执行成功</returns>
        bool TryGetDatabaseTranList(Context ctx, Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams, List<string> excludeAttaIds, out List<string> attaIdList);

        /// <summary>
        /// 获取传输数据(文件到文件、数据库到共享服、共享服到数据库) -- 附件传输插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selectedStore">源存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="selectedConn">目标存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <param name="excludeAttaIds">排除传输的附件Id集合</param>
        /// <param name="fileIdList">文件Id和其扩展名的集合</param>
        /// <returns>是否执行成功</returns>
        bool TryGetFileServiceTranList(Context ctx, string selectedStore, string selectedConn, Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams, List<string> excludeAttaIds, out List<Tuple<string, string, string>> fileIdList);

        /// <summary>
        /// 获取传输数据(文件到文件) -- 文件字段传输插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selectedStore">源存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="selectedConn">目标存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <param name="excludeFileIds">排除传输的文件Id集合</param>
        /// <returns>传输源的文件字段Id和文件Id的集合</returns>
        Dictionary<string, string> GetFileFieldTranList(Context ctx, string selectedStore, string selectedConn, FileTransferFilterParams filterParams, List<string> excludeFileIds);

        /// <summary>
        /// 获取传输数据(文件到文件) -- AWS目录移动插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="connConfig">连接Id</param>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <param name="excludeFileIds">排除传输的文件Id集合</param>
        /// <returns>传输源的文件Id和文件Id的集合</returns>
        List<string> GetAwsDirMoveTranList(Context ctx, int connConfig, FileTransferFilterParams filterParams, List<string> excludeFileIds);
        
        /// <summary>
        /// 根据过滤条件组成文件传输Sql的Where条件
        /// </summary>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <param name="paramList">参数列表</param>
        /// <returns>Sql字符串</returns>
        string GetAllWhereFilterSql(Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams, out List<SqlParam> paramList);

        /// <summary>
        /// 识别目标的存储途径(共享服)
        /// </summary>
        Dictionary<string, string> LoadTargetStore(Context ctx, out EnumObject storeTypeEnumObjs, out EnumObject targetStoreEnumObjs);
        
        /// <summary>
        /// 获取目标连接方式(云存储)
        /// </summary>
        Dictionary<string, string> LoadCloudStorageConnConfigObj(Context ctx, string fileServiceClassName, ref EnumObject connConfEnumObj);
        
        /// <summary>
        /// 存储传输配置的连接方式枚举值(共享服)
        /// </summary>
        Dictionary<string, FileServerConArg> LoadFileServerConnConfigObj(Context ctx, ref EnumObject connConfEnumObj);
        
        /// <summary>
        /// 获取计算传输计算依据的附件Id、文件扩展名和文件大小(共享服)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selectedStore">源存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="selectedConn">目标存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <returns>传输源的附件Id、文件扩展名和文件大小的集合</returns>
        List<Tuple<string, string, int>> GetCalculateTransInfo(Context ctx, string selectedStore, string selectedConn, Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams);
        
        /// <summary>
        /// 获取计算文件字段传输计算依据(文件到文件) -- (文件到文件)
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="selectedStore">源存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="selectedConn">目标存储方式(2：存储方式，3：连接方式)</param>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <returns>传输源的文件字段Id和文件大小的集合</returns>
        Dictionary<string, int> GetFielFieldTransInfo(Context ctx, string selectedStore, string selectedConn, FileTransferFilterParams filterParams);
        
        /// <summary>
        /// 获取计算字段传输计算依据(文件到文件) -- AWS目录插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="connConfig">连接Id</param>
        /// <param name="filterParams">自定义单据过滤条件</param>
        /// <returns>传输源的文件Id和文件大小的集合</returns>
        Dictionary<string, int> GetAwsDirMoveTransInfo(Context ctx, int connConfig, FileTransferFilterParams filterParams);
        
        /// <summary>
        /// 附件传输的统一更新操作(数据库到数据库、数据库到共享服、共享服到数据库) -- 附件传输插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="storageType">文件存储类型</param>
        /// <param name="operateResults">附件Id和文件传输结果的集合</param>
        void UpdateDatabaseStorageTransfer(Context ctx, int storageType, Dictionary<string, FileServiceResult> operateResults);
        
        /// <summary>
        /// 附件传输的统一更新操作(文件到文件) -- 附件传输插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="storageType">文件存储类型</param>
        /// <param name="fileServiceId">文件存储配置ID</param>
        /// <param name="operateResults">附件Id和原文件传输结果的集合</param>
        /// <param name="swfOperateResults">附件Id和swf文件传输结果的集合</param>
        void UpdateFileServiceStorageTransfer(Context ctx, int storageType, int fileServiceId, Dictionary<string, FileServiceResult> operateResults, Dictionary<string, FileServiceResult> swfOperateResults);
        
        /// <summary>
        /// 附件传输的统一更新操作(文件到文件) -- 附件传输插件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="storageType">文件存储类型</param>
        /// <param name="fileServiceId">文件存储配置ID</param>
        /// <param name="operateResults">附件Id和原文件传输结果的集合</param>
        /// <param name="swfOperateResults">附件Id和swf文件传输结果的集合</param>
        /// <param name="previewFileOperateResults">附件Id和预览文件传输结果的集合</param>
        void UpdateFileServiceStorageTransfer(Context ctx, int storageType, int fileServiceId, Dictionary<string, FileServiceResult> operateResults, Dictionary<string, FileServiceResult> swfOperateResults, Dictionary<string, FileServiceResult> previewFileOperateResults);

        /// <summary>
        /// 获取存放在数据库的文件阅读器
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="attaIdList">附件ID集合</param>
        /// <returns>IDataReader 文件阅读器</returns>
        IDataReader GetDBFileReader(Context ctx, List<string> attaIdList);

        /// <summary>
        /// 清除所有的存放在数据库的文件
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>清除数量</returns>
        int ClearAllDatabaseStorage(Context ctx);

        /// <summary>
        /// 知悉是否有未完成的文件传输记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>文件传输方式标识和未完成的文件传输数量的字典</returns>
        Dictionary<string, int> GetCalculateTransDirtyDataInfo(Context ctx);

        /// <summary>
        /// 记录分批更新文件服务的文件传输记录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tranRecordIds">文件传输记录</param>
        bool TryGetTranRecordByPart(Context ctx, out List<string> tranRecordIds);
        
        /// <summary>
        /// 根据请求获取应用中心外网访问地址
        /// </summary>
        string GetAppSiteOuterNetUrl(Context ctx, HttpRequest request);

        /// <summary>
        /// 获取文件流控状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        bool GetIsFlowControlled(Context ctx);

        /// <summary>
        /// 获取文件流控结果集
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        FlowControlInfo GetFlowControlInfo(Context ctx, Enu_FlowCrlType type);

        /// <summary>
        /// 文件名的黑白名单验证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        FileServiceResult ValidateWhiteList(Context ctx, string fileName);

        /// <summary>
        /// 获取所有文件服务配置插件
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Dictionary<int, string> GetFileServicePluginDic(Context ctx);

        /// <summary>
        /// 批量获取文件与共享地址的关联关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Dictionary<int, int> GetFsConnIdsOfFiles(Context ctx);

        /// <summary>
        /// 批量获取文件与云存储地址的关联关系
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Dictionary<int, int> GetCsConnIdsOfFiles(Context ctx);

        /// <summary>
        /// 判断是否真的被其他地方附件或文件引用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        bool ExistOtherRef(Context ctx, string fileId);

        /// <summary>
        /// 替换文件服务器的IP
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileServerId"></param>
        /// <param name="newIP"></param>
        void UpdateFileServerIP(Context ctx, int fileServerId, string newIP);

        /// <summary>
        /// 获取在线预览url
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="downloadUrl"></param>
        /// <returns></returns>
        string GetOnlineViewUrl(Context ctx, string downloadUrl);

        /// <summary>
        /// 获取支持在线预览的文件类型列表
        /// </summary>
        /// <returns></returns>
        string[] GetOnlineViewSupportTypes(Context ctx);

        /// <summary>
        /// 根据表单计算附件个数并更新
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        [Obsolete("请使用批量升级方法 UpgradeAttachmentCount，此方法不再维护")]
        void UpgradeAttachmentCount(Context ctx, string formId);

        /// <summary>
        /// 根据表单批量升级附件数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formIds">单据标识</param>
        /// <returns></returns>
        FileServiceResult UpgradeAttachmentCount(Context ctx, IEnumerable<string> formIds);

        /// <summary>
        /// 禁用文件服务
        /// </summary>
        /// <param name="ctx"></param>
        void DisableFileService(Context ctx);

        /// <summary>
        /// 设置附件文件的大小和类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessInfo">元数据</param>
        /// <param name="dynObjs">单据数据包</param>
        void SetDynamicObjectFileInfos(Context ctx, BusinessInfo businessInfo, DynamicObjectCollection dynObjs);

        /// <summary>
        /// 获取Aws中存储的指定目录
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="connConfig">连接配置Id</param>
        /// <returns>目录集合</returns>
        List<string> GetAwsStorageDirs(Context ctx, int connConfig);

        /// <summary>
        /// 批量获取附件(附件传输插件使用)
        /// </summary>
        DynamicObject[] LoadFileInfos(Context ctx, string[] fileIds);
        
        /// <summary>
        /// 设置单据的临时内码
        /// </summary>
        void UpdateBillInterId(Context ctx, string pkValue, string tempBillInterId, string formId);

        /// <summary>
        /// 判断是否为黑名单
        /// </summary>
        FileServiceResult ValidateFileName(Context ctx, string fileName);

        /// <summary>
        /// 根据一个单据视图，批量删除其附件(文件服务器)
        /// </summary>
        DeleteResult TryClearBillAttachments(Context ctx, IBillView billView, out List<string> serverFileIds);
        /// <summary>
        /// 检查当前附件是否可以下载
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        bool CheckAttachmentIsCanDownload(Context ctx, string fileId);
    }

    /// <summary>
    /// 文件预览转换服务
    /// </summary>
    public interface IPreviewFileConvertService
    {
        /// <summary>
        /// 获取在线预览文件地址
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="kFile">文件</param>
        /// <param name="downloadUrl">文件下载地址</param>
        /// <returns></returns>
        PreviewFileConvertResult ConvertOfficeToPreviewFile(Context ctx, KDFile kFile, string downloadUrl);
    }
}
