/*
 * Extends the import/export parameters with the failed rows and the operation result, and fills
 * itself from a parsed JSON dictionary.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.InputOutput
{
	[Serializable]
	[JsonWithInstClassName]
	[JsonSelfDeserialize]
	public class InputOutputRetParameter : InputOutputParameter
	{
		public System.Data.DataSet FailDataSet
		{
			get;
			set;
		}

		public IOperationResult Result
		{
			get;
			set;
		}

		/// <summary>
		/// Null values are skipped, so those members keep their current values. Result is read only
		/// when its JSON object carries a ___InstClassType__ name that Type.GetType resolves to an
		/// IOperationResult implementation; the object is then deserialized as that type. Every
		/// other key is set through JsonConverterHelper.SetPropertyValue.
		/// </summary>
		private void Deserialize(Dictionary<string, object> jobj, JsonSerializer serializer)
		{
			if (jobj != null)
			{
				JsonConverter[] readConverters = JsonConverterHelper.GetReadConverters(serializer);
				foreach (string key in jobj.Keys)
				{
					if (jobj[key] != null)
					{
						if (key == "Result")
						{
							if (jobj[key] is JObject jObject && jObject.TryGetValue("___InstClassType__", out JToken value))
							{
								Type type = Type.GetType((string)value);
								if (type != null && typeof(IOperationResult).IsAssignableFrom(type))
								{
									object obj = JsonConvert.DeserializeObject(jObject.ToString(), type, readConverters);
									Result = (obj as IOperationResult);
								}
							}
						}
						else
						{
							JsonConverterHelper.SetPropertyValue(this, key, jobj[key], readConverters);
						}
					}
				}
			}
		}
	}
}
