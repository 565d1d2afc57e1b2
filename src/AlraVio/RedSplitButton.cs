/*
 * A ribbon split button that draws itself exactly as its base RibbonSplitButton does.
 */
using System.Windows.Controls.Ribbon;

namespace AlraVio
{
	public class RedSplitButton : RibbonSplitButton
    {
		protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
		}
	}
}
