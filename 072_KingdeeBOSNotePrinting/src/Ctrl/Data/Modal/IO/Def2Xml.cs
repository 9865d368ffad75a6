/*
 * Moves definition objects to and from XML attributes. Def2Xml writes the name, the alias and
 * chosen properties onto an element, and Xml2Def reads them back into an IDefObj and its property
 * dictionary. The property helpers only handle keys or attribute names that appear in a
 * caller-supplied list.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using System;
using System.Xml;
using System.Collections;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;

namespace Kingdee.BOS.NotePrinting.Ctrl.Data.Modal.IO
{

	public class Def2Xml
	{
		public const string T_PARAMETERS =	"Parameters";
		public const string T_PARAMETER =	"Parameter";
		public const string A_VERSION =		"version";
		public const string A_NAME =			"name";
		public const string A_TYPE =			"type";
		public const string A_ALIAS =		"alias";
		public const string A_DESC =			"desc";
		public const string A_DATA_TYPE=		"dataType";
		public const string A_EXPR =			"expr";

		#region ToDOM
		public static void MakeDefObj( IDefObj obj, XmlElement xmlObj) 
		{
			string v	 = obj.Name;
			XmlAttribute attr;
			// A null name or alias adds no attribute, so the element carries only the values that
			// are set.
			if( v != null ){ attr = xmlObj.OwnerDocument.CreateAttribute(A_NAME);  attr.Value= v; xmlObj.Attributes.Append( attr ); }

			v = obj.Alias;
			if( v != null ){ attr = xmlObj.OwnerDocument.CreateAttribute(A_ALIAS); attr.Value= v; xmlObj.Attributes.Append( attr ); }

			System.Collections.IDictionary p = obj.GetProperties();
			// The alias and desc entries of the property dictionary are handed to LangUtil after
			// the plain attributes are written.
			LangUtil.SaveProperty( A_ALIAS, p, xmlObj);
			LangUtil.SaveProperty( A_DESC, p, xmlObj);
		}

		public static void MakeProperties( String [] names, System.Collections.IDictionary ps, XmlElement xml) 
		{
			foreach( DictionaryEntry ent in ps) 
			{
				// Every key is cast to string, so a non-string key in ps throws even if it would
				// not match.
				String n = ( string)ent.Key;
				for( int i = 0; i < names.Length; i++) 
				{
					if( names[i] == n) 
					{
						XmlAttribute attr= xml.OwnerDocument.CreateAttribute( n);
						// The value of a matching key is cast to string, so a non-string value
						// under a listed name throws. Keys not in names are skipped.
						attr.Value = ( String)ent.Value;
					    xml.Attributes.Append( attr);
						break;
					}
				}
			}
		}

		#endregion ToDOM
	}


	public class Xml2Def
	{
		#region Parse XmlElement DOM
		public static void ParseDefObj( IDefObj obj, XmlElement xmlObj) 
		{
			// A missing name attribute makes the indexer return null, so .Value throws; a missing
			// alias attribute becomes an empty string instead.
			obj.Name =	xmlObj.Attributes[ Def2Xml.A_NAME ].Value;
			obj.Alias = (xmlObj.Attributes[ Def2Xml.A_ALIAS ] == null) ? "" : xmlObj.Attributes[ Def2Xml.A_ALIAS ].Value;

			System.Collections.IDictionary p = obj.GetProperties();
			LangUtil.LoadProperty( Def2Xml.A_ALIAS,	p, xmlObj);
			LangUtil.LoadProperty( Def2Xml.A_DESC,	p, xmlObj);
		}

		#endregion Parse XmlElement DOM
		
		public static void UpgradeSC( DefObj obj, XmlElement xml) 
		{
			/* for upgrade item */
			obj.Name =	xml.Attributes[ Def2Xml.A_NAME ].Value;
		}

		public static void ParseProperties( String [] names, System.Collections.IDictionary ps, XmlElement xml) 
		{
			foreach( XmlAttribute attr in xml.Attributes) 
			{
				String n= attr.Name;
				for( int i = 0; i < names.Length; i++) 
				{
					if( names[i] == n) 
					{
						// IDictionary.Add throws if ps already holds that key, for example when
						// parsing into an object that was loaded before.
						ps.Add( n, attr.Value);
						break;
					}
				}
			}
		}
	}
}
