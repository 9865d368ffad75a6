using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue
{
    /// <summary>
    /// A fixed text in a grid cell; drawn as it is.
    /// </summary>
    [Serializable]
    public class Text : ICellValue
    {
        private string _text;

        public Text(string text)
        {
            this._text = text;
        }

        public string getText() { return this._text; }

        public void setText(string text) { this._text = text; }

        public int getCellType() { return CellValueType.TEXT; }

        public bool isInvalid() { return this._text == null; }

        public string getDrawString() { return this._text ?? string.Empty; }
    }
}
