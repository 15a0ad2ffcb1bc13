/*
 * Keeps a tile selection over a TileMap as a byte grid of copied tile indices, where 255 marks a
 * cell outside the selection, anchored at map position offsetX/offsetY. AddRect grows the grid to
 * cover each new rectangle and copies map tiles into it, UpdateContents re-reads selected cells
 * from the map unless Floating is set, and Invert flips which cells inside the grid are selected.
 * Draw paints the copied tiles at scrolled, zoomed screen positions, then overlays the hatched
 * outline and translucent fill that GetOutlineRegion and GetMainRegion build from the same grid.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RalvoVo
{
    public class Selection
    {
        /// <summary>
        /// Indexed [x, y] with the first dimension as width; each cell holds a tile index copied
        /// from the map, or 255 when the cell is not selected.
        /// </summary>
        byte[,] SelectionData;
        /// <summary>
        /// Map tile coordinates of grid cell [0, 0]; every map lookup and screen position adds
        /// these to the grid indices.
        /// </summary>
        int offsetX;
        int offsetY;
        public int Height
        {
            get
            {
                return SelectionData.GetLength(1);
            }
        }
        public int Width
        {
            get
            {
                return SelectionData.GetLength(0);
            }
        }
        Region MiniRegion;
        public byte this[int x, int y]
        {
            get
            {
                return SelectionData[x, y];
            }
        }
        TileMap mapData;
        TileDefinitions tileDefs;
        /// <summary>
        /// Starts with a 0 by 0 grid, so Width and Height are 0 and the first AddRect sets the
        /// offsets.
        /// </summary>
        public Selection(TileMap mapToUse, TileDefinitions defs)
        {
            MiniRegion = new Region();
            SelectionData = new byte[0, 0];
            tileDefs = defs;
            MiniRegion.MakeEmpty();
            mapData = mapToUse;
        }
        public Selection(TileMap mapToUse, TileDefinitions defs, Rectangle firstRect)
        {
           
            MiniRegion = new Region();
            SelectionData = new byte[0, 0];
            tileDefs = defs;
            mapData = mapToUse;
            offsetX = firstRect.Left;
            offsetY = firstRect.Top;
            AddRect(firstRect);
        }
        /// <summary>
        /// Re-reads every selected cell from the map at its offset position, while unselected 255
        /// cells stay 255; it is skipped while Floating, so the grid keeps its own tiles.
        /// </summary>
        private void UpdateContents()
        {
            if (Floating)
                return;
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if(SelectionData[x,y]!=255)
                    SelectionData[x, y] = mapData[x + offsetX, y + offsetY];
                }
            }
        }
        public void Draw(Graphics g, bool ToggleAnts, bool showGrid)
        {
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            // Destination size is half a tile larger than the step between tiles, scaled by zoom:
            // with XSize 16 and zoom 2, tiles are 32 pixels apart but drawn 33 wide, so each
            // overlaps its neighbour and floored positions leave no gaps.
            Rectangle rect = new Rectangle(0, 0, (int)Math.Floor((tileDefs.XSize + 0.5f) * mapData.zoomLevel), (int)Math.Floor((tileDefs.YSize + 0.5f) * mapData.zoomLevel));
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (SelectionData[x, y] != 255)
                    {
                        // Tile positions subtract ScrollX/ScrollY, as the region methods do.
                        rect.X = (int)Math.Floor((x + offsetX - mapData.ScrollX) * (tileDefs.XSize * mapData.zoomLevel));
                        rect.Y = (int)Math.Floor((y + offsetY - mapData.ScrollY) * (tileDefs.YSize * mapData.zoomLevel));
                        g.DrawImage(tileDefs.GetTile(SelectionData[x,y]).GetBitmap(TileType.BorderTypes.None),rect);
                        if(showGrid)
                        using (Pen gridPen = new Pen(Color.FromArgb(50,128,128,128)))
                            g.DrawRectangle(gridPen, rect);
                    }
                }
            }
            // ToggleAnts swaps the two hatch colours, so calls that alternate it make the border
            // appear to move.
            HatchBrush brush = new HatchBrush(HatchStyle.DarkUpwardDiagonal, (ToggleAnts ? Color.Black :
                Color.White), (ToggleAnts ? Color.White : Color.Black));
            // The outline band is filled first, then a dim fill over the selected cells, both on
            // top of the tiles painted above.
            Region outline = GetOutlineRegion(1);
            g.FillRegion(brush, outline);
            SolidBrush brush2 = new SolidBrush(Color.FromArgb(20, 0, 0, 20));
            Region main = GetMainRegion();
            g.FillRegion(brush2, main);
            brush.Dispose();
            brush2.Dispose();
            outline.Dispose();
            main.Dispose();
        }
        /// <summary>
        /// Takes map coordinates, not grid indices; the point must lie inside the grid or the array
        /// access throws.
        /// </summary>
        private void UpdateContents(int x, int y)
        {
            if(!Floating)
            if (SelectionData[x - offsetX, y - offsetY] != 255)
                SelectionData[x - offsetX, y - offsetY] = mapData[x, y];
        }
        /// <summary>
        /// Marks every cell unselected; a new byte array starts at 0, which would otherwise read as
        /// a selected tile 0.
        /// </summary>
        private void ClearArray(byte[,] inArray)
        {
            for (int x = 0; x < inArray.GetLength(0); x++)
            {
                for (int y = 0; y < inArray.GetLength(1); y++)
                {
                    inArray[x, y] = 255;
                }
            }
        }
        /// <summary>
        /// Only cells within the current grid bounds flip. Newly selected cells get 0 and are then
        /// filled from the map by UpdateContents, or stay 0 while Floating.
        /// </summary>
        public void Invert()
        {
            for(int x = 0; x < Width; x++)
            {
                for(int y = 0; y < Height; y++)
                {
                    if (SelectionData[x, y] == 255)
                        SelectionData[x, y] = 0;
                    else
                        SelectionData[x, y] = 255;
                }
            }
            UpdateContents();
        }
        public void Stamp()
        {
        }
        public bool Floating;

        /// <summary>
        /// Changes only the anchor; the grid's tile values move with it and are not re-read from
        /// the map.
        /// </summary>
        public void Move(int x, int y, bool relative)
        {
            if (relative)
            {
                offsetX += x;
                offsetY += y;
            }
            else
            {
                offsetX = x;
                offsetY = y;

            }
        }
        /// <summary>
        /// Grows the grid to the bounding box of itself and newRect, keeps the old cells, and fills
        /// every cell under newRect from the map. Example: a 2 by 2 grid at (5, 5) plus a rectangle
        /// at x 3, y 6, width 4, height 1 gives a 4 by 2 grid at (3, 5); the old cells shift right
        /// by 2, and grid row 1, columns 0 to 3, is read from map row 6.
        /// </summary>
        public void AddRect(Rectangle newRect)
        {
            int newWidth = Width, newHeight = Height;
            
            if (Width == 0 || Height == 0)
            {
                offsetX = newRect.Left;
                offsetY = newRect.Top;
            }
            int newOffsetX = offsetX;
            int newOffsetY = offsetY;
            // Refreshes the existing cells from the map before they are copied into the larger
            // grid.
            UpdateContents();
            MiniRegion.Union(newRect);
            if (newRect.Left < offsetX)
            {
                newWidth += offsetX - newRect.Left;
                newOffsetX = newRect.X;
            }
            if (newRect.Right > offsetX + Width)
            {
                newWidth += newRect.Right - (offsetX + Width);
            }

            if (newRect.Top < offsetY)
            {
                newHeight += offsetY - newRect.Top;
                newOffsetY = newRect.Top;
            }
            if (newRect.Bottom > offsetY + Height)
            {
                newHeight += newRect.Bottom - (offsetY + Height);
            }
            // Cells in neither the old grid nor newRect stay 255, so the bounding box can hold
            // unselected gaps.
            byte[,] newData = new byte[newWidth, newHeight];
            ClearArray(newData);
            for (int x = 0; x < Width; x++)
            {
                // Old cells shift by how far the origin moved left or up.
                int newX = x + (offsetX - newOffsetX);
                for (int y = 0; y < Height; y++)
                {
                    int newY = y + (offsetY - newOffsetY);
                    newData[newX, newY] = SelectionData[x, y];
                }
            }

            for (int x = newRect.Left - newOffsetX; x < newRect.Right - newOffsetX; x++)
            {
                for (int y = newRect.Top - newOffsetY; y < newRect.Bottom - newOffsetY; y++)
                {
                    newData[x, y] = mapData[x + newOffsetX, y + newOffsetY];
                }
            }
            offsetX = newOffsetX;
            offsetY = newOffsetY;
            SelectionData = null;
            SelectionData = newData;
        }
        /// <summary>
        /// Adds one tile-sized screen rectangle per selected cell and returns a new Region built
        /// from the path's FullRegion data; the caller disposes it, as Draw does.
        /// </summary>
        public Region GetMainRegion()
        {
            Rectangle temp = new Rectangle(0, 0, (int)Math.Floor(tileDefs.XSize * mapData.zoomLevel), (int)Math.Floor(tileDefs.YSize * mapData.zoomLevel));
            OutlineablePath path = new OutlineablePath(1);
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (SelectionData[x, y] != 255)
                    {
                        temp.X = (int)((x + offsetX - mapData.ScrollX) * (tileDefs.XSize * mapData.zoomLevel));
                        temp.Y = (int)((y + offsetY - mapData.ScrollY) * (tileDefs.YSize * mapData.zoomLevel));
                        path.AddRectangle(temp);
                    }
                }
            }
           
            return new Region(path.FullRegion.GetRegionData());
           
        }

        public Region GetOutlineRegion(int lineWidth)
        {
            Rectangle temp = new Rectangle(0, 0, (int)Math.Floor(tileDefs.XSize * mapData.zoomLevel), (int)Math.Floor(tileDefs.YSize * mapData.zoomLevel));
            // Same per-cell rectangles as GetMainRegion, but the returned region is the path's
            // outline band of lineWidth.
            OutlineablePath path = new OutlineablePath(lineWidth);
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (SelectionData[x, y] != 255)
                    {
                        temp.X = (int)((x + offsetX - mapData.ScrollX) * (tileDefs.XSize * mapData.zoomLevel));
                        temp.Y = (int)((y + offsetY - mapData.ScrollY) * (tileDefs.YSize * mapData.zoomLevel));
                        path.AddRectangle(temp);
                    }
                }
            }

            // OutlineRegion is already a new Region; rebuilt from its data, the band would be
            // lost under Mono's libgdiplus.
            return path.OutlineRegion;

        }
    }
}
