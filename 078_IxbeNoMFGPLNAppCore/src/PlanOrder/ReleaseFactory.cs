/*
 * Maps a release type to a newly created release action. The caller receives an
 * AbstractBaseRelease and need not know which concrete class handles the type.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public class ReleaseFactory
    {
        /// <summary>
        ///     创建投放类型Action的工厂方法
        /// </summary>
        /// <param name="releaseType"></param>
        /// <returns></returns>
        public static AbstractBaseRelease CreateReleaseAction(Enu_ReleaseType releaseType)
        {
            AbstractBaseRelease release = null;
            switch (releaseType)
            {
                // Mo and ProductLine fall through to the same case, so both are released through
                // ReleaseMo.
                case Enu_ReleaseType.Mo:
                case Enu_ReleaseType.ProductLine:
                    release = new ReleaseMo();
                    break;
                case Enu_ReleaseType.PurChase:
                    release = new ReleasePurchase();
                    break;
                case Enu_ReleaseType.SubRequest:
                    release = new ReleaseSubRequest();
                    break;
                // Any other value, including an enum number with no named member, throws a
                // localized exception, so the method never returns null.
                default:
                    {
                        throw new Exception(ResManager.LoadKDString("请输入正确的投放类型",
                            "015094000003142",
                            SubSystemType.MFG));
                    }
            }
            return release;
        }
    }
}
