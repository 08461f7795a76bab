// Stand-in for the grid vendor's drawing library: a brush description the panels and grid styles paint with,
// and the interface through which the grid hands out a Graphics to measure text.
using System.Drawing;

namespace Syncfusion.Drawing
{
    /// <summary>Describes how an area is filled; here a solid color.</summary>
    public class BrushInfo
    {
        public BrushInfo()
            : this(Color.Empty)
        {
        }

        public BrushInfo(Color color)
        {
            BackColor = color;
        }

        /// <summary>The color the area is painted with; Color.Empty paints nothing.</summary>
        public Color BackColor { get; private set; }
    }

    public interface IGraphicsProvider
    {
        Graphics Graphics { get; }
    }
}
