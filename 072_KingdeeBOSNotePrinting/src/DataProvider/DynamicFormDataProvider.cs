/*
 * Supplies print data for a dynamic form whose rows come from a plug-in rather than from a
 * database query. GetData builds a temporary object type from the data source's field keys plus
 * any associate-print and expression fields, and passes it to the plug-in's prepare-print-data
 * event. It then copies the objects the plug-in returns into the event's type, fills expression
 * fields and formats the cells. When the plug-in supplies no objects, GetData returns null and
 * formatedDatas stays null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.NotePrinting.Framework.DataSource;
using Kingdee.BOS.NotePrinting.ReportOne.Print;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataSourceUtil = Kingdee.BOS.NotePrinting.Framework.DataSource.DataSourceUtil;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
	public class DynamicFormDataProvider : BaseDataProvider
	{
		/// <summary>
		/// 重载构造函数
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="metadata"></param>
		/// <param name="eventProxy"></param>
		public DynamicFormDataProvider(Context ctx, FormMetadata metadata, DynamicFormViewPlugInProxy eventProxy)
		{
			this.Context = ctx;
			this.BusinessInfo = metadata.BusinessInfo;
			this.EventProxy = eventProxy;
		}

		/// <summary>
		/// 重载构造函数
		/// </summary>
		/// <param name="view"></param>
		/// <param name="metadata"></param>
		/// <param name="eventProxy"></param>
		public DynamicFormDataProvider(IDynamicFormView view, FormMetadata metadata, DynamicFormViewPlugInProxy eventProxy)
		{
			this.View = view;
			this.Context = view.Context;
			this.FormMetadata = metadata;
			this.EventProxy = eventProxy;
			this.BusinessInfo = metadata.BusinessInfo;
			this.InitOption(view);
		}

		public override DynamicObjectCollection GetData(R1PrintDataSource dataSource, out IList formatedDatas)
		{
			formatedDatas = null;
			if (dataSource == null)
				return null;
			if (dataSource.Fields == null)
				return null;

			//注册了动态属性
			DynamicObjectType dt = RegisterDynamicProperty(dataSource);
			// The plug-in gets an empty field list and a null last argument; the object type it
			// leaves in the event, not dt, is used to build the rows.
			PreparePrintDataEventArgs e = PluginPreparePrintData(dataSource, new List<string>(), dt, null);
			DynamicObjectCollection dyObjs = null;
			if (e.DataObjects != null)
			{
				dyObjs = GetEntityData(e.DynamicObjectType, e.DataObjects);
				PackageData<DynamicObjectCollection> fieldData = new PackageData<DynamicObjectCollection>(dyObjs);
				// A null result from FillDynamicField keeps the copied rows unchanged.
				PackageData<DynamicObjectCollection> newbillData = DataSourceUtil.FillDynamicField(this, dataSource, fieldData);
				if (newbillData != null)
				{
					dyObjs = newbillData.Data;
				}
				formatedDatas = FormatCellValue(dyObjs);
			}
			return dyObjs;
		}

		/// <summary>
		/// GetEntityData
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="objs"></param>
		/// <returns></returns>
		private DynamicObjectCollection GetEntityData(Orm.Metadata.DataEntity.DynamicObjectType objectType, DynamicObject[] objs)
		{
			//新建DynamicObjectCollection扩展对象，该对象与LST[DynamicObject]本质相同
			DynamicObjectCollection returnObj = new DynamicObjectCollection(objectType, null);

			if (objs != null)
			{
				foreach (DynamicObject obj in objs)
				{
					returnObj.Add(this.GetEntityFieldData(obj, objectType));
				}
			}
			return returnObj;
		}

		/// <summary>
		/// 通过传入对象的属性名称批量获取数据范围
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="objectType"></param>
		/// <returns></returns>
		private DynamicObject GetEntityFieldData(DynamicObject obj, Orm.Metadata.DataEntity.DynamicObjectType objectType)
		{
			// Copies by property name: properties the source object lacks stay null and extra
			// source properties are dropped, so every row has the same shape.
			DynamicObject cloneObj = new DynamicObject(objectType);
			foreach (DynamicProperty dy in cloneObj.DynamicObjectType.Properties)
			{
				cloneObj[dy] = null;
				if (obj.DynamicObjectType.Properties.Contains(dy.Name))
				{
					cloneObj[dy] = obj[dy.Name];
				}
			}
			return cloneObj;
		}

		/// <summary>
		/// 根据数据源，注册动态属性
		/// </summary>
		/// <param name="dataSource"></param>
		private DynamicObjectType RegisterDynamicProperty(R1PrintDataSource dataSource)
		{
			//注册动态属性
			DynamicObjectType dt = new DynamicObjectType("tempObject");
			//获取字段列表
			List<string> list = dataSource.Fields as List<string>;
			foreach (string item in list)
			{
				string fieldKey = item;
				// Dots become underscores for property names, e.g. "FSupplier.Name" becomes
				// "FSupplier_Name"; a key already registered is not registered again.
				if (fieldKey.Contains("."))
				{
					fieldKey = fieldKey.Replace(".", "_");
				}
				if (!dt.Properties.Contains(fieldKey))
				{
					dt.RegisterSimpleProperty(fieldKey, typeof(object), null, false, new object[1]
					{
						new SimplePropertyAttribute
						{
							Alias = fieldKey
						}
					});
				}
			}

			//关联打印
			var assoParameter = dataSource.GetAssociateParameter();
			if (assoParameter != null)
			{
				// For associate printing, the entity named by DataSourceId adds its own note
				// properties to the type.
				var entity = this.BusinessInfo.GetEntity(dataSource.DataSourceId);
				entity.RegisterNoteDynamicProperty(dt);
			}

			//元数据表达式动态属性的注册
			if (dataSource.DynamicFieldExpressions != null)
			{
				//获取动态属性所需的字段
				var refFieldKeys = DataSourceUtil.GetExperssionRefFieldList(this, dataSource);

				//格式化表达式的值
				FormatDynamicFieldExpression(refFieldKeys, dataSource);
				// Fields referenced by expressions are registered the same way as data source
				// fields, after the expressions are formatted, so their values can be copied into
				// each row.
				if (!ListUtils.IsEmpty(refFieldKeys))
				{
					refFieldKeys.ForEach((fieldKey) =>
					{
						if (fieldKey.Contains("."))
						{
							fieldKey = fieldKey.Replace(".", "_");
						}
						if (!dt.Properties.ContainsKey(fieldKey))
						{
							dt.RegisterSimpleProperty(fieldKey, typeof(object), null, false, new object[1]
							{
								new SimplePropertyAttribute
								{
									Alias=fieldKey
								}
							});
						}
					});
				}
			}
			return dt;
		}
	}
}
