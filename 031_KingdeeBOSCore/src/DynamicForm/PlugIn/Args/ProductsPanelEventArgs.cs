/*
 * Argument for a products panel action; its constructors chain to the key, action and index one.
 * The two five-value overloads differ only in parameter types, so the argument types pick one. For
 * example, (key, action, 2, 3) binds the int overload and sets PageIndex 3 with PageSize 1, while
 * (key, action, 2, 3m) sets Qty 3 and Price 0. No constructor sets PKValue.
 */
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class ProductsPanelEventArgs : EventArgs
    {
        public ProductsPanelEventArgs()
            : base()
        {

        }
        public ProductsPanelEventArgs(string key, string actionKey, int index)
            : this()
        {
            this.Key = key;
            this.ActionKey = actionKey;
            this.Index = index;
        }

        public ProductsPanelEventArgs(string key, string actionKey, int index,decimal qty,decimal price=0)
            :this(key,actionKey,index)
        {
            this.Qty = qty;
            this.Price = price;
        }

        public ProductsPanelEventArgs(string key, string actionKey, int index,int pageIndex,int pageSize=1)
         :this(key,actionKey,index)
        {
            this.PageIndex = pageIndex;
            this.PageSize = pageSize;
        }
        public string Key { get; set; }

        public string ActionKey { get; set; }

        public int Index { get; set; }

        public decimal Qty { get; set; }
        public decimal Price { get; set; }
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public string PKValue { get; set; }
    }
}
