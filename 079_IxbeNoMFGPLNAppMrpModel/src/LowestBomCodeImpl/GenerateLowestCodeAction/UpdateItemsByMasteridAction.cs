/*
 * Builds an UPDATE on the #ITEMS temporary table that writes the current BOM level into
 * FLOWESTCODE for every row sharing an FMASTERID with some row already at that level. The caller
 * must set TmpTableNameCollection and SqlVarItemCollection before InitializeStatement, because
 * both build steps index them by key and a missing '#ITEMS' or 'level' entry throws
 * KeyNotFoundException.
 */
namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction
{
    using Kingdee.BOS;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
    using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
    using System.Collections.Generic;

    /// <summary>
    /// 用于更新物料的低位码（即一次BOM展开）
    /// 把masterid相同的物料也同步更新（多组织原因）
    /// </summary>
    public class UpdateItemsByMasteridAction : SqlUpdateStatement
    {
        /// <summary>
        /// 用户上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 初始化Action SQL所需变量内容
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

        /// <summary>
        /// 初始化SQL TMPTABLE为真正的临时静态表名
        /// </summary>
        public Dictionary<string, string> TmpTableNameCollection { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        public UpdateItemsByMasteridAction(Context ctx)
            : base(ctx)
        {
            Context = ctx;
            Description = ResManager.LoadKDString("用于更新物料的低位码（即一次BOM展开）,把masterid相同的物料也同步更新（多组织原因）", "015095000003035", SubSystemType.MFG);
        }

        /// <summary>
        /// 初始化Action
        /// </summary>
        public override void InitializeStatement()
        {
            // Both builders read the same 'level' placeholder, so the SET value and the WHERE
            // filter always refer to one level.
            this.BuildActionFields();
            this.BuildActionTables();
        }

        /// <summary>
        /// 构建SQL语句
        /// </summary>
        protected virtual void BuildActionTables()
        {
            MasterTable.Name = TmpTableNameCollection["#ITEMS"];
            MasterTable.AliasName = "T1";
            // The EXISTS self-joins #ITEMS as T2 on FMASTERID. For example, if row A with master 7
            // already has FLOWESTCODE equal to level 3, row B with master 7 is set to 3 as well,
            // while rows of other masters are left alone.
            WhereCondition = string.Format(" WHERE EXISTS (SELECT 1 FROM {0} T2 WHERE T1.Fmasterid = T2.Fmasterid and T2.FLOWESTCODE={1}) ",
                TmpTableNameCollection["#ITEMS"], SqlVarItemCollection["level"].PlaceHolderName);
        }

        /// <summary>
        /// 构建SQL语句
        /// </summary>
        protected virtual void BuildActionFields()
        {
            // The value is the placeholder name rather than a literal number.
            Fields.Add(new SqlFieldItem()
            {
                Name = "FLOWESTCODE",
                Value = string.Format("{0}", SqlVarItemCollection["level"].PlaceHolderName)
            });
        }
    }
}
