/*
 * Form metadata for a mobile bill, which also turns its enabled plug-in entries into runtime
 * instances, one list for the form and one for the list view. Script entries (plug-in type 1) are
 * wrapped in Python plug-in classes, and other entries are created from their class name. A
 * failure while creating one entry drops only that entry, so the remaining entries are still
 * returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.PythonPlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Mobile.Metadata.FormElement
{
	/// <summary>
	/// 移动单据模式下的表单元数据
	/// </summary>
	[Serializable]
	public class MobileBillForm : Form
	{
		public MobileBillForm() : this("") { }
		public MobileBillForm(string key) : base(key)
		{
			// Keeps the stored value in step with the [DefaultValue(1400)] on the ElementType
			// override below.
			ElementType = 1400;
			// Both collections start non-null so callers can add to them without a null check,
			// though the public setters can still replace them.
			ListLayoutInfo = new LayoutInfo();
			MobileListFormatConditions = new List<MobileFormatCondition>();
		}

		#region 公共属性
		/// <summary>
		/// 业务类型
		/// </summary>
		[DefaultValue(1400)]
		[SimpleProperty]
		public override int ElementType { get { return base.ElementType; } set { base.ElementType = value; } }

		/// <summary>
		/// 单据标识
		/// </summary>
		[SimpleProperty]
		public string BillFormId { get; set; }

		/// <summary>
		/// 预览单据主键
		/// </summary>
		[SimpleProperty]
		public int PreviewBillPkId { get; set; }

		/// <summary>
		/// 缺省编码
		/// </summary>
		[SimpleProperty]
		public int DefaultValueId { get; set; }

		/// <summary>
		/// 单据列表布局信息
		/// </summary>
		[ComplexProperty]
		public LayoutInfo ListLayoutInfo { get; set; }

		/// <summary>
		/// 移动客户端是否使用地图显示
		/// </summary>
		[SimpleProperty]
		[DefaultValue(false)]
		public bool IsSupportMap { get; set; }

		/// <summary>
		/// 列表格式条件列表
		/// </summary>
		[CollectionProperty]
		public List<MobileFormatCondition> MobileListFormatConditions { get; set; }

		#endregion 公共属性

		#region 公共方法

		/// <summary>
		/// 由元数据创建表单插件
		/// </summary>
		/// <returns></returns>
		public override List<AbstractDynamicFormPlugIn> CreateFormPlugIns()
		{
			// Entries are visited in metadata order, so the result keeps that order, and disabled
			// entries are skipped silently.
			List<Kingdee.BOS.Core.Metadata.FormElement.PlugIn> plugins = FormPlugins;
			List<AbstractDynamicFormPlugIn> retList = new List<AbstractDynamicFormPlugIn>();
			foreach (var plugIn in plugins)
			{
				if (plugIn.IsEnabled)
				{
					AbstractDynamicFormPlugIn instance = null;
					try
					{
						// Type 1 marks a script entry: its compiled Python, base code and script
						// text go to a Python wrapper instead of a loaded class.
						if (plugIn.PlugInType == 1)
						{
							// ModeTypeSubId picks the wrapper: 1401 gets the bill Python plug-in,
							// while 1400 and any other value get the general mobile one.
							switch (ModeTypeSubId)
							{
								case 1400:
									instance = new PythonMobilePlugIn(plugIn.GenerateCompiledPython(), plugIn.GetBaseCode(), plugIn.PyScript);
									break;
								case 1401:
									instance = new PythonMobileBillPlugIn(plugIn.GenerateCompiledPython(), plugIn.GetBaseCode(), plugIn.PyScript);
									break;
								default:
									instance = new PythonMobilePlugIn(plugIn.GenerateCompiledPython(), plugIn.GetBaseCode(), plugIn.PyScript);
									break;
							}
						}
						else
						{
							// Non-script entries go through the base Form factory with this form
							// passed in.
							instance = CreateFormPlugIn(this, plugIn);
						}
					}
					catch (System.Exception ex)
					{
						// Any creation error, compilation included, is logged with the form name
						// and the entry's class name, and the entry is left out.
						instance = null;
						Logger.Error("MobileBillForm", string.Format("CreateFormPlugIns,{0},{1}", this.Name, plugIn.ClassName), ex);
					}
					if (instance != null)
					{
						retList.Add(instance);
					}
				}
			}
			return retList;
		}

		/// <summary>
		/// 创建列表插件
		/// </summary>
		/// <returns></returns>
		public override List<AbstractDynamicFormPlugIn> CreateListPlugIns()
		{
			List<AbstractDynamicFormPlugIn> retList = new List<AbstractDynamicFormPlugIn>();
			foreach (var plugIn in this.ListPlugins)
			{
				if (plugIn.IsEnabled)
				{
					// Unlike the form path, failures here are not logged; a null from
					// CreateListPlugIn just skips the entry.
					AbstractMobileListPlugin instance = CreateListPlugIn(plugIn);
					if (instance != null)
					{
						retList.Add(instance);
					}
				}
			}
			return retList;
		}

		/// <summary>
		/// Returns null on any exception, which CreateListPlugIns treats as leaving the entry out.
		/// </summary>
		private AbstractMobileListPlugin CreateListPlugIn(Kingdee.BOS.Core.Metadata.FormElement.PlugIn plugin)
		{
			try
			{
				if (plugin.PlugInType == 1)
				{
					return new PythonMobileListPlugIn(plugin.GenerateCompiledPython(), plugin.GetBaseCode(), plugin.PyScript);
				}
				else
				{
					// The class name is resolved through TypesContainer.GetOrRegister; a type that
					// is not an AbstractMobileListPlugin fails the cast below, and that exception
					// also ends as null.
					Type t = TypesContainer.GetOrRegister(plugin.ClassName);
					return (AbstractMobileListPlugin)Activator.CreateInstance(t);
				}
			}
			catch (Exception) //CreateListPlugIn异常时，将插件置空
			{
				return null;
			}
		}
		#endregion 公共方法
	}
}
