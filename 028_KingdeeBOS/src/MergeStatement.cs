using Kingdee.BOS;
using Kingdee.BOS.ORM.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS
{
    /// <summary>
    /// 合并语句
    /// </summary>
    public class MergeStatement
    {
        /// <summary>
        /// 提示语
        /// </summary>
        public Dictionary<DatabaseType, string> Hint { get; set; }

        /// <summary>
        /// 目标表
        /// </summary>
        public string TargetTable { get; set; }

        /// <summary>
        /// 目标表别名
        /// </summary>
        public string TargetTableAlias { get; set; }

        /// <summary>
        /// 来源表
        /// </summary>
        public string TableSource { get; set; }

        /// <summary>
        /// 来源表别名
        /// </summary>
        public string SourceAlias { get; set; }

        /// <summary>
        /// 合并的依据条件
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// 匹配操作的方式
        /// </summary>
        public MatchedOption MergeMatchedOption;

        /// <summary>
        /// 更新语句
        /// </summary>
        public string SetClauses { get; set; }

        /// <summary>
        /// 更新条件
        /// </summary>
        public string UpdateWhere { get; set; }

        /// <summary>
        /// 删除条件
        /// </summary>
        public string DeleteWhere { get; set; }

        /// <summary>
        /// 插入的字段
        /// </summary>
        public string InsertColumns { get; set; }

        /// <summary>
        /// 插入的值
        /// </summary>
        public string InsertValues { get; set; }

        /// <summary>
        /// 插入的条件
        /// </summary>
        public string InsertWhere { get; set; }
        /// <summary>
        ///  参数列表
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// Hint and SqlParams start empty, so callers can add to them without a null check. The
        /// clause strings are stored as given and are not checked here.
        /// </summary>
        public MergeStatement(string targetTable, string tableAlias, string tableSource, string sourceAlias, string condition)
        {
            TargetTable = targetTable;
            TargetTableAlias = tableAlias;
            TableSource = tableSource;
            SourceAlias = sourceAlias;
            Condition = condition;
            Hint = new Dictionary<DatabaseType, string>();
            this.SqlParams = new List<SqlParam>();
        }

        /// <summary>
        /// 匹配情况下的DML
        /// </summary>
        /// <param name="option">匹配操作的方式</param>
        /// <param name="setClauses">update set语句</param>
        /// <param name="updateWhere">update的条件</param>
        /// <param name="deleteWhere">delete的条件</param>
        public void AddMatchedClause(MatchedOption option, string setClauses, string updateWhere = "", string deleteWhere = "")   //update or delete配合使用，万一目标表合并后需要清理不存在的脏数据
        {
            // Each call overwrites the previous matched clause, so only the last call counts.
            this.MergeMatchedOption = option;
            this.SetClauses = setClauses;
            this.UpdateWhere = updateWhere;
            this.DeleteWhere = deleteWhere;
            if (option == MatchedOption.Delete)
            {
                updateWhere = deleteWhere;
            }

        }

        /// <summary>
        /// 不匹配情况下的DML
        /// </summary>
        /// <param name="insertColumns">插入数据的字段</param>
        /// <param name="insertValues">插入数据的值，values(xxx，xxx，xxxx)</param>
        /// <param name="insertWhere">插入数据的条件</param>
        public void AddNotMatchedClause(string insertColumns, string insertValues, string insertWhere = "")
        {
            // Each call replaces the earlier insert clause. InsertValues is expected in the form
            // values(...).
            this.InsertColumns = insertColumns;
            this.InsertValues = insertValues;
            this.InsertWhere = insertWhere;
        }
    }

}
