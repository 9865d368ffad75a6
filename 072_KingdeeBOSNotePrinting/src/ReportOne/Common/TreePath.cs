using System;




namespace Kingdee.BOS.NotePrinting.ReportOne.Common
{
    /// <summary>
    /// An ordered path of nodes with the root first. Nodes are compared by reference, never with
    /// Equals.
    /// </summary>
    public class TreePath
    {
        /// <summary>
        /// Ensure serialization across versions.
        /// </summary>
        private const long serialVersionUID = 4380036194768077479L;

        /// <summary>
        /// The path created by this TreePath object.
        /// </summary>
        private Object[] path = null;
	

        /// <summary>
        /// Constructor that uses the elements in path to have the path
        /// points point around.
        /// </summary>
        public TreePath(object[] path)
        {
            // Copies the array, so later changes to the caller's array do not reach this path. A
            // null array throws.
            this.path = new Object[path.Length];
            path.CopyTo(this.path, 0);
        }

        /// <summary> 
        /// Constructor that uses the Object passed in to create a path.      
        /// </summary>
        public TreePath(Object element)
        {
            path = new Object[1];
            path[0] = element;
        }

        /// <summary> 
        /// Constructor that creates a new object from path with element
        /// appended.  
        /// </summary>
        protected TreePath(TreePath path, Object element)
        {
            Object[] pPath = path.getPath();
            this.path = new Object[pPath.Length + 1];
            pPath.CopyTo(this.path, 0);
            this.path[pPath.Length] = element;
        }

        /// <summary>
        /// Constructor that creates a new path from the elements in path
        /// via a TreeModel.
        /// </summary>
        protected TreePath(object[] path, int length)
        {
            this.path = new Object[length];
            // Keeps only the first length elements; GetParentPath uses this to drop the last one.
            Array.Copy(path, this.path, length);
        }

        /// <summary>
        /// Constructor for subclasses that will do all the work. 
        /// </summary>
        protected TreePath()
        {
            // An empty path; calling getLastPathComponent or GetHashCode on it throws
            // IndexOutOfRangeException.
            path = new Object[0];
        }



        /// <summary>      
        /// Returns a hashCode for the object.  
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes only the last node, which fits Equals because equal paths always share their
            // last node.
            return getLastPathComponent().GetHashCode();
        }

        /// <summary> 
        /// Returns true if <code>o</code> is a <code>TreePath</code>
        /// and <members>getLastPathComponent</members>() have the same
        /// path.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (obj is TreePath)
            {
                TreePath op = (TreePath)obj;
                Object[] opath = op.getPath();
                if (opath.Length != path.Length)
                    return false;
                for (int counter = 0; counter < path.Length; counter++)
                    if (opath[counter] != path[counter])
                        return false;
                return true;
            }
            return false;
        }

        /// <summary>      
        /// Returns a string that displays and identifies this
        /// object's properties. 
        /// </summary>
        public override String ToString()
        {
            // Returns null, not text.
            return null;
        }

        /// <summary>       
        /// Returns an ordered array of the elements of this TreePath.
        /// The first element is the root.
        /// </summary>
        public Object[] getPath()
        {
            // Returns the internal array itself, so writing to it changes this path.
            return path;
        }

        /// <summary> 
        /// Returns the last element of this path.
        /// </summary>
        public Object getLastPathComponent()
        {
            return path[path.Length - 1];
        }


        /// <summary> 
        /// Returns the number of elements in the path.
        /// </summary>
        public int GetPathCount()
        {
            return path.Length;
        }


        /// <summary>
        /// Returns the path component at the specified index.
        /// </summary>
        public Object GetPathComponent(int position)
        {
            return path[position];
        }

        /// <summary>
        /// Returns true if <code>path</code>'s path are equal to or a 
        /// descendant of this path. To be an descendant they must have
        /// the identical structure.
        /// </summary>
        public Boolean IsDescendant(TreePath path)
        {
            Object[] tPath = path.getPath();
            int j = 0;
            int namesLength = 0;

            // Skips ahead to where this path's root turns up in the other path. That means a match
            // may start anywhere in it, not only at its root. On an empty path this line throws.
            while (j < tPath.Length && tPath[j] != this.path[namesLength])
                j++;
            while (j < tPath.Length && namesLength < this.path.Length && tPath[j] == this.path[namesLength])
            {
                j++;
                namesLength++;
            }

            // Holds only when every element of this path matched, one after another.
            if (namesLength != this.path.Length)
                return false;

            return true;
        }

        /// <summary> 
        /// Returns a new path containing all the elements of this object
        /// plus <code>child</code>.
        /// </summary>
        public TreePath PathByAddingChild(Object element)
        {
            return new TreePath(this, element);
        }

        public TreePath GetParentPath()
        {
            // A path of one node, or an empty one, has no parent.
            if (path.Length <= 1)
                return null;
            return new TreePath(getPath(), path.Length - 1);
        }


    }
}
