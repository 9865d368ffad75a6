/*
 * Describes a report parameter: a DefObj extended with a data type, a default value and an
 * allow-null flag. It also has shared static parameters whose names, with the external reference
 * type, make up the list of custom attribute names. Equality and hashing use only the name, so two
 * parameters with the same name are equal whatever their type or alias.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.Ctrl.Common;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Data
{
	/// <summary>
	/// Summary description for Parameter.
	/// </summary>
	public class Parameter : DefObj
	{

		public Parameter() 
		{
		}

		/// <summary>
		/// The name and alias go through the DefObj properties and the type through its setter, so
		/// the result matches a parameter built with the default constructor and then set field by
		/// field.
		/// </summary>
		public Parameter( String name, DataType type, String alias) 
		{
			this.Name = name;
			this.setDataType( type);
			this.Alias=alias;
		}

		public DataType getDataType()
		{
			return this.dataType;
		}

		public void setDataType( DataType t)
		{
			this.dataType = t;
		}

		public String getDefaultValue()
		{
			return this.defaultValue;
		}

		public void setDefaultValue( String v)
		{
			this.defaultValue = v;
		}

		public bool isAllowNull()
		{
			return this.isallowNull ;
		}

		public void setAllowNull( bool b)
		{
			this.isallowNull = b;
		}

		public void copy( Parameter obj) 
		{
			// Copy applies the DefObj fields with their null-skipping rule first. These three
			// fields are then overwritten unconditionally, so a null default value in obj replaces
			// a non-null one here.
			this.Copy( obj);
			this.dataType		=obj.dataType;
			this.isallowNull	=obj.isallowNull;
			this.defaultValue	=obj.defaultValue;
		}

		/// <summary>
		/// 参数是否可见
		/// </summary>
		public static Parameter P_isVisible	=new Parameter( "isVisible", DataType.BOOLEAN, ResManager.LoadKDString("是否可见","002024030006199",Kingdee.BOS.Resource.SubSystemType.FORM, new object[0] ));

		/// <summary>
		/// 参数是否数据视图参数
		/// </summary>
		public static Parameter P_isDataView	=new Parameter( "isDataView", DataType.BOOLEAN,ResManager.LoadKDString("数据视图","002024030006202",Kingdee.BOS.Resource.SubSystemType.FORM, new object[0] ));
		/// <summary>
		/// 参数是否主数据参数
		/// </summary>
		public static Parameter P_isMainData	=new Parameter( "isMainData", DataType.BOOLEAN,ResManager.LoadKDString("主数据","002024030006205",Kingdee.BOS.Resource.SubSystemType.FORM, new object[0] ));
		/// <summary>
		/// dataURI存储参数数据视图的URI
		/// </summary>
		public static Parameter P_dataURI	=new Parameter( "dataURI", DataType.STRING ,ResManager.LoadKDString("数据URI","002024030006208",Kingdee.BOS.Resource.SubSystemType.FORM, new object[0] ));
		/// <summary>
		/// 参数的最大值
		/// </summary>
		public static Parameter P_maxValue	=new Parameter( "maxValue", DataType.STRING ,ResManager.LoadKDString("最大值","002024030006211",Kingdee.BOS.Resource.SubSystemType.FORM, new object[0] ));
		/// <summary>
		/// 参数的最小值
		/// </summary>
		public static Parameter P_minValue	=new Parameter( "minValue", DataType.STRING ,ResManager.LoadKDString("最小值","002024030006214",Kingdee.BOS.Resource.SubSystemType.FORM, new object[0] ));

		/// <summary>
		/// 所有定制属性的列表ATTR_EX_REF_TYPE
		/// </summary>
		public static string [] CUSTEM_PROPERTIES = {
														P_isVisible.Name, 
														P_isDataView.Name,
														P_dataURI.Name,
														P_isMainData.Name,
														P_maxValue.Name,
														P_minValue.Name,
														Parameter.ATTR_EX_REF_TYPE
													};
		/// <summary>
		/// Being const, this value is available when CUSTEM_PROPERTIES is built. The static
		/// Parameter fields that list reads are declared above it, so in textual initialization
		/// order they already exist.
		/// </summary>
		public const string ATTR_EX_REF_TYPE= "external_ref_type";

		private DataType dataType;
		private bool isallowNull;
		private string defaultValue;


		/// <summary>
		/// The hash follows Name so that it agrees with the name-based Equals; a parameter without
		/// a name falls back to the inherited object hash.
		/// </summary>
		public override int GetHashCode()
		{
			return Name == null ? base.GetHashCode() : Name.GetHashCode();
		}
		public override bool Equals(object obj)
		{ 
			// Names are compared with string ==, which is ordinal and case-sensitive, so
			// "isVisible" and "IsVisible" differ. Any argument that is not a Parameter falls back
			// to reference equality, because DefObj does not override Equals.
			if( obj  is Parameter ) return ((Parameter)obj).Name == Name;
			return base.Equals( obj);
		}
	}
}
