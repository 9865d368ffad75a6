/*
 * Shared WinForms helpers for the client: they keep the current Context in a static field, show
 * message boxes with a default localized caption, decide whether a field is hidden in the standard
 * edition, fill a BarManager's image list from item tags, and cache the client directory. Setting
 * Context also clears any existing frmKnowledge.Instance. LoadBarImages only handles bar items
 * that already exist when it is called. State shared across callers lives in the static fields
 * context and mClientPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Columns;
using System.Net.Sockets;
using DevExpress.Data.Filtering;
using Kingdee.BOS.Resource;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using System.Windows.Forms.Layout;

namespace Kingdee.BOS.WinForm
{
	/// <summary>
	/// 通用方法
	/// </summary>
	public static class CommonUtils
    {
		/// <summary>
		/// Process-wide backing field, read by IsStandardUnVisibleField through the Context
		/// property.
		/// </summary>
		static Context context;

		public static Context Context
        {
			get { return CommonUtils.context; }
			set 
			{
				CommonUtils.context = value;
				// After any context change, reads of frmKnowledge.Instance see null until
				// something assigns it again.
				if (Kingdee.BOS.WinForm.frmKnowledge.Instance!=null)
				{
					Kingdee.BOS.WinForm.frmKnowledge.Instance = null;
				}
			}
        }
		/// <summary>
		/// Any NT version from 6.2 up returns true. For example, 6.1 gives false and 10.0 gives
		/// true.
		/// </summary>
		public static bool IsWindows10
        {
            get
            {
				//Windows 10
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					Version osVersion = Environment.OSVersion.Version;
					Version win10 = new Version("6.2");

					if (osVersion.CompareTo(win10) >= 0)
					{
						return true;
					}
				}
                return false;
            }
        }
		//是否是标准版中不可见的字段（组织字段及关联组织的字段不可见）
		public static bool IsStandardUnVisibleField(this Field field, List<Field> fields)
		{
			if (Context != null && Context.IsStandardEdition())
			{
				Field fieldmodel = field;
				if (field is BasePropertyField || field is ProxyField)//combox/basedata
				{
					if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.ControlFieldKey))
					{
						// If no field in fields has that key, fieldmodel becomes null, neither
						// type test matches, and the result is false.
						fieldmodel = fields.FirstOrDefault(a => a.Key == field.ControlFieldKey);//关联字段
					}
				}
				//组织字段|引用组织的基础资料字段
				if (fieldmodel is OrgField
					|| (fieldmodel is BaseDataField && (fieldmodel as BaseDataField).LookUpObject != null && StringUtils.EqualsIgnoreCase((fieldmodel as BaseDataField).LookUpObject.FormId, "Org_Organizations")))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 消息统一显示 且只有提示信息/OK
		/// </summary>
		/// <param name="text"></param>
		/// <param name="caption"></param>
		public static void KDMsgShow(string text, string caption = "")
		{
			string defaultCap = ResManager.LoadKDString("金蝶提示", "002427030007486", SubSystemType.BOS);
			// caption must not be null, because reading Length would throw. Only an empty string
			// falls back to the default caption.
			if (caption.Length == 0)
			{
				caption = defaultCap;
			}
			KDMessageBox.Show(text, caption);
		}
		/// <summary>
		/// 消息统一显示 按指定按钮
		/// </summary>
		/// <param name="text"></param>
		/// <param name="btns"></param>
		/// <param name="caption"></param>
		/// <returns></returns>
		public static DialogResult KDMsgShow(string text, MessageBoxButtons btns, string caption = "")
		{
			string defaultCap = ResManager.LoadKDString("金蝶提示", "002427030007486", SubSystemType.BOS);
			if (caption.Length == 0)
			{
				caption = defaultCap;
			}
			return KDMessageBox.Show(text, caption, btns);
		}
		public static void LoadBarImages(Object barManager)
		{
			BarManager barManagerTemp = barManager as BarManager;

			// Any argument that is not a BarManager throws.
			if (barManagerTemp == null)
			{
				throw new Exception(ResManager.LoadKDString("传入的参数类型不正确", "002427030007489", SubSystemType.BOS));
			}

			if (barManagerTemp.Images == null)
			{
				ImageList imageList = new ImageList(barManagerTemp.Container);
				barManagerTemp.Images = imageList;
			}

			// This is an exact type check, so a subclass of ImageList or another image collection
			// is left unchanged.
			if (barManagerTemp.Images.GetType() == typeof(ImageList))
			{
				SetBarImages(barManagerTemp, (ImageList)barManagerTemp.Images);
			}
		}

		private static void SetBarImages(BarManager bar, ImageList xImageList)
		{
			xImageList.ColorDepth = ColorDepth.Depth32Bit;
			xImageList.ImageSize = new Size(18, 17);
            
			string tag;
			int imageIndex;
			foreach (BarItem bi in bar.Items)
			{
				tag = "";
				if (bi.Tag != null)
				{
					// The image key is taken from the Tag text via StringUtils.GetString with part
					// 1 and separator ",".
					tag = StringUtils.GetString(bi.Tag.ToString(),1,",");
				}
				imageIndex = -1;

				if (tag.Length > 0)
				{
					try
					{
						// Keys are shared across items, so two items with the same tag load the
						// image once and use the same index.
						if (!xImageList.Images.ContainsKey(tag))
						{
							xImageList.Images.Add(tag, ResManager.LoadImage(tag));                        
						}
						imageIndex = xImageList.Images.IndexOfKey(tag);
                       
                    }
					catch
					{
						imageIndex = -1;
					}
				}
				bi.ImageIndex = imageIndex;
               
			}

		}
        /// <summary>
        /// Filled on the first GetClientPath call and not recomputed afterwards.
        /// </summary>
        static string mClientPath;
        /// <summary>
        /// 获取客户端根目录地址,末尾带\
        /// </summary>
        /// <returns></returns>
        public static string GetClientPath()
        {
            FileInfo fi = null;
            if (mClientPath == null)
            {
                // The path comes from this assembly's location. For example, C:\App\Bin\x.dll
                // yields C:\App\Bin\ with the trailing backslash added.
                string movieDirectoryPath = Assembly.GetExecutingAssembly().Location;//当前程序集文件所在位置
                fi = new FileInfo(movieDirectoryPath);
                mClientPath = fi.DirectoryName;
                if (!mClientPath.EndsWith("\\")) mClientPath += "\\";
            }
            return mClientPath;
        }
    }

}
