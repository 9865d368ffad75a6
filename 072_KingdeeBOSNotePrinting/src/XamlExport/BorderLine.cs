/*
 * Holds the values for a straight border line. The property names match the XAML Line attributes:
 * Stroke, X1, Y1, X2, Y2, StrokeThickness and StrokeDashArray. Thickness and dash pattern are kept
 * as strings.
 */
namespace Kingdee.BOS.NotePrinting.XamlExport
{
	public class BorderLine
	{
		private string showColor;
		private float x;
		private float y;
		private float x1;
		private float y1;
		private string borderThickness;
		private string strokeDashArray;
		private string name;
		public string Stroke
		{
			get
			{
				return this.showColor;
			}
			set
			{
				this.showColor = value;
			}
		}
		/// <summary>
		/// The backing fields are named differently from the properties: X1 and Y1 use x and y,
		/// while X2 and Y2 use x1 and y1.
		/// </summary>
		public float X1
		{
			get
			{
				return this.x;
			}
			set
			{
				this.x = value;
			}
		}
		public float Y1
		{
			get
			{
				return this.y;
			}
			set
			{
				this.y = value;
			}
		}
		public float X2
		{
			get
			{
				return this.x1;
			}
			set
			{
				this.x1 = value;
			}
		}
		public float Y2
		{
			get
			{
				return this.y1;
			}
			set
			{
				this.y1 = value;
			}
		}
		public string StrokeThickness
		{
			get
			{
				return this.borderThickness;
			}
			set
			{
				this.borderThickness = value;
			}
		}
		public string StrokeDashArray
		{
			get
			{
				return this.strokeDashArray;
			}
			set
			{
				this.strokeDashArray = value;
			}
		}
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
	}
}
