using System;
using System.Collections;
using System.Text;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
	/// <summary>
	/// CompositeFormat format是由一个或者多个格式化类(format)组成的复合数字格式化类。它能格式化数值（数字类型或非数字类型）。格式化的结果取决于第一个可以格式化的类所格式化的结果，如果没有可以格式化的类，默认采用GeneralFormat格式进行格式化。
	/// 如果一个CompositeFormat实例的内容为“################.####&amp;0.00;0”，其中'&amp;'是格式化类分隔符。利用该实例格式化以下数据，其结果与说明如下所示：
	///	&lt;option value="1.23" explanation="DecimalFormat(0.00)格式化采用'0.00'格式" /&gt;
	///	&lt;option value="1234567890.123456" explanation="DecimalFormat(################.####)格式化采用'################.####'格式" /&gt;
	/// &lt;option value="abc" explanation="ZeroAndBlankFormat(0)格式化采用'0'格式，"/&gt;
	/// 不能格式化则采用隐含的GeneralFormat进行格式化" /&gt;
	/// </summary>
	public class CompositeFormat : Format
	{
		/// <summary>
		/// format类组成的数组
		/// </summary>
		private ArrayList _formats;

		#region public methods
		/// <summary>
		/// 添加format类 
		/// </summary>
		/// <param name="format">添加格式化类Format</param>
		public void AddFormat(Format format)
		{
			// The list is created on first add, so size() and the format methods must treat it as
			// possibly null.
			if (_formats == null)
				_formats = new ArrayList();
			// Null and duplicate entries are accepted; order of addition is the order formats are
			// tried.
			_formats.Add(format);
		}

		/// <summary>
		/// 返回复合格式化类中包含的格式化类个数
		/// </summary>
		/// <returns>格式化类个数</returns>
		public int size()
		{
			return _formats == null ? 0 : _formats.Count;
		}

		/// <summary>
		/// 根据索引获取格式化类
		/// </summary>
		/// <param name="index">索引(从0开始)</param>
		/// <returns>Format类</returns>
		public Format GetFormat(int index)
		{
			// Throws if no format was ever added, because the list is created lazily; check size()
			// first.
			return (Format)_formats[index];
		}
		#endregion

		#region overload methods
		/// <summary>
		/// 格式化Variant实现接口
		/// </summary>
		/// <param name="obj">将要被格式化的变量</param>
		/// <param name="parse">true：解析obj;false：不解析obj；The default value should be true. If the parameter of Parse is true, the value will be Parsed into double,
		/// Money, Fraction, Scientific, Datetime, String.</param>
		/// <param name="isIgnoreDecimal">true:格式化时忽略小数部分;false:不忽略小数部分。@return格式化后的数据</param>
		/// <param name="isIgnoreZero">true:格式化时忽略数字0;false:不忽略数字0。@return格式化后的数据</param>
		/// <param name="isnotShowZero">格式化时忽略透出显示:=true 显示0;=false 不显示0。</param>
		/// <returns>格式化后的结果FormatResult。包括格式化后的字符串和Color属性</returns>
		public override FormatResult format(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isnotShowZero = false)
		{
			// A null value or an empty composite gives NullResult without reaching the general
			// fallback, unlike a composite whose formats all decline.
			if (obj == null || _formats == null || _formats.Count == 0)
				return FormatResult.NullResult;
			int size = _formats.Count;
			for (int i = 0; i < size; i++)
			{
				Format format = (Format)_formats[i];
				FormatResult result = format.format(obj, parse, isIgnoreDecimal, isIgnoreZero, isnotShowZero);
				// Order of AddFormat calls is priority: the first format that returns anything
				// other than NullResult wins, and later formats are never tried for this value.
				if (result != FormatResult.NullResult)
					return result;
			}
			// Reached only when every added format declined the value, so a non-empty composite
			// always yields a result from the general format rather than NullResult.
			return GeneralFormat.defaultInstance.format(obj, parse, isIgnoreDecimal, isIgnoreZero, isnotShowZero);
		}


		/// <summary>
		/// 带是否显示象限倍数的格式化
		/// </summary>
		/// <param name="obj">将要被格式化的变量</param>
		/// <param name="parse">true：解析obj;false：不解析obj；The default value should be true. If the parameter of Parse is true, the value will be Parsed into double,
		/// Money, Fraction, Scientific, Datetime, String.</param>
		/// <param name="isIgnoreDecimal">true:格式化时忽略小数部分;false:不忽略小数部分。</param>
		/// <param name="isIgnoreZero">true:格式化时忽略数字0;false:不忽略数字0。</param>
		/// <param name="isNotShowZero">=true显示0;=false 不显示0。</param>
		/// <param name="option">格式化配置</param>
		/// <returns>格式化后的数据</returns>
		internal override FormatResult Execute(Variant.Variant obj, bool parse
			, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero
			, Option option)
		{
			// Null value or no formats returns NullResult, skipping the GeneralFormat fallback.
			if (obj == null || _formats == null || _formats.Count == 0)
				return FormatResult.NullResult;
			int size = _formats.Count;
			for (int i = 0; i < size; i++)
			{
				Format format = (Format)_formats[i];
				FormatResult result = format.Execute(obj, parse, isIgnoreDecimal, isIgnoreZero, isNotShowZero, option);
				// Same first-match rule as format, with the option passed through unchanged to
				// each format and to the fallback.
				if (result != FormatResult.NullResult)
					return result;
			}
			return GeneralFormat.defaultInstance.Execute(obj, parse, isIgnoreDecimal, isIgnoreZero, isNotShowZero, option);
		}


		/// <summary>
		/// 根据vo设置style对象。
		/// </summary>
		/// <param name="obj">vo对象</param>
		/// <param name="retSa">需要设置的style对象</param>
		/// <param name="parse">是否为parse格式</param>
		/// <returns>布尔结果</returns>
		public override bool FormatStyle(Variant.Variant obj, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes retSa, bool parse)
		{
			if (obj != null && _formats != null)
			{
				int size = _formats.Count;
				for (int i = 0; i < size; i++)
				{
					Format format = (Format)_formats[i];
					bool result = format.FormatStyle(obj, retSa, parse);
					// Stops at the first format that reports it set the style; formats after it do
					// not touch retSa.
					if (result)
						return true;
				}
			}
			// Also returned for a null value or an empty composite, so the caller keeps retSa as
			// it was.
			return false;
		}

		/// <summary>
		/// 将格式化类转换为字符串
		/// </summary>
		/// <returns>字符串</returns>
		public override string ToStringFormat()
		{
			StringBuilder ret = new StringBuilder();
			if (_formats != null)
			{
				int size = _formats.Count;
				for (int i = 0; i < size; i++)
				{
					Format format = (Format)_formats[i];
					ret.Append(format.ToStringFormat()).Append(';');
				}
				// Drops the trailing ';' appended after the last format; with no formats added the
				// builder stays empty and nothing is removed.
				ret.Remove(ret.Length - 1, 1);
			}
			return ret.ToString();
		}
		#endregion
	}
}
