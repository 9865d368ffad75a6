/*
 * Tracks what a print run has produced: an untyped head object, the start and end page numbers,
 * the pages as XAML strings and a current position.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 打印了的信息
    /// </summary>
    public class PrintedInfo
    {
        private object headObject;

        private int startPageNumber;

        /// <summary>
        /// Backs EndPageNumber despite its shorter name.
        /// </summary>
        private int endNumber;

        /// <summary>
        /// Null until assigned; the class never creates the list itself.
        /// </summary>
        private List<String> xamlContents;

        /// <summary>
        /// A plain integer that starts at 0; no member of this class moves or checks it.
        /// </summary>
        private int currentPosition;

        /// <summary>
        /// 打印动态信息头
        /// </summary>
        public object HeadObject { get { return headObject; } set { headObject = value; } }

        /// <summary>
        /// 开始页码
        /// </summary>
        public int StartPageNumber { get { return startPageNumber; } set { startPageNumber = value; } }

        /// <summary>
        /// 结束页码
        /// </summary>
        public int EndPageNumber { get { return endNumber; } set { endNumber = value; } }

        /// <summary>
        /// 打印的每一页
        /// </summary>
        public List<String> XamlContents { get { return xamlContents; } set { xamlContents = value; } }

        /// <summary>
        /// 当前位置
        /// </summary>
        public int CurrentPosition { get { return currentPosition; } set { currentPosition = value; } }
    }
}
