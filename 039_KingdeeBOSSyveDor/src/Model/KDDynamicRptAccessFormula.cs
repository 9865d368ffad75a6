/*
 * Builds account-fetch formula text for dynamic reports. GetAccessFormula maps a formula name to
 * "Acct" or "AcctCash". BulidFormula then turns the caller's dimension values into a "|"-separated
 * list of bracketed flex-item triples. BuildCellFormula splits the account number expression from
 * AccessFormulaParam at its + - * / characters and emits one call per account term, joined by
 * those operators. Each call takes its book, fetch type, currency, year and period range from a
 * WizardSchemeAcctFormulaParam; any other parameter type gives an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.SyveDor;

namespace Kingdee.BOS.SyveDor.Model
{
    //动态报表取数公式
    [Serializable]
    public class KDDynamicRptAccessFormula
    {
        public WizardSchemeAccessFormulaParam AccessFormulaParam { get; set; }

        public string GetAccessFormula(string accessFormulaName, KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            string accessFormula = "";
            // Matching ignores case; any name other than ACCT or ACCTCASH yields an empty string,
            // and a null name throws NullReferenceException.
            switch (accessFormulaName.ToUpperInvariant())
            {
                case "ACCT":
                    accessFormula = this.BulidFormula("Acct", dimensionDataGroup);
                    break;
                case "ACCTCASH":
                    accessFormula = this.BulidFormula("AcctCash", dimensionDataGroup);
                    break;
            }

            return accessFormula;
        }

        private string BulidFormula(string accessFormulaName,KDDynamicDimensionDataGroup dimensionDataGroup)
        {
            List<string> dimensionPairs = new List<string>(); // 维度对
            int i = 0;
            // Sorting by dimension number makes the output independent of the order the caller
            // filled the group.
            foreach (var dyDimData in from p in dimensionDataGroup orderby p.DimensionItem.DimensionNumber select p) // 需要按维度编码顺序依次拼接维度值
            {
                foreach (KDDynamicFlexItem item in dyDimData.FlexItems)
                {
                    // Each flex item becomes "[number~+~name~+~range]", with the dimension title
                    // used when the item has no name.
                    dimensionPairs.Add(string.Format("[{0}{3}{1}{3}{2}]", item.Number, string.IsNullOrWhiteSpace(item.Name) ? dyDimData.DimensionItem.DimensionTitle : item.Name, item.GetValueNumberRange(),"~+~"));
                    i++;
                }
            }

            // With no flex items at all, no formula is produced.
            if (dimensionPairs.Count > 0)
            {
                string strDimensionPair = string.Join("|", dimensionPairs);
                return this.BuildCellFormula(accessFormulaName, strDimensionPair);
            }
            return "";
        }

        private string BuildCellFormula(string accessFormulaName, string dimensionPair)
        {
            // Only the account subtype carries the book, currency and period fields the call
            // needs; a null or base-type parameter gives an empty formula.
            if (!(this.AccessFormulaParam is WizardSchemeAcctFormulaParam acctFormulaParam))
            {
                return "";
            }

            // Square brackets are stripped before splitting, so "[1001]+[1002]" is parsed as
            // "1001+1002".
            Tuple<Dictionary<int, string>, List<string>> formulaExprDetail = this.GetFormulaExprDetail(acctFormulaParam.AcctNumberExpression.Replace("[", "").Replace("]", ""));
            Dictionary<int, string> dicOperator = formulaExprDetail.Item1;
            List<string> lstAcctNumber = formulaExprDetail.Item2;
            return this.BuildCellFormula(accessFormulaName, dimensionPair, dicOperator, lstAcctNumber, acctFormulaParam);
        }

        private string BuildCellFormula(string accessFormulaName, string strDimensionPair, Dictionary<int, string> dicOperator, List<string> lstAcctNumber, WizardSchemeAcctFormulaParam acctFormulaParam)
        {
            string strOneCellFormula = "";
            // Terms and operators alternate: term 0 comes first, then each operator is followed by
            // the next term. For "1001+1002" the operators are {4:"+"} and the terms "1001" and
            // "1002", giving Acct(..."1001|dims"...)+Acct(..."1002|dims"...).
            if (dicOperator.Count > 0)
            {
                int intX = 0;
                strOneCellFormula = $"{strOneCellFormula}{this.GetOneCellFormula(accessFormulaName,string.Format("{0}|{1}", lstAcctNumber[intX], strDimensionPair), acctFormulaParam)}";
                foreach (KeyValuePair<int, string> kvp in dicOperator)
                {
                    intX++;
                    strOneCellFormula =
                        $"{strOneCellFormula}{kvp.Value}{this.GetOneCellFormula(accessFormulaName,string.Format("{0}|{1}", lstAcctNumber[intX], strDimensionPair), acctFormulaParam)}";
                }
            }
            else
            {
                // With no operators the whole stripped expression is the single term;
                // GetFormulaExprDetail always returns at least one term, so index 0 exists.
                strOneCellFormula = this.GetOneCellFormula(accessFormulaName,string.Format("{0}|{1}", lstAcctNumber[0], strDimensionPair), acctFormulaParam);
            }
            return strOneCellFormula;
        }

        private string GetOneCellFormula(string accessFormulaName,string acctNumber, WizardSchemeAcctFormulaParam acctFormulaParam)
        {
            // Produces Name("book","account|dimensions","fetch
            // type","currency",year,startPeriod,endPeriod). When CurrencyNumber equals "ZHBWB" the
            // currency argument is left empty, and SequenceEqual throws ArgumentNullException if
            // CurrencyNumber is null.
            return string.Format("{0}(\"{1}\",\"{2}\",\"{3}\",\"{4}\",{5},{6},{7})",
                accessFormulaName,
                acctFormulaParam.AcctBookNumber, acctNumber,
                acctFormulaParam.FormulaFetchType,
                "ZHBWB".SequenceEqual(acctFormulaParam.CurrencyNumber)?"":acctFormulaParam.CurrencyNumber,
                acctFormulaParam.Year, acctFormulaParam.StartPeriod, acctFormulaParam.EndPeriod);
        }

        /// <summary>
        /// Scans once, recording each operator under its character index, so keys are unique, and
        /// cutting out the text between operators as a term; no precedence is applied. A leading or
        /// doubled operator yields an empty term, so "-1001" gives terms "" and "1001".
        /// </summary>
        private Tuple<Dictionary<int, string>, List<string>> GetFormulaExprDetail(string strFormulaExpress)
        {
            Dictionary<int, string> diyOperator = new Dictionary<int, string>();
            List<string> lyrAcctNumber = new List<string>();
            int count = strFormulaExpress.Count();
            int start = 0;
            for (int i = 0; i != count; i++)
            {
                char c = strFormulaExpress[i];
                if (c == '+' || c == '-' || c == '*' || c == '/')
                {
                    diyOperator.Add(i, c.ToString());
                    lyrAcctNumber.Add(strFormulaExpress.Substring(start, i - start));
                    // Moves past the operator so it is not part of the next term.
                    start = i + 1;
                }
            }
            // The text after the last operator, or the whole string when there is none, is always
            // added, so n operators give n+1 terms.
            lyrAcctNumber.Add(strFormulaExpress.Substring(start, strFormulaExpress.Length - start));
            return new Tuple<Dictionary<int, string>, List<string>>(diyOperator, lyrAcctNumber);
        }
    }

    /// <summary>
    /// Carries item identity only; BuildCellFormula produces nothing unless the instance is the
    /// account subtype below.
    /// </summary>
    [Serializable]
    public class WizardSchemeAccessFormulaParam
    {
        public long ItemID { get; set; }
        public string ItemNumber { get; set; }
        public long ItemDataTypeID { get; set; }
        public string ItemDataTypeNumber { get; set; }
        
    }

    /// <summary>
    /// Account fetch settings read by GetOneCellFormula; AcctNumberExpression is split into terms
    /// by GetFormulaExprDetail.
    /// </summary>
    [Serializable]
    public class WizardSchemeAcctFormulaParam : WizardSchemeAccessFormulaParam
    {
        public string AcctBookNumber { get; set; }
        public string CurrencyNumber { get; set; }
        public string AcctNumberExpression { get; set; }
        public string FormulaFetchType { get; set; }

        public int Year { get; set; }

        public int StartPeriod { get; set; }

        public int EndPeriod { get; set; }
    }

    #region 取数公式组
    /// <summary>
    /// 取数公式组
    /// </summary>
    [Serializable]
    public class KDDynamicRptAccessFormulaGroup : IEnumerable<KDDynamicRptAccessFormula>
    {
        public KDDynamicRptAccessFormulaGroup()
        {

        }

        public int Count
        {
            get { return _accessFormulaGroup.Count; }
        }

        public void Add(KDDynamicRptAccessFormula accessFormula)
        {
            this._accessFormulaGroup.Add(accessFormula);
        }        

        public void Add(List<KDDynamicRptAccessFormula> accessFormulas)
        {
            this._accessFormulaGroup.AddRange(accessFormulas);
        }

        public KDDynamicRptAccessFormula this[int i]
        {
            get { return _accessFormulaGroup[i]; }
        }

        /// <summary>
        /// Formulas keep insertion order without null checks; Add(List) throws
        /// ArgumentNullException for null, and adding during enumeration makes the List enumerator
        /// throw InvalidOperationException.
        /// </summary>
        private List<KDDynamicRptAccessFormula> _accessFormulaGroup = new List<KDDynamicRptAccessFormula>();
        #region IEnumerable<KDDynamicRptAccessFormula> 成员

        public IEnumerator<KDDynamicRptAccessFormula> GetEnumerator()
        {
            foreach (KDDynamicRptAccessFormula item in _accessFormulaGroup)
            {
                yield return item;
            }
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KDDynamicRptAccessFormula item in _accessFormulaGroup)
            {
                yield return item;
            }
        }

        #endregion
    } 
    #endregion
}
