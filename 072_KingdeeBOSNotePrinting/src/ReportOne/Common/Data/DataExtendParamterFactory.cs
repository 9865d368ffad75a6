/*
 * Turns a Param XML element into the matching extension parameter by its name attribute:
 * WorkFlowVersion, DynamicFields and GroupDynamicFields each go to their type's get-or-create
 * method, which may reuse a parameter the data extend already holds. A null element or any other
 * name gives null.
 */
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
	/// <summary>
	/// 扩展参数静态创建
	/// </summary>
	public static class DataExtendParamterFactory
	{
		private static readonly string ParaWorkFlowVersion = "WorkFlowVersion";
		private static readonly string ParaDynamicFields = "DynamicFields";
		private static readonly string ParaGroupDynamicField = "GroupDynamicFields";

		/// <summary>
		/// 创建扩展参数，以后有新的参数可在这个地方添加
		/// </summary>
		/// <param name="dataExtend"></param>
		/// <param name="xmlElement">使用绑定的Schema,例如：&lt;Param name="WorkFlowVersion">...&lt;/Param></param>
		/// <returns></returns>
		public static AbstractDataExtendParamter CreateParamter(DataExtend dataExtend, XmlElement xmlElement)
		{
			if (xmlElement == null)
			{
				return null;
			}
			AbstractDataExtendParamter paramter = null;
			// Names are compared ordinally and case-sensitively, so a name differing only in
			// letter case matches none of the three.
			string att = AbstractDataExtendParamter.GetAttributeName(xmlElement);

			if (att == ParaWorkFlowVersion)
			{
				paramter = WorkFlowVersionParamter.GetOrCreateWorkFlowPara(dataExtend, xmlElement);
			}
			else if (att == ParaDynamicFields)
			{
				paramter = DynamicFieldParamter.GetOrCreateDynamicFieldPara(dataExtend, xmlElement);
			}
			else if (att == ParaGroupDynamicField)
			{
				paramter = GroupDynamicFieldParamter.GetOrCreateDynamicFieldPara(dataExtend, xmlElement);
			}

			if (paramter == null)
				return null;
			return paramter;
		}
	}
}
