// Stand-in for TBarCode's enumerations: symbologies, label alignment, sizing modes, rotations,
// Data Matrix options and the licence kinds the caller names.
namespace TECIT.TBarCode
{
	public enum BarcodeType
	{
		Unknown,
		Code11,
		Code128,
		Code128A,
		Code128B,
		Code128C,
		Code2Of5S,
		Code2Of5I,
		Code2Of5IATA,
		Code2Of5M,
		Code2Of5DL,
		Code32,
		Code39,
		Code39FullAscii,
		Code93,
		Code93FullAscii,
		EAN13,
		EAN13P2,
		EAN13P5,
		EAN14,
		EAN8,
		EAN8P2,
		EAN8P5,
		EAN128,
		ArbitraryFlatttermarken,
		ISBN13,
		ISBN13P5,
		Ismn,
		Issn,
		IssnP2,
		Itf14,
		Logmars,
		Msi,
		Nve18,
		PharmacodeOneTrack,
		PharmacodeTwoTrack,
		Plessey,
		PlesseyBidirectional,
		PZN,
		PZN8,
		Sscc18,
		Telepen,
		TelepenAlpha,
		UCC128,
		UPC12,
		UpcA,
		UpcAP2,
		UpcAP5,
		UpcE,
		UpcEP2,
		UpcEP5,
		Vin,
		Pdf417,
		DataMatrix
	}

	public enum Alignment
	{
		Left,
		Center,
		Right
	}

	/// <summary>How the module width is chosen: the smallest one that prints well at the resolution,
	/// the ModuleWidth given, or the one that fills the bounding rectangle.</summary>
	public enum SizeMode
	{
		FitToBoundingRectangle,
		MinimalModuleWidth,
		CustomModuleWidth
	}

	/// <summary>Counter-clockwise rotation of the symbol or of its text.</summary>
	public enum Rotation
	{
		NoRotation,
		Rotate90,
		Rotate180,
		Rotate270
	}

	/// <summary>Data Matrix data format: plain data, GS1 (FNC1 first) or data for industrial readers.</summary>
	public enum DataMatrixFormat
	{
		Default,
		Gs1,
		Industry
	}

	/// <summary>Data Matrix symbol size in modules (rows x columns); Default picks the smallest that fits.</summary>
	public enum DataMatrixSize
	{
		Default,
		Size10x10,
		Size12x12,
		Size14x14,
		Size16x16,
		Size18x18,
		Size20x20,
		Size22x22,
		Size24x24,
		Size26x26,
		Size32x32,
		Size36x36,
		Size40x40,
		Size44x44,
		Size48x48,
		Size52x52,
		Size64x64,
		Size72x72,
		Size80x80,
		Size88x88,
		Size96x96,
		Size104x104,
		Size120x120,
		Size132x132,
		Size144x144,
		Size8x18,
		Size8x32,
		Size12x26,
		Size12x36,
		Size16x36,
		Size16x48
	}

	public enum TBarCodeProduct
	{
		TBarCodeNative
	}

	public enum LicenseType
	{
		Count
	}
}
