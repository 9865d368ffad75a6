/*
 * Position-sensitive array of function parameters; getParameter returns the entry at an index cast
 * to Parameter.
 */
using Kingdee.BOS.SyveDor.Model;

namespace Kingdee.BOS.SyveDor.Util {
///<summary>
///函数参数数组.对参数位置敏感.
///</summary>
public class SortedParameterArray:SortedObjectArray {
    public SortedParameterArray()  {
        
    }

    public Parameter getParameter(int index)
    {
        return (Parameter)GetAt(index);
    }
}

}
