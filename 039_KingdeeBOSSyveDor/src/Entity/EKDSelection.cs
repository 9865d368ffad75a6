/*
 * Describes a rectangular cell range by inclusive start and end rows and columns. It derives row
 * and column counts from those bounds and offers a field-by-field equality test, which
 * InListSelecion uses to check whether a list already holds the same range.
 */
using System.Collections.Generic;
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.Entity
{
    [Serializable]
    [HotUpdate]
	public class EKDSelection
	{
        public EKDSelection(int startRow, int startColumn, int endRow, int endColumn)
        {
            this.StartRow = startRow;
            this.StartColumn = startColumn;
            this.EndRow = endRow;
            this.EndColumn = endColumn;
        }
        
        public int StartRow
        {
            get;
            set;
        }
        
        public int EndRow
        {
            get;
            set;
        }
        
        public int StartColumn
        {
            get;
            set;
        }
        
        public int EndColumn
        {
            get;
            set;
        }
        
        /// <summary>
        /// Both ends count, so rows 2 to 5 give 4; if EndRow is below StartRow the result is zero
        /// or negative.
        /// </summary>
        public int RowCount
        {
            get
            {
                return this.EndRow - this.StartRow + 1;
            }
        }
        
        public int ColumnCount
        {
            get
            {
                return this.EndColumn - this.StartColumn + 1;
            }
        }
        
        /// <summary>
        /// This overloads rather than overrides object.Equals, so List.Contains, Dictionary and
        /// HashSet still compare instances by reference. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(EKDSelection selection)
        {
			return this.StartRow == selection.StartRow && this.StartColumn == selection.StartColumn
                && this.EndRow == selection.EndRow && this.EndColumn == selection.EndColumn;
        }
        
        /// <summary>
        /// Linear search using the Equals overload above; an empty list returns false and a null
        /// list throws.
        /// </summary>
        public bool InListSelecion(List<EKDSelection> lstSelection)
        {
            foreach(var item in lstSelection)
            {
                if (this.Equals(item))
                {
                    return true;
                }
            }
            
            return false;
        }
	}
}
