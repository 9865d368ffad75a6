/*
 * Extension methods for DevExpress print bricks. They read a brick's inner offset and child list,
 * test whether a text brick needs special handling, and release a whole brick tree.
 * BrickInnerOffset and BrickInnerList choose their result by testing the brick's runtime type in a
 * fixed order, so a type that matches several branches takes the first one. ReleaseResource walks
 * the children depth-first through BrickInnerList and clears each child list after visiting it. It
 * disposes images only on KDImageBrick nodes whose StaticResKey is blank.
 */
namespace Kingdee.BOS.NotePrinting.Util
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using Kingdee.BOS.NotePrinting.DevExtend;

    using DevExpress.XtraPrinting;
    using Kingdee.BOS.Log;
    using Kingdee.BOS.Util;

    /// <summary>
    /// 控件扩展类
    /// </summary>
    /// <remarks>
    /// 防止引用冲突和升级签入冲突, 将对devexpress所写方法新建类
    /// </remarks>
    internal static class DevContorlExtension
    {
        /// <summary>
        /// 控件组件位置偏移扩展方法
        /// </summary>
        /// <param name="brick">控件</param>
        /// <returns>组件位置偏移</returns>
        public static PointF BrickInnerOffset(this BrickBase brick)
        {
            // CompositeBrick is tested first. Any brick that is neither a CompositeBrick nor a
            // BrickContainer gets a zero offset.
            if (brick is CompositeBrick)
            {
                return ((CompositeBrick)brick).Offset;
            }
            else if (brick is BrickContainer)
            {
                BrickContainer container = (BrickContainer)brick;
                // The offset cancels the inner brick's own location and adds the container's
                // vertical offset. For example, inner location (10, 5) with BrickOffsetY 20 gives
                // (-10, 15).
                return new PointF(0 - container.Brick.Location.X, container.BrickOffsetY - container.Brick.Location.Y);
            }
            else
            {
                return PointF.Empty;
            }
        }


        /// <summary>
        /// 控件内部子控件集合扩展方法
        /// </summary>
        /// <param name="brick">控件</param>
        /// <returns>子控件集合</returns>
        public static IList<Brick> BrickInnerList(this BrickBase brick)
        {
            // The checks run in this order, so a type that passes more than one check gets the
            // list of the earliest branch.
            if (brick is Page)
            {
                return ((Page)brick).InnerBricks;
            }
            else if (brick is CompositeBrick)
            {
                return ((CompositeBrick)brick).InnerBricks;
            }
            else if (brick is BrickContainerBase)
            {
                BrickContainerBase container = (BrickContainerBase)brick;
                // A container yields a new one-item list holding its wrapped brick, so clearing
                // that list leaves the container itself unchanged.
                return new List<Brick> { container.Brick };
            }
            else if (brick is Brick)
            {
                return ((Brick)brick).Bricks;
            }
            else
            {
                // Unknown types get a fresh empty list rather than null.
                return new List<Brick>();
            }
        }

        /// <summary>
        /// 判断当前文本控件格式是否可以使用KDTextBrick进行重新赋值
        /// </summary>
        /// <param name="visualBrick">控件</param>
        public static bool IsTextBrickNeedSpecialHandler(this VisualBrick visualBrick)
        {
            // Only TextBrick and KDTextBrick can return true. That happens when the style is
            // justified, or when a KDTextBrick has a line height or character pitch multiple above
            // 1.0. For example, LineHeightMultiple 1.5 returns true, while exactly 1.0 does not.
            if (visualBrick is TextBrick || visualBrick is KDTextBrick)
            {
                //判读是否支持两端对齐
                if (null != visualBrick.Style && visualBrick.Style.IsJustified)
                {
                    return true;
                }

                KDTextBrick kdBrick = visualBrick as KDTextBrick;
                if(null != kdBrick && (kdBrick.LineHeightMultiple > 1.0f || kdBrick.CharPitchMultiple > 1.0f))
                {
                    return true;
                }
            }

            return false;
        }




        /// <summary>
        /// 释放控件
        /// </summary>
        /// <param name="brick"></param>
        public static void ReleaseResource(this BrickBase brick)
        {
            // A null root is ignored, and the walk starts at depth 1.
            if (brick == null)
            {
                return;
            }
            ReleaseResource(brick, 1);
        }

        /// <summary>
        /// Recursive worker that releases all children before the brick itself. Each nested call
        /// goes through RecursionLimitUtils with a limit of 100 and a label naming this method.
        /// </summary>
        private static void ReleaseResource(BrickBase brick, int deep)
        {
            if (brick == null)
            {
                return;
            }

            // 操作控件类型 Page、List、CompositeBrick
            var innerBricks = BrickInnerList(brick);
            if (innerBricks != null && innerBricks.Count > 0)
            {
                for (int i = 0, len = innerBricks.Count; i < len; i++)
                {
                    if (innerBricks[i] == null)
                    {
                        continue;
                    }
                    var item = innerBricks[i];
                    // Each child gets its own copy of the depth. The copy is passed by reference
                    // to Run and also captured by the lambda, so any change Run makes is seen by
                    // the nested call and never leaks into deep for the next sibling.
                    int curDeep = deep;
                    RecursionLimitUtils.Run(ref curDeep, 100, () => ReleaseResource(item, curDeep), "DevContorlExtension.ReleaseResource");
                    item = null;
                }
                // Emptying the list after the walk removes the visited children from it.
                innerBricks.Clear();
            }

            try
            {
                // 操作控件
                if (brick is KDImageBrick)
                {
                    var imageBrick = brick as KDImageBrick;
                    // An image is disposed only when StaticResKey is null or whitespace. An image
                    // that has a key is left alone.
                    if (imageBrick.Image != null && string.IsNullOrWhiteSpace(imageBrick.StaticResKey))
                    {
                        imageBrick.Image.Dispose();
                        imageBrick.Image = null;
                    }
                    imageBrick = null;
                }
                else
                {
                    brick = null;
                }
            }
            catch (Exception ex)
            {
                // Errors while releasing this brick are logged and not rethrown, so a parent's
                // loop goes on to its next child.
                Logger.Error("BOS", "Release Resource Error!", ex);
                brick = null;
            }
        }
    }
}
