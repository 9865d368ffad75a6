using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element
{
    /// <summary>
    /// Path of an element in the report model: the report object at the root (placed on the page),
    /// then the sub-elements down to the element itself (e.g. grid, row, cell).
    /// </summary>
    public class ElementPath : TreePath
    {
        public ElementPath(object[] path) : base(path)
        {
        }

        public ElementPath(object element) : base(element)
        {
        }

        protected ElementPath(object[] path, int length) : base(path, length)
        {
        }

        public object getRootPathComponent()
        {
            return this.getPath()[0];
        }

        public int getPathCount()
        {
            return this.GetPathCount();
        }

        /// <summary>
        /// The path without its last element; null for a path of one element.
        /// </summary>
        public ElementPath getParentPath()
        {
            object[] path = this.getPath();
            if (path.Length <= 1) return null;
            return new ElementPath(path, path.Length - 1);
        }
    }
}
