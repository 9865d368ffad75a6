/*
 * Base class for translators between report objects and XML elements. Each subclass claims the
 * nodes or objects it handles through the two isMatch overloads and builds or writes the
 * object-specific parts, while this class reads and writes the shared attributes. The public
 * fromXml and toXml store the reader or writer and the style cache in fields before calling the
 * protected overloads, so helpers that use _styleCache work only inside those calls. Loading
 * applies location, then subclass attributes, then common element attributes; saving writes common
 * attributes first, then location, then subclass attributes.
 */
using System;
using System.Xml;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans
{
	public abstract class AbstractObjectXmlTrans : IObjectXmlTrans
	{
		protected IR1XmlRecursiveReader _r1Reader;
		protected IR1XmlRecursiveWriter _r1Writer;
		protected StyleCache _styleCache;
		protected IAnObjectFactory _objFactory;
		
		public AbstractObjectXmlTrans(IAnObjectFactory factory)
		{
			_objFactory = factory;
		}
		
		protected IAnObjectFactory getFactory() {
			return _objFactory;
		}
		
		/// <summary>
		/// A node that is not matched returns null and leaves the stored reader and cache as they
		/// were.
		/// </summary>
		public virtual IReportObject fromXml(IR1XmlRecursiveReader reader, XmlElement node, StyleCache styleCache)
		{
			if(isMatch(node)) {
				this._r1Reader = reader;
				this._styleCache = styleCache;
				return fromXml(node);
			}
			else return null;
		}

		protected virtual void loadElementCommon(XmlElement nodeElement, IElement ele)
		{
			// The id attribute must exist; without it the Value access throws.
			ele.SetId(nodeElement.Attributes["id"].Value);
			string styleId;
			StyleAttributes sa;
			if(nodeElement.Attributes["styleId"]!=null){
				styleId = nodeElement.Attributes["styleId"].Value;
				// An unknown style id leaves the element's style and IsPrintDataOnly unchanged. A
				// known one also marks the element print-data-only when the cache reports that
				// style's layer as hidden.
				sa = _styleCache.GetStyle(styleId);
				if (sa != null) {
					ele.SetStyleAttribute(Styles.getSA(sa));
					ele.IsPrintDataOnly = _styleCache.IsHideByLayer(sa.GetLayerID());
				}
			}
			bool hide = false;
			if (nodeElement.Attributes["hide"] != null) {
				// Only the exact, case-sensitive "true" hides the element; any other value or a
				// missing attribute ends in SetHide(false).
				if (nodeElement.Attributes["hide"].Value.Equals("true")){
					hide = true;
				}
			}
			// This flag is only ever switched on here; a missing or non-"true" attribute keeps the
			// element's current setting.
			if (nodeElement.Attributes["useStretchInExport"] != null && "true"==nodeElement.Attributes["useStretchInExport"].Value) {
				ele.SetUseStretchInPdfExport(true);
			}
			if(hide)
				ele.SetHide(true);
			else
				ele.SetHide(false);
			
			if (nodeElement.Attributes["wrapWordVersion"] != null)
			{
				int wordVer;
				// A value that does not parse as an int is ignored, and WrapWordVersion keeps its
				// prior value.
				if(int.TryParse(nodeElement.Attributes["wrapWordVersion"].Value,out wordVer))
					ele.WrapWordVersion=wordVer;
			}
			ElementBuilder.LoadElement(ele as AbstractElement, nodeElement);
		}

		protected virtual void loadObjectCommon(XmlElement nodeRo, IReportObject ro)
		{
			loadObjectLocation(nodeRo, ro);
			loadObjectOther(nodeRo, ro);
			loadElementCommon(nodeRo, ro);
		}
		
		protected virtual void loadObjectLocation(XmlElement nodeRo, IReportObject ro)
		{
			// Missing coordinates default to 0; a present but non-integer value makes int.Parse
			// throw FormatException.
			ro.setXLom(nodeRo.Attributes["x"] == null ? 0 : int.Parse(nodeRo.Attributes["x"].Value));
			ro.setYLom(nodeRo.Attributes["y"] == null ? 0 : int.Parse(nodeRo.Attributes["y"].Value));
			ro.setWidthLom(nodeRo.Attributes["width"] == null ? 0 : int.Parse(nodeRo.Attributes["width"].Value));
			ro.setHeightLom(nodeRo.Attributes["height"] == null ? 0 : int.Parse(nodeRo.Attributes["height"].Value));
		}

		protected abstract bool isMatch(XmlElement node);
		
		protected abstract IReportObject fromXml(XmlElement node);
		
		protected abstract void loadObjectOther(XmlElement nodeRo, IReportObject ro);
		
		protected abstract bool isMatch(IReportObject ro);
		
		public virtual XmlElement toXml(IR1XmlRecursiveWriter writer, IReportObject ro, StyleCache styleCache, XmlElement xml)
		{
			if(isMatch(ro)) {
				this._r1Writer = writer;
				this._styleCache = styleCache;
				return toXml(ro, xml);
			}
			else return null;
		}

		protected abstract XmlElement toXml(IReportObject ro, XmlElement xml);

		protected virtual void saveObjectCommon(IReportObject ro, XmlElement node)
		{
			this.saveElementCommon(ro, node);
			saveObjectLocation(ro, node);
			saveObjectOther(ro, node);
		}

		protected virtual void saveObjectLocation(IReportObject ro, XmlElement node) {
			XmlAttribute attr = node.OwnerDocument.CreateAttribute("x");
			attr.Value = ro.getXLom().ToString();
			node.Attributes.Append(attr);
			attr = node.OwnerDocument.CreateAttribute("y");
			attr.Value = ro.getYLom().ToString();
			node.Attributes.Append(attr);
			attr = node.OwnerDocument.CreateAttribute("width");
			attr.Value = ro.getWidthLom().ToString();
			node.Attributes.Append(attr);
			attr = node.OwnerDocument.CreateAttribute("height");
			attr.Value = ro.getHeightLom().ToString();
			node.Attributes.Append(attr);	
		}
		
		protected abstract void saveObjectOther(IReportObject ro, XmlElement node);
		
		protected virtual void saveElementCommon(IElement ele, XmlElement node)
		{
			XmlAttribute attr;
			attr = node.OwnerDocument.CreateAttribute("id");
			attr.Value = ele.GetId();
			node.Attributes.Append(attr);
			if (ele.GetStyleAttribute() != null) {
				// cacheStyle registers the style in the shared cache, and the id it returns is
				// what loadElementCommon later passes to GetStyle.
				string styleId = _styleCache.cacheStyle(ele.GetStyleAttribute());
				attr = node.OwnerDocument.CreateAttribute("styleId");
				attr.Value = styleId;
				node.Attributes.Append(attr);
			}
			// hide, useStretchInExport and wrapWordVersion are written only when true, true and
			// above zero. On load, an absent hide becomes false, while the other two keep the
			// element's existing value.
			if (ele.IsHide()) {
				attr = node.OwnerDocument.CreateAttribute("hide");
				attr.Value = "true";
				node.Attributes.Append(attr);
			}
			if (ele.GetUseStretchInPdfExport()) {
				attr = node.OwnerDocument.CreateAttribute("useStretchInExport");
				attr.Value = "true";
				node.Attributes.Append(attr);
			}
			if (ele.WrapWordVersion> 0) {
				attr = node.OwnerDocument.CreateAttribute("wrapWordVersion");
				attr.Value = ele.WrapWordVersion.ToString();
				node.Attributes.Append(attr);
			}
			ElementBuilder.SaveElement(ele as AbstractElement, node);
		}

		protected static void setIntAttr(XmlElement node, string key, int value) { 
			XmlAttribute attr = node.OwnerDocument.CreateAttribute(key);
			attr.Value = value.ToString();
			node.Attributes.Append(attr);
		}
		
		/// <summary>
		/// Returns int.MinValue to mark an absent attribute; a non-numeric value throws instead.
		/// </summary>
		protected static int getIntAttr(XmlElement node, string key) { 
			if (node.Attributes[key] != null && node.Attributes[key].Value != null) {
				return int.Parse(node.Attributes[key].Value);
			}
			else return int.MinValue;
		}
		
		protected static void saveScript(IElement ele, XmlElement node)
		{
		}
		
		protected static void loadScript(XmlElement node, IElement ele)
		{
			// Takes the first child element named Script; without one, the element's script is
			// left unchanged.
			XmlElement script = node["Script"];
			if (script != null)
			{
				ele.SetScript(script.InnerText);
			}
		}
	}
}
