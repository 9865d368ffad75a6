/*
 * A label cell painter for report printing. It carries currency-column, divide-character,
 * adjust-height and bold-border settings that BrickR1PLabelCellView reads while painting. The
 * constructor sets the R1PrintStringRender instance as its render, and UpdateView attaches the
 * shared brick view. CreateXmlTrans registers the nested XML translator under its name the first
 * time it is called.
 */
#region

using System.Drawing;
using System.Xml;
using Kingdee.BOS.NotePrinting.Ctrl.Print;
using Kingdee.BOS.NotePrinting.Ctrl.Print.Config;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;

#endregion

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.View
{
    public class R1PLabelCell : LabelCell, ICurrencySupport , IDivideCharacterSupport, Common.IAdjustHeightRenderSupport
    {
        private bool _isCurrencyColumn;
        private bool _isAdjustHeight;
        //SPDI-15855:列宽度不变单行显示不下、加粗边框等设置打印情况
        public bool IsBold { get; set; }

        /// <summary>
        /// Picks which border gets SplitBoldSize added, left when true and right when false; it is
        /// read only while IsBold is set.
        /// </summary>
        public bool IsLeftBold { get; set; }

        /// <summary>
        /// Extra width added to the chosen side's border thickness when painting.
        /// </summary>
        public int SplitBoldSize { get; set; }
        //SPDI-59821 当边框不全部设置为加粗并且文本被截掉的情况下，打印最后一个字段四边框线会覆盖其他线,IsTextCutOff.
        internal bool IsTextCutOff { get; set; }
        /// <summary>
        /// ToXmlElement writes only an empty R1PLabelCell element, with no properties.
        /// FromXmlElement builds a fresh cell and fills it through xml2Painter, so setXml2Painter
        /// must be called first.
        /// </summary>
        private class XmlTranslate : IXmlTranslate2
        {
            private Painter2Xml painter2Xml;
            private Xml2Painter xml2Painter;

            public XmlElement ToXmlElement()
            {
                XmlDocument doc = new XmlDocument();
                // Get painter element
                var element = doc.CreateElement("R1PLabelCell");

                return element;
            }

            public object FromXmlElement(XmlElement xml)
            {
                R1PLabelCell cell = new R1PLabelCell();
                xml2Painter.parseCommon(cell, xml);
                return cell;
            }

            public string GetName()
            {
                return "R1PLabelCell";
            }

            public void setPainter2Xml(Painter2Xml handle)
            {
                painter2Xml = handle;
            }

            public void setXml2Painter(Xml2Painter handle)
            {
                xml2Painter = handle;
            }
        }

        public R1PLabelCell()
        {
            // Every new cell gets the same shared render instance.
            Render = R1PrintStringRender.GetInstance();
        }

        /// <summary>
        /// Stays -1 until setDivideCharNums is called.
        /// </summary>
        private int _divideCharNums = -1;
        /// <summary>
        /// Created on first use by getDivideModel.
        /// </summary>
        private DivideModel _divideModel = null;

        public override Color GetBackGround()
        {
            // Without a style the background is Color.Empty, which the view treats as no
            // background.
            if (Style != null)
            {
                return Style.getBackground();
            }
            return Color.Empty;
        }

        public int GetDivideCharNums()
        {
            return _divideCharNums;
        }

        public void setDivideCharNums(int divideCharNums)
        {
            _divideCharNums = divideCharNums;
        }

        public bool IsCurrencyColumnSupport()
        {
            return _isCurrencyColumn;
        }

        public void setCurrencyColumnSupport(bool isSupport)
        {
            _isCurrencyColumn = isSupport;
        }

        public bool IsUseAdjustHeightRender() 
        {
            return _isAdjustHeight;
        }

        public void setUseAdjustHeightRender(bool isAdjustHeight) 
        {
            _isAdjustHeight = isAdjustHeight;
        }

        public override void UpdateView()
        {
            // Every cell shares the single view instance, which holds no per-cell state.
            this.PainterView = BrickR1PLabelCellView.createPainterView();
        }

        public override IXmlTranslate CreateXmlTrans()
        {
            IXmlTranslate painterTrans = new R1PLabelCell.XmlTranslate();
            // Only the first translator made for this name is registered; later calls return new
            // translators that are not registered.
            if (KDPrinter.getPainterXmlTranslate(painterTrans.GetName()) == null)
            {
                KDPrinter.registerPainterXmlTranslate(painterTrans.GetName(), painterTrans);
            }
            return painterTrans;
        }

        /// <summary>
        /// Returns a fixed 0 for every cell.
        /// </summary>
        public int GetWrapWordVersion()
        {
            return 0; 
        }
        /// <summary>
        /// //设置分表的下一行换行的高度
        /// </summary>
        /// <returns></returns>
        public int GetBottomMarginHeight()
        {
            return 0;
        }
        /// <summary>
        /// Created on first use. setDivideModel(null) makes the next call build a new model.
        /// </summary>
        public DivideModel getDivideModel()
        {
            if (_divideModel == null)
            {
                _divideModel = new DivideModel();
            }
            return _divideModel;
        }

        public void setDivideModel(DivideModel model)
        {
            _divideModel = model;
        }
    }
}
