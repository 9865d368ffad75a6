/*
 * Event argument types for a processing step: BeforeProcessArgs carries a settable Cancelled flag,
 * while EndProcessArgs adds nothing beyond EventArgs.
 */
using System;
using System.Web;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.KDServiceFx.Infrastructure;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 处理之前参数
    /// </summary>
    public class BeforeProcessArgs : EventArgs{
        public bool Cancelled { get; set; }  //取消处理
    }

    /// <summary>
    /// 处理之后参数
    /// </summary>
    public class EndProcessArgs : EventArgs
    {
       
    }
}
