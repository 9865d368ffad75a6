/*
 * Gives expressions a zero-argument function that reports whether the current bill's data has any
 * row carrying a non-empty source id. The data arrives as a dictionary under the ActiveInfo and
 * ActiveObject keys. The matching preload step names the first field of the first link entity's
 * parent entity.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
	[Serializable]
	public class IsDrawFuncDefine : AbstractFuncDefine
	{
		public IsDrawFuncDefine()
		{
		}

		public IsDrawFuncDefine(object obj)
		{
			m_obj = obj;
		}

		public IsDrawFuncDefine(Context ctx, object obj)
		{
			m_ctx = ctx;
			m_obj = obj;
		}

		public IsDrawFuncDefine(Context ctx, IDictionary<string, object> obj)
		{
			m_ctx = ctx;
			m_objV2 = obj;
		}

		private bool IsDraw()
		{
			// The V2 dictionary takes precedence; the plain object is used only when it is itself
			// a string-to-object dictionary.
			IDictionary<string, object> obj = null;
			if (m_objV2 != null)
			{
				obj = m_objV2;
			}
			else
			{
				obj = (m_obj as IDictionary<string, object>);
			}
			BusinessInfo businessInfo = obj["ActiveInfo"] as BusinessInfo;
			IBOSDynamicRow iBOSDynamicRow = obj["ActiveObject"] as IBOSDynamicRow;
			// Only the first entity whose EntityType is 2 is checked. With none, the result is
			// false even before the row is checked for null.
			Entity entity = businessInfo.Entrys.Where((Entity p) => p.EntityType == 2).FirstOrDefault();
			if (entity == null)
			{
				return false;
			}
			if (iBOSDynamicRow == null)
			{
				throw new Exception(ResManager.LoadKDString("传入数据不能为空！", "002024030011743", SubSystemType.BOS));
			}
			// When the data object has the entry as a property, the collection is read directly;
			// otherwise the row's field value for the entity key is used.
			if (iBOSDynamicRow.ActiveObject.DynamicObjectType.Properties.ContainsKey(entity.EntryName))
			{
				DynamicObjectCollection col = iBOSDynamicRow.ActiveObject[entity.EntryName] as DynamicObjectCollection;
				return HasSourceId(col);
			}
			return HasSourceId(iBOSDynamicRow.GetFieldValue(entity.Key) as IEnumerable);
		}

		private bool HasSourceId(IEnumerable col)
		{
			if (col == null)
			{
				return false;
			}
			foreach (object item in col)
			{
				// Rows may be wrapped in IBOSDynamicRow or be bare DynamicObjects. One non-empty
				// SId is enough, and null or empty input gives false.
				DynamicObject dynamicObject = (!(item is IBOSDynamicRow)) ? ((DynamicObject)item) : ((IBOSDynamicRow)item).ActiveObject;
				object obj = dynamicObject["SId"];
				if (!ObjectUtils.IsEmptyPrimaryKey(obj))
				{
					return true;
				}
			}
			return false;
		}

		public override object GetFuncDefine()
		{
			return new Func<bool>(IsDraw);
		}

		public override IFuncDefine GetFunctionDefine(Context ctx, object dyObj)
		{
			return new IsDrawFuncDefine(ctx, dyObj);
		}

		public override IFuncDefine GetFunctionDefineV2(Context ctx, IDictionary<string, object> obj)
		{
			return new IsDrawFuncDefine(ctx, obj);
		}

		/// <summary>
		/// 预加载下游单据体主键
		/// </summary>
		public override List<string> GetPreparePropertys(FuncParameter param)
		{
			List<string> list = new List<string>();
			BusinessInfo businessInfo = param.businessInfo;
			if (businessInfo.GetForm().LinkSet != null && businessInfo.GetForm().LinkSet.LinkEntitys != null && businessInfo.GetForm().LinkSet.LinkEntitys.Count > 0)
			{
				// Only the first link entity is used.
				string parentEntityKey = businessInfo.GetForm().LinkSet.LinkEntitys[0].ParentEntityKey;
				Entity entity = businessInfo.GetEntity(parentEntityKey);
				// A missing entity, no fields or a null first field returns the empty list instead
				// of failing.
				if (entity == null || entity.Fields.Count == 0 || entity.Fields[0] == null)
				{
					return list;
				}
				string key = entity.Fields[0].Key;
				if (string.IsNullOrWhiteSpace(key))
				{
					return list;
				}
				list.Add(key);
			}
			return list;
		}
	}
}
