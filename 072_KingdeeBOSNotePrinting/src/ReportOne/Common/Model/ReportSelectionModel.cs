/*
 * Ordered set of selected ElementPaths, newest first. add moves a repeated path to the front
 * instead of adding it twice, so index 0 is always the current selection. isCanAdd and
 * isCanAndByCtr decide whether a path may join the selection, mostly by requiring that all
 * selected items share one parent.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Model
{
    /**
     * 选择管理模型
     */
    public class ReportSelectionModel
    {
        private ArrayList _selectedElements;

        private ArrayList getSelectedElements()
        {
            if (_selectedElements == null)
            {
                _selectedElements = new ArrayList();
            }
            return _selectedElements;
        }

        public void set(ElementPath elePath)
        {
            this.clear();
            this.add(elePath);
        }


        /// <summary>
        /// Paths are added in array order, so the last one ends up current: set([a, b, c]) gives c,
        /// b, a.
        /// </summary>
        public void set(ElementPath[] elePaths)
        {
            this.clear();
            this.add(elePaths);
        }

        public void clear()
        {
            this.getSelectedElements().Clear();
        }

        public void add(ElementPath[] elePaths)
        {
            if (elePaths == null) return;

            for (int i = 0, c = elePaths.Length; i < c; i++)
            {
                add(elePaths[i]);
            }
        }


        public void add(ElementPath elePath)
        {
            // An equal path is removed first, so each path appears at most once.
            if (this.contains(elePath))
            {
                this.remove(elePath);
            }

            // Inserting at 0 makes this path current, and re-adding an existing path moves it to
            // the front.
            this.getSelectedElements().Insert(0, elePath);
        }

        public void remove(ElementPath elePath)
        {
            this.getSelectedElements().Remove(elePath);
        }

        public int size()
        {
            return this.getSelectedElements().Count;
        }

        public ElementPath get(int idx)
        {
            return (ElementPath)this.getSelectedElements()[idx];
        }

        public bool IsSelected()
        {
            return this.size() > 0;
        }

        public ElementPath getCurrent()
        {
            if (this.IsSelected())
            {
                return this.get(0);
            } else
                return null;
        }

        /// <summary>
        /// Returns a new array in newest-first order.
        /// </summary>
        public ElementPath[] getAll()
        {
            return (ElementPath[])this.getSelectedElements().ToArray(typeof(ElementPath));
        }

        public bool contains(ElementPath elePath)
        {
            for (int i = 0, c = this.size(); i < c; i++)
            {
                if (this.get(i).Equals(elePath))
                {
                    return true;
                }
            }

            return false;
        }

        public bool isCanAdd(ElementPath elePath)
        {
           return this.isCanAddInner(elePath);
        }

        public bool isCanAndByCtr(ElementPath elePath)
        {
            return this.isCanAddInner(elePath, true);
        }

        private bool isCanAddInner(ElementPath elePath, bool fromCtr = false)
        {
            ElementPath parent;
            Object last = elePath.getLastPathComponent();
            // A page path is always refused, even when nothing is selected.
            if (last is IR1Page)
            {
                return false; 
            }
            else
            {
                // The parent to compare is a report object's own parent, or for a sub-element the
                // path of its root object.
                if (last is IReportObject)
                {
                    parent = ((IReportObject)last).getParent();
                }
                else
                {
                    parent = new ElementPath(elePath.getRootPathComponent());
                }

                // With an empty selection the loop does nothing, so any path that is not a page is
                // accepted.
                for (int i = 0, c = this.size(); i < c; i++)
                {
                    ElementPath sel = this.get(i);
                    Object selLast = sel.getLastPathComponent();
                    /* 不在同一个父节点下的，不允许Add */
                    if (selLast is IReportObject)
                    {
                        if (!parent.Equals(((IReportObject)selLast).getParent()))
                        {
                            if (fromCtr)
                            {
                                // In the ctrl variant a report object under another parent still
                                // passes when its ToString text equals that of the selected
                                // object, and any other mismatch is refused.
                                if (!last.ToString().Equals(selLast.ToString())) return false;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // A selected sub-element needs the new path's parent to equal its root
                        // object's path; the ctrl variant makes no exception here.
                        if (!parent.Equals(new ElementPath(sel.getRootPathComponent())))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
