/*
 * Draws each print brick, first giving the configuration script a chance to cancel it. Null inputs
 * draw nothing. Bricks whose control cannot be resolved, and bricks from a watermark painter, are
 * drawn at once. Every other brick is wrapped in a ControlDrawArg with its page position and
 * passed to the script's OutputElement hook, and it is drawn unless the script sets Cancel.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.NotePrinting.Framework.Object;
using DevExpress.XtraPrinting;



namespace Kingdee.BOS.NotePrinting.Framework.Handler
{
    class ControlDrawHandler
    {
        /// <summary>
        /// 非文本类组件支持控件输出前事件（可以实现特定场景界面的颜色干预，例如评论界面）
        /// </summary>
        /// <param name="painterInfo"></param>
        /// <param name="painter"></param>
        /// <param name="brick"></param>
        internal static void DrawBrick(PainterInfo painterInfo, IPainter painter, Brick brick)
        {
            // Any null input means nothing is drawn, not even the brick itself.
            if (painterInfo == null || painter == null || brick == null)
                return;
            //解析控件是否存在
            RuntimeControlInfo runtimeInfo = RuntimeControlInfo.CreateControlInfo(painter.ControlKey, brick);
            //如果不支持预配置的控件
            if(runtimeInfo == null)
            {
                // Controls that cannot be resolved bypass the script and are always drawn.
                painterInfo.Graphics.DrawBrick(brick);
                return;
            }
            //判断是否需要过滤
            if (!Filter(painterInfo, painter, brick))
            {
                // Painters excluded by Filter are also drawn without consulting the script.
                painterInfo.Graphics.DrawBrick(brick);
                return;
            }
            //python变量支持
            ControlDrawArg args = new ControlDrawArg(painterInfo.TrackInfo, runtimeInfo)
            {
                CurPrintInstanceNotePageIdx = painter.CurPrintInstanceNotePageIdx,
                AllNotePageIdx = painter.AllNotePageIdx,
                IsFirstNotePage = painter.IsFirstNotePage,
                IsLastNotePage = painter.IsLastNotePage
            };
            //持续干预检查
            RuntimeConfigFuncUtil.OutputElement(painterInfo.ConfigInstance, args);
            //脚本设置了取消标志时不输出
            if (args.Cancel)
                return;
            painterInfo.Graphics.DrawBrick(brick);
        }

        /// <summary>
        /// 过滤机制
        /// </summary>
        /// <param name="painterInfo"></param>
        /// <param name="painter"></param>
        /// <param name="brick"></param>
        /// <returns></returns>
        static bool Filter(PainterInfo painterInfo, IPainter painter, Brick brick)
        {
            //水印打印controlKey参数为null，如果控件都需要水印了，也不需要支持aop过滤
            if (painter is WaterMarkPainter)
                return false;
            // Every painter other than a WaterMarkPainter goes through the script hook.
            return true;
        }

     
    }
}
