/*
 * Converts report designer objects into print widgets. Each design object is handled by a
 * translator, chosen by the type name string that the object reports and built by an ObjFactory
 * loaded from an embedded config resource. Translate gives that translator this importer and the
 * node, then runs Importing. The overload that takes a parent also attaches the parent and may
 * rebind the object's data source. Rebinding records each object's original data source name, and
 * later comparisons use that original name.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.NotePrinting.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Importer
{
	/// <summary>
	///
	///  转换器
	/// 
	/// </summary>
	public class R1PrintD2WImporter
	{
		#region Field

		/// <summary>
		/// Holds the data source name each object had before its first rebinding through
		/// SetDataSource.
		/// </summary>
		private readonly Dictionary<IReportObject, string> HisDataSourceMap
			= new Dictionary<IReportObject, string>();

		private ObjFactory _objFactory;

		/// <summary>
		/// Maps a type name to one translator instance that every node of that type shares.
		/// </summary>
		private readonly Hashtable _cacheFactory = new Hashtable();

		internal StaticResource StaticRes { get; private set; }
		#endregion Field

		#region Constructor
		[Obsolete("废弃，引入静态资源缓存")]
		public R1PrintD2WImporter()
		{
			Stream config2ImportStream = Assembly
				.GetExecutingAssembly()
				.GetManifestResourceStream(NotePrintConfig.DesignObject2WidgetConfig);
			if (config2ImportStream == null)
				throw new Exception(string.Format("NotePrintError: D2W config xml not fount:{0}", NotePrintConfig.DesignObject2WidgetConfig));
			_objFactory = new ObjFactory();
			try
			{
				_objFactory.loadTypesConfig(config2ImportStream);
			}
			catch (Exception)
			{ }
		}

		public R1PrintD2WImporter(StaticResource resCache)
		{
			StaticRes = resCache;
			Stream config2ImportStream = Assembly
				.GetExecutingAssembly()
				.GetManifestResourceStream(NotePrintConfig.DesignObject2WidgetConfig);
			if (config2ImportStream == null)
				throw new Exception(string.Format("NotePrintError: D2W config xml not fount:{0}", NotePrintConfig.DesignObject2WidgetConfig));
			_objFactory = new ObjFactory();
			try
			{
				_objFactory.loadTypesConfig(config2ImportStream);
			}
			catch (Exception)
			{ }
		}
		#endregion Constructor

		/// <summary>
		/// The factory runs only on the first request for a name, so one translator serves all
		/// nodes of that type. Because of this, Translate must call SetImporter and SetNode before
		/// each Importing. The cast throws if the config maps the name to a type that is not an
		/// AR1PNode_D2W.
		/// </summary>
		private AR1PNode_D2W GetNodeTranslater(IReportObject node)
		{
			string _name = node.GetType();
			object _worker = _cacheFactory[_name];
			if (_worker == null)
			{
				_worker = _objFactory.newObject(_name);
				_cacheFactory.Add(_name, _worker);
			}
			return (AR1PNode_D2W)_worker;
		}

		/// <summary>
		/// Translate
		/// </summary>
		/// <param name="designObject">设计器对象</param>
		/// <returns>打印对象</returns>
		public IPrintWidget Translate(IReportObject designObject,
			DynamicFormViewPlugInProxy eventProxy)
		{
			var translater = GetNodeTranslater(designObject);
			translater.SetImporter(this);
			translater.SetNode(designObject);

			return translater.Importing(eventProxy);
		}

		/// <summary>
		/// Translate
		/// </summary>
		/// <param name="designObject">设计器对象</param>
		/// <param name="parentObj">父对象，主要用于文本与数据集绑定变换</param>
		/// <returns>打印对象</returns>
		internal IPrintWidget Translate(IReportObject designObject,
			DynamicFormViewPlugInProxy eventProxy,
			IReportObject parentObj)
		{
			var translater = GetNodeTranslater(designObject);
			translater.SetImporter(this);
			translater.SetNode(designObject);

			// The parent is attached first, and only then is the data source updated.
			var aroDesign = designObject as AbstractReportObject;
			if (aroDesign != null)
			{
				aroDesign.SetReportObject(parentObj);
				UpdateReportObjectDataSource(aroDesign);
			}
			return translater.Importing(eventProxy);
		}

		/// <summary>
		/// A child that shares its parent's original data source follows the parent's current one.
		/// Example: both start as "DS1" and the parent has been rebound to "DS1_2". GetDataSource
		/// returns "DS1" for both, so the child is set to "DS1_2". If the names differ, or the
		/// parent is not IBind, the child is left as it is.
		/// </summary>
		private void UpdateReportObjectDataSource(AbstractReportObject reportObject)
		{
			AbstractReportObject parentObj = reportObject.GetDataSourceParentObject();
			if (parentObj == null || parentObj == reportObject)
				return;
			string parentDsName = GetDataSource(parentObj);
			string dsName = GetDataSource(reportObject);
			if (dsName != parentDsName)
				return;
			IBind parentBindObject = parentObj as IBind;
			if (parentBindObject == null)
				return;
			string ds = parentBindObject.GetDataSource().GetDs();
			SetDataSource(reportObject, ds);
		}
		internal void SetDataSource(IReportObject reportObj, string dataSource)
		{
			IBind bindObj = reportObj as IBind;
			if (bindObj == null)
				return;
			// The original name is recorded only once, so repeated rebinding keeps the first
			// value.
			if (!HisDataSourceMap.ContainsKey(reportObj))
			{
				HisDataSourceMap[reportObj] = bindObj.GetDataSource().GetDs();
			}
			bindObj.GetDataSource().SetDs(dataSource);
		}
		/// <summary>
		/// Returns the original name when one was recorded, and otherwise the current one. It
		/// returns null for objects that are not IBind.
		/// </summary>
		internal string GetDataSource(IReportObject reportObj)
		{
			if (HisDataSourceMap.ContainsKey(reportObj))
				return HisDataSourceMap[reportObj];
			IBind bindObj = reportObj as IBind;
			if (bindObj == null)
				return null;
			return bindObj.GetDataSource().GetDs();
		}
	}
}
