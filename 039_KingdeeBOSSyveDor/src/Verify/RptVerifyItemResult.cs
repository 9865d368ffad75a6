/*
 * Builds, as an XML fragment, the result of the report-item consistency check. It carries
 * account-system, organization, period, cycle and currency metadata, the overall flags and
 * message, and the formulas with their left and right expression details. Every metadata setter
 * writes the value into its element through SetNoteInnerText and then rebuilds the RptTitleInfo
 * attribute from all six metadata values, so the title always matches the latest settings.
 * Formulas go into an ItemFormulas container created on the first AddVerifyFormula call.
 * RptVerifyResult imports ResultNode into the combined report.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.SyveDor.Verify
{
    /// <summary>
    /// 报表项目勾稽关系检查结果项
    /// </summary>
    public class RptVerifyItemResult : IRptVerifyResult
    {
        private XmlDocument xmlDoc;
        /// <summary>
        /// These fields cache values that are also written as element text under
        /// ItemRelationResult; setters update both, and getters return only the field.
        /// </summary>
        private string _acctSystemName;
        private string _orgName;
        private int _year;
        private int _period;
        private string _cycleName;
        private string _currencyName;
        private bool _isSuccess;
        private bool _isAllowNextStep;
        private string _message;
        /// <summary>
        /// Chains to (true, empty message) and then to isAllowNextStep true.
        /// </summary>
        public RptVerifyItemResult()
            : this(true, string.Empty)
        {
        }
        
        public RptVerifyItemResult(bool isSuccess, string msg)
            : this(isSuccess, true, msg)
        {
        }

        public RptVerifyItemResult(bool isSuccess, bool isAllowNextStep,string msg)
        {
            xmlDoc = new XmlDocument();
             _isSuccess = isSuccess;
             _isAllowNextStep = isAllowNextStep;
            _message = msg;

             XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, "ItemRelationResult", "");
             XmlAttribute attrType = xmlDoc.CreateAttribute("Type");
             XmlAttribute attrName = xmlDoc.CreateAttribute("Name");
             XmlAttribute attrRptTitle = xmlDoc.CreateAttribute("RptTitleInfo");

             attrType.Value = "ItemRelation";
             attrName.Value = ResManager.LoadKDString("报表项目勾稽关系检查","002410030020961",SubSystemType.GL);
             // At this point no metadata property has been set, so the title is built from null
             // strings and zeros for Year and Period; it is rebuilt as soon as any metadata setter
             // runs.
             attrRptTitle.Value = this.ReportTitle;

             node.Attributes.Append(attrType);
             node.Attributes.Append(attrName);
             node.Attributes.Append(attrRptTitle);

             xmlDoc.AppendChild(node);

             // Left without text until the AcctSystemName setter runs.
             XmlNode acctSystem = xmlDoc.CreateNode(XmlNodeType.Element, "AcctSystemName", "");
             node.AppendChild(acctSystem);

             XmlNode orgCompany = xmlDoc.CreateNode(XmlNodeType.Element, "OrgName", "");
             orgCompany.InnerText = this.OrgName;

             node.AppendChild(orgCompany);

             XmlNode yearData = xmlDoc.CreateNode(XmlNodeType.Element, "Year", "");
             // Year and Period are still 0 here, so these elements start as "0".
             yearData.InnerText = this.Year.ToString();
             node.AppendChild(yearData);

             XmlNode perData = xmlDoc.CreateNode(XmlNodeType.Element, "Period", "");
             perData.InnerText = this.Period.ToString();
             node.AppendChild(perData);

             XmlNode cycleData = xmlDoc.CreateNode(XmlNodeType.Element, "CycleName", "");
             cycleData.InnerText = this.CycleName;
             node.AppendChild(cycleData);

             XmlNode currency = xmlDoc.CreateNode(XmlNodeType.Element, "CurrencyName", "");
             currency.InnerText = this.CurrencyName;
             node.AppendChild(currency);

             // Elements are appended in this order: AcctSystemName, OrgName, Year, Period,
             // CycleName, CurrencyName, IsSuccess, IsAllowNextStep, Message; ItemFormulas, if any,
             // follows them.
             XmlNode resultType = xmlDoc.CreateNode(XmlNodeType.Element, "IsSuccess", "");
             resultType.InnerText = isSuccess.ToString();
             node.AppendChild(resultType);

             XmlNode resultContinue = xmlDoc.CreateNode(XmlNodeType.Element, "IsAllowNextStep", "");
             resultContinue.InnerText = isAllowNextStep.ToString();
             node.AppendChild(resultContinue);

             XmlNode msgData = xmlDoc.CreateNode(XmlNodeType.Element, "Message", "");
             msgData.InnerText =msg;
             node.AppendChild(msgData);
        }

        /// <summary>
        /// Format arguments are account system, organization, cycle, year, period and currency in
        /// that order; with the default resource text, values A, O, C, Y, P and K give
        /// "A/O/C/Y年P期/K".
        /// </summary>
        private string ReportTitle
        {
            get
            {
                return string.Format(ResManager.LoadKDString("{0}/{1}/{2}/{3}年{4}期/{5}", "002410030020962", SubSystemType.GL), this.AcctSystemName, this.OrgName, this.CycleName, this.Year, this.Period, this.CurrencyName);
            }
        }

        private void ResetReportTitle()
        {
            // The attribute exists from construction, so this indexer lookup returns it and only
            // its value is replaced.
            this.ResultNode.Attributes["RptTitleInfo"].Value = this.ReportTitle;
        }

        private void SetNoteInnerText(string nodeName, string value)
        {
            // nodeName is resolved as a child of the root; every caller passes an element created
            // in the constructor, so the lookup finds it.
            XmlNode innerRelNode = xmlDoc.SelectSingleNode(string.Format("{0}/{1}", this.ResultPath, nodeName));

            innerRelNode.InnerText = value;

            // Rebuilding the title after each metadata write keeps RptTitleInfo in step regardless
            // of the order in which the six properties are set.
            this.ResetReportTitle();
        }

        public string AcctSystemName
        {
            get
            {
                return _acctSystemName;
            }
            set
            {
                _acctSystemName = value;
                this.SetNoteInnerText("AcctSystemName", value);
            }
        }

        public string OrgName
        {
            get
            {
                return _orgName;
            }
            set
            {
                _orgName = value;
                this.SetNoteInnerText("OrgName", value);
            }
        }

        public int Year
        {
            get
            {
                return _year;
            }
            set
            {
                _year = value;
                // Stored as the decimal text of the int, so a Year of 0 shows as "0" in both the
                // element and the title.
                this.SetNoteInnerText("Year", value.ToString());
            }
        }

        public int Period
        {
            get
            {
                return _period;
            }
            set
            {
                _period = value;
                this.SetNoteInnerText("Period", value.ToString());
            }
        }

        public string CycleName
        {
            get
            {
                return _cycleName;
            }
            set
            {
                _cycleName = value;
                this.SetNoteInnerText("CycleName", value);
            }
        }

        public string CurrencyName
        {
            get
            {
                return _currencyName;
            }
            set
            {
                _currencyName = value;
                this.SetNoteInnerText("CurrencyName", value);
            }
        }

        public bool IsSuccess
        {
            get
            {
                return _isSuccess;
            }
            set
            {
                _isSuccess = value;
                // Unlike the metadata setters, the flag and message setters do not refresh
                // RptTitleInfo, because the title does not include them.
                XmlNode innerRelNode = xmlDoc.SelectSingleNode(string.Format("{0}/IsSuccess", this.ResultPath));
                innerRelNode.InnerText = value.ToString();
            }
        }

        public bool IsAllowNextStep
        {
            get
            {
                return _isAllowNextStep;
            }
            set
            {
                _isAllowNextStep = value;
                XmlNode innerRelNode = xmlDoc.SelectSingleNode(string.Format("{0}/IsAllowNextStep", this.ResultPath));
                innerRelNode.InnerText = value.ToString();
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                XmlNode innerRelNode = xmlDoc.SelectSingleNode(string.Format("{0}/Message", this.ResultPath));
                innerRelNode.InnerText = value;
            }
        }

        /// <summary>
        /// Root element name shared by every XPath in this class and by ResultNode.
        /// </summary>
        private string ResultPath
        {
            get
            {
                return "ItemRelationResult";
            }
        }

        public XmlNode ResultNode
        {
            get
            {
                return this.xmlDoc.SelectSingleNode(this.ResultPath);
            }
        }

        public void AddVerifyFormula(AbstractRptVerifyArgs args)
        {

            // Only the item argument type carries left and right expression details, so other
            // subtypes are rejected before the document is changed.
            if (!(args is RptVerifyItemArgs))
            {
                throw new Exception("Args is not type of RptVerifyItemArgs");
            }

            RptVerifyItemArgs itemArgs = args as RptVerifyItemArgs;


            // The ItemFormulas container is created lazily, so a result with no formulas has no
            // ItemFormulas element at all.
            XmlNode itemFormulas = xmlDoc.SelectSingleNode(string.Format("{0}/ItemFormulas", this.ResultPath));
            if (itemFormulas == null)
            {
                itemFormulas = xmlDoc.CreateNode(XmlNodeType.Element, "ItemFormulas", "");
                this.ResultNode.AppendChild(itemFormulas);
            }

            XmlNode formula = xmlDoc.CreateNode(XmlNodeType.Element, "Formula", "");
            XmlAttribute attr_formulaName = xmlDoc.CreateAttribute("Name");
            attr_formulaName.Value = itemArgs.FormulaName;
            formula.Attributes.Append(attr_formulaName);

            XmlAttribute attr_formulaCode = xmlDoc.CreateAttribute("Number");
            attr_formulaCode.Value = itemArgs.FormulaCode;
            formula.Attributes.Append(attr_formulaCode);

            XmlNode formulaExpr = xmlDoc.CreateNode(XmlNodeType.Element, "Expression", "");
            formulaExpr.InnerText = itemArgs.FormulaExpression;


            XmlNode formulaLeftExpr = xmlDoc.CreateNode(XmlNodeType.Element, "LeftExpression", "");
            formulaLeftExpr.InnerText = itemArgs.LeftExpressionInfo;

            // Expression gets mixed content: its own text node followed by LeftExpression and
            // RightExpression child elements, each holding its text and its detail elements.
            formulaExpr.AppendChild(formulaLeftExpr);

            this.AddItemDetailNode(formulaLeftExpr, itemArgs.LeftExprDetailInfo);

            XmlNode formulaRightExpr = xmlDoc.CreateNode(XmlNodeType.Element, "RightExpression", "");
            formulaRightExpr.InnerText = itemArgs.RightExpressionInfo;

            formulaExpr.AppendChild(formulaRightExpr);

            this.AddItemDetailNode(formulaRightExpr, itemArgs.RightExprDetailInfo);

            XmlNode formulaResult = xmlDoc.CreateNode(XmlNodeType.Element, "IsSuccess", "");
            formulaResult.InnerText = itemArgs.IsSuccess.ToString();

            XmlNode formulaResultMsg = xmlDoc.CreateNode(XmlNodeType.Element, "FailMessage", "");
            formulaResultMsg.InnerText = itemArgs.FailMessage;


            // Formula children are Expression, FailMessage and IsSuccess; unlike the inner check,
            // a failed formula does not change any success flag here.
            formula.AppendChild(formulaExpr);
            formula.AppendChild(formulaResultMsg);
            formula.AppendChild(formulaResult);

            // Each call appends a new Formula without checking for duplicates, so adding the same
            // arguments twice yields two entries.
            itemFormulas.AppendChild(formula);
        }

        private void AddItemDetailNode(XmlNode parentNode, ConcurrentDictionary<string, string> strExprDetailMsg)
        {
            // ConcurrentDictionary does not guarantee enumeration order, so the order of the
            // detail elements under an expression can differ from the order in which entries were
            // added.
            foreach (KeyValuePair<string, string> item  in strExprDetailMsg)
            {
                //取前一个报表项目公式标记作为节点名称
                string paramSheetItem = item.Key.Replace("\"", "").Split(',')[0].Replace("(", "");
                // The derived text must be a valid XML element name, or CreateNode throws; two
                // keys that reduce to the same text produce sibling elements with the same name.
                XmlNode formulaLeftExprDetail = xmlDoc.CreateNode(XmlNodeType.Element, paramSheetItem.Trim(), "");

                // Each value must have at least three '|'-separated parts, report id, sheet id and
                // display text, or the index accesses throw IndexOutOfRangeException.
                string[] splitValue = item.Value.Split('|');
                formulaLeftExprDetail.InnerText = splitValue[2];

                XmlAttribute attr_reportId = xmlDoc.CreateAttribute("RptId");
                attr_reportId.Value = splitValue[0];
                formulaLeftExprDetail.Attributes.Append(attr_reportId);

                XmlAttribute attr_sheetId = xmlDoc.CreateAttribute("SheetId");
                attr_sheetId.Value = splitValue[1];
                formulaLeftExprDetail.Attributes.Append(attr_sheetId);

                parentNode.AppendChild(formulaLeftExprDetail);
            }
        }

    }
}
