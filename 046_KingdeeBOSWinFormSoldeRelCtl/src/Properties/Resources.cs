// Stand-in for the part's image resources (Properties/Resources.resx and its icon file are not in the tree):
// the one named icon the dialogs show is a small plain image drawn once, so the forms can be built.
using System.Drawing;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.Properties
{
    internal class Resources
    {
        private static Icon cloud;

        internal static Icon Cloud
        {
            get
            {
                if (cloud == null)
                {
                    using (Bitmap bitmap = new Bitmap(16, 16))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            g.Clear(Color.Transparent);
                            g.DrawEllipse(Pens.Gray, 1, 4, 13, 8);
                        }
                        cloud = Icon.FromHandle(bitmap.GetHicon());
                    }
                }
                return cloud;
            }
        }
    }
}
