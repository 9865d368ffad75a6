/*
 * Holds the shared work of note-print data providers: turning ORM row collections into plain value
 * rows, building sort clauses, grouping and totalling rows, and resolving image fields into bytes.
 * Callers set FormMetadata, BusinessInfo, Context, View and EventProxy before the data methods
 * run, because sorting, formatting, image loading and plugin calls read them directly. Image
 * values that parse as a GUID are fetched from the file server, and any other value is downloaded
 * over HTTP relative to the current request's application root. Results go into a concurrent cache
 * that CacheImage can fill in parallel. Options copied from the view session by InitOption control
 * image parallelism and whether a licence watermark is painted on each output page. Dotted field
 * references in dynamic expressions are rewritten to their underscore property names, and those
 * names are registered on the row type.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.DataSource;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.ServiceHelper.Report;
using Kingdee.BOS.Util;
using DataSourceUtil = Kingdee.BOS.NotePrinting.Framework.DataSource.DataSourceUtil;
using OBTEVIKConstant = Kingdee.BOS.NotePrinting.Ctrl.Print.OBTEVIKConstant;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// Base for the print data providers. It keeps the per-print state (metadata, context, view,
    /// plugin proxy, sort, template id and options) that the data methods below read, so that state
    /// must be set before they run.
    /// </summary>
    public abstract class BaseDataProvider : AbstractPrintDataProvider
    {
        /// <summary>
        /// Image bytes keyed by picture id or URL string, shared by CacheImage and
        /// GetBasePropertyFieldImageValue. Only GetBasePropertyFieldImageValue creates it on
        /// demand; CacheImage writes into it without creating it, so it must already be assigned
        /// before CacheImage runs.
        /// </summary>
        public ConcurrentDictionary<string, byte[]> imageCacheDictionary = null;

        // 并行加载图片ID
        private static readonly string OptionKey_CacheImage;

        // 并行加载图片ID
        private static readonly string[] OptionKeys;

        // 打印许可实体
        private PrintLic printLic = null;

        // 同一层次的选项
        private Dictionary<string, object> options;

        /// <summary>
        /// One GUID string per provider instance, set as the ControlKey of every watermark painter
        /// this instance adds to a page.
        /// </summary>
        private readonly string instanceId = Guid.NewGuid().ToString();

        // 打印许可水印
        private static readonly string OptionKey_LicWaterMark;

        // 对外开放的键，各个场景可以自由设置，包括自身内部的计算功能和插件中依赖此设置
        private static string[] Keys;

        /// <summary>
        /// 模板元数据
        /// </summary>
        private FormMetadata formMetadata;

        /// <summary>
        /// 根上下文
        /// </summary>
        private Context context;

        /// <summary>
        /// 动态窗体视图
        /// </summary>
        private IDynamicFormView view;

        /// <summary>
        /// 动态窗体视图插件代理
        /// </summary>
        private DynamicFormViewPlugInProxy eventProxy;

        /// <summary>
        /// 单据模板业务对象模型
        /// </summary>
        private BusinessInfo businessInfo;

        /// <summary>
        /// 正在进行的操作类型
        /// </summary>
        private PrintActionType printActionType;

        /// <summary>
        /// 运行时排序
        /// </summary>
        private string runtimeSort;

        /// <summary>
        /// 打印导出数据包
        /// </summary>
        private PrintExportInfo printExportInfo;

        /// <summary>
        /// 运行时套打模板Id
        /// </summary>
        private string runTemplateId;

        /// <summary>
        /// Keys holds the option names any scene may set, and OptionKeys holds the internal ones.
        /// InitOption reads both lists from the view session, and subclasses can replace OptionKeys
        /// by overriding GetOptionKeys.
        /// </summary>
        static BaseDataProvider()
        {
            OptionKey_CacheImage = "CacheImageParallelism";
            OptionKeys = new string[] { OptionKey_CacheImage };
            OptionKey_LicWaterMark = "NotePrint.LicWaterMark";
            Keys = new string[] { OptionKey_LicWaterMark };
        }

        /// <summary>
        /// 模板元数据
        /// </summary>
        public virtual FormMetadata FormMetadata
        {
            get { return this.formMetadata; }
            set { this.formMetadata = value; }
        }

        /// <summary>
        /// 根上下文
        /// </summary>
        public virtual Context Context
        {
            get { return this.context; }
            set { this.context = value; }
        }

        /// <summary>
        /// 动态窗体视图
        /// </summary>
        protected virtual IDynamicFormView View
        {
            get { return this.view; }
            set { this.view = value; }
        }

        /// <summary>
        /// Gives internal callers the protected View without widening the property's access.
        /// </summary>
        internal IDynamicFormView GetDynamicFormView()
        {
            return this.View;
        }

        /// <summary>
        /// 动态窗体视图插件代理
        /// </summary>
        protected virtual DynamicFormViewPlugInProxy EventProxy
        {
            get { return this.eventProxy; }
            set { this.eventProxy = value; }
        }

        /// <summary>
        /// 单据模板业务对象模型
        /// </summary>
        internal virtual BusinessInfo BusinessInfo
        {
            get { return this.businessInfo; }
            set { this.businessInfo = value; }
        }

        /// <summary>
        /// 正在进行的操作类型
        /// </summary>
        protected virtual PrintActionType PrintActionType
        {
            get { return this.printActionType; }
            set { this.printActionType = value; }
        }

        /// <summary>
        /// 运行时排序
        /// </summary>
        protected virtual string RuntimeSort
        {
            get { return this.runtimeSort; }
            set { this.runtimeSort = value; }
        }

        /// <summary>
        /// 打印导出数据包
        /// </summary>
        protected PrintExportInfo PrintExportInfo
        {
            get { return this.printExportInfo; }
            private set { this.printExportInfo = value; }
        }

        /// <summary>
        /// The only way to set PrintExportInfo from outside, because the property setter is
        /// private.
        /// </summary>
        public void SetPrintExportInfo(PrintExportInfo printExportInfo)
        {
            this.PrintExportInfo = printExportInfo;
        }

        /// <summary>
        /// 格式化单元格取值
        /// </summary>
        protected virtual IList FormatCellValue(DynamicObjectCollection dyCollection)
        {
            // Builds one ArrayList per row in the collection's order, and each list holds the
            // row's values in property order. An empty collection yields an empty list.
            IList list = new ArrayList();

            foreach (DynamicObject dy in dyCollection)
            {
                ArrayList row = new ArrayList();
                this.ChangeDynamicDetail(row, dy, dyCollection);
                list.Add(row);
            }

            return list;
        }

        /// <summary>
        /// The base version only records the template id for plugins and later lookups. Subclasses
        /// use strId and sortSqlString to load their data.
        /// </summary>
        public virtual void InitializeProvider(string strId, string templateId, string sortSqlString = null)
        {
            this.RunTemplateId = templateId;
        }

        /// <summary>
        /// 运行时套打模板Id
        /// </summary>
        public string RunTemplateId
        {
            get { return this.runTemplateId; }
            private set { this.runTemplateId = value; }
        }

        /// <summary>
        /// 加载特殊动态属性
        /// </summary>
        private void ChangeDynamicDetail(ArrayList row, DynamicObject dy, DynamicObjectCollection dyCollection)
        {
            // Values are read by property index j, so each row gets exactly one entry per property
            // of the item type, in the same order. Properties that are missed still get a value,
            // so column positions stay aligned.
            int num = dyCollection.DynamicCollectionItemPropertyType.Properties.Count;
            for (int j = 0; j < num; j++)
            {
                string key = dyCollection.DynamicCollectionItemPropertyType.Properties[j].Name;
                object obj = dy[j];
                // A key with an underscore that BusinessInfo does not know is treated as a
                // flattened reference, the same "." to "_" form that GroupData and
                // FormatDynamicFieldExpression produce, such as "FMaterialId_FName". Its value is
                // added as it is, with no field formatting.
                if (key.Contains("_") &&
                    !this.BusinessInfo.ContainsKey(key))
                {
                    // Splitting with a count of 2 cuts only at the first underscore, so "A_B_C"
                    // gives ["A", "B_C"] and k is "A".
                    Regex regex = new Regex("_");
                    string[] arr = regex.Split(key, 2);
                    var k = arr[0];

                    if (this.BusinessInfo.ContainsKey(k)
                        && !this.BusinessInfo.Entrys.Exists(p => p.Key.Equals(k)))
                    {
                        row.Add(dy[j]);
                    }
                    else
                    {
                        row.Add(dy[j]);
                    }

                    continue;
                }

                // Other keys are looked up in FormMetadata's BusinessInfo, not this.BusinessInfo.
                // Without metadata, every remaining value is added raw.
                Field f = null;
                if (this.FormMetadata != null)
                    f = this.FormMetadata.BusinessInfo.GetField(key);
                if (f != null)
                {
                    // Known fields go through FormateValue, which turns image fields into byte
                    // arrays. All other values pass through unchanged.
                    obj = this.FormateValue(f, dy[j], dy, this.FormMetadata);
                    row.Add(obj);
                }
                else
                    row.Add(obj); //属性
            }
        }

        /// <summary>
        /// 获取DataSource中，指定字段排序
        /// </summary>
        protected string GetOrderByClause(
            R1PrintDataSource dataSource)
        {
            // Without an associate parameter, a sort is produced only for the head entity of a
            // form whose element type is 100 or 400. Any other case returns an empty string. With
            // an associate parameter, entity stays null and sort fields are not checked against
            // any entity.
            R1PrintDataParameter associateParameter = dataSource.GetAssociateParameter();
            Entity entity = null;
            if (associateParameter == null)
            {
                if (this.BusinessInfo == null || this.BusinessInfo.GetForm() == null)
                    return string.Empty;
                if (this.BusinessInfo.GetForm().ElementType != 100 &&
                    this.BusinessInfo.GetForm().ElementType != 400)
                    return string.Empty;
                if (!(this.BusinessInfo.GetEntity(dataSource.DataSourceId) is HeadEntity))
                    return string.Empty;
                entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
            }

            // hasSeqSort is shared by the system and user loops. Once any "_FSeq" sort has been
            // seen, the default sequence sort at the end is not added.
            bool hasSeqSort = false;
            var orderByList = new List<string>();
            // System sort items are processed first, so they lead the clause. Every sort item is
            // cast to SystemR1PrintDataSortItem to read IsSystem.
            List<R1PrintDataSortItem> systemSortItems = dataSource.GetSortFields().Where(
                p => (p as SystemR1PrintDataSortItem).IsSystem).ToList();
            foreach (R1PrintDataSortItem sortFieldContainer in systemSortItems)
            {
                SystemR1PrintDataSortItem dataSortItem = (SystemR1PrintDataSortItem)sortFieldContainer;
                string sortField = dataSortItem.getSortField();
                // Any "X_FSeq" becomes plain "FSeq", and hasSeqSort records that a sequence column is
                // already present, so the default seq sort is not appended again.
                if (sortField.EndsWith("_FSeq", StringComparison.OrdinalIgnoreCase))
                {
                    sortField = "FSeq";
                    hasSeqSort = true;
                }

                // When an entity is fixed, only the part before the first '.' is looked up, so
                // "FMaterialId.FNumber" checks "FMaterialId". Items whose field is unknown or
                // belongs to another entity are dropped.
                if (entity != null)
                {
                    if (string.IsNullOrWhiteSpace(sortField))
                        continue;
                    var field = this.BusinessInfo.GetField(sortField.Split(new char[1]
                    {
                        '.'
                    })[0]);

                    if (field == null || field.Entity != entity)
                        continue;
                }

                // System sorts are always ascending and never repeated. Two items that both end in
                // "_FSeq" produce a single "FSeq ASC".
                if (!orderByList.Contains(sortField + " ASC"))
                    orderByList.Add(sortField + " ASC");
            }

            // A runtime sort, appended as given, replaces every user-defined sort item. System
            // items added above are kept in front of it.
            if (!string.IsNullOrWhiteSpace(RuntimeSort))
            {
                orderByList.Add(RuntimeSort);
            }
            else
            {
                List<R1PrintDataSortItem> userSortItems = (from p in dataSource.GetSortFields()
                                                   where !(p as SystemR1PrintDataSortItem).IsSystem
                                                   select p).ToList();
                foreach (R1PrintDataSortItem systemR1PrintDataSortItem in userSortItems)
                {
                    SystemR1PrintDataSortItem dataSortItem = (SystemR1PrintDataSortItem)systemR1PrintDataSortItem;
                    string sortField = dataSortItem.getSortField();
                    if (sortField.EndsWith("_FSeq", StringComparison.OrdinalIgnoreCase))
                    {
                        sortField = "FSeq";
                        hasSeqSort = true;
                    }

                    if (entity != null)
                    {
                        if (sortField.IsNullOrEmptyOrWhiteSpace())
                            continue;
                        var field = this.BusinessInfo.GetField(sortField.Split(new char[1]
                        {
                            '.'
                        })[0]);

                        if (field == null || field.Entity != entity)
                            continue;
                    }

                    // User items contribute their own sort string, which carries their direction.
                    // Unlike system items they are not deduplicated, and empty strings are
                    // skipped.
                    if (!sortField.IsNullOrEmpty())
                    {
                        string sortString = dataSortItem.GetSortString();
                        if (sortString.Length > 0)
                            orderByList.Add(sortString);
                    }
                }
            }

            // A default sort on the entity's sequence column is added only when no "_FSeq" sort
            // was seen, the print is not merged, metadata exists and the provider is not a
            // SysReportNoteDataProvider. For example, with table alias "A" and seq key "FSeq" it
            // appends "A.FSeq ASC".
            if (!hasSeqSort &&
                !this.IsMergedPrint &&
                !this.FormMetadata.IsNullOrEmpty() &&
                !(this is SysReportNoteDataProvider)
                )
            {
                var entityTemp = FormMetadata.BusinessInfo.GetEntity(dataSource.DataSourceId);
                if (!entityTemp.SeqFieldKey.IsNullOrEmptyOrWhiteSpace())
                    orderByList.Add(entityTemp.TableAlias + "." + entityTemp.SeqFieldKey + " ASC");
            }

            // Returns only the comma-joined column list, without the ORDER BY keyword. When
            // nothing qualifies, the result is an empty string.
            return string.Join(",", orderByList);
        }

        /// <summary>
        /// ImageField values are already bytes and are cast. A non-byte value becomes null.
        /// File-server and picture fields with a non-empty id are fetched through GetImageByte.
        /// Everything else, including empty picture values, is returned unchanged.
        /// </summary>
        private object FormateValue(
            Field field,
            object value,
            DynamicObject dy,
            FormMetadata meta)
        {
            object obj = null;
            if (field is Kingdee.BOS.Core.Metadata.FieldElement.ImageField)
                obj = value as byte[];
            else if((field is ImageFileServerField || field is PictureField) && !value.IsNullOrEmptyOrWhiteSpace())
            {
                GetImageByte(value, field, ref obj);
            }
            else
                obj = value;
            return obj;
        }

        /// <summary>
        /// The default comes from the runtime config. A session option replaces it only when it is
        /// positive or -1, which ParallelOptions treats as no limit. For example, "4" gives 4,
        /// while "0" or "-3" keep the config value.
        /// </summary>
        private int CacheImageParallelism
        {
            get
            {
                int result = RuntimeConfigArgUtil.MaxDegreeOfParallelism(this.ConfigInstance);

                object obj;
                if (this.GetOption(OptionKey_CacheImage, out obj))
                {
                    int val = ObjectUtils.Object2Int(obj);
                    if (val > 0 || val == -1) result = val;
                }

                return result;
            }
        }

        /// <summary>
        /// 缓存图像
        /// </summary>
        public void CacheImage(HashSet<string> needLoadPicIds)
        {
            // A null or empty set does nothing. Each id is fetched once on a worker thread through
            // GetImageByte(string), and a failed fetch is stored as null.
            if (needLoadPicIds == null || needLoadPicIds.Count == 0) return;
            int picParallelism = this.CacheImageParallelism;

            // logInfo
            StringBuilder builder = new StringBuilder();
            // One StringBuilder collects timings from all worker threads. Appends inside the
            // action take a lock on it, and the final total is appended after the parallel run
            // completes.
            builder.AppendLine($"CacheImageParallelism:{picParallelism}");
            
            // 开始批量加载图片
            ParallelAction(
                 source: needLoadPicIds,
                 action: id =>
                 {
                     Stopwatch watch = new Stopwatch();
                     watch.Start();

                     byte[] imageByte = GetImageByte(id);
                     // The id set is a HashSet, so each key is written once. ConcurrentDictionary
                     // lets the worker threads add entries at the same time.
                     imageCacheDictionary[id] = imageByte;

                     watch.Stop();

                     // append log info
                     lock (builder)
                     {
                         builder.AppendLine($"threadId:{Thread.CurrentThread.ManagedThreadId},picId:{id},spendTime:{watch.ElapsedMilliseconds}(ms)");
                     }
                 },
                 option: new ParallelOptions { MaxDegreeOfParallelism = picParallelism },
                 logFunc: ts =>
                 {
                     builder.Append($"totoalspendTime:{ts.TotalMilliseconds}(ms)");
                     return builder.ToString();
                 }
             );
        }

        /// <summary>
        /// 打印服务器获取图片字节
        /// </summary>
        public void GetImageByte(
            object value,
            Field field,
            ref object ret
            )
        {
            // The value's text decides the source: a GUID means a file server id, and anything
            // else is a URL path relative to the application root. On failure the exception is
            // logged and ret keeps whatever it held before.
            Guid guid = Guid.Empty;
            bool isGuid = Guid.TryParse(value.ToString(), out guid);
            var isImageFileServerThumbnailPrint = ConfigInstance != null
                 && RuntimeConfigArgUtil.IsImageFileServerThumbnailPrint(ConfigInstance);

            if (!isGuid)
            {
                // 不是附件服务器图片Id
                string imageWebSite = ObjectUtils.Object2String(value);
                if (!String.IsNullOrWhiteSpace(imageWebSite))
                {
                    // 插件修改的图片网址可能没有带nail=0，此处处理一次,默认采用缩略图，
                    // 因为(1) getimgbyurl.aspx采用缩略图属性用请求方传递fileid,在upload.aspx根据fileid获取是否缩略图配置
                    //     (2) DownloadFileData采用缩略图属性在DownloadFileCommand动态处理
                    //     所以在imageWebSite不修改缩略图属性

                    if (!isImageFileServerThumbnailPrint)
                    {
                        // Every occurrence of "nail=1" is turned into "nail=0" when thumbnail
                        // printing is off, so "x.aspx?fileid=7&nail=1" requests the full image.
                        // With thumbnail printing on, the URL is left as it was given.
                        imageWebSite = imageWebSite.Replace("nail=1", "nail=0");
                    }

                    imageWebSite = string.Format("{0}{1}", this.GetRequstUrl(), imageWebSite);

                    var uri = new UriBuilder(imageWebSite);
                    var newUri = uri.Uri;
                    using (var wc = new WebClient())
                    {
                        try
                        {
                            byte[] imagebyte = wc.DownloadData(newUri);
                            ret = imagebyte;
                        }
                        catch (Exception ex)
                        {
                            LoggerWithContext.Error(this.Context, "NotePrint-BaseDataProvider-GetImageByte", $"WebClient,Uri:{newUri}", ex);
                        }
                    }
                }
            }
            else
            {
                try
                {
                    // This path uses this.View.Context, so View must be set. Nail "1" asks the
                    // file service for the thumbnail when thumbnail printing is configured.
                    var fileInfo = new TFileInfo { FileId = value.ToString(), CTX = this.View.Context };

                    if (isImageFileServerThumbnailPrint)
                    {
                        fileInfo.Nail = "1";
                    }
                    var upDownloadService = new UpDownloadService();
                    ret = upDownloadService.GetFileData(fileInfo);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "NotePrint-BaseDataProvider-GetImageByte", $"UpDownloadService,FileId:{value}", ex);
                }
            }
        }

        /// <summary>
        /// Same source choice as the overload above, but it returns the bytes. It returns null for
        /// a blank non-GUID id or after any logged failure, and it also writes image resolution
        /// details to the debug output.
        /// </summary>
        internal byte[] GetImageByte(string picId)
        {
            Guid guid = Guid.Empty;
            bool isGuid = Guid.TryParse(picId, out guid);
            var isImageFileServerThumbnailPrint = ConfigInstance != null
                 && RuntimeConfigArgUtil.IsImageFileServerThumbnailPrint(ConfigInstance);

            if (!isGuid)
            {
                // 不是附件服务器图片Id
                if (String.IsNullOrWhiteSpace(picId))
                    return null;

                // 插件修改的图片网址可能没有带nail=0，此处处理一次,默认采用缩略图，
                // 因为(1) getimgbyurl.aspx采用缩略图属性用请求方传递fileid,在upload.aspx根据fileid获取是否缩略图配置
                //     (2) DownloadFileData采用缩略图属性在DownloadFileCommand动态处理
                //     所以在imageWebSite不修改缩略图属性
                Uri newUri;
                if (!isImageFileServerThumbnailPrint)
                {
                    picId = picId.Replace("nail=1", "nail=0");
                }

                picId = string.Format("{0}{1}", this.GetRequstUrl(), picId);

                var uri = new UriBuilder(picId);
                newUri = uri.Uri;
                using (var wc = new WebClient())
                {
                    try
                    {
                        byte[] imageByte = wc.DownloadData(newUri);

                        // This is the debug-log call only; it is skipped when ConfigInstance is
                        // null, as the thumbnail check above allows.
                        ConfigInstance?.ConsoleDebugInfo("DownloadImage",
                            () => this.ValidateImageBytes(imageByte, appendStr => $"BaseDataProvider Uri:{newUri},{appendStr}"));

                        return imageByte;
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(this.Context, "NotePrint-BaseDataProvider-GetImageByte", $"WebClient,Uri:{newUri}", ex);
                    }
                }
            }
            else
            {
                try
                {
                    var fileInfo = new TFileInfo { FileId = picId, CTX = this.View.Context };

                    if (isImageFileServerThumbnailPrint)
                    {
                        fileInfo.Nail = "1";
                    }
                    var upDownloadService = new UpDownloadService();
                    var imageBytes = upDownloadService.GetFileData(fileInfo);

                    // The KDFile lookup sits inside the debug lambda, so the extra file server
                    // query happens only when debug output actually evaluates it.
                    ConfigInstance?.ConsoleDebugInfo("DownloadImage",
                        () => this.ValidateImageBytes(imageBytes, appendStr =>
                        {
                            var kdFile = FileServerHelper.GetKDFileById(this.View.Context, picId);
                            if (kdFile == null)
                                return $"PicId:{picId}, KDFile is Null, {appendStr}";
                            else
                                return $"FileServerId:{kdFile.ID}, FileServerName:{kdFile.Name},{appendStr}";
                        }));

                    return imageBytes;
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "NotePrint-BaseDataProvider-GetImageByte", $"UpDownloadService,FileId:{picId}", ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Decodes the bytes with System.Drawing only to report their resolution. A decode failure
        /// is logged and described in the returned message rather than thrown. Null bytes return
        /// null and nothing is built.
        /// </summary>
        private string ValidateImageBytes(byte[] imageByte, Func<string, string> getLogMsgFunc)
        {
            if (imageByte == null) return null;

            try
            {
                using (MemoryStream stream = new MemoryStream(imageByte))
                {
                    var img = Image.FromStream(stream);
                    return getLogMsgFunc($"HorizontalResolution:{img.HorizontalResolution},VerticalResolution:{img.VerticalResolution}");
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "NotePrint-BaseDataProvider-ValidateImageBytes", ex.Message, ex);
                return getLogMsgFunc($"ErrMsg:{ex.Message},Stack:{ex.GetExceptionStackTrace()}");
            }
        }

        /// <summary>
        /// 创建动态的URI连接
        /// </summary>
        /// <param name="url">地址(类型可以是当前WEB地址，也可以是全限定路径)</param>
        /// <param name="fileid">ID</param>
        /// <returns></returns>
        private Uri OnCreateExtandUri(string url, string fileid)
        {
            // Joins the extra parameters with "?" when the URL has no query yet and with "&"
            // otherwise. For example, "a.aspx" becomes "a.aspx?fileid=…" and "a.aspx?x=1" becomes
            // "a.aspx?x=1&fileid=…".
            if (url.IndexOf("?") < 0)
                url += "?";
            else
                url += "&";
            //已经有参数应该用&符号连接

            url += string.Format("fileid={0}&dbid={1}&t={2}", fileid, this.Context.DBId, DateTime.Now.Ticks);
            //由于在本系统要生成唯一的URI，特在此加上时间

            #region [问题]
            //问题: 在没有put的情况下, 重复按键显示图片将收到No Content的消息, 即没有Response.BinaryWite的数据流
            //原因: 用HTTP.GET从Socket试图获得此URl返回流时, 发现HTTP.GET未改变此值.
            //处理: 添加时间节点标记, 用于区分不同的URL
            #endregion

            //设定地址
            UriBuilder builder = new UriBuilder(url);
            return builder.Uri;
        }

        /// <summary>
        /// 获取请求的地址
        /// </summary>
        /// <returns></returns>
        string GetRequstUrl()
        {
            var url = HttpContext.Current.Request.Url;
            string requestUrl = string.Format("{0}://{1}{2}{3}", url.Scheme, url.Host, url.IsDefaultPort ? "" : ":" + url.Port, HttpContext.Current.Request.ApplicationPath);
            requestUrl = requestUrl.TrimEnd('/') + "/";
            return requestUrl;
        }

        /// <summary>
        /// Joins the values of the group-by properties with commas. A null value adds nothing, not
        /// even an empty slot, so keys [A, B] with A null and B "x" give "x".
        /// </summary>
        private string GetGroupKey(DynamicObject dataObject, List<string> groupKeys)
        {
            List<string> groupValues = new List<string>();
            foreach (string key in groupKeys)
            {
                object val = dataObject[key];
                if (val == null)
                    continue;
                string groupValue;
                if (val is List<LocaleValue>)
                {
                    #region 当分组字段是多语言单据类型时

                    var localeValueList = val as List<LocaleValue>;
                    List<string> groupValueList = new List<string>();
                    foreach (LocaleValue locale in localeValueList)
                    {
                        // Localized values are taken in the current user's language. A list of
                        // locale values joins its non-blank texts with commas, so blank
                        // translations add nothing.
                        string valString = locale[this.Context.UserLocale.LCID];
                        if (!valString.IsNullOrEmptyOrWhiteSpace())
                            groupValueList.Add(valString.ToString());
                    }
                    groupValue = string.Join(",", groupValueList.ToArray());
                    #endregion
                }
                else if (val is LocaleValue)
                    groupValue = (val as LocaleValue)[this.Context.UserLocale.LCID];
                else if (val.IsNullOrEmptyOrWhiteSpace())
                    groupValue = string.Empty;
                else groupValue = val.ToString();

                groupValues.Add(groupValue);
            }

            return string.Join(",", groupValues);
        }

        private DynamicObject CreateGroupDataOjbect(
            DynamicObjectType objectType,
            List<DynamicObject> groupDataObjects,
            R1PrintDataSource dataSource)
        {
            // Returns null for an empty group. Properties that are not group fields copy the last
            // row's values, and group-field properties hold the computed statistic, so one row
            // stands for the whole group.
            DynamicObject lastGroupRow = groupDataObjects.LastOrDefault();
            if (groupDataObjects.Count <= 0 || lastGroupRow == null)
                return (DynamicObject)null;
            var summaryRow = new DynamicObject(objectType);
            foreach (DynamicProperty property in objectType.Properties)
            {
                if (!dataSource.GroupFields.Contains(property.Name))
                {
                    summaryRow[property.Name] = lastGroupRow[property.Name];
                }
                else
                {
                    int statType = this.GetStatType(dataSource.GroupFields, dataSource.GroupStatType, property.Name);
                    this.StatGroupData(groupDataObjects, summaryRow, statType, property);
                }
            }
            return summaryRow;
        }

        protected virtual void StatGroupData(
            List<DynamicObject> groupDataObjects,
            DynamicObject targetObj,
            int statType,
            DynamicProperty prop)
        {
            try
            {
                // statType selects 1 sum, 2 average, 3 max, 4 min and 5 count; anything else,
                // including 0, sums. Values that do not convert become 0, so text counts as zero
                // in a sum. Any exception is logged and the property is left as the new row had
                // it.
                switch (statType)
                {
                    case 1:
                        targetObj[prop.Name] = (object)groupDataObjects.Sum((Func<DynamicObject, Decimal>)(p => ObjectUtils.ToDecimal(p[prop.Name], new Decimal(0))));
                        break;
                    case 2:
                        targetObj[prop.Name] = (object)groupDataObjects.Average((Func<DynamicObject, Decimal>)(p => ObjectUtils.ToDecimal(p[prop.Name], new Decimal(0))));
                        break;
                    case 3:
                        targetObj[prop.Name] = (object)groupDataObjects.Max((Func<DynamicObject, Decimal>)(p => ObjectUtils.ToDecimal(p[prop.Name], new Decimal(0))));
                        break;
                    case 4:
                        targetObj[prop.Name] = (object)groupDataObjects.Min((Func<DynamicObject, Decimal>)(p => ObjectUtils.ToDecimal(p[prop.Name], new Decimal(0))));
                        break;
                    case 5:
                        targetObj[prop.Name] = (object)groupDataObjects.Count();
                        break;
                    default:
                        targetObj[prop.Name] = (object)groupDataObjects.Sum((Func<DynamicObject, Decimal>)(p => ObjectUtils.ToDecimal(p[prop.Name], new Decimal(0))));
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "NotePrint-GroupData", $"FieldNmae:{prop.Name},Type:{statType}", ex);
            }
        }

        internal DynamicObjectCollection GroupData(
            R1PrintDataSource dataSource,
            DynamicObjectCollection beforeGroupDataList)
        {
            // Group-by keys are flattened "." to "_" to match the row property names, so
            // "FMaterialId.FNumber" looks for "FMaterialId_FNumber". Keys with no matching
            // property are ignored.
            List<string> stringList = new List<string>();
            string str1 = string.Empty;
            foreach (string groupBy in dataSource.GroupBy)
            {
                string flatPropertyName = groupBy.Replace(".", "_");
                if (beforeGroupDataList.DynamicCollectionItemPropertyType.Properties.ContainsKey(flatPropertyName))
                    stringList.Add(flatPropertyName);
            }
            // objectList keeps the output order: each group appears as its key at the position of
            // its first matching row, and rows that fail the expression stay in place. For
            // example, rows r1 (g1), r2 (no match), r3 (g1) and r4 (g2) yield summary g1, r2,
            // summary g2.
            List<object> objectList = new List<object>();
            Dictionary<string, List<DynamicObject>> dictionary = new Dictionary<string, List<DynamicObject>>();
            for (int index = 0; index < beforeGroupDataList.Count; ++index)
            {
                DynamicObject dynamicObject = beforeGroupDataList[index];
                bool groupMatched = true;
                try
                {
                    // 需确定dynamicObject分组后，是否满足分组表达式(即dataSource.GroupExpression)
                    groupMatched = ObjectUtils.Object2Bool(PrintCalcExprParser.GetExpressionValue(dataSource.GroupExpression, dynamicObject, true), true);
                }
                catch (Exception ex)
                {
                    throw new KDNotePrintRuntimeException("NotePrint",
                        string.Format("汇总管理表达式计算异常：{0}", dataSource.GroupExpression), ex);
                }

                if (groupMatched)
                {
                    var groupKey = this.GetGroupKey(dynamicObject, stringList);
                    if (!dictionary.ContainsKey(groupKey))
                    {
                        dictionary[groupKey] = new List<DynamicObject>();
                        objectList.Add(groupKey);
                    }
                    dictionary[groupKey].Add(dynamicObject);
                }
                else
                {
                    objectList.Add(dynamicObject);
                }
            }

            // The result uses the input's item type, so the summary rows built from that type fit
            // alongside the ungrouped rows.
            var dynamicObjectCollection = new DynamicObjectCollection(
                beforeGroupDataList.DynamicCollectionItemPropertyType,
                null
                );

            for (int index = 0; index < objectList.Count; ++index)
            {
                if (objectList[index] is DynamicObject dynamicObject)
                    dynamicObjectCollection.Add(dynamicObject);
                else if (objectList[index] is string currGroup &&
                    dictionary.ContainsKey(currGroup))
                {
                    dynamicObjectCollection.Add(this.CreateGroupDataOjbect(
                        beforeGroupDataList.DynamicCollectionItemPropertyType,
                        dictionary[currGroup],
                        dataSource)
                        );
                }
            }
            return dynamicObjectCollection;
        }

        protected int GetStatType(List<string> groupFields, int groupStatType, string fieldName)
        {
            // The field's position in groupFields picks a decimal digit of groupStatType. With
            // fields [A, B, C] and 152, A gets 1, B gets 5 and C gets 2. A single-digit value
            // applies to every field. A position beyond the digit count gives 0, which
            // StatGroupData sums.
            int num = 0;
            if (groupFields != null && groupFields.Contains(fieldName))
            {
                int index = groupFields.IndexOf(fieldName);
                char[] charArray = groupStatType.ToString().ToCharArray();
                if (charArray.Length == 1)
                    num = groupStatType;
                else if (charArray.Length > 1 && charArray.Length > index)
                    num = ObjectUtils.Object2Int((object)charArray[index].ToString());
            }
            return num;
        }

        internal override bool IsBillHeadOrSubBillHead(string ds)
        {
            // Without metadata, no data source counts as a head. Otherwise both the main head and
            // sub-head entities count.
            if (this.FormMetadata == null || this.FormMetadata.BusinessInfo == null)
                return false;
            Entity entity = this.FormMetadata.BusinessInfo.GetEntity(ds);
            return entity is HeadEntity || entity is SubHeadEntity;
        }

        internal override int GetBackgroundPrintMaxPageCount()
        {
            // Reads FBackgroundPrintCount from the platform configuration parameters. A missing
            // context, a missing, null or non-positive value all fall back to
            // MaxPageCountDefaultValue.
            if (this.Context == null)
                return MaxPageCountDefaultValue;
            DynamicObject dynamicObject = SystemParameterServiceHelper.Load(this.Context, 0L, 0L, "BOS_PlatformConfig");
            if (dynamicObject != null && dynamicObject.DynamicObjectType.Properties.ContainsKey("FBackgroundPrintCount") &&
                dynamicObject["FBackgroundPrintCount"] != null)
            {
                int num = ObjectUtils.Object2Int(dynamicObject["FBackgroundPrintCount"]);
                if (num <= 0)
                    num = MaxPageCountDefaultValue;
                return num;
            }
            return MaxPageCountDefaultValue;
        }

        protected PreparePrintDataEventArgs PluginPreparePrintData(
            R1PrintDataSource dataSource,
            List<string> billIds,
            DynamicObjectType objType,
            DynamicObjectCollection objCollection)
        {
            // Hands the data source id, bill ids, fields, row type and a copied row array to
            // plugins. The caller reads the possibly changed args back from the returned object.
            // EventProxy must be set, and any plugin exception is rethrown wrapped.
            var e = new PreparePrintDataEventArgs(
                dataSource.DataSourceId,
                billIds,
                dataSource.Fields,
                this.IsMergedPrint)
            {
                NotePrintTplId = this.RunTemplateId
                ,
                DynamicObjectType = objType
                ,
                DataObjects = objCollection == null ? null : objCollection.ToArray()
            };
            try
            {
                this.EventProxy.FirePrepareNotePrintData(e);
                return e;
            }
            catch (Exception ex)
            {
                throw new KDNotePrintRuntimeException("NotePrint", string.Format("干预套打数据包插件执行异常"), ex);
            }
        }

        protected BaseDataProvider()
        {
        }

        /// <summary>
        /// 同一层次的选项
        /// </summary>
        private Dictionary<string, object> Options
        {
            get
            {
                // Created on first use, so options stay empty until InitOption finds matching
                // session keys.
                if (options == null)
                    options = new Dictionary<string, object>();
                return options;
            }
        }

        /// <summary>
        /// Only keys present in the view session are copied. Public keys are read first and the
        /// subclass keys after them, so a key in both lists ends with the same session value. A
        /// null view leaves the options empty.
        /// </summary>
        internal void InitOption(IDynamicFormView view)
        {
            if (view == null)
                return;
            // 先初始化"对外开放的键"
            foreach (var key in BaseDataProvider.Keys)
            {
                if (view.Session.ContainsKey(key))
                    this.Options[key] = view.Session[key];
            }

            // 再初始化"不对外开放的键"
            var keys = this.GetOptionKeys();
            if (keys == null || keys.Length == 0)
                return;
            foreach (var key in keys)
            {
                if (view.Session.ContainsKey(key))
                    this.Options[key] = view.Session[key];
            }
        }

        /// <summary>
        /// Subclasses override this to read their own session keys. The base list holds only the
        /// image parallelism key.
        /// </summary>
        internal virtual string[] GetOptionKeys()
        {
            return BaseDataProvider.OptionKeys;
        }

        /// <summary>
        /// Returns false only when the key is absent. A key stored with a null value returns true
        /// with a null value.
        /// </summary>
        internal bool GetOption(string key, out object val)
        {
            val = null;
            if (!this.Options.ContainsKey(key))
                return false;

            val = this.Options[key];
            return true;
        }

        private bool LicWaterMark
        {
            get
            {
                // The watermark is on by default. A session value replaces the default only when
                // it converts to a bool, and an unconvertible value keeps it on.
                bool result = true;

                object obj;
                if (this.GetOption(OptionKey_LicWaterMark, out obj))
                {
                    result = ObjectUtils.Object2Bool(obj, result);
                }

                return result;
            }
        }

        internal override void FireImportPage(PWPage widgetPage, R1PrintEngine engine)
        {
        }

        private PrintLic PrintLic
        {
            get
            {
                // The licence is fetched once and reused. If the service returns null, the next
                // access asks again.
                if (this.printLic == null)
                    this.printLic = PrintServiceHelper.GetPrintLicense(this.Context);
                return this.printLic;
            }
        }

        private WaterMarkOption CreateWaterMarkOption()
        {
            if (this.PrintLic == null)
                return null;

            string text = null;
            // Only demo and temporary licences have watermark text. Other licence types get null
            // and so no watermark.
            switch (printLic.LicType)
            {
                case PrintLicType.Demo:
                    text = ResManager.LoadKDString("演示版", "002014030024265", SubSystemType.BOS);
                    break;
                case PrintLicType.Temporary:
                    text = ResManager.LoadKDString("临时许可", "00215212000004547", SubSystemType.BOS);
                    break;
            }

            if (text.IsNullOrEmptyOrWhiteSpace())
                return null;

            // The text is drawn in SimSun at 24 pixels with no surrounding rectangle.
            return new WaterMarkOption
            {
                Text = text
                ,
                RectangleDrawOption = RectangleDrawOption.None
                ,
                Font = new Font("SimSun", 24f, GraphicsUnit.Pixel)
            };
        }

        internal override void FireImportOutputPage(Page page)
        {
            // Nothing is painted without a page or context, when the session option turns the
            // watermark off, or when the licence has no watermark text.
            if (page == null || this.Context == null) return;

            if (!this.LicWaterMark) return;

            WaterMarkOption option = this.CreateWaterMarkOption();
            if (option == null) return;
            // The bounds start 1 unit in from the origin and are 1 unit narrower and shorter than
            // the page. A 800×600 page gives (1, 1, 799, 599), and the rectangle size becomes
            // 799×599 after truncation.
            RectangleF bounds = new RectangleF(1.0F, 1.0F, page.getWidth() - 1.0F, page.getHeight() - 1.0F);
            option.RectangleWidth = (int)bounds.Width;
            option.RectangleHeight = (int)bounds.Height;
            WaterMarkPainter painter = new WaterMarkPainter(page.TemplateId, option);
            painter.setPainterBounds(bounds);
            painter.ControlKey = this.instanceId;
            painter.TemplateId = page.TemplateId;

            // The painter goes on the header layer and is tagged with this instance's id and the
            // page's template id.
            page.addPainter(painter, OBTEVIKConstant.LAYER_HEADER);
        }

        private ParallelOptions GetParallelOptions()
        {
            // Uses the runtime config's options when a config exists, and otherwise limits work to
            // two parallel tasks.
            if (ConfigInstance != null)
            {
                return ConfigInstance.CreateParallelOptions();
            }
            else
            {
                return new ParallelOptions { MaxDegreeOfParallelism = 2 };
            }
        }

        // 并行处理...
        internal TimeSpan ParallelAction<T>(IEnumerable<T> source, Action<T> action,
            ParallelOptions option = null,
            Func<TimeSpan, string> logFunc = null)
        {
            // The caller's options win; without them, GetParallelOptions decides. The elapsed time
            // comes back from ParallelUtil, and the log text is built only if the config's debug
            // output runs the lambda.
            if (option == null) option = GetParallelOptions();

            var timeSpan = ParallelUtil.ParallelAction(option, source, action);
            if (ConfigInstance != null && logFunc != null)
            {
                ConfigInstance.ConsoleDebugInfo("ParallelAction", () => logFunc(timeSpan));
            }
            return timeSpan;
        }

        #region 动态字段格式化
        /// <summary>
        /// 动态字段格式化为get方法
        /// </summary>
        /// <param name="refFieldList"></param>
        /// <param name="dataSource"></param>
        internal void FormatDynamicFieldExpression(List<string> refFieldList, R1PrintDataSource dataSource)
        {
            // Nothing happens without references or without dynamic or group expressions. The
            // mapping from dotted references to underscore property names is built first, and
            // expressions are then rewritten in place.
            if (ListUtils.IsEmpty(refFieldList))
                return;
            if (ListUtils.IsEmpty(dataSource.DynamicFieldExpressions) && ListUtils.IsEmpty(dataSource.GroupFieldExpressions))
                return;
            Dictionary<string, string> newRefFieldDict = new Dictionary<string, string>();
            foreach (string str in refFieldList)
            {
                string expression = str;
                if (expression.Contains("."))
                {
                    string[] arrFieldKey = expression.Split(new char[1] { '.' });
                    if (ListUtils.IsEmpty(arrFieldKey) || arrFieldKey.Length < 2)
                        continue;
                    string fieldKey = arrFieldKey[0];
                    if (fieldKey.IsNullOrEmptyOrWhiteSpace())
                        continue;
                    Field field = this.BusinessInfo.GetField(fieldKey);
                    if (field != null)
                    {
                        // When the first segment is a field, the whole reference is mapped, so
                        // "FMaterialId.FName" becomes "FMaterialId_FName".
                        newRefFieldDict[expression] = expression.Replace(".", "_");
                    }
                    else
                    {
                        fieldKey = arrFieldKey[1];
                        if (fieldKey.IsNullOrEmptyOrWhiteSpace())
                            continue;
                        field = this.BusinessInfo.GetField(fieldKey);
                        if (field != null)
                        {
                            // When only the second segment is a field, the first segment is
                            // stripped: "T.FMaterialId.FName" maps "FMaterialId.FName" to
                            // "FMaterialId_FName". "T.FQty" leaves no dot and is skipped.
                            expression = expression.Remove(0, expression.IndexOf('.') + 1);
                            if (expression.IsNullOrEmptyOrWhiteSpace() || !expression.Contains("."))
                                continue;
                            newRefFieldDict[expression] = expression.Replace(".", "_");
                        }
                    }
                }
            }
            if (ListUtils.IsEmpty(newRefFieldDict))
                return;
            if (!ListUtils.IsEmpty(dataSource.DynamicFieldExpressions))
            {
                foreach (var item in dataSource.DynamicFieldExpressions)
                {
                    string expression = item.Expression;
                    if (StringUtils.IsEmpty(expression))
                        continue;
                    item.Expression = this.RepalceExpression(expression, newRefFieldDict);
                }
            }

            if (!ListUtils.IsEmpty(dataSource.GroupFieldExpressions))
            {
                foreach (var item in dataSource.GroupFieldExpressions)
                {
                    // Both the value expression and the group condition of each group field are
                    // rewritten with the same mapping, so they keep referring to the same
                    // properties.
                    string expression = item.Expression;
                    if (!StringUtils.IsEmpty(expression))
                        item.Expression = this.RepalceExpression(expression, newRefFieldDict);
                    expression = item.GroupExpression;
                    if (!StringUtils.IsEmpty(expression))
                        item.GroupExpression = this.RepalceExpression(expression, newRefFieldDict);
                }
            }
        }

        /// <summary>
        /// False without a runtime config. Otherwise the config decides whether dynamic fields are
        /// filled after plugins run.
        /// </summary>
        internal bool IsFillDynamicFieldAfterPlugIn
        {
            get
            {
                bool result = false;

                if (ConfigInstance == null)
                    return result;

                RuntimeConfig config = ConfigInstance;
                result = RuntimeConfigArgUtil.IsFillDynamicFieldAfterPlugIn(config);

                return result;
            }
        }

        /// <summary>
        /// Uses plain substring replacement in dictionary order, so a key also matches inside
        /// longer names: "A.B" turns "A.BC" into "A_BC". Blank keys or values are skipped.
        /// </summary>
        private string RepalceExpression(string expression, Dictionary<string, string> newRefFieldDict)
        {
            if (!StringUtils.IsEmpty(expression) && !ListUtils.IsEmpty(newRefFieldDict))
            {
                foreach (var item in newRefFieldDict)
                {
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(item) || StringUtils.IsEmpty(item.Key) || StringUtils.IsEmpty(item.Value))
                        continue;
                    if (expression.Contains(item.Key))
                    {
                        expression = expression.Replace(item.Key, item.Value);
                    }
                }
            }

            return expression;
        }

        /// <summary>
        /// 不支持取值方式来预览图片类型的基础资料图片(即表达式@fieldKey)
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <returns></returns>
        internal bool GetBasePropertyFieldImageValue(
            string fieldKey,
            BusinessInfo businessInfo,
            object value,
            Dictionary<string, Field> basePtyImagefieldSet,
            out byte[] imgValue)
        {
            // The bool says whether the key is a base-property image field, and the bytes come
            // back through imgValue. ImageField values are decoded as Base64, and Convert throws
            // FormatException on invalid text.
            bool isImageField = false;
            imgValue = null;
            if (StringUtils.IsEmpty(fieldKey) || value.IsNullOrEmptyOrWhiteSpace())
                return isImageField;
            // 需确定是否基础资料属性类型图片
            if (!this.IsBasePropertyImageField(fieldKey, businessInfo, basePtyImagefieldSet))
                return isImageField;
            if (ListUtils.IsEmpty(basePtyImagefieldSet) ||
                !basePtyImagefieldSet.ContainsKey(fieldKey))
                return isImageField;
            Field field = basePtyImagefieldSet[fieldKey];
            if (field is ImageField)
            {
                isImageField = true;
                if (!value.IsNullOrEmptyOrWhiteSpace())
                {
                    imgValue = Convert.FromBase64String(ObjectUtils.Object2String(value));
                }
            }
            else if (field is ImageFileServerField || field is PictureField)
            {
                isImageField = true;
                // File-server and picture images go through the shared cache. A null result from a
                // failed fetch is cached too, so that id is not fetched again.
                if (this.imageCacheDictionary == null)
                {
                    this.imageCacheDictionary = new ConcurrentDictionary<string, byte[]>();
                }
                string imgFileId = ObjectUtils.Object2String(value);
                if (this.imageCacheDictionary.ContainsKey(imgFileId))
                {
                    imgValue = this.imageCacheDictionary[imgFileId];
                }
                else
                {
                    var imgByte = this.GetImageByte(imgFileId);
                    this.imageCacheDictionary[imgFileId] = imgByte;
                    imgValue = imgByte;
                }
            }
            return isImageField;
        }

        private bool IsBasePropertyImageField(
            string fieldKey,
            BusinessInfo businessInfo,
            Dictionary<string, Field> basePtyImagefieldSet)
        {
            // A key already in the dictionary answers at once. Otherwise the base property's
            // controlling base data field leads to the looked-up form's metadata, and the source
            // field's type there decides the answer.
            bool result = false;

            if (StringUtils.IsEmpty(fieldKey) || businessInfo == null)
                return result;

            if (!ListUtils.IsEmpty(basePtyImagefieldSet) && basePtyImagefieldSet.ContainsKey(fieldKey))
            {
                result = true;
                return result;
            }

            var basePropertyField = businessInfo.GetField(fieldKey);
            if (!(basePropertyField is BasePropertyField))
                return result;
            BasePropertyField field = basePropertyField as BasePropertyField;
            if (field.ControlField == null || !(field.ControlField is BaseDataField) ||
                field.SourceField == null || field.SourceField.Key.IsNullOrEmptyOrWhiteSpace())
                return result;

            string controlFieldFormId = (field.ControlField as BaseDataField).LookUpObject.FormId;
            if (StringUtils.IsEmpty(controlFieldFormId))
                return result;

            FormMetadata basePtyFormMeta = FormMetaDataCache.GetCachedFormMetaData(this.Context, controlFieldFormId);
            if (basePtyFormMeta == null)
                return result;

            var baseField = basePtyFormMeta.BusinessInfo.GetField(field.SourceField.Key);
            if (baseField is ImageFileServerField || baseField is PictureField || baseField is ImageField)
            {
                result = true;

                // The found field is recorded so later calls stop at the first check. Only a
                // dictionary passed in non-null keeps the entry, because a newly created one is
                // not returned. With a null dictionary, GetBasePropertyFieldImageValue then
                // returns false.
                if (basePtyImagefieldSet == null)
                {
                    basePtyImagefieldSet = new Dictionary<string, Field>();
                }
                basePtyImagefieldSet[fieldKey] = baseField;
            }

            return result;
        }

        /// <summary>
        /// 将动态添加的动态字段注册到动态实体中
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="dt"></param>
        internal void RegisterDynamicFieldProperty(R1PrintDataSource dataSource, DynamicObjectType dt)
        {
            if (dataSource.DynamicFieldExpressions != null)
            {
                // Only runs when the data source has dynamic field expressions. Each referenced
                // field becomes an object-typed simple property whose alias matches its name.
                List<string> refFieldList = DataSourceUtil.GetExperssionRefFieldList(this, dataSource);
                if (!ListUtils.IsEmpty(refFieldList))
                    refFieldList.ForEach(fieldKey =>
                {
                    string newFieldKey = fieldKey;
                    if (newFieldKey.Contains("."))
                    {
                        newFieldKey = StringUtils.GetString(newFieldKey, 1, ".");
                    }
                    // Existing properties are left alone, so repeated calls or names already on
                    // the type do not register twice.
                    if (dt.Properties.ContainsKey(newFieldKey))
                        return;
                    dt.RegisterSimpleProperty(newFieldKey, typeof(object), null, false, new SimplePropertyAttribute() { Alias = newFieldKey });
                });
            }
            return;
        }
        #endregion

        // FEntryPkId特殊处理
        internal List<string> GetStatFieldEntryPkNames(R1PrintDataSource dataSource, List<string> mergeSelectFields)
        {
            // Collects the entry primary key column of each entity that owns a stat-once field,
            // without duplicates when names differ only in case. Unknown fields, or entities
            // without an entry key, are skipped.
            List<string> result = new List<string>();
            if (this.BusinessInfo == null || dataSource == null || ListUtils.IsEmpty(dataSource.StatOnceFields))
                return result;

            foreach (var statFieldKey in dataSource.StatOnceFields)
            {
                var field = this.BusinessInfo.GetField(statFieldKey);
                if (field == null)
                    continue;
                if (StringUtils.IsEmpty(field.EntityKey))
                    continue;
                var entity = this.BusinessInfo.GetEntity(field.EntityKey);
                if (entity == null || StringUtils.IsEmpty(entity.EntryPkFieldName))
                    continue;
                if (!result.Contains(entity.EntryPkFieldName, StringComparer.OrdinalIgnoreCase))
                {
                    result.Add(entity.EntryPkFieldName);
                }
            }

            if (!ListUtils.IsEmpty(mergeSelectFields))
            {
                // Columns already in the merged select list are removed, ignoring case. With
                // "FEntryID" collected and "fentryid" already selected, the result is empty.
                result = result.Except(mergeSelectFields, StringComparer.OrdinalIgnoreCase).ToList();
            }

            return result;
        }
    }

}
