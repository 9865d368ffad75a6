/*
 * Forwards multi-language tool requests to IMLMultiLangToolService and returns its answers
 * unchanged. Each static method gets a service from ServiceFactory for the caller's Context,
 * passes its arguments on with that context, closes the service, and returns what the service
 * returned. No state is kept between calls, so the methods can be called in any order. They cover
 * word-bank maintenance (commit, update and delete for common and domain banks), lookups that
 * return DataTables, a group of methods that each take a caller-chosen table name (create, insert
 * code-string or init data, then query), and bulk translation from the banks.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.ServiceHelper
{
	public class MLMultiLangToolServiceHelper
	{
		/// <summary>
		/// Sends the caller's word rows to the common bank and returns the service's boolean; the
		/// helper itself adds no checks, so an empty or null list is passed on as it is.
		/// </summary>
		public static bool CommitToCommonWordBank(Context ctx, List<DynamicObject> words)
		{
			// The false set here is always overwritten by the service's answer before the method
			// returns, so it never reaches a caller.
			bool result = false;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.CommitToCommonWordBank(ctx, words);
			// The result is already in a local when the service is closed, so the returned value
			// does not depend on the service staying open.
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// Works like CommitToCommonWordBank, but also forwards topSystemId and subSystemId
		/// unchanged so the service can place the words in a domain bank.
		/// </summary>
		public static bool CommitToDomainWordBank(Context ctx, List<DynamicObject> words, string topSystemId, string subSystemId)
		{
			bool result = false;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.CommitToDomainWordBank(ctx, words, topSystemId, subSystemId);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// Locale IDs are ints here, while the DataTable lookups below take locale IDs as strings,
		/// so callers mixing them must convert the values themselves.
		/// </summary>
		public static FormMultiLangMetaData GetFormMultiLangMetaData(Context ctx, string formID, int sourceLocaleID, int destLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			FormMultiLangMetaData formMultiLangMetaData = mLMultiLangToolService.GetFormMultiLangMetaData(ctx, formID, sourceLocaleID, destLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return formMultiLangMetaData;
		}

		/// <summary>
		/// Removes rows from the common bank; the boolean comes straight from the service.
		/// </summary>
		public static bool DeleteCommonWords(Context ctx, List<DynamicObject> words)
		{
			bool result = false;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.DeleteCommonWords(ctx, words);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// Domain-bank delete takes only the word rows; unlike the domain commit, it has no system
		/// IDs to forward.
		/// </summary>
		public static bool DeleteDomainWords(Context ctx, List<DynamicObject> words)
		{
			bool result = false;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.DeleteDomainWords(ctx, words);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// Updates use the same single-list shape as the deletes and forward the service's boolean
		/// result.
		/// </summary>
		public static bool UpdateCommonWordBank(Context ctx, List<DynamicObject> words)
		{
			bool result = false;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.UpdateCommonWordBank(ctx, words);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		public static bool UpdateDomainWordBank(Context ctx, List<DynamicObject> words)
		{
			bool result = false;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.UpdateDomainWordBank(ctx, words);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// The method name is kept exactly as the service spells it; objectId and version are
		/// passed through untouched.
		/// </summary>
		public static bool UpdateMedadataVersion(Context ctx, string objectId, string version)
		{
			bool result = false;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.UpdateMedadataVersion(ctx, objectId, version);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// The 0 set here is replaced by the service's ID; any 0 a caller sees comes from the
		/// service.
		/// </summary>
		public static int GetTableID(Context ctx, string tableName)
		{
			int result = 0;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.GetTableID(ctx, tableName);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// fieldName comes before tableName here, the same order the service call uses.
		/// </summary>
		public static int GetFieldID(Context ctx, string fieldName, string tableName)
		{
			int result = 0;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.GetFieldID(ctx, fieldName, tableName);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// Source and destination locales are strings here; the DataTable is the service's own
		/// object, returned after the service is closed.
		/// </summary>
		public static DataTable GetCommonBankWord(Context ctx, string SourceLocaleID, string DestLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable dataTable = mLMultiLangToolService.GetCommonBankWord(ctx, SourceLocaleID, DestLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return dataTable;
		}

		/// <summary>
		/// Adds TopClassID to the common-bank lookup's arguments so the service can narrow the
		/// domain bank.
		/// </summary>
		public static DataTable GetDomainBankWord(Context ctx, string SourceLocaleID, string DestLocaleID, string TopClassID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable dataTable = mLMultiLangToolService.GetDomainBankWord(ctx, SourceLocaleID, DestLocaleID, TopClassID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return dataTable;
		}

		/// <summary>
		/// Same locale-pair signature as GetCommonBankWord, but the call goes to a different
		/// service method.
		/// </summary>
		public static DataTable GetWISEBankWord(Context ctx, string SourceLocaleID, string DestLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable dataTable = mLMultiLangToolService.GetWISEBankWord(ctx, SourceLocaleID, DestLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return dataTable;
		}

		/// <summary>
		/// Returns nothing. The table name passed here is the one later given to the
		/// Insert...TempData and Get...Data methods that take TmpTableName.
		/// </summary>
		public static void CreateTempTable(Context ctx, string TmpTableName)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			mLMultiLangToolService.CreateTempTable(ctx, TmpTableName);
			ServiceFactory.CloseService(mLMultiLangToolService);
		}

		/// <summary>
		/// Takes the table name and a locale pair and returns nothing, so the caller gets no row
		/// count from this helper.
		/// </summary>
		public static void InsertCodeStringTempData(Context ctx, string TmpTableName, string SourceLocaleID, string DestLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			mLMultiLangToolService.InsertCodeStringTempData(ctx, TmpTableName, SourceLocaleID, DestLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
		}

		/// <summary>
		/// Same shape as InsertCodeStringTempData; only the service method called differs.
		/// </summary>
		public static void InsertInitDataTempData(Context ctx, string TmpTableName, string SourceLocaleID, string DestLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			mLMultiLangToolService.InsertInitDataTempData(ctx, TmpTableName, SourceLocaleID, DestLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
		}

		/// <summary>
		/// Returns the service's int; the 0 set first is never returned.
		/// </summary>
		public static int TranCodeStringFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId)
		{
			int result = 0;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.TranCodeStringFromCommonWordBank(ctx, SourceLocaleID, DestLocaleID, SubSysId);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// Adds topClsId to the common-bank variant's arguments and forwards it unchanged.
		/// </summary>
		public static int TranCodeStringFromDomainWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId, string topClsId)
		{
			int result = 0;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.TranCodeStringFromDomainWordBank(ctx, SourceLocaleID, DestLocaleID, SubSysId, topClsId);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		public static int TranInitDataFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId)
		{
			int result = 0;
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			result = mLMultiLangToolService.TranInitDataFromCommonWordBank(ctx, SourceLocaleID, DestLocaleID, SubSysId);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return result;
		}

		/// <summary>
		/// Needs only the context; the service chooses what rows to return.
		/// </summary>
		public static DataTable GetCodeStringSubSystemData(Context ctx)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable codeStringSubSystemData = mLMultiLangToolService.GetCodeStringSubSystemData(ctx);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return codeStringSubSystemData;
		}

		public static DataTable GetInitDataSubSystemData(Context ctx)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable initDataSubSystemData = mLMultiLangToolService.GetInitDataSubSystemData(ctx);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return initDataSubSystemData;
		}

		/// <summary>
		/// searchText is forwarded unchanged; any trimming or matching rules belong to the service.
		/// </summary>
		public static DataTable GetSearchData(Context ctx, string searchText, string SourceLocaleID, string DestLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable searchData = mLMultiLangToolService.GetSearchData(ctx, searchText, SourceLocaleID, DestLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return searchData;
		}

		public static DataTable GetObject(Context ctx, string objectId)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			// The leading @ lets the C# keyword object be used as a local variable name.
			DataTable @object = mLMultiLangToolService.GetObject(ctx, objectId);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return @object;
		}

		/// <summary>
		/// The FilterParameter object is passed through as is, so any filtering it describes is
		/// applied by the service.
		/// </summary>
		public static DataTable GetDomainWordBankData(Context ctx, Core.CommonFilter.FilterParameter filterParam, string SourceLocaleID, string DestLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable domainWordBankData = mLMultiLangToolService.GetDomainWordBankData(ctx, filterParam, SourceLocaleID, DestLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return domainWordBankData;
		}

		public static DataTable GetCommonWordBankData(Context ctx, Core.CommonFilter.FilterParameter filterParam, string SourceLocaleID, string DestLocaleID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable commonWordBankData = mLMultiLangToolService.GetCommonWordBankData(ctx, filterParam, SourceLocaleID, DestLocaleID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return commonWordBankData;
		}

		/// <summary>
		/// Reads from the table named by TmpTableName, narrowed by filterParam and selectedNodeID,
		/// all forwarded unchanged.
		/// </summary>
		public static DataTable GetCodeStringData(Context ctx, string TmpTableName, Core.CommonFilter.FilterParameter filterParam, string selectedNodeID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable codeStringData = mLMultiLangToolService.GetCodeStringData(ctx, TmpTableName, filterParam, selectedNodeID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return codeStringData;
		}

		public static DataTable GetInitDataBankData(Context ctx, string TmpTableName, Core.CommonFilter.FilterParameter filterParam, string selectedNodeID)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			DataTable initDataBankData = mLMultiLangToolService.GetInitDataBankData(ctx, TmpTableName, filterParam, selectedNodeID);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return initDataBankData;
		}

        /// <summary>
        /// 根据术语库进行翻译
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="workBankTable"></param>
        /// <param name="SourceLocaleID"></param>
        /// <param name="DestLocaleID"></param>
        /// <param name="SubSysId"></param>
        /// <param name="formId"></param>
        /// <param name="dynamicObjWriter"></param>
        /// <returns></returns>
        public static int TranslateByWordBank(Context ctx, DataTable workBankTable, string SourceLocaleID,
			string DestLocaleID, string SubSysId,string formId, Action<DynamicObject, DataRow> dynamicObjWriter = null)
		{
			IMLMultiLangToolService mLMultiLangToolService = ServiceFactory.GetMLMultiLangToolService(ctx);
			// dynamicObjWriter defaults to null and is forwarded either way; the int returned is
			// the service's count.
			int num = mLMultiLangToolService.TranslateByWordBank(ctx, workBankTable, SourceLocaleID, DestLocaleID, SubSysId,
				formId, dynamicObjWriter);
			ServiceFactory.CloseService(mLMultiLangToolService);
			return num;
		}
	}
}
