/*
 * Exposes the multi-language tool operations as static calls, each of which opens an
 * IMultiLangToolService through ServiceFactory for the caller's Context, forwards its arguments
 * unchanged to the service method of the same name, closes the service and returns what it
 * returned. The class holds no fields, and every call gets a fresh service instance, so nothing
 * carries over from one call to the next inside this helper. Where callers work with a temporary
 * table, the only link between CreateTempTable, the Insert...TempData methods and the Get...Data
 * readers is the table name passed to each.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using System.Data;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Has no instance state and only static members, so it is used without constructing it.
    /// </summary>
    public class MultiLangToolServiceHelper
    {
        /// <summary>
        /// The whole word list goes to the service in one call; the local starts at false but is
        /// always overwritten by the service's answer before it is returned.
        /// </summary>
        public static bool CommitToCommonWordBank(Context ctx, List<DynamicObject> words)
        {
            bool result = false;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.CommitToCommonWordBank(ctx, words);
            // The result is already held in a local, so closing the service here does not lose it;
            // every method below follows this same open, call, close, return order.
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// topSystemId and subSystemId reach the service unchanged, with no null or empty check in
        /// this helper.
        /// </summary>
        public static bool CommitToDomainWordBank(Context ctx, List<DynamicObject> words,string topSystemId, string subSystemId)
        {
            bool result = false;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.CommitToDomainWordBank(ctx, words, topSystemId, subSystemId);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// Locale IDs are ints here, whereas the word bank methods below take them as strings; no
        /// conversion happens in this helper, so callers must pass the form each target method
        /// expects.
        /// </summary>
        public static FormMultiLangMetaData GetFormMultiLangMetaData(Context ctx, string formID, int sourceLocaleID, int destLocaleID)
        {
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            var result = svc.GetFormMultiLangMetaData(ctx, formID, sourceLocaleID, destLocaleID);
            ServiceFactory.CloseService(svc);
            return result;
        }

        public static bool DeleteCommonWords(Context ctx, List<DynamicObject> words)
        {
            bool result = false;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.DeleteCommonWords(ctx, words);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// Unlike CommitToDomainWordBank, the domain delete takes only the word list and no system
        /// IDs.
        /// </summary>
        public static bool DeleteDomainWords(Context ctx, List<DynamicObject> words)
        {
            bool result = false;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.DeleteDomainWords(ctx, words);
            ServiceFactory.CloseService(svc);
            return result;
        }

        public static bool UpdateCommonWordBank(Context ctx, List<DynamicObject> words)
        {
            bool result = false;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.UpdateCommonWordBank(ctx, words);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// Like the delete above, the domain update takes no system IDs, only the words.
        /// </summary>
        public static bool UpdateDomainWordBank(Context ctx, List<DynamicObject> words)
        {
            bool result = false;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.UpdateDomainWordBank(ctx, words);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// objectId and version are forwarded as strings, and the service's boolean is returned as
        /// is.
        /// </summary>
        public static bool UpdateMedadataVersion(Context ctx, string objectId, string version)
        {
            bool result = false;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.UpdateMedadataVersion(ctx, objectId, version);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// The local starts at 0 but is replaced by the service's return, so a 0 reaching the
        /// caller comes from the service and not from this default.
        /// </summary>
        public static int GetTableID(Context ctx, string tableName)
        {
            int result = 0;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.GetTableID(ctx, tableName);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// fieldName comes before tableName here and is passed to the service in that same order.
        /// </summary>
        public static int GetFieldID(Context ctx, string fieldName, string tableName)
        {
            int result = 0;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.GetFieldID(ctx, fieldName, tableName);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// dt is assigned only from the service call, so the caller gets exactly the table the
        /// service produced.
        /// </summary>
        public static DataTable GetCommonBankWord(Context ctx, string SourceLocaleID, string DestLocaleID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetCommonBankWord(ctx, SourceLocaleID, DestLocaleID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// Takes the same locale pair as GetCommonBankWord plus TopClassID, all forwarded
        /// unchanged.
        /// </summary>
        public static DataTable GetDomainBankWord(Context ctx, string SourceLocaleID, string DestLocaleID, string TopClassID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetDomainBankWord(ctx, SourceLocaleID, DestLocaleID,TopClassID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        public static DataTable GetWISEBankWord(Context ctx, string SourceLocaleID, string DestLocaleID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetWISEBankWord(ctx, SourceLocaleID, DestLocaleID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// Nothing is returned and the helper keeps no handle to the table, so later calls reach it
        /// only through the same name, for example CreateTempTable(ctx, name), then
        /// InsertCodeStringTempData(ctx, name, src, dest), then GetCodeStringData(ctx, name,
        /// filter, nodeId).
        /// </summary>
        public static void CreateTempTable(Context ctx, string TmpTableName)
        {
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            svc.CreateTempTable(ctx, TmpTableName);
            ServiceFactory.CloseService(svc);
        }

        /// <summary>
        /// Each call opens its own service instance, so the table written here is reached only
        /// through TmpTableName, not through any state shared with CreateTempTable.
        /// </summary>
        public static void InsertCodeStringTempData(Context ctx, string TmpTableName, string SourceLocaleID, string DestLocaleID)
        {
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            svc.InsertCodeStringTempData(ctx, TmpTableName, SourceLocaleID, DestLocaleID);
            ServiceFactory.CloseService(svc);
        }

        /// <summary>
        /// Takes the same arguments as InsertCodeStringTempData and differs only in the service
        /// method it forwards to.
        /// </summary>
        public static void InsertInitDataTempData(Context ctx, string TmpTableName, string SourceLocaleID, string DestLocaleID)
        {
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            svc.InsertInitDataTempData(ctx, TmpTableName, SourceLocaleID, DestLocaleID);
            ServiceFactory.CloseService(svc);
        }

        /// <summary>
        /// Returns the service's int as is; the 0 default is always overwritten.
        /// </summary>
        public static int TranCodeStringFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId)
        {
            int result = 0;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.TranCodeStringFromCommonWordBank(ctx, SourceLocaleID, DestLocaleID, SubSysId);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// topClsId goes last, after the same three strings the common word bank variant takes.
        /// </summary>
        public static int TranCodeStringFromDomainWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId, string topClsId)
        {
            int result = 0;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.TranCodeStringFromDomainWordBank(ctx, SourceLocaleID, DestLocaleID, SubSysId,topClsId);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// Only the common word bank has an init-data translate method in this class; there is no
        /// domain counterpart here.
        /// </summary>
        public static int TranInitDataFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId)
        {
            int result = 0;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            result = svc.TranInitDataFromCommonWordBank(ctx, SourceLocaleID, DestLocaleID, SubSysId);
            ServiceFactory.CloseService(svc);
            return result;
        }

        /// <summary>
        /// Needs only the context; the DataTable comes straight from the service.
        /// </summary>
        public static DataTable GetCodeStringSubSystemData(Context ctx)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetCodeStringSubSystemData(ctx);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// Mirrors GetCodeStringSubSystemData but calls the init-data method of the service.
        /// </summary>
        public static DataTable GetInitDataSubSystemData(Context ctx)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetInitDataSubSystemData(ctx);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// searchText and both locale IDs pass through without trimming or checks.
        /// </summary>
        public static DataTable GetSearchData(Context ctx, string searchText, string SourceLocaleID,string DestLocaleID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetSearchData(ctx, searchText, SourceLocaleID, DestLocaleID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        public static DataTable GetObject(Context ctx, string objectId)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetObject(ctx, objectId);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// The FilterParameter reference is handed to the service together with the locale pair,
        /// with nothing built or changed here.
        /// </summary>
        public static DataTable GetDomainWordBankData(Context ctx, FilterParameter filterParam, string SourceLocaleID, string DestLocaleID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetDomainWordBankData(ctx, filterParam, SourceLocaleID, DestLocaleID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// Same shape as GetDomainWordBankData, forwarding to the common word bank method instead.
        /// </summary>
        public static DataTable GetCommonWordBankData(Context ctx, FilterParameter filterParam, string SourceLocaleID, string DestLocaleID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetCommonWordBankData(ctx, filterParam, SourceLocaleID, DestLocaleID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// TmpTableName should name a table prepared earlier through CreateTempTable and
        /// InsertCodeStringTempData; selectedNodeID is forwarded unchanged.
        /// </summary>
        public static DataTable GetCodeStringData(Context ctx, string TmpTableName, FilterParameter filterParam, string selectedNodeID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetCodeStringData(ctx, TmpTableName, filterParam, selectedNodeID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// Shares its argument list with GetCodeStringData and is the reader for a table filled by
        /// InsertInitDataTempData.
        /// </summary>
        public static DataTable GetInitDataBankData(Context ctx, string TmpTableName, FilterParameter filterParam, string selectedNodeID)
        {
            DataTable dt;
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            dt = svc.GetInitDataBankData(ctx, TmpTableName, filterParam, selectedNodeID);
            ServiceFactory.CloseService(svc);
            return dt;
        }

        /// <summary>
        /// dynamicObjWriter defaults to null, and that null is forwarded as is, so callers who omit
        /// it get whatever the service does without a writer.
        /// </summary>
        public static int TranslateByWordBank(Context ctx, DataTable workBankTable, string SourceLocaleID, string DestLocaleID, string SubSysId, string formId, Action<DynamicObject, DataRow> dynamicObjWriter=null)
        {
            IMultiLangToolService svc = ServiceFactory.GetMultiLangToolService(ctx);
            // result takes its int type from the service method, matching this method's return
            // type.
            var result = svc.TranslateByWordBank(ctx, workBankTable, SourceLocaleID, DestLocaleID, SubSysId, formId, dynamicObjWriter);
            ServiceFactory.CloseService(svc);
            return result;
        }
    }
}
