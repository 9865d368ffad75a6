/*
 * Builds UPDATE statements that fill an empty BOM id column with a default BOM looked up per
 * material (CorrectBomDataAction), and that number the rows of a table whose sequence field is
 * null or not positive (CreateSeqIdStatement). Both classes follow the same order: the caller sets
 * table and field names, then InitializeStatement runs BuildActionTables and BuildActionFields to
 * fill the inherited MasterTable, LinkTables, WhereCondition and Fields. CreateSeqIdStatement also
 * writes its own dialect-specific SQL, with SQL Server in one branch and every other database type
 * in the other.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Resource;        
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta.SqlStatement;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.App.SqlMetaImpl.SqlCommon
{
    /// <summary>
    /// BOM信息纠正和获取(不考虑版本)
    /// </summary>
    public class CorrectBomDataAction : SqlUpdateStatement
    {
        public CorrectBomDataAction(Context ctx) : base(ctx)
        {
            this.Description = ResManager.LoadKDString("本Action主要完成对BOM信息的纠正与获取！","015064000002289", SubSystemType.MFG);
            // Defaults to excluding BOMs whose FFORBIDSTATUS is 'B'. The flag is only read while
            // BuildActionTables runs, so change it before InitializeStatement.
            this.CanUseForbidStatusBom = false;
        }

        /// <summary>
        /// Tables run before fields because the field expression refers to the aliases v1 and v2
        /// that BuildActionTables declares.
        /// </summary>
        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        /// <summary>
        /// 是否允许取禁用状态的BOM，可以不禁用状态设为false，允许存在BOM也设为false
        /// </summary>
        public bool CanUseForbidStatusBom { get; set; }

        /// <summary>
        /// BomFieldName, MaterialFieldName and TableName have no defaults and are formatted
        /// straight into the SQL text, so set all three before InitializeStatement.
        /// </summary>
        public string BomFieldName { get; set; }
        public string MaterialFieldName { get; set; }
        public string TableName { get; set; }

        protected void BuildActionTables()
        {
            //主表
            
            this.MasterTable = new SqlTableItem
            {
                Name = this.TableName,
                AliasName = "u1",
                IsMasterTable = true
            };

            // Clearing first means a second InitializeStatement call rebuilds the joins instead of
            // adding the same joins again.
            this.LinkTables.Clear();
            

            //主表
            this.LinkTables.Add(new SqlTableItem
            {
                Name = "T_BD_MaterialBase",
                AliasName = "t1",
                IsMasterTable = true
            });

            //使用物料基本页的BOM用途(只有一条)
            this.LinkTables.Add(new SqlTableItem
            {
                Name = "T_ENG_BOM",
                AliasName = "v1",

                IsMasterTable = false,

                //一定要写join on条件，这样才可以清晰地输出为字符串
                JoinTypeString = "left join",
                JoinOnString = string.Format("on t1.FMaterialId=v1.FMaterialId and t1.FErpClsId=v1.FBomUse and v1.FIsDefault='1' {0}"
                , this.CanUseForbidStatusBom ? "" : " and v1.FFORBIDSTATUS<>'B' ")
            });

            // Fallback join to the material's default BOM whose BOM use is 99. It is used only
            // when the v1 join finds nothing, because the CASE in BuildActionFields checks v1
            // first.
            this.LinkTables.Add(new SqlTableItem
            {
                Name = "T_ENG_BOM",
                AliasName = "v2",
                IsMasterTable = false,
                JoinTypeString = "left join",
                JoinOnString = string.Format("on t1.FMaterialId=v2.FMaterialId and v2.FBomUse=99 and v2.FIsDefault='1' {0}"
                , this.CanUseForbidStatusBom ? "" : " and v2.FFORBIDSTATUS<>'B' ")
            });

            // The isnull test limits the update to rows whose BOM field is null or 0, so a BOM
            // already set on a row is never overwritten.
            this.WhereCondition = string.Format("where u1.{0}=t1.FMaterialId and isnull(u1.{1},0)=0 ", this.MaterialFieldName, this.BomFieldName);
            
        }

        protected void BuildActionFields()
        {
            this.Fields.Clear();
            // Picks v1 first, then v2, then 0. For example, if v1 has no match and v2.FId is 1005,
            // the row gets 1005. If neither join matches, the row stays at 0.
            this.Fields.Add(new SqlFieldItem
            {
                Name = this.BomFieldName,
                Value = "case when isnull(v1.FId,0)>0 then v1.FId when isnull(v2.FId,0)>0 then v2.FId else 0 end",
                DbType = System.Data.DbType.Int64
            });
        } 
    }

    /// <summary>
    /// 创建序列Id Statement类
    /// </summary>
    public class CreateSeqIdStatement : SqlUpdateStatement
    {
        /// <summary>
        /// If a variable name is passed in, no declaration is added for it, so the caller must
        /// declare that variable in its own SQL. If a name is left blank, an Int64 variable is
        /// created and declared in SqlVarDefStatement.
        /// </summary>
        public CreateSeqIdStatement(Context ctx, string tableName, string seqFieldName,string seqIdVarName="",string seqFieldVarName="")
            : base(ctx)
        {
            this.Description = ResManager.LoadKDString("这是一个通用Action，可以把某个表的某个字段生成自增序列！","015064000002292", SubSystemType.MFG);
            this.SqlVarDefStatement = new SqlVarDefStatement(ctx);

            this.TableName = tableName;
            this.FieldName = seqFieldName;
            if (string.IsNullOrWhiteSpace(seqIdVarName))
            {
                var seqId = new SqlVarItem(ctx.DatabaseType) { Name = "FSeqId", DbType = System.Data.DbType.Int64 };
                this.SqlVarDefStatement.SqlVarItemCollection.Add(seqId);
                seqIdVarName = seqId.VarName;
            }

            if (string.IsNullOrWhiteSpace(seqFieldVarName))
            {
                var seqFsequence = new SqlVarItem(ctx.DatabaseType) { Name = "FSeqField", DbType = System.Data.DbType.Int64 };
                this.SqlVarDefStatement.SqlVarItemCollection.Add(seqFsequence);
                seqFieldVarName = seqFsequence.VarName;
            }

            this.SeqIdVarName = seqIdVarName;
            this.SeqFieldVarName = seqFieldVarName;
        }

        public SqlVarDefStatement SqlVarDefStatement
        {
            get;
            private set;
        }

        public override void InitializeStatement()
        {
            this.BuildActionTables();
            this.BuildActionFields();
        }

        public override string ToString()
        {
            return this.ToSqlString();
        }

        public string SeqIdVarName { get; set; }

        public string SeqFieldVarName { get; set; }
        
        public string FieldName { get; set; }

        public string TableName { get; set; }

        protected void BuildActionTables()
        {
            // DatabaseType SQLSERVER uses isnull. Every other type uses nvl. Either way, the
            // update only touches rows whose field is null, 0 or negative.
            if (ObjectUtils.IsEqual(this.DatabaseType, Kingdee.BOS.DatabaseType.SQLSERVER))
            {
                this.WhereCondition = string.Format(" where isnull({0},0)<=0", this.FieldName);
            }
            else
            {
                this.WhereCondition = string.Format(" where nvl({0},0)<=0", this.FieldName); 
            }
        }

        protected void BuildActionFields()
        {            
        }

        /// <summary>
        /// Calls InitializeStatement itself, so WhereCondition always matches the current
        /// FieldName. The output starts with the variable declarations from SqlVarDefStatement.
        /// </summary>
        public override string ToSqlString()
        {
            this.InitializeStatement();
            
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this.SqlVarDefStatement.ToSqlString());

            // Both branches number the target rows from max+1. For example, if the current maximum
            // is 7, three target rows get 8, 9 and 10. On SQL Server the counter variable is
            // incremented row by row inside the UPDATE. The other branch adds rownum to the stored
            // maximum and never uses SeqFieldVarName.
            if (ObjectUtils.IsEqual(this.DatabaseType, Kingdee.BOS.DatabaseType.SQLSERVER))
            {
                //初值
                sb.AppendFormat(" select {2}=max(isnull({0},0))+1 from {1} \r\n", this.FieldName, this.TableName,this.SeqIdVarName);

                 //生成记录
                sb.AppendFormat(" update {0} set {2}={1}={3},{3}={3}+1 \r\n",this.TableName
                    ,this.FieldName
                    ,this.SeqFieldVarName
                    ,this.SeqIdVarName);
            }
            else
            {
                //初值
                sb.AppendFormat(" select nvl(max({0}),0) into {1} from {2}; \r\n", this.FieldName, this.SeqIdVarName, this.TableName);

                 //生成记录
                sb.AppendFormat(" update {0} set {1}=rownum+{2} \r\n", this.TableName, this.FieldName, this.SeqIdVarName);
            }
              
            // The WHERE clause from BuildActionTables is appended to whichever UPDATE was written,
            // and the statement is closed with ";".
            sb.Append(this.WhereCondition).AppendLine(";");
             
            return sb.ToString();
        }

        public override string ToKSqlString()
        {
            // This class only produces SQL in the native dialect. It has no KSQL form, so callers
            // must use ToSqlString or ToString.
            throw new NotSupportedException();
        }
    }

}
