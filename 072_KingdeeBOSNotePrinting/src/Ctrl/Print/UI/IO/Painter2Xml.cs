/*
 * Names the XML elements and attributes of the saved print layout, whose nesting the block comment
 * sketches, and stores a style dictionary. Xml2Painter reads documents with several of these
 * constants, so renaming one changes the name it looks up there too.
 */
namespace Kingdee.BOS.NotePrinting.Ctrl.Print.UI.IO
{
    using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
    using System.Collections;
    using System.Text;
    /*
<?xml version="1.0"?>
<Paper width="" height="" layer="">
    <Canvas>
		<Page>
			<Canvas>
				<Table>
				</Table>
				<Label>
				</Label>
				<VariantLabel></VariantLabel>
				<StyleCell>
				</StyleCell>
			</Canvas>
			<Canvas>
			</Canvas>
		</Page>
	</Canvas>
	<Caption>
	<Header>
	<Footer>
</Paper>
   */

    public class Painter2Xml
    {
        /// <summary>
        /// Element names, compared case-sensitively. Xml2Painter matches most of them with its own
        /// equal string literals and finds table children through T_CELL and T_MERGEBLOCK.
        /// </summary>
        public const string T_PAPER = "Paper";
        public const string T_TABLE = "Table";
        public const string T_CELL = "cell";
        public const string T_MERGEBLOCK = "mergeblock";
        public const string T_HEADER = "Header";
        public const string T_FOOTER = "Footer";
        public const string T_PAGE = "Page";
        public const string T_CANVAS = "Canvas";
        public const string T_LABEL = "Label";
        public const string T_VARIANT_LABEL = "VariantLabel";
        public const string T_StyleCell = "StyleCell";
        public const string T_LINE = "Line";
        public const string T_POINT = "Point";
        public const string T_IMAGE = "ImageCell";

        public const string T_STYLES = "Styles";
        public const string T_STYLE = "Style";

        /// <summary>
        /// Attribute names read through these constants in Xml2Painter.parseCommon and the per-type
        /// parsers.
        /// </summary>
        public const string A_STYLES = "styles";
        public const string A_STYLE = "style";
        public const string A_X = "x";
        public const string A_Y = "y";
        public const string A_WIDTH = "width";
        public const string A_HEIGHT = "height";
        public const string A_LAYER = "layer";

        public const string A_ALIGN = "horiAlign";

        public const string A_ID = "id";
        public const string A_BACKGROUND = "background";

        /// <summary>
        /// The attribute name is color; Xml2Painter reads it as a hex string for a line's colour.
        /// </summary>
        public const string A_FORCEGROUND = "color";
        public const string A_BLACKWHITE = "isBlackWhite";
        public const string A_BORDERSPACE = "borderspace";
        public const string A_BORDERMODE = "bordermode";
        /// <summary>
        /// Xml2Painter builds the per-direction names as this prefix plus an index, such as
        /// aroundstyle0, using a literal rather than this constant.
        /// </summary>
        public const string A_AROUNDSTYLE = "aroundstyle";

        public const string A_DECORATE = "decorate";

        public const string A_EXTEND = "extend";
        public const string A_SCALE = "scale";

        /// <summary>
        /// Line endpoints, parsed as floats by Xml2Painter.parseLine.
        /// </summary>
        public const string A_X1 = "x1";
        public const string A_Y1 = "y1";
        public const string A_X2 = "x2";
        public const string A_Y2 = "y2";

        public const string A_GRID = "grid";

        /// <summary>
        /// Comma-separated lists of row heights and column widths on a Table element; their lengths
        /// set the row and column counts.
        /// </summary>
        public const string A_ROWS = "rows";
        public const string A_COLUMNS = "columns";

        /// <summary>
        /// Position of a cell element inside a table. Merge blocks use the attributes row, col,
        /// row2 and col2 instead, so col there is not A_COLUMN.
        /// </summary>
        public const string A_ROW = "row";
        public const string A_COLUMN = "column";
        /// <summary>
        /// Style lookup passed in by the caller; this class only stores it.
        /// </summary>
        private IDictionary styles;
        private StringBuilder pageStyleIds = new StringBuilder();

        public Painter2Xml(IDictionary styles)
        {
            this.styles = styles;
        }

    }
}
