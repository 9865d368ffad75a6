/*
 * Keeps undo and redo history for a PageContainer as snapshots (Memo) of its report model and
 * selection. A snapshot is made by writing the model to XML with a newly built writer and trans
 * chain. Restoring reads that XML back with a matching reader and replaces the container's model
 * and selection. The two stacks pass snapshots between them. After an undo or redo, _backupCurrent
 * holds the snapshot of the state now shown, so that state is not serialized again.
 * setDataXmlTrans should be called before any snapshot, because both directions hand that object
 * to the XML writer and reader.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Toolbox;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Config;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using System.Windows.Forms;
using System.Xml;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Undo
{
    /**
     * 撤销、重做辅助类
     */
    public class UndoHelper
    {
        private Stack _undoStack;
        private Stack _redoStack;
        private PageContainer _core;
        private Memo _backupCurrent;
        private IDataXmlTrans _dataXmlTrans;
        private IR1DataManager _dataManager;
        /**
         * 构造时必须传入PageContainer的实例
         */
        public UndoHelper(PageContainer core)
        {
            // The argument is only an initial capacity; neither stack is ever trimmed, so history
            // grows with every stored step.
            _undoStack = new Stack(10);
            _redoStack = new Stack(10);
            _core = core;
        }

        /**
         * 增加撤销记录
         * */
        public void store(string prompt)
        {
            // If taking the snapshot throws, nothing is pushed, but the redo history is still
            // dropped below.
            try
            {
                Memo memo = createCurrentMemo();
                memo.setPrompt(prompt);

                _undoStack.Push(memo);

            }
            catch (Exception)
            {
            }
            // A newly recorded step makes redo meaningless, and clearing _backupCurrent makes the
            // next undo snapshot the live model instead of reusing an older memo.
            _redoStack.Clear();
            _backupCurrent = null;
        }

        private Memo createCurrentMemo()
        {
            IR1XmlWriter writter = new R1PrintXmlWriter();
            ArrayList list = ToolboxLoader.createXmlTransChain(R1PrintConfigReader.getNodes());
            writter.setXmlTransChain(list);
            XmlElement node = writter.toXml(_core.GetModel(), _dataXmlTrans);
            return new Memo(node, _core.GetSelectionModel().getAll());
        }

        /**
         * 撤销
         * */
        public void undo()
        {
            if (isCanUndo())
            {
                Memo memo = (Memo)_undoStack.Pop();
                // Trace: store("move") pushes S0 and the model then becomes S1; undo pops S0,
                // snapshots S1 because _backupCurrent is null, labels it "move", pushes it on redo
                // and loads S0.
                if (_backupCurrent == null)
                {
                    _backupCurrent = createCurrentMemo();
                }

                //复制 description状态
                _backupCurrent.setPrompt(memo.getPrompt());
                // The redo entry carries the popped step's prompt, so one step shows the same
                // label on either stack.
                _redoStack.Push(_backupCurrent);

                _backupCurrent = memo;
                UndoUpdateCore(_backupCurrent);
            }
        }
        /**
         * 重做
         * */
        public void redo()
        {
            if (isCanRedo())
            {
                // Mirror of undo; continuing the trace, redo pops S1, labels the shown S0 "move",
                // pushes S0 back on undo and loads S1.
                Memo memo = (Memo)_redoStack.Pop();
                if (_backupCurrent == null)
                {
                    _backupCurrent = createCurrentMemo();
                }

                //复制 description状态
                _backupCurrent.setPrompt(memo.getPrompt());

                _undoStack.Push(_backupCurrent);
                _backupCurrent = memo;
                UndoUpdateCore(_backupCurrent);
            }

        }

        /**
         * 刷新Canvas视图
         * @param meno
         * 
         */
        private void updateCore(Memo meno, bool isFromUndo = false)
        {
            ReportModel model;
            try
            {
                // Upgrading is turned off, and the same trans chain built from the print config is
                // used as when writing, so the snapshot is read back in the form it was written.
                R1PrintXmlReader reader = new R1PrintXmlReader();
                reader.SetUpgradable(false);
                ArrayList list = ToolboxLoader.createXmlTransChain(R1PrintConfigReader.getNodes());
                reader.SetXmlTransChain(list);
                reader.DataManager = _core.DataManager;
                model = reader.FromXml(meno.getReportXml(), _dataXmlTrans);
            }
            catch (Exception)
            {
                // On a read failure the container keeps its current model and selection, although
                // the caller has already moved memos between the stacks.
                return;
            }
            if (model != null) model.IsFromUndoOrRedoOperation = isFromUndo;
            _core.SetModel(model);
            // The selection is rebuilt after SetModel and is given the new model, so it points at
            // the elements just read.
            _core.setSelection(meno.getSelection(model));
        }

        private void UndoUpdateCore(Memo meno)
        {
            // Both undo and redo pass true, so a redo also marks the model as coming from an undo
            // or redo operation.
            updateCore(meno, true);
        }

        /**
         * 是否可以进行撤销操作
         * */
        public bool isCanUndo()
        {
            return !(_undoStack.Count == 0);
        }
        /**
         * 是否可以进行重做操作
         * */
        public bool isCanRedo()
        {
            return !(_redoStack.Count == 0);
        }

        public void setDataXmlTrans(IDataXmlTrans dataXmlTrans)
        {
            _dataXmlTrans = dataXmlTrans;
        }
    }
}
