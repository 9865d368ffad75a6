/*
 * Formats an amount string by a named display type. Convert returns the text unchanged for a blank
 * type and uses FormatTranslateUtil for type names defined in UpperStyle. For other types it looks
 * up a custom converter that GetConverter loads once per database and keeps in a static,
 * case-insensitive cache keyed by DBId and then by converter id.
 */
using Kingdee.BOS.NumFormatTran;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Text;
using System.Collections.Concurrent;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.Util
{
	public class FieldAmountConverterHelper
	{
		private static ConcurrentDictionary<string, ConcurrentDictionary<String, AbstractFieldAmountConverter>> _converters = new ConcurrentDictionary<string, ConcurrentDictionary<string, AbstractFieldAmountConverter>>(StringComparer.OrdinalIgnoreCase);
		private static object _lockObj = new object();

		/// <summary>
		/// 获取类型转换器
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private static AbstractFieldAmountConverter GetConverter(Context ctx, string type)
		{
			if (ctx == null)
			{
				return null;
			}

			// Fast path without the lock: once a database's set is cached, a type with no
			// converter simply gives null.
			if (_converters.ContainsKey(ctx.DBId))
			{
				AbstractFieldAmountConverter cachedConverter = null;
				_converters[ctx.DBId].TryGetValue(type, out cachedConverter);
				return cachedConverter;
			}

			lock (_lockObj)
			{
				var converters = new ConcurrentDictionary<String, AbstractFieldAmountConverter>(StringComparer.OrdinalIgnoreCase);
				// Checked again under the lock, since another thread may have filled the set after
				// the fast-path check.
				if (!_converters.ContainsKey(ctx.DBId))
				{
					DynamicObject[] dicts;
					try
					{
						var tyBservice = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper,Kingdee.BOS.ServiceHelper");
						var func = tyBservice.GetMethod("GetAllAmountDisplayConverts", new[] { typeof(Context) });
						dicts = func.Invoke(null, new object[] { ctx }) as DynamicObject[];
					}
					catch (Exception ex)
					{
						// A failed load is logged and not cached, so the next call for this
						// database tries again.
						Logger.Error("BOS AmountDisplayConverts", ex.Message, ex);
						return null;
					}

					// A null result is cached as an empty set, so later calls return null without
					// loading again.
					if (dicts == null)
					{
						_converters[ctx.DBId] = converters;
						return null;
					}
					foreach (var dict in dicts)
					{
						try
						{
							// Each row names a type by FCLASSNAME and is kept under its Id. Rows
							// whose type cannot be found, is not a converter or fails to build are
							// skipped, and the last of these cases is logged.
							var ty = TypesContainer.GetOrRegister(dict["FCLASSNAME"].ToString());
							if (ty == null)
							{
								continue;
							}
							var instance = Activator.CreateInstance(ty);
							var converter = instance as AbstractFieldAmountConverter;
							if (converter == null)
							{
								continue;
							}

							converters[dict["Id"].ToString()] = converter;
						}
						catch (Exception ex)
						{
							Logger.Error("BOS AmountConverter", ex.Message, ex);
						}
					}
					_converters[ctx.DBId] = converters;
				}
				else
				{
					converters = _converters[ctx.DBId];
				}

				AbstractFieldAmountConverter converter2que = null;
				converters.TryGetValue(type, out converter2que);
				return converter2que;
			}
		}

		private static bool IsPreSetType(string type)
		{
			// Enum.IsDefined with a string matches member names exactly; names of two characters
			// or fewer never count as preset.
			return type.Length > 2 && Enum.IsDefined(typeof(UpperStyle), type);
		}

		public static string Convert(Context ctx, string type, string source)
		{
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(type))
			{
				return source;
			}
			// 预设类型处理
			if (IsPreSetType(type))
			{
				return FormatTranslateUtil.Translate(
					new FormatTranslate
					{
						Resource = source,
						Type = type
					}
				);
			}
			// 自定义数据格式处理
			var converter = GetConverter(ctx, type);
			if (converter == null)
			{
				return source;
			}
			try
			{
				return converter.Convert(source);
			}
			catch (Exception ex)
			{
				Logger.Error("BOS AmountConverter", $"{source} Convert Error by Converter {type}", ex);
				return source;
			}
		}
	}
}
