/*
 * Event arguments for creating a list header. The ListHeader object travels through a settable
 * property that handlers can read or replace.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// CreateListHeaderEventArgs
    /// </summary>
    public class CreateListHeaderEventArgs : AbstractListArgs
    {
        /// <summary>
        /// 生成表头对象
        /// </summary>
        public ListHeader ListHeader { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateListHeaderEventArgs"/> class.
        /// </summary>
        public CreateListHeaderEventArgs()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateListHeaderEventArgs"/> class.
        /// </summary>
        /// <param name="listHeader">The ListHeader.</param>
        public CreateListHeaderEventArgs(ListHeader listHeader):this()
        {
            // The chained parameterless constructor runs first and does nothing. This constructor
            // then stores the given header as is, including null.
            this.ListHeader = listHeader;
        }
    }
}
