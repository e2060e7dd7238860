using System.Drawing;
using System.Windows.Forms;

namespace GUITest
{
    /// <summary>
    /// A toolbar button; with isDropDown it is drawn with a small drop-down arrow at its right.
    /// </summary>
    public class ToolbarButton : Button
    {
        public bool isDropDown;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!isDropDown) return;
            int x = Width - 12, y = Height / 2 - 2;
            e.Graphics.FillPolygon(Enabled ? Brushes.Black : Brushes.Gray,
                new Point[] { new Point(x, y), new Point(x + 7, y), new Point(x + 3, y + 4) });
        }
    }
}
