/*
 * Wraps the export operations of a background service, and every call sends an explicit Context as
 * its first argument. The constructor enables compression, allows twenty minutes per call and
 * points HostURL at KDConfiguration.Current.BPSiteUrl, so the calls reach the site configured
 * there.
 */
using System;
using Kingdee.BOS;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.Export
{
    public class ExportServiceProxy : BaseServiceProxy
    {
        public ExportServiceProxy()
        {
            Compressed = true;
            // TimeSpan(0,20,0) gives twenty minutes per call.
            TimeOut = new TimeSpan(0,20,0);
            // The URL is read once at construction, so a later change to BPSiteUrl does not affect
            // an existing instance.
            HostURL = KDConfiguration.Current.BPSiteUrl;
        }

        protected override string ServiceName
        {
            get { return "Kingdee.BOS.Background.ServicesStub.Export.ExportService"; }
        }

        /// <summary>
        /// 执行导出
        /// </summary>
        /// <param name="context">导出上下文</param>
        /// <param name="formId">表单编码</param>
        /// <param name="schemeId">导出方案</param>
        /// <param name="permissionItemId">权限项目</param>
        /// <param name="exportPageSize">分批导出记录数</param>
        public bool ExecuteExport(Context context, string formId, string schemeId, string permissionItemId, int exportPageSize)
        {
            // exportPageSize is passed through as the batch size, and the bool result is returned
            // to the caller unchanged.
            return base.ExecuteService<bool>("ExecuteExport", new object[] { context, formId, schemeId, permissionItemId, exportPageSize });
        }

        /// <summary>
        /// 删除导出文件
        /// </summary>
        public void DeleteExportFile(Context context, string fileId)
        {
            // A bool result is requested but discarded, so callers cannot tell from this method
            // whether the file was removed.
            base.ExecuteService<bool>("DeleteExportFile", new object[] { context, fileId });
        }

        /// <summary>
        /// 获取当前所有异步导出队列个数
        /// </summary>
        public int GetAllExportQueueNumber(Context context)
        {
            return base.ExecuteService<int>("GetAllExportQueueNumber", new object[] { context });
        }

        /// <summary>
        /// 获取导出队列中的个数
        /// </summary>
        public int GetExportQueueNumber(Context context, long recId)
        {
            return base.ExecuteService<int>("GetExportQueueNumber", new object[] { context, recId});
        }
    }
}
