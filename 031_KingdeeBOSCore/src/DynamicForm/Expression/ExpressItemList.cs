/*
 * Models an expression as an ordered list of items. Each item carries the key text written into
 * the expression, a display caption and the character offset where its key starts. Express joins
 * the keys and Description joins the captions in list order, so the list order must follow the
 * text order. EndIndex is derived from StartIndex and the key length. GetItemIndex uses it to map
 * a character position back to an item, and UpdateItemsPosition shifts later items when text
 * before them changes length.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.BOS.Core.DynamicForm.Expression
{
    /// <summary>
    /// 表达式项
    /// </summary>
    [Serializable]
    public class ExpressItem
    {
        public ExpressItem(string key, int startIndex, Enu_ExpressItemType expressItemType)
        {
            this.Key = key;
            this.StartIndex = startIndex;
            this.ExpressItemType = expressItemType;

            // Caption starts as empty text rather than null for items built with this constructor.
            this.Caption = "";
        }

        public ExpressItem(string key,string caption, int startIndex, Enu_ExpressItemType expressItemType)
            : this(key, startIndex, expressItemType)
        {
            this.Caption = caption;
        }

        public Enu_ExpressItemType ExpressItemType { get; set; }
        public string Key { get; set; }
        public string Caption { get; set; }
        public int StartIndex { get; internal set; }

        /// <summary>
        /// 结束索引
        /// </summary>
        public int EndIndex
        {
            get
            {
                // Inclusive last character offset. Convert.ToString turns a null Key into empty
                // text, so a null or empty key gives StartIndex - 1. Example: key "abc" starting
                // at 5 ends at 5 + 3 - 1 = 7.
                return StartIndex + Convert.ToString(Key).Length - 1;
            }
        }
    }
    /// <summary>
    /// 表达式项列表
    /// </summary>
    public class ExpressItemList : List<ExpressItem>
    {
        #region 虚函数
        /// <summary>
        /// 更新指定位置之后所有项的索引位置
        /// </summary>
        /// <param name="iStartPos">指定的位置</param>
        /// <param name="iOffset">偏移量</param>
        public virtual void UpdateItemsPosition(int iStartPos, int iOffset)
        {
            // Only items after iStartPos move; the item at iStartPos keeps its offset. Example:
            // with iOffset 3, item iStartPos+1 at offset 10 moves to 13.
            for (int i = iStartPos+1; i < Count; ++i)
            {
                this[i].StartIndex += iOffset;
            }
        }
        /// <summary>
        /// 根据问题描述位置，获取对应配置项的索引
        /// </summary>
        /// <param name="iPos">问题描述位置</param>
        /// <returns>配置项索引</returns>
        public virtual int GetItemIndex(int iPos)
        {
            foreach (ExpressItem item in this)
            {
                // Both bounds are inclusive and the first matching item wins, so position 7 hits a
                // key spanning 5..7.
                if (item.StartIndex <= iPos && iPos <= item.EndIndex)
                    return IndexOf(item);
            }
            // -1 means the position lies in no item, for example past the end or on an empty key,
            // whose EndIndex is below its StartIndex.
            return -1;
        }
        #endregion

        #region 公共函数
        public override string ToString()
        {
            return Description();
        }
        /// <summary>
        /// 得到表达式字符串
        /// </summary>
        /// <returns></returns>
        public string Express()
        {
            StringBuilder ret = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                ret.Append(this[i].Key);
            }
            return ret.ToString();
        }

        /// <summary>
        /// 得到描述字符串
        /// </summary>
        /// <returns></returns>
        public string Description()
        {
            StringBuilder ret = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                ret.Append(this[i].Caption);
            }
            return ret.ToString();
        }
        #endregion
    }
}
