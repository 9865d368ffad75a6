/*
 * Enumerates bar item properties as plain values from Name (0) through Children (14), so they
 * cannot be combined as flags.
 */
namespace Kingdee.BOS.WinForm.Ctrl
{


    public enum Enu_BarItemProperty
    {

        Name,

        Caption,

        Style,

        Description,

        ToolTipText,

        Tag,

        ImageKey,

        Image,

        ShortCut,

        Enabled,

        Visible,

        Checked,

        BeginGroup,

        Parents,

        Children
    }
}
