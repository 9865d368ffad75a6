/*
 * Stores a text string and a keep-clip flag for LabelCellView to draw. The virtual getParserText
 * and clip methods let subclasses change how the text is produced and how the flag is reported.
 */
using System;
using OBTEVIKConstant = Kingdee.BOS.NotePrinting.Ctrl.Print.OBTEVIKConstant;


namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class LabelCell : PainterCell
    {
        protected string _text;
        protected bool _isKeepClip = false;

        public LabelCell()
        {

        }
        public LabelCell(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }



        /// <summary>
        /// The base version ignores info and returns the stored text unchanged, including null.
        /// </summary>
        public virtual string getParserText(PainterInfo info)
        {
            return _text;
        }

        public override void UpdateView()
        {
            PainterView = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View.LabelCellView.createPainterView();
        }

        public virtual bool isKeepClip()
        {
            return _isKeepClip;
        }

        public virtual void setKeepClip(bool isKeepClip)
        {
            _isKeepClip = isKeepClip;
        }
    }
}
