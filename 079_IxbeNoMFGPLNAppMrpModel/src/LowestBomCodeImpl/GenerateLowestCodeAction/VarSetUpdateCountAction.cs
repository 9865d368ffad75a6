/*
 * Builds a variable assignment that stores the number of #ITEMS rows at the current level into the
 * variable named by MasterVar, using a sub-select. MasterVar must be a key of
 * SqlVarItemCollection, which must also hold level. TmpTableNameCollection must hold #ITEMS before
 * InitializeStatement runs. ToString returns the generated assignment SQL.
 */
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    /// <summary>
    /// 获取当前BOM展开所得到物料的记录数
    /// </summary>
    internal class VarSetUpdateCountAction : SqlVarEvalStatement
    {

        public VarSetUpdateCountAction(Context ctx)
            : base(ctx)
        {
            Name = "VarSetUpdateCountAction";
            Description = ResManager.LoadKDString("低位码运算:获取每一次展开所得到的物料的数量", "015095000003036",
                SubSystemType.MFG);
            Context = ctx;
        }

        public Context Context { get; set; }

        /// <summary>
        /// 公式中的变量
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// 临时表命名集合
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// 主变量，更新该变量会将该变量相关联的变量一起更新
        /// </summary>
        public string MasterVar { get; set; }

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        public override string ToString()
        {
            return this.ToSqlString();//正常生成数量
        }

        protected virtual void BuildActionTables()
        {
            // The target is resolved through SqlVarItemCollection, so MasterVar is a lookup key
            // rather than the database-side name; VarName supplies that name.
            this.VarName = this.SqlVarItemCollection[MasterVar].VarName;
            this.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.VarEvalSubSelect; //子查询赋值方式
            // Clearing the link tables first keeps a second InitializeStatement call from adding
            // #ITEMS twice to the sub-select.
            this.SelectStatement.LinkTables.Clear();
            this.SelectStatement.TopConst = 0;
            this.SelectStatement.LinkTables.Add(new SqlTableItem
            {
                Name = TmpTableNameCollection["#ITEMS"],
                IsMasterTable = true
            });
            // Example: with level 2 and three #ITEMS rows whose FLOWESTCODE is 2, the variable
            // becomes 3. With no such rows it becomes 0, since COUNT(*) returns 0 on an empty set.
            this.SelectStatement.WhereCondition = string.Format(" where FLOWESTCODE={0} ",
                this.SqlVarItemCollection["level"].PlaceHolderName);
        }

        protected virtual void BuildActionFields()
        {
            this.SelectStatement.Fields.Clear();
            this.SelectStatement.Fields.Add(new SqlFieldItem
            {
                Name = "isnull(COUNT(*),0)",
                Alias = "FCount",
                AllowNull = true
            });


        }
    }
}
