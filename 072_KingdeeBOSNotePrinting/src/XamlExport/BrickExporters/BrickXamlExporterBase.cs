/*
 * Base class for the exporters that write one printing brick to XAML. Subclasses report whether a
 * brick has children and write it through WriteBrickToXaml. They share the runtime config and a
 * non-client flag. The helpers convert document units to pixels and map a DevExpress TextAlignment
 * to either XAML alignment strings or the KD alignment enums.
 */
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Model;
using System;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.XamlExport.BrickExporters
{
	internal abstract class BrickXamlExporterBase
{
	private RuntimeConfig configInstance;

	private bool xamlExporterNonClient;
	public RuntimeConfig ConfigInstance
	{
		get
		{
			return this.configInstance;
		}
		set
		{
			this.configInstance = value;
		}
	}
	/// <summary>
	/// When this is set, justified text maps to Justify or Distributed no matter which XAML
	/// compatibility is in use.
	/// </summary>
	public bool XamlExporterNonClient
	{
		get
		{
			return this.xamlExporterNonClient;
		}
		set
		{
			this.xamlExporterNonClient = value;
		}
	}
	public abstract bool CanBrickHaveChildren();

	public abstract void WriteBrickToXaml(XamlWriter writer, BrickBase brick, XamlExportContext exportContext, RectangleF clipRect);

	/// <summary>
	/// 刻度尺都是300 所以建议强行改为 300 96
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	protected static RectangleF DocToPixel(RectangleF value)
	{
		// This scales from 300 dpi to 96 dpi, which multiplies by 96/300. A value of 300 becomes
		// 96, and 100 becomes 32.
		return GraphicsUnitConverter.Convert(value, 300f, 96f);
	}

	protected static SizeF DocToPixel(SizeF value)
	{
		return GraphicsUnitConverter.Convert(value, 300f, 96f);
	}

	protected static float DocToPixel(float value)
	{
		return GraphicsUnitConverter.Convert(value, 300f, 96f);
	}

	/// <summary>
	/// Justified alignments depend on the settings. In non-client mode they give Distributed when
	/// isDistributed is set, otherwise Justify. For WPF they give Justify, and for any other
	/// compatibility they fall back to Left.
	/// </summary>
	protected string GetTextHorizontalAligment(TextAlignment alignment, XamlCompatibility compatibility, bool isDistributed)
	{
		switch (alignment)
		{
			case TextAlignment.TopCenter:
			case TextAlignment.MiddleCenter:
			case TextAlignment.BottomCenter:
				return "Center";
			case TextAlignment.TopRight:
			case TextAlignment.MiddleRight:
			case TextAlignment.BottomRight:
				return "Right";
			case TextAlignment.TopLeft:
			case TextAlignment.MiddleLeft:
			case TextAlignment.BottomLeft:
				return "Left";
			case TextAlignment.TopJustify:
			case TextAlignment.MiddleJustify:
			case TextAlignment.BottomJustify:
				if (this.XamlExporterNonClient)
				{
					if (isDistributed)
					{
						return "Distributed";
					}
					return "Justify";
				}
				if (compatibility == XamlCompatibility.WPF)
				{
					return "Justify";
				}
				return "Left";
			default:
				// Any alignment value not listed here throws ArgumentException.
				throw new ArgumentException("alignment");
		}
	}

	/// <summary>
	/// Keeps only the vertical part of the alignment; for example, MiddleRight gives "Center".
	/// </summary>
	protected string GetVerticalAlignment(TextAlignment alignment)
	{
		switch (alignment)
		{
			case TextAlignment.TopLeft:
			case TextAlignment.TopCenter:
			case TextAlignment.TopRight:
			case TextAlignment.TopJustify:
				return "Top";
			case TextAlignment.MiddleLeft:
			case TextAlignment.MiddleCenter:
			case TextAlignment.MiddleRight:
			case TextAlignment.MiddleJustify:
				return "Center";
			case TextAlignment.BottomLeft:
			case TextAlignment.BottomCenter:
			case TextAlignment.BottomRight:
			case TextAlignment.BottomJustify:
				return "Bottom";
			default:
				throw new ArgumentException("alignment");
		}
	}

	/// <summary>
	/// Unlike GetTextHorizontalAligment, this ignores the compatibility and non-client settings.
	/// Justified alignments map to Distributed or Justify based only on isDistributed.
	/// </summary>
	protected KDTextAlignment GetKDTextAligment(TextAlignment alignment, bool isDistributed)
	{
		switch (alignment)
		{
			case TextAlignment.TopCenter:
			case TextAlignment.MiddleCenter:
			case TextAlignment.BottomCenter:
				return KDTextAlignment.Center;
			case TextAlignment.TopRight:
			case TextAlignment.MiddleRight:
			case TextAlignment.BottomRight:
				return KDTextAlignment.Right;
			case TextAlignment.TopLeft:
			case TextAlignment.MiddleLeft:
			case TextAlignment.BottomLeft:
				return KDTextAlignment.Left;
			case TextAlignment.TopJustify:
			case TextAlignment.MiddleJustify:
			case TextAlignment.BottomJustify:
				if (isDistributed)
				{
					return KDTextAlignment.Distributed;
				}
				return KDTextAlignment.Justify;
			default:
				throw new ArgumentException("alignment");
		}
	}

	protected KDVerticalAlignment GetKDVerticalAlignment(TextAlignment alignment)
	{
		switch (alignment)
		{
			case TextAlignment.TopLeft:
			case TextAlignment.TopCenter:
			case TextAlignment.TopRight:
			case TextAlignment.TopJustify:
				return KDVerticalAlignment.Top;
			case TextAlignment.MiddleLeft:
			case TextAlignment.MiddleCenter:
			case TextAlignment.MiddleRight:
			case TextAlignment.MiddleJustify:
				return KDVerticalAlignment.Center;
			case TextAlignment.BottomLeft:
			case TextAlignment.BottomCenter:
			case TextAlignment.BottomRight:
			case TextAlignment.BottomJustify:
				return KDVerticalAlignment.Bottom;
			default:
				throw new ArgumentException("alignment");
		}
	}

	/// <summary>
	/// Overload for a DevExpress VertAlignment value. Any value other than Center, Bottom or Top
	/// throws ArgumentException.
	/// </summary>
	protected KDVerticalAlignment GetKDVerticalAlignment(VertAlignment vertAlignment)
	{
		switch (vertAlignment)
		{
		case VertAlignment.Center:
			return KDVerticalAlignment.Center;
		case VertAlignment.Bottom:
			return KDVerticalAlignment.Bottom;
		case VertAlignment.Top:
			return KDVerticalAlignment.Top;
		default:
			throw new ArgumentException("alignment");
		}
	}
}
}
