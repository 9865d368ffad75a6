/*
 * Connects the form engine to a remote visual-recognition service: it fetches recognition
 * templates, sends an image to be recognized, and writes the recognized values into a bill view.
 * Both request methods fill in a missing user token and host URL on the caller's request object,
 * post a UTF-8 JSON body to the service host, and deserialize the reply into a ResultInfo. After a
 * successful recognition, each config entry's dotted BusinessField is split into EntityKey,
 * FieldKey and RefFieldKey and given its JsonIndex. The view-filling methods match on FieldKey and
 * the table lookups use JsonIndex, so a result must pass through Recognize before SetBillModel or
 * GetViRecognizeInfoValue reads its table part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.IntelligenceData;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 视觉识别服务Helper
    /// </summary>
    public class VisualIdentityServiceHelper
    {
        /// <summary>
        /// 默认跳转地址, http://host/alletra
        /// </summary>
        private static string AlleTraDefaultHostUrl = @"http://localhost/alletra";

        /// <summary>
        /// 业务字段分割符
        /// </summary>
        private static char[] BusinessFieldSeparator = new char[] { '.' };

        /// <summary>
        /// 获取视觉识别服务主机地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetServiceHostUrl(Context ctx)
        {
            // The host URL comes from the IVisualIdentityService contract, not from this class,
            // and the request methods append their endpoint paths to it.
            var serviceClient = ServiceFactory.GetService<IVisualIdentityService>(ctx);
            try
            {
                return serviceClient.GetServiceHostUrl(ctx);
            }
            finally
            {
                // The client is closed in finally, so it is released even when GetServiceHostUrl
                // throws.
                ServiceFactory.CloseService(serviceClient);
            }
        }

        /// <summary>
        /// 获取当前主机域名, http://127.0.0.1/alletra
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        internal static string GetCloudHostUrl(Context ctx)
        {
            // 当前云主机地址
            var hostUrl = AlleTraDefaultHostUrl;

            // 尝试获取绝对地址
            var uri = System.Web.HttpContext.Current.Request.Url;
            // The path marker is searched for case-insensitively, and everything before its first
            // occurrence becomes the host URL; if the marker is absent, the default local address
            // stays in place.
            var index = uri.AbsoluteUri.IndexOf("Kingdee.BOS", StringComparison.OrdinalIgnoreCase);
            // 非标准化URL，需要截取域名
            if (index >= 0)
            {
                // The cut keeps the trailing character before the marker, so the host URL ends
                // with a slash when the marker follows a path separator.
                hostUrl = uri.AbsoluteUri.Substring(0, index);
            }

            // 对请求协议进行处理: http->https
            var uriScheme = uri.Scheme;
            // A forwarded protocol header, when present, overrides the scheme the server itself
            // saw; when the header is blank, the request's own scheme is used and no rewrite
            // happens.
            var xProtocol = HTMLReqUrlUtils.GetXForwardedProtocol();
            xProtocol = ObjectUtils.IsNullOrEmptyOrWhiteSpace(xProtocol)
                ? System.Web.HttpContext.Current.Request.Url.Scheme
                : xProtocol;
            if (!StringUtils.EqualsIgnoreCase(xProtocol, uriScheme))
            {
                // The scheme prefix is swapped by length: with a request scheme of "http" (4
                // characters) and a forwarded protocol of "https", the first 4 characters are
                // dropped and "https" is prepended, while "://" and the rest are kept.
                hostUrl = xProtocol + hostUrl.Substring(uriScheme.Length);
            }

            return hostUrl;
        }

        /// <summary>
        /// 获取视觉识别模板
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ResultInfo<ViTemplateSchemeInfo> GetViTemplates(Context ctx, ViTemplateRequestInfo info)
        {
            // 没有表单标识
            if (info == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.FormId))
            {
                // A null request or blank FormId is rejected before any remote call, returning a
                // failed result with a localized message and no payload.
                var msg = ResManager.LoadKDString("参数不完整，无法识别。", "00215132030032467",
                    SubSystemType.BOS);
                return new ResultInfo<ViTemplateSchemeInfo>(msg, null, false);
            }
            try
            {
                // 设置鉴权的TOKEN
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.UserToken))
                {
                    // The missing token and host URL are written back into the caller's request
                    // object, so the caller sees them filled after this call.
                    info.UserToken = LightAnalysisServiceHelper.GetUserToken(ctx);
                }
                // 云域名
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.AlleTraHostUrl))
                {
                    info.AlleTraHostUrl = GetCloudHostUrl(ctx);
                }

                // 构造参数
                var param = new JSONObject();
                param.Put("userToken", info.UserToken);
                param.Put("alletraHostUrl", info.AlleTraHostUrl);
                param.Put("formId", info.FormId);
                // The JSON text is sent as UTF-8 bytes, matching the content type passed to
                // HttpPost.
                var bytes = Encoding.UTF8.GetBytes(param.ToString());

                // 发起请求
                var serviceUrl = GetServiceHostUrl(ctx) + "/vi/ai/scheme/detail";
                // The template endpoint path is appended directly to the service host URL, so that
                // URL must not end with a slash.
                var response = RequestUtility.HttpPost(serviceUrl, bytes, "application/json");

                // The reply is returned exactly as deserialized; unlike Recognize, no success flag
                // is set and no config parsing is done here.
                return KDObjectConverter.DeserializeObject<ResultInfo<ViTemplateSchemeInfo>>(response);
            }
            catch (Exception ex)
            {
                // Any failure in token lookup, the HTTP call or deserialization is logged and
                // turned into a failed result that carries the exception message.
                LoggerWithContext.Error(ctx, "VisualIdentityService", ex.Message, ex);
                return new ResultInfo<ViTemplateSchemeInfo>(ex.Message, null, false);
            }
        }

        /// <summary>
        /// 识别
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static ResultInfo<ViRecognizeInfo> Recognize(Context ctx, ViRecognizeRequestInfo info)
        {
            // 没有表单标识
            if (info == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.FormId) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.TemplateCode)
                || (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.ImageBase64) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.ImageUrl)))
            {
                // FormId and TemplateCode are required, and at least one of ImageBase64 or
                // ImageUrl must be non-blank; both may be given, and both are forwarded.
                var msg = ResManager.LoadKDString("参数不完整，无法识别。", "00215132030032467",
                    SubSystemType.BOS);
                return new ResultInfo<ViRecognizeInfo>(msg, null, false);
            }
            try
            {
                // 设置鉴权的TOKEN
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.UserToken))
                {
                    info.UserToken = LightAnalysisServiceHelper.GetUserToken(ctx);
                }
                // 云域名
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.AlleTraHostUrl))
                {
                    info.AlleTraHostUrl = GetCloudHostUrl(ctx);
                }

                // 构造参数
                var param = new JSONObject();
                param.Put("userToken", info.UserToken);
                param.Put("alletraHostUrl", info.AlleTraHostUrl);
                param.Put("formId", info.FormId);
                // Both image fields are always put into the body, even when one of them is blank.
                param.Put("imageBase64", info.ImageBase64);
                param.Put("imageUrl", info.ImageUrl);
                param.Put("templateCode", info.TemplateCode);
                var bytes = Encoding.UTF8.GetBytes(param.ToString());

                // 发起请求
                var serviceUrl = GetServiceHostUrl(ctx) + "/vi/ai/recognize";
                var response = RequestUtility.HttpPost(serviceUrl, bytes, "application/json");

                var viResult = KDObjectConverter.DeserializeObject<ResultInfo<ViRecognizeInfo>>(response);
                // A null reply or a non-zero ErrorCode is passed back untouched, so Successful is
                // set and configs are parsed only when ErrorCode is 0.
                if (viResult == null || viResult.ErrorCode != 0)
                {
                    return viResult;
                }

                // 运算结果解析
                viResult.Successful = true;
                // The parse rewrites the config entries inside the result in place, giving them
                // the keys and column indexes that the view-filling methods read later.
                ParseViRecognizeInfo(viResult.Result);
                return viResult;
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "VisualIdentityService", ex.Message, ex);
                // The exception is logged with the context and its message becomes the failed
                // result's message, so callers never see the exception itself.
                return new ResultInfo<ViRecognizeInfo>(ex.Message, null, false);
            }
        }

        /// <summary>
        /// 获取识别结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public static string GetViRecognizeInfoValue(Context ctx, ViRecognizeInfo info, string fieldKey, int rowIndex)
        {
            // 文本格式
            if (info.TextResult != null
                && !ListUtils.IsEmpty(info.TextResult.Config) && !ListUtils.IsEmpty(info.TextResult.Data))
            {
                // 配置详情
                var configDetail = info.TextResult.Config.FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.BusinessField, fieldKey));
                // Matching here uses the whole dotted BusinessField, case-insensitively, not the
                // parsed FieldKey, and the first matching entry wins when several share it.
                if (configDetail != null)
                {
                    // 返回的字段值
                    string tempValue = null;
                    // Text data is keyed by the config's DistinguishField; when the key is
                    // missing, the search falls through to the table part instead of returning.
                    if (info.TextResult.Data.TryGetValue(configDetail.DistinguishField, out tempValue))
                    {
                        return tempValue;
                    }
                }
            }

            // 表格格式
            if (info.TableResult != null
                && !ListUtils.IsEmpty(info.TableResult.Config) && !ListUtils.IsEmpty(info.TableResult.Data))
            {
                // 配置详情
                var configDetail = info.TableResult.Config.FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.BusinessField, fieldKey));
                // The table lookup needs a row index inside the data rows; for example, with 3
                // rows, rowIndex 3 or -1 skips straight to the empty-string return.
                if (configDetail != null && rowIndex >= 0 && rowIndex < info.TableResult.Data.Count)
                {
                    var configDetailRow = info.TableResult.Data[rowIndex];
                    // JsonIndex is the column position set during parsing; a row shorter than that
                    // position yields no value.
                    if (configDetail.JsonIndex >= 0 && configDetail.JsonIndex < configDetailRow.Count)
                    {
                        return configDetailRow[configDetail.JsonIndex];
                    }
                }
            }

            // An empty string, not null, signals that neither part holds a value for the field and
            // row.
            return string.Empty;
        }

        /// <summary>
        /// 转换运算结果中的业务字段为实际需要的字段对象
        /// </summary>
        /// <param name="info"></param>
        private static void ParseViRecognizeInfo(ViRecognizeInfo info)
        {
            // A null Result, which a reply with ErrorCode 0 can still carry, is ignored.
            if (info == null)
            {
                return;
            }

            // 文本结果
            if (info.TextResult != null && !ListUtils.IsEmpty(info.TextResult.Config))
            {
                // Text and table configs are parsed separately, so each list's JsonIndex values
                // count from 0 within that list.
                GetViRecognizeConfigDetail(info.TextResult.Config);
            }

            // 表格结果
            if (info.TableResult != null && !ListUtils.IsEmpty(info.TableResult.Config))
            {
                GetViRecognizeConfigDetail(info.TableResult.Config);
            }
        }

        /// <summary>
        /// 转换容器结果中业务字段为实际需要的字段对象
        /// </summary>
        /// <param name="configList"></param>
        private static void GetViRecognizeConfigDetail(List<ViRecognizeConfig> configList)
        {
            // JsonIndex is the entry's position in this list, which is also its column in each
            // table data row.
            for (var index = 0; index < configList.Count; index++)
            {
                var configDetail = configList[index];

                // 业务字段
                if (!string.IsNullOrWhiteSpace(configDetail.BusinessField))
                {
                    // The split keeps empty pieces, so "E..F" gives three parts with an empty
                    // FieldKey.
                    var keyArray = configDetail.BusinessField.Split(BusinessFieldSeparator);
                    // Entries with a blank BusinessField are skipped entirely, so their JsonIndex
                    // and keys are left as they were.
                    configDetail.JsonIndex = index;
                    // Worked cases: "F" sets only FieldKey; "E.F" sets EntityKey "E" and FieldKey
                    // "F"; "E.F.Number" also sets RefFieldKey "Number"; any part after the third
                    // is ignored.
                    if (keyArray.Length == 1)
                    {
                        configDetail.FieldKey = keyArray[0];
                    }
                    else if (keyArray.Length > 2)
                    {
                        configDetail.EntityKey = keyArray[0];
                        configDetail.FieldKey = keyArray[1];
                        configDetail.RefFieldKey = keyArray[2];
                    }
                    else if (keyArray.Length > 1)
                    {
                        configDetail.EntityKey = keyArray[0];
                        configDetail.FieldKey = keyArray[1];
                    }
                }
            }
        }

        /// <summary>
        /// 在界面上呈现识别结果
        /// </summary>
        /// <param name="view"></param>
        /// <param name="info"></param>
        public static void SetBillModel(IDynamicFormView view, ViRecognizeInfo info)
        {
            if (view == null || info == null)
            {
                return;
            }

            // 文本部分
            if (info.TextResult != null
                && !ListUtils.IsEmpty(info.TextResult.Config) && !ListUtils.IsEmpty(info.TextResult.Data))
            {
                SetTextResult(view, info.TextResult);
            }

            // 表格部分
            if (info.TableResult != null
                && !ListUtils.IsEmpty(info.TableResult.Config) && !ListUtils.IsEmpty(info.TableResult.Data))
            {
                SetTableResult(view, info.TableResult);
            }
        }

        /// <summary>
        /// 设置文本结果
        /// </summary>
        /// <param name="view"></param>
        /// <param name="textResult"></param>
        private static void SetTextResult(IDynamicFormView view, ViRecognizeTextResult textResult)
        {
            var model = view.Model;
            // Fields are visited in tab order, so each field's update service runs before the next
            // field is set, in the order a user would tab through them.
            var fieldList = model.BillBusinessInfo.GetFieldList().OrderBy(m => m.Tabindex).ToList();
            foreach (var itemField in fieldList)
            {
                // The text part only fills head and sub-head fields; entry fields are left to the
                // table part.
                if (!(itemField.Entity is HeadEntity) && !(itemField.Entity is SubHeadEntity))
                {
                    continue;
                }

                // 配置详情
                var configDetail = textResult.Config.FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.FieldKey, itemField.Key));
                // Form fields with no config entry whose FieldKey matches are left unchanged.
                if (configDetail == null)
                {
                    continue;
                }

                // 返回的字段值
                string fieldValue = null;
                // A config entry with no value in the data under its DistinguishField leaves the
                // field unchanged.
                if (!textResult.Data.TryGetValue(configDetail.DistinguishField, out fieldValue))
                {
                    continue;
                }

                // SetHeadEntity can rewrite this shared config entry's FieldKey and RefFieldKey,
                // and later lookups in this loop then see the new keys.
                SetHeadEntity(view, itemField, configDetail, fieldValue);
            }
        }

        /// <summary>
        /// 设置头部实体值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="fieldInfo"></param>
        /// <param name="configDetail"></param>
        /// <param name="fieldValue"></param>
        private static void SetHeadEntity(IDynamicFormView view, Field fieldInfo, ViRecognizeConfig configDetail, string fieldValue)
        {
            var ctx = view.Context;
            var model = view.Model;
            // Base-data values are written by SetBaseDataField through the data object, so this
            // branch returns and skips the SetValue call at the end.
            if (fieldInfo is BaseDataField)
            {
                var baseDataField = (BaseDataField)fieldInfo;
                SetBaseDataField(view, model.DataObject, baseDataField, configDetail, fieldValue, 0);
                return;
            }
            else if (fieldInfo is BasePropertyField)
            {
                var basePropertyField = (BasePropertyField)fieldInfo;
                var sourceField = (BaseDataField)basePropertyField.SourceField;
                // A base-property field is filled by looking up its source base-data field, using
                // the property's display field as the filter column; this rewrite stays on the
                // config entry.
                configDetail.FieldKey = sourceField.Key;
                configDetail.RefFieldKey = basePropertyField.SrcDisplayFieldName;
                SetBaseDataField(view, model.DataObject, sourceField, configDetail, fieldValue, 0);
                return;
            }
            else if (fieldInfo is BillStatusField)
            {
                // A bill status is translated only when RefFieldKey is "Caption", matching the
                // status name in the user's locale; if nothing matches, the raw recognized text is
                // written.
                if (StringUtils.EqualsIgnoreCase(configDetail.RefFieldKey, "Caption"))
                {
                    var billStatusField = (BillStatusField)fieldInfo;
                    var billStatusItem = billStatusField.StatusItems.FirstOrDefault(m => m.StatusName != null && m.StatusName[ctx.UserLocale.LCID] == fieldValue);
                    if (billStatusItem != null)
                    {
                        fieldValue = billStatusItem.StatusValue;
                    }
                }
            }
            else if (fieldInfo is ComboField)
            {
                EnumItem validEnumItem = null;
                var comboField = (ComboField)fieldInfo;
                // For combo fields, "Caption" matches the localized caption and "Value" matches
                // the enum value case-insensitively; either match is replaced by its EnumId, and
                // any other RefFieldKey writes the raw text.
                if (StringUtils.EqualsIgnoreCase(configDetail.RefFieldKey, "Caption"))
                {
                    validEnumItem = comboField.GetValidItems().FirstOrDefault(m => m.Caption != null && m.Caption[ctx.UserLocale.LCID] == fieldValue);
                }
                else if (StringUtils.EqualsIgnoreCase(configDetail.RefFieldKey, "Value"))
                {
                    validEnumItem = comboField.GetValidItems().FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.Value, fieldValue));
                }
                if (validEnumItem != null)
                {
                    fieldValue = validEnumItem.EnumId;
                }
            }
            // Row 0 is used because head fields have a single row.
            model.SetValue(fieldInfo.Key, fieldValue);
            view.InvokeFieldUpdateService(fieldInfo.Key, 0);
        }

        /// <summary>
        /// 设置表格结果
        /// </summary>
        /// <param name="view"></param>
        /// <param name="tableResult"></param>
        private static void SetTableResult(IDynamicFormView view, ViRecognizeTableResult tableResult)
        {
            var model = view.Model;
            // Table configs are grouped by the entity key from their BusinessField, so each entry
            // entity is filled only from configs that name it.
            var groupEntityKeyConfigList = tableResult.Config.GroupBy(m => m.EntityKey);
            foreach (var itemGroup in groupEntityKeyConfigList)
            {
                var entityKey = itemGroup.Key;
                // Only fields of the grouped entity are taken, in tab order, so update services
                // fire in the same order as on the form.
                var fieldList = model.BillBusinessInfo.GetFieldList().Where(m => StringUtils.EqualsIgnoreCase(m.EntityKey, entityKey)).OrderBy(m => m.Tabindex).ToList();
                var configDetailList = itemGroup.ToList();
                foreach (var itemField in fieldList)
                {
                    // Head and sub-head fields are skipped here even when their entity key
                    // matches, since the text part fills them.
                    if (itemField.Entity is HeadEntity || itemField.Entity is SubHeadEntity)
                    {
                        continue;
                    }

                    var configDetail = configDetailList.FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.FieldKey, itemField.Key));
                    if (configDetail == null)
                    {
                        continue;
                    }
                    // The loop is field-major: one field is written down every data row before the
                    // next field starts, so the first field processed creates the entry rows.
                    for (var rowIndex = 0; rowIndex < tableResult.Data.Count; rowIndex++)
                    {
                        // 按行号，遍历数据
                        var fieldValueList = tableResult.Data[rowIndex];
                        // A row shorter than the config's column index is skipped for this field
                        // only.
                        if (!(configDetail.JsonIndex >= 0 && configDetail.JsonIndex < fieldValueList.Count))
                        {
                            continue;
                        }
                        var fieldValue = fieldValueList[configDetail.JsonIndex];
                        SetEntityRow(view, itemField, configDetail, fieldValue, rowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 设置单据体实体值
        /// </summary>
        /// <param name="view"></param>
        /// <param name="fieldInfo"></param>
        /// <param name="configDetail"></param>
        /// <param name="fieldValue"></param>
        /// <param name="rowIndex"></param>
        private static void SetEntityRow(IDynamicFormView view, Field fieldInfo, ViRecognizeConfig configDetail, string fieldValue, int rowIndex)
        {
            var ctx = view.Context;
            var model = view.Model;
            var entityKey = fieldInfo.EntityKey;
            // 是否需要创建新行
            if (rowIndex >= model.GetEntryRowCount(fieldInfo.EntityKey))
            {
                // A single row is created per call, which keeps pace with a row index that grows
                // by one from 0.
                model.CreateNewEntryRow(entityKey);
            }
            // 指定行实体对象
            var dataObject = model.GetEntityDataObject(fieldInfo.Entity, rowIndex);

            // The same value translation as in SetHeadEntity is applied, but the value goes to the
            // row's data object at rowIndex.
            if (fieldInfo is BaseDataField)
            {
                var baseDataField = (BaseDataField)fieldInfo;
                SetBaseDataField(view, dataObject, baseDataField, configDetail, fieldValue, rowIndex);
            }
            else if (fieldInfo is BasePropertyField)
            {
                var basePropertyField = (BasePropertyField)fieldInfo;
                var sourceField = (BaseDataField)basePropertyField.SourceField;
                // As in the head case, the config entry is rewritten to point at the source
                // base-data field and its display column.
                configDetail.FieldKey = sourceField.Key;
                configDetail.RefFieldKey = basePropertyField.SrcDisplayFieldName;
                SetBaseDataField(view, dataObject, sourceField, configDetail, fieldValue, rowIndex);
            }
            else if (fieldInfo is BillStatusField)
            {
                if (StringUtils.EqualsIgnoreCase(configDetail.RefFieldKey, "Caption"))
                {
                    var billStatusField = (BillStatusField)fieldInfo;
                    var billStatusItem = billStatusField.StatusItems.FirstOrDefault(m => m.StatusName != null && m.StatusName[ctx.UserLocale.LCID] == fieldValue);
                    if (billStatusItem != null)
                    {
                        fieldValue = billStatusItem.StatusValue;
                    }
                }
            }
            else if (fieldInfo is ComboField)
            {
                EnumItem validEnumItem = null;
                var comboField = (ComboField)fieldInfo;
                if (StringUtils.EqualsIgnoreCase(configDetail.RefFieldKey, "Caption"))
                {
                    validEnumItem = comboField.GetValidItems().FirstOrDefault(m => m.Caption != null && m.Caption[ctx.UserLocale.LCID] == fieldValue);
                }
                else if (StringUtils.EqualsIgnoreCase(configDetail.RefFieldKey, "Value"))
                {
                    validEnumItem = comboField.GetValidItems().FirstOrDefault(m => StringUtils.EqualsIgnoreCase(m.Value, fieldValue));
                }
                if (validEnumItem != null)
                {
                    fieldValue = validEnumItem.EnumId;
                }
            }
            // The value goes through the model for the given row, and the update service then runs
            // for that same row.
            model.SetValue(fieldInfo, dataObject, fieldValue, rowIndex);
            view.InvokeFieldUpdateService(fieldInfo.Key, rowIndex);
        }

        /// <summary>
        /// 设置基础资料
        /// </summary>
        /// <param name="view"></param>
        /// <param name="dataObject"></param>
        /// <param name="fieldInfo"></param>
        /// <param name="configDetail"></param>
        /// <param name="fieldValue"></param>
        /// <param name="rowIndex"></param>
        private static void SetBaseDataField(IDynamicFormView view, DynamicObject dataObject, BaseDataField fieldInfo, ViRecognizeConfig configDetail, string fieldValue, int rowIndex)
        {
            var ctx = view.Context;
            var model = view.Model;
            long orgId = 0;
            // The organisation held in the org field is used for isolation; when it is empty, the
            // current organisation's ID is used.
            var orgObject = ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldInfo.OrgFieldKey) ? null : model.GetValue(fieldInfo.OrgFieldKey, rowIndex) as DynamicObject;
            // The org value is read from the same row as the field being set; a blank OrgFieldKey
            // or a non-object value leaves orgId at 0.
            if (orgObject != null)
            {
                orgId = Convert.ToInt64(orgObject["Id"]);
            }
            // An org object whose Id is 0, or no org object at all, falls back to the current
            // organization.
            if (orgId == 0)
            {
                orgId = ctx.CurrentOrganizationInfo.ID;
            }
            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();
            var itemField = fieldInfo as ItemClassField;
            if (itemField != null)
            {
                // Item-class fields build their query parameters from the model and row, and the
                // recognized-value filter replaces the filter clause they produce.
                queryParam = itemField.BuildQueryParemeter(model, dataObject);
                // The filter compares RefFieldKey to the quoted value; for example, RefFieldKey
                // "FNumber" and value A'1 give FNumber='A''1'.
                queryParam.FilterClauseWihtKey = string.Format("{0}='{1}'", configDetail.RefFieldKey, EscapeSqlValue(fieldValue));
                queryParam.IsolationOrgList.Add(orgId);
            }
            else
            {
                // Ordinary base-data fields query the form the field looks up, under the same
                // single-org isolation.
                queryParam.FormId = fieldInfo.LookUpObject.FormId;
                queryParam.FilterClauseWihtKey = string.Format("{0}='{1}'", configDetail.RefFieldKey, EscapeSqlValue(fieldValue));
                queryParam.IsolationOrgList.Add(orgId);
            }
            // The lookup goes through the cache service and uses the field's referenced object
            // type for the returned rows.
            var data = BusinessDataServiceHelper.LoadFromCache(ctx, fieldInfo.RefFormDynamicObjectType, queryParam);
            if (ListUtils.IsEmpty(data))
            {
                // When no record matches, the field is left unchanged and no update service runs.
                return;
            }
            // Only the first matching record is used; its first property is stored as the
            // reference ID and the whole record as the field's object value.
            fieldInfo.RefIDDynamicProperty.SetValue(dataObject, data[0][0]);
            fieldInfo.DynamicProperty.SetValue(dataObject, data[0]);
            view.InvokeFieldUpdateService(fieldInfo.Key, rowIndex);
        }

        /// <summary>
        /// 转义过滤条件中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Single quotes are doubled so the value stays within the quoted literal; a null value
            // stays null, and string.Format renders it as empty, giving a filter like FNumber=''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
