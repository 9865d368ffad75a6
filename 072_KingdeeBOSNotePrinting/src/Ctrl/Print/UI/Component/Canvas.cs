/*
 * Keeps child painters grouped by layer in a sorted map, so listing them gives lower layers first
 * and, within a layer, the order they were added. Adding a painter detaches it from any previous
 * parent and makes this canvas its parent, so a painter belongs to one container at a time. The
 * map is created on the first add and dropped entirely by removeAllPainter. The constructor calls
 * the virtual UpdateView, so a subclass override chooses the view before the subclass constructor
 * body runs.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Print;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component
{
    public class Canvas : Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component.BasicPainter
    {
        /// <summary>
        /// Defaults to false; it is only stored and reported here, and the comment on setClipBounds
        /// gives its purpose.
        /// </summary>
        protected bool clipBounds = false;

        public Canvas()
        {
            UpdateView();
        }

        protected System.Collections.IList createCollection()
        {
            return new System.Collections.ArrayList();
        }

        System.Collections.IDictionary getChildMap()
        {
            if (childrenMap == null)
            {
                // Sorted keys are what make getAllPainter walk the layers in ascending order.
                childrenMap = new System.Collections.Generic.SortedDictionary<int, System.Collections.IList>();
            }
            return childrenMap;
        }

        public override void addPainter(IPainter painter)
        {
            if (painter != null)
                addPainter(painter, painter.Layer);
        }

        public override void addPainter(IPainter painter, int layer)
        {
            if (painter != null)
            {
                // The non-generic indexer of SortedDictionary returns null for a missing key
                // instead of throwing, and that null is what lets the next check create the
                // layer's list on first use.
                System.Collections.IList childs = (System.Collections.IList)getChildMap()[layer];
                if (childs == null)
                {
                    childs = createCollection();
                    getChildMap().Add(layer, childs);
                }
                // When the old parent is this same canvas, the painter is taken out and added
                // again, so it moves to the end of its layer's list.
                if (painter.getParent() != null)
                {
                    painter.getParent().removePainter(painter);
                }
                painter.setParent(this);
                childs.Add(painter);
            }
        }

        public override System.Collections.IList getAllPainter()
        {
            System.Collections.IList results = new System.Collections.ArrayList(4);
            // Each call builds a new list, so callers may change it without touching the layer
            // lists; an empty canvas gives an empty list.
            if (childrenMap == null) return results;
            foreach (object key in getChildMap().Keys)
            {
                int iKey = (int)key;
                System.Collections.IList pList = (System.Collections.IList)getChildMap()[iKey];
                int size = pList.Count;
                for (int i = 0; i < size; i++)
                {
                    IPainter p = (IPainter)pList[i];
                    results.Add(p);
                }
            }
            return results;
        }

        public override void removePainter(IPainter painter)
        {
            // The list is found by the painter's current Layer, so a painter added under a
            // different layer through addPainter(painter, layer) is not found here and keeps its
            // parent.
            int layer = painter.Layer;
            if (childrenMap == null) return;
            System.Collections.IList childs = (System.Collections.IList)getChildMap()[layer];
            if (childs != null)
            {
                childs.Remove(painter);
                painter.setParent(null);
            }
        }

        public void removeAllPainter()
        {
            if (childrenMap != null)
            {
                childrenMap.Clear();
                childrenMap = null;
            }
        }

        public override void UpdateView()
        {
            PainterView = Kingdee.BOS.NotePrinting.Ctrl.Print.UI.View.BasicPainterView.createPainterView();
        }

        public override Kingdee.BOS.NotePrinting.Ctrl.Print.Config.IXmlTranslate CreateXmlTrans()
        {
            return null;
        }

        public virtual float getContentHeight()
        {
            return getPainterBounds().Height;
        }

        private System.Drawing.Graphics createGraphics(System.Drawing.Graphics g, float x, float y, float width, float height, float extend)
        {
            return g;
        }

        public bool isClipBounds()
        {
            return clipBounds;
        }

        //用于当Text超过区域大小时剪裁
        public void setClipBounds(bool clipBounds)
        {
            this.clipBounds = clipBounds;
        }

    }
}
