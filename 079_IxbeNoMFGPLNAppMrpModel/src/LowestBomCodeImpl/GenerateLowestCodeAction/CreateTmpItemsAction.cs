/*
 * Describes the creation of a temporary table found under the key "#TEMPITEMS", with seven Int32
 * columns: ITEM, MASTERID, WORKSHOPID, LOWESTCODE, INDEGREE, FIRESUBFLAG and groupId.
 * InitializeStatement sets them through CreateActionTables, and ToString returns the SQL from
 * ToSqlString, so TmpTableNameCollection must contain that key before initialization.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    /// <summary>
    /// 创建BOM展开每一层物料的记录集合
    /// </summary>
    public class CreateTmpItemsAction : SqlCreateTableStatement
    {
        /// <summary>
        /// BOM展开每一层物料的记录集合
        /// </summary>
        /// <param name="ctx">    The context. </param>
        public CreateTmpItemsAction(Context ctx) : base(ctx)
        {
            this.Name = "CreateTempItemTablesAction";
            // The description is loaded by resource key, so it follows the user's language.
            this.Description = ResManager.LoadKDString("创建临时表：BOM展开每一层物料的记录集合", "015095000003027", SubSystemType.PLN, new object[0]);
            this.Context = ctx;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 当前需要的全局变量SqlVarItemCollection
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// 当前需要的临时表表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// 子类重写此方法实现Statement的初始化构造。
        /// </summary>
        public override void InitializeStatement()
        {
            this.CreateActionTables();
        }

        /// <summary>
        /// 设置数据动作中需要的临时表表名与结构的实现
        /// </summary>
        protected virtual void CreateActionTables()
        {
            // A missing "#TEMPITEMS" key makes the dictionary indexer throw KeyNotFoundException.
            this.TableName = TmpTableNameCollection["#TEMPITEMS"];
            this.AddField("ITEM", DbType.Int32, false, null);
            this.AddField("MASTERID", DbType.Int32, false, null);
            this.AddField("WORKSHOPID", DbType.Int32, false, null);
            this.AddField("LOWESTCODE", DbType.Int32, false, 0);
            // INDEGREE gets null as the last argument here, while the "#ITEMINDEGREE" table gives
            // its INDEGREE column 0.
            this.AddField("INDEGREE", DbType.Int32, false, null);
            this.AddField("FIRESUBFLAG", DbType.Int32, false, 0);
            // groupId is the only column given -1 as the last argument, unlike the null or 0 of
            // the other columns.
            this.AddField("groupId", DbType.Int32, false, -1); // 生产线分组 为了处理线边仓
        }

        /// <summary>
        /// 返回当前数据动作的字符串表达
        /// </summary>
        /// <returns> 数据动作表示字符串. </returns>
        public override string ToString()
        {
            // ToString gives the generated SQL, so logging the action shows the statement.
            return this.ToSqlString();
        }

    }
}
