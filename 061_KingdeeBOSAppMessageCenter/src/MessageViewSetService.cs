/*
 * Stores and reads message view settings in T_BAS_MESSAGEVIEWSET, linked to messages by batch id,
 * and tests whether the current user matches a document's creator-type field. SaveMessageViewSet
 * writes one row under a new sequence id, storing flags as "1"/"0" and empty strings as a single
 * space. The two Get methods find the row through the batch id of a current or history message and
 * map it back, turning the pipe-separated plugin string into PlugIn entries through
 * CreateMessageViewPlugins. IsSameModifyMaker uses GetCreaterField and the form's global bill
 * parameter, and returns true whenever the check is off or cannot be made.
 */
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.MessageCenter.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.SqlBuilder;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 消息提醒设置服务器端
    /// </summary>
    public class MessageViewSetService : IMessageViewSetService
    {
        /// <summary>
        /// 保存消息查看设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgViewSetModel">消息查看设置模型</param>
        public void SaveMessageViewSet(Kingdee.BOS.Context ctx, MessageViewSetModel msgViewSetModel)
        {
            string sql = @"INSERT INTO T_BAS_MESSAGEVIEWSET(FID,FBATCHID,FOPENMSGOBJECT,FOPENMSGCUSTOM,FOPENMSGPLUGIN,FOPENINDETAILFORM,FOPENINPOPFORM,FOBJECTTYPEID,FOBJECTPKID) VALUES (@FID,@FBATCHID,@FOPENMSGOBJECT,@FOPENMSGCUSTOM,@FOPENMSGPLUGIN,@FOPENINDETAILFORM,@FOPENINPOPFORM,@FOBJECTTYPEID,@FOBJECTPKID)";
            var dbService = ServiceFactory.GetDBService(ctx);
            // Asks the sequence for one id; FirstOrDefault yields 0 if no id comes back.
            var fId = dbService.GetSequenceInt64(ctx, "T_BAS_MESSAGEVIEWSET", 1).FirstOrDefault();
            // Empty strings are written as a single space. Read back, such a plugin value is
            // whitespace, so CreateMessageViewPlugins returns null for it rather than a plugin
            // named " ".
            var sqlParams = new List<SqlParam>()
                  {
                    new SqlParam("@FID", KDDbType.AnsiString, fId),
                    new SqlParam("@FBATCHID", KDDbType.AnsiString, string.IsNullOrEmpty(msgViewSetModel.BatchId)?" ":msgViewSetModel.BatchId),
                    new SqlParam("@FOPENMSGOBJECT", KDDbType.AnsiString, msgViewSetModel.MessageViewSet.OpenMsgObject ? "1" : "0"),
                    new SqlParam("@FOPENMSGCUSTOM", KDDbType.AnsiString, msgViewSetModel.MessageViewSet.OpenMsgCustom ? "1" : "0"),
                    new SqlParam("@FOPENMSGPLUGIN", KDDbType.AnsiString, string.IsNullOrEmpty(msgViewSetModel.MessageViewSet.OpenMsgPlugin)?" ":msgViewSetModel.MessageViewSet.OpenMsgPlugin),
                    new SqlParam("@FOPENINDETAILFORM", KDDbType.AnsiString,msgViewSetModel.MessageViewSet.OpenInDetailForm ? "1" : "0"),
                    new SqlParam("@FOPENINPOPFORM", KDDbType.AnsiString, msgViewSetModel.MessageViewSet.OpenInPopForm ? "1" : "0"),
                    new SqlParam("@FOBJECTTYPEID", KDDbType.AnsiString, string.IsNullOrEmpty(msgViewSetModel.ObjectTypeId)?" " :msgViewSetModel.ObjectTypeId),
                    new SqlParam("@FOBJECTPKID", KDDbType.AnsiString, string.IsNullOrEmpty(msgViewSetModel.ObjectPkId)?" ":msgViewSetModel.ObjectPkId)
                  };
            Kingdee.BOS.App.Data.DBUtils.Execute(ctx, sql, sqlParams);

        }

        /// <summary>
        /// 获取消息查看设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageId">消息ID</param>
        /// <returns>返回消息查看设置模型</returns>
        public MessageViewSetModel GetMessageViewSet(Kingdee.BOS.Context ctx, long messageId)
        {
            // The model starts with a default MessageViewSet, so when no message has this id the
            // read loop does not run and all flags come back false.
            var model = new MessageViewSetModel();
            model.MessageViewSet = new MessageViewSet();
            // The view-set row is found only through the message's batch id; if several rows share
            // that batch id, each row read overwrites the model, so the last one wins.
            string sql = @"SELECT T1.FBATCHID,T1.FOPENMSGOBJECT,T1.FOPENMSGCUSTOM,T1.FOPENMSGPLUGIN,T1.FOPENINDETAILFORM,T1.FOPENINPOPFORM,T1.FOBJECTTYPEID,T1.FOBJECTPKID FROM T_BAS_MESSAGERECENT T0 
LEFT JOIN T_BAS_MESSAGEVIEWSET T1 ON T0.FBATCHID=T1.FBATCHID
WHERE T0.FID=@FID";
            var sqlParams = new List<SqlParam>()
                {
                new SqlParam("@FID", KDDbType.Int64, messageId)
                };
            var queryResult = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sql, sqlParams);
            using (queryResult)
            {
                while (queryResult.Read())
                {
                    model.BatchId = ObjectUtils.GetString(queryResult["FBATCHID"]);
                    model.ObjectTypeId = ObjectUtils.GetString(queryResult["FOBJECTTYPEID"]);
                    model.ObjectPkId = ObjectUtils.GetString(queryResult["FOBJECTPKID"]);
                    model.MessageViewSet.OpenMsgObject = ObjectUtils.GetString(queryResult["FOPENMSGOBJECT"]) == "1";
                    model.MessageViewSet.OpenMsgCustom = ObjectUtils.GetString(queryResult["FOPENMSGCUSTOM"]) == "1";
                    model.MessageViewSet.OpenMsgPlugin = ObjectUtils.GetString(queryResult["FOPENMSGPLUGIN"]);
                    model.MessageViewSet.OpenInDetailForm = ObjectUtils.GetString(queryResult["FOPENINDETAILFORM"]) == "1";
                    model.MessageViewSet.OpenInPopForm = ObjectUtils.GetString(queryResult["FOPENINPOPFORM"]) == "1";
                    // The plugin list is built from the same FOPENMSGPLUGIN column that was just
                    // copied into OpenMsgPlugin.
                    model.MessageViewPlugins = CreateMessageViewPlugins(ObjectUtils.GetString(queryResult["FOPENMSGPLUGIN"]));

                }
            }
            return model;
        }

        /// <summary>
        /// Same mapping as GetMessageViewSet, but the message id is looked up in the history table
        /// T_BAS_MESSAGEHIS instead of the recent one.
        /// </summary>
        public MessageViewSetModel GetHistoryMessageViewSet(Context ctx, long messageId)
        {
            var model = new MessageViewSetModel();
            model.MessageViewSet = new MessageViewSet();
            string sql = @"SELECT T1.FBATCHID,T1.FOPENMSGOBJECT,T1.FOPENMSGCUSTOM,T1.FOPENMSGPLUGIN,T1.FOPENINDETAILFORM,T1.FOPENINPOPFORM,T1.FOBJECTTYPEID,T1.FOBJECTPKID 
                                 FROM T_BAS_MESSAGEHIS T0 
                                 LEFT JOIN T_BAS_MESSAGEVIEWSET T1 ON T0.FBATCHID=T1.FBATCHID
                                 WHERE T0.FID=@FID";
            var sqlParams = new List<SqlParam>()
                {
                new SqlParam("@FID", KDDbType.Int64, messageId)
                };
            var queryResult = Kingdee.BOS.App.Data.DBUtils.ExecuteReader(ctx, sql, sqlParams);
            using (queryResult)
            {
                while (queryResult.Read())
                {
                    model.BatchId = ObjectUtils.GetString(queryResult["FBATCHID"]);
                    model.ObjectTypeId = ObjectUtils.GetString(queryResult["FOBJECTTYPEID"]);
                    model.ObjectPkId = ObjectUtils.GetString(queryResult["FOBJECTPKID"]);
                    model.MessageViewSet.OpenMsgObject = ObjectUtils.GetString(queryResult["FOPENMSGOBJECT"]) == "1";
                    model.MessageViewSet.OpenMsgCustom = ObjectUtils.GetString(queryResult["FOPENMSGCUSTOM"]) == "1";
                    model.MessageViewSet.OpenMsgPlugin = ObjectUtils.GetString(queryResult["FOPENMSGPLUGIN"]);
                    model.MessageViewSet.OpenInDetailForm = ObjectUtils.GetString(queryResult["FOPENINDETAILFORM"]) == "1";
                    model.MessageViewSet.OpenInPopForm = ObjectUtils.GetString(queryResult["FOPENINPOPFORM"]) == "1";
                    model.MessageViewPlugins = CreateMessageViewPlugins(ObjectUtils.GetString(queryResult["FOPENMSGPLUGIN"]));

                }
            }
            return model;
        }

        /// <summary>
        /// Turns the stored plugin string into enabled PlugIn entries in their stored order, using
        /// each name as both Id and ClassName.
        /// </summary>
        public List<PlugIn> CreateMessageViewPlugins(string dbplugins)
        {
            // Null, empty or whitespace input returns null rather than an empty list, so callers
            // must handle null.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dbplugins))
            {
                return null;
            }
            //字符串存储结构：插件1|插件2
            var plugins = dbplugins.Split('|').ToList();

            var messagePlugins = new List<PlugIn>();
            // OrderId counts from 1 in split order; for "A|B" the result is A with OrderId 1 and B
            // with OrderId 2.
            int i = 1;
            foreach (var plugin in plugins)
            {
                var messagePlugIn = new PlugIn();
                messagePlugIn.Id = plugin;
                messagePlugIn.ClassName = plugin;
                messagePlugIn.PlugInType = 0;
                messagePlugIn.OrderId = i;
                messagePlugIn.IsEnabled = true;
                i++;
                messagePlugins.Add(messagePlugIn);
            }

            return messagePlugins;
        }
        /// <summary>
        /// 是否同修改人
        /// </summary>
        public bool IsSameModifyMaker(Context ctx, BusinessInfo businessInfo, string pkId)
        {
            // Without a creator-type field there is nothing to compare, so the check passes.
            CreaterField fieldModifier = GetCreaterField(businessInfo);
            if (fieldModifier == null)
            {
                return true;
            }

            string formId = businessInfo.GetForm().Id;
            string pkFieldName = businessInfo.GetForm().PkFieldName;
            // The global bill parameter comes from the cache. If it is missing, or its
            // IsSameModifyMaker switch is off, the method returns true without loading the
            // document.
            DynamicObject billParameter = ServiceHelper.GetService<ISystemParameterService>()
                .LoadBillGlobalParameterWithCache(ctx, new string[] { formId })
                .FirstOrDefault<DynamicObject>();
            if (billParameter == null)
            {
                return true;
            }
            bool isSameModifyMaker = new BillGlobalParameter(billParameter).IsSameModifyMaker;
            if (!isSameModifyMaker)
            {
                return true;
            }

            // Only the creator field is loaded, which keeps the cached read small.
            List<SelectorItemInfo> selectList = new List<SelectorItemInfo>()
            {
                new SelectorBDItemInfo(fieldModifier.Key)
            };
            long numericPkId;
            // A failed parse leaves numericPkId at 0, so a non-numeric key on a numeric-key form
            // filters on "FID = 0" when the key field is FID.
            long.TryParse(pkId, out numericPkId);
            // 字符串主键需加引号
            string strFilter = businessInfo.GetForm().PkFieldType == EnumPkFieldType.STRING ? string.Format("{0} = '{1}'", pkFieldName, (pkId ?? string.Empty).Replace("'", "''")) : string.Format("{0} = {1}", pkFieldName, numericPkId);
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(strFilter);
            IViewService viewService = ServiceHelper.GetService<IViewService>();
            // If no document matches the key, the check passes.
            DynamicObject dyFormData = viewService.LoadFromCache(ctx, formId, selectList, filter)
                .FirstOrDefault<DynamicObject>();
            if (dyFormData == null)
            {
                return true;
            }

            long modify = 0;
            // A head-entity field is read straight from the document. A sub-head field is read
            // from the first row of that entity's collection, and an empty collection leaves the
            // value at 0.
            if (fieldModifier.Entity is HeadEntity)
            {
                modify = Convert.ToInt64(fieldModifier.RefIDDynamicProperty.GetValue(dyFormData));
            }
            else if (fieldModifier.Entity is SubHeadEntity)
            {
                DynamicObjectCollection collection = fieldModifier.Entity.DynamicProperty.GetValue(dyFormData) as DynamicObjectCollection;
                if (collection != null && collection.Count > 0)
                {
                    modify = Convert.ToInt64(fieldModifier.RefIDDynamicProperty.GetValue(collection[0]));
                }
            }

            // A zero id means no creator was recorded, which also counts as a pass.
            if (modify == 0)
            {
                return true;
            }

            // Only a recorded creator that differs from the current user makes the method return
            // false.
            return ctx.UserId == modify;
        }

        private CreaterField GetCreaterField(BusinessInfo billInfo)
        {
            // Searches the first entity in Entrys, then each sub-head entity in order, and returns
            // the first creator-type field found, or null. Entrys must hold at least one entity
            // for the first lookup.
            CreaterField fieldModifier = billInfo.Entrys[0].Fields.FirstOrDefault<Field>(f => f is CreaterField) as CreaterField;
            if (fieldModifier == null)
            {
                List<Entity> entityList = billInfo.Entrys.Where(a => a is SubHeadEntity).ToList<Entity>();
                foreach (Entity entity in entityList)
                {
                    fieldModifier = entity.Fields.FirstOrDefault<Field>(f => f is CreaterField) as CreaterField;
                    if (fieldModifier != null)
                    {
                        break;
                    }
                }
            }

            return fieldModifier;
        }
    }
}
