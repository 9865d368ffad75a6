using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.SqlMetaImpl;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckDetailAction
{
    /// <summary>
    /// Walks the nesting loops of a low-level code run in detail (LowestBomCodeFactoryBase, IsShowDetail): on the
    /// temporary tables of that run (#TMPBOM, #STACK, #RESULT, made by GenerateLowestCode_CreateTable) it runs the
    /// stack walk of UpdateStackAction and returns the loop steps SelectDetailResultAction selects, one row per step
    /// (GroupNo, MaterialId_Id, BomId_Id, SubsId_Id, Memo: the columns the caller's plain #RESULT query reads).
    /// </summary>
    public class CreateNesttingTreeAction : LowestBomCodeFactoryBase
    {
        private readonly Context ctx;
        private readonly Dictionary<string, string> tempTableName;
        private readonly int bomLevel;

        public CreateNesttingTreeAction(Context ctx, Dictionary<string, string> tempTableName, int bomLevel)
        {
            this.ctx = ctx;
            this.tempTableName = tempTableName;
            this.bomLevel = bomLevel;
        }

        public IOperationResult Excute()
        {
            SqlVarDefStatement variable = new SqlVarDefStatement(this.ctx);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("/*dialect*/");
            sbSql.AppendLine(GenerateLowestCode_InitVariable(this.ctx, variable));
            sbSql.AppendLine("begin");
            sbSql.AppendLine(GenerateLowestCode_EvalVariable(this.ctx, new LowestBomCodeOption(null) { IsShowDetail = true }, variable, this.bomLevel));
            sbSql.AppendLine(DetailNestingCheckAction_CheckCore(this.ctx, this.tempTableName, variable));
            sbSql.AppendLine("end;");
            string sql = sbSql.ToString();
            foreach (var item in variable.SqlVarItemCollection)
            {
                sql = Regex.Replace(sql, item.PlaceHolderName, item.VarName, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            }
            AppServiceContext.DbUtils.Execute(this.ctx, sql, null, 30 * 60);

            SelectDetailResultAction select = new SelectDetailResultAction(this.ctx)
            {
                SqlVarItemCollection = variable.SqlVarItemCollection,
                TmpTableNameCollection = this.tempTableName
            };
            string selectSql = string.Format("select s.FgroupNo as GroupNo,s.Fitem as MaterialId_Id,s.Fbom as BomId_Id,0 as SubsId_Id,s.Fsubs as Memo from ({0}) s", select.ToSqlString().TrimEnd(' ', ';', '\r', '\n'));
            IOperationResult result = new OperationResult();
            result.SuccessDataEnity = AppServiceContext.DBService.ExecuteDynamicObject(this.ctx, selectSql, null, null, CommandType.Text);
            return result;
        }
    }
}
