using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;

namespace RalvoVo
{
	/// <summary>
	/// This class encapsulates the tile definition file.
	/// This text file tells us what tiles we have, it describes
	/// them to user, and it defined how graphics are represented.
	/// </summary>
	public class TileDefinitions {
		TileType[] TileTypes;
		Hashtable GraphicTypes;

		/// <summary>
		/// How many TileTypes were loaded
		/// </summary>
    public int NumTileTypes;
		/// <summary>
		/// Size of the tiles
		/// </summary>
		public int XSize,YSize;

        public TileDefinitions()
		{
			NumTileTypes = 0;
		}

		/// <summary>
		/// Loads a tile definition file and builds the tile definitions array.
		/// </summary>
		/// <param name="Filename">Path to the tile definition file.</param>
		public void Load(string Filename) {
			StreamReader FileReader = new StreamReader(Filename,System.Text.Encoding.Default);
			string Line;

			Regex ReGraphics = new Regex(@"^(?<OrigLineNum>\d+): GRAPHIC\s+(?<Width>\d+)\s+(?<Height>\d+)\s+(?<Filename>.+)\s+(?<TileNumber>\d+)\s+(?<TileName>.+)");
			Regex ReTiles =    new Regex(@"^(?<OrigLineNum>\d+): TILE\s+(?<TileName>\w+)\s+(?<NormalTile>\w+)\s+(?<TopTile>\w+)\s+(?<LeftTile>\w+)\s+(?<RightTile>\w+)\s+(?<BottomTile>\w+)\s+(?<Blocking>YES|NO)\s+(?<TileNumber>\d+)\s+'(?<TileChar>.)'\s+(?<MaxNum>\d+)\s+(?<Description>.+)");
			ArrayList Graphics = new ArrayList();
			ArrayList Tiles = new ArrayList();
			int OrigLineNumber = 0;
			// First pass: collects GRAPHIC and TILE lines, prefixing each with its 1-based line
			// number in the file. The numbered form is what both regexes expect.
			while ((Line = FileReader.ReadLine()) != null) { // Store a graphics line for later parsing
				OrigLineNumber++;
				if (Line.StartsWith("GRAPHIC")) {
					Graphics.Add(String.Format("{0}: {1}",OrigLineNumber,Line));
				}
				if (Line.StartsWith("TILE")) { // Store a tile line for later parsing
					Tiles.Add(String.Format("{0}: {1}",OrigLineNumber,Line));
				}
			}
			FileReader.Close(); // Close the file

			// Parse all the graphics
			GraphicTypes = new Hashtable(); // Clear graphics hash
			// The array has one slot for each TILE line, and each tile is stored at its own
			// TileNumber. Tile numbers must therefore fall between 0 and the number of TILE lines
			// minus one, or the assignment throws.
			TileTypes = new TileType[Tiles.Count]; // Clear tile types
			// Graphics are parsed before tiles, so every tile line can look up the graphics it
			// names by name. A repeated graphic name makes Hashtable.Add throw.
			for (int i=0;i<Graphics.Count;i++) {
				Match m = ReGraphics.Match((string)Graphics[i]);
				// Lines that do not match the pattern are skipped silently. A skipped TILE line
				// leaves its slot null.
				if (m.Success) {
					// The GRAPHIC TileNumber selects which tile-high strip of the image file is
					// copied. For example, 2 with a height of 32 copies rows 64 to 95.
					TileGraphic tmg = new TileGraphic(Int32.Parse(m.Groups["Width"].Value),Int32.Parse(m.Groups["Height"].Value),(byte)Int32.Parse(m.Groups["TileNumber"].Value),m.Groups["Filename"].Value);
					GraphicTypes.Add(m.Groups["TileName"].Value,tmg);
				}
			}
			//Parse the tile  library
			for (int i=0;i<Tiles.Count;i++) {
				Match m = ReTiles.Match((string)Tiles[i]);
				if (m.Success) {
					// Byte.Parse throws when MaxNum is above 255.
					byte maxNum = Byte.Parse(m.Groups["MaxNum"].Value);
					bool blocking = (m.Groups["Blocking"].Value == "YES");
					char tileChar = m.Groups["TileChar"].Value.ToCharArray()[0];
					int tileNumber = Int32.Parse(m.Groups["TileNumber"].Value);
					string theName = m.Groups["TileName"].Value;
					string theDescription = m.Groups["Description"].Value;
					TileGraphic normalTile = null,
								topTile = null,
								bottomTile = null,
								leftTile = null,
								rightTile = null;
					// The name NULL, or a name with no matching GRAPHIC line, leaves that picture
					// null.
					if ((m.Groups["NormalTile"].Value != "NULL") && GraphicTypes.Contains(m.Groups["NormalTile"].Value)) normalTile = (TileGraphic)GraphicTypes[m.Groups["NormalTile"].Value];
					if ((m.Groups["TopTile"].Value != "NULL") && GraphicTypes.Contains(m.Groups["TopTile"].Value)) topTile = (TileGraphic)GraphicTypes[m.Groups["TopTile"].Value];
					if ((m.Groups["LeftTile"].Value != "NULL") && GraphicTypes.Contains(m.Groups["LeftTile"].Value)) leftTile = (TileGraphic)GraphicTypes[m.Groups["LeftTile"].Value];
					if ((m.Groups["RightTile"].Value != "NULL") && GraphicTypes.Contains(m.Groups["RightTile"].Value)) rightTile = (TileGraphic)GraphicTypes[m.Groups["RightTile"].Value];
					if ((m.Groups["BottomTile"].Value != "NULL") && GraphicTypes.Contains(m.Groups["BottomTile"].Value)) bottomTile = (TileGraphic)GraphicTypes[m.Groups["BottomTile"].Value];

					TileTypes[tileNumber] = new TileType(theName,normalTile,topTile,bottomTile,leftTile,rightTile,blocking,(byte)tileNumber,tileChar,maxNum,theDescription);
				}
			}

			// Store the tile size
			XSize = TileTypes[0].GetBitmap(TileType.BorderTypes.None).Width;
			YSize = TileTypes[0].GetBitmap(TileType.BorderTypes.None).Height;

			NumTileTypes = Tiles.Count;
		}

		/// <summary>
		/// Retrieve a Tile definition based upon its tile number
		/// </summary>
		/// <param name="index">The tile number</param>
		/// <returns>A TileType object.</returns>
		public TileType GetTile(byte index) {
			return TileTypes[index];
		}

		/// <summary>
		/// Retrieve a Tile definition based upon its tile character
		/// </summary>
		/// <param name="findChar"></param>
		/// <returns>A TileType object, or null if no tile found.</returns>
		public TileType GetTile(char findChar) {
			// Linear search over the loaded tiles. When several tiles share a character, the
			// lowest tile number wins.
			for (int i=0;i<NumTileTypes;i++) {
				if (TileTypes[i] != null && TileTypes[i].tileChar == findChar)
					return TileTypes[i];
			}
			return null;
		}
	}

	/// <summary>
	/// A single tile graphic, to be drawn within a TileType object
	/// </summary>
    public class TileGraphic
    {
        /// <summary>
        /// The Tile Graphic on which the graphics functions work
        /// </summary>
		public Bitmap theBitmap;
		/// <summary>
		/// The width of the Tile Graphic
		/// </summary>
		public int theWidth;
		/// <summary>
		/// The height of the Tile Graphic
		/// </summary>
		public int theHeight;
		private byte tileOffset;

		/// <summary>
		///  Create a new TileGraphic from a given bitmap.
		/// </summary>
		/// <param name="theImage">The bitmap from which to construct this graphic.</param>
		/// <param name="Width">The width of this TileGraphic</param>
		/// <param name="Height">THe Height of this TileGraphic</param>
		/// <param name="Offset">The number of multiples of this.Height within theGraphic to copy here.</param>
		public TileGraphic(int Width,int Height, byte Offset, Bitmap theImage) {
			theBitmap = new Bitmap(Width,Height);
			theWidth = Width;
			theHeight = Height;
			tileOffset = Offset;
			drawFromBitmap(theImage);
		}

		/// <summary>
		/// Create a new TileGraphic from a file.
		/// </summary>
		/// <param name="theImage">The file name from which to create this graphic.</param>
		/// <param name="Width">The width of this TileGraphic</param>
		/// <param name="Height">THe Height of this TileGraphic</param>
		/// <param name="Offset">The number of multiples of this.Height within theGraphic to copy here.</param>
		public TileGraphic(int Width,int Height, byte Offset, string theImage) {
			theBitmap = new Bitmap(Width,Height);
			theWidth = Width;
			theHeight = Height;
			tileOffset = Offset;
			// The file bitmap is disposed of once its strip has been copied, so the image file is
			// not kept open.
			Bitmap b = new Bitmap(theImage);
			drawFromBitmap(b);
			b.Dispose();
		}

		/// <summary>
		/// Copies the strip of the source that starts at height times offset into this tile's own
		/// bitmap. The source bitmap can be disposed of after the call.
		/// </summary>
		private void drawFromBitmap(Bitmap theImage) {
			Graphics g = Graphics.FromImage(theBitmap);
			g.DrawImage(theImage,
						new Rectangle(0,0,theWidth,theHeight),
						new Rectangle(0,theHeight*tileOffset,theWidth,theHeight),
						GraphicsUnit.Pixel);
			g.Dispose();
		}
	}

	/// <summary>
	/// Summary description for TileLoader.
	/// </summary>
	public class TileLoader {
		private ArrayList tiles;
		/// <summary>
		/// TileNumber property
		/// </summary>
    public int NumTiles;
		/// <summary>
		/// TileWidth property
		/// </summary>
		public int XSize;
		/// <summary>
		/// TileHeight property
		/// </summary>
		public int YSize;

        /// <summary>
        /// Load tiles from file.
        /// </summary>
        /// <param name="fName">The file from which to load tiles.</param>
        /// <param name="tileWidth">The width of the tiles.</param>
        /// <param name="tileHeight">The height of the tiles.</param>
        /// <param name="numTiles">The number of tiles to load, stacked vertically in the file.</param>
        public TileLoader(string fName, int tileWidth, int tileHeight, int numTiles)
        {
            tiles = new ArrayList(numTiles);
            NumTiles = numTiles;
            XSize = tileWidth;
            YSize = tileHeight;
            // The sheet holds numTiles tiles stacked vertically; tile i is copied from the rows
            // starting at i times tileHeight.
            Bitmap tTileBitmap = new Bitmap(fName);
            Rectangle r = new Rectangle(0, 0, tileWidth, tileHeight);
            for (int i = 0; i < numTiles; i++)
            {
                Bitmap tempTileBitMap = new Bitmap(tileWidth, tileHeight);
                Graphics g = Graphics.FromImage(tempTileBitMap);
                g.DrawImage(tTileBitmap, r, 0, i * tileHeight, tileWidth, tileHeight, GraphicsUnit.Pixel);
                g.Dispose();
                tiles.Add(tempTileBitMap);
            }
            tTileBitmap.Dispose();
        }

        /// <summary>
        /// Retrieves a Graphics context, which can draw on the tile bitmap of the given tile
        /// </summary>
        /// <param name="index">The tile index.</param>
        /// <returns>The Tile's graphics context.</returns>
		public Graphics GetTileGraphics(int index) {
			// Returns a new Graphics object on the stored tile bitmap. Drawing with it changes the
			// tile that GetTileBitmap returns.
			return Graphics.FromImage((Bitmap)tiles[index]);
		}

        /// <summary>
        /// Retrieves a tile's bitmap, so that it can be drawn with a Graphics context.
        /// </summary>
        /// <param name="index">The tiles index.</param>
        /// <returns>The Tile's graphics Bitmap.</returns>        
		public Bitmap GetTileBitmap(int index) {
			return (Bitmap)tiles[index];
		}

	}
}
