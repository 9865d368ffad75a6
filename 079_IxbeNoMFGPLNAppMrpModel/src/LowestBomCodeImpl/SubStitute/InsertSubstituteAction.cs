/*
 * Builds the insert into the temp table mapped to "#SUBSTITUTE" by reading the rows
 * InsertSubsConditIsNotApplAction writes to "#SUBSTITUTECONDITIONS", so that insert has to run
 * first. Each condition row is joined back to the BOM child lines of its BOM and replace group.
 * One select takes lines of material type '1' and marks them FISMAIN 1; the other takes type '3'
 * and marks them 2. Both add the material's FMASTERID from T_BD_MATERIAL, and BuildActionFields
 * supplies the matching four-column insert list.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.SubStitute
{
    /// <summary>
    /// 插入替代暂存表，作用域：所有的替代关系列表
    /// </summary>
    public class InsertSubStituteAction : SqlInsertSelectUnionStatement
    {
        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        public InsertSubStituteAction(Context ctx)
            : base(ctx)
        {
            Name = "InsertSubstituteCondtionIsNotApplicableBomAction";
            Description = ResManager.LoadKDString("替代关系的作用域：有作用域的替代关系信息集合", "015095000003054", SubSystemType.MFG);
            // The two selects are constructed with this Context.
            Context = ctx;

            // Unlike the conditions action, which joins its selects with EXCEPT/MINUS itself, this
            // one turns on the base class's IsUnionAll flag. Rows from the two selects differ in
            // their last column (1 or 2), so none duplicates a row from the other.
            IsUnionAll = true;
        }
        #endregion

        #region Properties
        public Context Context
        {
            get;
            set;
        }

        public SqlVarItemCollection SqlVarItemCollection
        {
            get;
            set;
        }
        /// <summary>
        /// 替代临时表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection
        {
            get;
            set;
        }
        #endregion

        #region RewriteColumns,InsertStatement
        /// <summary>
        /// 
        /// </summary>
        public override void InitializeStatement()
        {
            //说明：注意方法的调用顺序

            MasterTable.Name = TmpTableNameCollection["#SUBSTITUTE"];

            // Clearing keeps a second InitializeStatement call from doubling the selects. The
            // names "#SUBSTITUTE" and "#SUBSTITUTECONDITIONS" must both be keys in
            // TmpTableNameCollection.
            SelectStatements.Clear();           

            # region 查出被替代物料(insert into #SUBSTITUTE--->fsubsid + t1.FMATERIALID)
            //扩展时，可以准确到bom中指定的父项 ，这个只能准确到父子项
            SelectStatements.Add(this.SelectSubsMainItem());
            #endregion


            # region 查出替代料列表(insert into #SUBSTITUTE--->fsubsid + t2.FMATERIALID)
            //扩展时，可以准确到bom中指定的父项 ，这个只能准确到父子项
            SelectStatements.Add(this.SelectSubsSubItem());
            #endregion

            # region  统一构造至插入列表
            // Runs after the selects are added. Its four columns must stay in the same order as
            // each select's four fields, because values go in by position.
            BuildActionFields();
            #endregion
        }

        /// <summary>
        /// 重写
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Routes string formatting of the action to the SQL text.
            return this.ToSqlString();
        }
        protected void BuildActionFields()
        {            
            Fields.Add(new SqlFieldItem() { Name = "FSUBSID" });
            Fields.Add(new SqlFieldItem() { Name = "FMATERIALID" });
            // FISMAIN receives the 1 or 2 constant that tells main-item rows from substitute-item
            // rows.
            Fields.Add(new SqlFieldItem() { Name = "FMASTERID" });//原材料要盘点到物料这一级，因为在盘点到子公司级时数据量较大，
            Fields.Add(new SqlFieldItem() { Name = "FISMAIN" });
        }


        /// <summary>
        /// 查出替代料中原材料的FMASTERID
        /// </summary>
        /// <returns></returns>
        protected SqlSelectStatement SelectSubsMainItem()
        {
            SqlSelectStatement sqlSelect = new SqlSelectStatement(Context);
            sqlSelect.Description = ResManager.LoadKDString("收集替代关系的被替代料(主物料)信息", "015095000003055", SubSystemType.MFG);

            //不需要 where子句
            sqlSelect.IsSqlSelectDistinct = true;
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "t_eng_bomchild", AliasName = "t1", IsMasterTable = true });
            // Keeps BOM child lines whose BOM and replace group equal a condition row's and whose
            // material type is '1'. For example, condition row (100, BOM 10, group 1) with lines A
            // (type '1') and B (type '3') gives A here and B in SelectSubsSubItem.
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = TmpTableNameCollection["#SUBSTITUTECONDITIONS"], AliasName = "t2", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = "ON T1.FID=T2.FBOMID AND T1.FREPLACEGROUP=T2.FREPLACEGROUP AND t1.fmaterialType='1' " });
            // Supplies FMASTERID; the inner join drops any child line whose material has no
            // T_BD_MATERIAL row.
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_BD_MATERIAL", AliasName = "t3", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = "ON t1.FMATERIALID=T3.FMATERIALID  " });

            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "T2.FSUBSID", Value = "T2.FSUBSID" });
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "T1.FMATERIALID", Value = "T1.FMATERIALID" });
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "T3.FMASTERID", Value = "T3.FMASTERID" });
            // Constant 1 is written to FISMAIN for main-item rows.
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "1", Value = "1" });

            return sqlSelect;
        }
        /// <summary>
        /// 查出替代料中替代料的FMASTERID
        /// </summary>
        /// <returns></returns>
        protected SqlSelectStatement SelectSubsSubItem()
        {
            SqlSelectStatement sqlSelect = new SqlSelectStatement(Context);
            sqlSelect.Description = ResManager.LoadKDString("收集替代关系的替代料信息", "015095000003056", SubSystemType.MFG);

            //不需要 where子句
            sqlSelect.IsSqlSelectDistinct = true;
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "t_eng_bomchild", AliasName = "t1", IsMasterTable = true });
            // Same join as SelectSubsMainItem except the material type is '3'; the rest of the
            // select is identical, so only this type test and the final constant tell the two
            // apart.
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = TmpTableNameCollection["#SUBSTITUTECONDITIONS"], AliasName = "t2", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = "ON T1.FID=T2.FBOMID AND T1.FREPLACEGROUP=T2.FREPLACEGROUP AND t1.fmaterialType='3'" });
            sqlSelect.LinkTables.Add(new SqlTableItem() { Name = "T_BD_MATERIAL", AliasName = "t3", IsMasterTable = false, JoinTypeString = "inner join", JoinOnString = "ON t1.FMATERIALID=T3.FMATERIALID  " });

            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "T2.FSUBSID", Value = "T2.FSUBSID" });
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "T1.FMATERIALID", Value = "T1.FMATERIALID" });
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "T3.FMASTERID", Value = "T3.FMASTERID" });
            // Constant 2 is written to FISMAIN for substitute-item rows.
            sqlSelect.Fields.Add(new SqlFieldItem() { Name = "2", Value = "2" });
            return sqlSelect;
        }
        #endregion
    }
}
