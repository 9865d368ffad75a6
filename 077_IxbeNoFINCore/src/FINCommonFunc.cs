/*
 * Collects stateless static helpers for finance bill plug-ins and services on the Kingdee BOS
 * platform. They read and trim bill entry data, classify payable, receivable and invoice form
 * keys, build SQL filter fragments and temporary key tables, split amounts across rows with
 * tail-difference correction, pair debit with credit amounts, and send mail or write logs. No
 * fields are shared. The only shared state is outside the class: the per-user "IV" cache region,
 * temporary tables made through DBServiceHelper, and the collections and dictionaries callers pass
 * in, several of which are changed in place. ProportionalityApportion runs through
 * ProportionalityApportionBase into AddDifferenceAmount, and ReplaceIgnoreCase serves
 * ConvertFilterFieldPoint.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Object.IV.GoldenTax;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// All members are static and no state is kept between calls. Some methods modify the entry
    /// collections, plan rows, dictionaries and limit items passed to them, as noted on each
    /// method.
    /// </summary>
    public static class FINCommonFunc
    {
        /// <summary>
        /// Returns true as soon as one row of the entity's collection has a non-blank value under
        /// fieldKeyProperty; an entity with no rows gives false. entityKey must name a collection
        /// property of the model's data object, because the result of the as cast is used without a
        /// null check.
        /// </summary>
        public static bool HasSourceBill(IBillView billView, string entityKey, string fieldKeyProperty)
        {
            DynamicObjectCollection entryRows = ((IDynamicFormModel)billView.Model).DataObject[entityKey] as DynamicObjectCollection;
            return entryRows.Any((DynamicObject c) => c[fieldKeyProperty] != null && !string.IsNullOrWhiteSpace(c[fieldKeyProperty].ToString()));
        }

        /// <summary>
        /// Treats the batch as created by a conversion when any entity carries a true
        /// "_Convert_IsNewEntity_" value. A null or empty array gives false.
        /// </summary>
        public static bool IsPush(ExtendedDataEntity[] dataEntitys)
        {
            bool result;
            if (dataEntitys == null || dataEntitys.Length == 0)
            {
                result = false;
            }
            else
            {
                // Convert.ToBoolean turns a null flag into false, so entities that never received
                // the flag do not count.
                result = dataEntitys.Any((ExtendedDataEntity c) => Convert.ToBoolean(c["_Convert_IsNewEntity_"]));
            }
            return result;
        }

        /// <summary>
        /// Copies the Digits value of the exchange-type object at the given row onto the display
        /// scale of the exchange-rate field editor at the same row. When the exchange type is empty
        /// nothing changes, so the rate keeps its earlier scale.
        /// </summary>
        public static void SetRateScale(IBillView view, string exchangeType, string exchangeRate, int row = 0)
        {
            DynamicObject exchangeTypeObject = ((IDynamicFormModel)view.Model).GetValue(exchangeType, row) as DynamicObject;
            short scale = 0;
            if (exchangeTypeObject != null)
            {
                scale = Convert.ToInt16(exchangeTypeObject["Digits"]);
                // The editor's ControlAppearance must be a DecimalFieldAppearance, otherwise the
                // cast throws InvalidCastException.
                DecimalFieldAppearance decimalFieldAppearance = (DecimalFieldAppearance)((IDynamicFormView)view).GetFieldEditor<FieldEditor>(exchangeRate, row).ControlAppearance;
                ((IDynamicFormView)view).StyleManager.SetScale(decimalFieldAppearance, scale);
            }
        }

        /// <summary>
        /// Wraps the four values in a new OperateResult. The defaults report success with
        /// MessageType.None, so a caller reporting a failure must pass successStatus false
        /// explicitly.
        /// </summary>
        public static OperateResult GetOperateResult(string name, string message, bool successStatus = true, MessageType messageType = MessageType.None)
        {
            return new OperateResult
            {
                Message = message,
                Name = name,
                SuccessStatus = successStatus,
                MessageType = messageType
            };
        }

        /// <summary>
        /// Removes empty rows from the end of the collection only. It walks upward from the last
        /// row and stops at the first row where any listed field holds a non-blank, non-zero value.
        /// For one field with rows 5, 0, null, the null and 0 rows are removed and the row with 5
        /// stays. An empty row lying between filled rows is never removed. Nothing happens when
        /// entry or fields is null or empty.
        /// </summary>
        public static void DeleteEntryNullRow(DynamicObjectCollection entry, string[] fields)
        {
            if (!(entry == null || entry.Count == 0 || fields == null || fields.Length == 0))
            {
                int rowCount = entry.Count;
                int fieldCount = fields.Length;
                // One buffer is reused for every row, and each pass overwrites all fieldCount
                // slots before the emptiness test.
                object[] values = new object[fieldCount];
                while (rowCount > 0)
                {
                    for (int i = 0; i < fieldCount; i++)
                    {
                        values[i] = entry[rowCount - 1][fields[i]];
                    }
                    if (!FINCommonFunc.IsNullOrEmpty(values))
                    {
                        break;
                    }
                    entry.Remove(entry[rowCount - 1]);
                    // Re-reading Count after Remove keeps rowCount one past the new last row, so
                    // the loop also ends cleanly when every row was empty and all are removed.
                    rowCount = entry.Count;
                }
            }
        }

        /// <summary>
        /// Replaces every case-insensitive occurrence of find. Matching runs on upper-invariant
        /// copies, but characters are copied from the original expression, so text outside the
        /// matches keeps its case. find must not be empty: its length divides the buffer estimate
        /// and advances the search index.
        /// </summary>
        public static string ReplaceIgnoreCase(string expression, string find, string replacement)
        {
            int outIndex = 0;
            int searchIndex = 0;
            int foundIndex = 0;
            string upperExpression = expression.ToUpperInvariant();
            string upperFind = find.ToUpperInvariant();
            // Upper bound on extra space: at most Length / find.Length matches, each adding
            // replacement.Length minus find.Length characters. For a 10-character expression, find
            // "ab" and replacement "xyz", growth is 5 * 1 = 5, so the buffer holds 15 characters.
            // A shorter replacement makes growth negative, and Math.Max then turns it into 0.
            int growth = expression.Length / find.Length * (replacement.Length - find.Length);
            char[] buffer = new char[expression.Length + Math.Max(0, growth)];
            // Each iteration copies the gap before the match, then the replacement, and jumps
            // searchIndex past the match. Matches therefore never overlap, and inserted
            // replacement text is never searched again.
            while ((foundIndex = upperExpression.IndexOf(upperFind, searchIndex)) != -1)
            {
                for (int i = searchIndex; i < foundIndex; i++)
                {
                    buffer[outIndex++] = expression[i];
                }
                for (int j = 0; j < replacement.Length; j++)
                {
                    buffer[outIndex++] = replacement[j];
                }
                searchIndex = foundIndex + find.Length;
            }
            string result;
            // searchIndex stays 0 only when nothing matched, since a match at index 0 still moves
            // it to find.Length. In that case the original string instance is returned untouched.
            if (searchIndex == 0)
            {
                result = expression;
            }
            else
            {
                // Copies the tail after the last match, then builds the string from only the
                // characters actually written, ignoring the unused end of the buffer.
                for (int k = searchIndex; k < expression.Length; k++)
                {
                    buffer[outIndex++] = expression[k];
                }
                result = new string(buffer, 0, outIndex);
            }
            return result;
        }

        /// <summary>
        /// True when every value is null, blank or numerically zero, and also for a null or empty
        /// array. Any non-blank value goes through Convert.ToDecimal for the zero test, so the
        /// fields checked through DeleteEntryNullRow are expected to hold values convertible to
        /// decimal.
        /// </summary>
        private static bool IsNullOrEmpty(object[] data)
        {
            bool result = true;
            if (data == null || data.Length == 0)
            {
                return result;
            }
            foreach (object value in data)
            {
                if (value != null && !string.IsNullOrEmpty(value.ToString()) && !string.IsNullOrWhiteSpace(value.ToString()) && Convert.ToDecimal(value) != 0m)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Formats a numeric value with exactly scale decimals and without group separators. A null
        /// or non-numeric input returns "0.00" whatever the scale.
        /// </summary>
        public static string GetAmountValueWithScale(object obj, short scale)
        {
            string result = "";
            if (obj == null)
            {
                return "0.00";
            }
            // With a comma as the culture's group separator, 1234.5 and scale 2 give "n2" output
            // "1,234.50", and removing the commas gives "1234.50".
            string format = "n" + scale.ToString();
            string value = obj.ToString();
            if (FINCommonFunc.IsNumeric(value))
            {
                result = decimal.Parse(value).ToString(format).Replace(",", "");
            }
            else
            {
                return "0.00";
            }
            return result;
        }

        /// <summary>
        /// Accepts an optional sign, digits, at most one dot and more digits, with every part
        /// optional. So "12", "-3.5", ".5" and "7." match, while "1,000", "1e3" or text containing
        /// spaces do not.
        /// </summary>
        public static bool IsNumeric(string value)
        {
            return Regex.IsMatch(value, "^[+-]?\\d*[.]?\\d*$");
        }

        /// <summary>
        /// Returns a filter fragment for a bill form key and an AP or AR fin type code. For the
        /// payable or receivable bill with code "0", only suppliers or customers whose
        /// FCorrespondOrgId.ID is above 0 are kept. For purchase or sales invoices, "0" keeps those
        /// whose ID is 0, and "1" yields "1 = 0", which matches no row. Any other combination
        /// returns an empty string, adding no condition.
        /// </summary>
        private static string GetAPARFilterString(string billFormKey, string apFinType, string arFinType)
        {
            string result = string.Empty;
            // Keys are compared after ToUpperInvariant, so "ap_payable" and "AP_PAYABLE" take the
            // same branch; billFormKey must not be null.
            switch (billFormKey.ToUpperInvariant())
            {
                case "AP_PAYABLE":
                    if (apFinType == "0")
                    {
                        result = " FSUPPLIERID.FCorrespondOrgId.ID >0 ";
                    }
                    break;
                case "IV_PURCHASEIC":
                case "IV_PURCHASEOC":
                    if (apFinType == "0")
                    {
                        result = " FSUPPLIERID.FCorrespondOrgId.ID = 0 ";
                    }
                    else if (apFinType == "1")
                    {
                        result = "  1 = 0 ";
                    }
                    break;
                case "AR_RECEIVABLE":
                    if (arFinType == "0")
                    {
                        result = " FCUSTOMERID.FCorrespondOrgId.ID >0 ";
                    }
                    break;
                case "IV_SALESOC":
                case "IV_SALESIC":
                    if (arFinType == "0")
                    {
                        result = " FCUSTOMERID.FCorrespondOrgId.ID = 0 ";
                    }
                    else if (arFinType == "1")
                    {
                        result = "  1 = 0 ";
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Case-insensitive test for the payable bill and the two purchase invoice form keys.
        /// billFormKey must not be null, because ToUpperInvariant is called on it before any
        /// comparison.
        /// </summary>
        public static bool IsAPorAPIV(string billFormKey)
        {
            string upperKey;
            bool result;
            if ((upperKey = billFormKey.ToUpperInvariant()) != null)
            {
                if (upperKey == "AP_PAYABLE" || upperKey == "IV_PURCHASEIC" || upperKey == "IV_PURCHASEOC")
                {
                    result = true;
                    return result;
                }
            }
            result = false;
            return result;
        }

        /// <summary>
        /// Recognises only the payable bill itself, not purchase invoices; EqualsIgnoreCase makes
        /// the test case-insensitive.
        /// </summary>
        public static bool IsAPBill(string billFormKey)
        {
            return billFormKey.EqualsIgnoreCase("AP_PAYABLE");
        }

        /// <summary>
        /// Recognises only the receivable bill itself, not sales invoices; case is ignored.
        /// </summary>
        public static bool IsARBill(string billFormKey)
        {
            return billFormKey.EqualsIgnoreCase("AR_RECEIVABLE");
        }

        /// <summary>
        /// Case-insensitive test for the receivable bill and the two sales invoice form keys; a
        /// null key throws from ToUpperInvariant.
        /// </summary>
        public static bool IsARorARIV(string billFormKey)
        {
            string upperKey;
            bool result;
            if ((upperKey = billFormKey.ToUpperInvariant()) != null)
            {
                if (upperKey == "AR_RECEIVABLE" || upperKey == "IV_SALESOC" || upperKey == "IV_SALESIC")
                {
                    result = true;
                    return result;
                }
            }
            result = false;
            return result;
        }

        /// <summary>
        /// Purchase invoice keys only, without the payable bill; a null key throws from
        /// ToUpperInvariant.
        /// </summary>
        public static bool IsAPIV(string billFormKey)
        {
            string upperKey;
            bool result;
            if ((upperKey = billFormKey.ToUpperInvariant()) != null)
            {
                if (upperKey == "IV_PURCHASEIC" || upperKey == "IV_PURCHASEOC")
                {
                    result = true;
                    return result;
                }
            }
            result = false;
            return result;
        }

        /// <summary>
        /// Sales invoice keys only, without the receivable bill; a null key throws from
        /// ToUpperInvariant.
        /// </summary>
        public static bool IsARIV(string billFormKey)
        {
            string upperKey;
            bool result;
            if ((upperKey = billFormKey.ToUpperInvariant()) != null)
            {
                if (upperKey == "IV_SALESOC" || upperKey == "IV_SALESIC")
                {
                    result = true;
                    return result;
                }
            }
            result = false;
            return result;
        }

        /// <summary>
        /// Rewrites the field name on the left of each condition so its dots become underscores: "
        /// FA.FB = 1 and FC &gt; 2" becomes " FA_FB = 1 and FC &gt; 2". The filter is split on AND
        /// and OR in three casings. The text before the first operator token is taken as the field,
        /// and that text, with brackets removed and trimmed, is replaced throughout the whole
        /// filter. A null or blank filter returns an empty string.
        /// </summary>
        public static string ConvertFilterFieldPoint(string filter)
        {
            string result;
            if (string.IsNullOrWhiteSpace(filter))
            {
                result = string.Empty;
            }
            else
            {
                // Splitting on these tokens leaves the field name as the first piece. String.Split
                // compares ordinally, so "Null" and "Like" must appear in exactly this casing to
                // act as separators.
                string[] operators = new string[]
                {
                    "<",
                    ">",
                    "=",
                    "<=",
                    "=>",
                    "<>",
                    "Null",
                    "Like"
                };
                // Only the three listed casings of AND and OR, each with surrounding spaces, break
                // the filter into conditions.
                string[] conditions = filter.Split(new string[]
                {
                    " AND ",
                    " And ",
                    " and ",
                    " OR ",
                    " Or ",
                    " or "
                }, StringSplitOptions.None);
                for (int i = 0; i < conditions.Length; i++)
                {
                    // IsNull( is removed in any casing. For "IsNull(T.F,0)=0" this leaves
                    // "T.F,0)=0", whose first piece "T.F,0)" turns into "T_F,0" after the dot and
                    // bracket handling below.
                    string expression = FINCommonFunc.ReplaceIgnoreCase(conditions[i], "IsNull(", "");
                    string[] parts = expression.Replace("IsNull(", "").Split(operators, StringSplitOptions.RemoveEmptyEntries);
                    string fieldName = parts[0].Replace('.', '_');
                    // The replacement uses plain Replace on the full filter, so every occurrence
                    // of the same text changes, including inside other conditions or literal
                    // values.
                    filter = filter.Replace(parts[0].Replace("(", "").Replace(")", "").Trim(), fieldName.Replace("(", "").Replace(")", "").Trim());
                }
                result = filter;
            }
            return result;
        }

        /// <summary>
        /// Creates a temporary table with one nvarchar(255) column and bulk-inserts every key from
        /// keyList. It returns an exists fragment, or with isNotExists a not exists fragment,
        /// comparing FTEMPKEY with the caller's fieldKey expression. The generated table name is
        /// also handed back through tableName. For fieldKey "T.FID" the fragment reads " exists
        /// (select 1 from &lt;table&gt; where FTEMPKEY =T.FID)", so fieldKey is inserted as raw
        /// SQL.
        /// </summary>
        public static string CreateFilterTempTable(Context ctx, out string tableName, IList<string> keyList, string fieldKey, bool isNotExists = false)
        {
            tableName = DBServiceHelper.CreateTemporaryTableName(ctx);
            string createSql = string.Format("create table {0}(FTEMPKEY nvarchar(255))", tableName);
            DataTable dataTable = new DataTable(tableName);
            DataColumn column = new DataColumn("FTEMPKEY", typeof(string));
            dataTable.Columns.Add(column);
            foreach (string key in keyList)
            {
                DataRow dataRow = dataTable.NewRow();
                dataRow["FTEMPKEY"] = key;
                dataTable.Rows.Add(dataRow);
            }
            // The create statement goes to BulkInserts together with the insert template; one
            // insert is bound per DataTable row through the @FTEMPKEY parameter.
            DBServiceHelper.BulkInserts(ctx, string.Format("Insert /*+append*/ into {0}(FTEMPKEY) values(@FTEMPKEY)", tableName), createSql, dataTable);
            string filter = string.Format(" exists (select 1 from {0} where FTEMPKEY ={1})", tableName, fieldKey);
            // The not variant only prefixes " not " and pads with spaces, so the fragment can be
            // joined to other conditions either way.
            filter = (isNotExists ? string.Format(" not {0} ", filter) : filter);
            return filter;
        }

        /// <summary>
        /// Stores each dictionary pair as one row of a new temporary table and returns its name.
        /// The value becomes FSOURCEBILLID, the key FGLVOUCHERID, and FSEQ counts up from 0 in
        /// enumeration order. Because the voucher id is the dictionary key, each voucher id appears
        /// once, while a source bill id may repeat.
        /// </summary>
        public static string CreateTempTable(Context ctx, Dictionary<int, long> sourceAndGlVoucher)
        {
            string tableName = DBServiceHelper.CreateTemporaryTableName(ctx);
            string createSql = string.Format("CREATE TABLE {0} (FSOURCEBILLID BIGINT,FGLVOUCHERID INT,FSEQ INT)", tableName);
            DataTable dataTable = new DataTable(tableName);
            dataTable.Columns.Add(new DataColumn("FSOURCEBILLID", typeof(long)));
            dataTable.Columns.Add(new DataColumn("FGLVOUCHERID", typeof(int)));
            dataTable.Columns.Add(new DataColumn("FSEQ", typeof(int)));
            int seq = 0;
            foreach (KeyValuePair<int, long> keyValuePair in sourceAndGlVoucher)
            {
                DataRow dataRow = dataTable.NewRow();
                dataRow["FSOURCEBILLID"] = keyValuePair.Value;
                dataRow["FGLVOUCHERID"] = keyValuePair.Key;
                dataRow["FSEQ"] = seq;
                dataTable.Rows.Add(dataRow);
                seq++;
            }
            DBServiceHelper.BulkInserts(ctx, string.Format("Insert /*+append*/ into {0}(FSOURCEBILLID,FGLVOUCHERID,FSEQ) values(@FSOURCEBILLID,@FGLVOUCHERID,@FSEQ)", tableName), createSql, dataTable);
            return tableName;
        }

        /// <summary>
        /// Packs a year and period into one sortable integer. Year 2024 with period 3 gives 202403,
        /// which sorts below 2024 period 12 (202412) and 2025 period 1 (202501). The ordering holds
        /// only for periods 0 to 99.
        /// </summary>
        public static int CompareYearPeriod(int year, int Period)
        {
            return year * 100 + Period;
        }

        /// <summary>
        /// Pushes rounding gaps between a bill's entry rows and its payment plan rows onto one plan
        /// row per group. Entry rows are grouped by the pay condition's method code and the
        /// FISGENERATEPLANBYCOSTITEM flag. Each group's totals are compared with the sums of the
        /// plan rows matching it, and the gaps are written into a chosen plan row in place. The
        /// bill must hold the entry collection, or the grouping throws.
        /// </summary>
        public static void AdjustAmountWhenDiff(ExtendedDataEntity bill, bool isAP)
        {
            // Property names are picked by isAP. Only the order entry id, plan material, plan
            // order number, plan entry id and payment method names differ between the two cases.
            string entryKey = isAP ? "AP_PAYABLEENTRY" : "AP_PAYABLEENTRY";
            string entryMaterialId_Prop = isAP ? "MATERIALID_Id" : "MATERIALID_Id";
            string entryOrderNumber_Prop = isAP ? "FORDERNUMBER" : "FORDERNUMBER";
            string entryOrderEntryId_Prop = isAP ? "FOrderEntryID" : "ORDERENTRYID";
            string entryAllAmount_Prop = isAP ? "ALLAMOUNT" : "ALLAMOUNT";
            string entryAllAmountFor_Prop = isAP ? "FALLAMOUNTFOR_D" : "FALLAMOUNTFOR_D";
            string planKey = isAP ? "AP_PAYABLEPLAN" : "AP_PAYABLEPLAN";
            string planMaterialId_Prop = isAP ? "FMATERIALID_P_Id" : "FMATERIALID_S_Id";
            string planOrderNumber_Prop = isAP ? "FPURCHASEORDERNO" : "ORDERBILLNO";
            string planEntryId_Prop = isAP ? "FPAYABLEENTRYID" : "FRECEIVABLEENTRYID";
            string planPayRate_Prop = isAP ? "FPAYRATE" : "FPAYRATE";
            string planPayAmountFor_Prop = isAP ? "PAYAMOUNTFOR" : "PAYAMOUNTFOR";
            string planPayAmount_Prop = isAP ? "PAYAMOUNT" : "PAYAMOUNT";
            string payCondition_Prop = isAP ? "PayConditon" : "PayConditon";
            string conditionMethod_Prop = isAP ? "FPAYMENTMETHOD" : "RECMETHOD";
            string priceQty_Prop = isAP ? "PriceQty" : "PriceQty";
            string planQty_Prop = "QTY_P";
            string costitem_Prop = isAP ? "FCOSTID_Id" : "FCOSTID_Id";
            DynamicObject payCondition = bill[payCondition_Prop] as DynamicObject;
            // A missing pay condition leaves the method empty, so only the cost-item flag can then
            // split the entries into several groups.
            string conditionMethod = (payCondition == null) ? "" : payCondition[conditionMethod_Prop].ToString();
            bool bycostid = bill["FISGENERATEPLANBYCOSTITEM"] != null && Convert.ToBoolean(bill["FISGENERATEPLANBYCOSTITEM"]);
            DynamicObjectCollection entryRows = bill[entryKey] as DynamicObjectCollection;
            // The group key grows with the method. Method "2" groups by order number and the first
            // preset base and text fields, and "3" adds material and order entry id. The cost-item
            // flag adds cost item, cost department and the preset fields. Parts not in use are
            // fixed at 0 or an empty string, so with neither method nor flag all entries form one
            // group.
            var entryGroups = (from result in entryRows.GroupBy((DynamicObject item) => new
            {
                materialId = (conditionMethod == "3") ? Convert.ToInt32(item[entryMaterialId_Prop]) : 0,
                orderNumber = (conditionMethod == "2" || conditionMethod == "3") ? (string.IsNullOrWhiteSpace(Convert.ToString(item[entryOrderNumber_Prop])) ? "" : Convert.ToString(item[entryOrderNumber_Prop])) : "",
                orderEntryId = (conditionMethod == "3") ? Convert.ToInt32(item[entryOrderEntryId_Prop]) : 0,
                costid = bycostid ? Convert.ToInt32(item[costitem_Prop]) : 0,
                presetBase1Id = (conditionMethod == "2" || conditionMethod == "3" || bycostid) ? Convert.ToInt64(item["FPRESETENTRYBASE1_Id"]) : 0L,
                prsesetText = (conditionMethod == "2" || conditionMethod == "3" || bycostid) ? Convert.ToString(item["FPRESETENTRYTEXT1"]).Trim() : "",
                costDepartMentId = bycostid ? Convert.ToInt64(item["FCOSTDEPARTMENTID_Id"]) : 0L
            })
            select new
            {
                // groupKey keeps the key so plan rows can be compared part by part below. The
                // three sums total ALLAMOUNT, FALLAMOUNTFOR_D and PriceQty over the group.
                groupKey = result.Key,
                allAmount = result.Sum((DynamicObject x) => Convert.ToDecimal(x[entryAllAmount_Prop])),
                allAmountFor = result.Sum((DynamicObject x) => Convert.ToDecimal(x[entryAllAmountFor_Prop])),
                allPriceQty = result.Sum((DynamicObject x) => Convert.ToDecimal(x[priceQty_Prop]))
            }).ToList();
            // Without a plan collection there is nothing to adjust, and the groups built above are
            // simply discarded.
            DynamicObjectCollection planRows = bill[planKey] as DynamicObjectCollection;
            if (planRows == null)
            {
                return;
            }
            // Each group rescans all plan rows with fresh sums, so a plan row that matches several
            // groups is counted in each of them.
            foreach (var entryGroup in entryGroups)
            {
                decimal payRateSum = 0m;
                int lastRowIndex = 0;
                decimal payAmountSum = 0m;
                decimal planQtySum = 0m;
                decimal lastPayAmount = 0m;
                decimal rowPayAmount = 0m;
                decimal rowPayAmountFor = 0m;
                decimal rowPlanQty = 0m;
                decimal payAmountForSum = 0m;
                decimal lastPayAmountFor = 0m;
                decimal lastPlanQty = 0m;
                decimal amountForDiff = 0m;
                decimal amountDiff = 0m;
                decimal qtyDiff = 0m;
                int planMaterialId = 0;
                string planOrderNumber = "";
                int planEntryId = 0;
                long planCostId = 0L;
                decimal rateDiff = 0m;
                decimal lastPayRate = 0m;
                long planPresetBase1Id = 0L;
                string planPresetText = "";
                long planCostDepartmentId = 0L;
                int i = 0;
                for (; i < planRows.Count; i++)
                {
                    planMaterialId = Convert.ToInt32(planRows[i][planMaterialId_Prop]);
                    planOrderNumber = (string.IsNullOrWhiteSpace(Convert.ToString(planRows[i][planOrderNumber_Prop])) ? "" : Convert.ToString(planRows[i][planOrderNumber_Prop]));
                    planEntryId = Convert.ToInt32(planRows[i][planEntryId_Prop]);
                    planCostId = Convert.ToInt64(planRows[i]["FCOSTID_P_Id"]);
                    planPresetBase1Id = Convert.ToInt64(planRows[i]["FPRESETENTRYBASE_P1_Id"]);
                    planCostDepartmentId = Convert.ToInt64(planRows[i]["FCOSTDEPARTMENTID_P_Id"]);
                    planPresetText = Convert.ToString(planRows[i]["FPRESETENTRYTEXT_P1"]).Trim();
                    // The three nested tests apply only the criteria that built the group key.
                    // Method "3" needs material, order number, order entry id and preset fields to
                    // equal the group's, and "2" needs order number and preset fields. The
                    // cost-item flag needs cost item, cost department and preset fields. A test
                    // whose switch is off lets every row through.
                    if (conditionMethod != "3" || (planMaterialId == entryGroup.groupKey.materialId && planOrderNumber == entryGroup.groupKey.orderNumber && planEntryId == entryGroup.groupKey.orderEntryId && planPresetBase1Id == entryGroup.groupKey.presetBase1Id && planPresetText == entryGroup.groupKey.prsesetText))
                    {
                        if (conditionMethod != "2" || (planOrderNumber == entryGroup.groupKey.orderNumber && planPresetBase1Id == entryGroup.groupKey.presetBase1Id && planPresetText == entryGroup.groupKey.prsesetText))
                        {
                            if (!bycostid || (planCostId == entryGroup.groupKey.costid && planCostDepartmentId == entryGroup.groupKey.costDepartMentId && planPresetBase1Id == entryGroup.groupKey.presetBase1Id && planPresetText == entryGroup.groupKey.prsesetText))
                            {
                                payRateSum += Convert.ToDecimal(planRows[i][planPayRate_Prop]);
                                rowPayAmount = Convert.ToDecimal(planRows[i][planPayAmount_Prop]);
                                rowPayAmountFor = Convert.ToDecimal(planRows[i][planPayAmountFor_Prop]);
                                rowPlanQty = Convert.ToDecimal(planRows[i][planQty_Prop]);
                                planQtySum += rowPlanQty;
                                payAmountSum += rowPayAmount;
                                payAmountForSum += rowPayAmountFor;
                                // The row that absorbs the gap is row 0 when row 0 matches,
                                // otherwise the last matching row with a non-zero PAYAMOUNT.
                                // lastRowIndex starts at 0, so when no matching row qualifies the
                                // adjustment still lands on row 0.
                                if (i == 0)
                                {
                                    lastRowIndex = i;
                                    lastPayAmount = rowPayAmount;
                                    lastPayAmountFor = rowPayAmountFor;
                                    lastPlanQty = rowPlanQty;
                                    lastPayRate = Convert.ToDecimal(planRows[i][planPayRate_Prop]);
                                }
                                else
                                {
                                    if (rowPayAmount != 0m)
                                    {
                                        lastRowIndex = i;
                                        lastPayAmount = rowPayAmount;
                                        lastPayAmountFor = rowPayAmountFor;
                                        lastPlanQty = rowPlanQty;
                                        lastPayRate = Convert.ToDecimal(planRows[i][planPayRate_Prop]);
                                    }
                                }
                            }
                        }
                    }
                }
                // After the loop i equals planRows.Count, so this skips only an empty plan
                // collection. A group whose plan rows all failed to match still reaches the checks
                // below with zero sums.
                if (!(i == 0 && payRateSum == 0m))
                {
                    // Worked case: rates 50 + 50 = 100, an entry total of 100.00 and plan amounts
                    // 33.33 + 66.66 = 99.99 give amountDiff 0.01. The chosen row becomes 66.67,
                    // and the plan then adds up to the entry total.
                    amountDiff = entryGroup.allAmount - payAmountSum;
                    amountForDiff = entryGroup.allAmountFor - payAmountForSum;
                    rateDiff = 100m - payRateSum;
                    if (payRateSum == 100m && amountDiff != 0m)
                    {
                        planRows[lastRowIndex][planPayAmount_Prop] = lastPayAmount + amountDiff;
                    }
                    if (payRateSum == 100m && amountForDiff != 0m)
                    {
                        planRows[lastRowIndex][planPayAmountFor_Prop] = lastPayAmountFor + amountForDiff;
                    }
                    // When the FOR amounts already agree but the rates miss 100, the missing rate
                    // goes to the chosen row. For example, three rates of 33.33 sum to 99.99, so
                    // that row's rate becomes 33.34.
                    if (payRateSum != 100m && entryGroup.allAmountFor == payAmountForSum && payAmountForSum != 0m)
                    {
                        planRows[lastRowIndex][planPayRate_Prop] = lastPayRate + rateDiff;
                    }
                    // Quantities are reconciled only for method "3", against the group's PriceQty
                    // total. This happens only when the plan holds some quantity and the rates
                    // reach exactly 100.
                    if (planQtySum != 0m && conditionMethod == "3")
                    {
                        qtyDiff = entryGroup.allPriceQty - planQtySum;
                        if (payRateSum == 100m && qtyDiff != 0m)
                        {
                            planRows[lastRowIndex][planQty_Prop] = lastPlanQty + qtyDiff;
                        }
                    }
                    // For every other method, the chosen row's QTY_P is set to 0 instead of being
                    // reconciled.
                    if (conditionMethod != "3")
                    {
                        planRows[lastRowIndex][planQty_Prop] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a number only when RegexUtil.IsNumber passes and the text is exactly 11
        /// characters long. A null phoneNumber throws, because ToString is called on it.
        /// </summary>
        public static bool CheckPhoneNumber(string phoneNumber)
        {
            bool isInvalid = !RegexUtil.IsNumber(phoneNumber.ToString()) || phoneNumber.ToString().Length != 11;
            return !isInvalid;
        }

        /// <summary>
        /// Reads a GTCache entry from the "IV" region of the current database under the key
        /// suffixed with "_" and the user id, so each user has separate entries. The stored object
        /// is returned only while its endTime is later than the system time from TimeServiceHelper.
        /// A missing entry, an entry of another type, or an expired one yields null.
        /// </summary>
        public static object GetCache(Context ctx, string key)
        {
            key = string.Format("{0}_{1}", key, ctx.UserId);
            GTCache gtcache = CacheUtil.GetCache(ctx.DBId, "IV", key) as GTCache;
            bool isExpired = gtcache == null || gtcache.endTime <= TimeServiceHelper.GetSystemDateTime(ctx);
            object result;
            if (isExpired)
            {
                result = null;
            }
            else
            {
                result = gtcache.cacheObj;
            }
            return result;
        }

        /// <summary>
        /// Stores cacheObj with its own endTime under the same per-user key GetCache builds, so key
        /// "abc" for user 100 becomes "abc_100". The region entry itself lives 12 hours. An endTime
        /// further off than that can be lost earlier, and a nearer endTime is enforced by GetCache.
        /// </summary>
        public static void SetCache(Context ctx, string key, object cacheObj, DateTime endTime)
        {
            key = string.Format("{0}_{1}", key, ctx.UserId);
            GTCache cache = new GTCache(cacheObj, endTime);
            CacheUtil.SetCache(ctx.DBId, "IV", key, cache, new TimeSpan(12, 0, 0));
        }

        /// <summary>
        /// Sends mail through the current user's BAS_MAILACCOUNTSETTING record. The first record
        /// found supplies the sender address, user name and password, plus the SMTP server, port
        /// and SSL flag. The result starts with SuccessStatus false and becomes true only after
        /// MailUtils.Sendmail returns. Exceptions raised while sending become the result message
        /// instead of propagating; errors while loading the settings are not caught here.
        /// </summary>
        public static OperateResult SendMail(Context ctx, string title, string mailContent, Dictionary<string, Stream> files, List<string> toList)
        {
            OperateResult operateResult = new OperateResult
            {
                SuccessStatus = false
            };
            List<SelectorItemInfo> selectorItems = new List<SelectorItemInfo>();
            selectorItems.Add(new SelectorItemInfo("FSENDMAILSERVER"));
            selectorItems.Add(new SelectorItemInfo("FEmailAddress"));
            selectorItems.Add(new SelectorItemInfo("FUserName"));
            selectorItems.Add(new SelectorItemInfo("FPassword"));
            OQLFilter oqlFilter = new OQLFilter();
            OQLFilterHeadEntityItem headEntityItem = new OQLFilterHeadEntityItem();
            // The filter is built from the numeric user id of the context, selecting only that
            // user's mail setting.
            headEntityItem.FilterString = string.Format("FUSERID ={0} ", ctx.UserId);
            oqlFilter.Add(headEntityItem);
            DynamicObject[] mailSettings = BusinessDataServiceHelper.Load(ctx, "BAS_MAILACCOUNTSETTING", selectorItems, oqlFilter);
            OperateResult result;
            // With no setting for the user, the method returns at once with a localized message
            // asking for the mail server to be set up.
            if (mailSettings.Count<DynamicObject>() == 0)
            {
                operateResult.Message = ResManager.LoadKDString("请设置当前用户的邮件发送服务器地址！", "002014030028321", SubSystemType.BOS, new object[0]);
                result = operateResult;
            }
            else
            {
                string fromAddress = Convert.ToString(mailSettings[0]["FEmailAddress"]);
                string userName = Convert.ToString(mailSettings[0]["FUserName"]);
                // A stored password is passed through DoProclaimText before use; an empty value is
                // passed on as an empty string.
                string password = ObjectUtils.IsNullOrEmptyOrWhiteSpace(mailSettings[0]["FPassword"]) ? "" : FINCommonFunc.DoProclaimText(mailSettings[0]["FPassword"].ToString());
                DynamicObject mailServerObject = (DynamicObject)mailSettings[0]["FSendMailServer"];
                string mailServer = Convert.ToString(mailServerObject["FMailServer"]);
                int port = Convert.ToInt32(mailServerObject["FSMTPPort"]);
                bool isEnableSsl = Convert.ToBoolean(mailServerObject["FSSL"]);
                try
                {
                    MailUtils.Sendmail(fromAddress, null, toList, title, mailContent, mailServer, port, isEnableSsl, files, userName, password);
                    operateResult.Message = ResManager.LoadKDString("发送成功！", "002014030024532", SubSystemType.BOS, new object[0]);
                    operateResult.SuccessStatus = true;
                }
                catch (SmtpFailedRecipientsException ex)
                {
                    // Catches run from most to least specific. SmtpFailedRecipientsException
                    // derives from SmtpFailedRecipientException, which derives from SmtpException,
                    // so this order keeps each message reachable.
                    operateResult.Message = string.Format(ResManager.LoadKDString("该消息可能不会被发送到一个或多个收件人。错误消息：{0}", "002014030024533", SubSystemType.BOS, new object[0]), ex.Message);
                }
                catch (SmtpFailedRecipientException recipientEx)
                {
                    operateResult.Message = string.Format(ResManager.LoadKDString("发送到收件人错误。错误消息：{0}", "002014030024534", SubSystemType.BOS, new object[0]), recipientEx.Message);
                }
                catch (SmtpException smtpEx)
                {
                    operateResult.Message = string.Format(ResManager.LoadKDString("发送服务器或端口号设置不正确。错误消息：{0}", "002014030024535", SubSystemType.BOS, new object[0]), smtpEx.Message);
                }
                catch (Exception sendEx)
                {
                    operateResult.Message = sendEx.Message;
                }
                result = operateResult;
            }
            return result;
        }

        /// <summary>
        /// Same contract as SendMail, but the sender and SMTP details come from
        /// SendMailServiceHelper's EmailMessageInfo for the user, and attachments are file paths
        /// rather than streams. A server log entry is written before sending and another after it.
        /// The second entry appears only when Sendmail returns normally.
        /// </summary>
        public static OperateResult SendMail2(Context ctx, string title, string mailContent, List<string> files, List<string> toList)
        {
            OperateResult operateResult = new OperateResult
            {
                SuccessStatus = false
            };
            EmailMessageInfo infoByUserId = SendMailServiceHelper.GetEmailMessageInfoByUserId(ctx, ctx.UserId);
            OperateResult result;
            // Missing info or a blank SmtpHost ends early with the same localized setup message
            // that SendMail uses.
            if (infoByUserId == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(infoByUserId.SmtpHost))
            {
                operateResult.Message = ResManager.LoadKDString("请设置当前用户的邮件发送服务器地址！", "002014030028321", SubSystemType.BOS, new object[0]);
                result = operateResult;
            }
            else
            {
                try
                {
                    // The helper's object is filled in place with recipients, subject, body and
                    // attachments. These assignments sit inside the try, so any failure they raise
                    // also becomes the result message.
                    infoByUserId.To = toList;
                    infoByUserId.Subject = title;
                    infoByUserId.Body = mailContent;
                    infoByUserId.Attachments = files;
                    FINCommonFunc.WriteLog(ctx, ResManager.LoadKDString("发送邮件", "003227000038276", SubSystemType.FIN, new object[0]), string.Empty, string.Empty, string.Concat(new object[]
                    {
                        "Start:",
                        infoByUserId.From,
                        " ",
                        infoByUserId.To
                    }));
                    MailUtils.Sendmail(infoByUserId);
                    operateResult.Message = ResManager.LoadKDString("发送成功！", "002014030024532", SubSystemType.BOS, new object[0]);
                    operateResult.SuccessStatus = true;
                    FINCommonFunc.WriteLog(ctx, ResManager.LoadKDString("发送邮件", "003227000038276", SubSystemType.FIN, new object[0]), string.Empty, string.Empty, string.Concat(new object[]
                    {
                        "End:",
                        infoByUserId.From,
                        " ",
                        infoByUserId.To
                    }));
                }
                catch (SmtpFailedRecipientsException ex)
                {
                    operateResult.Message = string.Format(ResManager.LoadKDString("该消息可能不会被发送到一个或多个收件人。错误消息：{0}", "002014030024533", SubSystemType.BOS, new object[0]), ex.Message);
                }
                catch (SmtpFailedRecipientException recipientEx)
                {
                    operateResult.Message = string.Format(ResManager.LoadKDString("发送到收件人错误。错误消息：{0}", "002014030024534", SubSystemType.BOS, new object[0]), recipientEx.Message);
                }
                catch (SmtpException smtpEx)
                {
                    operateResult.Message = string.Format(ResManager.LoadKDString("发送服务器或端口号设置不正确。错误消息：{0}", "002014030024535", SubSystemType.BOS, new object[0]), smtpEx.Message);
                }
                catch (Exception sendEx)
                {
                    operateResult.Message = sendEx.Message;
                }
                result = operateResult;
            }
            return result;
        }

        /// <summary>
        /// Writes one business log entry marked as server environment. The form id goes into
        /// ObjectTypeId, and the other values go into their matching fields, through
        /// LogServiceHelper.
        /// </summary>
        public static void WriteLog(Context ctx, string strOperateName, string strFormId, string strSubSystemId, string strDesc)
        {
            LogObject logObject = new LogObject();
            logObject.Environment = OperatingEnvironment.Server;
            logObject.OperateName = strOperateName;
            logObject.ObjectTypeId = strFormId;
            logObject.SubSystemId = strSubSystemId;
            logObject.Description = strDesc;
            LogServiceHelper.WriteLog(ctx, logObject);
        }

        /// <summary>
        /// Turns the stored password text back into plain text by moving nibbles between bytes. The
        /// text is read as UTF-16 big-endian, so each character is two bytes. Two input characters
        /// produce one output character, and the result is read back as UTF-16 big-endian. An empty
        /// value is returned unchanged.
        /// </summary>
        public static string DoProclaimText(string CipherText)
        {
            bool isEmpty = StringUtils.IsEmpty(CipherText);
            string result;
            if (isEmpty)
            {
                result = CipherText;
            }
            else
            {
                byte[] cipherBytes = Encoding.BigEndianUnicode.GetBytes(CipherText);
                int length = cipherBytes.Length;
                byte[] plainBytes = new byte[length / 2];
                // Each step reads four bytes, two characters, so the text needs an even number of
                // characters. Only the low byte of each character, at i+1 and i+3, is used; the
                // high bytes are ignored.
                for (int i = 0; i < length; i += 4)
                {
                    byte first = cipherBytes[i + 1];
                    byte second = cipherBytes[i + 3];
                    int firstLow = (first & 15) << 4;
                    int firstHigh = first & 240;
                    int secondLow = second & 15;
                    int secondHigh = (second & 240) >> 4;
                    // Output byte one takes the first low byte's low nibble as its high half and
                    // the second low byte's high nibble as its low half. Output byte two takes the
                    // first byte's high nibble and the second byte's low nibble, both left in
                    // place.
                    plainBytes[i / 2] = Convert.ToByte(firstLow | secondHigh);
                    plainBytes[i / 2 + 1] = Convert.ToByte(firstHigh | secondLow);
                }
                result = Encoding.BigEndianUnicode.GetString(plainBytes, 0, plainBytes.Length);
            }
            return result;
        }

        /// <summary>
        /// Shorthand for ProportionalityApportionBase with no used-amount field and allowOverLimit
        /// false, so each row's share is capped at its own amount.
        /// </summary>
        public static void ProportionalityApportion(IEnumerable<DynamicObject> data, decimal allNeedAmount, int amountDigits, BOSEnums.Enu_RoundType roundType, string entryIDKey, string amountKey, Action<long, decimal> outFunc)
        {
            FINCommonFunc.ProportionalityApportionBase(data, allNeedAmount, amountDigits, roundType, entryIDKey, amountKey, null, outFunc, false);
        }

        /// <summary>
        /// Splits allNeedAmount over the rows in proportion to their amountKey values, rounding
        /// each share to amountDigits with roundType. The rounding gap is corrected through
        /// AddDifferenceAmount, and each entry id is reported with its final share through outFunc.
        /// When the amounts sum to zero, outFunc is never called. Entry ids must be unique, since
        /// they key a Dictionary and a repeat throws ArgumentException.
        /// </summary>
        public static void ProportionalityApportionBase(IEnumerable<DynamicObject> data, decimal allNeedAmount, int amountDigits, BOSEnums.Enu_RoundType roundType, string entryIDKey, string amountKey, string usedAmountKey, Action<long, decimal> outFunc, bool allowOverLimit)
        {
            decimal dataSumAmount = data.Sum((DynamicObject d) => Convert.ToDecimal(d[amountKey]));
            if (!(dataSumAmount == 0m))
            {
                decimal apportionAmount = 0m;
                List<Tuple<Tuple<decimal, decimal>, DynamicObject>> positiveOtherData = new List<Tuple<Tuple<decimal, decimal>, DynamicObject>>();
                List<Tuple<Tuple<decimal, decimal>, DynamicObject>> negativeOtherData = new List<Tuple<Tuple<decimal, decimal>, DynamicObject>>();
                // Holds each entry's first-pass share, the fallback value for rows that the gap
                // correction leaves alone.
                Dictionary<long, decimal> dataRESET = new Dictionary<long, decimal>();
                foreach (DynamicObject dynamicObject in data)
                {
                    long entryId = Convert.ToInt64(dynamicObject[entryIDKey]);
                    decimal usedAmount = string.IsNullOrEmpty(usedAmountKey) ? 0m : Convert.ToDecimal(dynamicObject[usedAmountKey]);
                    decimal amount = Convert.ToDecimal(dynamicObject[amountKey]);
                    decimal ratio = amount / dataSumAmount;
                    // Example with amounts 1, 1 and 1, a need of 1 and two digits: each ratio is
                    // 1/3. With a round-to-nearest type each share becomes 0.33, which totals 0.99
                    // and leaves a gap of 0.01 for AddDifferenceAmount.
                    decimal shareAmount = FieldFormatterUtil.MathRound(allNeedAmount * ratio, roundType, amountDigits);
                    // Without allowOverLimit a share is capped at the row's own amount by absolute
                    // value: with amount 5 and a computed share of 8, the share becomes 5.
                    shareAmount = (allowOverLimit ? shareAmount : ((Math.Abs(amount) > Math.Abs(shareAmount)) ? shareAmount : amount));
                    decimal occupiedAmount = shareAmount + usedAmount;
                    decimal remainAmount = amount - occupiedAmount;
                    // Both lists hold the same rows with the pair reversed: (remaining, occupied)
                    // in the positive list and (occupied, remaining) in the negative one. The same
                    // comparer therefore sees a different value first depending on which list is
                    // sorted.
                    positiveOtherData.Add(new Tuple<Tuple<decimal, decimal>, DynamicObject>(new Tuple<decimal, decimal>(remainAmount, occupiedAmount), dynamicObject));
                    negativeOtherData.Add(new Tuple<Tuple<decimal, decimal>, DynamicObject>(new Tuple<decimal, decimal>(occupiedAmount, remainAmount), dynamicObject));
                    dataRESET.Add(entryId, shareAmount);
                    apportionAmount += shareAmount;
                }
                decimal differenceAmount = allNeedAmount - apportionAmount;
                // isSurplusAmount is true when the gap has the same sign as the need, meaning the
                // rounded shares fall short: a need of 1 and 0.99 apportioned give a gap of 0.01
                // and true. A zero gap with a positive need gives false, and AddDifferenceAmount
                // then leaves every row unchanged.
                bool isSurplusAmount = allNeedAmount > 0m == differenceAmount > 0m;
                ApportionAmountComparer comparer = new ApportionAmountComparer(allNeedAmount > 0m);
                if (isSurplusAmount)
                {
                    positiveOtherData.Sort(comparer);
                }
                else
                {
                    negativeOtherData.Sort(comparer);
                }
                // Rows given a new value by AddDifferenceAmount override their rounded share;
                // every other row is reported with its first-pass share.
                Dictionary<long, decimal> adjustedAmounts = FINCommonFunc.AddDifferenceAmount(isSurplusAmount ? positiveOtherData : negativeOtherData, differenceAmount, isSurplusAmount, entryIDKey, amountKey, usedAmountKey, allowOverLimit);
                foreach (KeyValuePair<long, decimal> keyValuePair in dataRESET)
                {
                    if (adjustedAmounts.ContainsKey(keyValuePair.Key))
                    {
                        outFunc(keyValuePair.Key, adjustedAmounts[keyValuePair.Key]);
                    }
                    else
                    {
                        outFunc(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the sorted rows and moves the remaining gap onto them one by one until it reaches
        /// zero. Only the rows it touched are returned, with their new shares. baseAmount rebuilds
        /// the row's first-pass share from the stored pair. Since remaining equals amount minus
        /// share minus used, both amount - remaining - used and occupied - used come back to the
        /// share.
        /// </summary>
        private static Dictionary<long, decimal> AddDifferenceAmount(List<Tuple<Tuple<decimal, decimal>, DynamicObject>> otherData, decimal differenceAmount, bool isSurplusAmount, string entryIDKey, string amountKey, string usedAmountKey, bool allowOverLimit)
        {
            Dictionary<long, decimal> dictionary = new Dictionary<long, decimal>();
            foreach (Tuple<Tuple<decimal, decimal>, DynamicObject> tuple in otherData)
            {
                if (differenceAmount == 0m)
                {
                    break;
                }
                decimal amount = Convert.ToDecimal(tuple.Item2[amountKey]);
                decimal usedAmount = string.IsNullOrEmpty(usedAmountKey) ? 0m : Convert.ToDecimal(tuple.Item2[usedAmountKey]);
                decimal baseAmount = isSurplusAmount ? (amount - tuple.Item1.Item1 - usedAmount) : (tuple.Item1.Item1 - usedAmount);
                decimal value = 0m;
                // For a positive row the new share is share plus gap, floored at 0 and, without
                // allowOverLimit, capped at the row amount. Non-positive rows mirror this with the
                // signs reversed. In the 1, 1, 1 example the first row gets 0.33 + 0.01 = 0.34,
                // and the gap drops to 0.
                if (amount > 0m)
                {
                    if (allowOverLimit || amount >= baseAmount + differenceAmount)
                    {
                        if (baseAmount + differenceAmount >= 0m)
                        {
                            value = baseAmount + differenceAmount;
                        }
                        else
                        {
                            value = 0m;
                        }
                    }
                    else
                    {
                        value = amount;
                    }
                }
                else
                {
                    if (allowOverLimit || amount <= baseAmount + differenceAmount)
                    {
                        if (baseAmount + differenceAmount <= 0m)
                        {
                            value = baseAmount + differenceAmount;
                        }
                        else
                        {
                            value = 0m;
                        }
                    }
                    else
                    {
                        value = amount;
                    }
                }
                dictionary.Add(Convert.ToInt64(tuple.Item2[entryIDKey]), value);
                // The gap shrinks only by what this row actually absorbed, so a capped or floored
                // row passes the rest on to the next row.
                differenceAmount -= value - baseAmount;
            }
            // A leftover of 0.01 or more after all rows raises an exception whose localized
            // message names the unplaced difference; smaller residues are ignored.
            if (Math.Abs(differenceAmount) >= 0.01m)
            {
                throw new Exception(string.Format(ResManager.LoadKDString("尾差{0}没有可以分摊的对象", "003182030033078", SubSystemType.FIN, new object[0]), differenceAmount));
            }
            return dictionary;
        }

        /// <summary>
        /// Orders match records for invoice entries. Records whose entry value is zero or more come
        /// first by ascending MatchQty, followed by records with a negative entry value by
        /// descending MatchQty. The entry value is the join field when the entry row has that
        /// property, otherwise the sum of MatchQty over that entry's records. Records whose entry
        /// id is not among these invoice entries are left out of the result.
        /// </summary>
        public static List<JoinBillMatch> SortMatchBillEntrys(DynamicObject[] DataEntitys, List<JoinBillMatch> matchBillEntrys, BusinessInfo businessInfo, string joinFieldKey, out bool isRedToBlue)
        {
            Dictionary<long, decimal> ivEntryInfo = new Dictionary<long, decimal>();
            List<long> redKeys = new List<long>();
            Field field = businessInfo.GetField(joinFieldKey);
            string sourceTypeKey = "";
            foreach (DynamicObject dataEntity in DataEntitys)
            {
                string formId = Convert.ToString(dataEntity["FFormId"]);
                // Form ids are tested with Contains against a comma-joined list, which is a
                // substring test. Sales invoice forms read their source type from SRCBILLTYPEID
                // and purchase invoice forms from SOURCETYPE; any other form is skipped.
                if ("IV_SALESIC,IV_SALESOC,IV_SALEEXINV,IV_SALEEXVATIN".Contains(formId))
                {
                    sourceTypeKey = "SRCBILLTYPEID";
                }
                else
                {
                    if (!"IV_PURCHASEOC,IV_PURCHASEIC,IV_PUREXVATIN,IV_PUREXPINV".Contains(formId))
                    {
                        continue;
                    }
                    sourceTypeKey = "SOURCETYPE";
                }
                // The entry collection is located through the join field's entity, so every data
                // entity is read with the same entry name.
                DynamicObjectCollection entryRows = dataEntity[field.Entity.EntryName] as DynamicObjectCollection;
                if (entryRows != null && entryRows.Count > 0)
                {
                    foreach (DynamicObject entry in entryRows)
                    {
                        if (entry.DynamicObjectType.Properties.Contains(field.PropertyName))
                        {
                            ivEntryInfo.AddWithoutExists(Convert.ToInt64(entry["Id"]), Convert.ToDecimal(entry[field.PropertyName]));
                        }
                        else
                        {
                            decimal matchQty = matchBillEntrys.Where((JoinBillMatch r) => r.EntryId == Convert.ToInt64(entry["Id"])).Select((JoinBillMatch r) => r.MatchQty).Sum();
                            ivEntryInfo.AddWithoutExists(Convert.ToInt64(entry["Id"]), Convert.ToDecimal(matchQty));
                        }
                        // An entry whose source type is itself one of the invoice forms is
                        // recorded in redKeys; only whether any such entry exists matters below.
                        if (entry.DynamicObjectType.Properties.Contains(sourceTypeKey) && "IV_SALESIC,IV_SALESOC,IV_SALEEXINV,IV_SALEEXVATIN,IV_PURCHASEOC,IV_PURCHASEIC,IV_PUREXVATIN,IV_PUREXPINV".Contains(Convert.ToString(entry[sourceTypeKey])))
                        {
                            redKeys.Add(Convert.ToInt64(entry["Id"]));
                        }
                    }
                }
            }
            List<JoinBillMatch> list = matchBillEntrys.Where((JoinBillMatch r) => ivEntryInfo.Keys.Contains(r.EntryId) && ivEntryInfo[r.EntryId] >= 0m).OrderBy((JoinBillMatch r) => r.MatchQty).ToList<JoinBillMatch>();
            List<JoinBillMatch> negativeMatches = matchBillEntrys.Where((JoinBillMatch r) => ivEntryInfo.Keys.Contains(r.EntryId) && ivEntryInfo[r.EntryId] < 0m).OrderByDescending((JoinBillMatch r) => r.MatchQty).ToList<JoinBillMatch>();
            list.AddRange(negativeMatches);
            int positiveCount = negativeMatches.Count((JoinBillMatch r) => r.MatchQty > 0m);
            // isRedToBlue is set when at least one negative-valued entry has a positive MatchQty
            // and at least one entry was sourced from an invoice form.
            isRedToBlue = (positiveCount > 0 && redKeys.Count > 0);
            return list;
        }

        /// <summary>
        /// Reads the CN_FBillIsPost parameter of CN_SystemParameter for the organisation. A missing
        /// or blank value counts as true; otherwise only the text "1" gives true.
        /// </summary>
        public static bool GetSysParaIsPostByOrg(Context ctx, long payorgId)
        {
            object paramter = SystemParameterServiceHelper.GetParamter(ctx, payorgId, 0L, "CN_SystemParameter", SystemParaKeyConst.CN_FBillIsPost, 0L);
            bool isPost = ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramter) || paramter.ToString().Equals("1");
            return isPost;
        }

        /// <summary>
        /// Loads one full data object by primary key, typed from the form's metadata, which is
        /// fetched again on every call.
        /// </summary>
        public static DynamicObject GetDynamicObject(Context ctx, object pkId, string strFormId)
        {
            FormMetadata formMetaData = MetaDataServiceHelper.GetFormMetaData(ctx, strFormId);
            return BusinessDataServiceHelper.LoadSingle(ctx, pkId, formMetaData.BusinessInfo.GetDynamicObjectType(), null);
        }

        /// <summary>
        /// Looks up a base data record by id through the cache loader, using the object type that
        /// the base data field refers to. Id 0 and an id with no record both yield null.
        /// </summary>
        public static DynamicObject GetDynamicObjectByFieldID(Context ctx, long baseDataId, BaseDataField filed)
        {
            DynamicObject result;
            if (baseDataId == 0L)
            {
                result = null;
            }
            else
            {
                DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(ctx, new object[]
                {
                    baseDataId
                }, filed.RefFormDynamicObjectType);
                if (array.Count<DynamicObject>() > 0)
                {
                    result = array[0];
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the first record of formid whose numberKey column equals numberValue, through the
        /// cache loader. Single quotes in the value are doubled before it enters the filter text,
        /// so A'B becomes 'A''B'; numberKey is inserted as written. An empty number or key returns
        /// null without a query.
        /// </summary>
        public static DynamicObject GetDynamicObjectByNumber(Context ctx, string formid, string numberKey, string numberValue, BaseDataField filed)
        {
            DynamicObject result;
            if (numberValue.IsNullOrEmpty() || numberKey.IsNullOrEmpty())
            {
                result = null;
            }
            else
            {
                QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
                queryBuilderParemeter.FormId = formid;
                queryBuilderParemeter.FilterClauseWihtKey = string.Format(" {0}= '{1}'", numberKey, numberValue.Replace("'", "''"));
                DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(ctx, filed.RefFormDynamicObjectType, queryBuilderParemeter);
                if (array.Count<DynamicObject>() > 0)
                {
                    result = array[0];
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Same cached lookup as GetDynamicObjectByFieldID, but the base data field is found by key
        /// in busInfo. The key must name a BaseDataField, since the result of the as cast is
        /// dereferenced.
        /// </summary>
        public static DynamicObject GetDynamicObjectByFieldKey(Context ctx, long baseDataId, string filedKey, BusinessInfo busInfo)
        {
            DynamicObject result;
            if (baseDataId == 0L)
            {
                result = null;
            }
            else
            {
                BaseDataField baseDataField = busInfo.GetField(filedKey) as BaseDataField;
                DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(ctx, new object[]
                {
                    baseDataId
                }, baseDataField.RefFormDynamicObjectType);
                if (array.Count<DynamicObject>() > 0)
                {
                    result = array[0];
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// String-id form of the lookup by field key: a null, empty or blank id returns null before
        /// any field or cache access.
        /// </summary>
        public static DynamicObject GetDynamicObjectByFieldKey(Context ctx, string baseDataId, string filedKey, BusinessInfo busInfo)
        {
            DynamicObject result;
            if (baseDataId.IsNullOrEmptyOrWhiteSpace())
            {
                result = null;
            }
            else
            {
                BaseDataField baseDataField = busInfo.GetField(filedKey) as BaseDataField;
                DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(ctx, new object[]
                {
                    baseDataId
                }, baseDataField.RefFormDynamicObjectType);
                if (array.Count<DynamicObject>() > 0)
                {
                    result = array[0];
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// String-id form of the lookup by field: a null, empty or blank id returns null; otherwise
        /// the first cached record or null.
        /// </summary>
        public static DynamicObject GetDynamicObjectByFieldID(Context ctx, string baseDataId, BaseDataField filed)
        {
            DynamicObject result;
            if (baseDataId.IsNullOrEmptyOrWhiteSpace())
            {
                result = null;
            }
            else
            {
                DynamicObject[] array = BusinessDataServiceHelper.LoadFromCache(ctx, new object[]
                {
                    baseDataId
                }, filed.RefFormDynamicObjectType);
                if (array.Count<DynamicObject>() > 0)
                {
                    result = array[0];
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Loads several full data objects at once by their primary keys, typed from the form's
        /// metadata.
        /// </summary>
        public static DynamicObject[] GetDynamicObjectArr(Context ctx, object[] pkIds, string strFormId)
        {
            FormMetadata formMetaData = MetaDataServiceHelper.GetFormMetaData(ctx, strFormId);
            return BusinessDataServiceHelper.Load(ctx, pkIds, formMetaData.BusinessInfo.GetDynamicObjectType());
        }

        /// <summary>
        /// Resolves the entity by key from the view's business info and returns the model's data
        /// object for that entity.
        /// </summary>
        public static DynamicObjectCollection GetDynamicObjects(IBillView billView, string entityKey)
        {
            Entity entity = ((IDynamicFormView)billView).BusinessInfo.GetEntity(entityKey);
            return ((IDynamicFormModel)billView.Model).GetEntityDataObject(entity);
        }

        /// <summary>
        /// Reads the account table id of an account book; the book id travels as a typed Int64 SQL
        /// parameter rather than being spliced into the statement.
        /// </summary>
        public static int GetAcctTableIdByBookId(Context ctx, long lngBookId)
        {
            string sql = "SELECT FACCTTABLEID FROM T_BD_ACCOUNTBOOK WHERE FBOOKID=@FBOOKID";
            SqlParam param = new SqlParam("@FBOOKID", KDDbType.Int64, lngBookId);
            return DBServiceHelper.ExecuteScalar<int>(ctx, sql, 0, new SqlParam[]
            {
                param
            });
        }

        /// <summary>
        /// Reads the SendAudit parameter of CN_SystemParameter for the organisation. Null gives
        /// false, and any other value must be a boxed bool for the cast to succeed.
        /// </summary>
        public static bool GetSendSMSForAudit(Context ctx, long orgID)
        {
            bool result = false;
            object paramter = SystemParameterServiceHelper.GetParamter(ctx, orgID, 0L, "CN_SystemParameter", "SendAudit", 0L);
            if (paramter != null)
            {
                result = (bool)paramter;
            }
            return result;
        }

        /// <summary>
        /// Runs the SMS validation for the view. When the callback receives true, it clears bCancel
        /// and triggers the view's Audit operation. A failed validation shows the returned text as
        /// a notice. The method returns bCancel as it stands when DoSMSValidate returns, which is
        /// true unless the callback has already run with true.
        /// </summary>
        public static bool SendSMSFuncForAudit(IDynamicFormView View, string funTitle, Context ctxt)
        {
            bool bCancel = true;
            string text = string.Empty;
            bool flag = SMSServiceHelper.DoSMSValidate(ctxt, View, funTitle, ref text, delegate (FormResult result)
            {
                if (!(result.ReturnData == null))
                {
                    bCancel = !(bool)result.ReturnData;
                    if (!bCancel)
                    {
                        View.InvokeFormOperation("Audit");
                    }
                }
            });
            if (!flag)
            {
                View.ShowErrMessage(text, "", MessageBoxType.Notice);
            }
            return bCancel;
        }

        /// <summary>
        /// Parses the value's text as decimal and rounds it; null or unparsable text gives 0. A
        /// keepNum outside 0 to 28, the range Math.Round accepts, falls back to 2.
        /// </summary>
        public static decimal SubDecimalValue(object obj, int keepNum = 2)
        {
            decimal result = 0m;
            decimal returnValue;
            if (obj == null)
            {
                returnValue = 0m;
            }
            else
            {
                decimal value = 0m;
                decimal.TryParse(obj.ToString(), out value);
                int digits = (keepNum < 0 || keepNum > 28) ? 2 : keepNum;
                // Math.Round without a mode uses banker's rounding, so with two digits 2.345
                // becomes 2.34 and 2.355 becomes 2.36.
                result = Math.Round(value, digits);
                returnValue = result;
            }
            return returnValue;
        }

        /// <summary>
        /// For every asset owning at least one of the given FALTERID values, returns the smallest
        /// FALTERID among all that asset's cards in T_FA_CARD, one value per asset. A null or empty
        /// list is returned exactly as passed.
        /// </summary>
        public static List<string> GetMinFalterId(Context ctx, List<string> lstFaterId)
        {
            List<string> result;
            if (lstFaterId != null && lstFaterId.Count<string>() > 0)
            {
                List<string> list = new List<string>();
                // Each id is converted to long before it is joined into the IN list. A non-numeric
                // id therefore throws FormatException, and only digits reach the SQL text.
                string sql = string.Format(" SELECT MIN(FALTERID) FALTERID FROM T_FA_CARD T0 WHERE  EXISTS (SELECT 1 FROM T_FA_CARD T1 WHERE T1.FALTERID IN({0}) AND T0.FASSETID=T1.FASSETID) GROUP BY  T0.FASSETID", string.Join(",", lstFaterId.Select((string id) => Convert.ToInt64(id))));
                using (IDataReader dataReader = DBServiceHelper.ExecuteReader(ctx, sql))
                {
                    while (dataReader.Read())
                    {
                        list.Add(Convert.ToString(dataReader["FALTERID"]));
                    }
                    dataReader.Close();
                }
                result = list;
            }
            else
            {
                result = lstFaterId;
            }
            return result;
        }

        /// <summary>
        /// Base-data variant of the contact-unit filter with empty type column and alias, so the
        /// result is never wrapped in the type condition.
        /// </summary>
        public static string GetReportAuthorizedBaseDataFilterSql(Context ctx, List<BaseDataTempTable> baseDataTempTableList, string baseDataFormId, string baseDataFieldName, string baseDataTableAlias)
        {
            return FINCommonFunc.GetReportAuthorizedContactUnitFilterSql(ctx, baseDataTempTableList, baseDataFormId, baseDataFieldName, baseDataTableAlias, "", "");
        }

        /// <summary>
        /// Builds an AND EXISTS fragment restricting alias.field to the keys in the permission temp
        /// table registered for baseDataFormId, with the form id compared ignoring case. When no
        /// such table exists, it returns a single space, which adds no restriction.
        /// </summary>
        public static string GetReportAuthorizedContactUnitFilterSql(Context ctx, List<BaseDataTempTable> baseDataTempTableList, string baseDataFormId, string baseDataFieldName, string baseDataTableAlias, string contactUnitTypeFieldName, string contactUnitTypeTableAlias)
        {
            string filterSql = " ";
            BaseDataTempTable baseDataTempTable = (baseDataTempTableList == null) ? null : baseDataTempTableList.FirstOrDefault((BaseDataTempTable item) => item.BaseDataFormId.EqualsIgnoreCase(baseDataFormId));
            if (baseDataTempTable != null)
            {
                filterSql = string.Format(" AND EXISTS (SELECT 1 FROM {0} WHERE {0}.{1} = {2}.{3}) ", new object[]
                {
                    baseDataTempTable.TempTable,
                    baseDataTempTable.PKFieldName,
                    baseDataTableAlias,
                    baseDataFieldName
                });
                // Supplier, customer and organisation data get the wider check only when the AR
                // GetPermissionSwitch profile value is "1". Other forms get it whenever their
                // strategy type is 2 and the master key, key and head table names are all present.
                string permissionSwitch = FINCommonFunc.GetParamterFromSystemprofile(ctx, "AR", "GetPermissionSwitch").Trim();
                if ((baseDataFormId != "BD_Supplier" && baseDataFormId != "BD_Customer" && baseDataFormId != "ORG_Organizations") || permissionSwitch == "1")
                {
                    FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(ctx, baseDataFormId, true);
                    if (formMetadata != null && formMetadata.BusinessInfo.GetForm().StrategyType == 2)
                    {
                        string masterPKFieldName = formMetadata.BusinessInfo.GetForm().MasterPKFieldName;
                        string pkFieldName = formMetadata.BusinessInfo.GetForm().PkFieldName;
                        string tableName = formMetadata.BusinessInfo.GetEntity("FBillHead").TableName;
                        if (!masterPKFieldName.IsNullOrEmptyOrWhiteSpace() && !pkFieldName.IsNullOrEmptyOrWhiteSpace() && !tableName.IsNullOrEmptyOrWhiteSpace())
                        {
                            // The wider check joins the head table twice on the master key column.
                            // A record then passes when any record sharing its master id is in the
                            // temp table, not only when the record itself is.
                            filterSql = string.Format(" \r\nAND EXISTS (\r\n    SELECT 1 FROM {0} PermissionTemp1 \r\n    INNER JOIN {1} PermissionTemp2 ON PermissionTemp1.{2} = PermissionTemp2.{3}\r\n    INNER JOIN {1} PermissionTemp3 ON PermissionTemp2.{4} = PermissionTemp3.{4}\r\n    WHERE PermissionTemp3.{3} = {5}.{6}\r\n) ", new object[]
                            {
                                baseDataTempTable.TempTable,
                                tableName,
                                baseDataTempTable.PKFieldName,
                                pkFieldName,
                                masterPKFieldName,
                                baseDataTableAlias,
                                baseDataFieldName
                            });
                        }
                    }
                }
                if (!contactUnitTypeTableAlias.IsNullOrEmptyOrWhiteSpace() && !contactUnitTypeFieldName.IsNullOrEmptyOrWhiteSpace())
                {
                    // With a type column given, the restriction applies only to rows whose type
                    // equals baseDataFormId, and rows of any other type pass. The result has the
                    // form " AND (T.FTYPE <> 'BD_Supplier' OR (T.FTYPE = 'BD_Supplier'  AND EXISTS
                    // (...))) ".
                    filterSql = string.Format(" AND ({0}.{1} <> '{2}' OR ({0}.{1} = '{2}' {3})) ", new object[]
                    {
                        contactUnitTypeTableAlias,
                        contactUnitTypeFieldName,
                        baseDataFormId,
                        filterSql
                    });
                }
            }
            return filterSql;
        }

        /// <summary>
        /// Pairs debit amounts with credit amounts greedily, limited by the MatchLimitItem lists.
        /// It returns one DetailItemObject per pairing, with BorrowSeq as the debit key and
        /// DetailSeq as the credit key. The dictionaries and the items' LimitAmount values are
        /// reduced in place, so the caller sees what remains after matching. An empty credit
        /// dictionary or limit list returns an empty list.
        /// </summary>
        public static List<DetailItemObject> ConvertBorrowAmount(Dictionary<long, decimal> dctDebit, Dictionary<long, decimal> dctCredit, List<MatchLimitItem> debitLimit, List<MatchLimitItem> crediLimit, Dictionary<long, long> dctCreditEntryAndFid, Dictionary<long, long> dctDebitEntryAndFid, bool isByFid = false)
        {
            List<DetailItemObject> list = new List<DetailItemObject>();
            if (dctCredit.Count<KeyValuePair<long, decimal>>() == 0 || dctCredit.Count<KeyValuePair<long, decimal>>() == 0 || debitLimit.Count<MatchLimitItem>() == 0 || crediLimit.Count<MatchLimitItem>() == 0)
            {
                return list;
            }
            int debitCount = dctDebit.Keys.Count<long>();
            long[] debitKeys = dctDebit.Keys.ToArray<long>();
            for (int i = 0; i < debitCount; i++)
            {
                List<MatchLimitItem> debitItems = new List<MatchLimitItem>();
                List<MatchLimitItem> creditItems = new List<MatchLimitItem>();
                long debitKey = (dctDebit.Keys.Count<long>() == 1) ? dctDebit.FirstOrDefault<KeyValuePair<long, decimal>>().Key : debitKeys[i];
                if (isByFid)
                {
                    // In fid mode, a debit key's limits are those of its bill, looked up through
                    // dctDebitEntryAndFid, which must contain the key. Otherwise they are the
                    // limits with the same EntryID. Only limits above zero take part.
                    debitItems = debitLimit.Where((MatchLimitItem c) => c.Fid == dctDebitEntryAndFid[debitKey] && c.LimitAmount > 0m).ToList<MatchLimitItem>();
                }
                else
                {
                    debitItems = debitLimit.Where((MatchLimitItem p) => p.EntryID == debitKey && p.LimitAmount > 0m).ToList<MatchLimitItem>();
                }
                if (debitItems == null || debitItems.Count<MatchLimitItem>() == 0)
                {
                    continue;
                }
                foreach (MatchLimitItem debitLimitItem in debitItems)
                {
                    // A credit limit pairs with a debit limit through the same SrcEntryID. In fid
                    // mode, when none match, limits with the same SrcFid are tried instead.
                    IEnumerable<MatchLimitItem> matchedCredits = crediLimit.Where((MatchLimitItem p) => p.SrcEntryID == debitLimitItem.SrcEntryID && p.LimitAmount > 0m);
                    if (matchedCredits == null)
                    {
                        continue;
                    }
                    creditItems = matchedCredits.ToList<MatchLimitItem>();
                    if (crediLimit == null || creditItems.Count<MatchLimitItem>() == 0)
                    {
                        if (!isByFid)
                        {
                            continue;
                        }
                        creditItems = crediLimit.Where((MatchLimitItem p) => p.SrcFid == debitLimitItem.SrcFid && p.LimitAmount > 0m).ToList<MatchLimitItem>();
                        if (creditItems == null || creditItems.Count<MatchLimitItem>() == 0)
                        {
                            continue;
                        }
                    }
                    foreach (MatchLimitItem creditLimitItem in creditItems)
                    {
                        // Every credit key belonging to the credit limit's bill is tried in turn,
                        // and each of these keys must also exist in dctCredit.
                        long[] creditKeys = (from p in dctCreditEntryAndFid
                                             where p.Value == creditLimitItem.Fid
                                             select p.Key).ToArray<long>();
                        int creditCount = creditKeys.Count<long>();
                        for (int j = 0; j < creditCount; j++)
                        {
                            long creditKey = (creditKeys.Count<long>() == 1) ? creditKeys.FirstOrDefault<long>() : creditKeys[j];
                            decimal borrowAmount = 0m;
                            // Exhausted credits are skipped. An exhausted debit or debit limit
                            // stops the loop for this credit limit.
                            if (dctCredit[creditKey] <= 0m)
                            {
                                continue;
                            }
                            if (debitLimitItem.LimitAmount <= 0m || dctDebit[debitKey] <= 0m)
                            {
                                break;
                            }
                            decimal limitAmount = 0m;
                            if (debitLimitItem.LimitAmount < creditLimitItem.LimitAmount)
                            {
                                limitAmount = debitLimitItem.LimitAmount;
                            }
                            else
                            {
                                limitAmount = creditLimitItem.LimitAmount;
                            }
                            // The amount is the smaller of the two limits, capped by the remaining
                            // debit and then by the remaining credit below. Example with debit
                            // 100, credit 60 and both limits 80: min(80, 80) = 80, which is not
                            // above 100, so 80. Since 80 is not below 60, the credit's 60 is
                            // taken. Both limits drop to 20, the debit to 40 and the credit to 0,
                            // and a detail of 60 is recorded.
                            borrowAmount = ((limitAmount > dctDebit[debitKey]) ? dctDebit[debitKey] : limitAmount);
                            DetailItemObject detailItemObject = new DetailItemObject();
                            if (borrowAmount < dctCredit[creditKey])
                            {
                                debitLimitItem.LimitAmount -= borrowAmount;
                                creditLimitItem.LimitAmount -= borrowAmount;
                                detailItemObject.DetailAmount = borrowAmount;
                                detailItemObject.SourceBalance = borrowAmount;
                                dctDebit[debitKey] = dctDebit[debitKey] - borrowAmount;
                                dctCredit[creditKey] = dctCredit[creditKey] - borrowAmount;
                            }
                            else
                            {
                                // Here the whole remaining credit is consumed. Limits and debit
                                // are lowered before the credit itself is zeroed, because all of
                                // them read its current value.
                                debitLimitItem.LimitAmount -= dctCredit[creditKey];
                                creditLimitItem.LimitAmount -= dctCredit[creditKey];
                                detailItemObject.DetailAmount = dctCredit[creditKey];
                                detailItemObject.SourceBalance = dctCredit[creditKey];
                                dctDebit[debitKey] = dctDebit[debitKey] - dctCredit[creditKey];
                                dctCredit[creditKey] = dctCredit[creditKey] - dctCredit[creditKey];
                            }
                            detailItemObject.BorrowSeq = debitKey;
                            detailItemObject.DetailSeq = creditKey;
                            list.Add(detailItemObject);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the fields that take part in the signature for a form. Field is the data
        /// property name, FieldKey the field key, and IsEntry tells whether the field sits on an
        /// entry row. The formId match is exact and case-sensitive, and an unknown form returns an
        /// empty list.
        /// </summary>
        public static List<BaseSignatureField> GetSignatureField(string formId, bool isMoreRec = false)
        {
            List<BaseSignatureField> list = new List<BaseSignatureField>();
            switch (formId)
            {
                case "AP_PAYBILL":
                    // For AP_PAYBILL, isMoreRec switches the amount, bank account and account
                    // fields to their "_M" entry variants, while the currency field stays the
                    // same.
                    if (isMoreRec)
                    {
                        list.Add(new BaseSignatureField
                        {
                            Field = "CURRENCYID_Id",
                            FieldKey = "FCURRENCYID",
                            IsEntry = false
                        });
                        list.Add(new BaseSignatureField
                        {
                            Field = "FPAYAMOUNT_M",
                            FieldKey = "FPAYAMOUNT_M",
                            IsEntry = true
                        });
                        list.Add(new BaseSignatureField
                        {
                            Field = "FOPPOSITEBANKACCOUNT_M",
                            FieldKey = "FOPPOSITEBANKACCOUNT_M",
                            IsEntry = true
                        });
                        list.Add(new BaseSignatureField
                        {
                            Field = "FACCOUNTID_M_Id",
                            FieldKey = "FACCOUNTID_M",
                            IsEntry = true
                        });
                    }
                    else
                    {
                        list.Add(new BaseSignatureField
                        {
                            Field = "CURRENCYID_Id",
                            FieldKey = "FCURRENCYID",
                            IsEntry = false
                        });
                        list.Add(new BaseSignatureField
                        {
                            Field = "REALPAYAMOUNTFOR",
                            FieldKey = "FREALPAYAMOUNTFOR_D",
                            IsEntry = true
                        });
                        list.Add(new BaseSignatureField
                        {
                            Field = "OPPOSITEBANKACCOUNT",
                            FieldKey = "FOPPOSITEBANKACCOUNT",
                            IsEntry = true
                        });
                        list.Add(new BaseSignatureField
                        {
                            Field = "FACCOUNTID_Id",
                            FieldKey = "FACCOUNTID",
                            IsEntry = true
                        });
                    }
                    break;
                case "AR_REFUNDBILL":
                    list.Add(new BaseSignatureField
                    {
                        Field = "CURRENCYID",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "REALREFUNDAMOUNTFOR",
                        FieldKey = "FREALREFUNDAMOUNTFOR_D",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "OPPOSITEBANKACCOUNT",
                        FieldKey = "FOPPOSITEBANKACCOUNT",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FACCOUNTID_Id",
                        FieldKey = "FACCOUNTID",
                        IsEntry = true
                    });
                    break;
                case "CN_BANKTRANSBILL":
                    list.Add(new BaseSignatureField
                    {
                        Field = "TOBANKACNTID",
                        FieldKey = "FTOBANKACNTID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FROMBANKACNTID",
                        FieldKey = "FFROMBANKACNTID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "INCURRENCYID",
                        FieldKey = "FINCURRENCYID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "OUTCURRENCYID",
                        FieldKey = "FOUTCURRENCYID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "Amount",
                        FieldKey = "FAmount",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "TOTALAMOUNT",
                        FieldKey = "FTOTALAMOUNT",
                        IsEntry = true
                    });
                    break;
                case "SC_FundsDown":
                    list.Add(new BaseSignatureField
                    {
                        Field = "FBankActID",
                        FieldKey = "FBankActID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FCURRENCYID",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FTotalAmount",
                        FieldKey = "FTotalAmount",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FOrgAccountID",
                        FieldKey = "FOrgAccountID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FAmount",
                        FieldKey = "FAmount",
                        IsEntry = true
                    });
                    break;
                case "SC_FundsTransf":
                    list.Add(new BaseSignatureField
                    {
                        Field = "FBankActID",
                        FieldKey = "FBankActID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FTotalAmount",
                        FieldKey = "FTotalAmount",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FCURRENCYID",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FENTRYBANKActID",
                        FieldKey = "FENTRYBANKActID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FAmount",
                        FieldKey = "FAmount",
                        IsEntry = true
                    });
                    break;
                case "SC_TransferRepay":
                    list.Add(new BaseSignatureField
                    {
                        Field = "FBankAcctID_Id",
                        FieldKey = "FBankAcctID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FCURRENCYID_Id",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FRepayAmount_Id",
                        FieldKey = "FRepayAmount",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FOPPBANKACCTID_Id",
                        FieldKey = "FOPPBANKACCTID",
                        IsEntry = false
                    });
                    break;
                case "SC_FundsUp":
                    list.Add(new BaseSignatureField
                    {
                        Field = "FBankActID",
                        FieldKey = "FBankActID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FCURRENCYID",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FTotalAmount",
                        FieldKey = "FTotalAmount",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FOrgAccountID",
                        FieldKey = "FOrgAccountID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FAmount",
                        FieldKey = "FAmount",
                        IsEntry = true
                    });
                    break;
                case "CN_InnerAccountAdjust":
                    list.Add(new BaseSignatureField
                    {
                        Field = "AdjustAmount",
                        FieldKey = "FAdjustAmount",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FCURRENCYID",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "BANKACCTID",
                        FieldKey = "FBANKACCTID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "OPPBANKACCTID",
                        FieldKey = "FOPPBANKACCTID",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "Amount",
                        FieldKey = "FAmount",
                        IsEntry = true
                    });
                    break;
                case "SC_PAYSETTLEBILL":
                    list.Add(new BaseSignatureField
                    {
                        Field = "FCURRENCYID",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FREALPAYAMOUNT",
                        FieldKey = "FREALPAYAMOUNT_P",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "OPPOSITEBANKACCOUNT",
                        FieldKey = "FOPPOSITEBANKACCOUNT",
                        IsEntry = true
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FENTRYBANKACTID",
                        FieldKey = "FENTRYBANKACTID",
                        IsEntry = true
                    });
                    break;
                case "SC_LINKPAYBILL":
                    list.Add(new BaseSignatureField
                    {
                        Field = "FPARENTACTID",
                        FieldKey = "FPARENTACTID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FACCOUNTID",
                        FieldKey = "FACCOUNTID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FCURRENCYID",
                        FieldKey = "FCURRENCYID",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FPAYTOTALAMOUNTFOR",
                        FieldKey = "FPAYTOTALAMOUNTFOR",
                        IsEntry = false
                    });
                    list.Add(new BaseSignatureField
                    {
                        Field = "FAMOUNTFOR",
                        FieldKey = "FAMOUNTFOR",
                        IsEntry = true
                    });
                    break;
            }
            return list;
        }

        /// <summary>
        /// Reads FVALUE from T_BAS_SYSTEMPROFILE for a category and key through SQL parameters.
        /// With no row the result is an empty string, and with several rows the first row returned
        /// wins.
        /// </summary>
        public static string GetParamterFromSystemprofile(Context ctx, string strCateogry, string strPar)
        {
            string result = "";
            string sql = " select FVALUE from T_BAS_SYSTEMPROFILE where FCATEGORY=@FCATEGORY and FKEY=@FKEY ";
            SqlParam[] sqlParams = new SqlParam[]
            {
                new SqlParam("@FCATEGORY", KDDbType.String, strCateogry),
                new SqlParam("@FKEY", KDDbType.String, strPar)
            };
            DynamicObjectCollection rows = DBServiceHelper.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sqlParams);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(rows) && rows.Count > 0)
            {
                // Convert.ToString turns a null FVALUE into an empty string, so callers such as
                // the permission filter can Trim the result directly.
                result = Convert.ToString(rows[0]["FVALUE"]);
            }
            return result;
        }
    }
}
