/*
 * Collects the arguments of a document-management or preview request through chained setters, each
 * returning the same instance: SetArgs for the view, file index, source and platform parameters,
 * SetAuth for download and print rights, SetLogInfo for log details, and SetForceLocalService.
 * FormId, BillNo and OperationStatus are computed from the bill view on first read and then
 * cached; a null backing field means not yet computed. The bill view is the one given to
 * SetLogInfo, or View when none was given, so SetArgs should run before those properties are read.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace Kingdee.BOS.Core.FileServer
{
    /// <summary>
    /// 文档管理/预览请求所需的参数集。
    /// </summary>
    public class FilePreviewArgs
    {
        /// <summary>
        /// 表单 View。
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public IDynamicFormView View { get; private set; }

        /// <summary>
        /// 当前文件的序号。用于动态附件控件(BOSAttachment)，默认值为 0。
        /// </summary>
        public int CurrentFileIndex { get; private set; }

        /// <summary>
        /// Platform parameter object read by GetBosPlatformParameter; when it is null, every read
        /// returns the caller's default.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DynamicObject BosPlatformParameter { get; set; }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <returns>参数自身</returns>
        public FilePreviewArgs SetArgs(IDynamicFormView view, int currentFileIndex, DynamicObject bosPlatformParameter = null)
        {
            View = view;
            CurrentFileIndex = currentFileIndex;
            BosPlatformParameter = bosPlatformParameter;
            return this;
        }

        /// <summary>
        /// 预览的来源（如附件）
        /// </summary>
        public PreviewSource Source { get; private set; }

        /// <summary>
        /// 设置参数：预览此来源的文件（从第一个文件起）
        /// </summary>
        /// <returns>参数自身</returns>
        public FilePreviewArgs SetArgs(IDynamicFormView view, PreviewSource source, DynamicObject bosPlatformParameter = null)
        {
            // Source is set first, then the other overload resets the file index to 0 so the
            // preview starts at the first file of the source.
            this.Source = source;
            return this.SetArgs(view, 0, bosPlatformParameter);
        }

        /// <summary>
        /// 读取BOS平台参数
        /// </summary>
        public T GetBosPlatformParameter<T>(string key, T defaultValue)
        {
            // The default comes back when there are no parameters, when the key is missing, or
            // when the stored value cannot be converted to T.
            if (BosPlatformParameter != null && BosPlatformParameter.Contains(key))
            {
                object obj = BosPlatformParameter[key];
                try
                {
                    // Convert.ChangeType handles IConvertible values, so a stored "1" read as int
                    // gives 1, while "abc" read as int throws; the error is logged through
                    // View.Context and the default is returned.
                    object result = System.Convert.ChangeType(obj, typeof(T));
                    return (T)result;  // 为了处理泛型
                }
                catch (Exception ex)
                {
                    string message = string.Format("读取BOS平台参数失败，key：{0}，defaultValue：{1}，obj：{2}", key, defaultValue, obj);
                    LoggerWithContext.Error(View.Context, "BOS", message, ex);
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// 可下载
        /// </summary>
        public bool? CanDownload { get; private set; }

        /// <summary>
        /// 可在线打印
        /// </summary>
        public bool? CanOnlinePrint { get; private set; }

        /// <summary>
        /// 设置权限
        /// </summary>
        /// <param name="canDownload">可下载</param>
        /// <param name="canOnlinePrint">可在线打印</param>
        /// <returns>参数自身</returns>
        /// <summary>设置下载权限（在线打印权限不变）</summary>
        public FilePreviewArgs SetAuth(bool canDownload)
        {
            // CanDownload becomes non-null while CanOnlinePrint keeps its value, which stays null
            // if it was never set.
            CanDownload = canDownload;
            return this;
        }

        public FilePreviewArgs SetAuth(bool canDownload, bool canOnlinePrint)
        {
            CanDownload = canDownload;
            CanOnlinePrint = canOnlinePrint;
            return this;
        }

        private string _formId = null;

        /// <summary>
        /// FormId
        /// </summary>
        public string FormId
        {
            get
            {
                // Any exception while resolving the form, including one from a missing view,
                // caches an empty string. Later reads do not retry until SetLogInfo resets the
                // field.
                if (_formId == null)
                {
                    try
                    {
                        _formId = this.BillView.BillBusinessInfo.GetForm().Id;
                    }
                    catch
                    {
                        _formId = string.Empty;
                    }
                }
                return _formId;
            }
        }

        private string _billNo = null;

        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo
        {
            get
            {
                if (_billNo == null)
                {
                    // Starting with an empty string means a failed or empty lookup is cached and
                    // not retried.
                    _billNo = string.Empty;

                    try
                    {
                        var billNoField = this.BillView.BillBusinessInfo.GetBillNoField();
                        if (billNoField != null)
                        {
                            // Reads the value of the bill's number field from the model;
                            // exceptions are swallowed so the fallback below can still run.
                            _billNo = ObjectUtils.GetString(this.BillView.Model.GetValue(billNoField.Key));
                        }
                    }
                    catch
                    {
                    }

                    // When the field gives nothing, the data object's BillNo property is tried
                    // directly.
                    if (string.IsNullOrEmpty(_billNo) && this.BillView.Model.DataObject != null)
                    {
                        if (this.BillView.Model.DataObject.TryGetValue("BillNo", out object billNoObj))
                        {
                            _billNo = ObjectUtils.GetString(billNoObj);
                        }
                    }
                    return _billNo;

                }
                return _billNo;
            }
        }

        private string _operationStatus = null;

        /// <summary>
        /// 实体对应的操作状态
        /// </summary>
        public string OperationStatus
        {
            get
            {
                if (_operationStatus == null)
                {
                    // Read on first access from the bill view's open parameter; SetLogInfo can
                    // supply the status instead.
                    _operationStatus = this.BillView.OpenParameter.Status.ToString();
                }
                return _operationStatus;
            }
            private set
            {
                _operationStatus = value;
            }
        }

        /// <summary>
        /// 文件字段标识
        /// </summary>
        public string FieldKey { get; private set; }

        private IDynamicFormView _billView = null;

        private IDynamicFormView BillView
        {
            get
            {
                // Falls back to View, which SetArgs sets.
                return _billView ?? View;
            }
        }

        /// <summary>
        /// 设置日志信息
        /// </summary>
        /// <param name="formId">表单标识</param>
        /// <param name="billNo">单据编号</param>
        /// <param name="status">操作状态</param>
        /// <param name="fieldKey">字段标识</param>
        public FilePreviewArgs SetLogInfo(string formId = null, string billNo = null, string status = null, string fieldKey = null, IDynamicFormView billView = null)
        {
            // Each argument overwrites its cache. Passing null for a value restores lazy
            // computation of it, while an empty string is kept as the final value.
            this._formId = formId;
            this._billNo = billNo;
            this._operationStatus = status;
            this.FieldKey = fieldKey;
            this._billView = billView;

            return this;
        }

        /// <summary>
        /// 强制走本地文件预览组件。
        /// 默认只跳转了 pdf 需求场景走本地。
        /// 如果需要其他格式文档走本地预览调用，需提供支持
        /// </summary>
        public bool ForceLocalService { get; private set; } = false;

        /// <summary>
        /// 开启强制走本地文件预览组件。
        /// 默认只跳转了 pdf 需求场景走本地。
        /// 如果需要其他格式文档走本地预览调用，需提供支持。
        /// </summary>
        public FilePreviewArgs SetForceLocalService()
        {
            // No setter clears this flag once it is set.
            this.ForceLocalService = true;
            return this;
        }
    }
}
