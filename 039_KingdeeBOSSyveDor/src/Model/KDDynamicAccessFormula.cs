/*
 * Builds the text of a data-access formula for one cell of a dynamic report. It works from the
 * formula kind, the book, currency and period settings held on the instance, and the dimension
 * values of that cell. GetFormulaExpression picks a builder by FormulaName. The account kinds pass
 * each bracketed token of the report item's expression through GetFormula, which fills one shared
 * argument template, while the other kinds look up dimension values whose ids are held in
 * ExtendParams. The book, currency, data type and period properties must be set before
 * GetFormulaExpression is called, since the builders read them directly, and an empty string comes
 * back whenever a needed input is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.SyveDor.Model
{
    [Serializable]
    public class KDDynamicAccessFormula
    {
        /// <summary>
        /// Keys are compared ignoring case, so "material" and "Material" name the same entry; a
        /// dictionary assigned through ExtendParams replaces this one together with its comparer.
        /// </summary>
        private Dictionary<string, object> _extendParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public string FormulaName { get; private set; }
        public Dictionary<string, object> ExtendParams
        {
            get { return _extendParams; }
            set { _extendParams = value; }
        }
        public string AccessDataType { get; set; }
        public string AcctBookNumber { get; set; }
        public string CurrencyNumber { get; set; }
        public int Year { get; set; }
        public int StartPeriod { get; set; }
        public int EndPeriod { get; set; }

        public KDDynamicAccessFormula(string formulaName)
        {
            // Upper-cased once here so the case labels in GetFormulaExpression match whatever case
            // the caller passed, e.g. "acct" selects the ACCT branch.
            FormulaName = formulaName.ToUpperInvariant();
        }

        public string GetFormulaExpression(KDDynamicReportItem rptItem, KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // ACCT and ACCTCASH share one builder and differ only in the name written at the head
            // of each generated call; any other name yields an empty string.
            switch (FormulaName)
            {
                case ("ACCT"):
                case ("ACCTCASH"):
                    return GetAcctFormulaExpression(rptItem, dimensionDataGroup);
                case ("BOM"):
                    return GetBomFormulaExpression(dimensionDataGroup);
                case ("WRZ"):
                    return GetUnRecordedListFormulaExpression(dimensionDataGroup);
                case ("CHSF"):
                    return GetInventoryTransCeiverFormulaExpression(dimensionDataGroup);
                default:
                    break;
            }
            return string.Empty;
        }
        /// <summary>
        /// 取数公式包含自定义维度
        /// </summary>
        private string GetAcctFormulaExpression(KDDynamicReportItem rptItem, KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // With no dimension items on the report item there is nothing to substitute, so no
            // formula is produced.
            if (rptItem.DimensionItemGroup == null
                || rptItem.DimensionItemGroup.Count <= 0)
            {
                return string.Empty;
            }
            if (rptItem.ItemDataResource == "3")//内部往来公式
            {
                return string.Empty;
            }
            string flexItems = string.Empty;
            string formula = string.Empty;
            // When any dimension value carries flex-item groups, one formula is built per group
            // and the results are joined with "+", e.g. groups g1 and g2 give F(g1)+F(g2);
            // otherwise a single flex-item string is built from all values and one formula is made
            // from it.
            if (dimensionDataGroup.Any(p => p.FlexItemsGroup != null && p.FlexItemsGroup.Count > 0))
            {
                List<System.String> formulaList = BuildFlexItemForElimReport(rptItem.DimensionItemGroup, dimensionDataGroup);
                if (dimensionDataGroup.Count() > 0)
                {
                    foreach (string f in formulaList)
                    {
                        // Groups that produced no flex items come back as empty strings and are
                        // skipped so they add no term.
                        if (string.IsNullOrEmpty(f))
                        {
                            continue;
                        }
                        formula = formula + this.GetFormula(rptItem, f) + "+";
                    }
                    if (formula != System.String.Empty)
                    {
                        // Drops the trailing "+" left by the loop.
                        formula = formula.Substring(0, formula.Length - 1);
                        return formula;
                    }
                }
            }
            else
            {
                flexItems = BuildFlexItem(rptItem.DimensionItemGroup, dimensionDataGroup);
                formula = GetFormula(rptItem, flexItems);
            }
            // Also reached when every group in the first branch was empty: flexItems is still
            // empty there, so the result is an empty string.
            if (string.IsNullOrEmpty(flexItems)) { return string.Empty; }

            return formula;
        }

        private string GetFormula(KDDynamicReportItem rptItem, string dimensionPair)
        {
            // Writes out the report item's token list, replacing each bracketed token with a full
            // call and copying operators and numbers unchanged. Example: tokens "[1001]", "+",
            // "[1002]" with FormulaName ACCT, book B, pair P, data type T, currency C, year 2 and
            // periods 1 to 3 give
            // ACCT("B","1001|P","T","C",2,1,3)+ACCT("B","1002|P","T","C",2,1,3).
            StringBuilder formulaSb = new StringBuilder();
            // "$$" marks where each token's name goes; it sits in front of the dimension pair with
            // a "|" separator so one template serves every token.
            string dimensionHolder = "$$";
            // The currency slot is written empty when CurrencyNumber equals ZHBWB; otherwise the
            // number is written as given.
            string prefix = string.Format("{0}(\"{1}\",\"{2}\",\"{3}\",\"{4}\",{5},{6},{7})",
                FormulaName, AcctBookNumber,
                dimensionHolder + "|" + dimensionPair,
                AccessDataType,
                CurrencyNumber.SequenceEqual("ZHBWB") ? "" : CurrencyNumber,
                Year, StartPeriod, EndPeriod);
            string token;
            foreach (string str in rptItem.ItemExpressionTokens)
            {
                if (str.StartsWith("["))
                {
                    // Trim strips every leading and trailing bracket, so "[1001]" becomes 1001.
                    token = str.Trim(new char[] { '[', ']' });
                    formulaSb.Append(prefix.Replace(dimensionHolder, token));
                }
                else
                {
                    formulaSb.Append(str);
                }
            }
            return formulaSb.ToString();
        }

        private string GetBomFormulaExpression(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // ExtendParams holds the dimension ids of the product and the material under the keys
            // Product and Material, read through Convert.ToInt32. Both keys must be present and
            // both dimensions must have a value in the group, or the result is empty.
            if (dimensionDataGroup == null || ExtendParams == null)
            {
                return string.Empty;
            }
            if (!ExtendParams.ContainsKey("Product"))
            {
                return string.Empty;
            }
            if (!ExtendParams.ContainsKey("Material"))
            {
                return string.Empty;
            }
            KDDynamicDimensionData product = null,
                material = null;
            // The scan keeps the last matching value for each id; because the product test comes
            // first, a value whose id matches both keys is taken only as the product.
            foreach (KDDynamicDimensionData dimData in dimensionDataGroup)
            {
                if (dimData.DimensionItem.DimensionId == Convert.ToInt32(ExtendParams["Product"]))
                {
                    product = dimData;
                }
                else if (dimData.DimensionItem.DimensionId == Convert.ToInt32(ExtendParams["Material"]))
                {
                    material = dimData;
                }
            }
            if (product == null || material == null)
            {
                return string.Empty;
            }
            // Gives e.g. BOM("P01","M01","") from the product and material numbers, with an empty
            // third argument.
            return string.Format("{0}(\"{1}\",\"{2}\",\"\")", FormulaName, product.Number, material.Number);
        }

        private string GetUnRecordedListFormulaExpression(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            if (dimensionDataGroup == null || ExtendParams == null)
            {
                return string.Empty;
            }
            if (!ExtendParams.ContainsKey("Material"))
            {
                return string.Empty;
            }
            KDDynamicDimensionData org = null,
                material = null;
            foreach (KDDynamicDimensionData dimData in dimensionDataGroup)
            {
                // The organization value is the one whose DimensionId is 1, fixed here rather than
                // read from ExtendParams.
                if (dimData.DimensionItem.DimensionId == 1)
                {
                    org = dimData;
                }
                else if (dimData.DimensionItem.DimensionId == Convert.ToInt32(ExtendParams["Material"]))
                {
                    material = dimData;
                }
            }
            if (org == null || material == null)
            {
                return string.Empty;
            }
            // Example: org O1, material M1 and data type T give WRZ("","O1","M1","","T").
            return string.Format("{0}(\"\",\"{1}\",\"{2}\",\"\",\"{3}\")", FormulaName, org.Number, material.Number, AccessDataType);
        }

        private string GetInventoryTransCeiverFormulaExpression(KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            if (dimensionDataGroup == null || ExtendParams == null)
            {
                return string.Empty;
            }
            if (!ExtendParams.ContainsKey("Material"))
            {
                return string.Empty;
            }
            // Stays "false" when IncludeDeliver is absent; otherwise the stored value's ToString
            // text is used, so a bool true is written as True.
            string deliver = "false";
            if (ExtendParams.ContainsKey("IncludeDeliver"))
            {
                deliver = ExtendParams["IncludeDeliver"].ToString();
            }
            KDDynamicDimensionData material = null;
            foreach (KDDynamicDimensionData dimData in dimensionDataGroup)
            {
                if (dimData.DimensionItem.DimensionId == Convert.ToInt32(ExtendParams["Material"]))
                {
                    material = dimData;
                    // Stops at the first value of the material dimension.
                    break;
                }
            }
            if (material == null)
            {
                return string.Empty;
            }
            // Example: material M1, deliver false and data type T give
            // CHSF("","","","M1",0,0,"false","T").
            return string.Format("{0}(\"\",\"\",\"\",\"{1}\",0,0,\"{2}\",\"{3}\")", FormulaName, material.Number, deliver, AccessDataType);
        }

        /// <summary>
        /// 构建核算维度公式[1010-[45001-45001]|[500011-500011]-[500012-500012]~+~XH0000~+~XH0000]|[10101-[331010001-331010001]|[500011-500011]-[500012-500012]~+~XH0000~+~XH0000]
        /// </summary>
        private string BuildFlexItem(KDDynamicDimensionItemGroup dimensionItemGroup, KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // Each flex item becomes "[number~+~~+~range]" with an empty middle part, e.g. number
            // 1010 and range R give "[1010~+~~+~R]"; items are joined with "|". Only values whose
            // dimension is among the report item's dimension items and whose Number is not blank
            // contribute.
            IList<string> strList = new List<string>();
            var dimTypeList = dimensionItemGroup.Select(p => p.DimensionId).ToList();
            // Sorting by dimension number makes the output order independent of the order in which
            // the group was filled.
            foreach (var dimensionData in dimensionDataGroup.OrderBy(p => p.DimensionItem.DimensionNumber))
            {
                if (dimTypeList.Exists(p => p == dimensionData.DimensionItem.DimensionId) && !string.IsNullOrWhiteSpace(dimensionData.Number))
                {
                    foreach (var flexItem in dimensionData.FlexItems)
                    {
                        strList.Add(string.Format("[{0}{3}{1}{3}{2}]", flexItem.Number, "", flexItem.GetValueNumberRange(), "~+~"));
                    }
                }
            }
            if (strList.Count > 0)
            {
                return string.Join("|", strList);
            }
            // An empty result makes GetAcctFormulaExpression return an empty string.
            return "";
        }

        /// <summary>
        /// 构造核算维度[45001-[45001]|[500011-500011]-[500012-500012]~+~XH0000~+~XH0000]|[331010001-[331010001]|[500011-500011]-[500012-500012]~+~XH0000~+~XH0000]|[45021-[45021]|[500012-500012]-[500013-500013]~+~XH0000~+~XH0000]
        /// </summary>
        /// <param name="dimensionItemGroup"></param>
        /// <param name="dimensionDataGroup"></param>
        /// <returns></returns>
        private List<System.String> BuildFlexItemForElimReport(KDDynamicDimensionItemGroup dimensionItemGroup,
            KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            // Returns one string per flex-item group instead of a single string. The middle part
            // of each item holds its Name, or the dimension title when the Name is blank, e.g.
            // "[45001~+~Cash~+~R]".
            var lResult = new List<System.String>();

            List<List<string>> l2FlexItems = new List<List<string>>();

            var dimTypeList = dimensionItemGroup.Select(p => p.DimensionId).ToList();
            foreach (var dimensionData in dimensionDataGroup.OrderBy(p => p.DimensionItem.DimensionNumber))
            {
                if (dimTypeList.Exists(p => p == dimensionData.DimensionItem.DimensionId)
                    && !string.IsNullOrWhiteSpace(dimensionData.Number)
                    && dimensionData.FlexItemsGroup != null && dimensionData.FlexItemsGroup.Count > 0)
                {
                    foreach (var l1FlexItem in dimensionData.FlexItemsGroup)
                    {
                        // Each inner group is formatted on its own, so items of separate groups
                        // never mix in one string.
                        List<string> lstFilexItemForCalc = new List<string>();
                        foreach (var flexItem in l1FlexItem)
                        {
                            lstFilexItemForCalc.Add(string.Format("[{0}{3}{1}{3}{2}]", flexItem.Number,
                                string.IsNullOrWhiteSpace(flexItem.Name) ? dimensionData.DimensionItem.DimensionTitle : flexItem.Name,
                                flexItem.GetValueNumberRange(),
                                "~+~"));
                        }
                        l2FlexItems.Add(lstFilexItemForCalc);
                    }
                }
            }

            if (l2FlexItems.Count > 0)
            {
                foreach (var lstItem in l2FlexItems)
                {
                    if (lstItem.Count > 0)
                    {
                        lResult.Add(string.Join("|", lstItem));
                    }
                    else
                    {
                        // An empty group still adds an empty string, keeping one entry per group;
                        // the caller skips these entries.
                        lResult.Add("");
                    }
                }
            }
            return lResult;
        }

    }
}
