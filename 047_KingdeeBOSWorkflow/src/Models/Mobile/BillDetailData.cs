using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Core.Metadata.GroupElement;
using Kingdee.BOS.NumFormatTran;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Collections.Generic;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Cvp.Mk;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
	/// <summary>
	/// 工作流移动审批
	/// </summary>
	[System.Serializable]
	public class BillDetailData : IMobileJsonConvert
	{
        /// <summary>是否数量字段根据当前小数位数以实际精度值展示</summary>
        public static bool NumberFieldRPTakeFormat { get; set; }
		/// <summary>
		/// 返回消息
		/// </summary>
		public string Message { get; set; }
		/// <summary>
		/// 返回代码
		/// </summary>
		public int Result { get; set; }
		/// <summary>
		/// 表单数据对象
		/// </summary>
		public DynamicObject DataObject { get; set; }
		/// <summary>
		/// 审批信息
		/// </summary>
		public ApprovalAssign Assign { get; set; }
        /// <summary> 单据数据模型 </summary>
        public IDynamicFormModel Model { get; set; }
        /// <summary> 界面视图 </summary>
        public IDynamicFormView View { get; set; }
        /// <summary> 加载表单元数据函数 </summary>
        public Func<Context, string, FormMetadata> LoadFormMetadataFunc;
        /// <summary> 加载基础资料元数据的缺省函数（实例未给LoadFormMetadataFunc时使用） </summary>
        public static Func<Context, string, FormMetadata> LoadBaseDataMetaFunc { get; set; }
        /// <summary> 单据体起始行 </summary>
		private int m_from;
        /// <summary> 单据体结束行 </summary>
		private int m_to;

        /// <summary>业务数据字段权限列表，如果为空表示全员可修改</summary>
        private List<FieldAuthResult> _authResults;

        /// <summary> 图片Id集合 </summary>
        public readonly List<string> ImgFileIds = new List<string>();
        /// <summary> 附件Id集合 </summary>
        public readonly List<string> FileFileIds = new List<string>();
        /// <summary> 数据库文件信息集合 </summary>
        public readonly List<JSONObject> DbFileList = new List<JSONObject>();

		/// <summary>
		/// Stores the inputs as given. from and to are 1-based paging bounds for entry rows, and a
		/// page is cut only when to is greater than from: from=1, to=11 skips 0 rows and takes 10.
		/// A null authResults lets every field through IsFieldAllow. view may be null, but it is
		/// passed to every value lookup, and IsSetBasePropertySummary needs it with a context to
		/// load base data metadata.
		/// </summary>
		public BillDetailData(IDynamicFormModel model,
            string msg, int result,
			DynamicObject obj, ApprovalAssign assign, int from, int to,
            List<FieldAuthResult> authResults = null,
            IDynamicFormView view = null)
        {
            this.Message = msg;
            this.Result = result;
            this.DataObject = obj;
            this.Assign = assign;
            // With to <= from, including the default of both being 0, the body builders return
            // every row and start the row index at 0.
            this.m_from = from;
            this.m_to = to;
            this.Model = model;
            this._authResults = authResults;
            this.View = view;
        }

		/// <summary>
		/// Serializes the flat ToJson layout and not the ToBillDetailJson layout. Newtonsoft runs
		/// with its default settings, so the result carries no indentation.
		/// </summary>
		public string ConvertDataToJson(BillMobileDataConfig config)
		{
			var jo = ToJson(config);

			// Formatting is none, not need to do format.
			string data = JsonConvert.SerializeObject(jo);

			return data;
		}

        /// <summary>
        /// 将审批工作流的详细信息的数据转成JSON
        /// </summary>
        /// <returns>审批工作流的详细信息的数据JSON</returns>
        public JSONObject ToJson(BillMobileDataConfig config)
        {
            // The envelope always has Result and Message at the top, with the bill content nested
            // under Data.
            JSONObject jo = new JSONObject();
            jo.Add("Result", this.Result);
            jo.Add("Message", this.Message);

            JSONObject jsonData = new JSONObject();
            // AcctID does not come from the config or the bill; it is the same constant for every
            // call.
            jsonData.Add("AcctID", 100);
            // DocTypeID comes from the form element of config.Info. DocID is the data object's Id
            // passed through Convert.ToString, so a null Id becomes an empty string rather than
            // null.
            jsonData.Add("DocTypeID", config.Info.GetForm().Id);
            jsonData.Add("DocID", Convert.ToString(this.DataObject["Id"]));

            //获取移动端预览平台配置
            jsonData.Add("ShowDefaultItem", Convert.ToBoolean(config.MobileFormConfig["ShowDefaultItem"]));
            // Convert.ToInt32 and Convert.ToBoolean turn a missing (null) config value into 0 or
            // false, so these keys are always present in the output.
            jsonData.Add("ShowCount", Convert.ToInt32(config.MobileFormConfig["ShowCount"]));
            jsonData.Add("QuickSubmit", Convert.ToBoolean(config.MobileFormConfig["QuickSubmit"]));
            // QuickSubmitCount defaults to 1 when the config value is null, empty or whitespace.
            // Otherwise it is converted, so a stored "3" becomes 3.
            int qsc = 1;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(config.MobileFormConfig["QuickSubmitCount"]))
            {
                qsc = Convert.ToInt32(config.MobileFormConfig["QuickSubmitCount"]);
            }
            jsonData.Add("QuickSubmitCount", qsc);

            // 单据头数据.
            JSONObject jdHeader = BuildHeader(this.Model, config);
            // BuildHeader returns an empty object with no THeader or TBody keys when the model or
            // its context is null, so DocHeader can be {}.
            jsonData.Add("DocHeader", jdHeader);

            // 单据体数据.
            if (config.BodyConfig.FieldKeyList.Count != 0)
            {
                // When the body config lists no field keys, DocBody is left out of Data entirely
                // rather than written as empty.
                JSONObject jdBody = BuildBody(this.Model, config);
                jsonData.Add("DocBody", jdBody);
            }
            if (this.Assign != null)
            {
                // DealList is an array of single-pair objects, one per approval action, in the
                // order of Assign.ApprovalAction.
                JSONArray ja = BuildDealList();

                jsonData.Add("DefaultDeal", this.Assign.DefaultResult);
                jsonData.Add("DealList", ja);
            }
            else
            {
                // Without an assignment, DefaultDeal and DealList are still written (an empty
                // string and null), so the client sees the same keys in both cases.
                jsonData.Add("DefaultDeal", "");
                jsonData.Add("DealList", null);
            }

            // Data is attached last, after all of its keys are filled.
            jo.Add("Data", jsonData);
            return jo;
        }

        /// <summary>
        /// Produces two parallel arrays: THeader holds field display names and TBody holds the
        /// stringified values at the same index. Fields are skipped when the field permissions deny
        /// them, when the key is unknown, when the field is hidden in the standard edition, or when
        /// it is an image or file field.
        /// </summary>
        private JSONObject BuildHeader(IDynamicFormModel model, BillMobileDataConfig cfg)
        {
            JSONObject jo = new JSONObject();
            JSONArray headerNames = new JSONArray();
            JSONArray headerValues = new JSONArray();

            // A missing model or context returns an empty object before any field is read.
            if (model == null || model.Context == null)
                return jo;

            foreach (var key in cfg.HeaderConfig.FieldKeyList)
            {
                // Permission is checked on the raw key before any metadata lookup.
                if (!this.IsFieldAllow(key)) { continue; }

                var field = cfg.Info.GetField(key);
                // IsImgOrFileField only checks the type here, because it passes a null value and
                // so adds nothing to the instance file lists.
                if (field == null || !field.IsVisible4StandardEdition(model.Context)
                    || this.IsImgOrFileField(field))
                    continue;

                // 根据出差所属实体选择对应的对象
                DynamicObject dataRow = null;
                // A field whose entity is not the configured header entity lives in a child
                // collection of DataObject, and its first row supplies the value. A field on the
                // header entity reads from DataObject itself.
                if (field.Entity.Key != cfg.HeaderConfig.EntryKey)
                {
                    if (field.Entity == null || field.Entity.DynamicProperty == null)
                    {
                        continue;
                    }

                    var entityObj = (field.Entity.DynamicProperty.GetValue<
                        DynamicObjectCollection>(DataObject));

                    // A child entity with no rows yields no value, so that field gets neither a
                    // name nor a value entry and the two arrays stay aligned.
                    if (entityObj == null || entityObj.Count <= 0)
                    {
                        continue;
                    }

                    dataRow = entityObj[0];
                }
                else
                {
                    dataRow = DataObject;
                }
                // Header values are always read with row index 0.
                object fieldVal = GetFieldValueHelper.GetValue(cfg.Metadata, model, cfg.Info, field, dataRow, 0, this.View);

                // The name and the value are added together so that index i in THeader always
                // matches index i in TBody.
                headerNames.Add(field.Name.ToString());
                headerValues.Add(Convert.ToString(fieldVal));
            }

            jo.Put("THeader", headerNames);
            jo.Put("TBody", headerValues);
            return jo;
        }

        /// <summary>
        /// Builds one entry table: THeader holds column names and TBody holds one string array per
        /// row in the same column order. Rows are read directly from DataObject through the entry's
        /// dynamic property, without the sorting that GetBillBodyList applies.
        /// </summary>
        private JSONObject BuildBody(IDynamicFormModel model, BillMobileDataConfig cfg)
        {
            JSONObject jo = new JSONObject();
            JSONArray headerList = new JSONArray();
            JSONArray bodyValueList = new JSONArray();

            List<Field> bodyFiledList = new List<Field>();
            // The entry is looked up before the null check on the model, because the
            // sequence-column handling below relies on it.
            Entity entry = cfg.Info.GetEntity(cfg.BodyConfig.EntryKey);

            if (model == null || model.Context == null)
                return jo;
            foreach (var key in cfg.BodyConfig.FieldKeyList)
            {
                // Permission is checked before any metadata lookup, so even a denied sequence
                // column is dropped.
                if (!this.IsFieldAllow(key)) { continue; }

                Field field = cfg.Info.GetField(key);
                if (field == null || !field.IsVisible4StandardEdition(model.Context))
                {
                    // A key that matches the entry's sequence field but is not a usable field gets
                    // a synthetic IntegerField. That field is bound to the entry's sequence
                    // property, so a row-number column can still be shown.
                    if (key.Equals(entry.SeqFieldKey))
                    {
                        field = new IntegerField(entry.SeqFieldKey);
                        field.Entity = entry;
                        field.EntityKey = entry.Key;
                        field.FieldName = entry.SeqFieldKey;
                        // The column title comes from the localized resource text.
                        field.Name = new LocaleValue(ResManager.LoadKDString("序号", "002022030003004", SubSystemType.MOBILE));
                        field.PropertyName = entry.SeqDynamicProperty.Name;
                    }
                    else
                    {
                        continue;
                    }
                }

                // Image and file columns are dropped from this flat table. IsImgOrFileField only
                // checks the type here.
                if (this.IsImgOrFileField(field))
                    continue;
                // The header list and bodyFiledList grow together, which keeps column order
                // identical between the header and every row.
                headerList.Add(field.Name.ToString());
                bodyFiledList.Add(field);
            }

            if (entry != null)
            {
                // 得到表体实体属性值.
                var rows = entry.DynamicProperty.GetValue(DataObject) as DynamicObjectCollection;
                // 如果有分页，按照分页设定，取出当前页数据
                List<DynamicObject> lines = null;
                int iStartRow = 0;
                // Paging example: from=3 and to=7 skip 2 rows and take 4 (indexes 2 to 5), and
                // iStartRow becomes 2, so value lookups use each row's real index in the entry.
                if (m_to > m_from)
                {
                    lines = rows.Skip(m_from - 1).Take(m_to - m_from).ToList();
                    iStartRow = m_from - 1;
                }
                else
                {
                    // Without a valid page range, the whole collection is used and indexing starts
                    // at 0.
                    lines = rows.ToList();
                }

                foreach (var row in lines)
                {
                    JSONArray ja = new JSONArray();
                    foreach (var f in bodyFiledList)
                    {
                        // iStartRow is passed as the row index so the helper can read
                        // row-dependent values from the model.
                        object fieldVal = GetFieldValueHelper.GetValue(cfg.Metadata, this.Model, cfg.Info, f, row, iStartRow, this.View);
                        // If the helper gives nothing for the sequence column, the raw sequence
                        // property of the row is used instead.
                        if (fieldVal == null && f.Key.Equals(entry.SeqFieldKey))
                        {
                            fieldVal = row[entry.SeqDynamicProperty.Name].ToString();
                        }
                        ja.Add(Convert.ToString(fieldVal));
                    }

                    bodyValueList.Add(ja);
                    // The counter advances once per row so it stays equal to the entry index of
                    // the next row.
                    iStartRow++;
                }
            }

            // The keys are written even when the entry is missing, in which case TBody is empty.
            jo.Add("THeader", headerList);
            jo.Add("TBody", bodyValueList);
            return jo;
        }

        /// <summary>
        /// Each action becomes an object with one property, the action's Id mapped to its display
        /// name, for example {"&lt;id&gt;": "&lt;name&gt;"}.
        /// </summary>
        private JSONArray BuildDealList()
        {
            JSONArray ja = new JSONArray();
            foreach (AssignResult r in this.Assign.ApprovalAction)
            {
                JSONObject jo = new JSONObject();
                jo.Add(r.Id, r.Name.ToString());
                ja.Add(jo);
            }
            return ja;
        }

        /// <summary>
        /// With a null permission list or a blank key, every field is allowed. Otherwise a key is
        /// allowed when any non-null result accepts it, so a non-null but empty list denies every
        /// non-blank key.
        /// </summary>
        private bool IsFieldAllow(string fieldKey)
        {
            if (_authResults == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
            {
                return true;
            }
            return _authResults.Where(field => field != null).Any(field => field.FieldAllow(fieldKey));
        }     

        /// <summary>
        /// 按配置构建审批流单据详细信息的JSON对象
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public JSONObject ToBillDetailJson(BillMobileDataConfig config)
        {
            // Uses the same envelope and leading keys as ToJson. The header is built per field,
            // and the body, the extra entries, the display switches and the file references are
            // written in addition.
            JSONObject jo = new JSONObject();
            jo.Add("Result", this.Result);
            jo.Add("Message", this.Message);

            JSONObject jsonData = new JSONObject();
            jsonData.Add("AcctID", 100);
            jsonData.Add("DocTypeID", config.Info.GetForm().Id);
            jsonData.Add("DocID", Convert.ToString(this.DataObject["Id"]));

            //获取移动端预览平台配置
            jsonData.Add("ShowDefaultItem", Convert.ToBoolean(config.MobileFormConfig["ShowDefaultItem"]));
            jsonData.Add("ShowCount", Convert.ToInt32(config.MobileFormConfig["ShowCount"]));
            jsonData.Add("QuickSubmit", Convert.ToBoolean(config.MobileFormConfig["QuickSubmit"]));
            int qsc = 1;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(config.MobileFormConfig["QuickSubmitCount"]))
            {
                qsc = Convert.ToInt32(config.MobileFormConfig["QuickSubmitCount"]);
            }
            jsonData.Add("QuickSubmitCount", qsc);

            // 单据头数据.
            JSONObject jdHeader = BuildHeaderJson(this.Model, config);
            jsonData.Add("DocHeader", jdHeader);

            // 单据体数据.
            if (config.BodyConfig.FieldKeyList.Count != 0)
            {
                // BuildBodyJson reads BodyConfigDict[MainBillBodyKey], so the dictionary must
                // contain the main key. It returns null when the entry cannot be found, so DocBody
                // may be null.
                JSONObject jdBody = BuildBodyJson(this.Model, config);
                jsonData.Add("DocBody", jdBody);
            }

            if (config.BodyConfigDict != null && config.BodyConfigDict.Count > 0)
            {
                // Every entry key in BodyConfigDict is built here. Because BuildBodyJson also
                // reads its config from this dictionary, the main entry appears again in
                // MultiBody.
                JSONArray multiBody = BuildMultiBody(this.Model, config);
                jsonData.Add("MultiBody", multiBody);
            }


            //是否显示明细页签
            AddBillItemByConfig(jsonData, "DetailsDisplay", config.MobileFormConfig, "FDetailsDisplay");
            //默认展开前N条明细记录
            AddBillItemByConfig(jsonData, "DetailLineNum", config.MobileFormConfig, "FDetailLineNum");
            //多分录展开(默认第1个分录展开)
            AddBillItemByConfig(jsonData, "EnableMultEntry", config.MobileFormConfig, "FEnableMultEntry");
            //必录分录展开(在默认第1个分录未配置的情况下生效)
            AddBillItemByConfig(jsonData, "MainDetailExpanded", config.MobileFormConfig, "FMustEntryExpand");
            //附件是否展开:需要详情配置决定
            AddBillItemByConfig(jsonData, "AttachmentExpand", config.MobileFormConfig, "FAttachmentExpand");

            //审批流程展开：配置决定
            AddBillItemByConfig(jsonData, "FlowWayExpand", config.MobileFormConfig, "FFlowWayExpand");
            //分录展示样式
            AddBillItemByConfig(jsonData, "EntrysDisplayStyle", config.MobileFormConfig, "FEntrysDisplayStyle");

            //实体附件相关
            jsonData["ImgFileIds"] = this.ImgFileIds;
            // By this point the header and body builders have run, so with merge display on, these
            // instance lists hold the image ids, attachment ids and database file entries they
            // collected.
            jsonData["FileFileIds"] = this.FileFileIds;
            jsonData["DbFileList"] = this.DbFileList;

            // DefaultDeal and DealList follow the same rule as in ToJson.
            if (this.Assign != null)
            {
                JSONArray ja = BuildDealList();

                jsonData.Add("DefaultDeal", this.Assign.DefaultResult);
                jsonData.Add("DealList", ja);
            }
            else
            {
                jsonData.Add("DefaultDeal", "");
                jsonData.Add("DealList", null);
            }

            jo.Add("Data", jsonData);
            return jo;
        }

        /// <summary>
        /// Copies one value from the mobile form config into the output under a client key, for
        /// example FDetailLineNum becomes DetailLineNum. If the config object does not contain the
        /// config key, the output key is not written at all. A null or empty configKey means the
        /// output key is used for the lookup too.
        /// </summary>
        private static void AddBillItemByConfig(JSONObject data, string key, DynamicObject config, string configKey = null)
        {
            if (data == null || string.IsNullOrEmpty(key) || config == null)
            {
                return;
            }
            // Defaulting the config key to the output key lets callers skip it when both names are
            // the same.
            if (string.IsNullOrEmpty(configKey)) { configKey = key; }
            if (config.Contains(configKey))
            {
                // The raw config value is copied as is, with no conversion.
                data[key] = config[configKey];
            }
        }

        /// <summary>
        /// Builds TBillHead as an array with one object per header field, holding Id, Key, Name,
        /// Value and Config, plus extras that depend on the field type. Unlike BuildHeader, it does
        /// not drop file fields up front. With merge display they are collected into the instance
        /// lists and skipped. Otherwise they are gathered into per-item lists and emitted with a
        /// FileType.
        /// </summary>
        private JSONObject BuildHeaderJson(IDynamicFormModel model, BillMobileDataConfig cfg)
        {
            JSONObject jo = new JSONObject();
            JSONArray billHeadItems = new JSONArray();
            // A missing model or context returns an object without TBillHead.
            if (model == null || model.Context == null)
                return jo;

            foreach (var key in cfg.HeaderConfig.FieldKeyList)
            {
                if (!this.IsFieldAllow(key)) { continue; }

                var field = cfg.Info.GetField(key);
                if (field == null || !field.IsVisible4StandardEdition(model.Context))
                    continue;

                // 根据出差所属实体选择对应的对象
                DynamicObject dataRow = null;
                // A field outside the header entity reads from the first row of its child
                // collection. This code expects that collection to exist and to hold at least one
                // row.
                if (field.Entity.Key != cfg.HeaderConfig.EntryKey)
                {
                    DynamicObjectCollection entitys = (field.Entity.DynamicProperty.GetValue<
                        DynamicObjectCollection>(DataObject));
                    dataRow = entitys[0];
                }
                else
                {
                    dataRow = DataObject;
                }


                // Header values always use row index 0. The decimal branch below passes -1
                // instead.
                int iStartRow = 0;
                object fieldVal = GetFieldValueHelper.GetValue(cfg.Metadata, model, cfg.Info, field, dataRow, iStartRow, this.View);

                bool isFile = false;
                string fileType = string.Empty;
                List<JSONObject> list = new List<JSONObject>();
                List<string> imgFileIds = new List<string>();
                List<string> fileFileIds = new List<string>();
                // With merge display, a file-type field's value goes into the shared instance
                // lists and the field gets no item of its own.
                if (cfg.IsFileMergeDisplay)
                {
                    if (this.IsFileAndAddToList(field, fieldVal, model, dataRow, iStartRow))
                    {
                        continue;
                    }
                }
                else
                {
                    // Without merge display, the file references go into these per-item lists, and
                    // fileType is set to "img" or "file".
                    isFile = this.IsFileAndGetFileList(field, fieldVal, model, dataRow, iStartRow, list, imgFileIds, fileFileIds, out fileType);
                }

                DynamicObject fieldItemConfig;
                // An unconfigured key leaves fieldItemConfig null, so Config is written as null.
                cfg.HeaderConfigDict.TryGetValue(key, out fieldItemConfig);

                JSONObject first = new JSONObject();



                // Id is the primary key of the referenced object when the row holds a
                // DynamicObject for this field, as base data fields do. Otherwise it is null.
                first["Id"] = GetDynamicObjectFieldPkValue(dataRow, field);
                first["Key"] = field.Key;
                // A field without a name gets an empty Name rather than null.
                first["Name"] = field.Name == null ? string.Empty : field.Name.ToString();
                // This plain string value is the default. The type branches below replace it.
                first["Value"] = Convert.ToString(fieldVal);

                first["Config"] = fieldItemConfig;

                // Rich edit content is stored as bytes and decoded as UTF-8 into RichText. Value
                // becomes a localized link title only when there is content, so an empty field
                // gives an empty Value and an empty RichText.
                if (field is RichEditField)
                {
                    #region 多行文本

                    string title = string.Empty;
                    string content = string.Empty;
                    byte[] bytes = fieldVal as byte[];
                    if (bytes != null && bytes.Length > 0)
                    {
                        title = ResManager.LoadKDString("查看详情", "0025673000004819", SubSystemType.MOBILE);
                        content = Encoding.UTF8.GetString(bytes);
                    }

                    first["Value"] = title;
                    first["RichText"] = content;
                    #endregion
                }
                else if (field is LargeRichTextField || field is LargeTextField)
                {
                    // The long text is read from a companion property named after the field key
                    // plus "_Tag", holding bytes. A missing property or null bytes give an empty
                    // string.
                    string tempStr = string.Empty;
                    string pk = field.Key + "_Tag";
                    if (dataRow.Contains(pk))
                    {
                        byte[] bytes = dataRow[pk] as byte[];
                        tempStr = bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
                    }

                    // Here Value keeps the field value object as returned, not converted to a
                    // string.
                    first["Value"] = fieldVal;

                    // Plain large text goes to LargeText and large rich text goes to RichText, so
                    // the client can tell them apart.
                    if (field is LargeTextField)
                    {
                        first["LargeText"] = tempStr;
                    }
                    else
                    {
                        first["RichText"] = tempStr;
                    }
                }
                else if (field is DecimalField && fieldVal != null)
                {
                    // The decimal is formatted with row -1. The appearance is read only when form
                    // metadata is present and is null when the layout item is not a decimal
                    // appearance.
                    var decimalField = field as DecimalField;
                    DecimalFieldAppearance appearance = null;
                    if (cfg.Metadata != null)
                    {
                        appearance = GetFieldAppearance(cfg.Metadata, field) as DecimalFieldAppearance;
                    }
                    first["Value"] = GetDecimalFormatString(model, decimalField, Convert.ToString(fieldVal), -1, appearance);
                }
                else if (fieldVal != null && field is BasePropertyField && (field as BasePropertyField).SourceField is DecimalField)
                {
                    // A base property whose source is a decimal gets region formatting only when
                    // its value is actually boxed as a decimal. Otherwise it is shown as its
                    // string form.
                    first["Value"] = fieldVal is decimal ? FieldFormatterUtil.GetBasePropertyFieldDecimalFormatString(model.Context.Region, (decimal)fieldVal) : Convert.ToString(fieldVal);
                }
                else if (isFile)
                {
                    // 附件支持新增明细下直接展示文件信息
                    first["FileType"] = fileType;

                    // For file items the text value is blanked. Each file list is attached only
                    // when it has entries, so absent keys mean none.
                    first["Value"] = string.Empty;
                    if (list.Count > 0)
                    {
                        first["DbFileList"] = list;
                    }
                    if (imgFileIds.Count > 0)
                    {
                        first["ImgFileIds"] = imgFileIds;
                    }
                    if (fileFileIds.Count > 0)
                    {
                        first["FileFileIds"] = fileFileIds;
                    }

                }


                else
                {
                    // Any other type is shown as its string form, with null becoming an empty
                    // string.
                    first["Value"] = fieldVal == null ? string.Empty : Convert.ToString(fieldVal);
                }

                // Items are added in the order of the header config's field key list.
                billHeadItems.Add(first);
            }

            // The items array is written even when every field was skipped.
            jo.Put("TBillHead", billHeadItems);
            return jo;
        }

        /// <summary>
        /// 获取控件上的界面属性
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static Appearance GetFieldAppearance(FormMetadata metadata, Field field)
        {
            // Looks up the layout appearance by field key. It returns null when the metadata, the
            // field or the layout info is missing, so callers that cast with "as" also get null
            // for a non-decimal appearance.
            if (metadata == null || field == null) { return null; }
            Appearance appearance = null;

            var layinfo = metadata.GetLayoutInfo();
            if (layinfo != null) { appearance = layinfo.GetAppearance(field.Key); }

            return appearance;
        }

        /// <summary>
        /// 判断是否图片或附件字段
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        private bool IsImgOrFileField(Field field)
        {
            // Used as a pure type check. With a null value, model and data, no branch of
            // IsFileAndAddToList can add anything, because each one returns before touching a list
            // when the value is empty.
            return IsFileAndAddToList(field, null, null, null, 0);
        }

        /// <summary>
        /// 判断是否附件字段（如果值不为空会添加到需获取的附件列表中）
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="value">字段值</param>
        /// <param name="model">单据模型</param>
        /// <param name="data">单据数据</param>
        /// <param name="lineNumber">行数（从0开始）</param>
        private bool IsFileAndAddToList(Field field, object value, IDynamicFormModel model, DynamicObject data, int lineNumber, int depth = 0)
        {
            // depth limits the recursion through base property source fields to levels 0 to 3, so
            // a chain of properties that keeps pointing to further properties stops with false.
            if (depth < 0 || depth > 3) { return false; }
            if (field == null) { return false; }

            if (field is PictureField || field is ImageFileServerField)
            {
                //PictureField的值存的是一个URL；ImageFileServerField的值存的是简单的中间文件Id
                if (value != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    // Pictures and image-server fields add their raw value (a URL or a file id) to
                    // ImgFileIds. An empty value adds nothing, but the field is still reported as
                    // a file field.
                    this.ImgFileIds.Add(value.ToString());
                }
                return true;
            }

            if (field is AttachmentField)
            {
                //AttachmentField的值存的是简单的中间文件Id
                if (value != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    // A single attachment's value is its file id, which goes into FileFileIds.
                    this.FileFileIds.Add(value.ToString());
                }
                return true;
            }

            if (field is AttachmentsField)
            {
                //AttachmentField的值存的是附件集合信息
                if (value != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    // The value of a multi-attachment field is a JSON array of objects. The
                    // ServerFileName of each element is added, so three attachments add three ids.
                    var files = KDObjectConverter.DeserializeObject<JSONArray>(value.ToString());
                    for (int i = 0; i < files.Count; i++)
                    {
                        var fileToken = Convert.ToString(((JObject)files[i])["ServerFileName"]);
                        this.FileFileIds.Add(fileToken);
                    }
                }
                return true;
            }

            // ImageField values are turned into a DbFileList entry with a generated file name.
            // Nothing is added when the value is empty.
            if (field is ImageField)
            {
                //ImageField的值存的一个中间文件Id
                CreateDbImgFileJsonToList(this.DbFileList, field, value, model, data, lineNumber);
                return true;
            }

            // FileUpdateField values are decoded into one DbFileList entry per file.
            if (field is FileUpdateField)
            {
                //FileUpdateField的值存的是文件的Base64字符串
                CreateDbFileJsonToList(this.DbFileList, field, value, model, data, lineNumber);
                return true;
            }

            //BasePropertyField（如物料图片、物料附件等）
            if (field is BasePropertyField && field.ControlField != null)
            {
                // A base property such as a picture or attachment of a referenced record is found
                // among the controlling field's children by case-insensitive key. The result then
                // depends on that child's source field, checked recursively one level deeper.
                foreach (var f in field.ControlField.ChildrenFields)
                {
                    if (StringUtils.EqualsIgnoreCase(f.Key, field.Key))
                    {
                        var property = f as BasePropertyField;
                        // If the matching child is not a base property or has no source field, the
                        // field is not treated as a file.
                        if (property == null || property.SourceField == null) { return false;}
                        var depth1 = depth + 1;
                        return IsFileAndAddToList(property.SourceField, value, model, data, lineNumber, depth1);
                    }
                }
                // When no child matches, the field is still reported as a file field, so callers
                // skip it without recording anything.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否附件字段，并获取文件列表
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="value">字段值</param>
        /// <param name="model">单据模型</param>
        /// <param name="data">单据数据</param>
        /// <param name="lineNumber">行数（从0开始）</param>
        /// <param name="dbFileList">数据库文件列表</param>
        /// <param name="imgFileIds">图片id列表</param>
        /// <param name="fileFileIds">附件id列表</param>
        /// <param name="fileType">文件类型(图片img或文件file)</param>
        /// <param name="depth">递归次数 默认为3</param>
        /// <returns></returns>
        private bool IsFileAndGetFileList(Field field, object value, IDynamicFormModel model, DynamicObject data, int lineNumber, List<JSONObject> dbFileList, List<string> imgFileIds, List<string> fileFileIds, out string fileType, int depth = 0)
        {
            // Uses the same type rules as IsFileAndAddToList but fills the caller's lists and
            // reports "img" or "file" through fileType. fileType stays null when the result is
            // false, and also for a base property whose key matches no child.
            fileType = null;
            if (depth < 0 || depth > 3) { return false; }
            if (field == null) { return false; }


            if (field is PictureField || field is ImageFileServerField)
            {
                fileType = "img";
                //PictureField的值存的是一个URL；ImageFileServerField的值存的是简单的中间文件Id
                if (imgFileIds != null && value != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    imgFileIds.Add(value.ToString());
                }
                return true;
            }

            if (field is AttachmentField)
            {
                fileType = "file";
                //AttachmentField的值存的是简单的中间文件Id
                if (fileFileIds != null && value != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    fileFileIds.Add(value.ToString());
                }
                return true;
            }

            if (field is AttachmentsField)
            {
                fileType = "file";
                //AttachmentField的值存的是附件集合信息
                if (fileFileIds != null && value != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {
                    // Every element of the attachment array is expected to be a JSON object with a
                    // ServerFileName entry.
                    var files = KDObjectConverter.DeserializeObject<JSONArray>(value.ToString());
                    for (int i = 0; i < files.Count; i++)
                    {
                        var fileToken = Convert.ToString(((JObject)files[i])["ServerFileName"]);
                        fileFileIds.Add(fileToken);

                    }
                }
                return true;
            }

            if (field is ImageField)
            {
                fileType = "img";
                //ImageField的值存的一个中间文件Id
                CreateDbImgFileJsonToList(dbFileList, field, value, model, data, lineNumber);
                return true;
            }

            if (field is FileUpdateField)
            {
                fileType = "file";
                //FileUpdateField的值存的是文件的Base64字符串
                CreateDbFileJsonToList(dbFileList, field, value, model, data, lineNumber);
                return true;
            }

            //BasePropertyField（如物料图片、物料附件等）
            if (field is BasePropertyField && field.ControlField != null)
            {
                foreach (var f in field.ControlField.ChildrenFields)
                {
                    if (StringUtils.EqualsIgnoreCase(f.Key, field.Key))
                    {
                        var property = f as BasePropertyField;
                        if (property == null || property.SourceField == null) { return false; }
                        var depth1 = depth + 1;
                        // The recursion passes fileType through, so a material picture property
                        // reports "img" when its source is a picture field.
                        return IsFileAndGetFileList(property.SourceField, value, model, data, lineNumber, dbFileList, imgFileIds, fileFileIds, out fileType, depth1);
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>图片类型(含图片控件、图片服务器控件、物料上的图片属性)创建文件JSON信息并添加到文件列表</summary>
        /// <param name="list">文件列表</param>
        /// <param name="field">字段</param>
        /// <param name="value">字段值</param>
        /// <param name="model">单据模型</param>
        /// <param name="data">单据数据</param>
        /// <param name="lineNumber">行数（从0开始）</param>
        private static void CreateDbImgFileJsonToList(List<JSONObject> list, Field field, object value, IDynamicFormModel model, DynamicObject data, int lineNumber)
        {
            // Empty values produce no entry, so an image field without a picture adds nothing.
            if (field == null || value == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) { return; }

            // The name starts from the form id, the row's primary key, the entity key and the line
            // number, followed by the field key, and ends with the suffix added below.
            StringBuilder fileNameBuilder = GetFileNamePrefix(field, model, data, lineNumber);
            // The field's suffix is used when it has one, and ".jpg" otherwise.
            var suffix = ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Suffix) ? ".jpg" : field.Suffix;//文件后缀（也是扩展名）
            // A leading dot is added when missing: "png" becomes ".png", while ".png" stays as it
            // is.
            if (suffix.IndexOf('.') != 0) { suffix = "." + suffix; }
            fileNameBuilder.Append(suffix);

            // The display name passed along is the field's localized name converted to a string.
            CreateFileJsonToList(list, field, value, (string)field.Name, fileNameBuilder.ToString(), lineNumber, suffix);
        }

        /// <summary>获取文件名前缀</summary>
        /// <param name="field">字段</param>
        /// <param name="model">单据模型</param>
        /// <param name="data">单据数据</param>
        /// <param name="lineNumber">行数（从0开始）</param>
        private static StringBuilder GetFileNamePrefix(Field field, IDynamicFormModel model, DynamicObject data, int lineNumber)
        {
            // Builds a name of the form "<form id>_<primary key>_<entity key>_<line>_<field key>".
            // Each part is added only when its source is available. A null field gives an empty
            // builder.
            StringBuilder sb = new StringBuilder();
            if (field == null) { return sb; }

            string fieldkey = model != null && data != null && field.Entity != null ? field.Key : field.Key + "_" + new Guid();
            var formElement = model != null && model.BillBusinessInfo != null ? model.BillBusinessInfo.GetForm() : null;
            var lineInfo = field.Entity == null ? string.Empty : field.Entity.Key + "_" + lineNumber + "_";
            if (model != null && formElement != null)
            {
                // The form id is included only when the model exposes bill business info.
                sb.Append(formElement.Id + "_");//单据Id
            }
            // The data's own primary key is appended when the row carries that property with a
            // non-empty value. Header data gives the bill id, and entry rows give the row id.
            if (data != null && data.DynamicObjectType != null && data.DynamicObjectType.PrimaryKey != null && data.Contains(data.DynamicObjectType.PrimaryKey.Name))
            {
                var pkValue = data[data.DynamicObjectType.PrimaryKey.Name];
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(pkValue))
                {
                    sb.Append(pkValue + "_");//单据Id
                }
            }
            sb.Append(lineInfo + fieldkey);
            return sb;
        }

        /// <summary>文件类型(含附件、大附件控件、物料上的附件属性)创建文件JSON信息并添加到文件列表</summary>
        /// <param name="list">文件列表</param>
        /// <param name="field">字段</param>
        /// <param name="value">字段值</param>
        /// <param name="model">单据模型</param>
        /// <param name="data">单据数据</param>
        /// <param name="lineNumber">行数（从0开始）</param>
        private static void CreateDbFileJsonToList(List<JSONObject> list, Field field, object value, IDynamicFormModel model, DynamicObject data, int lineNumber)
        {
            // The value is a Base64 string holding a serialized JSON array of file descriptors.
            // Empty input or an empty array adds nothing.
            if (field == null || value == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)) { return; }

            var jsonArr = SerializatonUtil.DeserializeFromBase64<JSONArray>(value.ToString());
            if (jsonArr == null || jsonArr.Count < 1) { return; }

            // The prefix is built once and shared by all files in the array.
            StringBuilder fileNameBuilder = GetFileNamePrefix(field, model, data, lineNumber);
            foreach (var item in jsonArr)
            {
                var fileDict = item as JSONObject;
                if (fileDict != null)
                {
                    // Missing keys default to an empty string (or null for FileContent), so a
                    // partial descriptor still produces an entry.
                    fileDict.TryGetValue<string>("ServerFileName", string.Empty, out string serverFileName);//系统文件名

                    fileDict.TryGetValue<string>("FileName", string.Empty, out string fileNameAndSuffix);//文件名(含扩展名)

                    fileDict.TryGetValue<string>("FileLength", string.Empty, out string contentLengt);//文件大小

                    fileDict.TryGetValue<object>("FileContent", null, out object fileContent);//File类型字段，其实是一个Url
                    // A blank server file name falls back to the generated prefix with "_"
                    // appended. Otherwise the server file name is used as the saved name.
                    string fileSaveName = ObjectUtils.IsNullOrEmptyOrWhiteSpace(serverFileName) ? fileNameBuilder.Append("_" + serverFileName).ToString() : serverFileName;
                    // For these files, the entry's value is the file content URL and its display
                    // name is the original file name. The suffix is left empty because the name
                    // already contains the extension.
                    var dict = CreateFileJsonToList(list, field, fileContent, fileNameAndSuffix, fileSaveName, lineNumber, "");
                    // fileSize is added after creation, which is why CreateFileJsonToList returns
                    // the entry it added.
                    dict["fileSize"] = contentLengt;
                }
            }
        }

        /// <summary>生成文件JSON信息并添加到文件列表</summary>
        /// <param name="list">文件列表</param>
        /// <param name="field">字段</param>
        /// <param name="value">字段值</param>
        /// <param name="name">字段/附件名</param>
        /// <param name="fileName">文件名</param>
        /// <param name="lineNumber">行数（从0开始）</param>
        /// <param name="suffix">文件后缀</param>
        private static JSONObject CreateFileJsonToList(IList<JSONObject> list, Field field, object value, string name, string fileName, int lineNumber, string suffix = "")
        {
            // With a null list nothing is recorded and null is returned.
            if (list == null) { return null; }

            // Each entry records the field object, the display name, the generated or server file
            // name, the suffix, the 0-based line and the raw value.
            JSONObject dict = new JSONObject();
            dict["filed"] = field;
            dict["name"] = name;
            dict["fileName"] = fileName;
            dict["suffix"] = suffix;
            dict["lineNumber"] = lineNumber;
            dict["value"] = value;
            list.Add(dict);
            return dict;
        }

        /// <summary>
        /// 将案例数据转为JSON
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private JSONObject BuildBodyJson(IDynamicFormModel model, BillMobileDataConfig cfg)
        {
            // Unlike the other builders, this returns null rather than an empty object when the
            // model, config, body config, key list or entry is missing.
            JSONObject jo = new JSONObject();
            if (model == null || cfg == null || cfg.BodyConfig == null ||
            cfg.BodyConfig.FieldKeyList == null)
                return null;

            Entity entry = cfg.Info.GetEntity(cfg.BodyConfig.EntryKey);
            if (entry == null)
                return null;

            // This needs BodyConfigDict to contain MainBillBodyKey; the indexer throws when the
            // key is absent.
            var configDict = cfg.BodyConfigDict[cfg.MainBillBodyKey];
            // jo is passed in so GetBillBodyList can add THeader, TBody, TConfig, TIsShowList and
            // TSummarys to it. The rows come back as BillBody.
            JSONArray bodyValueList = GetBillBodyList(cfg.Metadata, model, cfg.Info, configDict, entry, jo, cfg);

            jo.Add("Name", entry.Name.ToString());
            jo.Add("BillBody", bodyValueList);
            jo.Add("EntryKey", cfg.BodyConfig.EntryKey);
            // EntryName is set with the indexer after the Add calls, so it is written alongside
            // the earlier keys.
            jo["EntryName"] = entry.EntryName;
            return jo;
        }

        /// <summary>
        /// Builds one object per configured entry, holding Name, Key, EntryName, BillBody and the
        /// table keys added by GetBillBodyList. Entries follow the dictionary's enumeration order.
        /// </summary>
        private JSONArray BuildMultiBody(IDynamicFormModel model, BillMobileDataConfig cfg)
        {
            JSONArray jsonArr = new JSONArray();
            if (cfg.BodyConfigDict == null || cfg.BodyConfigDict.Count == 0)
            {
                return jsonArr;
            }
            foreach (var entryKey in cfg.BodyConfigDict.Keys)
            {
                var configDict = cfg.BodyConfigDict[entryKey];
                // The entity is resolved from the model's business info rather than cfg.Info. Keys
                // with no entity, and entries with a null or empty config, are skipped.
                var entry = model.BusinessInfo.GetEntity(entryKey);
                if (configDict == null || configDict.Count == 0 || entry == null) { continue; }
                JSONObject jo = new JSONObject();
                JSONArray bodyValueList = GetBillBodyList(cfg.Metadata, model, cfg.Info, configDict, entry, jo, cfg);
                jo["Name"] = entry.Name.ToString();
                jo["Key"] = entryKey;
                jo["EntryName"] = entry.EntryName;
                jo["BillBody"] = bodyValueList;

                jsonArr.Add(jo);
            }
            return jsonArr;
        }

        /// <summary>
        /// 根据明细配置获得明细数据
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="model"></param>
        /// <param name="businessInfo"></param>
        /// <param name="configDict"></param>
        /// <param name="entry"></param>
        /// <param name="billBody"></param>
        /// <param name="cfg"></param>
        /// <returns></returns>
        private JSONArray GetBillBodyList(FormMetadata meta, IDynamicFormModel model, BusinessInfo businessInfo, Dictionary<string, DynamicObject> configDict, Entity entry, JSONObject billBody, BillMobileDataConfig cfg)
        {
            // Returns one array per row, made of cell objects (Id, Key, Name, Value, Config) and
            // led by an attachment summary cell when attachments are shown. billBody also receives
            // a plain string matrix, the column names, the config, the list-view flag and the
            // formatted column totals.
            JSONArray resultJA = new JSONArray();
            JSONArray headerArr = new JSONArray();
            JSONArray bodyArr = new JSONArray();

            List<Field> bodyFiledList = new List<Field>();

            // The summary state is kept in three maps keyed by field key: summaryDict holds the
            // {Value, Type, TypeStr} objects sent to the client, summaryValueDict holds the
            // running decimal, and summaryFieldDict holds the field and whether its total gets
            // formatted.
            bool isSetSummaryItem = false;//是否设置分录合计项
            Dictionary<string, decimal?> summaryValueDict = new Dictionary<string, decimal?>();
            //<包含F7、枚举类型的字段，用于查找数据包的对应值(k=字段key，v={Type,Value,TypeStr})
            Dictionary<string, JSONObject> summaryDict = new Dictionary<string, JSONObject>();
            Dictionary<string, SummaryFieldConfigModel> summaryFieldDict = new Dictionary<string, SummaryFieldConfigModel>();

            bool isShowList = false;//是否显示列表视图
            // Localized title used both as the attachment column header and as the attachment
            // cell's Name.
            string EntrySumKey = ResManager.LoadKDString("附件", "0025673030040595", SubSystemType.MOBILE);
            JSONObject entryAttachments = null;
            // This early return happens before billBody is touched, so the caller's object gets
            // none of the table keys.
            if (model == null || businessInfo == null || configDict == null || configDict.Count == 0 || entry == null || model.Context == null)
            {
                return resultJA;
            }

            bool showAttachmentTag = false;
            // The enumeration order of configDict fixes the column order for headers, cells and
            // rows.
            foreach (var key in configDict.Keys)
            {
                var configItem = configDict[key];
                if (configItem == null) { continue; }
                if (!this.IsFieldAllow(key)) { continue; }

                // Fields come from model.BusinessInfo, not from the businessInfo parameter.
                var field = model.BusinessInfo.GetField(key);
                if (field == null || !field.IsVisible4StandardEdition(model.Context))
                {
                    // A sequence column that is not a usable field gets a synthetic IntegerField,
                    // as in BuildBody.
                    if (key.Equals(entry.SeqFieldKey))
                    {
                        field = new IntegerField(entry.SeqFieldKey);
                        field.Entity = entry;
                        field.EntityKey = entry.Key;
                        field.FieldName = entry.SeqFieldKey;
                        field.Name = new LocaleValue(ResManager.LoadKDString("序号", "002022030003004", SubSystemType.MOBILE));
                        field.PropertyName = entry.SeqDynamicProperty.Name;
                    }
                    else
                    {
                        continue;
                    }
                }

                // The list view switches on as soon as any configured column has a positive width.
                // FMultEntryColWidthPer overrides FListViewColWidthPer when both are present, so 0
                // and 25 give 25 and the flag becomes true.
                if (!isShowList)
                {
                    decimal width = 0;
                    if (configItem.Contains("FListViewColWidthPer"))
                    {
                        width = Convert.ToDecimal(configItem["FListViewColWidthPer"]);
                    }
                    if (configItem.Contains("FMultEntryColWidthPer"))
                    {
                        width = Convert.ToDecimal(configItem["FMultEntryColWidthPer"]);
                    }
                    isShowList = width > 0;
                }

                var tempSummaryFieldConfigModel = new SummaryFieldConfigModel();

                // A decimal field becomes a summary column when its config names a total type.
                // That also seeds its entries in summaryDict and summaryValueDict.
                if (field is DecimalField && IsSetSummaryItem(field.Key, field as DecimalField, configItem, summaryDict, summaryValueDict))
                {
                    tempSummaryFieldConfigModel.FieldItem = field;
                    summaryFieldDict[field.Key] = tempSummaryFieldConfigModel;

                    isSetSummaryItem = true;
                }
                else if (field is BasePropertyField && this.IsSetBasePropertySummary(field.Key, field as BasePropertyField, configItem, summaryDict, summaryValueDict))
                {
                    tempSummaryFieldConfigModel.FieldItem = field;
                    summaryFieldDict[field.Key] = tempSummaryFieldConfigModel;

                    isSetSummaryItem = true;
                }

                // File fields get no header but are still kept in bodyFiledList, so each row can
                // route them into its attachment cell. Without merge display, a single file field
                // turns the attachment column on.
                if (!this.IsImgOrFileField(field))
                {
                    headerArr.Add(field.Name.ToString());
                }
                else if(!cfg.IsFileMergeDisplay)
                {
                    showAttachmentTag = true;
                }
                bodyFiledList.Add(field);
            }
            //若配置不合并显示，且配了附件字段，下面就添加附件字段
            if (!cfg.IsFileMergeDisplay) 
            {
                //附件数量字段，数量有值时添加附件字段，没有值不添加附件字段
                if (cfg.EntryAttachmentCountData != null
                    && cfg.EntryAttachmentCountData.TryGetValue(entry.Key.ToUpperInvariant(), out var acObj))
                {
                    entryAttachments = acObj as JSONObject;
                    entryAttachments.TryGetValue<long>("fileCount", 0, out long fileCount);//附件数量
                    showAttachmentTag = fileCount > 0;//数据库值大于0才显示附件字段
                }
                if (showAttachmentTag)
                {
                    // The attachment header goes first, matching the attachment cell that each row
                    // places first in its cell array.
                    headerArr.Insert(0, EntrySumKey);
                }
            }


            // Rows come from the model rather than from DataObject. When the entry has a sequence
            // property, they are sorted by it, so sequence values 3, 1, 2 are returned in the
            // order 1, 2, 3.
            var rows = model.GetEntityDataObject(entry);
            if (entry.SeqDynamicProperty != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entry.SeqDynamicProperty.Name)
                && rows.DynamicCollectionItemPropertyType.Properties.TryGetValue(entry.SeqDynamicProperty.Name, out var seqProperty))
            {
                // 如果序列字段名不为空，排序
                rows.Sort((p) => seqProperty.GetValue<int>(p));
            }

            List<DynamicObject> lines;
            // 如果有分页，按照分页设定，取出当前页数据
            int iStartRow = 0;
            // Paging uses the same 1-based bounds as BuildBody and is applied after sorting.
            // from=11 and to=21 give rows 10 to 19 and start iStartRow at 10.
            if (m_to > m_from)
            {
                lines = rows.Skip(m_from - 1).Take(m_to - m_from).ToList();
                iStartRow = m_from - 1;
            }
            else
            {
                lines = rows.ToList();
            }
            // rowIndex counts rows on this page from 1. The count and avg totals use it.
            int rowIndex = 0;
            foreach (var row in lines)
            {
                rowIndex += 1;
                JSONArray bodyCellArr = new JSONArray();
                JSONArray fieldValJA = new JSONArray();
                JSONObject metadataObject = new JSONObject();

                List<JSONObject> fileList = new List<JSONObject>();
                int rowFileCount = 0;
                string entryId = string.Empty;
                // The attachment cell is created before the fields are processed, so its FileList
                // fills as file fields are met. Its Value is set after the row is done.
                if (showAttachmentTag)
                {
                    // The row id is upper-cased to match the keys in the stored attachment counts.
                    entryId = row.Contains("Id") ? Convert.ToString(row["Id"]).ToUpperInvariant() : string.Empty;

                    metadataObject["EntryId"] = entryId;
                    metadataObject["Name"] = EntrySumKey;
                    metadataObject["FileList"] = fileList;

                    fieldValJA.Add(metadataObject);
                }


                

                foreach (Field field in bodyFiledList)
                {
                    var fieldJObj = new JSONObject();
                    object fieldVal = GetFieldValueHelper.GetValue(meta, this.Model, businessInfo, field, row, iStartRow, this.View);

                    if (cfg.IsFileMergeDisplay)
                    {
                        // With merge display, file fields only feed the instance lists and produce
                        // no cell, so rows contain only non-file columns.
                        if (this.IsFileAndAddToList(field, fieldVal, this.Model, row, iStartRow))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        List<JSONObject> subFileAttached = new List<JSONObject>();
                        List<string> subImgAttached = new List<string>();
                        List<string> subFileAttachedIds = new List<string>();
                        // Without merge display, each file field becomes a FileList item holding
                        // its own lists. Lists are attached only when they have entries.
                        if (this.IsFileAndGetFileList(field, fieldVal, model, row, iStartRow, subFileAttached, subImgAttached, subFileAttachedIds, out string fieldFileType))
                        {
                            var fileJson = new JSONObject();
                            fileJson["Key"] = field.Key;
                            fileJson["Name"] = field.Name == null ? string.Empty : field.Name.ToString();
                            if (subFileAttached.Count > 0)
                            {
                                fileJson["DbFileList"] = subFileAttached;
                            }

                            if (subImgAttached.Count > 0)
                            {
                                fileJson["ImgFileIds"] = subImgAttached;
                            }

                            if (subFileAttachedIds.Count > 0)
                            {
                                fileJson["FileFileIds"] = subFileAttachedIds;
                            }

                            // The row's file count adds every reference collected: two image ids
                            // and one database file add 3.
                            rowFileCount += subFileAttached.Count + subImgAttached.Count + subFileAttachedIds.Count;

                            fileList.Add(fileJson);
                            // File fields never produce a value cell or a TBody string.
                            continue;
                        }


                    }

                    if (fieldVal == null && field.Key.Equals(entry.SeqFieldKey))
                    {
                        // If the helper gives nothing for the sequence column, the raw sequence
                        // value of the row is used instead.
                        fieldVal = Convert.ToString(row[entry.SeqDynamicProperty.Name]);
                    }
                    // Totals are updated only for fields that were registered as summary columns
                    // during the header pass.
                    if (isSetSummaryItem && summaryDict.ContainsKey(field.Key) && configDict.ContainsKey(field.Key))
                    {
                        var configItem1 = configDict[field.Key];
                        var display_val_total = string.Empty;
                        if (configItem1.Contains("FListViewTotalSet"))
                        {
                            // As at registration, FMultEntryTotalSet overrides FListViewTotalSet,
                            // and lower-casing lets "SUM" match "sum".
                            display_val_total = ObjectUtils.GetString(configItem1["FListViewTotalSet"]).ToLowerInvariant();
                        }
                        if (configItem1.Contains("FMultEntryTotalSet"))
                        {
                            display_val_total = ObjectUtils.GetString(configItem1["FMultEntryTotalSet"]).ToLowerInvariant();
                        }
                        if (!string.IsNullOrWhiteSpace(display_val_total))
                        {
                            summaryFieldDict.TryGetValue(field.Key, out var summaryFieldConfigModel);
                            summaryFieldConfigModel = summaryFieldConfigModel ?? new SummaryFieldConfigModel();
                            summaryFieldConfigModel.EnableFormat = true;
                            // Convert.ToDecimal turns a null value into 0, so empty cells count as
                            // zero in sums, minimums and averages.
                            decimal? val = Convert.ToDecimal(fieldVal);
                            switch (display_val_total)
                            {
                                case "sum":
                                    // The first value seeds the total, and later values are added:
                                    // 2.5 and 4 give 6.5.
                                    if (summaryValueDict[field.Key] != null && val != null)
                                    {
                                        summaryValueDict[field.Key] = summaryValueDict[field.Key] + val;
                                    }
                                    else
                                    {
                                        summaryValueDict[field.Key] = val;
                                    }
                                    break;
                                case "max":
                                    // Max and min replace the stored value when it is still null
                                    // or when the new value beats it. For example 3, 7, 5 leave a
                                    // max of 7 and a min of 3.
                                    if (summaryValueDict[field.Key] == null || (summaryValueDict[field.Key] != null && summaryValueDict[field.Key] < val))
                                    {
                                        summaryValueDict[field.Key] = val;
                                    }

                                    break;
                                case "min":
                                    if (summaryValueDict[field.Key] == null || (summaryValueDict[field.Key] != null && summaryValueDict[field.Key] > val))
                                    {
                                        summaryValueDict[field.Key] = val;
                                    }
                                    break;
                                case "count":
                                    if (val != null)
                                    {
                                        // count stores the current 1-based row index, so after
                                        // three rows on a page it holds 3. Its text is not run
                                        // through column formatting.
                                        summaryValueDict[field.Key] = rowIndex;
                                    }
                                    summaryFieldConfigModel.EnableFormat = false;

                                    break;
                                case "avg":
                                    if (summaryDict.ContainsKey(field.Key))
                                    {
                                        // avg keeps the running total in the client-facing summary
                                        // object's Value and divides by rowIndex each time. Values
                                        // 10, 20, 30 give totals 10, 30, 60 and averages 10, 15,
                                        // 20. GetEntrySummary later replaces Value with the
                                        // formatted result.
                                        var js = summaryDict[field.Key];
                                        if (js != null)
                                        {
                                            js.TryGetValue<decimal>("Value", 0, out decimal text);
                                            text += val.Value;
                                            // The average is rounded to 10 decimal places.
                                            var resutl = decimal.Round(text / rowIndex, 10);
                                            summaryDict[field.Key]["Value"] = text;
                                            summaryValueDict[field.Key] = resutl;
                                        }
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                    // Formatting happens after the totals are updated, so totals always work on
                    // the raw value rather than the display text.
                    string fieldValStr = GetFieldValueFormatString(meta, model, iStartRow, field, fieldVal);

                    // Id is the referenced record's primary key for base data cells, and null
                    // otherwise.
                    fieldJObj["Id"] = GetDynamicObjectFieldPkValue(row, field);
                    fieldJObj["Key"] = field.Key;
                    fieldJObj["Name"] = field.Name == null ? string.Empty : field.Name.ToString();
                    fieldJObj["Value"] = fieldValStr;
                    if (configDict.ContainsKey(field.Key))
                    {
                        fieldJObj["Config"] = configDict[field.Key];
                    }

                    fieldValJA.Add(fieldJObj);
                    // The plain TBody matrix gets the same formatted text as the cell's Value, in
                    // the same column order.
                    bodyCellArr.Add(fieldValStr == null ? string.Empty : Convert.ToString(fieldValStr));
                }

                bodyArr.Add(bodyCellArr);

                if (!cfg.IsFileMergeDisplay)
                {
                    // 赋值合计值
                    if (entryAttachments != null && entryAttachments.TryGetValue(entryId, out var countObj))
                    {
                        // A count that does not parse as an integer adds 0.
                        Int32.TryParse(Convert.ToString(countObj), out Int32 num);
                        rowFileCount += num;
                    }
                }
                // A row without files shows an empty value rather than "0". The cell is only sent
                // when the attachment column is shown.
                metadataObject["Value"] = rowFileCount > 0 ? Convert.ToString(rowFileCount) : string.Empty;

                
                resultJA.Add(fieldValJA);
                iStartRow++;
            }
            // A null billBody skips all table metadata, and only the cell rows are returned.
            if (billBody != null)
            {
                billBody.Add("THeader", headerArr);
                billBody.Add("TBody", bodyArr);
                billBody.Add("TConfig", configDict);
                billBody["TIsShowList"] = isShowList;

                if (isSetSummaryItem)
                {
                    // Totals are formatted only after all rows are processed, so each one reflects
                    // only the rows on this page.
                    GetEntrySummary(meta, model, entry, summaryDict, summaryValueDict, summaryFieldDict);
                }
                billBody.Add("TSummarys", summaryDict);
            }
            return resultJA;
        }

        /// <summary>
        /// 获取分录合计
        /// </summary>
        /// <param name="meta"></param>
        /// <param name="model"></param>
        /// <param name="entry">分录对象</param>
        /// <param name="summaryDict">合计项集合</param>
        /// <param name="summaryValDict">每列统计的结果值</param>
        /// <param name="summaryFieldDict">分录合计值、精度等配置的集合</param>
        private static void GetEntrySummary(FormMetadata meta, IDynamicFormModel model, Entity entry, Dictionary<string, JSONObject> summaryDict, Dictionary<string, decimal?> summaryValDict, Dictionary<string, SummaryFieldConfigModel> summaryFieldDict)
        {
            // Formats each registered total and writes it into the client-facing summary objects.
            // Nothing happens when no column was registered.
            if (summaryDict == null || summaryDict.Count < 1 || summaryValDict == null) { return; }

            // The entry's group-sum columns are indexed by field key, which requires those keys to
            // be unique. A total is formatted by its column settings only when such a column
            // exists.
            var groups = entry.GroupColumnInfo.GroupSumColumns.ToDictionary(
                   item => { return item.FieldKey; },
                   item => { return item; }
                   );

            foreach (var key in summaryDict.Keys)
            {
                summaryValDict.TryGetValue(key, out decimal? value);
                // The default text comes from ConvertSummaryValue. It stays when formatting is
                // disabled (count), when the field is neither a decimal nor a base property, or
                // when no group-sum column exists.
                string text = ConvertSummaryValue(value);
                if (summaryFieldDict.TryGetValue(key, out var configModel) && configModel.EnableFormat && configModel.FieldItem != null)
                {
                    if (configModel.FieldItem is DecimalField || configModel.FieldItem is BasePropertyField)
                    {
                        if (groups.TryGetValue(key, out var column))
                        {
                            var tempWords = value == null ? string.Empty : Convert.ToString(value);
                            try
                            {
                                // Fields that need masking show a fixed run of asterisks instead
                                // of the total.
                                if (configModel.FieldItem.IsNeedMk(CvpMkShowType.IsMkForm))
                                {
                                    //说明：需要脱敏 临时返回*****  
                                    tempWords = "******";
                                }
                                else
                                {
                                    if (value != null)
                                    {
                                        // Null totals keep an empty string here; otherwise the
                                        // group-sum column's precision and amount-in-words setting
                                        // apply.
                                        tempWords = GetFormatSumValue(model, column, value.Value);
                                    }
                                }
                            }
                            catch (OverflowException ex)
                            {
                                // Values too large to format show a localized message, and the
                                // exception is logged rather than thrown.
                                tempWords = ResManager.LoadKDString("已超出最大精度", "002426000004062", SubSystemType.MOBILE);
                                Logger.Error("", ex.Message, ex);
                            }

                            text = tempWords;
                        }
                    }
                }
                // A null total is written as an empty string, whatever the formatting produced.
                summaryDict[key]["Value"] = value == null ? string.Empty : text;
            }
        }

        /// <summary>
        /// 获得字段值的格式化字符串
        /// </summary>
        /// <param name="model"></param>
        /// <param name="iStartRow"></param>
        /// <param name="field"></param>
        /// <param name="fieldVal"></param>
        /// <returns></returns>
        private static string GetFieldValueFormatString(FormMetadata meta, IDynamicFormModel model, int iStartRow, Field field, object value)
        {
            // *分录体的数据，转换为JSON
            string fieldValStr = value == null ? string.Empty : Convert.ToString(value);
            // Decimal values are formatted with the row index, so a controlling field on an entry
            // can supply precision and a currency symbol for that row.
            if (field is DecimalField && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValStr))
            {
                DecimalField decimalField = field as DecimalField;
                DecimalFieldAppearance appearance = GetFieldAppearance(meta, field) as DecimalFieldAppearance;
                fieldValStr = GetDecimalFormatString(model, decimalField, fieldValStr, iStartRow, appearance);
            }
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValStr) && field is BasePropertyField && (field as BasePropertyField).SourceField is DecimalField)
            {
                // A base property backed by a decimal gets region formatting only when its text
                // parses as a decimal. Otherwise the text is left as it is.
                if (decimal.TryParse(fieldValStr, out var decVal))
                {
                    fieldValStr = FieldFormatterUtil.GetBasePropertyFieldDecimalFormatString(model.Context.Region, decVal);
                }
            }
            else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldValStr) && field is RelatedFlexGroupField)
            {
                // 显示辅助资料的显示逻辑同个性化
                var flexGroup = (RelatedFlexGroupField)field;

                // The flexible group field and its value object are read from the model at the
                // same row index.
                var groupVal = model.GetValue(flexGroup.RelatedBaseDataFlexGroupField, iStartRow) as DynamicObject;
                var flexValue = model.GetValue(flexGroup.Key, iStartRow) as DynamicObject; ;

                FlexType.EnumDisplayNameSpecies displayType = ((RelatedFlexGroupField)field).BDFlexType.DisplayNameSpecies;
                string separator = ((RelatedFlexGroupField)field).BDFlexType.Separator;
                
                string groupMask = string.Empty;

                int defaultGroupId = -1;
                int group_seq = -1;
                var baseRelField = model.BusinessInfo.GetField(flexGroup.RelatedBaseDataFlexGroupField) as BaseDataField;
                // Only the items in use for the current group value are listed. Each item that has
                // a value becomes one line of the output.
                var items = baseRelField.Controller.GetInUseFlexItemInfo(model.Context, model.BusinessInfo, flexGroup, groupVal, groupMask, out defaultGroupId, out group_seq);
                if (items != null && items.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var item in items)
                    {
                        if (item.Contains("FFLexNumber") && item.Contains("fflexname"))
                        {
                            // The property key is the item number with every "FF" replaced by "F",
                            // so a number like FF0001 is looked up as F0001.
                            var key = ObjectUtils.GetString(item["FFLexNumber"]).Replace("FF", "F");
                            var name = ObjectUtils.GetString(item["fflexname"]);
                            string code = string.Empty;
                            string flexValueText = string.Empty;

                            // Items with no value in the row's flex object are skipped, so only
                            // filled dimensions appear.
                            if (flexValue != null && flexValue.Contains(key) && flexValue[key] != null)
                            {
                                // The code and display text come from the first matching pair of
                                // properties: FNumber with FDataValue, then Number with Name, then
                                // FStaffNumber with Name. A plain string value supplies only the
                                // text.
                                if (flexValue[key] is DynamicObject)
                                {
                                    var obj = (DynamicObject)flexValue[key];
                                    if (obj.Contains("FNumber") && obj.Contains("FDataValue"))
                                    {
                                        code = ObjectUtils.GetString(obj["FNumber"]);
                                        flexValueText = ObjectUtils.GetString(obj["FDataValue"]);
                                    }
                                    else if (obj.Contains("Number") && obj.Contains("Name"))
                                    {
                                        code = ObjectUtils.GetString(obj["Number"]);
                                        flexValueText = ObjectUtils.GetString(obj["Name"]);
                                    }
                                    else if (obj.Contains("FStaffNumber") && obj.Contains("Name"))
                                    {
                                        code = ObjectUtils.GetString(obj["FStaffNumber"]);
                                        flexValueText = ObjectUtils.GetString(obj["Name"]);
                                    }
                                }
                                else if (flexValue[key] is string)
                                {
                                    flexValueText = ObjectUtils.GetString(flexValue[key]);
                                }
                                
                                // Each line is "<item name>:<display>" followed by the separator
                                // and a line break.
                                sb.Append(name + ":" + GetDisplayName(displayType, code, flexValueText));
                                sb.Append(separator + "\r\n");
                            }
                        }
                    }
                    fieldValStr = sb.ToString();
                }
                else
                {
                    // Without item info, the existing text is split onto lines after each
                    // separator: "A;B" with ";" becomes "A;" followed by a line break and "B".
                    fieldValStr = fieldValStr.Replace(separator, separator + "\r\n");
                }
            }
            return fieldValStr;
        }

        /// <summary>
        /// 获取资料显示
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="code">编码</param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string GetDisplayName(FlexType.EnumDisplayNameSpecies displayName, string code, string name)
        {
            // NAME shows only the name and CODE only the code. Any other setting shows
            // "code/name", for example "01/Blue".
            string text = string.Empty;
            if (displayName == FlexType.EnumDisplayNameSpecies.NAME)
            {
                text = name;
            }
            else if (displayName == FlexType.EnumDisplayNameSpecies.CODE)
            {
                text = code;
            }
            else
            {
                text = string.Format("{0}/{1}", code, name);
            }
            return text;
        }

        /// <summary>
        /// 根据字段属性获得合计列格式化字符串
        /// </summary>
        /// <param name="model"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        /// <returns></returns>
		private static string GetFormatSumValue(IDynamicFormModel model, GroupSumColumn column, decimal value)
		{
			// Starts from the value's real-digit text. For amounts shown in words, the column's
			// precision is applied first when set (for example "{0:F2}" turns 12.5 into "12.50"),
			// and the result is translated into the Chinese RMB uppercase style.
			string result = FieldFormatterUtil.GetDecimalReallyDigitString(value);
			if (column.EnableAmountInWords)
			{
				if (column.Precision > -1)
				{
					result = string.Format("{0:F" + column.Precision + "}", value);
				}
				result = FormatTranslateUtil.Translate(new FormatTranslate
				{
					Resource = result,
					Type = UpperStyle.ChineseRmbStyle.ToString()
				});
			}
			else
			{
				// Otherwise the precision is the column's own when set (not -1). If not, it is the
				// number of digits after the point in the starting text: "12.34" gives 5 - (2 + 1)
				// = 2. Text without a point gives 0.
				int precision = 0;
				if (column.Precision > -1)
				{
					precision = column.Precision;
				}
				else if (result.IndexOf('.') > 0)
				{
					precision = result.Length - (result.IndexOf('.') + 1);
				}
                // The final text uses the region's number format with the chosen precision.
                result = FieldFormatterUtil.GetDecimalFormatString(value, new NumberFormatArgs(model.Context.Region, precision));
            }
			return result;
		}

        /// <summary>
        /// 是否设置固定属性列
        /// </summary>
        /// <returns></returns>
        private bool IsSetBasePropertySummary(string key, BasePropertyField propertyField, DynamicObject configItem, Dictionary<string, JSONObject> summaryDict, Dictionary<string, decimal?> summaryValDict)
        {
            // The check needs a metadata loader (the instance function, or the static default when
            // none is set) and a view with a context. Without any of them no total is set.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) || propertyField == null
                || (this.LoadFormMetadataFunc ?? LoadBaseDataMetaFunc) == null || this.View == null || this.View.Context == null)
            {
                return false;
            }

            // 获取物料带的F7信息，加载元数据
            var baseDataField = propertyField.ControlField as Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField;
            // The property's controlling field must be a base data field that references a form
            // id. That form's metadata is loaded to find the property's real type.
            if (baseDataField == null || baseDataField.LookUpObject == null || ObjectUtils.IsNullOrEmpty(baseDataField.LookUpObject.FormId))
            {
                return false;
            }
            FormMetadata formMetadata = (this.LoadFormMetadataFunc ?? LoadBaseDataMetaFunc)(this.View.Context, baseDataField.LookUpObject.FormId);
            if (formMetadata == null || formMetadata.BusinessInfo == null)
            {
                return false;
            }

            // 获取固定属性的显示字段（不行用字段直接判断是否为decimalfield)
            Field displayField = formMetadata.BusinessInfo.GetField(propertyField.SrcDisplayFieldName);

            // 判断是否需要设置合计项
            return displayField is DecimalField && IsSetSummaryItem(key, displayField as DecimalField, configItem, summaryDict, summaryValDict);
        }

        /// <summary>
        /// 是否设置合计项
        /// </summary>
        /// <param name="key"></param>
        /// <param name="decimalField"></param>
        /// <param name="configItem"></param>
        /// <param name="summaryDict"></param>
        /// <param name="summaryValDict"></param>
        /// <returns></returns>
        private static bool IsSetSummaryItem(string key, DecimalField decimalField, DynamicObject configItem, Dictionary<string, JSONObject> summaryDict, Dictionary<string, decimal?> summaryValDict)
        {
            // Registers a total only when the config names one. FMultEntryTotalSet overrides
            // FListViewTotalSet, and the text is lower-cased to match the switch in
            // GetBillBodyList.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(key) || decimalField == null
                || configItem == null || summaryDict == null || summaryValDict == null
                )
            {
                return false;
            }

            string typeText = string.Empty;
            if (configItem.Contains("FListViewTotalSet"))
            {
                typeText = ObjectUtils.GetString(configItem["FListViewTotalSet"]).ToLowerInvariant();
            }
            if (configItem.Contains("FMultEntryTotalSet"))
            {
                typeText = ObjectUtils.GetString(configItem["FMultEntryTotalSet"]).ToLowerInvariant();
            }
            
            bool isSetSumItem = !string.IsNullOrWhiteSpace(typeText);
            if (!isSetSumItem) { return false; }

            // Seeds the client object with a null Value, the field's summary type and the chosen
            // type text, and sets the running value to null so that the first row seeds sum, max
            // and min. A key registered again is overwritten.
            var jo = new JSONObject();
            jo["Value"] = null;
            jo["Type"] = decimalField.SummaryType;
            jo["TypeStr"] = typeText;
            summaryDict[key] = jo;
            summaryValDict[key] = null;

            return true;
        }

        /// <summary> 转换合计值 </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ConvertSummaryValue(decimal? value)
        {
            // Null and zero both give "0". Other values keep the decimal's stored scale, so 6.50m
            // gives "6.50".
            if (value == null || value == 0)
            {
                return "0";
            }
            else
            {
                return value.Value.ToString();
            }
        }



        /// <summary>
        /// 得到格式化小数位数后的数值字符串
        /// </summary>
        /// <param name="model"></param>
        /// <param name="decimalField"></param>
        /// <param name="row"></param>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        private static string GetDecimalFormatString(IDynamicFormModel model, DecimalField decimalField, string fieldValue, int row, DecimalFieldAppearance appearance)
        {
            // Chooses the precision and symbol for a decimal display. The display format string
            // from the layout is used only for fields that do not follow the region settings.
            // Integer fields are always shown at their real precision, without trailing zeros.
            if (decimalField == null) { return fieldValue; }

            bool displayByReallyPrecision = decimalField is IntegerField || decimalField.DisplayByReallyPrecision;
            string displayFormatString = string.Empty;
            if (appearance != null && !decimalField.IsUseRegion && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(appearance.DisplayFormatString))
            {
                displayFormatString = appearance.DisplayFormatString;
            }
            decimal decVal;
            // Text that does not parse, or a missing model, goes to the string formatter, which
            // returns unparsable text unchanged.
            if (model == null || !decimal.TryParse(fieldValue, out decVal))
            {
                //如果值不是一个合法的数值
                return GetDecimalFormatString(fieldValue, decimalField.FieldScale, displayFormatString, displayByReallyPrecision);
            }

            // A zero is shown as empty text when the field is set not to show zeros.
            if (!decimalField.IsZeroShow() && decVal == 0) { return string.Empty; }

            // Without a controlling field on an entity, the field's own scale is used.
            if (decimalField.ControlField == null || decimalField.ControlField.Entity == null)
            {
                return GetDecimalFormatString(model, decimalField, fieldValue, displayFormatString, displayByReallyPrecision, decVal);
            }

            // *含义：一些子实体字段（自定义控件、小数的解释字段等）需要参照主实体字段的字段属性（货币、数量、小数位数等）
            // *代码说明：取指定单元格的数据，采用值转换，不采用对象，减少运行时GetValue要做的判断逻辑
            // *代码逻辑：if( 字段所属实体是主实体指针，则不需要行号，需要行号的会取当前行)
            DynamicObject dataRow;
            // A controlling field on the header or a sub-header is read without a row. Other
            // entities read the given row, which is -1 when called from BuildHeaderJson.
            if (decimalField.ControlField.Entity is HeadEntity || decimalField.ControlField.Entity is SubHeadEntity)
            {
                dataRow = model.GetValue(decimalField.ControlField) as DynamicObject;
            }
            else
            {
                dataRow = model.GetValue(decimalField.ControlField, row) as DynamicObject;
            }
            if (dataRow == null)
            {
                // With no controlling data object, the field's own scale is used as well.
                return GetDecimalFormatString(model, decimalField, fieldValue, displayFormatString, displayByReallyPrecision, decVal);
            }

            int fieldScale = decimalField.FieldScale;

            // A currency can supply amount or price digits, and a unit can supply its precision.
            // With AmountDigits set to 2, an amount shows two decimals. A stored value that does
            // not parse leaves the scale at 0, because TryParse writes 0 on failure.
            if (decimalField is AmountField && dataRow.Contains("AmountDigits"))
            {
                int.TryParse(Convert.ToString(dataRow["AmountDigits"]), out fieldScale);
            }
            else if (decimalField is PriceField && dataRow.Contains("PriceDigits"))
            {
                int.TryParse(Convert.ToString(dataRow["PriceDigits"]), out fieldScale);
            }
            else if (decimalField.ControlField is UnitField && dataRow.Contains("Precision"))
            {
                int.TryParse(Convert.ToString(dataRow["Precision"]), out fieldScale);
            }

            string fieldPrefix = string.Empty;
            bool isShowCSymbol = false;
            string formatOrder = string.Empty;
            // The currency symbol is used only when the controlling object flags it for display
            // and carries the symbol property. The format order is read only in that case.
            if (dataRow.Contains("Sysmbol") && dataRow.Contains("IsShowCSymbol") && dataRow["IsShowCSymbol"].Equals(true))
            {
                fieldPrefix = Convert.ToString(dataRow["Sysmbol"]);
                isShowCSymbol = true;
                if (dataRow.Contains("FormatOrder") && dataRow["FormatOrder"] != null)
                {
                    formatOrder = dataRow["FormatOrder"].ToString();
                }
            }

            // Fields that follow the region settings are formatted with the region and the scale;
            // the others use the string formatter and any display format string.
            fieldValue = decimalField.IsUseRegion ?
                GetDecimalFormatString(decVal, model.Context, fieldScale, displayByReallyPrecision) :
                GetDecimalFormatString(fieldValue, fieldScale, displayFormatString, displayByReallyPrecision);
            // No symbol is added when the display is off, the symbol is blank, or a layout format
            // string is in use.
            if (!isShowCSymbol || string.IsNullOrWhiteSpace(fieldPrefix) || !ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayFormatString))
            {
                return fieldValue;
            }
            // Format order "2" puts the symbol after the number ("1,234.50$"). Any other value
            // puts it first ("$1,234.50").
            if (formatOrder == "2")
            {
                fieldValue = fieldValue + fieldPrefix;
            }
            else
            {
                fieldValue = fieldPrefix + fieldValue;
            }

            return fieldValue;
        }

        /// <summary>
        /// 得到格式化小数位数后的数值字符串
        /// </summary>
        /// <param name="model"></param>
        /// <param name="decimalField"></param>
        /// <param name="fieldValue"></param>
        /// <param name="displayFormatString"></param>
        /// <param name="displayByReallyPrecision"></param>
        /// <param name="decVal"></param>
        /// <returns></returns>
        private static string GetDecimalFormatString(IDynamicFormModel model, DecimalField decimalField, string fieldValue, string displayFormatString, bool displayByReallyPrecision, decimal decVal)
        {
            // Used when no controlling row gives a scale, so the field's own scale applies on
            // either path.
            return !decimalField.IsUseRegion ? GetDecimalFormatString(fieldValue, decimalField.FieldScale, displayFormatString, displayByReallyPrecision) : GetDecimalFormatString(decVal, model.Context, decimalField.FieldScale, displayByReallyPrecision);
        }

        /// <summary>
        /// 得到格式化小数位数后的数值字符串
        /// </summary>
        /// <param name="decVal"></param>
        /// <param name="context"></param>
        /// <param name="digits"></param>
        /// <param name="displayByReallyPrecision"></param>
        /// <returns></returns>
        private static string GetDecimalFormatString(decimal decVal, Context context, int digits, bool displayByReallyPrecision)
        {
            string result;

            if (context != null)
            {
                // Formats with the region's number settings and the given digits. Without a
                // context, the decimal's own string is used.
                NumberFormatArgs args = new NumberFormatArgs(context.Region, digits);

                result = FieldFormatterUtil.GetDecimalFormatString(decVal, args);
            }
            else
            {
                result = decVal.ToString();
            }

            // Trailing zeros are removed when the field shows its real precision, and also
            // whenever the static NumberFieldRPTakeFormat switch is on. That switch applies to
            // every instance.
            if (displayByReallyPrecision)
            {
                result = FieldFormatterUtil.GetNoZeroString(result);
            }

            //是否数量字段根据当前小数位数以实际精度值展示
            if (NumberFieldRPTakeFormat)
            {
                result = FieldFormatterUtil.GetNoZeroString(result);
            }

            return result;
        }

        /// <summary> 获取动态对象中的字段绑定的值 </summary>
        /// <param name="data">动态对象</param>
        /// <param name="field">字段</param>
        /// <returns>返回字段在动态对象绑定的属性的值</returns>
        private static object GetDynamicObjectFieldPkValue(DynamicObject data, Field field)
        {
            // Returns the primary key of the object that the row holds in the field's property. It
            // returns null when anything is missing or when the property does not hold a
            // DynamicObject.
            try
            {
                if (field == null || data == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.Key) || field.DynamicProperty == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.DynamicProperty.Name) || !data.Contains(field.DynamicProperty.Name))
                {
                    return null;
                }
                if (!(data[field.DynamicProperty.Name] is DynamicObject)) { return null; }
                return OrmUtils.GetPrimaryKeyValue(data[field.DynamicProperty.Name] as DynamicObject, true);
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into a null Id, so one bad cell does not stop
                // the build.
                Logger.Error("BOS Mobile Html5", ex.Message, ex);
            }
            return null;
        }

        /// <summary>
        /// 根据配置信息得到格式化小数位数后的数值字符串
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <param name="fieldScale">精度</param>
        /// <param name="displayFormart">界面格式化字符</param>
        /// <param name="displayByReallyPrecision">显示实际值</param>
        /// <returns>格式化小数位数后的数值字符串</returns>
        private static string GetDecimalFormatString(string fieldValue, int fieldScale = 10, string displayFormart = "", bool displayByReallyPrecision = false)
        {
            // Formats numeric text with group separators in the current culture. Text that does
            // not parse is returned unchanged.
            decimal result;
            if (!decimal.TryParse(fieldValue, out result))
            {
                return fieldValue;
            }

            //解决小数位数为0时，进行格式化字符串后多余的0显示的问题
            string formatString = "{0:N10}";
            // A positive scale sets the number of decimals: "1234.5" with scale 2 gives
            // "1,234.50". A scale of 0 or less falls back to 10 decimals.
            if (fieldScale > 0)
            {
                formatString = "{0:N" + fieldScale + "}";
            }

            fieldValue = string.Format(formatString, result);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(displayFormart))
            {
                // With a display format string, the grouped text is parsed back, which the default
                // number style allows, and formatted again with that string.
                if (decimal.TryParse(fieldValue, out result))
                {
                    fieldValue = result.ToString(displayFormart);
                }
            }
            else if (displayByReallyPrecision)
            {
                // With no display format string, real precision strips the trailing zeros left by
                // the fixed-decimal format.
                fieldValue = FieldFormatterUtil.GetNoZeroString(fieldValue);
            }
            return fieldValue;
        }
    }
}
