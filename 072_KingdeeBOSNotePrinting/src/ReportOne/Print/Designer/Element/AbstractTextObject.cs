/*
 * Base for text elements. It holds the literal text, a dynamic field key, a character-split count
 * and a lazily created DivideModel, and it supplies the double-click editor for the text. Editing
 * is offered only while the element is not bound to a data set, and an edited value replaces only
 * the text.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor;
using System.Drawing;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element
{
    public abstract class AbstractTextObject : AbstractR1PrintObjectWidthData, ICurrencySupport, IDivideCharacterSupport, IDoubleClick
    {
        protected string _text = "";

        public void setText(string text)
        {
            _text = text;
        }

        public string getText()
        {
            return _text;
        }

        public void SetDynamicKey(string key)
        {
            dynamicFieldKey = key;
        }

        public string GetDynamicKey()
        {
            return dynamicFieldKey;
        }

        protected string dynamicFieldKey = "";

        public virtual IDoubleClickEditor getEditor()
        {
            // The editor starts with the current text and keeps a reference to this element, so
            // the result can come back through setEditedValue.
            IDoubleClickEditor editor = TextEditor.createInstance();
            editor.setValue(getText());
            editor.setBindObject(this);

            return editor;
        }

        public virtual Rectangle getEditorBound()
        {
            return Rectangle.Empty;
        }

        public virtual void setEditedValue(object value)
        {
            // 由于双击会造成数据源被清除，所以这里不应该对数据源有任何修改
            setText((string) value);
        }

        public virtual bool isCanEdit()
        {
            return !isBindData();
        }
        /// <summary>
        /// Starts at -1 until setDivideCharNums is called.
        /// </summary>
        private int divideChar = -1;
        public int GetDivideCharNums()
        {
            return divideChar;
        }

        public void setDivideCharNums(int divideCharNums)
        {
            divideChar = divideCharNums;
        }

        public abstract bool IsCurrencyColumnSupport();

        private DivideModel _divideModel = null;

        public DivideModel getDivideModel()
        {
            // Created on first read so callers always get a model; setDivideModel(null) makes the
            // next read create a fresh one.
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
