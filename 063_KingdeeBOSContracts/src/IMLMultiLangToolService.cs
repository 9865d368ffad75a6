using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// Translation tool contract. Its name differs from the file name, and it has no WCF
    /// attributes. Locale IDs are ints in the form-metadata methods but strings in the word-bank
    /// methods, so callers convert between the two forms.
    /// </summary>
    public interface IMLMultiLangToolService
    {
        /// <summary>
        /// Loads a form's multilingual metadata for one source locale and one destination locale.
        /// </summary>
        FormMultiLangMetaData GetFormMultiLangMetaData(Context ctx, string formID, int sourceLocaleID, int destLocaleID);
        /// <summary>
        /// Returns the localized value items of a form for the same source and destination locale
        /// pair.
        /// </summary>
        List<LocaleValueItem> GetLocaleValueItems(Context ctx, string formID, int sourceLocaleID, int destLocaleID);
        /// <summary>
        /// 将数据提交到领域词库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="words"></param>
        /// <returns></returns>
        bool CommitToDomainWordBank(Context ctx, List<DynamicObject> words, string topSystemId, string subSystemId);
        /// <summary>
        /// 将数据提交到公共词库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="words"></param>
        /// <returns></returns>
        bool CommitToCommonWordBank(Context ctx, List<DynamicObject> words);

        /// <summary>
        /// Counterpart of CommitToCommonWordBank, removing the given words from the common word
        /// bank.
        /// </summary>
        bool DeleteCommonWords(Context ctx, List<DynamicObject> words);
        /// <summary>
        /// Counterpart of CommitToDomainWordBank. Unlike the commit, it takes no top system or
        /// subsystem Id.
        /// </summary>
        bool DeleteDomainWords(Context ctx, List<DynamicObject> words);

        /// <summary>
        /// 将数据更新到公共词库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="words"></param>
        /// <returns></returns>
        bool UpdateCommonWordBank(Context ctx, List<DynamicObject> words);
        /// <summary>
        /// 将数据更新到领域词库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="words"></param>
        /// <returns></returns>
        bool UpdateDomainWordBank(Context ctx, List<DynamicObject> words);
        /// <summary>
        /// 更新元数据版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        bool UpdateMedadataVersion(Context ctx, string objectId, string version);
        /// <summary>
        /// Looks up the int ID recorded for a table by its name.
        /// </summary>
        int GetTableID(Context ctx, string tableName);
        /// <summary>
        /// A field name is looked up together with its table, because the same field name can
        /// belong to several tables.
        /// </summary>
        int GetFieldID(Context ctx, string fieldName, string tableName);

        /// <summary>
        /// 获取公共词库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="SourceLocaleID"></param>
        /// <param name="DestLocaleID"></param>
        /// <returns></returns>
        System.Data.DataTable GetCommonBankWord(Context ctx, string SourceLocaleID, string DestLocaleID);
        /// <summary>
        /// 获取领域词库数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="SourceLocaleID"></param>
        /// <param name="DestLocaleID"></param>
        /// <param name="TopClassID"></param>
        /// <returns></returns>
        System.Data.DataTable GetDomainBankWord(Context ctx, string SourceLocaleID, string DestLocaleID, string TopClassID);

        /// <summary>
        /// 获取wise词库数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="SourceLocaleID"></param>
        /// <param name="DestLocaleID"></param>
        /// <returns></returns>
        System.Data.DataTable GetWISEBankWord(Context ctx, string SourceLocaleID, string DestLocaleID);

        /// <summary>
        /// 代码字符串翻译时创建翻译翻译主机生成临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="TmpTableName"></param>
        void CreateTempTable(Context ctx,string TmpTableName);

        /// <summary>
        /// Fills the temp table named TmpTableName, so that table should first be created through
        /// CreateTempTable.
        /// </summary>
        void InsertCodeStringTempData(Context ctx, string TmpTableName,string SourceLocaleID, string DestLocaleID);
        /// <summary>
        /// Same precondition as InsertCodeStringTempData: TmpTableName should first be created
        /// through CreateTempTable.
        /// </summary>
        void InsertInitDataTempData(Context ctx, string TmpTableName, string SourceLocaleID, string DestLocaleID);

        /// <summary>
        /// The int result is a count from the translation run.
        /// </summary>
        int TranCodeStringFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID,string SubSysId);
        /// <summary>
        /// Domain-bank variant of the call above. It additionally needs topClsId to pick the
        /// domain.
        /// </summary>
        int TranCodeStringFromDomainWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId, string topClsId);
        /// <summary>
        /// Init-data counterpart of TranCodeStringFromCommonWordBank.
        /// </summary>
        int TranInitDataFromCommonWordBank(Context ctx, string SourceLocaleID, string DestLocaleID, string SubSysId);

        /// <summary>
        /// Returns the subsystems available for code-string translation.
        /// </summary>
        System.Data.DataTable GetCodeStringSubSystemData(Context ctx);
        /// <summary>
        /// Returns the subsystems available for init-data translation.
        /// </summary>
        System.Data.DataTable GetInitDataSubSystemData(Context ctx);

        /// <summary>
        /// 搜索翻译内容
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="searchText"></param>
        /// <param name="SourceLocaleID"></param>
        /// <param name="DestLocaleID"></param>
        /// <returns></returns>
        System.Data.DataTable GetSearchData(Context ctx, string searchText, string SourceLocaleID, string DestLocaleID);

        /// <summary>
        /// 根据字典Id查询数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        System.Data.DataTable GetObject(Context ctx, string objectId);

        /// <summary>
        /// 获取领域数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterParam"></param>
        /// <param name="SourceLocaleID"></param>
        /// <param name="DestLocaleID"></param>
        /// <returns></returns>
        System.Data.DataTable GetDomainWordBankData(Context ctx, FilterParameter filterParam, string SourceLocaleID, string DestLocaleID);
        /// <summary>
        /// 获取公共词库数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="filterParam"></param>
        /// <param name="SourceLocaleID"></param>
        /// <param name="DestLocaleID"></param>
        /// <returns></returns>
        System.Data.DataTable GetCommonWordBankData(Context ctx, FilterParameter filterParam, string SourceLocaleID, string DestLocaleID);

        /// <summary>
        /// 获取基础资料词库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="TmpTableName"></param>
        /// <param name="filterParam"></param>
        /// <param name="SelectedNodeID"></param>
        /// <returns></returns>
        System.Data.DataTable GetCodeStringData(Context ctx, string TmpTableName ,FilterParameter filterParam,string SelectedNodeID);
        /// <summary>
        /// Init-data counterpart of GetCodeStringData, taking the same temp table, filter and node
        /// arguments.
        /// </summary>
        System.Data.DataTable GetInitDataBankData(Context ctx, string TmpTableName, FilterParameter filterParam, string SelectedNodeID);

		/// <summary>
		/// 翻译字段
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="table"></param>
		/// <param name="SourceLocaleID"></param>
		/// <param name="DestLocaleID"></param>
		/// <param name="SubSysId"></param>
		/// <param name="formId"></param>
		/// <param name="dynamicObjWriter"></param>
		/// <returns></returns>
		int TranslateByWordBank(
			Context ctx,
			System.Data.DataTable table,
			string SourceLocaleID,
			string DestLocaleID,
			string SubSysId,
			string formId,
			System.Action<DynamicObject, System.Data.DataRow> dynamicObjWriter = null);
	}
}
