/*
 * Builds a shape from rectangles, ellipses and paths while keeping two regions in step: the exact
 * area, and the same area grown by the outline width on every side. Each Add method appends to
 * mainPath and unions both regions. OutlineRegion subtracts the exact area from the grown one,
 * leaving a band around the shape. The getters hand out copies, so callers can change or dispose
 * them without touching the stored state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RalvoVo
{
	/// <summary>
	/// Summary description for OutlineablePath.
	/// </summary>
	public class OutlineablePath
	{
		GraphicsPath mainPath;
		GraphicsPath widePath;
		Region mainRegion;
		Region wideRegion;
		int outlineWidth;

		public Region OutlineRegion { get
		{
			// Rebuilding from region data gives a separate copy, so Exclude leaves the stored
			// wideRegion whole for later calls.
			Region outlineRegion = new Region(wideRegion.GetRegionData());
			outlineRegion.Exclude(mainRegion);
			return outlineRegion;
		} }

		public GraphicsPath Path{ get
		{
			return (GraphicsPath)mainPath . Clone();
		} }

		public Region FullRegion{ get
		{
			return mainRegion . Clone();
		} }

		public OutlineablePath(int width)
		{
			outlineWidth = width;
			mainPath = new GraphicsPath();
			mainRegion = new Region();
			widePath = new GraphicsPath();
			wideRegion = new Region();

			// A parameterless Region is infinite, so both are emptied first; otherwise every later
			// Union would still cover the whole plane.
			mainRegion . MakeEmpty();
			wideRegion . MakeEmpty();
		}

		public void AddRectangle(Rectangle inRect)
		{
			Rectangle widerRect = inRect;
			// Inflate grows each side by outlineWidth: with width 3, rectangle (10,10,20,20)
			// becomes (7,7,26,26).
			widerRect.Inflate(outlineWidth, outlineWidth);

			mainPath.AddRectangle(inRect);
			mainRegion . Union(inRect);
			wideRegion . Union(widerRect);
		}

		public void AddEllipse(int x, int y, int width, int  height)
		{
			mainPath.AddEllipse(x, y, width, height);

			GraphicsPath tempPath = new GraphicsPath();
			GraphicsPath widerTempPath = new GraphicsPath();

			tempPath.AddEllipse(x, y, width, height);
			// Same growth as AddRectangle: the x and y origin move back by outlineWidth and the
			// size grows by twice it.
			widerTempPath.AddEllipse(x - outlineWidth, y - outlineWidth,
				width + outlineWidth * 2, height + outlineWidth * 2);

			mainRegion.Union(tempPath);
			wideRegion.Union(widerTempPath);
			tempPath.Dispose();
			widerTempPath.Dispose();
		}

		public void AddPath(GraphicsPath newPath)
		{
			mainPath . AddPath(newPath, false);
			mainRegion . Union(newPath);

			GraphicsPath widePath = (GraphicsPath)newPath . Clone();
			// Widen with a pen of twice the width yields only the stroke band, reaching
			// outlineWidth to each side of the line. The plain path is unioned too so that the
			// inside is filled.
			widePath.Widen(new Pen(Color.Black, outlineWidth * 2));

			wideRegion . Union(newPath);
			wideRegion.Union(widePath);
		}
    }
}
