/*
 * Builds an insert-select that copies rows from the temporary table named under "#ITEMS", aliased
 * T1, into T_PLN_LOWESTBOMCODE, where fmaterialid takes T1.Fmasterid and flowestbomcode takes
 * T1.FLOWESTCODE. InitializeStatement sets the tables first and the fields second, and ToString
 * returns the SQL from ToSqlString. TmpTableNameCollection must contain "#ITEMS" before
 * initialization, or the dictionary indexer throws KeyNotFoundException.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    /// <summary>
    /// 物料低位码运算成功后，将物料的低位码信息写入物理表T_PLN_LOWESTBOMCODE
    /// </summary>
    public class InsertLowestBomCodeAction:SqlInsertSelectStatement
    {
        /// <summary>
        /// 物料低位码运算成功后，将物料的低位码信息写入物理表T_PLN_LOWESTBOMCODE
        /// </summary>
        /// <param name="ctx">    The context. </param>
        public InsertLowestBomCodeAction(Context ctx) : base(ctx)
        {
            this.Name = "InsertLowestBomCodeAction";
            this.Description = ResManager.LoadKDString(
                "低位码运算成功后，将物料的低位码信息写入物理表T_PLN_LOWESTBOMCODE", "015095000003032",
                SubSystemType.PLN, new object[0]);
            this.Context = ctx;
            // The select is distinct over the two copied columns; for example, two source rows
            // sharing master id 10 with lowest code 3 insert one row (10, 3), but with codes 3 and
            // 4 both rows are inserted.
            this.IsSqlSelectDistinct = true;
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
            this.BuildActionTables();
            this.BuildActionFields();
        }

        /// <summary>
        /// 返回当前数据动作的字符串表达
        /// </summary>
        /// <returns> 数据动作表示字符串. </returns>
        public override string ToString()
        {
            return this.ToSqlString();
        }

        /// <summary>
        /// 创建动作中的表实现
        /// </summary>
        protected virtual void BuildActionTables()
        {
            MasterTable.Name = "T_PLN_LOWESTBOMCODE";
            // Clearing before adding means that calling InitializeStatement again rebuilds the
            // same single source table instead of adding a second one.
            LinkTables.Clear();
            LinkTables.Add(new SqlTableItem
            {
                Name = TmpTableNameCollection["#ITEMS"], 
                AliasName = "T1",
                IsMasterTable = true
            });
        }

        /// <summary>
        /// 创建动作中的字段实现
        /// </summary>
        protected virtual void BuildActionFields()
        {
            // Fields are cleared for the same reason; each SqlFieldItem pairs a target column in
            // Name with a source expression on T1 in Value.
            Fields.Clear();
            Fields.Add(new SqlFieldItem
            {
                Name = "fmaterialid",
                Value = "T1.Fmasterid"
            });
            Fields.Add(new SqlFieldItem
            {
                Name = "flowestbomcode", 
                Value = "T1.FLOWESTCODE"
            });
        }
    }
}
