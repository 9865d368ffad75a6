/*
 * Base for writers that keep the request context and derive a language id from it: the user's
 * locale LCID, or 2052 when the context has no user locale.
 */
namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 数据写基类
    /// </summary>
    public abstract class AbstractWriter
    {
        public Context Context
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取语言ID
        /// </summary>
        public int LCID
        {
            get
            {
                int lcid = 2052;
                if (this.Context.UserLocale != null)
                {
                    lcid = this.Context.UserLocale.LCID;
                }
                return lcid;
            }
        }

        public AbstractWriter(Context ctx)
        {
            this.Context = ctx;
        }
    }
}
