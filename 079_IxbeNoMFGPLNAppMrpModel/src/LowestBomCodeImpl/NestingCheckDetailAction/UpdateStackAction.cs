/*
 * Generates one SQL script that walks the parent–child rows of #TMPBOM depth first, keeping the
 * current path in #STACK, and writes each nesting it finds into #RESULT under a numbered group.
 * GetUpdateStackSql assembles the script: a result insert, then a WHILE loop that repeats while
 * #TMPBOM still has rows, then a final cleanup of #RESULT. Inside the loop the protected builders
 * are emitted in a fixed order: push, read and delete the next edge, lower an in-degree, record a
 * repeated master or a repeated substitute group, push the child, then pop finished entries. They
 * communicate only through the shared SQL variables in SqlVarItemCollection and the temp tables in
 * TmpTableNameCollection, so their fragments work only when run in that order within one script.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper.SqlMeta;
using IxbeNo.MFG.App.SqlMetaImpl.SqlStatement;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.GenerateLowestCodeAction;
using IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckAction;

namespace IxbeNo.MFG.PLN.App.MrpModel.LowestBomCodeImpl.NestingCheckDetailAction
{
    /// <summary>
    /// Builds SQL text only; nothing is executed here, and each method returns a fragment that its
    /// caller appends.
    /// </summary>
    public class UpdateStackAction
    {
        /// <summary>
        /// Shared SQL variables looked up by key (whileExists, whileNotExists, stackCount,
        /// lastitem, lastmasterid, lastsubsgroup, nextitem, nextmasterid, nextbom, nextsubs,
        /// nextsubsgroup, stackflag, group, FLAG). PlaceHolderName is written where a value is read
        /// and VarName where a value is assigned. The collection must be set before
        /// GetUpdateStackSql, and it is handed on to every nested action.
        /// </summary>
        public SqlVarItemCollection SqlVarItemCollection { get; set; }

      /// <summary>
      /// Maps the logical keys "#TMPBOM", "#ITEMS", "#STACK", "#ITEMINDEGREE", "#SUBSTITUTE" and
      /// "#RESULT" to the table names written into the SQL. If a key is missing, the Dictionary
      /// indexer throws KeyNotFoundException while the script is being built.
      /// </summary>
      public Dictionary<string, string> TmpTableNameCollection { get; set; }

        #region --SUB

        /// <summary>
        /// Returns the whole traversal script. The outer WHILE keeps going only while #TMPBOM has
        /// rows, and the only statement here that removes #TMPBOM rows is the delete in
        /// GetNextItem, one consumed edge at a time.
        /// </summary>
        public string GetUpdateStackSql(Context ctx)
        {
            StringBuilder sSql = new StringBuilder();
            // The InsertResultAction fragment comes first, before any loop. It is configured with
            // the same variables and tables and with a group default of 0.
            sSql.AppendLine(new InsertResultAction(ctx)
            {
                SqlVarItemCollection = SqlVarItemCollection,
              TmpTableNameCollection = TmpTableNameCollection,
              GroupDefaulValue = 0
        }.ToSqlString());

            // whileExists is evaluated once over all of #TMPBOM, with an empty filter, so the
            // WHILE condition has a value on its first test. The same variable is reassigned at
            // the bottom of every pass.
            var evalTmpBomExists = new WhileOrIfConditionAction()
            {
              SqlVarItemCollection = SqlVarItemCollection,
              TmpTableNameCollection = TmpTableNameCollection,
              sVarname = "whileExists",
                sTableName = "#TMPBOM",
                sWhereCondition = ""
            };        

            sSql.AppendLine(evalTmpBomExists.GetVarEvalSql(ctx));


            // Each pass of this WHILE performs one step of the walk. The condition rereads
            // whileExists, whose last assignment in the body is the #TMPBOM test.
            sSql.AppendLine(new SqlWhileStatement(ctx, string.Format(" {0}>0 ", SqlVarItemCollection["whileExists"].PlaceHolderName),
           () =>
           {
               // The body is built as text: the two stack-state IFs, then the pop loop, then the
               // #TMPBOM re-test.
               var sbUpdateStack = new StringBuilder();

               // The two IF blocks are emitted one after the other, not as IF/ELSE. When
               // stackCount is 0, the first block pushes a root and raises stackCount to 1. The
               // second condition is then true, so the same pass goes straight on to that root's
               // first child. Example: stackCount 0 → PushStackFirst sets it to 1 → the <>0 block
               // runs immediately.
               sbUpdateStack.AppendLine(new SqlIfStatement(ctx, string.Format("{0}=0", SqlVarItemCollection["stackCount"].PlaceHolderName),
              () =>
              {
                  var sbPushFirst = new StringBuilder();
                  sbPushFirst.AppendLine(PushStackFirst(ctx));
                  return sbPushFirst.ToString();
              }).ToSqlString());

               // Runs while a path is open. GetNextItem fills the next* variables and
               // UpdateItemIndegree reads lastmasterid. Both must come before the checks that read
               // nextmasterid and nextsubsgroup, and before PushStackNext overwrites the last*
               // variables with the next* ones.
               sbUpdateStack.AppendLine(new SqlIfStatement(ctx, string.Format("{0}<>0", SqlVarItemCollection["stackCount"].PlaceHolderName),
              () =>
              {
                  var sb = new StringBuilder();
                  sb.AppendLine(GetNextItem(ctx));
                  sb.AppendLine(UpdateItemIndegree(ctx));
                  // whileExists is reused here to test for #STACK rows that already hold
                  // nextmasterid, that is, whether the child's master is already on the current
                  // path.
                  var evalStackExists = new WhileOrIfConditionAction()
                  {
                      SqlVarItemCollection = SqlVarItemCollection,
                    TmpTableNameCollection = TmpTableNameCollection,
                    sVarname = "whileExists",
                      sTableName = "#STACK",
                      sWhereCondition = string.Format("where Fmasterid ={0} ", SqlVarItemCollection["nextmasterid"].PlaceHolderName)
                  };

                  sb.AppendLine(evalStackExists.GetVarEvalSql(ctx));

                  // A master that repeats on the path is written out as one nesting group by
                  // FindBomNesting.
                  sb.AppendLine(new SqlIfStatement(ctx, string.Format("{0} >0 ", SqlVarItemCollection["whileExists"].PlaceHolderName),
                 () =>
                 {
                     var stepSb = new StringBuilder();
                     stepSb.AppendLine(FindBomNesting(ctx));

                     return stepSb.ToString();
                 }).ToSqlString());

                  // whileExists is overwritten again, now testing for #STACK rows that carry the
                  // child's substitute group. Groups -1 and 0 are excluded by the filter, so they
                  // never count as a match.
                  var evalStackHasSubs = new WhileOrIfConditionAction()
                  {
                      SqlVarItemCollection = SqlVarItemCollection,
                    TmpTableNameCollection = TmpTableNameCollection,
                    sVarname = "whileExists",
                      sTableName = "#STACK",
                      sWhereCondition = string.Format("where  Fsubsgroup={0} and Fsubsgroup<>-1 and Fsubsgroup<>0 ", SqlVarItemCollection["nextsubsgroup"].PlaceHolderName)
                  };

                  sb.AppendLine(evalStackHasSubs.GetVarEvalSql(ctx));

                  // whileNotExists repeats the master test from above so that it can be combined
                  // with the substitute-group result in one condition.
                  var evalStackNotExists = new WhileOrIfConditionAction()
                  {
                      SqlVarItemCollection = SqlVarItemCollection,
                    TmpTableNameCollection = TmpTableNameCollection,
                    sVarname = "whileNotExists",
                      sTableName = "#STACK",
                      sWhereCondition = string.Format("where Fmasterid ={0} ", SqlVarItemCollection["nextmasterid"].PlaceHolderName)
                  };

                  sb.AppendLine(evalStackNotExists.GetVarEvalSql(ctx));

                  // A substitute-group repeat is recorded only when the child's master is not
                  // already on the path. A master repeat in this pass has already been written by
                  // FindBomNesting, so one step cannot produce both kinds of group. Example:
                  // substitute group matches (whileExists 1) but master present (whileNotExists 1)
                  // → this block is skipped.
                  sb.AppendLine(new SqlIfStatement(ctx, string.Format("{0}>0 and {1}<=0", SqlVarItemCollection["whileExists"].PlaceHolderName, SqlVarItemCollection["whileNotExists"].PlaceHolderName),
                 () =>
                 {
                     var stepSb = new StringBuilder();
                     stepSb.AppendLine(FindLowestCodeNesting(ctx));

                     return stepSb.ToString();
                 }).ToSqlString());

                  // The child is pushed in every case, after the checks, even when a nesting was
                  // just recorded. It then becomes the current top for the next pass.
                  sb.AppendLine(PushStackNext(ctx));
                  return sb.ToString();

              }).ToSqlString());

               // After the step, whileNotExists is reassigned to test whether the top master
               // (lastmasterid) still has any #ITEMINDEGREE row with non-zero FINDEGREE.
               var evalItemIndegreeExists = new WhileOrIfConditionAction()
               {
                 SqlVarItemCollection = SqlVarItemCollection,
                 TmpTableNameCollection = TmpTableNameCollection,
                 sVarname = "whileNotExists",
                   sTableName = "#ITEMINDEGREE",
                   sWhereCondition = string.Format("where Fmasterid={0} AND FINDEGREE<>0 ", SqlVarItemCollection["lastmasterid"].PlaceHolderName)
               };
               sbUpdateStack.AppendLine(evalItemIndegreeExists.GetVarEvalSql(ctx));

               // Pops while the top master has no remaining in-degree and the stack is not empty;
               // stackCount<>0 ends the loop once the stack is drained. Example: path A,B,C where
               // C and B are both at in-degree 0 → two pops leave A on top, and A's non-zero
               // in-degree ends the loop.
               sbUpdateStack.AppendLine(new SqlWhileStatement(ctx, string.Format(" {0}<=0 AND {1}<>0 ",
                 SqlVarItemCollection["whileNotExists"].PlaceHolderName,
                 SqlVarItemCollection["stackCount"].PlaceHolderName),
              () =>
              {
                  // Each iteration removes exactly one stack row and then retests the new top.
                  var sb = new StringBuilder();
                  sb.AppendLine(PopStack(ctx));
                  // The test is rebuilt inside the body so that it reads the lastmasterid that
                  // PopStack has just reloaded from the new top entry.
                  evalItemIndegreeExists = new WhileOrIfConditionAction()
                  {
                      SqlVarItemCollection = SqlVarItemCollection,
                    TmpTableNameCollection = TmpTableNameCollection,
                    sVarname = "whileNotExists",
                      sTableName = "#ITEMINDEGREE",
                      sWhereCondition = string.Format("where Fmasterid={0} AND FINDEGREE<>0 ", SqlVarItemCollection["lastmasterid"].PlaceHolderName)
                  };
                  sb.AppendLine(evalItemIndegreeExists.GetVarEvalSql(ctx));
                  return sb.ToString();
              }).ToSqlString());

               // Re-evaluates whileExists over all of #TMPBOM for the outer WHILE. This must stay
               // the last assignment to whileExists in the body, because the loop condition reads
               // that variable.
               evalTmpBomExists = new WhileOrIfConditionAction()
               {
                 SqlVarItemCollection = SqlVarItemCollection,
                 TmpTableNameCollection = TmpTableNameCollection,
                 sVarname = "whileExists",
                   sTableName = "#TMPBOM",
                   sWhereCondition = ""
               };
               sbUpdateStack.AppendLine(evalTmpBomExists.GetVarEvalSql(ctx));

               return sbUpdateStack.ToString();
           }).ToSqlString());

            // The result cleanup runs once, after the walk has finished.
            sSql.AppendLine(GetSimpleNestingCheckResult(ctx));
            return sSql.ToString();

        }

        /// <summary>
        /// Starts a new path when the stack is empty. It increments stackCount, picks a parent from
        /// #TMPBOM by descending FfatherGroup, resolves its master through #ITEMS, and inserts it
        /// into #STACK with Fseq equal to the new stackCount.
        /// </summary>
        protected virtual string PushStackFirst(Context ctx)
        {
            var sSql = new StringBuilder();
            #region 计算=1
            // stackCount is raised before the insert so the pushed row gets Fseq = stackCount; on
            // an empty stack the first row gets Fseq 1.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["stackCount"].VarName,
                Value = string.Format("{0}+1", SqlVarItemCollection["stackCount"].PlaceHolderName)
            }.ToSqlString());
            #endregion

            // The same collection is cleared and refilled for each lookup; it holds #TMPBOM for
            // the next two selects.
            var sqlLinkTables = new SqlTableItemCollection();
            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TMPBOM"],
                IsMasterTable = true
            });
            #region 查找无底阶
            // lastitem and lastsubsgroup are read by two separate selects that share the
            // descending FfatherGroup ordering.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["lastitem"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                        new SqlFieldItem()
                        {
                            Name = "Ffatherm",
                            Alias = "FFatherM",
                            AllowNull=true
            }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = " order by FfatherGroup desc "
            }
            }.ToSqlString());
            #endregion
            #region 查找无底阶数量
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["lastsubsgroup"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                          new SqlFieldItem()
                        {
                            Name = "FfatherGroup",
                            Alias = "FFatherGroup",
                            AllowNull=true
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = " order by FfatherGroup desc"
                }
            }.ToSqlString());
            #endregion
            // The collection is switched to #ITEMS for the master-id lookup.
            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#ITEMS"],
                IsMasterTable = true
            });
            #region 查找无底阶masterid
            // lastmasterid is resolved through #ITEMS from the item chosen above, so this select
            // must follow the lastitem assignment.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["lastmasterid"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                        new SqlFieldItem()
                        {
                            Name = "Fmasterid",
                            Alias = "FmaseterId",
                            AllowNull=true
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format(" where Fitem={0} ", SqlVarItemCollection["lastitem"].VarName)
                }
            }.ToSqlString());
            #endregion

            // The root row is written without Fbom and Fsubs; only its item, master, substitute
            // group and stack position are stored.
            var sqlInsertFields = new SqlFieldItemCollection();
            #region 插入组
            sqlInsertFields.Clear();

            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fitem",
                Value = SqlVarItemCollection["lastitem"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fmasterid",
                Value = SqlVarItemCollection["lastmasterid"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubsgroup",
                Value = SqlVarItemCollection["lastsubsgroup"].PlaceHolderName
            });
            // Fseq is what PopStack and the nesting builders use to locate entries by position on
            // the path.
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fseq",
                Value = SqlVarItemCollection["stackCount"].PlaceHolderName
            });

            sSql.AppendLine(new SqlInsertValuesStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#STACK"]
                },
                Fields = sqlInsertFields
            }.ToSqlString());
            #endregion
            return sSql.ToString();

        }

        /// <summary>
        /// Reads one child edge of the current top (lastmasterid) from #TMPBOM and fills nextitem,
        /// nextmasterid, nextbom, nextsubs and nextsubsgroup. It then deletes that edge by its
        /// (FbomID, FsonM) key so the edge is not taken again.
        /// </summary>
        protected virtual string GetNextItem(Context ctx)
        {
            var sSql = new StringBuilder();

            var sqlLinkTables = new SqlTableItemCollection();
            var sqlFields = new SqlFieldItemCollection();

            sqlLinkTables.Clear();
            // #TMPBOM is joined to #ITEMS on the parent item so that edges can be filtered by the
            // parent's master id.
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TMPBOM"],
                AliasName = "T1",
                IsMasterTable = true
            });
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#ITEMS"],
                AliasName = "T2",
                JoinTypeString = " INNER JOIN ",
                JoinOnString = " ON T1.FfatherM=T2.FITEM "
            });

            #region 查找下一阶
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["nextitem"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                            new SqlFieldItem()
                        {
                            Name = "T1.FsonM",
                            Alias = "FsonM",
                            AllowNull=true
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format(" where T2.FMASTERID = {0} ", SqlVarItemCollection["lastmasterid"].PlaceHolderName)
                }
            }.ToSqlString());
            #endregion
            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#ITEMS"],
                IsMasterTable = true
            });
            #region 下一阶masterid
            // nextmasterid depends on nextitem, so this select must run after the FsonM select.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["nextmasterid"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                        new SqlFieldItem()
                        {
                            Name = "Fmasterid",
                            Alias = "FMaseterId",
                            AllowNull=true
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format(" where Fitem={0} ", SqlVarItemCollection["nextitem"].VarName)
                }
            }.ToSqlString());
            #endregion

            // The same join and the same lastmasterid filter are rebuilt for the BOM id and
            // substitute id reads.
            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TMPBOM"],
                AliasName = "T1",
                IsMasterTable = true
            });
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#ITEMS"],
                AliasName = "T2",
                JoinTypeString = " INNER JOIN ",
                JoinOnString = " ON T1.FfatherM=T2.FITEM "
            });
            #region 下一阶的bomid
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["nextbom"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                        new SqlFieldItem()
                        {
                            Name = "T1.FbomID",
                            Alias = "FbomId",
                            AllowNull=true
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format(" where T2.FMASTERID = {0} ", SqlVarItemCollection["lastmasterid"].PlaceHolderName)
                }
            }.ToSqlString());
            #endregion
            #region 下一阶的替代组
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["nextsubs"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                        new SqlFieldItem()
                        {
                            Name = "T1.FsubsId",
                            Alias = "FsubId",
                            AllowNull=true
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format(" where T2.FMASTERID = {0} ", SqlVarItemCollection["lastmasterid"].PlaceHolderName)
                }
            }.ToSqlString());
            #endregion

            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#TMPBOM"],
                IsMasterTable = true
            });
            #region 下一阶替代组
            // nextsubsgroup is read from the #TMPBOM row keyed by nextbom and nextitem, which is
            // the same key the delete below uses.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                VarName = SqlVarItemCollection["nextsubsgroup"].VarName,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection
                    {
                        new SqlFieldItem()
                        {
                            Name = "FsonGroup",
                            Alias = "FSonGroup",
                            AllowNull=true
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format("where  FbomID={0} and FsonM = {1}", SqlVarItemCollection["nextbom"].PlaceHolderName, SqlVarItemCollection["nextitem"].PlaceHolderName)
                }
            }.ToSqlString());
            #endregion

            #region 删除临时物料清单
            // sqlLinkTables.FirstOrDefault() is the plain #TMPBOM entry added just above. Removing
            // the row keyed by nextbom and nextitem shrinks #TMPBOM for the outer loop's test.
            sSql.AppendLine(new SqlDeleteStatement(ctx)
            {
                MasterTable = sqlLinkTables.FirstOrDefault(),
                WhereCondition = string.Format("where  FbomID={0} and FsonM = {1}", SqlVarItemCollection["nextbom"].PlaceHolderName, SqlVarItemCollection["nextitem"].PlaceHolderName)
            }.ToSqlString());
            #endregion
            return sSql.ToString();
        }

        /// <summary>
        /// Lowers the remaining in-degree by 1 for one #ITEMINDEGREE item under lastmasterid, the
        /// first Fitem whose FINDEGREE is still above 0. When none is above 0, the subquery yields
        /// nothing and no row changes. Example: FINDEGREE 2 → 1. The pop loop treats a master with
        /// no non-zero FINDEGREE as finished.
        /// </summary>
        protected virtual string UpdateItemIndegree(Context ctx)
        {
            var sSql = new StringBuilder();

            var sqlFields = new SqlFieldItemCollection();
            #region 物料入度-1
            sqlFields.Clear();
            sqlFields.Add(new SqlFieldItem()
            {
                Name = "FINDEGREE",
                Value = "FINDEGREE-1"
            });
            sSql.AppendLine(new SqlUpdateStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#ITEMINDEGREE"]
                },
                Fields = sqlFields,
                WhereCondition = string.Format(" where Fitem=(select top 1 Fitem from {0} where  FMASTERID = {1} and FINDEGREE>0) ",
                        TmpTableNameCollection["#ITEMINDEGREE"],
                        SqlVarItemCollection["lastmasterid"].PlaceHolderName)

            }.ToSqlString());
            #endregion

            return sSql.ToString();
        }

        /// <summary>
        /// Records a cycle in which the child's master already sits on the path. It writes the
        /// earlier stack entry for that master, every entry above it, and the closing child, all
        /// under the current group, and then raises group by 1.
        /// </summary>
        protected virtual string FindBomNesting(Context ctx)
        {
            var sSql = new StringBuilder();

            var sqlLinkTables = new SqlTableItemCollection();

            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#STACK"],
                IsMasterTable = true
            });
            #region 查找包含底阶
            // stackflag is the Fseq of the #STACK entry holding nextmasterid; the cycle runs from
            // that position to the top. Example: stack Fseq 1 A, 2 B, 3 C and next master B →
            // stackflag 2.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                VarName = SqlVarItemCollection["stackflag"].VarName,
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection()
                    {           
                        new SqlFieldItem
                        {
                            Name="Fseq",
                            Alias = "FSeq",
                            AllowNull= true,
                        }       
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format(" where Fmasterid ={0} order by Fseq desc ", SqlVarItemCollection["nextmasterid"].PlaceHolderName)
                }
            }.ToSqlString());
            #endregion

            // The starting entry is written with empty Fbom and Fsubs. In the example, row B gets
            // group g with a blank BOM and substitute.
            var sqlInsertFields = new SqlFieldItemCollection();
            #region 插入临时结果表
            sqlInsertFields.Clear();

            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "FgroupNo",
                Value = SqlVarItemCollection["group"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fitem",
                Value = "Fitem"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fmasterid",
                Value = "Fmasterid"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fbom",
                Value = "''"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubs",
                Value = "''"
            });

            // This statement copies only the single stack row at position stackflag.
            sSql.AppendLine(new SqlInsertSelectStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#RESULT"]
                },
                Fields = sqlInsertFields,
                LinkTables = sqlLinkTables,
                WhereCondition = string.Format(" where Fseq = {0} ", SqlVarItemCollection["stackflag"].PlaceHolderName)
            }.ToSqlString());

            // Entries above stackflag keep their own Fbom and Fsubs; in the example this copies C
            // at Fseq 3.
            sqlInsertFields.Clear();

            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "FgroupNo",
                Value = SqlVarItemCollection["group"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fitem",
                Value = "Fitem"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fmasterid",
                Value = "Fmasterid"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fbom",
                Value = "Fbom"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubs",
                Value = "Fsubs"
            });

            sSql.AppendLine(new SqlInsertSelectStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#RESULT"]
                },
                Fields = sqlInsertFields,
                LinkTables = sqlLinkTables,
                WhereCondition = string.Format(" where Fseq > {0} ", SqlVarItemCollection["stackflag"].PlaceHolderName)
            }.ToSqlString());


            // The closing edge comes from the next* variables, not from #STACK, because
            // PushStackNext has not pushed it yet. In the example, the child B row with nextbom
            // and nextsubs closes group g.
            sqlInsertFields.Clear();

            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "FgroupNo",
                Value = SqlVarItemCollection["group"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fitem",
                Value = SqlVarItemCollection["nextitem"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fmasterid",
                Value = SqlVarItemCollection["nextmasterid"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fbom",
                Value = SqlVarItemCollection["nextbom"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubs",
                Value = SqlVarItemCollection["nextsubs"].PlaceHolderName
            });

            sSql.AppendLine(new SqlInsertValuesStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#RESULT"]
                },
                Fields = sqlInsertFields
            }.ToSqlString());
            #endregion

            // group is raised after the three inserts, so all rows of this nesting share the old
            // value and the next nesting gets a new number.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["group"].VarName,
                Value = string.Format("{0}+1", SqlVarItemCollection["group"].PlaceHolderName)
            }.ToSqlString());

            return sSql.ToString();

        }

        /// <summary>
        /// Records a substitute group that repeats along the path when the child's master does not
        /// repeat. The rows come from #STACK and #SUBSTITUTE, and group is then raised by 1.
        /// </summary>
        protected virtual string FindLowestCodeNesting(Context ctx)
        {
            var sSql = new StringBuilder();

            var sqlLinkTables = new SqlTableItemCollection();
            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#STACK"],
                IsMasterTable = true
            });
            #region 查找包含底阶
            // stackflag is the Fseq of the stack entry whose Fsubsgroup equals nextsubsgroup.
            // Group -1 is excluded here, and the caller runs this only when the group is neither
            // -1 nor 0.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                VarName = SqlVarItemCollection["stackflag"].VarName,
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                SelectStatement = new SqlSelectStatement(ctx)
                {
                    Fields = new SqlFieldItemCollection()
                    {           
                        new SqlFieldItem
                        {
                            Name="Fseq",
                            Alias = "FSeq",
                            AllowNull= true,
                        }
                    },
                    LinkTables = sqlLinkTables,
                    WhereCondition = string.Format(" where Fsubsgroup={0} and Fsubsgroup<>-1 order by Fseq desc ", SqlVarItemCollection["nextsubsgroup"].PlaceHolderName)
                }
            }.ToSqlString());
            #endregion

            var sqlInsertFields = new SqlFieldItemCollection();
            #region 插入临时结果表
            sqlInsertFields.Clear();

            // For the starting entry, Fsubs takes each matching #SUBSTITUTE FSUBSID, so one stack
            // entry can yield several result rows.
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "FgroupNo",
                Value = SqlVarItemCollection["group"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fitem",
                Value = "t1.Fitem"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fmasterid",
                Value = "t1.Fmasterid"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fbom",
                Value = "''"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubs",
                Value = "t2.FSUBSID"
            });

            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#STACK"],
                AliasName="t1",
                IsMasterTable = true
            });
            // The join condition also requires t1.Fseq = stackflag, and this is what limits the
            // insert to the starting entry, since the statement has no WHERE.
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#SUBSTITUTE"],
                AliasName = "t2",
                IsMasterTable = false,
                JoinTypeString = "inner join",//关联关系   
                JoinOnString = string.Format("ON t2.FMATERIALID=t1.Fitem and t2.FGROUP=t1.Fsubsgroup AND t1.Fseq={0} ",
                        SqlVarItemCollection["stackflag"].PlaceHolderName)//关联条件   

            });
            sSql.AppendLine(new SqlInsertSelectStatement(ctx)
            {
                MasterTable = new SqlTableItem
                {
                    Name = TmpTableNameCollection["#RESULT"]
                },
                Fields = sqlInsertFields,
                LinkTables = sqlLinkTables
            }.ToSqlString());


            // Entries above stackflag are copied with their own Fbom and Fsubs, as in
            // FindBomNesting.
            sqlInsertFields.Clear();

            sqlInsertFields.Add(new SqlFieldItem()
            {
              Name = "FgroupNo",
              Value = SqlVarItemCollection["group"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
              Name = "Fitem",
              Value = "Fitem"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
              Name = "Fmasterid",
              Value = "Fmasterid"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
              Name = "Fbom",
              Value = "Fbom"
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
              Name = "Fsubs",
              Value = "Fsubs"
            });

            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#STACK"],
                IsMasterTable = true
            });
            sSql.AppendLine(new SqlInsertSelectStatement(ctx)
            {
              MasterTable = new SqlTableItem()
              {
                Name = TmpTableNameCollection["#RESULT"]
              },
              Fields = sqlInsertFields,
              LinkTables = sqlLinkTables,
              WhereCondition = string.Format(" where Fseq >{0} ", SqlVarItemCollection["stackflag"].PlaceHolderName)
            }.ToSqlString());


            sqlInsertFields.Clear();

            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "FgroupNo",
                Value = SqlVarItemCollection["group"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fitem",
                Value = SqlVarItemCollection["nextitem"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fmasterid",
                Value = SqlVarItemCollection["nextmasterid"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fbom",
                Value = SqlVarItemCollection["nextbom"].PlaceHolderName
            });
            // Here FSUBSID is the column of the #SUBSTITUTE table selected from below, not a
            // variable.
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubs",
                Value = "FSUBSID"
            });

            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#SUBSTITUTE"],
                IsMasterTable = true
            });
            // The child is written once for each #SUBSTITUTE row with FMATERIALID = nextitem and
            // FGROUP = nextsubsgroup. If none match, the child gets no closing row. Example: two
            // substitutes in group 5 for nextitem → two closing rows under group g.
            sSql.AppendLine(new SqlInsertSelectStatement(ctx)
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#RESULT"]
                },
                LinkTables = sqlLinkTables,
                Fields = sqlInsertFields,
                WhereCondition = string.Format(" where FMATERIALID={0} and FGROUP={1} ",
                        SqlVarItemCollection["nextitem"].PlaceHolderName,
                        SqlVarItemCollection["nextsubsgroup"].PlaceHolderName),
            }.ToSqlString());
            #endregion

            // As in FindBomNesting, group is raised only after all rows of this nesting have been
            // written.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["group"].VarName,
                Value = string.Format("{0}+1", SqlVarItemCollection["group"].PlaceHolderName)
            }.ToSqlString());

            return sSql.ToString();
        }

        /// <summary>
        /// Pushes the child read by GetNextItem onto #STACK at Fseq stackCount+1. It then makes the
        /// child the current top by copying the next* variables into lastitem, lastmasterid and
        /// lastsubsgroup.
        /// </summary>
        protected virtual string PushStackNext(Context ctx)
        {
            var sSql = new StringBuilder();

            var sqlLinkTables = new SqlTableItemCollection();
            #region 计算=1
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["stackCount"].VarName,
                Value = string.Format("{0}+1", SqlVarItemCollection["stackCount"].PlaceHolderName)
            }.ToSqlString());
            #endregion

            var sqlInsertFields = new SqlFieldItemCollection();

            #region 建组
            sqlInsertFields.Clear();

            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fitem",
                Value = SqlVarItemCollection["nextitem"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fmasterid",
                Value = SqlVarItemCollection["nextmasterid"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fbom",
                Value = SqlVarItemCollection["nextbom"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubs",
                Value = SqlVarItemCollection["nextsubs"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fsubsgroup",
                Value = SqlVarItemCollection["nextsubsgroup"].PlaceHolderName
            });
            sqlInsertFields.Add(new SqlFieldItem()
            {
                Name = "Fseq",
                Value = SqlVarItemCollection["stackCount"].PlaceHolderName
            });

            // Unlike the root push, this row also stores the child's Fbom and Fsubs; the nesting
            // builders later copy those values into #RESULT.
            sSql.AppendLine(new SqlInsertValuesStatement(ctx) 
            {
                MasterTable = new SqlTableItem()
                {
                    Name = TmpTableNameCollection["#STACK"]
                },
                Fields = sqlInsertFields
            }.ToSqlString());
            #endregion

            // These copies feed the next pass: GetNextItem, UpdateItemIndegree and the pop test
            // all read lastmasterid.
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["lastitem"].VarName,
                Value = string.Format("{0}", SqlVarItemCollection["nextitem"].PlaceHolderName)
            }.ToSqlString());
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["lastmasterid"].VarName,
                Value = string.Format("{0}", SqlVarItemCollection["nextmasterid"].PlaceHolderName)
            }.ToSqlString());
            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["lastsubsgroup"].VarName,
                Value = string.Format("{0}", SqlVarItemCollection["nextsubsgroup"].PlaceHolderName)
            }.ToSqlString());

            return sSql.ToString();

        }

        /// <summary>
        /// Removes the top #STACK row (Fseq = stackCount) and lowers stackCount. If any rows
        /// remain, it reloads lastitem and lastmasterid from the new top.
        /// </summary>
        protected virtual string PopStack(Context ctx)
        {
            var sSql = new StringBuilder();

            var sqlLinkTables = new SqlTableItemCollection();
            sqlLinkTables.Clear();
            sqlLinkTables.Add(new SqlTableItem()
            {
                Name = TmpTableNameCollection["#STACK"],
                AliasName = "T1",
                IsMasterTable = true
            });
            #region 弹栈

            // This delete is rendered to text before sqlLinkTables is refilled inside the IF
            // below, so it still targets #STACK aliased T1.
            sSql.AppendLine(new SqlDeleteStatement(ctx)
            {
                MasterTable = sqlLinkTables.FirstOrDefault(),
                WhereCondition = string.Format(" where T1.Fseq ={0} ", SqlVarItemCollection["stackCount"].PlaceHolderName)
            }.ToSqlString());

            sSql.AppendLine(new SqlVarEvalStatement(ctx)
            {
                SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
                VarName = SqlVarItemCollection["stackCount"].VarName,
                Value = string.Format("{0}-1", SqlVarItemCollection["stackCount"].PlaceHolderName)
            }.ToSqlString());
            // When the last row has been popped, stackCount is 0 and the IF is skipped. The pop
            // loop then stops on stackCount<>0, and the next pass starts a new root through
            // PushStackFirst. Example: stackCount 1 → delete Fseq 1 → 0 → no reload.
            sSql.AppendLine(new SqlIfStatement(ctx, string.Format("{0}>0", SqlVarItemCollection["stackCount"].PlaceHolderName),
              () =>
              {
                  var sb = new StringBuilder();
                  #region 更新上一阶
                  // This select still reads #STACK aliased T1; the collection is switched to
                  // #ITEMS only after this select has been built.
                  sb.AppendLine(new SqlVarEvalStatement(ctx)
                  {
                      SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                      VarName = SqlVarItemCollection["lastitem"].VarName,
                      SelectStatement = new SqlSelectStatement(ctx)
                      {
                          Fields = new SqlFieldItemCollection()
                            {
                                new SqlFieldItem()
                                {
                                    Name = "Fitem",
                                    Alias = "FItem",
                                    AllowNull=true
                                }
              
                        },
                          LinkTables = sqlLinkTables,
                          WhereCondition = string.Format(" where Fseq={0} ", SqlVarItemCollection["stackCount"].PlaceHolderName)
                      }
                  }.ToSqlString());

                  // Refilling the collection here changes its contents for the master-id lookup;
                  // the statements above are already text and are not affected.
                  sqlLinkTables.Clear();
                  sqlLinkTables.Add(new SqlTableItem()
                  {
                      Name = TmpTableNameCollection["#ITEMS"],
                      IsMasterTable = true
                  });
                  sb.AppendLine(new SqlVarEvalStatement(ctx)
                  {
                      SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
                      VarName = SqlVarItemCollection["lastmasterid"].VarName,
                      SelectStatement = new SqlSelectStatement(ctx)
                      {
                          Fields = new SqlFieldItemCollection()
                          {
                              new SqlFieldItem()
                              {
                                  Name = "Fmasterid",
                                  Alias = "FMasterId",
                                  AllowNull=true
                              }
              
                        },
                          LinkTables = sqlLinkTables,
                          WhereCondition = string.Format(" where Fitem={0} ", SqlVarItemCollection["lastitem"].VarName)
                      }
                  }.ToSqlString());
                  #endregion

                  return sb.ToString();
              }).ToSqlString());
            #endregion
            return sSql.ToString();
        }

        /// <summary>
        /// Sets FLAG to the number of #RESULT rows with a group above 0. Only when there is at
        /// least one such row does it delete the rows whose group is exactly 0; if no nesting was
        /// recorded, the group-0 rows stay.
        /// </summary>
        protected virtual string GetSimpleNestingCheckResult(Context ctx)
        {
          var sSql = new StringBuilder();

          // FLAG is preset to 1 before the count, and the COUNT select then assigns the counted
          // value.
          sSql.AppendLine(new SqlVarEvalStatement(ctx)
          {
            SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.MathFunc,
            VarName = SqlVarItemCollection["FLAG"].VarName,
            Value = "1"
          }.ToSqlString());


          var sqlLinkTables = new SqlTableItemCollection();
          #region 判断结果集
          sqlLinkTables.Clear();
          // The #RESULT entry added here is used by both the count and the delete below.
          sqlLinkTables.Add(new SqlTableItem()
          {
              Name = TmpTableNameCollection["#RESULT"],
              AliasName = "T1",
              IsMasterTable = true
          });
          sSql.AppendLine(new SqlVarEvalStatement(ctx)
          {
            SqlVarEvalType = SqlVarEvalStatement.Enu_SqlVarEvalType.Select,
            VarName = SqlVarItemCollection["FLAG"].VarName,
            SelectStatement = new SqlSelectStatement(ctx)
            {
                Fields = new SqlFieldItemCollection()
            {
                new SqlFieldItem
                {
                    Name="isnull(COUNT(1),0)",
                    Alias = "FCount",
                    AllowNull= true,
                }

            },
                LinkTables = sqlLinkTables,
                WhereCondition = " WHERE fgroupNo > 0"
            }
          }.ToSqlString());
          #endregion

          #region 如果结果集有值，删除代码组不大于0的记录
          // Example: #RESULT holding groups 0, 0, 1, 1 → FLAG 2 → both group-0 rows are deleted.
          // If it holds only group-0 rows → FLAG 0 → nothing is deleted.
          sSql.AppendLine(new SqlIfStatement(ctx, string.Format("{0}>0", SqlVarItemCollection["FLAG"].VarName),
          () =>
          {
            var sb = new StringBuilder();
            // sqlLinkTables.FirstOrDefault() is the #RESULT entry aliased T1 added above.
            sb.AppendLine(new SqlDeleteStatement(ctx)
            {
              MasterTable = sqlLinkTables.FirstOrDefault(),
              WhereCondition = " where fgroupNo =0 "
            }.ToSqlString());
            return sb.ToString();
          }).ToSqlString());
          #endregion

          return sSql.ToString();
        }
        #endregion
    }
}
