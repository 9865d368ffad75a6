/*
 * Describes the creation of the temporary table found under the key "#ITEMS", with six Int32
 * columns: ITEM, MASTERID, WORKSHOPID, LOWESTCODE, FIRESUBFLAG and SUBSFLAG. InitializeStatement
 * builds the table through CreateActionTables, and ToString returns the SQL from ToSqlString.
 * InsertLowestBomCodeAction reads the table named under the same "#ITEMS" key, so both actions
 * need the same name map.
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
    /// 创建物料集合
    /// </summary>
    public class CreateItemsAction:SqlCreateTableStatement
    {
        /// <summary>
        /// 物料集合
        /// </summary>
        /// <param name="ctx">    The context. </param>
        public CreateItemsAction(Context ctx) : base(ctx)
        {
            this.Name = "CreateItemTablesAction";
            // The description is loaded by resource key, so it follows the user's language.
            this.Description = ResManager.LoadKDString("创建临时表：物料集合", "015095000003026", SubSystemType.PLN, new object[0]);
            this.Context = ctx;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 当前需要的临时表表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// 当前需要的全局变量SqlVarItemCollection
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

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
            // The dictionary indexer throws KeyNotFoundException when "#ITEMS" is missing, so the
            // key must be present before InitializeStatement.
            this.TableName = TmpTableNameCollection["#ITEMS"];
            this.AddField("ITEM", DbType.Int32, false, null);
            this.AddField("MASTERID", DbType.Int32, false, null);
            this.AddField("WORKSHOPID", DbType.Int32, false, null);
            // LOWESTCODE, FIRESUBFLAG and SUBSFLAG get 0 as the last argument, while the first
            // three columns get null.
            this.AddField("LOWESTCODE", DbType.Int32, false, 0);
            this.AddField("FIRESUBFLAG", DbType.Int32, false, 0);
            this.AddField("SUBSFLAG", DbType.Int32, false, 0);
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
