/*
 * Base types for display formats. Format holds the type codes and a static ParseData that turns
 * raw text into a typed Variant. Its virtual FormatStyle, format and ToStringFormat return neutral
 * results here: false, null and an empty string. SimpleFormat adds a pattern, a list of nodes and
 * an optional color condition. Its FormatStyle puts the condition's color into the style
 * attributes, and its description joins the condition text with each node's text in order.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.DigitalStyle
{
	/// <summary>
	/// 格式
	/// </summary>
	public class Format
	{
		/// <summary>
		/// Format type codes: TYPE_CONSTANT is -1 and the others run from 1 to 7.
		/// </summary>
		public static readonly int TYPE_CONSTANT=-1;
		public static readonly int TYPE_NUMBER = 1;
		public static readonly int TYPE_DATETIME = 2;
		public static readonly int TYPE_TEXT = 3;
		public static readonly int TYPE_GENERAL = 4;
		public static readonly int TYPE_FRACTION = 5;
		public static readonly int TYPE_SCIENCE = 6;
		public static readonly int TYPE_NUMBERFORMAT = 7;

		/// <summary>
		/// 转换obj成相应的数据类型,只转换成String,Decimal,Boolean,DateTime
		/// </summary>
		/// <param name="data">要格式化的代码</param>
		/// <param name="parseDate">是不是转换成日期类型</param>
		/// <returns>转换后的Variant</returns>
		public static Variant.Variant ParseData( String data, bool parseDate)
		{
			// The Variant starts with the original, untrimmed text and code 11. That is what comes
			// back when no other parse succeeds. A null data throws on the next line.
			Variant.Variant fromObj = new Variant.Variant( data, 11 );
			String trimmed = data.Trim();
		
			/* try Double */
			try
			{
				// A decimal parse is tried first, and on success the method returns at once. Blank
				// input skips the parse and also returns here, so the boolean and date steps are
				// never reached for it. Only a SyntaxErrorException moves on to the next step;
				// other exceptions propagate.
				if ( trimmed.Length > 0 )
				{
					fromObj = Variant.Variant.getBufferedDecimal( trimmed );
				}
				return fromObj;
			}
			catch ( SyntaxErrorException pe )
			{}

			/* try Boolean */
			try
			{
				// Tried only after the decimal parse fails. stringToBoolean runs before setObject,
				// so if it throws, fromObj still holds the text. On success the same Variant gets
				// the boolean with code 8.
				fromObj.setObject( Variant.Util.stringToBoolean( trimmed ),
					8 );
				return fromObj;
			}
			catch( SyntaxErrorException ie )
			{}	
		
			/* try DateTime */
			if ( parseDate )
			{
				// The date step runs only when parseDate is true. If it fails, the text Variant
				// with code 11 is returned unchanged.
				try
				{
					System.Globalization.Calendar cl = Variant.Variant.getBufferedCalendar( trimmed );
					fromObj = new Variant.Variant(cl, 13 );
				}
				catch ( SyntaxErrorException ie )
				{}
			}
			
			return fromObj;
		}

		/// <summary>
		/// 得到对象的类型样式
		/// </summary>
		/// <param name="obj">对象</param>
		/// <param name="retSa">返回的值</param>
		/// <returns></returns>
		public bool FormatStyle(Variant.Variant obj, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes retSa)
		{
			// Convenience overload that always passes parse as true.
			return FormatStyle(obj,retSa,true);
		}
		public virtual bool FormatStyle(Variant.Variant obj, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes retSa, bool parse)
		{
			// The base version changes nothing in retSa and reports false.
			return false;
		}

		/// <summary>
		/// 输出格式化后的结果
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public FormatResult format( Variant.Variant obj)
		{
			// Shortcut with parse on and both ignore flags off; isNotShowZero keeps its default of
			// false.
			return format( obj, true , false , false );
		}

		/// <summary>
		/// 输出格式化后的结果
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="parse"></param>
		/// <returns></returns>
		public virtual FormatResult format( Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero = false)
		{
			return null;		
		}

		internal virtual FormatResult Execute(Variant.Variant obj, bool parse, bool isIgnoreDecimal, bool isIgnoreZero, bool isNotShowZero, Option option)
		{
			// The option argument is not used here. Forwarding to the virtual format lets a
			// subclass that overrides only format also serve Execute.
			return format(obj,parse,isIgnoreDecimal,isIgnoreZero, isNotShowZero);
		}

		public virtual string ToStringFormat()
		{
			return "";
		}
	}

	/// <summary>
	/// 格式结构
	/// </summary>
	public abstract class SimpleFormat : Format
	{
		protected ColorCondition		_cc;
		protected String		_pattern;		// 格式
		protected ArrayList _nodes;
		/// <summary> 
		/// 是否以数值为判断条件,针对时间格式时调整为FALSE. 
		/// </summary>
		protected bool digitCondition;
		/// <summary>
		/// New formats treat conditions as numeric until setDigitCondition(false) is called.
		/// </summary>
		public SimpleFormat()
		{
			this.digitCondition = true;
		}


		/// <summary>
		/// 设置颜色条件
		/// </summary>
		/// <param name="cc">颜色</param>
		public void setColorCondition( ColorCondition cc)
		{
			this._cc = cc;
		}

		
		/// <summary>
		/// 设置格式化
		/// </summary>
		/// <param name="nodes"></param>
		public void setNodes( ArrayList nodes)
		{
			this._nodes = nodes;
		}

		/// <summary>
		/// 设置样式
		/// </summary>
		/// <param name="p"></param>
		public void setPattern( String p)
		{
			this._pattern = p;
		}

		/// <summary>
		/// 返回此对象的属性格式
		/// </summary>
		/// <param name="retSa">获取此对象的属性，包含了字体大小，颜色，和名称等等</param>
		/// <returns>属性</returns>
		public override bool FormatStyle(Variant.Variant var, Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleAttributes retSa, bool parse)
		{
			// Only the font color is set, and only when a color condition exists. The result is
			// true even without one, unlike the base version; var and parse are not read.
			if( _cc != null)
				retSa.setFontColor( _cc.GetColor() );

			return true;
		}

		/// <summary>
		/// 返回此格式的描述
		/// </summary>
		/// <returns>此格式对象的描述</returns>
		public override String ToStringFormat()
		{
			StringBuilder sb = new StringBuilder();
			if ( _cc != null) sb.Append( _cc.toString() );
			
			// _nodes must have been set through setNodes first, or this throws. Each element is
			// cast to Node, so any other element type throws InvalidCastException.
			int size = _nodes.Count;
			for ( int i = 0; i < size; i++ )
				sb.Append( ( ( Node)_nodes[ i ] ).toString() );
			
			return sb.ToString();
		}

		public String toString()
		{
			// Returns the same text as ToStringFormat.
			return ToStringFormat();
		}

		/// <summary>
		/// 是否以数值为判断条件
		/// </summary>
		/// <returns></returns>
		public bool isDigitCondition(){
			return digitCondition;
		}

		/// <summary>
		/// 是否以数值为判断条件设置
		/// </summary>
		/// <param name="digitCondition"></param>
		public void setDigitCondition(bool digitCondition){
			this.digitCondition = digitCondition;
		}
    }
}
