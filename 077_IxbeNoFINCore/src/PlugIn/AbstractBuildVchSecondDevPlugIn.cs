using System;
using Kingdee.BOS.Core;
using IxbeNo.FIN.Core.PlugIn.Arg;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.PlugIn
{
    /// <summary>
    /// 生成凭证后第三方二次开发插件的基类
    /// </summary>
    [Serializable]
    public abstract class AbstractBuildVchSecondDevPlugIn : IBuildVchSecondDevPlugIn
    {

        /// <summary>
        /// 账簿生成凭证后事件
        /// </summary>
        public virtual void AfterBookBuildVoucher(BuildVchSecondDevArgs e)
        {

        }
    }
}
