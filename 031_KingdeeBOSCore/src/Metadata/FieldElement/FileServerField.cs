/*
 * Adds file-server behaviour to TextField. It holds a function-control mask that defaults to 62030
 * and is filtered on every assignment. It resolves a file server URL per request host from
 * FileServerURLInfos and exposes fixed relative service paths. FileServerFieldApperance reads
 * ExtandUrl, UpUrl and ExDownLoadUrl to build the control's bind state. FileServerUrl reads
 * HttpContext.Current, so it depends on a current web request.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Web;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class FileServerField : TextField
    {
        /// <summary>
        /// Backs IsFileServer and starts as false.
        /// </summary>
        private bool _isFileServer;

        public FileServerField() : this("")
        {
        }

        // 默认功能控制值
        private int _funControl = 62030;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileServerField(string key) : base(key)
        {
            // Assigning through the setter runs FilterFunControl and then MustIncludeFunControl,
            // so the stored mask can differ from 62030. Since FilterFunControl is virtual, a
            // subclass override such as AttachmentsField's is the one applied here.
            this.FunControl = 62030;
        }

        /// <summary>
        /// 功能控制
        /// </summary>
        [DefaultValue(62030)]
        [SimpleProperty]
        public override int FunControl
        {
            get { return _funControl; }
            set
            {
                // Filtering runs before MustIncludeFunControl, so a bit that is both filtered out
                // and required ends up set. Reversing the two calls would let the filter strip
                // required bits.
                _funControl = FilterFunControl(value);
                // 服务端的默认控制也要做。免得程序自定义时，把默认控制覆盖。
                _funControl = MustIncludeFunControl(_funControl);
            }
        }


        /// <summary>
        /// 默认功能控制值
        /// </summary>
        protected override int DefaultFunControl
        {
            // Reports the raw default without passing it through FilterFunControl or
            // MustIncludeFunControl. It can therefore differ from what FunControl holds after
            // construction.
            get { return 62030; }
        }

        /// <summary>
        /// 过滤功能控制值
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            // Clears each listed flag by subtraction only when all of its bits are set. With every
            // bit of the flag present, subtraction equals a bitwise clear, so no borrow reaches
            // other bits.
            if ((funControl & Field.FUNCONTROL_MULTI) == Field.FUNCONTROL_MULTI)
            {
                funControl = funControl - Field.FUNCONTROL_MULTI;
            }
            if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD)
            {
                funControl = funControl - Field.FUNCONTROL_IMPORT_FIELD;
            }
            if ((funControl & Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE)
            {
                funControl = funControl - Field.FUNCONTROL_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl = funControl - Field.FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }
           if ((funControl & Field.FUNCONTROL_CROSS_REPORT) == Field.FUNCONTROL_CROSS_REPORT)
            {
                funControl = funControl - Field.FUNCONTROL_CROSS_REPORT;
            }
            if ((funControl & Field.FUNCONTROL_SERIES_NEW_TOTE) == Field.FUNCONTROL_SERIES_NEW_TOTE)
            {
                funControl = funControl - Field.FUNCONTROL_SERIES_NEW_TOTE;
            }
            if ((funControl & Field.FUNCONTROL_BULK_EDIT) == Field.FUNCONTROL_BULK_EDIT)
            {
                funControl = funControl - Field.FUNCONTROL_BULK_EDIT;
            }
            if ((funControl & Field.FUNCONTROL_BATCHFILL) == Field.FUNCONTROL_BATCHFILL)
            {
                funControl = funControl - Field.FUNCONTROL_BATCHFILL;
            }
           return funControl;
        }
        /// <summary>
        /// 是否文件服务
        /// </summary>
        public bool IsFileServer
        {
            get { return _isFileServer; }
            set { this._isFileServer = value; }
        }

        /// <summary>
        /// 文件服务器地址
        /// </summary>
        public string FileServerUrl
        {
            get
            {
                // An entry keyed by the exact request host wins. Otherwise the "*" entry is used,
                // with any "*" in its URL replaced by the host. A null map, no matching key or a
                // null wildcard entry gives an empty string.
                if (FileServerURLInfos != null && FileServerURLInfos.ContainsKey(HttpContext.Current.Request.Url.Host))
                {
                    var info = this.FileServerURLInfos[HttpContext.Current.Request.Url.Host];
                    return info.FileServerUrl;
                }
                else if (FileServerURLInfos != null && FileServerURLInfos.ContainsKey("*"))
                {
                    var info = this.FileServerURLInfos["*"];
                    if (info != null)
                    {
                        if (info.FileServerUrl.Contains("*"))
                        {
                            info.FileServerUrl = info.FileServerUrl.Replace("*", HttpContext.Current.Request.Url.Host);
                        }
                        return info.FileServerUrl;
                    }
                    
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// 扩展服务地址
        /// </summary>
        public virtual string ExtandUrl
        {
            // Relative path of the upload service. FileServerFieldApperance sends the three paths
            // only when this is non-blank and otherwise marks the control disabled, so an override
            // returning blank turns uploading off.
            get { return "FileUpLoadServices/FileService.svc/upload/"; }
        }

        /// <summary>
        /// 文件上传地址
        /// </summary>
        public virtual string UpUrl
        {
            get { return "FileUpLoadServices/FileServiceHandler.ashx?method=upload"; }
        }

        /// <summary>
        /// 文件下载地址
        /// </summary>
        public string ExDownLoadUrl
        {
            get { return "FileUpLoadServices/download.aspx"; }
        }

        /// <summary>
        /// Keyed by request host, with "*" as the fallback key. It may stay null, in which case
        /// FileServerUrl returns an empty string.
        /// </summary>
        public Dictionary<string, FileServerURLInfo> FileServerURLInfos { get; set; }
    }
}
