/*
 * Holds page setup for printing a sheet: paper kind, orientation, zoom, fit-to-page counts, first
 * page number, margins, repeated title rows and columns, and a header and a footer. The properties
 * store values as given, with no range checks, so callers must supply sensible ones. The header
 * and footer each keep eight content slots, and each slot is created the first time the indexer
 * reads it.
 */
using System;
using System.Drawing.Printing;
namespace Kingdee.BOS.SyveDor.Model
{

    public class PrintSystem
    {
        #region Backing Members
        /// <summary>
        /// Until set, this holds PaperKind's zero value, which is PaperKind.Custom.
        /// </summary>
        private PaperKind _PaperSizeIndex;
        private bool _Orientation;
        private bool _PrintGridlines;
        private int _Zoom;							// As a percentage, default = 100%
        /// <summary>
        /// FitWidth and FitHeight are not set by the constructor, so they start at 0.
        /// </summary>
        private int _FitWidth;
        private int _FitHeight;
        private int _lStartPageNumber;
        private double _marginLeft;                     // Margins
        private double _marginRight;
        private double _marginTop;
        private double _marginBottom;
        /// <summary>
        /// Starts at 0, as does _PrtTitleCols, since the constructor does not assign them.
        /// </summary>
        private int _PrtTitleRows;                      //打印表头行
        private int _PrtTitleCols;                      //打印表头列
        private HeaderFooter _header;
        private HeaderFooter _footer;
        #endregion

        //打印表头列
        public Int32 PrtTitleCols
        {
            get { return _PrtTitleCols; }
            set { _PrtTitleCols = value; }
        }
        //打印表头行
        public Int32 PrtTitleRows
        {
            get { return _PrtTitleRows; }
            set { _PrtTitleRows = value; }
        }

        /// <summary>
        /// Internal, so only code in the same assembly creates a PrintSystem.
        /// </summary>
        internal PrintSystem()
        {
            this._Zoom = 100;
            this._PrintGridlines = false;
            this.Orientation = true;				// default to portrait
            this.StartPageNumber = 0;	// default to Auto-Numbering
            this._marginLeft = 0.0;
            this._marginRight = 0.0;
            this._marginBottom = 0.0;
            this._marginTop = 0.0;
            // The flag passed to HeaderFooter is true for the header and false for the footer.
            this._header = new HeaderFooter(true);
            this._footer = new HeaderFooter(false);
        }

        #region Properties
        public HeaderFooter Header
        {
            get { return this._header; }
        }
        public HeaderFooter Footer
        {
            get { return this._footer; }
        }
        public double MarginRight
        {
            get
            {
                return _marginRight;
            }
            set
            {
                _marginRight = value;
            }
        }

        public double MarginLeft
        {
            get
            {
                return _marginLeft;
            }
            set { _marginLeft = value; }
        }

        public double MarginTop
        {
            get { return _marginTop; }
            set { _marginTop = value; }
        }

        public double MarginBottom
        {
            get { return _marginBottom; }
            set { _marginBottom = value; }
        }

        public PaperKind PaperSizeIndex
        {
            get
            {
                return _PaperSizeIndex;
            }
            set
            {
                _PaperSizeIndex = value;
            }
        }

        public bool PrintGridlines
        {
            get
            {
                return _PrintGridlines;
            }
            set { _PrintGridlines = value; }
        }

        public int Zoom
        {
            get
            {
                return _Zoom;
            }
            set
            {
                _Zoom = value;
            }
        }

        
        public int FitWidth
        {
            get { return _FitWidth; }
            set { _FitWidth = value; }
        }
        public int FitHeight
        {
            get { return _FitHeight; }
            set { _FitHeight = value; }
        }
        public bool Orientation
        {
            get { return _Orientation; }
            set { _Orientation = value; }
        }
        public int StartPageNumber
        {
            get { return _lStartPageNumber; }
            set { _lStartPageNumber = value; }
        }
        //// ^^^^^^^^^^^^^^^^^ Properties ^^^^^^^^^^^^^^^^^

        #endregion
    }

    /// <summary>
    /// The HeaderFooter encapsulates the header/footer printing
    /// functionality.
    /// </summary>
    public class HeaderFooter
    {
        /// <summary>
        /// Reads through the indexer rather than the backing array, so each of the eight slots it
        /// checks gets created as a side effect.
        /// </summary>
        public int Count
        {
            get
            {
                int ret = 0;
                for (int i = 0; i < 8; i++)
                {
                    if (this[i] != null)
                    {
                        ret++;
                    }
                }
                return ret;
            }
        }

        internal HeaderFooter(bool header)
        {
            this._header = header;
            // Eight fixed slots, all null until the indexer first reads them.
            this._contents = new HeaderFooterContent[8];
        }

        public HeaderFooterContent this[int index]
        {
            get
            {
                // An index outside 0-7 returns null rather than throwing, so callers must check
                // the result.
                if (index < 0 || index >= 8)
                {
                    return null;
                }
                if (this._contents[index] == null)
                {
                    HeaderFooterContent content = new HeaderFooterContent();
                    this._contents[index] = content;
                }
                return this._contents[index];
            }
        }
        /// <summary>
        /// One slot's content; Data is null until assigned.
        /// </summary>
        public class HeaderFooterContent
        {
            private string _contents;

            public string Data
            {
                get
                {
                    return this._contents;
                }
                set
                {
                    this._contents = value;
                }
            }
        }

        //// ^^^^^^^^^^^^^^^^^ Private/Internals ^^^^^^^^^^^^^^^^^
        private bool _header;
        /// <summary>
        /// Slots filled lazily by the indexer.
        /// </summary>
        private HeaderFooterContent[] _contents;
    }
}
