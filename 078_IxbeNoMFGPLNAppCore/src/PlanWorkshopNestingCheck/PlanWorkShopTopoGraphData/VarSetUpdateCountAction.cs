/*
 * Builds a statement that stores in the "updatecount" variable the number of #Node rows whose
 * FNodeCode equals level + 1. For the same level value, that is the level UpdateNodeAction
 * assigns, so a result of 0 means no node reached it. If the links form a cycle and this runs
 * after UpdateNodeAction for each level, the nodes on the cycle keep finding a parent on the level
 * before. In that case the count does not fall to 0 by itself.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;


namespace IxbeNo.MFG.PLN.App.Core.PlanWorkshopNestingCheck.PlanWorkShopTopoGraphData
{
    //低位码运算:获取每一次展开所得到的物料的数量
    [Description("低位码运算:获取每一次展开所得到的物料的数量")]
    public class VarSetUpdateCountAction : SqlVarEvalStatement
    {
        /// <summary>
        /// 默认构造器
        /// </summary>
        /// <param name="ctx"></param>
        public VarSetUpdateCountAction(Context ctx)
            : base(ctx)
        {
            this.Name = "VarSetUpdateCountAction";

            this.Description = ResManager.LoadKDString("低位码运算:获取每一次展开所得到的物料的数量", "015094000003126", SubSystemType.PLN);

            this.Context = ctx;
            this.SelectStatement.TopConst = 0;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 动态参数
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }

        /// <summary>
        /// 临时表
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }


        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        #region ToString
        public override string ToString()
        {
            return this.ToSqlString();

        }
        #endregion

        #region BuildActionTables
        protected virtual void BuildActionTables()
        {
            // VarName names the target variable, so "updatecount" must be in SqlVarItemCollection;
            // "level" is read in the WHERE below.
            this.VarName = this.SqlVarItemCollection["updatecount"].VarName;
            this.SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.SelectCount;
            this.SelectStatement.LinkTables.Clear();
            // No alias is given, and the WHERE refers to FNodeCode unqualified on this single
            // table.
            this.SelectStatement.LinkTables.Add(
                new SqlTableItem
                {
                    Name = this.TmpTableNameCollection["#Node"],
                    IsMasterTable = true,
                });
            this.SelectStatement.WhereCondition = string.Format(" where FNodeCode={0}+1 ", this.SqlVarItemCollection["level"].PlaceHolderName);
        }
        #endregion

        #region BuildActionFields
        protected virtual void BuildActionFields()
        {
            this.SelectStatement.Fields.Clear();
            // COUNT(*) already yields 0 when no row matches. Example: after level 2, if no node
            // has code 3, updatecount becomes 0.
            this.SelectStatement.Fields.Add(new SqlFieldItem
                    {
                        Name = "isnull(COUNT(*),0)",
                        Alias = "FCount",
                        AllowNull = true
                    });
        }

        #endregion

    }
}
