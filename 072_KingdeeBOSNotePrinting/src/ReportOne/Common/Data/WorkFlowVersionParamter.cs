/*
 * Extension parameter carrying a workflow process id and version id, read from and written to a
 * WorkFlowVersion child of the Param element. Through GetOrCreateWorkFlowPara a data extend holds
 * one such parameter: the first call builds and registers it, later calls change its VersionId
 * only when the XML names the same process. Create builds one from ids with no XML. A missing
 * WorkFlowVersion child throws KDException both when building and when updating.
 */
using Kingdee.BOS.Log;
using System.Linq;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
	/// <summary>
	/// 工作流版本扩展参数
	/// </summary>
	public class WorkFlowVersionParamter : AbstractDataExtendParamter
	{
		private static readonly string ParaWorkFlowVersion = "WorkFlowVersion";
		private static readonly string ChildNodeKey = "WorkFlowVersion";
		private static readonly string AttProcKey = "ProcId";
		private static readonly string AttVersionKey = "VersionId";

		/// <summary>
		/// 流程Id
		/// </summary>
		public readonly string ProcId;

		/// <summary>
		/// 版本Id
		/// </summary>
		public string VersionId;

		internal static WorkFlowVersionParamter GetOrCreateWorkFlowPara(DataExtend dataExtend, XmlElement xmlElement)
		{
			// The first existing parameter of this type is reused; none found means this XML is
			// the first seen.
			WorkFlowVersionParamter paramter = dataExtend.GetParamterList().FirstOrDefault(x => x is WorkFlowVersionParamter) as WorkFlowVersionParamter;
			if (paramter == null)
			{
				paramter = new WorkFlowVersionParamter(xmlElement);
				dataExtend.AddDataExtendParameter(paramter);
			}
			else
			{   //如果有则替换
				paramter.UpdateXmlElement(xmlElement);
			}
			return paramter;
		}

		private WorkFlowVersionParamter(XmlElement xmlElement)
			: base(xmlElement)
		{
			if (xmlElement[ChildNodeKey] == null)
			{
				throw new KDException("WorkFlowVersionParamter", "参数异常:WorkFlowVersion");
			}
			XmlAttribute procAtt = xmlElement[ChildNodeKey].Attributes[AttProcKey];
			if (procAtt != null)
			{
				this.ProcId = procAtt.Value;
			}

			XmlAttribute xmlAtte = xmlElement[ChildNodeKey].Attributes[AttVersionKey];
			if (xmlAtte != null)
			{
				this.VersionId = xmlAtte.Value;
			}
		}

		private void UpdateXmlElement(XmlElement xmlElement)
		{
			if (xmlElement[ChildNodeKey] == null)
			{
				throw new KDException("WorkFlowVersionParamter", "参数异常:WorkFlowVersion");
			}
			XmlAttribute procAtt = xmlElement[ChildNodeKey].Attributes[AttProcKey];
			// An absent ProcId attribute counts as an empty string, so it matches only a stored
			// empty ProcId; a stored null never matches. For example stored "P1" and incoming "P2"
			// leave VersionId unchanged.
			string procId = string.Empty;
			if (procAtt != null)
			{
				procId = procAtt.Value;
			}

			if (procId != this.ProcId)
			{
				// 工作流流程不一致，无法处理版本
				return;
			}

			// A missing VersionId attribute keeps the current version.
			XmlAttribute xmlAtte = xmlElement[ChildNodeKey].Attributes[AttVersionKey];
			if (xmlAtte != null)
			{
				this.VersionId = xmlAtte.Value;
			}
		}

		internal WorkFlowVersionParamter(string procId, string versionId)
			: base(ParaWorkFlowVersion)
		{
			ProcId = procId;
			VersionId = versionId;
		}

		/// <summary>
		/// 创建工作流版本参数
		/// </summary>
		/// <param name="procId">流程Id</param>
		/// <param name="versionId">版本Id</param>
		/// <returns></returns>
		public static WorkFlowVersionParamter Create(string procId, string versionId)
		{
			return new WorkFlowVersionParamter(procId, versionId);
		}

		protected override void InnerWrtieXml(XmlDocument xmlDocument, XmlElement xmlPara)
		{
			XmlElement childNode = xmlDocument.CreateElement(ChildNodeKey);
			xmlPara.AppendChild(childNode);
			// Null ids are left out of the XML, so reading it back gives null for them again.
			if (VersionId != null)
			{
				XmlAttribute xmlVersionAtt = xmlDocument.CreateAttribute(AttVersionKey);
				xmlVersionAtt.Value = VersionId;
				childNode.Attributes.Append(xmlVersionAtt);
			}

			if (ProcId != null)
			{
				XmlAttribute xmlProcAtt = xmlDocument.CreateAttribute(AttProcKey);
				xmlProcAtt.Value = ProcId;
				childNode.Attributes.Append(xmlProcAtt);
			}
		}

		internal override void InitParams(DataExtend dataExtend)
		{
			// Registers this instance itself with the data extend.
			dataExtend.AddDataExtendParameter(this);
		}
	}
}
