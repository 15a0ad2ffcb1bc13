using System;
using System.Collections;
using System.IO;
using System.Drawing; // For coordinates
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
namespace RalvoVo
{
    /// <summary>
    /// TileMap, holds all the data for the tile map, can load and save this data to a RAM file
    /// </summary>
    public partial class TileMap
    {
        byte[,] tiles;
        /// <summary>
        /// The filename of the loaded tile map
        /// </summary>
        public string fileName;

        /// <summary>
        /// Determines if the map has changed since it was last verified
        /// </summary>
        public bool changed;
        float zLevel;
        /// <summary>
        /// How far have we scrolled horizontally
        /// </summary>
        public int ScrollX;
        /// <summary>   
        /// How far have we scrolled vertically
        /// </summary>
        public int ScrollY;
        /// <summary>
        /// How many tiles wide is the map
        /// </summary>
        public int XSize;
        /// <summary>
        /// How many tiles high is the map
        /// </summary>
        public int YSize;
        /// <summary>
        /// How many of each tile are we using in the map
        /// </summary>
        public int[] tileCounts;
        /// <summary>
        /// The tile descriptions
        /// </summary>
        TileDefinitions defs;

        /// <summary>
        /// The Title of the tile map
        /// </summary>
        public string mapTitle;

        Bitmap[] tileBitmaps;

        public short ParTime = 1;
        public byte WaterLevel = 0;
        public bool ShowWater = true;

        /// <summary>
        /// The Author of the tile map
        /// </summary>
        public string mapAuthor;

        /// <summary>
        /// The undo history is static, so every TileMap instance shares a single chain.
        /// </summary>
        static ArrayList UndoBuffer;
        /// <summary>
        /// The number of levels we can undo.
        /// </summary>
        public static int numUndos = 0;
        /// <summary>
        /// The level of the undo chain we are at now.
        /// </summary>
        public static int currentUndo = 0;
        /// <summary>
        /// The zoom level of the tile map (used to scroll between areas)
        /// </summary>
        public float zoomLevel
        {
            get
            {
                return zLevel;
            }
            set
            {
                zLevel = value;
            }
        }

        /// <summary>
        /// The size of a single tile.
        /// </summary>
        public int TileSize
        {
            get
            {
                // Uses the pixel width of the tile definitions; the tile height is not consulted.
                return defs.XSize;
            }
        }
        /// <summary>
        /// The sky colour fills the background behind the tiles.
        /// </summary>
        SolidBrush skyColour = new SolidBrush(Color.FromArgb(178, 222, 235));
        Rectangle dRect;
        Rectangle dRect2;
        static TileMap()
        {
            UndoBuffer = new ArrayList();
        }

        /// <summary>
        /// Clears the undo buffer.
        /// </summary>
        /// <param name="currentState">The current map state.</param>
        public static void ClearUndos(TileMap currentState)
        {
            UndoBuffer.Clear();
            numUndos = 0;
            currentUndo = 0;
            // Entry 0 always holds the base state, so Undo can step back to index 0 but never
            // below it.
            UndoBuffer.Add(new TileMap(currentState));
        }

        /// <summary>
        /// Adds a map state to the undo list
        /// </summary>
        /// <param name="newState">The state to add to the undo list</param>
        public static void AddUndoLevel(TileMap newState)
        {
            // At the end of the chain, the snapshot is appended after the current state. Each
            // entry is a copy made with the copy constructor, so later edits to newState do not
            // reach the buffer.
            if (currentUndo == numUndos)
            {
                numUndos++; // Increase total number of undos
                currentUndo++; // We are at the last level here.
                UndoBuffer.Add(new TileMap(newState));
            }
            else
            {
                // The user has undone some steps and then made a new edit. Every entry after the
                // current position is dropped, so the redo branch is lost. For example, with
                // numUndos = 4 and currentUndo = 1, currentUndo becomes 2, entries 4, 3 and 2 are
                // removed, and the new state is stored as entry 2.
                currentUndo++;
                for (int i = numUndos; i > (currentUndo - 1); i--)
                {
                    UndoBuffer.RemoveAt(i);
                }
                numUndos = currentUndo;
                UndoBuffer.Add(new TileMap(newState));
            }
        }

        /// <summary>
        /// Undo
        /// </summary>
        /// <returns>Previous map state object</returns>
        public static TileMap Undo()
        {
            // Undo and Redo return the stored snapshot object itself, not a copy. A caller that
            // edits the returned map also changes the entry in the buffer.
            if (currentUndo > 0)
            {
                currentUndo--;
                return (TileMap)UndoBuffer[currentUndo];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Redo
        /// </summary>
        /// <returns>Next map state object</returns>
        public static TileMap Redo()
        {
            if (currentUndo < numUndos)
            {
                currentUndo++;
                return (TileMap)UndoBuffer[currentUndo];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Indexer into the map array
        /// </summary>
        public byte this[int x, int y]
        {
            get
            {
                return tiles[x, y];
            }
            set
            {
                // Writing any cell through the indexer marks the map as changed.
                tiles[x, y] = value;
                changed = true;
            }
        }

        /// <summary>
        /// Create a blank map of given size & of a given set of tiles.
        /// </summary>
        /// <param name="xSize">Size of the map in number of tiles on the X axis</param>
        /// <param name="ySize">Size of the map in number of tiles on the Y axis</param>
        /// <param name="tDefs">The tile definitions to use for this map.</param>
        public TileMap(int xSize, int ySize, TileDefinitions tDefs)
        {
            defs = tDefs;
            tiles = new byte[xSize, ySize];
            tileCounts = new int[defs.NumTileTypes];
            XSize = xSize;
            YSize = ySize;
            mapTitle = "Untitled Map";
            mapAuthor = "renbevel";
            changed = true;
            fileName = "";
        }

        /// <summary>
        /// Load a map from a file, merge it with the given tile definitions
        /// </summary>
        /// <param name="FileName">The name of a map file to load</param>
        /// <param name="tDefs">The tile definitions to use</param>
        public TileMap(string FileName, TileDefinitions tDefs)
        {
            defs = tDefs;
            tileCounts = new int[defs.NumTileTypes];
            this.mapTitle = "Untitled Map";
            this.mapAuthor = "renbevel";
            // LoadMap's result is not checked here. When the header does not match, the map keeps
            // no tiles and its sizes stay zero.
            LoadMap(FileName);
            fileName = FileName;
            changed = false;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="mapToCopy">The map to make a copy from</param>
        public TileMap(TileMap mapToCopy)
        {
            XSize = mapToCopy.XSize;
            YSize = mapToCopy.YSize;
            defs = mapToCopy.defs;
            ParTime = mapToCopy.ParTime;
            WaterLevel = mapToCopy.WaterLevel;
            ShowWater = mapToCopy.ShowWater;
            mapTitle = mapToCopy.mapTitle;
            mapAuthor = mapToCopy.mapAuthor;
            this.tiles = new byte[XSize, YSize];
            // The copy gets its own tiles array, with every cell copied by the loop below, while
            // defs is shared with the source map.
            this.tileCounts = (int[])mapToCopy.tileCounts.Clone();
            this.zLevel = mapToCopy.zLevel;
            this.fileName = mapToCopy.fileName;
            this.changed = mapToCopy.changed;
            for (int i = 0; i < XSize; i++)
            {
                for (int j = 0; j < YSize; j++)
                {
                    tiles[i, j] = mapToCopy.tiles[i, j];
                }
            }
        }

        /// <summary>
        /// Clear the map to this size
        /// </summary>
        /// <param name="nXSize">New X size of the map in tiles</param>
        /// <param name="nYSize">New Y size of the map in tiles</param>
        public void ClearMap(int nXSize, int nYSize)
        {
            // The new array is zero-filled, so every cell becomes tile 0.
            this.tiles = new byte[nXSize, nYSize];
            this.XSize = nXSize;
            this.YSize = nYSize;
        }

        /// <summary>
        /// Loads a map from a file
        /// </summary>
        /// <param name="Filename">The name of the map to load.  Will return false if file is not a RAM file.</param>
        public bool LoadMap(string Filename)
        {
            FileStream f = new FileStream(Filename, FileMode.Open);
            BinaryReader w = new BinaryReader(f);

            // The file must begin with the three characters RAM. Otherwise the method returns
            // false and leaves the map untouched.
            char[] HEADER = w.ReadChars(3);
            if ((HEADER[0] != 'R') || (HEADER[1] != 'A') || (HEADER[2] != 'M'))
            {
                w.Close();
                return false;
            }
            // File layout: "RAM", width and height as UInt16, one byte per tile stored column by
            // column (x outer, y inner), the water level byte, the par time as Int16, then the
            // title and author, each ending with a zero.
            XSize = w.ReadUInt16();
            YSize = w.ReadUInt16();
            ClearMap(XSize, YSize);
            for (int i = 0; i < XSize; i++)
            {
                for (int j = 0; j < YSize; j++)
                {
                    tiles[i, j] = w.ReadByte();
                }
            }
            WaterLevel = w.ReadByte();
            ParTime = w.ReadInt16();
            char c;
            mapTitle = "";
            // Characters are read until a zero. A file that ends before the terminator makes
            // ReadChar throw.
            while ((c = w.ReadChar()) != 0)
            {
                mapTitle += c;
            }
            mapAuthor = "";
            while ((c = w.ReadChar()) != 0)
            {
                mapAuthor += c;
            }
            w.Close();
            changed = false;
            this.fileName = Filename;
            return true;
        }

        /// <summary>
        /// Saves a map to a file
        /// </summary>
        /// <param name="Filename">The name of the file to save the map as.</param>
        public bool SaveMapB(string Filename)
        {
            // The tile counts are refreshed before the file is written.
            UpdateTileCount();
            FileStream f = null;
            f = new FileStream(Filename, FileMode.Create);
            BinaryWriter w = new BinaryWriter(f);
            w.Write(new char[] { 'R', 'A', 'M' });
            w.Write((UInt16)XSize);
            w.Write((UInt16)YSize);
            int i = 0;
            int j = 0;
            try
            {
                for (i = 0; i < this.XSize; i++)
                {
                    for (j = 0; j < this.YSize; j++)
                    {
                        // Writes the tileNumber of the tile definition for each cell, not the raw
                        // cell byte. A cell with no matching definition throws, which the catch
                        // below reports before the save stops and returns false.
                        w.Write(defs.GetTile(tiles[i, j]).tileNumber);
                    }
                }
            }
            catch (Exception)
            {
                string s = string.Format("Error writing tile {0},{1}\r\nmap = {2}x{3}",
                    i, j, XSize, YSize);
                MessageBox.Show(s);
                w.Close();
                return false;
            }
            w.Write(WaterLevel);
            w.Write(ParTime);
            // Empty titles and authors are replaced before writing, and the replacement stays on
            // this map after the save.
            if (mapTitle == "" || mapTitle == null)
            {
                mapTitle = "Untitled";
            }
            if (mapAuthor == "" || mapAuthor == null)
            {
                mapAuthor = "Unknown Author";
            }
            try
            {
                w.Write(mapTitle.ToCharArray());
                w.Write((Byte)0);
            }
            catch (Exception)
            {
                MessageBox.Show("Error writing map title");
            }
            try
            {
                w.Write(mapAuthor.ToCharArray());
                w.Write((Byte)0);
            }
            catch (Exception)
            {
                MessageBox.Show("Error writing map author");
            }
            w.Flush();
            w.Close();
            this.fileName = Filename;
            changed = false;
            return true;
        }

        /// <summary>
        /// Fill an area over the map
        /// </summary>
        /// <param name="XPoint">location of the start of the fill on the map</param>
        /// <param name="YPoint">location of the start of the fill on the map</param>
        /// <param name="FillTile">The tile to fill</param>    
        public void FloodFill(int XPoint, int YPoint, byte FillTile)
        {
            // Returns at once when the fill tile already matches the start cell. Without this
            // check, LinearFill4 would keep finding cells equal to StartTile after painting them
            // and would never stop.
            if (FillTile != tiles[XPoint, YPoint])
            {
                LinearFill4(XPoint, YPoint, FillTile, tiles[XPoint, YPoint]);
            }
        }

        /// <summary>
        /// Scanline flood fill: paints the whole run of StartTile cells on this row, then recurses
        /// once for each matching cell directly above and below the run. Each call repaints the
        /// cells it claims, so those cells no longer equal StartTile and are never visited twice.
        /// Recursion depth grows with the number of row segments, so very large irregular regions
        /// use a deep call stack.
        /// </summary>
        void LinearFill4(int XPoint, int YPoint, byte FillTile, byte StartTile)
        {
            if (tiles[XPoint, YPoint] != StartTile)
                return;

            int X1 = XPoint;
            int X2 = XPoint;
            do
            {
                tiles[X1, YPoint] = FillTile;
                X1--;
            } while (X1 >= 0 && tiles[X1, YPoint] == StartTile);

            // The left loop stops one step past the last matching cell (or at -1), so step back
            // onto the leftmost painted cell. For example, a run covering columns 3..7 started at
            // 5 ends the loop with X1 = 2, which becomes 3.
            X1++;
            // Starts again at XPoint, which the left loop has already painted. The do-while paints
            // it a second time and then extends to the right.
            do
            {
                tiles[X2, YPoint] = FillTile;
                X2++;
            } while (X2 < XSize && tiles[X2, YPoint] == StartTile);

            // The same correction on the right: X2 ends one past the run, so X1..X2 is now exactly
            // the painted span.
            X2--;
            for (int i = X1; i <= X2; i++)
            {
                if (YPoint > 0 && tiles[i, YPoint - 1] == StartTile)
                    LinearFill4(i, YPoint - 1, FillTile, StartTile);
                if (YPoint < (YSize - 1) && tiles[i, YPoint + 1] == StartTile)
                    LinearFill4(i, YPoint + 1, FillTile, StartTile);
            }
        }

        /// <summary>
        /// enum for ResizeAnchors
        /// </summary>
        public enum ResizeAnchors
        {
            /// <summary>
            /// Top Left
            /// </summary>
            TopLeft,
            /// <summary>
            /// Top
            /// </summary>
            Top,
            /// <summary>
            /// Top Right
            /// </summary>
            TopRight,
            /// <summary>
            /// Left
            /// </summary>
            Left,
            /// <summary>
            /// Center
            /// </summary>
            Center,
            /// <summary>
            /// Right
            /// </summary>
            Right,
            /// <summary>
            /// Bottom Left
            /// </summary>
            BottomLeft,
            /// <summary>
            /// Bottom
            /// </summary>
            Bottom,
            /// <summary>
            /// Bottom Right
            /// </summary>
            BottomRight
        };

        /// <summary>
        /// Adjust the size of a map by the given number of tiles around an anchor point
        /// </summary>
        /// <param name="NewXSize">New X size of the map in tiles</param>
        /// <param name="NewYSize">New Y size of the map in tiles</param>
        /// <param name="resizeType">Anchor point to resize from, as defined in ResizeAnchors</param>
        public void Resize(int NewXSize, int NewYSize, ResizeAnchors resizeType)
        {
            // Width and Height are the overlap kept from the old map, which is the smaller of old
            // and new on each axis. Growing pads the map with tile 0, and shrinking crops it.
            int Width = Math.Min(NewXSize, XSize);
            int Height = Math.Min(NewYSize, YSize);
            int oldXSize = XSize;
            int oldYSize = YSize;

            Rectangle destRect = new Rectangle(0, 0, NewXSize, NewYSize); // Size of the new array
            Rectangle srcRect = new Rectangle(0, 0, Width, Height); // The bit of the source array we'll be copying from
            // The old tiles are cloned before ClearMap replaces the array, because blitArray
            // copies from this snapshot into the new, zeroed array.
            byte[,] copyArray = (byte[,])tiles.Clone();

            ClearMap(NewXSize, NewYSize);

            switch (resizeType)
            {
                case ResizeAnchors.TopLeft:
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.TopRight:
                    // On one axis only one of the two offsets is non-zero. When the map grows, the
                    // destination moves by new minus kept. When it shrinks, the source moves by
                    // old minus kept.
                    destRect.Offset(destRect.Width - Width, 0);
                    srcRect.Offset(oldXSize - Width, 0);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.BottomLeft:
                    destRect.Offset(0, destRect.Height - Height);
                    srcRect.Offset(0, oldYSize - Height);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.BottomRight:
                    destRect.Offset(destRect.Width - Width, destRect.Height - Height);
                    srcRect.Offset(oldXSize - Width, oldYSize - Height);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.Top:
                    // Centred anchors split the size difference with integer division, so an odd
                    // difference puts the extra tile on the right or bottom. For example, growing
                    // from 5 to 8 wide gives an offset of (8-5)/2 = 1, leaving 1 column on the
                    // left and 2 on the right. When the map shrinks, the same formula applied to
                    // the source picks the middle part of the old map.
                    destRect.Offset((destRect.Width - Width) / 2, 0);
                    srcRect.Offset((oldXSize - Width) / 2, 0);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.Left:
                    destRect.Offset(0, (destRect.Height - Height) / 2);
                    srcRect.Offset(0, (oldYSize - Height) / 2);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.Right:
                    destRect.Offset(destRect.Width - Width, (destRect.Height - Height) / 2);
                    srcRect.Offset(oldXSize - Width, (oldYSize - Height) / 2);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.Bottom:
                    destRect.Offset((destRect.Width - Width) / 2, destRect.Height - Height);
                    srcRect.Offset((oldXSize - Width) / 2, oldYSize - Height);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
                case ResizeAnchors.Center:
                    destRect.Offset((destRect.Width - Width) / 2, (destRect.Height - Height) / 2);
                    srcRect.Offset((oldXSize - Width) / 2, (oldYSize - Height) / 2);
                    blitArray(destRect, srcRect, ref copyArray);
                    break;
            }
        }

        /// <summary>
        /// Copies a region of the given array into the map at the destination position.
        /// </summary>
        public void blitArray(Rectangle destRect, Rectangle srcRect, ref byte[,] newArray)
        {
            // Copies the overlap of the two rectangles, starting at srcRect.X/Y in newArray and
            // writing at destRect.X/Y in the map. The caller must keep both regions inside their
            // arrays.
            int destX = destRect.X;
            int destY = destRect.Y;
            int width = Math.Min(destRect.Width, srcRect.Width);
            int height = Math.Min(destRect.Height, srcRect.Height);

            int startY = srcRect.Y;
            for (int y = destY; y < (destY + height); y++)
            {
                int startX = srcRect.X;
                for (int x = destX; x < (destX + width); x++)
                {
                    this.tiles[x, y] = newArray[startX, startY];
                    startX++;
                }
                startY++;
            }
        }
    }
}
