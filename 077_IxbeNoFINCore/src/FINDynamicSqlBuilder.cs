/*
 * Builds the SELECT list and the INNER JOIN FROM clause of a query from the field keys and entity
 * tables held by the base builder. BuildSQLSelectOrConst fills SQLSelect and SQLFields.
 * BuildSQLInnerFROM orders the selected tables and takes the first as the root. It then joins each
 * other table through JoinTable and adds the FROM text of complex fields in use.
 * joinedParentTables is shared by BuildSQLInnerFROM and the recursive JoinTable, and is cleared at
 * the start of each FROM build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
namespace IxbeNo.FIN.Core
{
    public class FINDynamicSqlBuilder : DynamicSqlBuilder
    {

        protected Dictionary<string, string> dictFieldNoAsName { get; set; }

        /// <summary>
        /// Parent entity tables that JoinTable added by recursion although they are not in
        /// SelectTables, so a parent shared by several sub tables is joined once per FROM build.
        /// </summary>
        private List<EntityTable> joinedParentTables = new List<EntityTable>();

        public FINDynamicSqlBuilder(Context context, QueryInfo queryInfo) : base(context, queryInfo) { }

        /// <summary>
        /// Writes two comma lists in the same order: SQLSelect with each field as
        /// GetSelectFieldName gives it, and SQLFields with the bare FieldName.
        /// </summary>
        protected virtual void BuildSQLSelectOrConst()
        {
            StringBuilder sbField = new StringBuilder();
            StringBuilder sbFieldNoAs = new StringBuilder();

            // Distinct drops repeated keys, and a key with no matching select field adds nothing
            // to either list.
            foreach (string strKey in this.SelectFieldKeys.Distinct())
            {
                SelectField field = base.QueryInfo.GetSelectField(strKey);
                if (field != null)
                {
                    sbField.Append(field.GetSelectFieldName()).Append(",");
                    sbFieldNoAs.Append(field.FieldName).Append(",");
                }
            }
            // Removes the trailing comma, so fields a and b give "a,b"; with no fields both lists
            // are empty strings.
            if (sbField.Length > 0)
            {
                sbField.Remove(sbField.Length - 1, 1);
                sbFieldNoAs.Remove(sbFieldNoAs.Length - 1, 1);
                
            }
            this.SQLSelect = sbField.ToString();
            this.SQLFields = sbFieldNoAs.ToString();
        }

        protected virtual void BuildSQLInnerFROM()
        {
            StringBuilder sbFrom = new StringBuilder();
            // With no selected tables, SQLFrom and the key names keep their earlier values.
            if (SelectTables.Count == 0)
            {
                return;
            }
            SelectTables = SelectTables.OrderBy(p => p.Seq).ToList();
            EntityTable firstTable = SelectTables[0];
            sbFrom.Append(firstTable.TableName).Append(" ").Append(firstTable.TableNameAs);
            // preTable is not reassigned in the loop, so every join that uses it compares against
            // the first table's primary key.
            EntityTable preTable = firstTable;
            // Entry key names are preferred, and the header key names are used when those are
            // blank or whitespace.
            pkFullname = string.IsNullOrWhiteSpace(firstTable.EntryPkFullFieldName) ? firstTable.PkFullFieldName : firstTable.EntryPkFullFieldName;
            _pkname = string.IsNullOrWhiteSpace(firstTable.EntryPkFieldName) ? firstTable.PkFieldName : firstTable.EntryPkFieldName;
            joinedParentTables.Clear();
            for (int seq = 1; seq < SelectTables.Count; seq++)
            {
                EntityTable table = SelectTables[seq];
                JoinTable(sbFrom, table, preTable);
            }

            // A complex field adds FROM text only if its entity table key is among the selected
            // tables and its key is in UsedFieldKeys, both compared ignoring case.
            var complexFields = this.QueryInfo.SelectFields
                .Where(p => SelectTables.FirstOrDefault(selecttable => StringUtils.EqualsIgnoreCase(selecttable.Key, p.EntityTable.Key)) != null && p is SelectComplexField && UsedFieldKeys.FirstOrDefault(strKey => StringUtils.EqualsIgnoreCase(strKey, p.Key)) != null).Select(p => (SelectComplexField)p);
            List<string> fromKeys = new List<string>();
            foreach (SelectComplexField complexField in complexFields)
            {
                sbFrom.Append(complexField.GetSQLFrom(Context, fromKeys));

            }
            SQLFrom = sbFrom.ToString();
        }
        /// <summary>
        /// Appends one INNER JOIN with its ON condition, picking the key pair by table kind: split,
        /// sub or plain.
        /// </summary>
        private void JoinTable(StringBuilder sbFrom, EntityTable table, EntityTable preTable)
        {
            if (table is SplitEntityTable)
            {
                sbFrom.AppendLine(string.Format(" {0} {1} {2} ", " INNER JOIN ", table.TableName, table.TableNameAs));
                sbFrom.Append(" ").Append(" ON ");
                SplitEntityTable splitEntryTable = (SplitEntityTable)table;
                // A split table joins on its entity's entry key when that entity is selected,
                // otherwise on the keys of preTable and itself.
                if (SelectTables.Contains(splitEntryTable.EntityTable))
                {
                    sbFrom.Append(string.Format(" ({0} = {1} ) ", splitEntryTable.EntityTable.EntryPkFullFieldName, splitEntryTable.EntryPkFullFieldName));
                }
                else
                {
                    sbFrom.Append(string.Format(" ({0} = {1} ) ", preTable.PkFullFieldName, table.PkFullFieldName));
                }
            }
            else if (table is SubEntityTable)
            {
                SubEntityTable subTable = (SubEntityTable)table;
                // A sub table needs its parent entity in the FROM, so an unselected parent is
                // joined first, once, by recursion.
                if (!SelectTables.Contains(subTable.EntityTable) && !joinedParentTables.Contains(subTable.EntityTable))
                {
                    joinedParentTables.Add(subTable.EntityTable);
                    JoinTable(sbFrom, subTable.EntityTable, preTable);
                }
                // The sub table joins its parent's entry key to its own key.
                sbFrom.AppendLine(string.Format(" {0} {1} {2} ", " INNER JOIN ", table.TableName, table.TableNameAs));
                sbFrom.Append(" ").Append(" ON ");
                sbFrom.Append(string.Format(" ({0} = {1} ) ", subTable.EntityTable.EntryPkFullFieldName, subTable.PkFullFieldName));
            }
            else
            {
                sbFrom.AppendLine(string.Format(" {0} {1} {2} ", " INNER JOIN ", table.TableName, table.TableNameAs));
                sbFrom.Append(" ").Append(" ON ");
                sbFrom.Append(string.Format(" ({0} = {1} ) ", preTable.PkFullFieldName, table.PkFullFieldName));
            }
        }
    }
}
