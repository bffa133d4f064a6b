using System.Windows.Forms;

namespace EWatchView
{
	/// <summary>
	/// Owner-drawn list whose items all take ItemHeight, with the horizontal scroll bar shown once
	/// HorizontalExtent is wider than the list.
	/// </summary>
	public class ExListBox : ListBox
	{
		public ExListBox()
		{
			this.HorizontalScrollbar = true;
		}
		
		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			e.ItemHeight = this.ItemHeight;
			base.OnMeasureItem(e);
		}
	}
}
