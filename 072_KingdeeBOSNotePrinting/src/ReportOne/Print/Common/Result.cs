/*
 * Carries one layout outcome: the height used, the index where text was cut, and whether it was
 * cut off or thrown away.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Common
{
    public class Result
    {
        private int _usedHeight;
        private int _cutPosition;
        private bool _isCutOff;
        private bool _isthrowAway;

        /// <summary>
        /// The text counts as cut off whenever cutPos differs from textLength: Create(40, 12, 30,
        /// false) is cut at 12, while Create(40, 30, 30, false) is not cut.
        /// </summary>
        public static Result Create(int usedH, int cutPos,int textLength,bool isThrowAway)
        {
            return new Result() {
                _usedHeight = usedH,
                _cutPosition = cutPos,
                _isCutOff = (cutPos==textLength)?false:true,
                _isthrowAway = isThrowAway
            };
        }

        public int UsedHeight
        {
            // Settable so callers can add padding and border widths after layout.
            set { _usedHeight = value; }
            get { return _usedHeight; }
        }

        public bool IsTextCutOff
        {
            get { return _isCutOff; }
        }

        public int CutPosition
        {
            get { return _cutPosition; }
        }
        
        public bool IsThrowAway
        {
            get { return _isthrowAway; }
        }
    }
}
