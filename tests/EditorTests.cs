/*
 * Drives a started main editor window as a user would, calling its menu, toolbar, key, mouse and
 * paint handlers by name. Any dialog those handlers open is answered by an OnDialog callback
 * registered beforehand. Each test starts a new editor in a fresh folder and stops it in teardown.
 * Maps are prepared with MakeMap and opened through the recent-files handler, so no file dialog is
 * needed. Results are read from the editor's private fields, its map, its status bar, its title or
 * the saved file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace RalvoVo.Tests
{
	/// <summary>
	/// The editor's jobs, each run from a started frmMain through the handlers that its menus,
	/// toolbar, keys and mouse call.
	/// </summary>
	[TestFixture]
	public class EditorTests : Harness
	{
		/// <summary>
		/// Tests that restart the editor store the new instance here, so that StopEditor stops the
		/// live one.
		/// </summary>
		frmMain editor;

		[SetUp]
		public void StartEditor()
		{
			// The folder is prepared before Start, so the settings file and the maps written below
			// land where the editor looks.
			NewFolder();
			editor = Start();
		}

		[TearDown]
		public void StopEditor()
		{
			Stop(editor);
		}

		/// <summary>
		/// Saves a 12 x 10 map with Start tiles at (2,3) and (3,3) in the working folder.
		/// </summary>
		string MakeMap(string name, short parTime)
		{
			// The map is built with its own definitions and saved directly, without going through
			// the editor.
			TileDefinitions defs = new TileDefinitions();
			defs.Load("TileDefs.txt");
			TileMap map = new TileMap(12, 10, defs);
			map[2, 3] = 3;
			map[3, 3] = 3;
			map.ParTime = parTime;
			map.mapTitle = "Made";
			map.mapAuthor = "Maker";
			// A full path is used because Open passes it as the recent-list item text, and the
			// recent-list check compares against that text.
			string path = Path.GetFullPath(name);
			map.SaveMapB(path);
			return path;
		}

		void Open(string path)
		{
			// Going through the recent-files handler, whose menu item text is the path, opens the
			// map without a file dialog.
			Call(editor, "MRU_Item_Click", new MenuItem(path), EventArgs.Empty);
		}

		TileMap Saved(string path)
		{
			// The file is read back with the editor's own definitions to check what was actually
			// written.
			return new TileMap(path, Get<TileDefinitions>(editor, "tileDefs"));
		}

		string Status()
		{
			return Get<StatusBarPanel>(editor, "InfoPanel").Text;
		}

		[Test]
		public void StartWritesSettingsAndOpensBlankMap()
		{
			Assert.IsTrue(File.Exists("settings.xml"));
			Assert.AreEqual("Untitled Map - Rudolf AvengEd", editor.Text);
			Assert.AreEqual(40, Map(editor).XSize);
			Assert.AreEqual(20, Map(editor).YSize);
			StringAssert.StartsWith("Sky: 800\r\n", Get<TextBox>(editor, "countBox").Text);
			Assert.AreEqual("Map Properties", Get<TabControl>(editor, "tabControl1").SelectedTab.Text);
		}

		[Test]
		public void PickerPicksByClickAndKeysAndShowsDescription()
		{
			// The picker stacks tiles in 48-pixel rows, so y = 2 * 48 + 5 falls in row 2. The left
			// button sets drawTile and the right button sets drawTile2.
			Mouse(editor, "TilePanel_MouseDown", MouseButtons.Left, 10, 2 * 48 + 5);
			Mouse(editor, "TilePanel_MouseDown", MouseButtons.Right, 10, 3 * 48 + 5);
			Assert.AreEqual(2, Get(editor, "drawTile"));
			Assert.AreEqual(3, Get(editor, "drawTile2"));

			Mouse(editor, "TilePanel_MouseMove", MouseButtons.None, 10, 4 * 48 + 5);
			Assert.AreEqual("The way out of the level, one a map", Get<ToolTip>(editor, "tTip").GetToolTip(Get<Control>(editor, "TilePanel")));

			// PageDown moves the left choice to the next tile, from 2 to 3, and Ctrl+PageUp moves
			// the right choice back, from 3 to 2.
			Key(editor, "frmMain_KeyDown", Keys.PageDown);
			Key(editor, "frmMain_KeyDown", Keys.Control | Keys.PageUp);
			Assert.AreEqual(3, Get(editor, "drawTile"));
			Assert.AreEqual(2, Get(editor, "drawTile2"));
		}

		[Test]
		public void PickerClickBelowLastTileWhenScrolledPicksLastTile()
		{
			Stop(editor);
			// Fourteen tiles make the picker scroll. With the scroll bar at its end, a click on
			// row 10 lies below the last entry, and both buttons pick tile 13.
			string defs = "GRAPHIC 16 16 Tiles.png 0 SkyPic\n";
			for (int i = 0; i < 14; i++)
				defs += string.Format("TILE T{0} SkyPic NULL NULL NULL NULL NO {0} '{1}' 0 Tile {0}\n", i, (char)('a' + i));
			File.WriteAllText("TileDefs.txt", defs);
			editor = Start();
			ScrollBar picker = Get<ScrollBar>(editor, "tileScrollBar");
			picker.Value = picker.Maximum;

			Mouse(editor, "TilePanel_MouseDown", MouseButtons.Left, 10, 10 * 48 + 5);
			Mouse(editor, "TilePanel_MouseDown", MouseButtons.Right, 10, 10 * 48 + 5);
			Assert.AreEqual(13, Get(editor, "drawTile"));
			Assert.AreEqual(13, Get(editor, "drawTile2"));

			Paint(editor, 1, 1);
			Assert.AreEqual(13, Map(editor)[1, 1]);
			// Painting the panel has no assert here; the test passes as long as drawing tile 13
			// raises nothing.
			using (Bitmap b = new Bitmap(200, 200))
				Call(editor, "DrawPanel_Paint", editor, new PaintEventArgs(Graphics.FromImage(b), new Rectangle(0, 0, 200, 200)));
		}

		[Test]
		public void PencilStrokePaintsCellsAsOneUndoLevel()
		{
			// A stroke is a hover over the cell, a press, a drag to the next cell and a release.
			// It paints the default left tile 1 into both cells and records one undo level.
			MoveTo(editor, 3, 2, MouseButtons.None);
			// At zoom 1 cells are 16 pixels, so 3 * 16 + 2 lies inside column 3.
			Mouse(editor, "DrawPanel_MouseDown", MouseButtons.Left, 3 * 16 + 2, 2 * 16 + 2);
			MoveTo(editor, 4, 2, MouseButtons.Left);
			Mouse(editor, "DrawPanel_MouseUp", MouseButtons.Left, 4 * 16 + 2, 2 * 16 + 2);

			Assert.AreEqual(1, Map(editor)[3, 2]);
			Assert.AreEqual(1, Map(editor)[4, 2]);
			Assert.AreEqual(0, Map(editor)[5, 2]);
			Assert.AreEqual(1, TileMap.numUndos);
			// The count box holds one line per tile, each a name and a count ending in CRLF.
			StringAssert.Contains("Ground: 2\r\n", Get<TextBox>(editor, "countBox").Text);
			// A star after the name marks unsaved changes.
			Assert.AreEqual("Untitled Map* - Rudolf AvengEd", editor.Text);
		}

		[Test]
		public void FillFloodsTheRegionUnderTheClick()
		{
			// A column of tile 2 at x 5 walls the 40 by 20 map, so the fill from (1,1) covers
			// columns 0 to 4 and leaves column 6 untouched.
			for (int y = 0; y < 20; y++)
				Map(editor)[5, y] = 2;
			// The F key selects the fill tool.
			Key(editor, "frmMain_KeyDown", Keys.F);
			MoveTo(editor, 1, 1, MouseButtons.None);
			Mouse(editor, "DrawPanel_MouseDown", MouseButtons.Left, 1 * 16 + 2, 1 * 16 + 2);

			Assert.AreEqual(1, Map(editor)[0, 19]);
			Assert.AreEqual(1, Map(editor)[4, 0]);
			Assert.AreEqual(2, Map(editor)[5, 7]);
			Assert.AreEqual(0, Map(editor)[6, 7]);
			Assert.AreEqual(1, TileMap.numUndos);
		}

		[Test]
		public void WaterClickSetsLevelFromTheBottom()
		{
			Call(editor, "mainToolBar_ButtonClick", editor, new ToolBarButtonClickEventArgs(Get<ToolBarButton>(editor, "toolWater")));
			MoveTo(editor, 0, 5, MouseButtons.None);
			Mouse(editor, "DrawPanel_MouseDown", MouseButtons.Left, 2, 5 * 16 + 2);
			// Clicking row 5 of 20 sets level 20 - 5 - 1 = 14, because levels count up from the
			// bottom row, which is 0.
			Assert.AreEqual(14, Map(editor).WaterLevel);
		}

		[Test]
		public void UndoAndRedoFromAFreshStartRestoreTilesAndCountsAndKeepZoomTitleAndAuthor()
		{
			// The first undo after a fresh start must return to the map before the stroke. The
			// title and author typed into the boxes survive both undo and redo, and redo keeps the
			// zoom chosen after the undo.
			Get<TextBox>(editor, "TitleBox").Text = "Cave";
			Get<TextBox>(editor, "AuthorBox").Text = "Ann";
			Paint(editor, 7, 7);

			Click(editor, "Edit_Undo_Click");
			Assert.AreEqual(0, Map(editor)[7, 7]);
			Assert.AreEqual(1f, Map(editor).zoomLevel);
			StringAssert.Contains("Ground: 0\r\n", Get<TextBox>(editor, "countBox").Text);
			Assert.AreEqual("Cave", Map(editor).mapTitle);
			Assert.AreEqual("Ann", Map(editor).mapAuthor);

			Click(editor, "View_Zoom_2_Click");
			Click(editor, "Edit_Redo_Click");
			Assert.AreEqual(1, Map(editor)[7, 7]);
			Assert.AreEqual(2f, Map(editor).zoomLevel);
			StringAssert.Contains("Ground: 1\r\n", Get<TextBox>(editor, "countBox").Text);
			Assert.AreEqual("Cave", Map(editor).mapTitle);
			Assert.AreEqual("Ann", Map(editor).mapAuthor);
		}

		[Test]
		public void NewMapIsClearedAndSavesUnderANewName()
		{
			// Opening a saved map first gives the editor a file name, which New must drop.
			string path = MakeMap("old.ram", 0);
			Open(path);
			byte[] before = File.ReadAllBytes(path);

			// The callback fills the New dialog's public fields and presses OK.
			OnDialog(delegate(Form d) { ((frmNew)d).nameBox.Text = "Cave"; ((frmNew)d).XSize.Value = 10; ((frmNew)d).YSize.Value = 8; Press(d, "OK"); });
			Click(editor, "File_New_Click");
			Assert.AreEqual(10, Map(editor).XSize);
			Assert.AreEqual(8, Map(editor).YSize);
			Assert.AreEqual(0, Map(editor)[3, 3]);
			StringAssert.Contains("Start: 0\r\n", Get<TextBox>(editor, "countBox").Text);
			StringAssert.StartsWith("Cave", editor.Text);

			bool asked = false;
			// The save after New asks for a name. Closing that dialog unanswered leaves old.ram
			// unchanged byte for byte, with its path still first in the recent list.
			OnDialog(delegate(Form d) { asked = true; d.Close(); });
			Click(editor, "File_SaveB_Click");
			Assert.IsTrue(asked);
			Assert.AreEqual(before, File.ReadAllBytes(path));
			Assert.AreEqual(path, Get<MenuItem[]>(editor, "MRUMenuItems")[0].Text);

			// Cancel on the New dialog keeps the current map.
			OnDialog(delegate(Form d) { Press(d, "Cancel"); });
			Click(editor, "File_New_Click");
			Assert.AreEqual(10, Map(editor).XSize);

			// OK with the dialog's defaults resets the title box to Untitled Map.
			OnDialog(delegate(Form d) { Press(d, "OK"); });
			Click(editor, "File_New_Click");
			Assert.AreEqual("Untitled Map", Get<TextBox>(editor, "TitleBox").Text);
		}

		[Test]
		public void OpenLoadsRamFromRecentListAndDropAndRefusesOthers()
		{
			string path = MakeMap("level.ram", 120);
			Open(path);
			Assert.AreEqual(12, Map(editor).XSize);
			Assert.AreEqual(3, Map(editor)[2, 3]);
			Assert.AreEqual("Made", Get<TextBox>(editor, "TitleBox").Text);
			StringAssert.EndsWith("level.ram - Rudolf AvengEd", editor.Text);

			// A file without the RAM tag shows "Error loading map" and keeps the map that was
			// open.
			File.WriteAllText("notes.txt", "not a map");
			string message = null;
			OnDialog(delegate(Form d) { message = MessageText(d); d.Close(); });
			Open(Path.GetFullPath("notes.txt"));
			Assert.AreEqual("Error loading map", message);
			Assert.AreEqual(12, Map(editor).XSize);

			// Dropping a file raises a question first; answering Yes lets the dropped map replace
			// the current one.
			OnDialog(delegate(Form d) { Press(d, "Yes"); });
			DataObject drop = new DataObject(DataFormats.FileDrop, new string[] { MakeMap("dropped.ram", 0) });
			Call(editor, "DrawPanel_DragDrop", editor, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
			StringAssert.EndsWith("dropped.ram - Rudolf AvengEd", editor.Text);

			// Cell (2,3), after the 7 header bytes and two 10-cell columns, gets tile 5, past the
			// shipped tile numbers 0 to 4.
			string past = MakeMap("past.ram", 0);
			byte[] bytes = File.ReadAllBytes(past);
			bytes[7 + 2 * 10 + 3] = 5;
			File.WriteAllBytes(past, bytes);
			Open(past);
			// The unknown tile number loads as it is and counts for nothing, so one Start remains.
			// Its cell is drawn in the map's sky colour, and saving stops at it with an error.
			Assert.AreEqual(5, Map(editor)[2, 3]);
			StringAssert.Contains("Start: 1\r\n", Get<TextBox>(editor, "countBox").Text);
			using (Bitmap b = new Bitmap(200, 200))
			{
				Call(editor, "DrawPanel_Paint", editor, new PaintEventArgs(Graphics.FromImage(b), new Rectangle(0, 0, 200, 200)));
				Assert.AreEqual(Get<SolidBrush>(Map(editor), "skyColour").Color, b.GetPixel(2 * 16 + 8, 3 * 16 + 8));
			}
			OnDialog(delegate(Form d) { message = MessageText(d); d.Close(); });
			Click(editor, "File_SaveB_Click");
			StringAssert.StartsWith("Error writing tile 2,3", message);
		}

		[Test]
		public void OpeningMapsKeepsEachParTime()
		{
			// Opening a second map must show and save that map's own par time, not the first map's
			// 120.
			Open(MakeMap("first.ram", 120));
			string path = MakeMap("second.ram", 45);
			Open(path);
			Assert.AreEqual("45", Get<TextBox>(editor, "parTimeBox").Text);
			Paint(editor, 0, 0);
			Click(editor, "File_SaveB_Click");
			Assert.AreEqual(45, Saved(path).ParTime);
		}

		[Test]
		public void SaveWritesTheFileAndClosingWithChangesAsks()
		{
			string path = MakeMap("save.ram", 0);
			Open(path);
			Paint(editor, 5, 6);
			MoveTo(editor, 0, 0, MouseButtons.None);
			StringAssert.EndsWith("save.ram* - Rudolf AvengEd", editor.Text);
			Click(editor, "File_SaveB_Click");
			StringAssert.EndsWith("save.ram - Rudolf AvengEd", editor.Text);
			Assert.AreEqual(1, Saved(path)[5, 6]);

			Paint(editor, 6, 6);
			string message = null;
			// Cancel on the closing question keeps the editor open and visible.
			OnDialog(delegate(Form d) { message = MessageText(d); Press(d, "Cancel"); });
			editor.Close();
			Assert.AreEqual("Save changes before closing?", message);
			Assert.IsFalse(editor.IsDisposed);
			Assert.IsTrue(editor.Visible);

			// Yes, then a cancelled Save As, keeps the window and its changes.
			OnDialog(delegate(Form d) { OnDialog(delegate(Form save) { save.Close(); }); Press(d, "Yes"); });
			editor.Close();
			Assert.IsFalse(editor.IsDisposed);
			Assert.IsTrue(editor.Visible);
			// The cancelled Save As wrote nothing, so cell (6,6) on disk is still 0.
			Assert.AreEqual(0, Saved(path)[6, 6]);
		}

		[Test]
		public void ResizeGrowsTheMapAroundTheChosenAnchor()
		{
			// Growing 40 by 20 to 50 by 30 with a bottom-right anchor adds 10 columns on the left
			// and 10 rows on top, which moves (0,0) to (10,10). The whole resize is one undo
			// level.
			Map(editor)[0, 0] = 2;
			OnDialog(delegate(Form d)
			{
				Get<TextBox>(d, "xSizeBox").Text = "50";
				Get<TextBox>(d, "ySizeBox").Text = "30";
				Get<RadioButton>(d, "anchorBottomRight").Checked = true;
				Press(d, "OK");
			});
			Click(editor, "Edit_Resize_Click");
			Assert.AreEqual(50, Map(editor).XSize);
			Assert.AreEqual(30, Map(editor).YSize);
			Assert.AreEqual(2, Map(editor)[10, 10]);
			Assert.AreEqual(1, TileMap.numUndos);

			// Undone while scrolled past the restored width, the scroll bar fits the 40 columns.
			Click(editor, "View_Zoom_4_Click");
			HScrollBar bar = Get<HScrollBar>(editor, "hScrollBar1");
			bar.Value = bar.Maximum;
			Click(editor, "Edit_Undo_Click");
			Assert.AreEqual(40, Map(editor).XSize);
			// displayableTileWidth is the number of columns visible at zoom 4, so the bar's
			// maximum is 40 minus that count plus one.
			Assert.AreEqual(40 - Get<int>(editor, "displayableTileWidth") + 1, bar.Maximum);
		}

		[Test]
		public void ResizeCtrlTurnsCancelIntoReset()
		{
			// The resize form is shown on its own, with its starting size set by hand.
			frmResize resize = new frmResize();
			resize.startXSize = 40;
			resize.startYSize = 20;
			resize.Show();
			Get<TextBox>(resize, "xSizeBox").Text = "77";
			// Holding Ctrl relabels Cancel as Reset. Clicking Reset restores the starting width
			// and keeps the form open, and releasing Ctrl brings the Cancel label back.
			Key(resize, "frmResize_KeyDown", Keys.Control | Keys.ControlKey);
			Button cancel = Get<Button>(resize, "btnCancel");
			Assert.AreEqual("&Reset", cancel.Text);
			Click(resize, "btnCancel_Click");
			Assert.AreEqual("40", Get<TextBox>(resize, "xSizeBox").Text);
			Assert.IsFalse(resize.IsDisposed);
			Key(resize, "frmResize_KeyUp", Keys.ControlKey);
			Assert.AreEqual("&Cancel", cancel.Text);
			resize.Dispose();
		}

		[Test]
		public void ZoomPresetsWheelAndCustomSetTheStatusBar()
		{
			Click(editor, "View_Zoom_2_Click");
			Assert.AreEqual("Zoom : 2.0x   Grid : ON", Status());
			// One wheel notch of 120 raises the zoom from 2 by 0.5.
			Call(editor, "DrawPanel_MouseWheel", editor, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
			Assert.AreEqual(2.5f, Map(editor).zoomLevel);

			string start = null;
			// The dialog opens holding the current zoom as text.
			OnDialog(delegate(Form d) { start = ((frmCustomZoom)d).zoomBox.Text; ((frmCustomZoom)d).zoomBox.Text = "3.5"; Press(d, "OK"); });
			Click(editor, "View_Zoom_Custom_Click");
			Assert.AreEqual("2.5", start);
			StringAssert.StartsWith("Zoom : 3.5x", Status());

			// An entry of 20 is limited to 15.
			OnDialog(delegate(Form d) { ((frmCustomZoom)d).zoomBox.Text = "20"; Press(d, "OK"); });
			Click(editor, "View_Zoom_Custom_Click");
			StringAssert.StartsWith("Zoom : 15.0x", Status());

			// Cancel and an empty entry both leave the zoom at 15.
			OnDialog(delegate(Form d) { ((frmCustomZoom)d).zoomBox.Text = "2"; Press(d, "Cancel"); });
			Click(editor, "View_Zoom_Custom_Click");
			OnDialog(delegate(Form d) { ((frmCustomZoom)d).zoomBox.Text = ""; Press(d, "OK"); });
			Click(editor, "View_Zoom_Custom_Click");
			Assert.AreEqual(15f, Map(editor).zoomLevel);
		}

		[Test]
		public void GridTogglesFromTheViewMenu()
		{
			// The grid starts on, so one click turns it off in the menu check, in the field and in
			// the status text.
			Click(editor, "View_Grid_Click");
			Assert.IsFalse(Get<MenuItem>(editor, "View_Grid").Checked);
			Assert.IsFalse((bool)Get(editor, "bShowGrid"));
			Assert.AreEqual("Zoom : 1.0x   Grid : OFF", Status());
		}

		[Test]
		public void PropertiesTabSetsTheMapAndMarksTooManyTiles()
		{
			Get<TextBox>(editor, "TitleBox").Text = "Cave";
			Get<TextBox>(editor, "AuthorBox").Text = "Ann";
			// Each box writes to the map as soon as its text changes, marks the map as changed and
			// puts the title in the window caption.
			Get<TextBox>(editor, "parTimeBox").Text = "90";
			Assert.AreEqual("Cave", Map(editor).mapTitle);
			Assert.AreEqual(90, Map(editor).ParTime);
			Assert.AreEqual("Cave* - Rudolf AvengEd", editor.Text);

			// Picker row 3 is the Start tile, which allows one per map; a second one is flagged
			// with a trailing "!".
			Mouse(editor, "TilePanel_MouseDown", MouseButtons.Left, 10, 3 * 48 + 5);
			Paint(editor, 1, 1);
			StringAssert.Contains("Start: 1\r\n", Get<TextBox>(editor, "countBox").Text);
			Paint(editor, 2, 1);
			StringAssert.Contains("Start: 2!\r\n", Get<TextBox>(editor, "countBox").Text);

			// The author survives New.
			OnDialog(delegate(Form d) { Press(d, "OK"); });
			Click(editor, "File_New_Click");
			Assert.AreEqual("Ann", Map(editor).mapAuthor);
		}

		[Test]
		public void ArrowKeysScrollAndUpAtTheTopBeeps()
		{
			// DrawPanel claims the arrow keys as input keys, so they reach the key handler instead
			// of moving focus.
			Assert.IsTrue((bool)Call(Get<Control>(editor, "DrawPanel"), "IsInputKey", Keys.Up));
			// Zoom 4 makes the map larger than the panel, so it can scroll.
			Click(editor, "View_Zoom_4_Click");
			Key(editor, "frmMain_KeyDown", Keys.Down);
			Key(editor, "frmMain_KeyDown", Keys.Right);
			Assert.AreEqual(1, Map(editor).ScrollY);
			Assert.AreEqual(1, Map(editor).ScrollX);

			// The first Up scrolls back to row 0 silently; a second Up at the top emits the bell
			// character that NativeStandardError captures.
			Assert.AreEqual("", NativeStandardError(delegate { Key(editor, "frmMain_KeyDown", Keys.Up); }));
			Assert.AreEqual(0, Map(editor).ScrollY);
			Assert.AreEqual("\a", NativeStandardError(delegate { Key(editor, "frmMain_KeyDown", Keys.Up); }));
		}

		[Test]
		public void ToolKeysSwitchAndHeldKeysSwitchBack()
		{
			// Focus goes to the drawing panel, and DoEvents lets that settle before any keys are
			// sent.
			Get<Control>(editor, "DrawPanel").Focus();
			Application.DoEvents();
			// A quick press and release of F switches to the fill tool, number 3, and keeps it.
			Key(editor, "frmMain_KeyDown", Keys.F);
			Key(editor, "frmMain_KeyUp", Keys.F);
			Assert.AreEqual(3, Get(editor, "currentTool"));
			Assert.IsTrue(Get<ToolBarButton>(editor, "Tool_Fill").Pushed);

			// Holding P for 300 ms uses the pencil, number 1, only while the key is held;
			// releasing it returns to fill.
			Key(editor, "frmMain_KeyDown", Keys.P);
			Assert.AreEqual(1, Get(editor, "currentTool"));
			Thread.Sleep(300);
			Key(editor, "frmMain_KeyUp", Keys.P);
			Assert.AreEqual(3, Get(editor, "currentTool"));
		}

		[Test]
		public void AboutOpensAndItsButtonClosesIt()
		{
			Click(editor, "Help_About_Click");
			frmAbout about = null;
			// The About handler shows the box without blocking, so the box is found among the open
			// forms.
			foreach (Form f in Application.OpenForms)
				if (f is frmAbout)
					about = (frmAbout)f;
			Assert.IsNotNull(about);
			Assert.IsTrue(about.Visible);
			Press(about, "OK");
			Assert.IsTrue(about.IsDisposed);
		}

		[Test]
		public void SettingsComeBackAfterRestart()
		{
			// Zoom, grid, tool, author and recent file are all changed, then the editor restarts
			// from the settings it saved when stopped.
			string path = MakeMap("recent.ram", 0);
			Click(editor, "View_Zoom_3_Click");
			Click(editor, "View_Grid_Click");
			Key(editor, "frmMain_KeyDown", Keys.F);
			Open(path);
			Get<TextBox>(editor, "AuthorBox").Text = "Ann";
			Stop(editor);

			editor = Start();
			Assert.AreEqual("Zoom : 3.0x   Grid : OFF", Status());
			Assert.IsFalse(Get<MenuItem>(editor, "View_Grid").Checked);
			Assert.IsTrue(Get<ToolBarButton>(editor, "Tool_Fill").Pushed);
			Assert.AreEqual("Ann", Get<TextBox>(editor, "AuthorBox").Text);
			Click(editor, "FileMenu_Popup");
			// After FileMenu_Popup, item 5 of the File menu holds the recent map's path.
			Assert.AreEqual(path, Get<MenuItem>(editor, "FileMenu").MenuItems[5].Text);
		}

		[Test]
		public void UnreadableSettingsAreReplacedByDefaults()
		{
			Click(editor, "View_Zoom_3_Click");
			Stop(editor);
			// Startup reports the truncated settings file by name, runs on defaults and writes the
			// defaults back, so the first remembered map width is again 40.
			File.WriteAllText("settings.xml", "<Settings><broken");
			string message = null;
			OnDialog(delegate(Form d) { message = MessageText(d); d.Close(); });
			editor = Start();
			StringAssert.Contains("settings.xml", message);
			Assert.AreEqual("Zoom : 1.0x   Grid : ON", Status());
			Settings reread = new Settings();
			reread.ReadXml("settings.xml");
			Assert.AreEqual(40, reread.LastMapSize[0].Width);
		}

		[Test]
		public void EditMenuInvertsAndClearsTheSelectionAndQMovesIt()
		{
			Selection selection = Get<Selection>(editor, "tempSelect");
			// Two rectangles are added to the selection before it is inverted.
			selection.AddRect(new Rectangle(2, 2, 2, 2));
			selection.AddRect(new Rectangle(5, 5, 1, 1));
			Click(editor, "Edit_Invert_Click");
			Assert.AreEqual(255, selection[0, 0]);
			Assert.AreEqual(0, selection[3, 0]);

			Get<Control>(editor, "DrawPanel").Focus();
			Application.DoEvents();
			using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
			{
				float left = selection.GetMainRegion().GetBounds(g).X;
				// Releasing Q while the panel has focus moves the selection one 16-pixel cell to
				// the right.
				Key(editor, "frmMain_KeyUp", Keys.Q);
				Assert.AreEqual(left + 16, selection.GetMainRegion().GetBounds(g).X);
			}

			// Deselecting leaves a selection of width 0.
			Click(editor, "Edit_DeSelect_Click");
			Assert.AreEqual(0, Get<Selection>(editor, "tempSelect").Width);
		}

		[Test]
		public void ExitClosesTheEditor()
		{
			// Exit closes the main form, and DoEvents processes the close before the visibility
			// check.
			Click(editor, "File_Exit_Click");
			Application.DoEvents();
			Assert.IsFalse(editor.Visible);
		}
	}
}
