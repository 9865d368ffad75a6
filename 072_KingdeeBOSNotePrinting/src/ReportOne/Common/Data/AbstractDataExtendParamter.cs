/*
 * Base type for named extension parameters of a data set, kept as an XML Param element whose name
 * attribute holds ParamName. WriteXmlElement builds that element and lets subclasses add child
 * content through InnerWrtieXml; InitParams and FillDataSource are empty hooks for subclasses.
 * AssociateParamter adds an Associate child carrying a parent data source id and a join string,
 * and its InitParams copies both into a DataParameterSource found or created by name.
 * SearializeXmlInner turns any object into indented XML text with no declaration or namespaces.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
	/// <summary>
	/// DataSet扩展参数
	/// </summary>
	public class AbstractDataExtendParamter : ICloneable
	{
		private static readonly string NodeKey = "Param";
		private static readonly string AttKey = "name";

		/// <summary>
		/// 参数名称
		/// </summary>
		public readonly string ParamName;

		internal AbstractDataExtendParamter(XmlElement xmlElement)
		{
			// A missing name attribute leaves ParamName null instead of throwing.
			if (xmlElement.Attributes[AttKey] == null) return;
			this.ParamName = xmlElement.Attributes[AttKey].Value;
		}

		internal AbstractDataExtendParamter(string paraName)
		{
			ParamName = paraName;
		}

		internal XmlElement WriteXmlElement(XmlDocument xmlDocument)
		{
			// Without a document there is nothing to create nodes from, so null is returned.
			if (xmlDocument == null) return null;
			XmlElement xmlPara = xmlDocument.CreateElement(NodeKey);
			XmlAttribute attrib = xmlDocument.CreateAttribute(AttKey);
			attrib.Value = ParamName;
			xmlPara.Attributes.Append(attrib);
			// Subclass content goes inside the same Param element, after its name attribute.
			InnerWrtieXml(xmlDocument, xmlPara);
			return xmlPara;
		}

		internal static string GetAttributeName(XmlElement xmlElement)
		{
			// Null-safe read of the name attribute; the factory uses it to pick the parameter type
			// before anything is built.
			if (xmlElement == null || xmlElement.Attributes[AttKey] == null) return null;
			return xmlElement.Attributes[AttKey].Value;
		}

		protected virtual void InnerWrtieXml(XmlDocument xmlDocument, XmlElement xmlPara)
		{
			return;
		}

		[Obsolete("废弃，考虑由静态构造实现，各类型考虑是加入到数据实体中还是修改模式")]
		internal virtual void InitParams(DataExtend dataExtend)
		{
			return;
		}

		internal virtual void FillDataSource(R1PrintDataSource dataSource)
		{
			return;
		}

		#region  ICloneable 成员

		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Shallow copy: reference fields are shared with the original.
			return this.MemberwiseClone();
		}

		#endregion

		internal static string SearializeXmlInner<T>(T obj)
		{
			// An empty prefix and namespace pair stops XmlSerializer from adding its default xsi
			// and xsd namespace declarations.
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new[] { new XmlQualifiedName("", "") });
			XmlWriterSettings settings = new XmlWriterSettings
			{
				OmitXmlDeclaration = true,
				Encoding = Encoding.UTF8,
				Indent = true,
			};
			StringBuilder sbStr = new StringBuilder();
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (StringWriter sw = new StringWriter(sbStr))
			{
				using (XmlWriter writer = XmlWriter.Create(sw, settings))
				{
					serializer.Serialize(writer, obj, ns);
				}
			}
			// The text is read only after both writers are disposed, so everything written has
			// been flushed into sbStr.
			return sbStr.ToString();
		}
	}

	/// <summary>
	/// 数据MOdel关联表
	/// </summary>
	internal class AssociateParamter : AbstractDataExtendParamter
	{
		private static readonly string ChildNodeKey = "Associate";
		private static readonly string AttDsKey = "dataSourceID";

		/// <summary>
		/// 父数据源
		/// </summary>
		public readonly string ParentDataSourceName;

		/// <summary>
		/// 表示关联字符串Fparent_url:JOINTYPE:Fuseorg
		/// </summary>
		public readonly string AssociateInfo;


		private AssociateParamter(XmlElement xmlElement)
			: base(xmlElement)
		{
			// Without an Associate child both fields stay null.
			if (xmlElement[ChildNodeKey] != null)
			{
				XmlAttribute xmlAtte = xmlElement[ChildNodeKey].Attributes[AttDsKey];
				if (xmlAtte != null)
				{
					this.ParentDataSourceName = xmlAtte.Value;
				}
				this.AssociateInfo = xmlElement[ChildNodeKey].InnerText;
			}
		}

		protected override void InnerWrtieXml(XmlDocument xmlDocument, XmlElement xmlPara)
		{
			XmlElement childNode = xmlDocument.CreateElement(ChildNodeKey);
			xmlPara.AppendChild(childNode);
			// The dataSourceID attribute is written only when a parent data source is known.
			if (ParentDataSourceName != null)
			{
				XmlAttribute xmlAtte = xmlDocument.CreateAttribute(AttDsKey);
				xmlAtte.Value = ParentDataSourceName;
				childNode.Attributes.Append(xmlAtte);
			}
			childNode.InnerText = AssociateInfo;
		}

		internal override void InitParams(DataExtend dataExtend)
		{
			// 将参数设置为实体形式
			if (ObjectUtils.IsNullOrEmpty(ParamName)) return;

			IList list = dataExtend.GetParamSources();
			// Reusing a source with the same name means repeated calls update one entry instead of
			// adding duplicates; a new source is added to the list before its name is set.
			DataParameterSource para = GetParamSourceFromList(list, ParamName);
			if (para == null)
			{
				para = new DataParameterSource();
				list.Add(para);
				para.SetParamName(ParamName);
			}

			para.SetReferenceDataName(ParentDataSourceName);
			para.SetValue(AssociateInfo);
		}

		private static DataParameterSource GetParamSourceFromList(IList list, string name)
		{
			DataParameterSource dataParameterSource;
			foreach (object item in list)
			{
				// Every list item is cast to DataParameterSource, so an item of another type
				// throws InvalidCastException.
				dataParameterSource = (DataParameterSource)item;
				if (dataParameterSource.Name == name)
				{
					return dataParameterSource;
				}
			}
			return null;
		}
	}
}
