/*
 * Exercises the editor's building blocks without a main window: tile definitions from the shipped
 * TileDefs.txt and the pictures cut for them, the sheet loader, map files, flood fill, resizing,
 * the static undo chain, map and selection drawing, and the numeric box. Each test reloads the
 * definitions in a fresh folder, builds small maps by hand and checks cells, file bytes or drawn
 * pixels. Message boxes raised by the code under test are answered through OnDialog callbacks
 * registered before the call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace RalvoVo.Tests
{
	/// <summary>
	/// The classes that frmMain joins, each as a caller uses it, with the shipped TileDefs.txt.
	/// </summary>
	[TestFixture]
	public class ClassTests : Harness
	{
		/// <summary>
		/// Reloaded before every test, so a test never sees definitions left over from another.
		/// </summary>
		TileDefinitions defs;

		[SetUp]
		public void LoadDefinitions()
		{
			// The new folder comes first, because the relative names used below, such as
			// TileDefs.txt, a.ram and gap.txt, are read and written in the working folder.
			NewFolder();
			defs = new TileDefinitions();
			defs.Load("TileDefs.txt");
		}

		/// <summary>
		/// Colours are compared as ARGB integers because Color.Equals also compares names, so a
		/// named colour never equals the same colour read back by GetPixel.
		/// </summary>
		static int Argb(int r, int g, int b)
		{
			return Color.FromArgb(r, g, b).ToArgb();
		}

		[Test]
		public void DefinitionsFindTilesByNumberAndCharacterAndCutTheirPictures()
		{
			Assert.AreEqual(5, defs.NumTileTypes);
			Assert.AreEqual(16, defs.XSize);
			Assert.AreEqual(16, defs.YSize);
			// Looking a tile up by number and then by its character must return the very same
			// TileType instance.
			for (byte i = 0; i < defs.NumTileTypes; i++)
				Assert.AreSame(defs.GetTile(i), defs.GetTile(defs.GetTile(i).tileChar));
			Assert.AreEqual("Brick", defs.GetTile('B').tileName);
			// An unknown character gives null rather than throwing.
			Assert.IsNull(defs.GetTile('z'));
			Assert.AreEqual(1, defs.GetTile((byte)3).maxNum);
			// Pixel (8,8) is the middle of a 16 by 16 tile, so these checks show which part of
			// Tiles.png each picture was cut from.
			Assert.AreEqual(Argb(240, 220, 40), defs.GetTile((byte)3).GetBitmap(TileType.BorderTypes.None).GetPixel(8, 8).ToArgb());
			Assert.AreEqual(Argb(60, 170, 60), defs.GetTile((byte)1).GetBitmap(TileType.BorderTypes.Top).GetPixel(8, 8).ToArgb());
		}

		[Test]
		public void TileTypeGivesThePictureOfEachBorderSide()
		{
			// Row i of the 1 by 5 strip is coloured with red 50 * i, and each TileGraphic is built
			// over that row, so every picture can be told apart by its colour.
			Bitmap strip = new Bitmap(1, 5);
			TileGraphic[] pictures = new TileGraphic[5];
			for (int i = 0; i < 5; i++)
			{
				strip.SetPixel(0, i, Color.FromArgb(i * 50, 0, 0));
				pictures[i] = new TileGraphic(1, 1, (byte)i, strip);
			}
			TileType all = new TileType("All", pictures[0], pictures[1], pictures[2], pictures[3], pictures[4], false, 0, 'a', 0, "");
			Assert.AreSame(pictures[0].theBitmap, all.GetBitmap(TileType.BorderTypes.None));
			// When two borders are set, Top wins over Left and Left wins over Right.
			Assert.AreSame(pictures[1].theBitmap, all.GetBitmap(TileType.BorderTypes.Top | TileType.BorderTypes.Left));
			Assert.AreSame(pictures[2].theBitmap, all.GetBitmap(TileType.BorderTypes.Bottom));
			Assert.AreSame(pictures[3].theBitmap, all.GetBitmap(TileType.BorderTypes.Left | TileType.BorderTypes.Right));
			Assert.AreSame(pictures[4].theBitmap, all.GetBitmap(TileType.BorderTypes.Right));
			// Row 3 was coloured 3 * 50 = 150 red, which shows that picture 3 was cut from its own
			// row.
			Assert.AreEqual(Argb(150, 0, 0), pictures[3].theBitmap.GetPixel(0, 0).ToArgb());

			// A side with no picture falls back to the None picture: the Left border draws picture
			// 0.
			TileType topOnly = new TileType("Top", pictures[0], pictures[1], null, null, null, false, 1, 't', 0, "");
			Assert.AreSame(pictures[0].theBitmap, topOnly.GetBitmap(TileType.BorderTypes.Left));

			// With no None picture the fallback is null, and a Top picture is never borrowed for
			// another side.
			Assert.IsNull(new TileType("None", null, null, null, null, null, false, 2, 'n', 0, "").GetBitmap(TileType.BorderTypes.None));
			Assert.IsNull(new TileType("TopNone", null, pictures[1], null, null, null, false, 3, 'o', 0, "").GetBitmap(TileType.BorderTypes.Left));
		}

		[Test]
		public void TileLoaderCutsAVerticalSheet()
		{
			// Six 16 by 16 tiles are stacked in one sheet, and (15,15) is the last pixel of tile
			// 3.
			TileLoader loader = new TileLoader("Tiles.png", 16, 16, 6);
			Assert.AreEqual(Argb(170, 60, 40), loader.GetTileBitmap(3).GetPixel(15, 15).ToArgb());
			// Drawing done through GetTileGraphics(0) shows up in a later GetTileBitmap(0).
			using (Graphics g = loader.GetTileGraphics(0))
				g.Clear(Color.Red);
			Assert.AreEqual(Color.Red.ToArgb(), loader.GetTileBitmap(0).GetPixel(0, 0).ToArgb());
		}

		[Test]
		public void SaveAndLoadKeepTilesWaterParTimeTitleAndAuthor()
		{
			TileMap map = new TileMap(5, 3, defs);
			map[4, 2] = 2;
			map[0, 1] = 1;
			map.WaterLevel = 2;
			map.ParTime = 300;
			map.mapTitle = "Cave";
			map.mapAuthor = "Ann";
			map.SaveMapB("a.ram");
			// The file opens with the letters RAM, then width 5 and height 3, each written as two
			// bytes with the low byte first.
			byte[] head = new byte[7];
			Array.Copy(File.ReadAllBytes("a.ram"), head, 7);
			Assert.AreEqual(new byte[] { (byte)'R', (byte)'A', (byte)'M', 5, 0, 3, 0 }, head);

			// A 1 by 1 map is enough to load into, because LoadMap takes the size from the file.
			TileMap back = new TileMap(1, 1, defs);
			Assert.IsTrue(back.LoadMap("a.ram"));
			Assert.AreEqual(5, back.XSize);
			Assert.AreEqual(3, back.YSize);
			Assert.AreEqual(2, back[4, 2]);
			Assert.AreEqual(1, back[0, 1]);
			Assert.AreEqual(2, back.WaterLevel);
			Assert.AreEqual(300, back.ParTime);
			Assert.AreEqual("Cave", back.mapTitle);
			Assert.AreEqual("Ann", back.mapAuthor);
			// A successful load leaves changed cleared.
			Assert.IsFalse(back.changed);

			// An empty title and a null author both read back as the default strings.
			map.mapTitle = "";
			map.mapAuthor = null;
			map.SaveMapB("a.ram");
			back.LoadMap("a.ram");
			Assert.AreEqual("Untitled", back.mapTitle);
			Assert.AreEqual("Unknown Author", back.mapAuthor);
		}

		[Test]
		public void LoadRefusesAFileThatIsNotRam()
		{
			// Six bytes with no RAM tag make the load return false, and the map keeps its old size
			// and cells.
			File.WriteAllText("x.ram", "XYZ123");
			TileMap map = new TileMap(2, 2, defs);
			map[1, 1] = 1;
			Assert.IsFalse(map.LoadMap("x.ram"));
			Assert.AreEqual(2, map.XSize);
			Assert.AreEqual(1, map[1, 1]);
		}

		[Test]
		public void SaveOfACellWithNoTileDefinitionFailsAndKeepsTheMapChanged()
		{
			// The second TILE line carries only a name, so tile 0 is the only fully defined tile;
			// cell (1,1) gets number 1, which has no usable definition.
			File.WriteAllText("gap.txt", "GRAPHIC 16 16 Tiles.png 0 SkyPic\nTILE Sky SkyPic NULL NULL NULL NULL NO 0 's' 0 Sky\nTILE Broken\n");
			TileDefinitions gapDefs = new TileDefinitions();
			gapDefs.Load("gap.txt");
			TileMap map = new TileMap(2, 2, gapDefs);
			map[1, 1] = 1;
			string message = null;
			// The failed save reports itself in a message box, whose text is captured before the
			// box is closed.
			OnDialog(delegate(Form d) { message = MessageText(d); d.Close(); });
			Assert.IsFalse(map.SaveMapB("gap.ram"));
			StringAssert.StartsWith("Error writing tile 1,1", message);
			// A failed save leaves the map marked as changed.
			Assert.IsTrue(map.changed);
		}

		[Test]
		public void FloodFillStopsAtOtherTilesAndLeavesTheSameTile()
		{
			// Column 3 is filled with tile 2 from row 0 to row 2, leaving a gap at row 3. A fill
			// from (0,0) therefore flows round the wall to column 5, while the lone 2 at (1,1) and
			// the wall itself are left as they are.
			TileMap map = new TileMap(6, 4, defs);
			for (int y = 0; y < 3; y++)
				map[3, y] = 2;
			map[1, 1] = 2;
			map.FloodFill(0, 0, 1);
			Assert.AreEqual(1, map[2, 0]);
			Assert.AreEqual(1, map[5, 0]);
			Assert.AreEqual(2, map[1, 1]);
			Assert.AreEqual(2, map[3, 2]);

			// Filling a cell with the number it already holds changes nothing, so the 1s around
			// the island stay.
			map.FloodFill(1, 1, 2);
			Assert.AreEqual(1, map[0, 1]);
		}

		[Test]
		public void ResizeShrinkingAroundTheCentreKeepsTheMiddle()
		{
			TileMap map = new TileMap(4, 4, defs);
			map[0, 0] = 1;
			map[1, 1] = 3;
			map[2, 2] = 4;
			// Shrinking 4 to 2 around the centre drops one column and one row on each side, so old
			// (1,1) becomes (0,0) and old (2,2) becomes (1,1).
			map.Resize(2, 2, TileMap.ResizeAnchors.Center);
			Assert.AreEqual(2, map.XSize);
			Assert.AreEqual(3, map[0, 0]);
			Assert.AreEqual(4, map[1, 1]);
		}

		[Test]
		public void UndoChainDropsTheRedoBranchOnANewEdit()
		{
			TileMap map = new TileMap(2, 2, defs);
			// The undo chain is static and shared by every map, so it is cleared first.
			TileMap.ClearUndos(map);
			map[0, 0] = 1;
			map.mapTitle = "Cave";
			map.ShowWater = false;
			// ClearUndos recorded tile 0, and each AddUndoLevel appends a copy, so the chain holds
			// 0, 1, 2 with 2 current. Undo steps back to the copy holding 1, whose title and water
			// flag are also restored, then to the copy holding 0, and past the start it returns
			// null.
			TileMap.AddUndoLevel(map);
			map[0, 0] = 2;
			TileMap.AddUndoLevel(map);
			map[0, 0] = 4;

			TileMap back = TileMap.Undo();
			Assert.AreEqual("Cave", back.mapTitle);
			Assert.IsFalse(back.ShowWater);
			Assert.AreEqual(0, TileMap.Undo()[0, 0]);
			Assert.IsNull(TileMap.Undo());
			Assert.AreEqual(1, TileMap.Redo()[0, 0]);

			// Adding a level while one step back drops the redo branch. The chain becomes 0, 1, 4,
			// with two undos possible, and Redo at the end gives null.
			TileMap.AddUndoLevel(map);
			Assert.AreEqual(2, TileMap.numUndos);
			Assert.IsNull(TileMap.Redo());
			Assert.AreEqual(1, TileMap.Undo()[0, 0]);
			Assert.AreEqual(4, TileMap.Redo()[0, 0]);
		}

		[Test]
		public void DrawPlacesZoomedTilesWithBordersWaterAndGrid()
		{
			TileMap map = new TileMap(6, 4, defs);
			map[2, 1] = 1;
			map[2, 2] = 1;
			map.zoomLevel = 2;
			map.WaterLevel = 0;
			Bitmap b = new Bitmap(200, 160);
			// At zoom 2 each 16-pixel tile covers 32 pixels. The checked pixels match a drawing
			// whose first column is column 1, so cell (2,1) is centred at (48,48).
			using (Graphics g = Graphics.FromImage(b))
				new TileMap(map).Draw(g, new Rectangle(1, 0, 10, 10), true);

			// Cell (2,1) has sky above it and shows tile 1's Top picture; cell (2,2) has ground
			// above it and shows a different one.
			Assert.AreEqual(Argb(60, 170, 60), b.GetPixel(48, 48).ToArgb());
			Assert.AreEqual(Argb(130, 90, 50), b.GetPixel(48, 80).ToArgb());
			// Cell (1,2) is plain sky.
			Assert.AreEqual(Argb(150, 200, 240), b.GetPixel(16, 80).ToArgb());
			// Water level 0 covers the bottom row, so the sky there comes out tinted blue.
			Color water = b.GetPixel(16, 112);
			Assert.Greater(water.B, water.R + 100);
			Assert.AreNotEqual(Argb(150, 200, 240), water.ToArgb());
			Assert.AreNotEqual(b.GetPixel(16, 80).ToArgb(), b.GetPixel(32, 80).ToArgb());
			// Pixel x 170 falls past the sixth and last column, so nothing is drawn there and the
			// bitmap stays transparent.
			Assert.AreEqual(0, b.GetPixel(170, 20).A);
		}

		[Test]
		public void SelectionDrawsTilesShadeAndOutlineOnTheSameCellsWhenScrolled()
		{
			// The only tile is 24 by 16, so cells are 24 pixels wide. At zoom 1, with two columns
			// scrolled off, cells 3 and 4 of row 1 span x 24 to 71 and y 16 to 31.
			Bitmap wide = new Bitmap(24, 16);
			using (Graphics g = Graphics.FromImage(wide))
				g.Clear(Color.Red);
			wide.Save("wide.png");
			File.WriteAllText("wide.txt", "GRAPHIC 24 16 wide.png 0 W\nTILE W W NULL NULL NULL NULL NO 0 'w' 0 Wide\n");
			TileDefinitions wideDefs = new TileDefinitions();
			wideDefs.Load("wide.txt");
			TileMap map = new TileMap(10, 5, wideDefs);
			map.zoomLevel = 1;
			map.ScrollX = 2;
			Selection selection = new Selection(map, wideDefs, new Rectangle(3, 1, 2, 1));

			Bitmap b = new Bitmap(200, 60);
			using (Graphics g = Graphics.FromImage(b))
			{
				g.Clear(Color.White);
				selection.Draw(g, false, false);
				Assert.AreEqual(new RectangleF(24, 16, 48, 16), selection.GetMainRegion().GetBounds(g));
			}
			// An outline of width 1 lies just outside the selection box: x 23, x 72 and y 32 are
			// in it, and the inside is not.
			Region outline = selection.GetOutlineRegion(1);
			Assert.IsTrue(outline.IsVisible(23, 24));
			Assert.IsTrue(outline.IsVisible(72, 24));
			Assert.IsTrue(outline.IsVisible(30, 32));
			Assert.IsFalse(outline.IsVisible(30, 24));
			// The selected cells are drawn from the red tile, and x 90, beyond them, is left
			// white.
			Assert.Greater(b.GetPixel(30, 24).R, 200);
			Assert.Less(b.GetPixel(30, 24).G, 60);
			Assert.AreEqual(Color.White.ToArgb(), b.GetPixel(90, 24).ToArgb());
		}

		[Test]
		public void NumericBoxClampsAndTakesOnlyDigits()
		{
			NumericBox box = new NumericBox();
			box.MinValue = 1;
			box.MaxValue = 999;
			// Setting IntValue above MaxValue stores MaxValue as the text.
			box.IntValue = 1500;
			Assert.AreEqual("999", box.Text);
			box.Text = "0";
			// Call runs the protected OnValidating directly, as a loss of focus would, and 0 is
			// raised to MinValue.
			Call(box, "OnValidating", new CancelEventArgs());
			Assert.AreEqual("1", box.Text);
			box.Text = "12.7";
			// IntValue drops the fraction of "12.7".
			Assert.AreEqual(12, box.IntValue);

			KeyPressEventArgs letter = new KeyPressEventArgs('a');
			KeyPressEventArgs digit = new KeyPressEventArgs('7');
			// Handled set to true means the letter is swallowed, while the digit is passed on.
			Call(box, "OnKeyPress", letter);
			Call(box, "OnKeyPress", digit);
			Assert.IsTrue(letter.Handled);
			Assert.IsFalse(digit.Handled);
		}
	}
}
