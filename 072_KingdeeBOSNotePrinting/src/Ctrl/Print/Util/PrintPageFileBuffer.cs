/*
 * Stores print pages in a list split into two parts. The first memoryCount entries stay in an
 * in-memory ArrayList. Later entries go to the file-backed FileBasedList base, with indexes
 * shifted down by memoryCount. The temp file behind the base list is created on the first insert
 * past the memory part. A style dictionary is shared by the Painter2Xml and Xml2Painter
 * converters, and Clear empties it together with both storage parts.
 */
using System;
using System.Collections;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.Component;
using Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util.List;

namespace Kingdee.BOS.NotePrinting.Ctrl.Print.Util
{
    public class PrintPageFileBuffer : FileBasedList
    {

        /// <summary>
        /// Boundary index between memory and file storage; the constructor replaces this default of
        /// 500.
        /// </summary>
        private int _memoryBuffercount = 500;

        private IList _pageCache = new ArrayList();

        private IDictionary _styles = new Hashtable();
        public IDictionary Styles
        {
            get { return this._styles; }
        }
        private Painter2Xml _toXml = null;
        private Xml2Painter _fromXml = null;

        /// <summary>
        /// True once the memory part holds memoryCount or more pages, at which point the next
        /// append goes to the file part.
        /// </summary>
        internal bool IsFull
        {
            get { return _pageCache.Count >= _memoryBuffercount; }
        }

        public PrintPageFileBuffer(int memoryCount)
            : base(-1, false)
        {
            _toXml = new Painter2Xml(_styles);
            _fromXml = new Xml2Painter(_styles);
            _memoryBuffercount = memoryCount;
        }

        private void CreateBufferFile()
        {

            // Only the first call creates the file. CreateTempFile has already created the file,
            // hence FileMode.Open with read-write access.
            if (this.randomFile == null)
            {
                FileInfo file = TempFileUtil.CreateTempFile();
                filePath = file.FullName;
                randomFile = new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite);
            }
        }

        public override Object Get(int index)
        {
            // Index routing: with memoryCount 500, index 499 reads _pageCache[499] and index 502
            // reads base position 2. This relies on the memory part filling before anything
            // reaches the base, which appending through Insert(Object) keeps.
            if (index < _memoryBuffercount)
            {
                return _pageCache[index];
            }
            else
            {
                return base.Get(index - _memoryBuffercount);
            }
        }

        public override void Insert(int index, Object obj)
        {

            if (index < _memoryBuffercount)
            {
                _pageCache.Insert(index, obj);
            }
            else
            {
                try
                {
                    CreateBufferFile();
                    base.Insert(index - _memoryBuffercount, obj);
                }
                catch (System.IO.IOException e)
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        public override void Insert(Object obj)
        {
            // Appends at Size(), so pages fill the memory part first and then the file part, in
            // order.
            Insert(Size(), obj);
        }

        public override int Size()
        {

            // The total count spans both parts.
            return _pageCache.Count + base.Size();
        }

        override protected Object PureReadObject(int position, int objsize)
        {
            Byte[] xml;
            try
            {
                xml = ReadBytes(position, objsize);
            }
            catch (System.IO.IOException e)
            {
                return null;
            }
            XmlElement ele;
            try
            {
            }
            catch (System.IO.IOException e)
            {
                return null;
            }
            catch (System.Xml.XmlException e)
            {
                return null;
            }
            return null;
        }

        override protected int PureWriteObject(int position, Object obj)
        {
            if (!(obj is Page))
            {
                return 0;
            }
            return 0;
        }

        public override void Clear()
        {
            // Clears the style dictionary shared with both converters along with both storage
            // parts.
            _pageCache.Clear();
            _styles.Clear();
            base.Clear();
        }

    }
}
