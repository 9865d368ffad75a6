/*
 * Brings message templates published by a remote operations service into the local
 * message-template tables. GetOperateKdMsgTemplateModel reads an encrypted list of template GUIDs
 * from a configuration row, drops those already present in T_BAS_MSGTEMPLATE, and posts the rest
 * to a remote API, which returns filled template models. The models are then stored in one of two
 * ways. TestParse turns each model into a form data object with CreateMsgTemplateDataPackage and
 * saves it through SaveService. TestParse2 fills one DataTable per physical table and bulk-inserts
 * them all, using the table and insert-statement pairs built by CreateTable.
 */
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// Stateless service with no fields: every call queries the database or remote API afresh
    /// through the supplied Context, so instances can be reused freely.
    /// </summary>
    public class MsgTemplateOperateKDParseService : IMsgTemplateOperateKDParseService
    {
        /// <summary>
        /// Returns the remote template models whose GUIDs are configured but not yet in
        /// T_BAS_MSGTEMPLATE, or an empty list when there are no configured ids or all of them
        /// already exist.
        /// </summary>
        public List<YunYingKDMsgTemplateModel> GetOperateKdMsgTemplateModel(Context ctx)
        {
            #region 获取云运营的运营消息IdList
            // Starts as an empty list so that both early returns below hand the caller an empty
            // list rather than null.
            List<YunYingKDMsgTemplateModel> result = new List<YunYingKDMsgTemplateModel>();
            // Starts as a fresh instance so that, when no configuration row matches, the id-array
            // check below reads from an object instead of dereferencing null.
            YunYingMsgTemplateIds msgTemplateIds = new YunYingMsgTemplateIds();
            // Key and type are bound as parameters; the pair identifies the single configuration
            // entry holding the template GUID list.
            string querySql = "SELECT FCONFDATA FROM T_BAS_POSCONF WHERE FCONFKEY=@FCONFKEY AND FCONFTYPE=@FCONFTYPE";
            List<SqlParam> paramList = new List<SqlParam>()
            {
                new SqlParam("@FCONFKEY",KDDbType.AnsiString,"MSG_template_guids"),//自定义消息模板ids
                new SqlParam("@FCONFTYPE",KDDbType.AnsiString,"KDMessagePushingProperties"),//消息推送配置
            };
            // The reader is disposed by the using block before the id list is used, so no
            // connection stays open during the HTTP call below.
            using (var rdr = DBUtils.ExecuteReader(ctx, querySql, paramList))
            {
                // Each matching row overwrites msgTemplateIds, so when several rows match, only
                // the last one read is used.
                while (rdr.Read())
                {
                    var fConfData = ObjectUtils.GetString(rdr["FCONFDATA"]);
                    // The stored value is encrypted and must be decrypted before it can be read as
                    // JSON and deserialized into the id holder.
                    var messageTemplateIdsStr = Message.MessageUtils.BigDataDecryptor(fConfData);
                    msgTemplateIds = KDObjectConverter.DeserializeObject<YunYingMsgTemplateIds>(messageTemplateIdsStr);
                }
            }
            #endregion

            #region 解析云运营消息对象格式
            #region 请求云运营解析好的消息内容
            // Configured GUIDs in stored order; duplicates are kept as they are.
            string[] msgTemplateIdList = msgTemplateIds.msg_template_guids;
            // No configured ids means nothing to fetch, so no HTTP request is made.
            if (msgTemplateIdList == null || msgTemplateIdList.Length == 0)
            {
                return result;
            }

            #region 查库中是否创建了指定Guid的消息模板
            List<string> kdMsgTemplateIdList = new List<string>();
            // Loads every template FID without a filter; the comparison against the configured ids
            // is done in memory below.
            var strSql = string.Format(@"select t0.FID,t0.FNUMBER from T_BAS_MSGTEMPLATE t0");
            DataSet dsLocal = DBUtils.ExecuteDataSet(ctx, CommandType.Text, strSql, null);
            // Only the first result table is read; it holds one row per existing template.
            for (int i = 0; i < dsLocal.Tables[0].Rows.Count; i++)
            {
                var fIdLocal = Convert.ToString(dsLocal.Tables[0].Rows[i]["FID"]);
                kdMsgTemplateIdList.Add(fIdLocal);
            }

            #endregion

            #region 获取非重复的待创建的 消息模板编码
            List<string> idList = new List<string>();
            foreach (string operateMsgTemplateId in msgTemplateIdList)
            {
                // Linear search per configured id using ordinal string equality, so the cost grows
                // with configured ids times local rows. Example: configured [a, b, c] with local
                // FIDs [b] yields idList [a, c].
                var fidLocal = kdMsgTemplateIdList.Where(a => a == operateMsgTemplateId).FirstOrDefault();
                // Either no match or a blank local FID counts as not yet created, so that id is
                // requested from the remote service.
                if (fidLocal == null || string.IsNullOrWhiteSpace(fidLocal))
                {
                    // A configured id that appears twice is added twice, so the request below
                    // would carry it twice.
                    idList.Add(operateMsgTemplateId);
                }
            }
            // Every configured template already exists locally, so the remote service is not
            // called.
            if (idList.Count <= 0)
            {
                return result;
            }
            #endregion           
           
            // Ids travel as one comma-separated value, e.g. [a, c] becomes "a,c" under the form
            // field "fid".
            string callStrIds = string.Join(",", idList);
            Dictionary<string, string> newMsgParams = new Dictionary<string, string>();
            newMsgParams.Add("fid", callStrIds);
            // The path is appended directly after the configured base URL with no separator, so
            // that setting must end with a slash for the address to be well formed.
            string url = string.Format("{0}api/outside/msgtemplates", KDConfiguration.Current.YungYingMsgAPIUrl);
            // Synchronous POST with the id form field; the returned body is the raw JSON text
            // parsed below.
            var msgJson = KDHttpUtility.RequestUtility.HttpPost(url, newMsgParams, 30000, null);
            // The response is a JSON object wrapper; the template list sits under its "data"
            // member.
            var msgJsonObject = KDObjectConverter.DeserializeObject<JSONObject>(msgJson);
            // The "data" member is turned back into text and deserialized as a list of template
            // models, which replaces the empty result.
            result = KDObjectConverter.DeserializeObject<List<YunYingKDMsgTemplateModel>>(ObjectUtils.GetString(msgJsonObject["data"]));
            #endregion
            // The returned list holds whatever the remote service sent back for the requested ids;
            // it is not checked against idList here.
            return result;
            #endregion
        }

        /// <summary>
        /// Builds one unsaved form data object for a single remote template, using the dynamic type
        /// from the supplied metadata. Each optional sub-entity that is present adds exactly one
        /// row to its entry collection. Saving is left to the caller.
        /// </summary>
        public DynamicObject CreateMsgTemplateDataPackage(Context ctx, YunYingKDMsgTemplateModel msgTemplateModel, FormMetadata metaData)
        {
            #region 主数据 格式化
            DynamicObject msgTemplateDyData = new DynamicObject(metaData.BusinessInfo.GetDynamicObjectType());
            // The local primary key is set to the remote template id, so once this is saved, the
            // next GetOperateKdMsgTemplateModel run finds the id in T_BAS_MSGTEMPLATE and does not
            // fetch it again.
            msgTemplateDyData["Id"] = msgTemplateModel.MsgTemplateId;
            msgTemplateDyData["Number"] = msgTemplateModel.MsgTemplateNumber;
            msgTemplateDyData["Name"] = msgTemplateModel.MsgTemplateName;
            // Type, forbid status and document status get the same fixed codes as in the bulk path
            // of TestParse2.
            msgTemplateDyData["FTYPE"] = "5";
            msgTemplateDyData["FObjectId_Id"] = msgTemplateModel.ObjectId;
            msgTemplateDyData["FSubSystem"] = msgTemplateModel.MsgTemplateName;
            msgTemplateDyData["ForbidStatus"] = "A";
            msgTemplateDyData["DocumentStatus"] = "C";
            // The template is flagged as system-preset.
            msgTemplateDyData["FIsSysPreset"] = true;
            // The creator is the user of the calling context, and the creation time is local
            // server time at build.
            msgTemplateDyData["CreatorId_Id"] = ctx.UserId;
            msgTemplateDyData["CreateDate"] = DateTime.Now;
            #endregion

            #region 运营通知子集 格式化
            // A null operate-news entity simply leaves BAS_OPERATENEWSENTRY empty.
            if (msgTemplateModel.OperateNewsEntity != null)
            {
                var operateNewsEntity = msgTemplateModel.OperateNewsEntity;
                // The entry collection comes from the new object's type, and the new row is built
                // from that collection's item type so that the field keys below resolve.
                var operateNewsEntityColl = (DynamicObjectCollection)msgTemplateDyData["BAS_OPERATENEWSENTRY"];
                var operateNews = new DynamicObject(operateNewsEntityColl.DynamicCollectionItemPropertyType);
                // The type code is always stored, even for codes not handled by the switch.
                operateNews["FOperateNewsType"] = msgTemplateModel.OperateNewsEntity.OperateNewsType;
                // Only the fields relevant to each news type are copied; codes 1 and 6 share the
                // title, content and link fields, and any other code gets no content fields.
                switch (msgTemplateModel.OperateNewsEntity.OperateNewsType)
                {
                    case "1"://运营通知-官方新闻 BillTypeEnum.OpOfficialNews
                    case "6"://运营通知-内部公告 BillTypeEnum.OpInternalMsg
                        operateNews["FOperateNewsTitle"] = operateNewsEntity.OperateNewsTitle;
                        operateNews["FOperateNewContent"] = operateNewsEntity.OperateNewContent;
                        operateNews["FOperateNewsLinkUrl"] = operateNewsEntity.OperateNewsLinkUrl;
                        break;
                    case "2"://横幅 BillTypeEnum.BannerBanner
                        operateNews["FOperateBannerContent"] = operateNewsEntity.OperateBannerContent;
                        operateNews["FOperateBannerLinkUrl"] = operateNewsEntity.OperateBannerLinkUrl;
                        break;
                    case "3"://业务超市 BillTypeEnum.BizOffice
                        operateNews["FOperateShowFormLinkUrl"] = operateNewsEntity.OperateShowFormLinkUrl;
                        // A blank image string skips decoding, so the row has no image.
                        if (!string.IsNullOrWhiteSpace(operateNewsEntity.OperateShowFormImage))
                        {
                            // Decoding failures are logged and swallowed, so a bad image never
                            // stops the template from being built; the row is still added without
                            // its image.
                            try
                            {
                                // A data-URI prefix such as "data:image/png;base64," is stripped
                                // before decoding; see ConvertToBytesFromBase64.
                                var imgByte = ConvertToBytesFromBase64(operateNewsEntity.OperateShowFormImage);
                                if (imgByte != null)
                                {
                                    operateNews["FOperateShowFormImage"] = imgByte;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error(ex, "消息模板运营Kingdee转换图片异常");
                            }

                        }
                        break;
                    case "4"://功能导航菜单 BillTypeEnum.BizMenu
                        operateNews["FOPERATEFUNCCONTENT"] = operateNewsEntity.OperateMenuBarContent;
                        operateNews["FOPERATEFUNCLINKURL"] = operateNewsEntity.OperateMenuBarLinkUrl;
                        break;
                    default:
                        break;
                }
                // The row is added after the switch, so unknown type codes still produce a row
                // holding only the type.
                operateNewsEntityColl.Add(operateNews);
            }
            #endregion

            #region 消息中心 业务消息子集 格式化
            // Business-message entry: a single row with the content when the entity is present.
            if (msgTemplateModel.MsgEntity != null)
            {
                var msgTemplateEntity = msgTemplateModel.MsgEntity;
                var msgEntityColl = (DynamicObjectCollection)msgTemplateDyData["BAS_MSGENTRY"];
                var msgRow = new DynamicObject(msgEntityColl.DynamicCollectionItemPropertyType);
                msgRow["FMsgContent"] = msgTemplateEntity.MsgContent;
                msgEntityColl.Add(msgRow);
            }
            #endregion

            #region 消息中心 邮件内容 格式化
            // Mail entry: the title and content go into one row.
            if (msgTemplateModel.MailEntity != null)
            {
                var mailTemplateEntity = msgTemplateModel.MailEntity;
                var mailEntityColl = (DynamicObjectCollection)msgTemplateDyData["BAS_MAILENTRY"];
                var mailRow = new DynamicObject(mailEntityColl.DynamicCollectionItemPropertyType);
                mailRow["FMailTitle"] = mailTemplateEntity.MailTitle;
                mailRow["FMAILCONTENT"] = mailTemplateEntity.MailContent;
                mailEntityColl.Add(mailRow);
            }
            #endregion

            #region 消息中心 轻应用(卡片) 格式化
            // Light-app card entry: style, title, content and link are copied into one row.
            if (msgTemplateModel.LightAppEntity != null)
            {
                var lightAppTemplateEntity = msgTemplateModel.LightAppEntity;
                var lightAppEntityColl = (DynamicObjectCollection)msgTemplateDyData["BAS_LIGHTAPPENTRY"];
                var lightAppRow = new DynamicObject(lightAppEntityColl.DynamicCollectionItemPropertyType);
                lightAppRow["FLightAppStyle"] = lightAppTemplateEntity.LightAppStyle;
                lightAppRow["FLightAppTitle"] = lightAppTemplateEntity.LightAppTitle;
                lightAppRow["FLightAppContent"] = lightAppTemplateEntity.LightAppContent;
                lightAppRow["LightAppLinkUrl"] = lightAppTemplateEntity.LightAppLinkUrl;
                lightAppEntityColl.Add(lightAppRow);
            }
            #endregion
            // The object is returned unsaved; the Id and every entry row are already set.
            return msgTemplateDyData;
        }

        /// <summary>
        /// Fetches the missing templates and saves each one separately through the form save
        /// service.
        /// </summary>
        public void TestParse(Context ctx)
        {
            string formId = "BAS_MSGTEMPLATE";
            // The template form metadata is loaded once and reused to build every data object.
            FormMetadata metaData = ServiceHelper.GetService<IMetaDataService>().Load(ctx, formId, true) as FormMetadata;
            // Only templates absent from the database come back, so a second run right after a
            // successful one saves nothing.
            var msgTemplateModelList = GetOperateKdMsgTemplateModel(ctx);
            if (msgTemplateModelList.Count <= 0)
            {
                return;
            }
            // A single save service instance is reused for all templates.
            SaveService saveService = new SaveService();
            //批量生成 消息模板，进行一条一条的生成  
            foreach (var yyKdMsgTemplateModel in msgTemplateModelList)
            {
                // A new list per template means each Save call receives a one-element array, so
                // templates are saved one at a time rather than as a batch.
                List<DynamicObject> dataList = new List<DynamicObject>();
                var msgDyDataPackage = CreateMsgTemplateDataPackage(ctx, yyKdMsgTemplateModel, metaData);
                dataList.Add(msgDyDataPackage);
                saveService.Save(ctx, dataList.ToArray());
            }



        }

        /// <summary>
        /// Stores the fetched templates by filling one DataTable per target table and
        /// bulk-inserting them, instead of going through the form save service.
        /// </summary>
        private void TestParse2(Context ctx)
        {
            // This list already excludes templates that exist locally; the query below checks the
            // database once more against the returned ids.
            var msgTemplateModelList = GetOperateKdMsgTemplateModel(ctx);
            if (msgTemplateModelList.Count <= 0)
            {
                return;
            }
            // The ids of the returned models are used to look for rows already present.
            var BillIDListOuter = msgTemplateModelList.Select(a => a.MsgTemplateId).ToList();

            //去重创建
            #region 查库中是否也有创建的相同的消息模板
            List<SqlParam> paramList = new List<SqlParam>();
            // Parameter name shared by the SQL fragment and the table-typed parameter added below.
            string mParam_keyValue_0 = "@FID";
            // Builds the SQL fragment that exposes the id list, passed as one table-typed
            // parameter, as a joinable set with an FID column, so no per-id parameters are needed.
            var keyValue_0 = StringUtils.GetSqlWithCardinality(BillIDListOuter.Count, mParam_keyValue_0, 2, true);
            // The inner join returns only those fetched ids that already have a template row.
            var strSql = string.Format(@"select t0.FID from T_BAS_MSGTEMPLATE t0 Inner join {0} t1 on t0.FID = t1.FID", keyValue_0);
            // The whole id list is bound as a single varchar-table parameter under @FID.
            paramList.Add(new SqlParam(mParam_keyValue_0, KDDbType.udt_varchartable, BillIDListOuter));
            DataSet dsLocal = DBUtils.ExecuteDataSet(ctx, CommandType.Text, strSql, paramList);
            // Existing FIDs found by the join; templates listed here are skipped in the fill loop.
            List<string> kdMsgTemplateIdList = new List<string>();
            for (int i = 0; i < dsLocal.Tables[0].Rows.Count; i++)
            {
                var fIdLocal = Convert.ToString(dsLocal.Tables[0].Rows[i]["FID"]);
                kdMsgTemplateIdList.Add(fIdLocal);
            }
            #endregion

            #region 批量数据填充  执行Insert插入

            //先插入主实体数据
            // insert T_BAS_MSGTEMPLATE (FID,FNUMBER,FTYPE,FOBJECTID,FSUBSYSTEM,FISSYSPRESET,FFORBIDSTATUS,FDOCUMENTSTATUS,FCREATORID,FCREATEDATE) values(...)
            var msgTemplatePack = CreateMsgTemplateTable();

            // insert T_BAS_MSGTEMPLATE_L (FPKID,FID, FLocaleID, FNAME ) values(...)
            var msgTemplateLangPack = CreateMsgTemplateMLTable();

            // insert T_BAS_OPERATENEWSENTRY (FID,FEntryId, FOPERATENEWSTYPE, FOPERATEBANNERLINKURL, FOPERATESHOWFORMIMAGE, FOPERATESHOWFORMLINKURL, FOPERATEFUNCLINKURL ) values(...)
            var msgTemplateOperatePack = CreateMsgTemplateOperateTable();

            // insert T_BAS_OPERATENEWSENTRY_L (FPKID,FEntryId,FLocaleID,FOPERATENEWSTITLE, FOPERATENEWCONTENT, FOPERATEBANNERCONTENT,FOPERATEFUNCCONTENT) values(...)
            var msgTemplateOperateLangPack = CreateMsgTemplateOperateMLTable();

            // insert T_BAS_MSGENTRY (FID, FEntryId ) values(...)
            var msgTemplateMsgPack = CreateMsgTemplateMsgTable();
            // insert T_BAS_MSGENTRY_L (FPKID, FEntryId,FLocaleID, FMSGCONTENT ) values(...)
            var msgTemplateMsgLangPack = CreateMsgTemplateMsgMLTable();

            // insert T_BAS_MAILENTRY (FID, FEntryId ) values(...)
            var msgTemplateMailPack = CreateMsgTemplateMailTable();
            // insert T_BAS_MAILENTRY_L (FPKID, FEntryId,FLocaleID, FMAILTITLE,FMAILCONTENT ) values(...)
            var msgTemplateMailLangPack = CreateMsgTemplateMailMLTable();

            // insert T_BAS_LIGHTAPPENTRY (FID, FEntryId ) values(...)
            var msgTemplateLightAppPack = CreateMsgTemplateLightAppTable();
            // insert T_BAS_LIGHTAPPENTRY_L (FPKID, FEntryId,FLocaleID,FLIGHTAPPTITLE,FLIGHTAPPCONTENT ) values(...)
            var msgTemplateLightAppLangPack = CreateMsgTemplateLightAppMLTable();

            string formId = "BAS_MSGTEMPLATE";
            ServiceHelper.GetService<IMetaDataService>().Load(ctx, formId, true);

            foreach (var yyKdMsgTemplateModel in msgTemplateModelList)
            {
                // Ordinal string comparison of the model id against the existing FIDs; a match or
                // a blank result decides whether the template is filled.
                var msgTemplateId = kdMsgTemplateIdList.Where(a => a == yyKdMsgTemplateModel.MsgTemplateId).FirstOrDefault();
                if (msgTemplateId == null || string.IsNullOrWhiteSpace(msgTemplateId))
                {
                    // All four sub-entities are read and written without a null check, so each
                    // template model is expected to carry every one of them.
                    var msgTemplateOperateEntity = yyKdMsgTemplateModel.OperateNewsEntity;
                    var msgTemplateMsgEntity = yyKdMsgTemplateModel.MsgEntity;
                    var msgTemplateEmailEntity = yyKdMsgTemplateModel.MailEntity;
                    var msgTemplateLightAppEntity = yyKdMsgTemplateModel.LightAppEntity;

                    #region 主实体 填充
                    // NewRow creates a row with this table's schema, but the row is only part of
                    // the table once Rows.Add is called.
                    DataRow newMsgTemplateRow = msgTemplatePack.Item1.NewRow();
                    newMsgTemplateRow["FID"] = yyKdMsgTemplateModel.MsgTemplateId;
                    newMsgTemplateRow["FNUMBER"] = yyKdMsgTemplateModel.MsgTemplateNumber;
                    newMsgTemplateRow["FTYPE"] = "5";
                    newMsgTemplateRow["FOBJECTID"] = yyKdMsgTemplateModel.ObjectId;
                    // Sub-system is written as an empty string here, while
                    // CreateMsgTemplateDataPackage puts the template name there.
                    newMsgTemplateRow["FSUBSYSTEM"] = "";
                    // The system-preset flag is stored as the string "1" because the column is
                    // typed as string in CreateMsgTemplateTable.
                    newMsgTemplateRow["FISSYSPRESET"] = "1";
                    newMsgTemplateRow["FFORBIDSTATUS"] = "A";
                    newMsgTemplateRow["FDOCUMENTSTATUS"] = "C";
                    newMsgTemplateRow["FCREATORID"] = ctx.UserId;
                    newMsgTemplateRow["FCREATEDATE"] = DateTime.Now;
                    msgTemplatePack.Item1.Rows.Add(newMsgTemplateRow);
                    #endregion

                    #region 主实体_多语言 填充
                    DataRow newMsgTemplateLangRow = msgTemplateLangPack.Item1.NewRow();
                    // The language row gets its own key: a GUID without hyphens, 32 hex
                    // characters.
                    newMsgTemplateLangRow["FPKID"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateLangRow["FID"] = yyKdMsgTemplateModel.MsgTemplateId;
                    // Every language row in this method is written for locale 2052 only.
                    newMsgTemplateLangRow["FLocaleID"] = 2052;
                    newMsgTemplateLangRow["FNAME"] = yyKdMsgTemplateModel.MsgTemplateName;
                    msgTemplateLangPack.Item1.Rows.Add(newMsgTemplateLangRow);
                    #endregion

                    #region 运营消息子实体 填充
                    DataRow newMsgTemplateOperateRow = msgTemplateOperatePack.Item1.NewRow();
                    // A new hyphen-free GUID becomes the entry key; the matching language row
                    // below copies it to link the two tables.
                    newMsgTemplateOperateRow["FEntryId"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateOperateRow["FID"] = yyKdMsgTemplateModel.MsgTemplateId;
                    newMsgTemplateOperateRow["FOPERATENEWSTYPE"] = msgTemplateOperateEntity.OperateNewsType;
                    // Link columns start as empty strings so the columns the switch leaves
                    // untouched hold "" rather than DBNull; the image column has no default and
                    // stays DBNull unless an image is decoded.
                    newMsgTemplateOperateRow["FOPERATEBANNERLINKURL"] = "";
                    newMsgTemplateOperateRow["FOPERATESHOWFORMLINKURL"] = "";
                    newMsgTemplateOperateRow["FOPERATEFUNCLINKURL"] = "";

                    DataRow newMsgTemplateOperateLangRow = msgTemplateOperateLangPack.Item1.NewRow();
                    newMsgTemplateOperateLangRow["FPKID"] = Guid.NewGuid().ToString().Replace("-", "");
                    // Copies the generated entry id, which ties this language row to the entry row
                    // above.
                    newMsgTemplateOperateLangRow["FEntryId"] = newMsgTemplateOperateRow["FEntryId"];
                    newMsgTemplateOperateLangRow["FLocaleID"] = 2052;
                    // Text columns are set to "" first for the same reason; the switch then
                    // overwrites only the ones used by the news type.
                    newMsgTemplateOperateLangRow["FOPERATENEWSTITLE"] = "";
                    newMsgTemplateOperateLangRow["FOPERATENEWCONTENT"] = "";
                    newMsgTemplateOperateLangRow["FOPERATEBANNERCONTENT"] = "";
                    newMsgTemplateOperateLangRow["FOPERATEFUNCCONTENT"] = "";

                    // Link fields go to the entry row and text fields go to the language row,
                    // split the same way as the two insert tables.
                    switch (msgTemplateOperateEntity.OperateNewsType)
                    {
                        case "1"://运营通知-官方新闻 BillTypeEnum.OpOfficialNews
                        case "6"://运营通知-内部公告 BillTypeEnum.OpInternalMsg
                            newMsgTemplateOperateLangRow["FOPERATENEWSTITLE"] = msgTemplateOperateEntity.OperateNewsTitle;
                            newMsgTemplateOperateLangRow["FOPERATENEWCONTENT"] = msgTemplateOperateEntity.OperateNewContent;
                            break;
                        case "2"://横幅 BillTypeEnum.BannerBanner
                            newMsgTemplateOperateRow["FOPERATEBANNERLINKURL"] = msgTemplateOperateEntity.OperateBannerLinkUrl;
                            newMsgTemplateOperateLangRow["FOPERATEBANNERCONTENT"] = msgTemplateOperateEntity.OperateBannerContent;
                            break;
                        case "3"://业务超市 BillTypeEnum.BizOffice
                            newMsgTemplateOperateRow["FOPERATESHOWFORMLINKURL"] = msgTemplateOperateEntity.OperateShowFormLinkUrl;
                            // Unlike CreateMsgTemplateDataPackage there is no try/catch here; an
                            // invalid Base64 string raises FormatException out of this method
                            // before any bulk insert has run.
                            var imgByte = ConvertToBytesFromBase64(msgTemplateOperateEntity.OperateShowFormImage);
                            if (imgByte != null)
                            {
                                newMsgTemplateOperateRow["FOPERATESHOWFORMIMAGE"] = imgByte;
                            }
                            break;
                        case "4"://功能导航菜单 BillTypeEnum.BizMenu
                            newMsgTemplateOperateRow["FOPERATEFUNCLINKURL"] = msgTemplateOperateEntity.OperateMenuBarLinkUrl;
                            newMsgTemplateOperateLangRow["FOPERATEFUNCCONTENT"] = msgTemplateOperateEntity.OperateMenuBarContent;
                            break;
                        default:
                            break;
                    }
                    // Both rows are added after the switch, so every template gets one
                    // operate-news entry and one language row whatever its type code.
                    msgTemplateOperatePack.Item1.Rows.Add(newMsgTemplateOperateRow);
                    msgTemplateOperateLangPack.Item1.Rows.Add(newMsgTemplateOperateLangRow);
                    #endregion

                    #region 消息中心 业务消息子集 填充
                    DataRow newMsgTemplateMsgRow = msgTemplateMsgPack.Item1.NewRow();
                    // Each child entry gets a fresh GUID key, and its language row repeats it.
                    newMsgTemplateMsgRow["FEntryId"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateMsgRow["FID"] = yyKdMsgTemplateModel.MsgTemplateId;
                    msgTemplateMsgPack.Item1.Rows.Add(newMsgTemplateMsgRow);

                    DataRow newMsgTemplateMsgLangRow = msgTemplateMsgLangPack.Item1.NewRow();
                    newMsgTemplateMsgLangRow["FPKID"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateMsgLangRow["FEntryId"] = newMsgTemplateMsgRow["FEntryId"];
                    newMsgTemplateMsgLangRow["FLocaleID"] = 2052;
                    // Message content is language-dependent, so it lives only in the language row.
                    newMsgTemplateMsgLangRow["FMSGCONTENT"] = msgTemplateMsgEntity.MsgContent;
                    msgTemplateMsgLangPack.Item1.Rows.Add(newMsgTemplateMsgLangRow);
                    #endregion

                    #region 消息中心 邮件消息子集 填充
                    DataRow newMsgTemplateMailRow = msgTemplateMailPack.Item1.NewRow();
                    newMsgTemplateMailRow["FEntryId"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateMailRow["FID"] = yyKdMsgTemplateModel.MsgTemplateId;
                    msgTemplateMailPack.Item1.Rows.Add(newMsgTemplateMailRow);


                    // Mail title and content are stored in the language row; the entry row holds
                    // only keys.
                    DataRow newMsgTemplateMailLangRow = msgTemplateMailLangPack.Item1.NewRow();
                    newMsgTemplateMailLangRow["FPKID"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateMailLangRow["FEntryId"] = newMsgTemplateMailRow["FEntryId"];
                    newMsgTemplateMailLangRow["FLocaleID"] = 2052;
                    newMsgTemplateMailLangRow["FMAILTITLE"] = msgTemplateEmailEntity.MailTitle;
                    newMsgTemplateMailLangRow["FMAILCONTENT"] = msgTemplateEmailEntity.MailContent;
                    msgTemplateMailLangPack.Item1.Rows.Add(newMsgTemplateMailLangRow);
                    #endregion

                    #region 消息中心 轻应用卡片 填充
                    // The entry row holds only keys; FLIGHTAPPSTYLE and FLIGHTAPPLINKURL are not
                    // assigned here, so they stay DBNull.
                    DataRow newMsgTemplateLightAppRow = msgTemplateLightAppPack.Item1.NewRow();
                    newMsgTemplateLightAppRow["FEntryId"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateLightAppRow["FID"] = yyKdMsgTemplateModel.MsgTemplateId;
                    msgTemplateLightAppPack.Item1.Rows.Add(newMsgTemplateLightAppRow);

                    // Title and content are stored per locale; the style and link from the model
                    // are not written in this path.
                    DataRow newMsgTemplateLightAppLangRow = msgTemplateLightAppLangPack.Item1.NewRow();
                    newMsgTemplateLightAppLangRow["FPKID"] = Guid.NewGuid().ToString().Replace("-", "");
                    newMsgTemplateLightAppLangRow["FEntryId"] = newMsgTemplateLightAppRow["FEntryId"];
                    newMsgTemplateLightAppLangRow["FLocaleID"] = 2052;
                    newMsgTemplateLightAppLangRow["FLIGHTAPPTITLE"] = msgTemplateLightAppEntity.LightAppTitle;
                    newMsgTemplateLightAppLangRow["FLIGHTAPPCONTENT"] = msgTemplateLightAppEntity.LightAppContent;
                    msgTemplateLightAppLangPack.Item1.Rows.Add(newMsgTemplateLightAppLangRow);
                    #endregion
                }

            }

            //批量执行数据插入
            DBUtils.BulkInserts(ctx, msgTemplatePack.Item2, "", msgTemplatePack.Item1);
            // Tables are inserted parent first: the header, then each entry table followed by its
            // language table. All templates go in one batch per table, and a table with no rows is
            // still passed in.
            DBUtils.BulkInserts(ctx, msgTemplateLangPack.Item2, "", msgTemplateLangPack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateOperatePack.Item2, "", msgTemplateOperatePack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateOperateLangPack.Item2, "", msgTemplateOperateLangPack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateMsgPack.Item2, "", msgTemplateMsgPack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateMsgLangPack.Item2, "", msgTemplateMsgLangPack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateMailPack.Item2, "", msgTemplateMailPack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateMailLangPack.Item2, "", msgTemplateMailLangPack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateLightAppPack.Item2, "", msgTemplateLightAppPack.Item1);
            DBUtils.BulkInserts(ctx, msgTemplateLightAppLangPack.Item2, "", msgTemplateLightAppLangPack.Item1);
            #endregion
            // Logged after the last bulk insert returns.
            LogHelper.Debug("ParseYunYingKDMsgSetTask End.");
        }


        /// <summary>
        /// Base64转BytesArray
        /// </summary>
        /// <returns></returns>
        private byte[] ConvertToBytesFromBase64(string base64Str)
        {
            // A null, empty or whitespace string yields null, so callers treat it as no image
            // instead of decoding.
            if (string.IsNullOrWhiteSpace(base64Str))
            {
                return null;
            }
            // Strips the listed data-URI prefixes wherever they appear, e.g.
            // "data:image/png;base64,iVBOR..." becomes "iVBOR...". Any other prefix is left in
            // place, so its ':' and ';' make decoding throw.
            base64Str = base64Str.Replace("data:image/png;base64,", "").Replace("data:image/jgp;base64,", "").Replace("data:image/jpg;base64,", "").Replace("data:image/jpeg;base64,", "");
            // Convert.FromBase64String throws FormatException on invalid input; this method does
            // not catch it.
            byte[] data = Convert.FromBase64String(base64Str);
            return data;
        }

        #region 用于bulk加载数据

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateTable()
        {
            // Column names must match both the database columns and the keys assigned in
            // TestParse2, because CreateTable uses them for the DataTable schema and for the
            // insert statement.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FID", typeof(string));
            headColumns.Add("FNUMBER", typeof(string));
            headColumns.Add("FTYPE", typeof(string));
            headColumns.Add("FOBJECTID", typeof(string));
            headColumns.Add("FSUBSYSTEM", typeof(string));
            headColumns.Add("FISSYSPRESET", typeof(string));
            headColumns.Add("FFORBIDSTATUS", typeof(string));
            headColumns.Add("FDOCUMENTSTATUS", typeof(string));
            // DataTable enforces these types on assignment, so the values stored in TestParse2
            // must convert to them, e.g. the context user id to long and DateTime.Now to DateTime.
            headColumns.Add("FCREATORID", typeof(long));
            headColumns.Add("FCREATEDATE", typeof(DateTime));
            var item = CreateTable("T_BAS_MSGTEMPLATE", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateMLTable()
        {
            // Language table for the template header: its own key FPKID, the parent FID, the
            // locale id as Int32 and the name.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FPKID", typeof(string));
            headColumns.Add("FID", typeof(string));
            headColumns.Add("FLocaleID", typeof(Int32));
            headColumns.Add("FNAME", typeof(string));
            var item = CreateTable("T_BAS_MSGTEMPLATE_L", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateMailTable()
        {
            // FMAILTYPE is part of the schema and insert text but TestParse2 never sets it, so
            // those rows insert DBNull.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FID", typeof(string));
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FMAILTYPE", typeof(string));
            var item = CreateTable("T_BAS_MAILENTRY", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateMailMLTable()
        {
            // Mail language rows link to mail entries through FEntryId, not to the template FID.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FPKID", typeof(string));
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FLocaleID", typeof(Int32));
            headColumns.Add("FMAILTITLE", typeof(string));
            headColumns.Add("FMAILCONTENT", typeof(string));
            var item = CreateTable("T_BAS_MAILENTRY_L", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateOperateTable()
        {
            // The entry table carries both its own FEntryId and the parent template FID.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FID", typeof(string));
            headColumns.Add("FOPERATENEWSTYPE", typeof(string));
            headColumns.Add("FOPERATEBANNERLINKURL", typeof(string));
            // Type.GetType("System.Byte[]") resolves to the same type as typeof(byte[]), so the
            // decoded image bytes can be stored directly.
            headColumns.Add("FOPERATESHOWFORMIMAGE", Type.GetType("System.Byte[]"));
            headColumns.Add("FOPERATESHOWFORMLINKURL", typeof(string));
            headColumns.Add("FOPERATEFUNCLINKURL", typeof(string));
            var item = CreateTable("T_BAS_OPERATENEWSENTRY", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateOperateMLTable()
        {
            // Holds the language-dependent operate-news text; the columns a news type does not use
            // are filled with empty strings by TestParse2.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FPKID", typeof(string));
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FLocaleID", typeof(Int32));
            headColumns.Add("FOPERATENEWSTITLE", typeof(string));
            headColumns.Add("FOPERATENEWCONTENT", typeof(string));
            headColumns.Add("FOPERATEBANNERCONTENT", typeof(string));
            headColumns.Add("FOPERATEFUNCCONTENT", typeof(string));
            var item = CreateTable("T_BAS_OPERATENEWSENTRY_L", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateMsgTable()
        {
            // Key-only entry table; the message content lives in its language table.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FID", typeof(string));
            var item = CreateTable("T_BAS_MSGENTRY", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateMsgMLTable()
        {
            // One row per business-message entry and locale, linked through FEntryId.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FPKID", typeof(string));
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FLocaleID", typeof(Int32));
            headColumns.Add("FMSGCONTENT", typeof(string));
            var item = CreateTable("T_BAS_MSGENTRY_L", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateLightAppTable()
        {
            // Declares style and link columns that TestParse2 leaves unassigned.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FID", typeof(string));
            headColumns.Add("FLIGHTAPPSTYLE", typeof(string));
            headColumns.Add("FLIGHTAPPLINKURL", typeof(string));
            var item = CreateTable("T_BAS_LIGHTAPPENTRY", headColumns);
            return item;
        }

        /// <summary>
        /// 仅限 用于Bulk加载数据使用
        /// </summary>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateMsgTemplateLightAppMLTable()
        {
            // Title and content of the light-app card per locale.
            IDictionary<string, Type> headColumns = new Dictionary<string, Type>();
            headColumns.Add("FPKID", typeof(string));
            headColumns.Add("FEntryId", typeof(string));
            headColumns.Add("FLocaleID", typeof(Int32));
            headColumns.Add("FLIGHTAPPTITLE", typeof(string));
            headColumns.Add("FLIGHTAPPCONTENT", typeof(string));
            var item = CreateTable("T_BAS_LIGHTAPPENTRY_L", headColumns);
            return item;
        }

        /// <summary>
        /// 自定义设置 数据表  仅限 用于Bulk加载数据使用
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="headColumns"></param>
        /// <returns></returns>
        private Tuple<DataTable, string> CreateTable(string tableName, IDictionary<string, Type> headColumns)
        {

            // Builds an empty DataTable and a matching parameterised insert statement from the
            // same ordered column list, so the two always agree. Example for the FEntryId and FID
            // columns: "insert T_BAS_MSGENTRY(FEntryId,FID) values(@FEntryId,@FID)".
            DataTable table = new DataTable(tableName);
            StringBuilder sqlBuilder = new StringBuilder();
            StringBuilder para = new StringBuilder();
            // Position counter used only to leave out the comma after the last column.
            int idx = 0;
            sqlBuilder.AppendFormat("insert {0}(", tableName);
            para.AppendFormat("values(");
            // Columns and placeholders follow the dictionary's enumeration order, which keeps the
            // DataTable schema and the statement text in step.
            foreach (KeyValuePair<string, Type> keyValuePair in headColumns)
            {
                table.Columns.Add(new DataColumn
                {
                    ColumnName = keyValuePair.Key,
                    DataType = keyValuePair.Value
                });
                sqlBuilder.Append(keyValuePair.Key);
                // Each placeholder is the column name prefixed with '@', so the names must be
                // valid parameter identifiers.
                para.Append("@" + keyValuePair.Key);
                // A comma follows every column except the last; an empty dictionary gives "insert
                // T() values()".
                if (idx != headColumns.Count - 1)
                {

                    sqlBuilder.Append(",");
                    para.Append(",");
                }
                idx++;
            }
            // The trailing space separates the column list from the "values(" text when the two
            // builders are joined.
            sqlBuilder.Append(") ");
            para.Append(")");
            // Item1 is the table to fill and Item2 is the insert text; the bulk-insert calls in
            // TestParse2 receive both.
            var item = new Tuple<DataTable, string>(table, sqlBuilder.ToString() + para.ToString());
            return item;
        }
        #endregion

    }
}
