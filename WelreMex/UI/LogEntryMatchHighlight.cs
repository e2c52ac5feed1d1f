/*
 * Records one filter match within a cell: its column, filter index, character span and pixel
 * rectangle.
 */
namespace WelreMex.UI
{
	class LogEntryMatchHighlight
	{
		public int ColumnIndex { get; set; }

		public int MatchIndex { get; set; }

		public int Start { get; set; }

		public int Length { get; set; }

		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
