/*
 * Keeps a registry of expression functions keyed by their AppearanceClass text, filled from
 * metadata objects whose ElementClass names an AbstractFuncDefine subtype. Lookups never hand out
 * the stored instance: they ask it for a new definition bound to the caller's context and data,
 * then return that copy's delegate or its list of properties to preload.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.Expression.FuncDefine
{
	[Serializable]
	public class FunctionManage
	{
		/// <summary>
		/// Uses the default string comparer, so keys match only with exact case.
		/// </summary>
		private ConcurrentDictionary<string, AbstractFuncDefine> m_FuncMap;

		public FunctionManage(IEnumerable<DynamicObject> activeObjects)
		{
			m_FuncMap = new ConcurrentDictionary<string, AbstractFuncDefine>();
			InitFuncMap(activeObjects);
		}

		public FunctionManage()
		{
			m_FuncMap = new ConcurrentDictionary<string, AbstractFuncDefine>();
		}

		/// <summary>
		/// 获取关键字对应的函数的定义
		/// </summary>
		public IFuncDefine GetFunc(Context ctx, string key, object dy)
		{
			// Unlike the Try methods, an unknown key makes the dictionary indexer throw
			// KeyNotFoundException.
			return m_FuncMap[key].GetFunctionDefine(ctx, dy);
		}

		public bool TryGetFuncDelegate(Context ctx, string key, object dy, out object result)
		{
			result = null;
			bool found = false;
			// Unknown keys return false with a null result; the definition is built afresh on
			// every call.
			found = this.m_FuncMap.ContainsKey(key);
			if (found)
			{
				result = m_FuncMap[key].GetFunctionDefine(ctx, dy).GetFuncDefine();
			}
			return found;
		}

		public bool TryGetFuncDelegateV2(Context ctx, string key, IDictionary<string, object> dy, out object result)
		{
			result = null;
			bool found = false;
			found = this.m_FuncMap.ContainsKey(key);
			if (found)
			{
				result = m_FuncMap[key].GetFunctionDefineV2(ctx, dy).GetFuncDefine();
			}
			return found;
		}

		/// <summary>
		/// 获取函数执行时需要提前加载的字段属性（如果返回空集合则根据下推上查或者整单查询）
		/// </summary>
		public bool TryGetFuncPreparePropertys(string key, out List<string> propertyList, FuncParameter parameter)
		{
			bool found = false;
			propertyList = null;
			found = this.m_FuncMap.ContainsKey(key);
			if (found)
			{
				propertyList = m_FuncMap[key].GetPreparePropertys(parameter);
			}
			return found;
		}

		public AbstractFuncDefine AddFunc(DynamicObject funcObject)
		{
			string value = Convert.ToString(funcObject["ElementClass"]);
			AbstractFuncDefine abstractFuncDefine = null;
			if (!string.IsNullOrWhiteSpace(value))
			{
				// The type needs a public parameterless constructor for CreateInstance; a type not
				// deriving from AbstractFuncDefine yields null.
				Type orRegister = TypesContainer.GetOrRegister(value);
				if (typeof(AbstractFuncDefine).IsAssignableFrom(orRegister))
				{
					AbstractFuncDefine abstractFuncDefine2 = Activator.CreateInstance(orRegister) as AbstractFuncDefine;
					string appearanceClass = Convert.ToString(funcObject["AppearanceClass"]);
					// The first definition registered under a key wins. Later duplicates and blank
					// keys are not stored, but the created instance is still returned.
					if (!string.IsNullOrWhiteSpace(appearanceClass) && abstractFuncDefine2 != null && !m_FuncMap.ContainsKey(appearanceClass))
					{
						m_FuncMap[appearanceClass] = abstractFuncDefine2;
					}
					abstractFuncDefine = abstractFuncDefine2;
				}
			}
			return abstractFuncDefine;
		}

		private void InitFuncMap(IEnumerable<DynamicObject> objects)
		{
			foreach (DynamicObject @object in objects)
			{
				AddFunc(@object);
			}
		}
	}
}
