using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RalvoVo
{
    /// <summary>
    /// TileMap, the part that draws the map and counts its tiles
    /// </summary>
    public partial class TileMap
    {
        /// <summary>
        /// Draws part of the map at the top left of the Graphics
        /// </summary>
        /// <param name="g">The Graphics to draw on</param>
        /// <param name="rect">The tiles to draw: first column, first row, columns and rows</param>
        /// <param name="showGrid">Draw grid lines between the tiles</param>
        public void Draw(Graphics g, Rectangle rect, bool showGrid)
        {
            int tileWidth = (int)Math.Floor(defs.XSize * zLevel);
            int tileHeight = (int)Math.Floor(defs.YSize * zLevel);
            rect.Intersect(new Rectangle(0, 0, XSize, YSize));

            dRect = new Rectangle(0, 0, rect.Width * tileWidth, rect.Height * tileHeight);
            g.FillRectangle(skyColour, dRect);

            // Zoomed pictures are kept per tile type and border sides (tile * 16 + sides), and
            // made again when the zoom changes the tile size; a copied map starts without them.
            if (tileBitmaps == null)
                tileBitmaps = new Bitmap[defs.NumTileTypes * 16];
            for (int x = rect.Left; x < rect.Right; x++)
            {
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    byte tile = tiles[x, y];
                    // A cell with no tile definition keeps the sky background filled above.
                    if (tile >= defs.NumTileTypes)
                        continue;
                    // A side gets its border when the neighbour on that side is another tile type.
                    TileType.BorderTypes borders = TileType.BorderTypes.None;
                    if (y > 0 && tiles[x, y - 1] != tile)
                        borders |= TileType.BorderTypes.Top;
                    if (y < YSize - 1 && tiles[x, y + 1] != tile)
                        borders |= TileType.BorderTypes.Bottom;
                    if (x > 0 && tiles[x - 1, y] != tile)
                        borders |= TileType.BorderTypes.Left;
                    if (x < XSize - 1 && tiles[x + 1, y] != tile)
                        borders |= TileType.BorderTypes.Right;

                    int index = tile * 16 + (int)borders;
                    Bitmap picture = tileBitmaps[index];
                    if (picture == null || picture.Width != tileWidth || picture.Height != tileHeight)
                    {
                        picture = new Bitmap(tileWidth, tileHeight);
                        Graphics pg = Graphics.FromImage(picture);
                        pg.InterpolationMode = InterpolationMode.NearestNeighbor;
                        pg.PixelOffsetMode = PixelOffsetMode.Half;
                        pg.DrawImage(defs.GetTile(tile).GetBitmap(borders), new Rectangle(0, 0, tileWidth, tileHeight));
                        pg.Dispose();
                        tileBitmaps[index] = picture;
                    }
                    g.DrawImageUnscaled(picture, (x - rect.X) * tileWidth, (y - rect.Y) * tileHeight);
                }
            }

            // The water fills the rows from the bottom of the map up to row YSize - WaterLevel - 1.
            int waterTop = Math.Max(YSize - WaterLevel - 1, rect.Top);
            if (ShowWater && waterTop < rect.Bottom)
            {
                dRect2 = new Rectangle(0, (waterTop - rect.Y) * tileHeight, dRect.Width, (rect.Bottom - waterTop) * tileHeight);
                using (SolidBrush water = new SolidBrush(Color.FromArgb(100, 0, 64, 255)))
                    g.FillRectangle(water, dRect2);
            }

            if (showGrid)
            {
                Pen gridPen = new Pen(Color.FromArgb(50, 128, 128, 128));
                for (int x = 0; x <= rect.Width; x++)
                    g.DrawLine(gridPen, x * tileWidth, 0, x * tileWidth, dRect.Height);
                for (int y = 0; y <= rect.Height; y++)
                    g.DrawLine(gridPen, 0, y * tileHeight, dRect.Width, y * tileHeight);
                gridPen.Dispose();
            }
        }

        /// <summary>
        /// Counts how many cells of the map hold each tile type, into tileCounts
        /// </summary>
        public void UpdateTileCount()
        {
            tileCounts = new int[defs.NumTileTypes];
            for (int i = 0; i < XSize; i++)
            {
                for (int j = 0; j < YSize; j++)
                {
                    if (tiles[i, j] < defs.NumTileTypes)
                        tileCounts[tiles[i, j]]++;
                }
            }
        }
    }
}
