/*
 * Models a designer page element that keeps an optional background picture both as raw bytes and
 * as a decoded Image, along with picture offsets and a flag for whether its height follows the
 * paper. Setting ImageContent decodes the bytes into the Image, so the two stay paired only when
 * the picture is set through ImageContent. Setting Img directly leaves the byte array unchanged.
 * The page starts locked, and its helpers scan children either to find which page edges they cross
 * or to return the first child of a given type.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using System.IO;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    /// <summary>
    /// Description of R1PrintPage.
    /// </summary>
    public class R1PrintPage : AbstractR1Page
    {
        /// <summary>
        /// Raw picture bytes as last set; Img is rebuilt from these whenever ImageContent is
        /// assigned.
        /// </summary>
        private byte[] imageContent;
        private int pictureOffSetX;
        private int pictureOffSetY;

        public int PictureOffsetX
        {
            get { return pictureOffSetX; }
            set { pictureOffSetX = value; }
        }

        public int PictureOffsetY
        {
            get { return pictureOffSetY; }
            set { pictureOffSetY = value; }
        }

        /// <summary>
        /// Decoded picture; it can also be replaced through Img without touching imageContent.
        /// </summary>
        private Image img = null;
        public Image Img
        {
            get
            {
                return img;
            }
            set
            {
                img = value;
            }
        }
        /// <summary>
        /// Defaults to true, so a new page follows the paper height until
        /// setHeightSyncFromPaper(false) is called.
        /// </summary>
        private bool isHeightSyncPaper = true;

        /// <summary />
        public R1PrintPage()
        {
            // Every page is created locked.
            setLocked(true);
        }

		protected override IReportObjectRenderer CreateRenderer()
		{
			return new R1PrintPageRenderer();
		}
        public override string GetType()
        {
            return R1PrintConstant.Node_Page;
        }
        public override string GetIdPrefix()
        {
            return "page";
        }

        public override string GetTypePrompt()
        {
			return ResManager.LoadKDString("页", "002024030012226", SubSystemType.DESIGN, new object[0]);
        }

        /// <summary>
        /// The page offers no property panel keys.
        /// </summary>
        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return null;
        }

        /// <summary />
        public byte[] ImageContent
        {
            get { return imageContent; }
            set
            {
                imageContent = value;
                // Assigning null clears both the bytes and the decoded Image.
                if (value == null)
                {
                    img = null;
                }
                else
                {
                    // The MemoryStream is not disposed, because an Image built by Image.FromStream
                    // needs its stream for its whole lifetime.
                    img = Image.FromStream(new MemoryStream(value));
                }
            }
        }

        public void syncModelWhenResized(ReportModel model)
        {
            // do nothing
        }

        /// <summary />
        public bool isWidthSyncFromPaper()
        {
            // Width always follows the paper, and the matching setter ignores its argument.
            return true;
        }

        /// <summary />
        public void setWidthSyncFromPaper(bool bSync)
        {
            // do nothing
        }

        /// <summary />
        public bool isHeightSyncFromPaper()
        {
            return this.isHeightSyncPaper;
        }

        /// <summary />
        public void setHeightSyncFromPaper(bool bHeight)
        {
            this.isHeightSyncPaper = bHeight;
        }

        /// <summary />
        public bool[] checkChildrenOutside(int width, int height)
        {
            // Index 0 is set when some child passes the right edge, and index 1 when some child
            // passes the bottom edge.
            bool[] result = new bool[2];
            foreach (object o in getChildren())
            {
                IReportObject child = (IReportObject)o;
                // A child at x 50 with width 60 ends at 110, so against width 100 it sets
                // result[0]. Ending exactly on the edge does not count.
                if (child.getXLom() + child.getWidthLom() > width)
                {
                    result[0] = true;
                }
                if (child.getYLom() + child.getHeightLom() > height)
                {
                    result[1] = true;
                }
            }
            return result;
        }

        /// <summary />
        public override int ElementType
        {
            get { return 600; }
        }

        /// <summary>
        /// Children are checked in order and the first one castable to T is returned; with no match
        /// the result is null.
        /// </summary>
        public T GetFirstOrDefaultChild<T>() where T : AbstractReportObject
        {
            foreach (object o in getChildren())
            {
                T t = o as T;
                if (t == null)
                {
                    continue;
                }
                return t;
            }
            return default(T);
        }
    }
}
