/*
 * Holds a named definition object: a name, an alias, a description, a namespace and a Hashtable of
 * extra properties that is created only when needed. The display name is the alias, or else the
 * part of the name before the first dot. The full name is the namespace string joined to the name
 * with a slash.
 */
using System;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
	public class DefObj : IDefObj
	{
		public INameSpace NameSpace
		{
			get
			{
				return nameSpace;
			}
			set
			{
				nameSpace = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public string Alias
		{
			get
			{
				return alias;
			}
			set
			{
				this.alias = value;
			}
		}

		/// <summary>
		/// 对象的描述信息
		/// </summary>		
		public String Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}
				
		/// <summary>
		/// 所有属性的表达
		/// </summary>
		/// <returns>返回此对象的所有属性列表</returns>
		public System.Collections.IDictionary GetProperties() 
		{
			// The table is created on first request, so a caller that writes into the returned
			// dictionary is writing this object's own properties.
			if( this.properties == null ) 
				this.properties = new System.Collections.Hashtable();
		
			return this.properties;
		}

		public object GetProperty( String name) 
		{
			// Reads never create the table; a missing table and a missing key both give null.
			if( this.properties == null) return null;
			else return this.properties[ name];
		}
		public String GetStrProperty( String name) 
		{
			// A stored value that is not a string makes this cast throw InvalidCastException.
			return ( String)this.GetProperty( name);
		}

		public void SetProperty( String name, object val) 
		{
			if( this.properties == null ) 
				this.properties = new System.Collections.Hashtable();
			// Hashtable.Add throws if the name is already present, so calling this twice with the
			// same name fails instead of replacing the value.
			this.properties.Add( name, val);
		}
		
		public String GetAliasName() 
		{
			if( !StringUtil.IsEmpty( this.alias )) return this.alias;
			
			// With no alias, the name "order.detail" gives "order", and a name without a dot is
			// returned whole; a null name throws here.
			int i = this.name.IndexOf( '.' );
			return (i == -1)? this.name : this.name.Substring(0, i );
		}

		/// <summary>
		/// Returns the alias name of this object.
		/// </summary>
		public override String ToString() 
		{
			return GetAliasName();
		}

		/// <summary>
		/// copy the partial parameter from target
		/// </summary>
		/// <param name="obj">target</param>
		public void Copy( IDefObj obj) 
		{
			// The name is taken from any IDefObj, but the alias, description and namespace are
			// taken only when the source is a DefObj. A null source value never overwrites an
			// existing one, and the property table is not copied.
			if( obj.Name != null)		this.Name	=obj.Name;
			DefObj src = obj as DefObj;
			if( src != null)
			{
				if( src.Alias != null)		this.Alias	=src.Alias;
				if( src.Description != null)	this.Description	=src.Description;
				if( src.NameSpace != null)	this.NameSpace	=src.NameSpace;
			}
		}

		/// <summary>
		/// 返回此对象的全限定名
		/// </summary>
		/// <returns>此对象的全限定名</returns>
		public String GetFullName() 
		{
			if( this.name == null ) return null;
			
			System.Text.StringBuilder sb= new System.Text.StringBuilder();

			INameSpace ns = this.nameSpace;
			if( ns != null) 
			{
				String s = ns.getString();
				if( s != null) sb.Append( ns.getString());
			}
			// The slash is always appended, so with no namespace, or a namespace whose string is
			// null, the name "total" becomes "/total".
			sb.Append( "/");
			sb.Append( this.name);
			return sb.ToString();
		}

		public const string P_ALIAS = "alias";
		public const string P_DESC = "desc";

		private System.Collections.IDictionary properties;
		private INameSpace nameSpace;
		private string name;
		private string alias;
		private string description;
	}
}
