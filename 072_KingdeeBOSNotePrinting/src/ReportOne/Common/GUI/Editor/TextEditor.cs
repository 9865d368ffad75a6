using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Editor
{
    /// <summary>
    /// The in-place text editor that text elements and grid cells open on a double click
    /// (PageContainer places its control over the element). Enter or leaving the box hands the
    /// text to the bound element (IDoubleClick.setEditedValue); Escape drops the edit. Either way
    /// the box is taken off its container, which leaves editing mode.
    /// </summary>
    public class TextEditor : IDoubleClickEditor
    {
        private readonly TextBox _textBox;
        private IDoubleClick _bindObject;
        private readonly List<EditorListener> _listeners = new List<EditorListener>();
        private bool _finished;

        public static TextEditor createInstance()
        {
            return new TextEditor();
        }

        public TextEditor()
        {
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.BorderStyle = BorderStyle.FixedSingle;
            _textBox.KeyDown += OnKeyDown;
            _textBox.Leave += (s, e) => Finish(true);
        }

        public void setBindObject(IDoubleClick obj)
        {
            _bindObject = obj;
        }

        public Control getEditorCtrl()
        {
            return _textBox;
        }

        public void setValue(Object value)
        {
            _textBox.Text = value == null ? string.Empty : value.ToString();
            _textBox.SelectAll();
        }

        public void addEditorListener(EditorListener l)
        {
            if (l != null && !_listeners.Contains(l))
                _listeners.Add(l);
        }

        public void removeEditorListener(EditorListener l)
        {
            _listeners.Remove(l);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !e.Shift)
            {
                e.SuppressKeyPress = true;
                Finish(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                Finish(false);
            }
        }

        private void Finish(bool commit)
        {
            if (_finished)
                return;
            _finished = true;
            if (commit && _bindObject != null && _bindObject.isCanEdit())
                _bindObject.setEditedValue(_textBox.Text);
            Control parent = _textBox.Parent;
            if (parent != null)
            {
                parent.Controls.Remove(_textBox);
                if (parent is PageContainer)
                    ((PageContainer)parent).IsEditing = false;
                parent.Invalidate();
            }
        }
    }
}
