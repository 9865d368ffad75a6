/*
 * Converts a DevExpress PageList into one PageInfo per page. For each page, a depth-first walk
 * hands the page brick and then every nested brick to the parser registered for its type. The
 * parsers fill the shared PageInfo, and BorderToLines runs once the walk ends. Parser lookup falls
 * back along base types and caches what it finds.
 */
using DevExpress.XtraPrinting;
using PageInfo = Kingdee.BOS.NotePrinting.Export.ToPDF.Model.PageInfo;
using Kingdee.BOS.NotePrinting.Export.ToPDF.Model;
using Kingdee.BOS.NotePrinting.Native;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.Export.ToPDF.DevParser
{
    /// <summary>
    /// DevExpress解析到实体类PageInfo中，供导出PDF
    /// </summary>
    internal class DevParserManager
    {
        private PageList _pages;
        private PDFParam _pdfParam;
        /// <summary>
        /// Keys are exact runtime types; an entry for a base type also serves derived types through
        /// CreateParser. Types that share a parser class get separate instances.
        /// </summary>
        Dictionary<Type, BaseParser> _parserDic = new Dictionary<System.Type, BaseParser>();
        internal DevParserManager(PageList pages,PDFParam pdfParam)
        {
            _parserDic.Clear();
            _parserDic.Add(typeof(DevExpress.XtraPrinting.Page), new PageParser());
            _parserDic.Add(typeof(DevExpress.XtraPrinting.Native.PSPage), new PageParser());
            _parserDic.Add(typeof(CompositeBrick), new ContainerParser());
            _parserDic.Add(typeof(BrickContainer), new ContainerParser());
            _parserDic.Add(typeof(TextBrick), new TextParser());
            _parserDic.Add(typeof(Kingdee.BOS.NotePrinting.DevExtend.KDTextBrick), new TextParser());
            _parserDic.Add(typeof(ImageBrick), new ImageParser());
            _parserDic.Add(typeof(Kingdee.BOS.NotePrinting.DevExtend.KDImageBrick), new ImageParser());
            _parserDic.Add(typeof(Kingdee.BOS.NotePrinting.DevExtend.KDWaterMark), new ImageParser());
            _parserDic.Add(typeof(VisualBrick), new ImageParser());
            _pages = pages;
            _pdfParam = pdfParam;
        }
        /// <summary>
        /// DevExpress解析
        /// </summary>
        /// <returns></returns>
        internal List<PageInfo> DevCtrlToPageInfo()
        {
            // An empty list is rejected as well as a null one, both with ArgumentNullException.
            if (_pages == null || _pages.Count == 0)
                throw new ArgumentNullException("Dev Pages is null");
            List<PageInfo> pagesResult = new List<PageInfo>(_pages.Count);
            for (int i = 0, len = _pages.Count; i < len; i++)
            {
                PageInfo pageInfo = new PageInfo();
                var page = _pages[i];
                // Traversal starts at depth 1 with the page's own location and rectangle and no
                // clip.
                BrickToModel(pageInfo, page, page.Location, page.Rect, RectangleF.Empty, 1);
                // This runs only after every brick of the page has been parsed, so it sees all
                // borders added during the walk.
                pageInfo.BorderToLines(_pdfParam);
                pagesResult.Add(pageInfo);
            }
            return pagesResult;
        }
        private void BrickToModel(PageInfo pageInfo, BrickBase brick, PointF location, RectangleF rect, RectangleF clipRect, int deep)
        {
            // The brick is parsed before its children, so a container's Parse, such as setting
            // Left and Top, runs before any brick inside it.
            BaseParser parser = GetParser(brick.GetType());
            if (parser != null)
            {
                parser.Parse(pageInfo, brick, clipRect);
            }
            IList<Brick> brickList = DevContorlExtension.BrickInnerList(brick);
            BrickIterator iterator = new BrickIterator(brickList, location, rect);
            while (iterator.MoveNext())
            {

                var ivOffset = DevContorlExtension.BrickInnerOffset(iterator.CurrentBrick);
                // A child's location is the iterator offset plus its own Location plus its inner
                // offset. The iterator's brick rectangle and clip become the child's rect and
                // clipRect.
                float curX = iterator.Offset.X + iterator.CurrentBrick.Location.X + ivOffset.X;
                float curY = iterator.Offset.Y + iterator.CurrentBrick.Location.Y + ivOffset.Y;
                PointF curLocation = new PointF(curX, curY);
                RectangleF currentBrickRectangle = iterator.CurrentBrickRectangle;
                if (!iterator.CurrentClipRectangle.IsEmpty)
                {
                    rect.Intersect(iterator.CurrentClipRectangle);
                }
                //递归检测
                int currDepth;
                currDepth = deep;
                // Each nested call goes through RecursionLimitUtils.Run with a limit of 100 and
                // the current depth passed by reference.
                RecursionLimitUtils.Run(ref currDepth, 100, () => {
                    BrickToModel(pageInfo, iterator.CurrentBrick, curLocation,
                  currentBrickRectangle, iterator.CurrentClipRectangle, currDepth);
                }, "DevParserManager.BrickToModel");

            }
        }
        /// <summary>
        /// The exact type is tried first; on a miss, the nearest registered base type's parser is
        /// stored under the derived type. A type with no registered ancestor gets null, is logged
        /// on every lookup, and its children are still walked.
        /// </summary>
        private BaseParser GetParser(Type brickType)
        {
            BaseParser result = null;
            if (_parserDic.ContainsKey(brickType))
            {
                result = _parserDic[brickType];
            }
            else
            {
                result = CreateParser(brickType, 1);
                if (result != null)
                {
                    _parserDic[brickType] = result;
                }
                else
                {
                    Kingdee.BOS.Log.Logger.Info("BOS", string.Format("{0} Type can not found Parser!", brickType));
                }
            }
            return result;
        }
        /// <summary>
        /// 沿基类查找已注册的解析器
        /// </summary>
        /// <param name="brickType"></param>
        /// <param name="deep"></param>
        /// <returns></returns>
        private BaseParser CreateParser(Type brickType,int deep)
        {
            // Walks up BaseType one level per call until a registered type is found or the base is
            // null. The nearest registered ancestor wins, e.g. a direct subclass of KDImageBrick
            // gets KDImageBrick's parser.
            if (brickType.BaseType == null)
            {
                return null;
            }
            else if (_parserDic.ContainsKey(brickType.BaseType))
            {
                return _parserDic[brickType.BaseType];
            }
            else
            {
                int currDepth;
                currDepth = deep;
               return RecursionLimitUtils.Run<BaseParser>(ref currDepth, 100, () =>
              CreateParser(brickType.BaseType, currDepth), "DevParserManager.CreateParser");
            }
        }
    }
}
