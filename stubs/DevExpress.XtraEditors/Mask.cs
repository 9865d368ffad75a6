// Stand-in for the DevExpress library's DevExpress.XtraEditors.Mask namespace, written from this
// program's callers: the input mask settings of a text editor.
namespace DevExpress.XtraEditors.Mask
{
	public enum MaskType
	{
		None,
		Numeric,
		DateTime,
		RegEx,
		Simple,
		Regular,
		Custom
	}

	public class MaskProperties
	{
		public string EditMask { get; set; } = string.Empty;

		public MaskType MaskType { get; set; }

		public bool UseMaskAsDisplayFormat { get; set; }

		public bool IgnoreMaskBlank { get; set; } = true;

		public void Assign(MaskProperties source)
		{
			if (source == null) return;
			EditMask = source.EditMask;
			MaskType = source.MaskType;
			UseMaskAsDisplayFormat = source.UseMaskAsDisplayFormat;
			IgnoreMaskBlank = source.IgnoreMaskBlank;
		}
	}
}
