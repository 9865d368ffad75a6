/*
 * Lets a function parameter hold a time of day, typed as text or chosen in a modal calendar form.
 * EditValue opens the CR_Calendar form in time mode and writes any returned value back to the
 * model field. ValueToString and Validate apply the same normalization before Convert.ToDateTime
 * parses the text: full-width colons become ASCII, a bare number becomes an hour, and a trailing
 * colon gets zero minutes. Validate rejects anything that parse cannot read, while ValueToString
 * falls back to hour zero for a non-numeric bare value.
 */
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
	public class TimeOnlyPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
	{
		public override bool ShowEditButton
		{
			get
			{
				return true;
			}
		}

		public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
		{
			DynamicFormShowParameter dynamicFormShowParameter_0 = new DynamicFormShowParameter();
			dynamicFormShowParameter_0.FormId = "CR_Calendar";
			dynamicFormShowParameter_0.OpenStyle.ShowType = ShowType.Modal;
			dynamicFormShowParameter_0.CustomParams.Add("ValueType", "Time");
			// Only a non-null ReturnData is written back; UpdateView then redraws the field with
			// the new value.
			view.ShowForm(dynamicFormShowParameter_0, delegate (FormResult p)
			{
				if (p.ReturnData != null)
				{
					view.Model.SetValue(FieldKey, p.ReturnData);
					view.UpdateView(FieldKey);
				}
			});
		}

		public override string ValueToString
		{
			get
			{
				string result = "";
				string result2;
				if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Value))
				{
					result2 = "";
				}
				else
				{
					// Example: "8" becomes "8:0" and formats as "08:00:00", "14：30" formats as
					// "14:30:00", and "abc" falls back to hour 0 and gives "00:00:00". Input such
					// as "25" becomes "25:0", which Convert.ToDateTime rejects by throwing.
					string text = Value.ToString().Replace("：", ":");
					if (text.IndexOf(':') < 0)
					{
						int num;
						try
						{
							num = Convert.ToInt32(text);
						}
						catch (Exception)
						{
							num = 0;
						}
						text = num.ToString() + ":0";
					}
					if (text.EndsWith(":"))
					{
						text += "0";
					}
					result = Convert.ToDateTime(text).ToString("HH:mm:ss");
					result2 = result;
				}
				return result2;
			}
		}

		public override Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
		{
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
			{
				// Same steps as ValueToString, except that a non-numeric bare value fails here
				// instead of defaulting to 0. Any text that Convert.ToDateTime cannot parse after
				// normalization returns false with the localized format error message.
				string text = value.ToString().Replace("：", ":");
				if (text.IndexOf(':') < 0)
				{
					int num;
					try
					{
						num = Convert.ToInt32(text);
					}
					catch (Exception)
					{
						return new Tuple<bool, string>(false, ResManager.LoadKDString("时间格式错误！", "002410000001905", SubSystemType.REPORT, new object[0]));
					}
					text = num.ToString() + ":0";
				}
				if (text.EndsWith(":"))
				{
					text += "0";
				}
				try
				{
					Convert.ToDateTime(text);
				}
				catch (Exception)
				{
					return new Tuple<bool, string>(false, ResManager.LoadKDString("时间格式错误！", "002410000001905", SubSystemType.REPORT, new object[0]));
				}
			}
			return new Tuple<bool, string>(true, string.Empty);
		}
	}
}
