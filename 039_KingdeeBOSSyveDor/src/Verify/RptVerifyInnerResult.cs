/*
 * Builds, as an XML fragment, the result of checks between cells inside one report, with an
 * overall success flag, a proceed flag, a message, and per-sheet formula outcomes. The constructor
 * creates the InRelationResult root and its fixed children once. The property setters rewrite the
 * matching element so fields and XML stay in step. Callers register a sheet with AddSheet before
 * adding its formulas through AddVerifyFormula. A failed formula marks its sheet as failed, and
 * RptVerifyResult later imports ResultNode into the combined report.
 */
using System;
using System.Linq;
using System.Xml;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.SyveDor.Verify
{
    /// <summary>
    /// 表内勾稽关系检查结果
    /// </summary>
    public class RptVerifyInnerResult : IRptVerifyResult
    {
        /// <summary>
        /// Owns the whole result tree; the three fields below mirror the text of the root's
        /// IsSuccess, IsAllowNextStep and Message elements, so getters read the fields rather than
        /// parsing XML.
        /// </summary>
        private XmlDocument xmlDoc;
        private bool _isSuccess;
        private bool _isAllowNextStep;
        private string _message;

        /// <summary>
        /// Chains to (true, empty message), which in turn chains with isAllowNextStep true, so a
        /// default result is successful and allows the next step.
        /// </summary>
        public RptVerifyInnerResult()
            : this(true,string.Empty)
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isSuccess">成功标识</param>
        /// <param name="msg">返回消息</param>
        public RptVerifyInnerResult(bool isSuccess, string msg)
            : this(isSuccess, true, msg)
        {
        }
        /// <summary>
        /// 表内勾稽关系检查结果
        /// </summary>
        public RptVerifyInnerResult(bool isSuccess, bool isAllowNextStep,string msg)
        {
            xmlDoc = new XmlDocument();
            _isSuccess = isSuccess;
            _isAllowNextStep = isAllowNextStep;
            _message = msg;

            // Resulting shape: InRelationResult[Type, Name] containing IsSuccess, IsAllowNextStep,
            // Message and Sheets, in that order.
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, "InRelationResult", "");
            
            XmlAttribute attrType = xmlDoc.CreateAttribute("Type");
            attrType.Value = "InReport";
            XmlAttribute attrName = xmlDoc.CreateAttribute("Name");

            // The Name attribute is a localized label loaded by resource key under the GL
            // subsystem, so its text depends on the current language resources.
            attrName.Value = ResManager.LoadKDString("表内勾稽关系检查","002410030020960",SubSystemType.GL);

            node.Attributes.Append(attrType);
            node.Attributes.Append(attrName);
           
            xmlDoc.AppendChild(node);
            
            XmlNode resultType = xmlDoc.CreateNode(XmlNodeType.Element, "IsSuccess", "");
            // bool.ToString writes "True" or "False", which RptVerifyResult.GetRptResult parses
            // back with Convert.ToBoolean.
            resultType.InnerText = isSuccess.ToString();
            node.AppendChild(resultType);

            XmlNode resultContinue = xmlDoc.CreateNode(XmlNodeType.Element, "IsAllowNextStep", "");
            resultContinue.InnerText = isAllowNextStep.ToString();
            node.AppendChild(resultContinue);

            XmlNode msgData = xmlDoc.CreateNode(XmlNodeType.Element, "Message", "");
            msgData.InnerText = msg;
            node.AppendChild(msgData);

            // AddSheet and AddVerifyFormula locate this container by the path
            // InRelationResult/Sheets, so it has to be attached under the root here.
            XmlNode sheets = xmlDoc.CreateNode(XmlNodeType.Element, "Sheets","");

            this.ResultNode.AppendChild(sheets);
            node.AppendChild(sheets);
        }

        public string RptName { get; private set; }

        public Guid RptID { get; set; }

        public bool IsSuccess
        {
            get
            {
                return _isSuccess;
            }
            set
            {
                // Updates the cached field and the XML element together; the element exists from
                // construction, so the lookup is not null.
                _isSuccess = value;

                XmlNode innerRelNode = xmlDoc.SelectSingleNode("InRelationResult/IsSuccess");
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

                XmlNode innerRelNode = xmlDoc.SelectSingleNode("InRelationResult/IsAllowNextStep");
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

                XmlNode innerRelNode = xmlDoc.SelectSingleNode("InRelationResult/Message");
                innerRelNode.InnerText = value;
            }
        }

        /// <summary>
        /// Xml根
        /// </summary>
        public XmlNode ResultNode
        {
            get
            {
                // Returns the live root element; RptVerifyResult imports a deep copy of it, so
                // changes made after that import do not reach the combined report.
                return this.xmlDoc.SelectSingleNode("InRelationResult");
            }
        }

        /// <summary>
        /// 添加一个表格
        /// </summary>
        /// <param name="sheetName"></param>
        public void AddSheet(Guid sheetId, string sheetName)
        {
            // The Guid is formatted the same way as the Id attribute written below, so a repeated
            // sheetId matches and returns early without changing the stored name.
            XmlNode sheetNode = xmlDoc.SelectSingleNode(string.Format("InRelationResult/Sheets/Sheet[@Id=\"{0}\"]", sheetId));
            if (sheetNode != null)
            {
                return;
            }

            XmlNode sheet = xmlDoc.CreateNode(XmlNodeType.Element, "Sheet", "");

            XmlAttribute attribId = xmlDoc.CreateAttribute("Id");
            attribId.Value = sheetId.ToString();

            XmlAttribute attribName = xmlDoc.CreateAttribute("Name");
            attribName.Value = sheetName;

            XmlNode resultType = xmlDoc.CreateNode(XmlNodeType.Element, "IsSuccess", "");
            // A new sheet starts as successful; AddVerifyFormula only ever flips it to False.
            resultType.InnerText = true.ToString();

            sheet.Attributes.Append(attribId);
            sheet.Attributes.Append(attribName);
            sheet.AppendChild(resultType);

            XmlNode sheets = xmlDoc.SelectSingleNode("InRelationResult/Sheets");
            sheets.AppendChild(sheet);
        }

        public void AddVerifyFormula(AbstractRptVerifyArgs args)
        {

            // Only the inner-check argument type carries SheetId and RangeList, so any other
            // subtype is rejected with an exception before anything is written.
            if (!(args is RptVerifyInnerArgs))
            {
                throw new Exception("Args is not type of RptVerifyInnerArgs");
            }

            RptVerifyInnerArgs innerArgs = args as RptVerifyInnerArgs;

            XmlNode formula = xmlDoc.CreateNode(XmlNodeType.Element, "Formula", "");
            XmlAttribute attr_formulaName = xmlDoc.CreateAttribute("Name");
            attr_formulaName.Value = innerArgs.FormulaName;

            XmlAttribute attr_formulaCode = xmlDoc.CreateAttribute("Number");
            attr_formulaCode.Value = innerArgs.FormulaCode;

            XmlNode formulaExpr = xmlDoc.CreateNode(XmlNodeType.Element, "Expression", "");
            formulaExpr.InnerText = innerArgs.FormulaExpression;

            XmlNode formulaResult = xmlDoc.CreateNode(XmlNodeType.Element, "IsSuccess", "");
            formulaResult.InnerText = innerArgs.IsSuccess.ToString();

            XmlNode formulaResultMsg = xmlDoc.CreateNode(XmlNodeType.Element, "FailMessage", "");
            formulaResultMsg.InnerText = innerArgs.FailMessage;

            XmlNode formulaRange = xmlDoc.CreateNode(XmlNodeType.Element, "Range", "");
            formulaRange.InnerText = innerArgs.RangeList;

            // Formula children end up in the order Expression, FailMessage, IsSuccess, Range.
            formula.Attributes.Append(attr_formulaName);
            formula.Attributes.Append(attr_formulaCode);
            formula.AppendChild(formulaExpr);
            formula.AppendChild(formulaResultMsg); 
            formula.AppendChild(formulaResult);    
            formula.AppendChild(formulaRange);

            // Precondition: AddSheet must already have been called for innerArgs.SheetId;
            // otherwise sheetNode is null and the append below throws NullReferenceException.
            XmlNode sheetNode = xmlDoc.SelectSingleNode(string.Format("InRelationResult/Sheets/Sheet[@Id=\"{0}\"]", innerArgs.SheetId));

            sheetNode.AppendChild(formula);

            // A single failed formula makes the sheet fail, and later successful formulas never
            // restore it to True; the root IsSuccess is not touched here.
            if (!innerArgs.IsSuccess)
            {
                sheetNode.SelectSingleNode("./IsSuccess").InnerText = false.ToString();
            }
        }
    }
}
