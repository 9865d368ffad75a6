/*
 * Reads and writes grid expressions as "Expr" XML elements. load picks the expression kind from
 * the required exprType attribute, compared without regard to case. Only "constant" produces an
 * expression; every other type returns null.
 */
using System;
using System.Xml;
using System.Globalization;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid
{
    internal class ExprXmlTransUtil
    {
        /// <summary>
        /// 从XML生成表达式
        /// </summary>
        public static AbstractExpr load(XmlElement node)
        {
            // A missing exprType attribute throws NullReferenceException here.
            string exprType = node.Attributes["exprType"].Value;
            string value_ren;
            if (string.Compare("constant", exprType, true) == 0)
            {
                value_ren = node.InnerText.Trim();
                ConstantHExpr expr;
                try
                {
                    // decimal.Parse uses the invariant culture. Text that fails to parse yields a
                    // constant of 0 rather than an error.
                    expr = new ConstantHExpr(decimal.Parse(value_ren, CultureInfo.InvariantCulture));
                }
                catch (Exception)
                {
                    // For example, text "abc" or an empty element yields ConstantHExpr(0).
                    expr = new ConstantHExpr(decimal.Parse("0"));
                }
                return expr;
            }
            else if (string.Compare("field", exprType, true) == 0)
            {
                // A field expression never produces an object: both the empty and non-empty cases
                // end in null.
                value_ren = node.InnerText.Trim();
                if (string.IsNullOrEmpty(value_ren))
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static XmlElement save(AbstractExpr expr, XmlElement xml)
        {
            // The element is created before the type check. It is returned with no attributes or
            // text for a ConstantHExpr, and null is returned for any other expression.
            XmlElement node = xml.OwnerDocument.CreateElement("Expr");
            if (!(expr is ConstantHExpr))
            {
                return null;
            }
            return node;
        }
    }
}
