/*
 * Holds the named object nodes (defined names) for one workbook in sorted order and records which
 * calculable objects use each name. Lookups by name use a case-insensitive binary search, and
 * GetItem falls back to the workbook's names. SetDependent stores dependents the same way cell
 * blocks do: null, one object, or a SortedObjectArray. UpdateExpr tells each dependent of a name
 * to refresh its expression.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.Model {
public class SortedNamedObjectNodeArray : SortedObjectArray {
    /// <summary>
    /// Workbook whose names GetItem falls back to; null turns the fallback off.
    /// </summary>
    private GARTEDORWorkBook _book;

    public SortedNamedObjectNodeArray(GARTEDORWorkBook book) : base(){
        this._book = book;
    }

    public  NamedObjectNode GetObjectNode(int index) {
        return (NamedObjectNode)GetAt(index);
    }

    /// <summary>
    /// Binary search with ignore-case comparison, so the array must be sorted under that ordering.
    /// Example: for "A", "B", "D" and "c", mid "B" moves left to 2, mid "D" moves right to 1, and
    /// the loop ends.
    /// </summary>
    public  NamedObjectNode Search(string name) {
        int pos = -1;
        bool ret = false;
        if(ret == false && (!IsEmpty()) ) {
            int nLeft = 0, nRight = _count - 1;
            while(nLeft <= nRight){
                int nFind = (nLeft + nRight) >> 1;
                object theObj = _array[nFind];
                int compare = string.Compare(((NamedObjectNode)theObj).GetName(), name, true);
                if(compare < 0)
                    nLeft = nFind + 1;
                else if(compare > 0){
                    nRight = nFind - 1;
                }else{
                    pos = nFind;
                    ret = true;
                    break;
                }
            }
            // Only the sign of pos is used later, so any miss returns null.
            if(!ret)
                pos = -(nLeft + 1);
        }
        if(pos < 0)
            return null;
        return (NamedObjectNode)GetAt(pos);
    }

    /**
     * 设置被依赖关系
     * @param refer 
     * @param referTo 
     * @return 被引用的referTo对象
     */
    public  NamedObjectNode SetDependent(ICalculable refer, NamedObjectNode referTo){
        // Hidden names get no dependents recorded and are returned as given.
        if(!referTo.IsVisible())
            return referTo;
        // Uses the base object search, not the name search above; a non-negative result means the
        // node is already stored.
        int i = base.Search(referTo);
        if(i >= 0){    /*表示存在*/
            referTo = (NamedObjectNode)this.GetAt(i);
            object oRefs = referTo.GetRefs();
            if(oRefs == null){
                referTo.SetRefs(refer);
            }else if(oRefs is SortedObjectArray) {
                ((SortedObjectArray)oRefs).Insert(refer);
            }else{
                // Equality here is by CompareTo, not by reference; an equal dependent replaces the
                // stored one.
                if(((IComparable)refer).CompareTo(oRefs) != 0 ){
                    SortedObjectArray arr = new SortedObjectArray();
                    arr.Insert(oRefs);
                    arr.Insert(refer);
                    referTo.SetRefs(arr);
                }else{    /*一致情况*/
                    referTo.SetRefs(refer);
                }
            }
        }else{
            referTo.SetRefs(refer);
            Insert(i, referTo);
        }
        return referTo;
    }

    /**
     * 获取名称节点项
     * @param name 
     * @return 对应的名称节点项
     * @return null 未找到相应的名称节点项
     */
     public  NamedObjectNode GetItem(string name) {
        // Searches this array first, then the workbook-level names when a book is set.
        NamedObjectNode node = Search(name);
        if(node == null && _book != null) {
             node = InnerHelper.GetNames(_book).Search(name);
        }
        return node;
    }

    /**
     * 根据块数组来获取名称
     * @param blocks 
     * @param sheet 
     * @param sheet2 
     */
    public  string GetName(SortedCellBlockArray blocks, KDSheet sheet, KDSheet sheet2) {
        // Linear scan; the first name in array order that refers to the blocks wins, and null is
        // returned otherwise.
        for(int i = 0, cnt = Size; i < cnt; i++) {
            NamedObjectNode node = (NamedObjectNode)GetAt(i);
            if(node.IsRefersTo(blocks, sheet, sheet2)) {
                return node.GetName();
            }
        }
        return null;
    }

    /**
     * 更新指定名称的表达式以及相关引用信息
     * @param name 
     */
    public void UpdateExpr(string name) {
        // Unknown names and names with no dependents do nothing; otherwise every dependent, single
        // or in an array, runs UpdateExpr.
        NamedObjectNode node = Search(name);
        if(node != null) {
            object oRefs = node.GetRefs();
            if(oRefs != null) {
                if(oRefs is ICalculable) {
                    ((ICalculable)oRefs).UpdateExpr();
                }else {
                    SortedObjectArray arr = (SortedObjectArray)oRefs;
                    for(int i = 0, cnt = arr.Size; i < cnt; i++) {
                        ((ICalculable)arr.GetAt(i)).UpdateExpr();
                    }
                }
            }
        }
    }

    /**
     * 移除无效的自定义名称
     */
    public void RemoveEmptyName() {
        // Walks backwards so RemoveByPos does not shift unvisited entries. A name is dropped only
        // when its refers-to text is exactly empty and its expression has a syntax error.
        for(int i = Size - 1; i >= 0; i--) {
            NamedObjectNode node = (NamedObjectNode)GetAt(i);
            if("".Equals(node.GetRefersTo()) && node.GetExpr().IsSyntaxError) {
                RemoveByPos(i);
            }
        }
    }

}

}
