/*
 * Carries the list of printed note ID pairs, plus an optional JSON object, to handlers that run
 * after printing. Both properties are set only by the constructors and are read-only afterwards.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 单据打印之后事件参数
    /// </summary>
    public class AfterPrintEventArgs : EventArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="noteIDPairs">打印的文本编号列表</param>
        public AfterPrintEventArgs(List<KeyValuePair<String, String>> noteIDPairs)
        {
            this.NoteIDPairs = noteIDPairs;
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="noteIDPairs">打印的文本编号列表</param>
        public AfterPrintEventArgs(List<KeyValuePair<String, String>> noteIDPairs, JSONObject jsonObj) : this(noteIDPairs)
        {
            // This constructor chains to the one-argument constructor, so NoteIDPairs is set
            // first; when only that constructor is used, JsonObj stays null.
            this.JsonObj = jsonObj;
        }

        /// <summary>
        /// 打印的文本编号列表
        /// </summary>
        public List<KeyValuePair<String, String>> NoteIDPairs{get; private set;}


        public JSONObject JsonObj { get; private set; }
    }
}
