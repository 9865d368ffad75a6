/*
 * Toolbox entry for a picture, with the key "Picture", no icon and a localized tooltip from
 * ResManager. Its internal factory creates PictureObject instances and pairs itself with
 * PictureXmlTrans for the XML form of those objects.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans;
using System.Drawing;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI
{
    public class ToolboxPicture : AbstractToolboxItem
    {
        protected override String getDefaultKey()
        {
            return "Picture";
        }

        protected override System.Drawing.Icon getButtonIcon()
        {
            return null;
        }

        protected override String getButtonTooltips()
        {
            return ResManager.LoadKDString("图片", "002024030006742", SubSystemType.NOTEPRINTING);
        }

        protected override IAnObjectFactory createAnObjectFactory()
        {
            return new ObjFactory();
        }

        internal class ObjFactory : IAnObjectFactory
        {
            /// <summary>
            /// Every new picture gets the default style attribute from Styles.getDefaultSA before
            /// it is returned to the caller.
            /// </summary>
            public IReportObject create()
            {
                PictureObject re = new PictureObject();
                re.SetStyleAttribute(Styles.getDefaultSA());
                return re;
            }

            public IObjectXmlTrans getXmlTrans()
            {
                return new PictureXmlTrans(this);
            }
        }
    }
}
