/*
 * Runs a Windows Forms tile-map editor: the right-hand panel picks tiles, the main panel paints
 * them onto a TileMap with the active tool, and the menus and toolbar handle files, undo, zoom and
 * map properties. Mouse events on the main panel go to per-tool Down/Move/Up helpers chosen by
 * currentTool (0 select, 1 pencil, 2 brush, 3 fill, 4 water), and every finished edit pushes a
 * level onto TileMap's static undo history. Preferences such as zoom, grid, author, last tool and
 * recent files live in a Settings data set that is written back to settings.xml whenever one of
 * them changes. UpdateScrollbars must run after any change to zoom, map size or window size,
 * because painting and scrolling both read the tile counts it stores.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;

namespace RalvoVo
{
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Win32 beep, used only when the Up arrow is pressed with the map already scrolled to the
		/// top.
		/// </summary>
		[DllImport("User32.dll", SetLastError=true)]
		private static extern bool MessageBeep(uint beepType);
		
		/// <summary>
		/// Beep kinds passed to MessageBeep; only Ok is used here.
		/// </summary>
		enum BeepTypes: int
		{
			Simple = -1,
			Ok = 0,
			IconHand = 0x10,
			IconQuestion = 0x20,
			IconExclamation = 0x30,
			IconAsterisk = 0x40,
		}
		private System.ComponentModel.IContainer components;
		private RalvoVo.SpecialPanel TilePanel;
		private RalvoVo.SpecialPanel DrawPanel;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage BrushTab;
		private System.Windows.Forms.TabPage PropTab;
		
		/// <summary>
		/// Map tile under the mouse, in map coordinates (scroll offset already added); tools act on
		/// this tile and the yellow hover frame is drawn on it.
		/// </summary>
		private int XSTile = 0;
		private int YSTile = 0;
		
		/// <summary>
		/// Anchor tile recorded on select-tool mouse down, paired with XSTile on mouse up to form
		/// the selection rectangle.
		/// </summary>
		private int startXSTile = 0;
		private int startYSTile = 0;

		/// <summary>
		///  Singles - Manually created routines
		/// </summary>
		
		private int lastToolSwitch;
		/// <summary>
		/// Tool that was active before an M/P/B/F hotkey; frmMain_KeyUp returns to it when the key
		/// was held longer than 250 ms.
		/// </summary>
		private int lastTool;
		bool draggingSelect = false;
		/// <summary>
		/// Set after a file dialog or New so the click or drag that follows a closed dialog is not
		/// taken as drawing; mouse down/up are ignored until a move with a button held clears it.
		/// </summary>
		bool disableClicks;
		
		
		/// <summary>
		/// Primary tile (left button, red frame in the picker) and secondary tile (right button,
		/// yellow frame); both are indices into tileDefs.
		/// </summary>
		private byte drawTile = 1;
		private byte drawTile2 = 0;

		private TileDefinitions tileDefs;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem File_Open;
		private System.Windows.Forms.MenuItem File_New;
		private System.Windows.Forms.MenuItem File_Seperator;
		private System.Windows.Forms.MenuItem File_Exit;
		private System.Windows.Forms.MenuItem File_SaveB;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel CoordPanel;

		string mapName = "";
		private System.Windows.Forms.MenuItem ViewMenu;
		private System.Windows.Forms.MenuItem View_Zoom;
		private System.Windows.Forms.MenuItem View_Zoom_1;
		private System.Windows.Forms.MenuItem View_Zoom_Custom;
		private System.Windows.Forms.MenuItem FileMenu;
		private System.Windows.Forms.MenuItem View_Zoom_15;
		private System.Windows.Forms.MenuItem View_Zoom_2;
		private System.Windows.Forms.MenuItem View_Zoom_25;
		private System.Windows.Forms.MenuItem View_Zoom_3;
		private System.Windows.Forms.MenuItem View_Zoom_4;
		private System.Windows.Forms.MenuItem View_Zoom_Seperator;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem View_Jump;
		private System.Windows.Forms.MenuItem EditMenu;
		private System.Windows.Forms.MenuItem Edit_Cut;
		private System.Windows.Forms.MenuItem Edit_Copy;
		private System.Windows.Forms.MenuItem Edit_Paste;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem View_Grid;
		private System.Windows.Forms.HScrollBar hScrollBar1;
		private System.Windows.Forms.VScrollBar vScrollBar1;
		private System.Windows.Forms.StatusBarPanel InfoPanel;
		private System.Windows.Forms.ToolBarButton Tool_New;
		private System.Windows.Forms.ToolBarButton Tool_Open;
		private System.Windows.Forms.ToolBarButton Tool_Save;
		private System.Windows.Forms.ToolBarButton Seperator1;
		private System.Windows.Forms.ToolBarButton Tool_Select;
		private System.Windows.Forms.ToolBarButton Tool_Pencil;
		private System.Windows.Forms.ToolBarButton Tool_Brush;
		private System.Windows.Forms.ToolBarButton Tool_Fill;
		private System.Windows.Forms.ImageList toolbarImages;

		bool bShowGrid = true;
		private System.Windows.Forms.MenuItem View_Zoom_05;
		private System.Windows.Forms.ToolBar mainToolBar;
		private System.Windows.Forms.MenuItem Edit_Resize;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem Help_About;
		private System.Windows.Forms.MenuItem Edit_Redo;
		private System.Windows.Forms.MenuItem Edit_Undo;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.ToolBarButton Tool_Undo;
		private System.Windows.Forms.ToolBarButton Tool_Redo;
		private System.Windows.Forms.ToolBarButton Seperator2;
		private System.Windows.Forms.TextBox TitleBox;
		private System.Windows.Forms.TextBox AuthorBox;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox countBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		int currentTool = 1;

		
		private System.Windows.Forms.VScrollBar tileScrollBar;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem MRUPlaceHolder;
		
		/// <summary>
		/// Ten recent-file slots, slot 0 newest; empty slots stay null and are skipped everywhere.
		/// </summary>
		MenuItem[] MRUMenuItems;
		/// <summary>
		/// Whole tiles that fit in DrawPanel across and down at the current zoom, and picker rows
		/// that fit in TilePanel; all three are set by UpdateScrollbars.
		/// </summary>
		int displayableTileWidth;
		int displayableTileHeight;
		int displayableSelectorTiles;
		private System.Windows.Forms.Timer antTimer;
		private System.Windows.Forms.ToolBarButton toolWater;
		private System.Windows.Forms.MenuItem Edit_DeSelect;
		private System.Windows.Forms.MenuItem Edit_Invert;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.ToolTip tTip;
		/// <summary>
		/// Last tile hovered in the picker, so the tooltip text is only reset when the hovered tile
		/// changes.
		/// </summary>
		int PrevTileSelect;
		private System.Windows.Forms.Label label3;
		private RalvoVo.NumericBox parTimeBox;
		private System.Windows.Forms.MenuItem File_SaveAs;


		/// End of Singles
		///
		
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// The order here matters: settings must exist before the grid, zoom, author and tool
			// are read from them, and tileDefs must be loaded before a TileMap is built from it.
			DrawPanel.EnableDoubleBuffering();
			TilePanel.EnableDoubleBuffering();
			
			if(new FileInfo("settings.xml").Exists)
			{
				settingsSaver = new Settings();
				try{
					settingsSaver.ReadXml("settings.xml", XmlReadMode.ReadSchema);
				}
				catch(Exception e){
					// A file that fails to parse is replaced: CreateSettings builds default rows
					// and overwrites settings.xml.
					MessageBox.Show(string.Format("An error occurred while loading the settings file (settings.xml)\r\nCreating new file...\r\n\r\n({0})", e.Message));
					CreateSettings();
				}
			}
			else
			{
				CreateSettings();
			}
			
			
			ToggleGrid(settingsSaver.MainSettings[0].ShowGrid);
			
			tTip = new System.Windows.Forms.ToolTip(this.components);
			
			// Load Tiles
			tileDefs = new TileDefinitions();
			tileDefs.Load("TileDefs.txt");

			// Create new blank map
			tMap = new TileMap(settingsSaver.LastMapSize[0].Width, settingsSaver.LastMapSize[0].Height, tileDefs);

			// The startup map starts with an empty history and disabled undo/redo buttons.
			TileMap.ClearUndos(tMap);
			UpdateUndoRedo();
			
			SetZoomLevel(settingsSaver.MainSettings[0].ZoomLevel);
			// Setting the text boxes fires their TextChanged handlers, which mark the map changed;
			// that is why changed is reset to false at the end.
			AuthorBox.Text = settingsSaver.MainSettings[0].AuthorName;
			
			LoadMRU();
			UpdateTileCountBox();
			
			switchTool(settingsSaver.MainSettings[0].PreviousTool);
			
			TitleBox.Text = tMap.mapTitle;
			tMap.mapAuthor = settingsSaver.MainSettings[0].AuthorName;
			AuthorBox.Text = tMap.mapAuthor;
			tempSelect = new Selection(tMap, tileDefs);
			
			tMap.changed = false;
			UpdateChanged();
		}
		
		Settings settingsSaver;
		
		Selection tempSelect;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Standard designer cleanup; components owns the tooltip, image list and timer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		TileMap tMap;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.TilePanel = new RalvoVo.SpecialPanel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.PropTab = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.countBox = new System.Windows.Forms.TextBox();
			this.AuthorBox = new System.Windows.Forms.TextBox();
			this.TitleBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.parTimeBox = new RalvoVo.NumericBox();
			this.BrushTab = new System.Windows.Forms.TabPage();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.CoordPanel = new System.Windows.Forms.StatusBarPanel();
			this.InfoPanel = new System.Windows.Forms.StatusBarPanel();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.FileMenu = new System.Windows.Forms.MenuItem();
			this.File_New = new System.Windows.Forms.MenuItem();
			this.File_Open = new System.Windows.Forms.MenuItem();
			this.File_SaveB = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.MRUPlaceHolder = new System.Windows.Forms.MenuItem();
			this.File_Seperator = new System.Windows.Forms.MenuItem();
			this.File_Exit = new System.Windows.Forms.MenuItem();
			this.EditMenu = new System.Windows.Forms.MenuItem();
			this.Edit_Undo = new System.Windows.Forms.MenuItem();
			this.Edit_Redo = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.Edit_Cut = new System.Windows.Forms.MenuItem();
			this.Edit_Copy = new System.Windows.Forms.MenuItem();
			this.Edit_Paste = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.Edit_DeSelect = new System.Windows.Forms.MenuItem();
			this.Edit_Invert = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.Edit_Resize = new System.Windows.Forms.MenuItem();
			this.ViewMenu = new System.Windows.Forms.MenuItem();
			this.View_Zoom = new System.Windows.Forms.MenuItem();
			this.View_Zoom_05 = new System.Windows.Forms.MenuItem();
			this.View_Zoom_1 = new System.Windows.Forms.MenuItem();
			this.View_Zoom_15 = new System.Windows.Forms.MenuItem();
			this.View_Zoom_2 = new System.Windows.Forms.MenuItem();
			this.View_Zoom_25 = new System.Windows.Forms.MenuItem();
			this.View_Zoom_3 = new System.Windows.Forms.MenuItem();
			this.View_Zoom_4 = new System.Windows.Forms.MenuItem();
			this.View_Zoom_Seperator = new System.Windows.Forms.MenuItem();
			this.View_Zoom_Custom = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.View_Jump = new System.Windows.Forms.MenuItem();
			this.View_Grid = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.Help_About = new System.Windows.Forms.MenuItem();
			this.DrawPanel = new RalvoVo.SpecialPanel();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.mainToolBar = new System.Windows.Forms.ToolBar();
			this.Tool_New = new System.Windows.Forms.ToolBarButton();
			this.Tool_Open = new System.Windows.Forms.ToolBarButton();
			this.Tool_Save = new System.Windows.Forms.ToolBarButton();
			this.Seperator1 = new System.Windows.Forms.ToolBarButton();
			this.Tool_Undo = new System.Windows.Forms.ToolBarButton();
			this.Tool_Redo = new System.Windows.Forms.ToolBarButton();
			this.Seperator2 = new System.Windows.Forms.ToolBarButton();
			this.Tool_Select = new System.Windows.Forms.ToolBarButton();
			this.Tool_Pencil = new System.Windows.Forms.ToolBarButton();
			this.Tool_Brush = new System.Windows.Forms.ToolBarButton();
			this.Tool_Fill = new System.Windows.Forms.ToolBarButton();
			this.toolWater = new System.Windows.Forms.ToolBarButton();
			this.toolbarImages = new System.Windows.Forms.ImageList(this.components);
			this.tileScrollBar = new System.Windows.Forms.VScrollBar();
			this.antTimer = new System.Windows.Forms.Timer(this.components);
			this.File_SaveAs = new System.Windows.Forms.MenuItem();
			this.tabControl1.SuspendLayout();
			this.PropTab.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.CoordPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.InfoPanel)).BeginInit();
			this.DrawPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// TilePanel
			// 
			this.TilePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TilePanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.TilePanel.Location = new System.Drawing.Point(724, 28);
			this.TilePanel.Name = "TilePanel";
			this.TilePanel.Size = new System.Drawing.Size(52, 503);
			this.TilePanel.TabIndex = 0;
			this.TilePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.TilePanel_Paint);
			this.TilePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TilePanel_MouseMove);
			this.TilePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TilePanel_MouseDown);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.PropTab);
			this.tabControl1.Controls.Add(this.BrushTab);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tabControl1.Location = new System.Drawing.Point(0, 403);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(724, 128);
			this.tabControl1.TabIndex = 1;
			// 
			// PropTab
			// 
			this.PropTab.Controls.Add(this.label1);
			this.PropTab.Controls.Add(this.groupBox1);
			this.PropTab.Controls.Add(this.AuthorBox);
			this.PropTab.Controls.Add(this.TitleBox);
			this.PropTab.Controls.Add(this.label2);
			this.PropTab.Controls.Add(this.label3);
			this.PropTab.Controls.Add(this.parTimeBox);
			this.PropTab.Location = new System.Drawing.Point(4, 22);
			this.PropTab.Name = "PropTab";
			this.PropTab.Size = new System.Drawing.Size(716, 102);
			this.PropTab.TabIndex = 1;
			this.PropTab.Text = "Map Properties";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Map Title :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.countBox);
			this.groupBox1.Location = new System.Drawing.Point(256, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(240, 88);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Tile Counts";
			// 
			// countBox
			// 
			this.countBox.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
			this.countBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.countBox.CausesValidation = false;
			this.countBox.Cursor = System.Windows.Forms.Cursors.Default;
			this.countBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.countBox.Location = new System.Drawing.Point(8, 16);
			this.countBox.Multiline = true;
			this.countBox.Name = "countBox";
			this.countBox.ReadOnly = true;
			this.countBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.countBox.Size = new System.Drawing.Size(224, 64);
			this.countBox.TabIndex = 0;
			this.countBox.TabStop = false;
			this.countBox.Text = "";
			this.countBox.WordWrap = false;
			// 
			// AuthorBox
			// 
			this.AuthorBox.HideSelection = false;
			this.AuthorBox.Location = new System.Drawing.Point(80, 32);
			this.AuthorBox.Name = "AuthorBox";
			this.AuthorBox.Size = new System.Drawing.Size(168, 20);
			this.AuthorBox.TabIndex = 1;
			this.AuthorBox.Text = "Garnevik";
			this.AuthorBox.TextChanged += new System.EventHandler(this.AuthorBox_TextChanged);
			// 
			// TitleBox
			// 
			this.TitleBox.Location = new System.Drawing.Point(80, 8);
			this.TitleBox.Name = "TitleBox";
			this.TitleBox.Size = new System.Drawing.Size(168, 20);
			this.TitleBox.TabIndex = 0;
			this.TitleBox.Text = "Unknown";
			this.TitleBox.TextChanged += new System.EventHandler(this.TitleBox_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Map Author :";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 16);
			this.label3.TabIndex = 3;
			this.label3.Text = "Par Time :";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// parTimeBox
			// 
			this.parTimeBox.AllowSpace = false;
			this.parTimeBox.HideSelection = false;
			this.parTimeBox.Location = new System.Drawing.Point(80, 56);
			this.parTimeBox.MaxValue = 32767;
			this.parTimeBox.MinValue = 0;
			this.parTimeBox.Name = "parTimeBox";
			this.parTimeBox.Size = new System.Drawing.Size(168, 20);
			this.parTimeBox.TabIndex = 1;
			this.parTimeBox.Text = "";
			this.parTimeBox.TextChanged += new System.EventHandler(this.parTimeBox_TextChanged);
			// 
			// BrushTab
			// 
			this.BrushTab.Location = new System.Drawing.Point(4, 22);
			this.BrushTab.Name = "BrushTab";
			this.BrushTab.Size = new System.Drawing.Size(716, 102);
			this.BrushTab.TabIndex = 0;
			this.BrushTab.Text = "Brushes";
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 531);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.CoordPanel,
																						  this.InfoPanel});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(792, 22);
			this.statusBar.TabIndex = 2;
			this.statusBar.Text = "Panel Goes Here!!!!!!!!!";
			// 
			// CoordPanel
			// 
			this.CoordPanel.Text = " X: ------   Y: ------";
			this.CoordPanel.ToolTipText = "Mouse Coordinates";
			this.CoordPanel.Width = 99;
			// 
			// InfoPanel
			// 
			this.InfoPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.InfoPanel.Width = 677;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.FileMenu,
																					 this.EditMenu,
																					 this.ViewMenu,
																					 this.menuItem1});
			// 
			// FileMenu
			// 
			this.FileMenu.Index = 0;
			this.FileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.File_New,
																					 this.File_Open,
																					 this.File_SaveB,
																					 this.File_SaveAs,
																					 this.menuItem3,
																					 this.MRUPlaceHolder,
																					 this.File_Seperator,
																					 this.File_Exit});
			this.FileMenu.Text = "&File";
			this.FileMenu.Popup += new System.EventHandler(this.FileMenu_Popup);
			// 
			// File_New
			// 
			this.File_New.Index = 0;
			this.File_New.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.File_New.Text = "&New";
			this.File_New.Click += new System.EventHandler(this.File_New_Click);
			// 
			// File_Open
			// 
			this.File_Open.Index = 1;
			this.File_Open.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.File_Open.Text = "&Open";
			this.File_Open.Click += new System.EventHandler(this.File_Open_Click);
			// 
			// File_SaveB
			// 
			this.File_SaveB.Index = 2;
			this.File_SaveB.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.File_SaveB.Text = "&Save";
			this.File_SaveB.Click += new System.EventHandler(this.File_SaveB_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 4;
			this.menuItem3.Text = "-";
			// 
			// MRUPlaceHolder
			// 
			this.MRUPlaceHolder.Index = 5;
			this.MRUPlaceHolder.Text = "";
			this.MRUPlaceHolder.Visible = false;
			// 
			// File_Seperator
			// 
			this.File_Seperator.Index = 6;
			this.File_Seperator.Text = "-";
			// 
			// File_Exit
			// 
			this.File_Exit.Index = 7;
			this.File_Exit.Text = "E&xit";
			this.File_Exit.Click += new System.EventHandler(this.File_Exit_Click);
			// 
			// EditMenu
			// 
			this.EditMenu.Index = 1;
			this.EditMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.Edit_Undo,
																					 this.Edit_Redo,
																					 this.menuItem6,
																					 this.Edit_Cut,
																					 this.Edit_Copy,
																					 this.Edit_Paste,
																					 this.menuItem5,
																					 this.Edit_DeSelect,
																					 this.Edit_Invert,
																					 this.menuItem7,
																					 this.Edit_Resize});
			this.EditMenu.Text = "&Edit";
			// 
			// Edit_Undo
			// 
			this.Edit_Undo.Index = 0;
			this.Edit_Undo.Shortcut = System.Windows.Forms.Shortcut.CtrlZ;
			this.Edit_Undo.Text = "&Undo";
			this.Edit_Undo.Click += new System.EventHandler(this.Edit_Undo_Click);
			// 
			// Edit_Redo
			// 
			this.Edit_Redo.Index = 1;
			this.Edit_Redo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.Edit_Redo.Text = "Redo";
			this.Edit_Redo.Click += new System.EventHandler(this.Edit_Redo_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 2;
			this.menuItem6.Text = "-";
			// 
			// Edit_Cut
			// 
			this.Edit_Cut.Enabled = false;
			this.Edit_Cut.Index = 3;
			this.Edit_Cut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.Edit_Cut.Text = "&Cut";
			// 
			// Edit_Copy
			// 
			this.Edit_Copy.Enabled = false;
			this.Edit_Copy.Index = 4;
			this.Edit_Copy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.Edit_Copy.Text = "C&opy";
			// 
			// Edit_Paste
			// 
			this.Edit_Paste.Enabled = false;
			this.Edit_Paste.Index = 5;
			this.Edit_Paste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.Edit_Paste.Text = "&Paste";
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 6;
			this.menuItem5.Text = "-";
			// 
			// Edit_DeSelect
			// 
			this.Edit_DeSelect.Index = 7;
			this.Edit_DeSelect.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.Edit_DeSelect.Text = "&Deselect All";
			this.Edit_DeSelect.Click += new System.EventHandler(this.Edit_DeSelect_Click);
			// 
			// Edit_Invert
			// 
			this.Edit_Invert.Index = 8;
			this.Edit_Invert.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
			this.Edit_Invert.Text = "&Invert Selection";
			this.Edit_Invert.Click += new System.EventHandler(this.Edit_Invert_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 9;
			this.menuItem7.Text = "-";
			// 
			// Edit_Resize
			// 
			this.Edit_Resize.Index = 10;
			this.Edit_Resize.Text = "Resize Map";
			this.Edit_Resize.Click += new System.EventHandler(this.Edit_Resize_Click);
			// 
			// ViewMenu
			// 
			this.ViewMenu.Index = 2;
			this.ViewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.View_Zoom,
																					 this.menuItem2,
																					 this.View_Jump,
																					 this.View_Grid});
			this.ViewMenu.Text = "&View";
			// 
			// View_Zoom
			// 
			this.View_Zoom.Index = 0;
			this.View_Zoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.View_Zoom_05,
																					  this.View_Zoom_1,
																					  this.View_Zoom_15,
																					  this.View_Zoom_2,
																					  this.View_Zoom_25,
																					  this.View_Zoom_3,
																					  this.View_Zoom_4,
																					  this.View_Zoom_Seperator,
																					  this.View_Zoom_Custom});
			this.View_Zoom.Text = "&Zoom";
			// 
			// View_Zoom_05
			// 
			this.View_Zoom_05.Index = 0;
			this.View_Zoom_05.Text = "x0.5";
			this.View_Zoom_05.Click += new System.EventHandler(this.View_Zoom_05_Click);
			// 
			// View_Zoom_1
			// 
			this.View_Zoom_1.Index = 1;
			this.View_Zoom_1.Text = "x&1";
			this.View_Zoom_1.Click += new System.EventHandler(this.View_Zoom_1_Click);
			// 
			// View_Zoom_15
			// 
			this.View_Zoom_15.Index = 2;
			this.View_Zoom_15.Text = "x1.5";
			this.View_Zoom_15.Click += new System.EventHandler(this.View_Zoom_15_Click);
			// 
			// View_Zoom_2
			// 
			this.View_Zoom_2.Index = 3;
			this.View_Zoom_2.Text = "x&2";
			this.View_Zoom_2.Click += new System.EventHandler(this.View_Zoom_2_Click);
			// 
			// View_Zoom_25
			// 
			this.View_Zoom_25.Index = 4;
			this.View_Zoom_25.Text = "x2.5";
			this.View_Zoom_25.Click += new System.EventHandler(this.View_Zoom_25_Click);
			// 
			// View_Zoom_3
			// 
			this.View_Zoom_3.Index = 5;
			this.View_Zoom_3.Text = "x&3";
			this.View_Zoom_3.Click += new System.EventHandler(this.View_Zoom_3_Click);
			// 
			// View_Zoom_4
			// 
			this.View_Zoom_4.Index = 6;
			this.View_Zoom_4.Text = "x&4";
			this.View_Zoom_4.Click += new System.EventHandler(this.View_Zoom_4_Click);
			// 
			// View_Zoom_Seperator
			// 
			this.View_Zoom_Seperator.Index = 7;
			this.View_Zoom_Seperator.Text = "-";
			// 
			// View_Zoom_Custom
			// 
			this.View_Zoom_Custom.Index = 8;
			this.View_Zoom_Custom.Text = "&Custom";
			this.View_Zoom_Custom.Click += new System.EventHandler(this.View_Zoom_Custom_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "-";
			// 
			// View_Jump
			// 
			this.View_Jump.Enabled = false;
			this.View_Jump.Index = 2;
			this.View_Jump.Text = "&Jump To...";
			// 
			// View_Grid
			// 
			this.View_Grid.Checked = true;
			this.View_Grid.Index = 3;
			this.View_Grid.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
			this.View_Grid.Text = "&Grid";
			this.View_Grid.Click += new System.EventHandler(this.View_Grid_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 3;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.Help_About});
			this.menuItem1.Text = "&Help";
			// 
			// Help_About
			// 
			this.Help_About.Index = 0;
			this.Help_About.Text = "&About";
			this.Help_About.Click += new System.EventHandler(this.Help_About_Click);
			// 
			// DrawPanel
			// 
			this.DrawPanel.AllowDrop = true;
			this.DrawPanel.BackColor = System.Drawing.Color.Black;
			this.DrawPanel.Controls.Add(this.vScrollBar1);
			this.DrawPanel.Controls.Add(this.hScrollBar1);
			this.DrawPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DrawPanel.Location = new System.Drawing.Point(0, 28);
			this.DrawPanel.Name = "DrawPanel";
			this.DrawPanel.Size = new System.Drawing.Size(724, 375);
			this.DrawPanel.TabIndex = 3;
			this.DrawPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.DrawPanel_DragEnter);
			this.DrawPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DrawPanel_MouseUp);
			this.DrawPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawPanel_Paint);
			this.DrawPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.DrawPanel_DragDrop);
			this.DrawPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DrawPanel_MouseMove);
			this.DrawPanel.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.DrawPanel_MouseWheel);
			this.DrawPanel.MouseLeave += new System.EventHandler(this.DrawPanel_MouseLeave);
			this.DrawPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawPanel_MouseDown);
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.vScrollBar1.LargeChange = 1;
			this.vScrollBar1.Location = new System.Drawing.Point(708, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(16, 359);
			this.vScrollBar1.TabIndex = 1;
			this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.hScrollBar1.LargeChange = 1;
			this.hScrollBar1.Location = new System.Drawing.Point(0, 359);
			this.hScrollBar1.Maximum = 15;
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(724, 16);
			this.hScrollBar1.TabIndex = 0;
			this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
			// 
			// mainToolBar
			// 
			this.mainToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.Tool_New,
																							this.Tool_Open,
																							this.Tool_Save,
																							this.Seperator1,
																							this.Tool_Undo,
																							this.Tool_Redo,
																							this.Seperator2,
																							this.Tool_Select,
																							this.Tool_Pencil,
																							this.Tool_Brush,
																							this.Tool_Fill,
																							this.toolWater});
			this.mainToolBar.DropDownArrows = true;
			this.mainToolBar.ImageList = this.toolbarImages;
			this.mainToolBar.Location = new System.Drawing.Point(0, 0);
			this.mainToolBar.Name = "mainToolBar";
			this.mainToolBar.ShowToolTips = true;
			this.mainToolBar.Size = new System.Drawing.Size(792, 28);
			this.mainToolBar.TabIndex = 2;
			this.mainToolBar.Enter += new System.EventHandler(this.mainToolBar_Enter);
			this.mainToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainToolBar_ButtonClick);
			// 
			// Tool_New
			// 
			this.Tool_New.ImageIndex = 0;
			// 
			// Tool_Open
			// 
			this.Tool_Open.ImageIndex = 1;
			// 
			// Tool_Save
			// 
			this.Tool_Save.ImageIndex = 2;
			// 
			// Seperator1
			// 
			this.Seperator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// Tool_Undo
			// 
			this.Tool_Undo.ImageIndex = 7;
			// 
			// Tool_Redo
			// 
			this.Tool_Redo.ImageIndex = 8;
			// 
			// Seperator2
			// 
			this.Seperator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// Tool_Select
			// 
			this.Tool_Select.Enabled = false;
			this.Tool_Select.ImageIndex = 3;
			this.Tool_Select.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.Tool_Select.ToolTipText = "Select and manipulate tiles";
			// 
			// Tool_Pencil
			// 
			this.Tool_Pencil.ImageIndex = 4;
			this.Tool_Pencil.Pushed = true;
			this.Tool_Pencil.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.Tool_Pencil.ToolTipText = "Draw Single Tiles";
			// 
			// Tool_Brush
			// 
			this.Tool_Brush.ImageIndex = 5;
			this.Tool_Brush.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// Tool_Fill
			// 
			this.Tool_Fill.ImageIndex = 6;
			this.Tool_Fill.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.Tool_Fill.ToolTipText = "Fill Tiles";
			// 
			// toolWater
			// 
			this.toolWater.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// toolbarImages
			// 
			this.toolbarImages.ImageSize = new System.Drawing.Size(16, 16);
			this.toolbarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImages.ImageStream")));
			this.toolbarImages.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// tileScrollBar
			// 
			this.tileScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.tileScrollBar.LargeChange = 1;
			this.tileScrollBar.Location = new System.Drawing.Point(776, 28);
			this.tileScrollBar.Name = "tileScrollBar";
			this.tileScrollBar.Size = new System.Drawing.Size(16, 503);
			this.tileScrollBar.TabIndex = 4;
			this.tileScrollBar.Enter += new System.EventHandler(this.tileScrollBar_Enter);
			this.tileScrollBar.ValueChanged += new System.EventHandler(this.tileScrollBar_ValueChanged);
			// 
			// antTimer
			// 
			this.antTimer.Interval = 250;
			this.antTimer.Tick += new System.EventHandler(this.antTimer_Tick);
			// 
			// File_SaveAs
			// 
			this.File_SaveAs.Index = 3;
			this.File_SaveAs.Text = "Save &As";
			this.File_SaveAs.Click += new System.EventHandler(this.File_SaveAs_Click);
			// 
			// frmMain
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 553);
			this.Controls.Add(this.DrawPanel);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.TilePanel);
			this.Controls.Add(this.tileScrollBar);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.mainToolBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(450, 450);
			this.Name = "frmMain";
			this.Text = "Rudolf AvengEd";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
			this.Resize += new System.EventHandler(this.frmMain_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyUp);
			this.tabControl1.ResumeLayout(false);
			this.PropTab.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.CoordPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.InfoPanel)).EndInit();
			this.DrawPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			// STAThread on Main is required for Windows Forms, including the common dialogs and
			// file drag-and-drop used here.
			Application.Run(new frmMain());
		} //  Main

		/// <summary>
		/// Draws one 48x48 row per tile from the picker's scroll position down, each labelled with
		/// its index. With tileScrollBar at 3, tile 5 sits at y = (5 - 3) * 48 = 96.
		/// </summary>
		private void TilePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			byte tile = 0;
			e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			
			e.Graphics.Clear(Color.Black);
			
			
			
			System.Drawing.Font numberFont = new Font("Arial Black", 12);
			tile = (byte)tileScrollBar.Value;
			while(tile < tileDefs.NumTileTypes){
				TileType t = tileDefs.GetTile(tile);
				int relTile = tile - tileScrollBar.Value;
				e.Graphics.DrawImage(t.GetBitmap(TileType.BorderTypes.Top), 0, relTile * 48, 48, 48);
				e.Graphics.DrawString(string.Format("{0}", tile), numberFont, Brushes.Blue, 0, relTile * 48);
				tile++;

			}
			numberFont.Dispose();
			// The red frame marks the primary tile and the smaller yellow frame, inset by one
			// pixel, the secondary one, so both stay visible when they are the same tile.
			Rectangle srcDraw = new Rectangle(0, (drawTile - tileScrollBar.Value) * 48, 47, 47);
			e.Graphics.DrawRectangle(Pens.Red, srcDraw);
			
			srcDraw = new Rectangle(1, (drawTile2 - tileScrollBar.Value) * 48 + 1, 45, 45);
			e.Graphics.DrawRectangle(Pens.Yellow, srcDraw);
		} // TilePanel_Paint
		
		private void DrawPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			// One extra column and row beyond the whole tiles that fit are drawn so a partly
			// visible tile at the right or bottom edge is still painted.
			tMap.Draw(e.Graphics, new Rectangle(hScrollBar1.Value, vScrollBar1.Value, displayableTileWidth + 1, displayableTileHeight + 1), bShowGrid);
			
			// On-screen tile size is the tile definition size times zoom, floored; with 16-pixel
			// tiles at zoom 1.5 a tile is 24 pixels.
			Rectangle tileRect = new Rectangle(0, 0, (int)Math.Floor(tileDefs.XSize * tMap.zoomLevel), (int)Math.Floor(tileDefs.YSize * tMap.zoomLevel));

			//Selector

		
			if(XSTile < tMap.XSize && YSTile < tMap.YSize){
				Rectangle selRect = new Rectangle((XSTile - hScrollBar1.Value) * tileRect.Width, 
												(YSTile - vScrollBar1.Value) * tileRect.Height, 
												tileRect.Width, tileRect.Height);

				e.Graphics.DrawRectangle(Pens.Yellow, selRect);
			}
		}

		/// <summary>
		/// Converts the pixel position to a map tile and runs the active tool's move step only when
		/// the mouse enters a new tile, so a held pencil writes each tile once per entry. Positions
		/// past the map's last row or column leave the hover tile unchanged.
		/// </summary>
		private void DrawPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(e.X < 0 || e.Y < 0)
				return;
			
			Rectangle tileRect = new Rectangle(0, 0, (int)Math.Floor(tileDefs.XSize * tMap.zoomLevel), (int)Math.Floor(tileDefs.YSize * tMap.zoomLevel));
			// Integer division picks the tile: at 24-pixel tiles, x = 100 gives column 4, plus the
			// horizontal scroll offset.
			int newXSTile = (int)Math.Floor((double)(e.X / tileRect.Width)) + hScrollBar1.Value;
			int newYSTile = (int)Math.Floor((double)(e.Y / tileRect.Height)) + vScrollBar1.Value;
			
			if(newXSTile == XSTile && newYSTile == YSTile)
				return;
			
			if(newXSTile > (tMap.XSize - 1) || newYSTile > (tMap.YSize - 1))
				return;
			XSTile = newXSTile;
			YSTile = newYSTile;
			
			// First move with a button held after a dialog only clears the flag, so that drag does
			// not paint.
			if(disableClicks && e.Button != MouseButtons.None)
			{
				disableClicks = false;
				return;
			}
			
			switch(currentTool){
				case 0:	//Pointer
					SelectMove(e);
					break;
				case 1: //Pencil
					PencilMove(e);
					break;
				case 3: //Fill
					FillMove(e);
					break;
			}
			
			DrawPanel.Invalidate();
			// Coordinates are shown zero-padded to three digits, e.g. " X: 007   Y: 012".
			CoordPanel.Text = string.Format(" X: {0:000}   Y: {1:000}", XSTile, YSTile);
			UpdateChanged();
		}

		/// <summary>
		/// Keeps the save button, save menu item and window title in step with tMap.changed. The
		/// title uses the file name after the last backslash, e.g. Levels\one.ram becomes
		/// "one.ram*" when changed, or the map title when the map has no file yet.
		/// </summary>
		private void UpdateChanged()
		{
			Tool_Save.Enabled = tMap.changed;
			File_SaveB.Enabled = tMap.changed;
			if(tMap.fileName != ""){
				mapName = tMap.fileName.Substring(tMap.fileName.LastIndexOf("\\") + 1) + (tMap.changed ? "*" : "");
				
			}
			else
				mapName = TitleBox.Text + (tMap.changed ? "*" : "");
			
			this.Text = string.Format("{0} - Rudolf AvengEd", mapName);
		}


		/// <summary>
		/// Dispatches to the active tool; tools without a case here do nothing on click. Focus
		/// moves to DrawPanel so the hotkey release logic in frmMain_KeyUp applies.
		/// </summary>
		private void DrawPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(disableClicks)
				return;
			
			switch(currentTool){
				case 0:	//Pointer
					SelectDown(e);
					break;
				case 1: //Pencil
					PencilDown(e);
					break;
				case 3: //Fill
					FillDown(e);
					break;
				case 4:	//Water
					WaterDown(e);
					break;
			}
			DrawPanel.Focus();
			DrawPanel.Invalidate();
		}

		private void DrawPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(disableClicks)
				return;
			
			switch(currentTool){
				case 0:	//Pointer
					SelectUp(e);
					break;
				case 1: //Pencil
					PencilUp(e);
					break;
				case 3: //Fill
					FillUp(e);
					break;
			}
			DrawPanel.Invalidate();
		}
		
		/// <summary>
		/// Each wheel notch direction changes zoom by 0.5; SetZoomLevel clamps the result to
		/// 0.5..15.
		/// </summary>
		private void DrawPanel_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(e.Delta > 0){
				SetZoomLevel(tMap.zoomLevel + .5f);
			}
			else if(e.Delta < 0){
			    SetZoomLevel(tMap.zoomLevel - .5f);
			}
		}
		
		private void DrawPanel_MouseLeave(object sender, System.EventArgs e) {
			CoordPanel.Text = " X: ------   Y: ------";
		}

		/// <summary>
		/// Picks the tile under the mouse: row = y / 48 plus the picker scroll, capped at the last
		/// tile type. With y = 100 and scroll 3 that is tile 5. Left sets the primary tile, right
		/// the secondary.
		/// </summary>
		private void TilePanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			byte tTile = (byte)(Math.Min((int)Math.Floor((double)(e.Y / 48)) + tileScrollBar.Value, tileDefs.NumTileTypes - 1));
			if(e.Button == MouseButtons.Left){
				drawTile = tTile;
			}
			else if(e.Button == MouseButtons.Right) {
				drawTile2 = tTile;
			}
			TilePanel.Invalidate();
		} // TilePanel_MouseDown
		
		/// <summary>
		/// Same picking as mouse down, so dragging with a button held sweeps the selection; it also
		/// updates the tooltip with the hovered tile's description.
		/// </summary>
		private void TilePanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			byte tTile = (byte)(Math.Min((int)Math.Floor((double)(e.Y / 48)) + tileScrollBar.Value, tileDefs.NumTileTypes - 1));
			if(e.Button == MouseButtons.Left){
				drawTile = tTile;
			}
			else if(e.Button == MouseButtons.Right) {
				drawTile2 = tTile;
			}
			TilePanel.Invalidate();
			
			if(tTile != PrevTileSelect)
				tTip.SetToolTip(TilePanel, tileDefs.GetTile(tTile).Description);
			
			PrevTileSelect = tTile;
		} // TilePanel_MouseMove

		/// <summary>
		/// With only Ctrl held the pencil picks up the map tile into the brush instead of drawing
		/// (Ctrl with other modifiers does not match). Left works with the primary tile, right with
		/// the secondary.
		/// </summary>
		private void PencilDown(System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left){
				if(ModifierKeys == Keys.Control){
					drawTile = tMap[XSTile, YSTile];
					
				}
				else tMap[XSTile, YSTile] = drawTile;
			}
			else if(e.Button == MouseButtons.Right) {
				if(ModifierKeys == Keys.Control){
					drawTile2 = tMap[XSTile, YSTile];
					
				}
				else tMap[XSTile, YSTile] = drawTile2;
			}
		}
		private void PencilMove(System.Windows.Forms.MouseEventArgs e){
			if(e.Button == MouseButtons.Left){
				if(ModifierKeys == Keys.Control){
					drawTile = tMap[XSTile, YSTile];
					TilePanel.Invalidate();
				}
				else tMap[XSTile, YSTile] = drawTile;
			}
			else if(e.Button == MouseButtons.Right) {
				if(ModifierKeys == Keys.Control){
					drawTile2 = tMap[XSTile, YSTile];
					TilePanel.Invalidate();
				}
				else tMap[XSTile, YSTile] = drawTile2;
			}
			
		}
		/// <summary>
		/// The undo level is recorded on release, so one whole pencil stroke is one undo step.
		/// </summary>
		private void PencilUp(System.Windows.Forms.MouseEventArgs e){
			AddUndo();
		}

		/// <summary>
		/// Fill replaces the connected area from the clicked tile with the chosen tile, or with
		/// Ctrl picks up the tile, as the pencil does. An undo level is pushed right away in both
		/// cases.
		/// </summary>
		private void FillDown(System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left){
				if(ModifierKeys == Keys.Control){
					drawTile = tMap[XSTile, YSTile];
					TilePanel.Invalidate();
				}
				else tMap.FloodFill(XSTile, YSTile, drawTile);
			}
			else if(e.Button == MouseButtons.Right) {
				if(ModifierKeys == Keys.Control){
					drawTile2 = tMap[XSTile, YSTile];
					TilePanel.Invalidate();
				}
				else tMap.FloodFill(XSTile, YSTile, drawTile2);
			}
			
			
			AddUndo();
		}
		private void FillMove(System.Windows.Forms.MouseEventArgs e){
			
		}
		private void FillUp(System.Windows.Forms.MouseEventArgs e){
		}

		private void SelectDown(System.Windows.Forms.MouseEventArgs e)
		{
			startXSTile = XSTile;
			startYSTile = YSTile;
			draggingSelect = true;
		}
		private void SelectMove(System.Windows.Forms.MouseEventArgs e){
			
		}
		/// <summary>
		/// Normalises the anchor and release tiles into a rectangle of whole tiles and adds it to
		/// tempSelect. Anchor (5,2) and release (3,4) give X 3, Y 2, width 3, height 3.
		/// </summary>
		private void SelectUp(System.Windows.Forms.MouseEventArgs e){
			draggingSelect = false;

			Rectangle selRect;
			
			selRect = new Rectangle();
			
			selRect.X = Math.Min(startXSTile, XSTile);
			selRect.Y = Math.Min(startYSTile, YSTile);
			
			selRect.Width = Math.Abs(startXSTile - XSTile) + 1;
			selRect.Height = Math.Abs(startYSTile - YSTile) + 1;

			
			tempSelect.AddRect(selRect);
		}
		
		/// <summary>
		/// The water level counts rows up from the bottom: on a 20-row map, clicking row 19 gives 0
		/// and row 0 gives 19.
		/// </summary>
		private void WaterDown(System.Windows.Forms.MouseEventArgs e){
			tMap.WaterLevel = (byte)(tMap.YSize - YSTile - 1);
			
		}

		private void File_Exit_Click(object sender, System.EventArgs e) {
			Application.Exit();
		} // File_Exit_Click
		
		/// <summary>
		/// The dialog starts with the current map size. An empty name becomes "Untitled Map", and
		/// the map is cleared in place, so tMap stays the same object.
		/// </summary>
		private void File_New_Click(object sender, System.EventArgs e) {
			frmNew newForm = new frmNew();
			
			newForm.XSize.Value = tMap.XSize;
			newForm.YSize.Value = tMap.YSize;
			
			newForm.ShowDialog(this);
			if(newForm.bClickedOK){
				
				if((mapName = newForm.nameBox.Text) == "")
					mapName = "Untitled Map";
				tMap.ClearMap((int)newForm.XSize.Value, (int)newForm.YSize.Value);
				tMap.fileName = "";
				TileMap.ClearUndos(tMap);
				tMap.mapAuthor = settingsSaver.MainSettings[0].AuthorName;
				tMap.mapTitle = mapName;

				UpdateUndoRedo();
				UpdateTileCountBox();
				
				UpdateScrollbars();
				UpdateInfoPanel();
				// Setting the title and author boxes fires their TextChanged handlers when the
				// text differs, which mark the map changed before UpdateChanged runs.
				TitleBox.Text = tMap.mapTitle;
				tMap.mapAuthor = settingsSaver.MainSettings[0].AuthorName;
				AuthorBox.Text = tMap.mapAuthor;
				disableClicks = true;
			}
			
			UpdateChanged();
		} // File_New_Click
		
		/// <summary>
		/// A map with a file name is saved in place; otherwise this falls through to Save As.
		/// </summary>
		private void File_SaveB_Click(object sender, System.EventArgs e) {
			if(tMap.fileName != ""){
				tMap.SaveMapB(tMap.fileName);
				AddNewMRU(tMap.fileName);
			}
			else{
				File_SaveAs_Click(sender, e);
			}
			UpdateChanged();
		} // File_SaveB_Click
		
		/// <summary>
		/// The filter index is 1-based, so 2 makes binary .ram files the default. Clicks are
		/// disabled before the dialog opens, whatever the user chooses.
		/// </summary>
		private void File_Open_Click(object sender, System.EventArgs e) {
			OpenFileDialog openDialog = new OpenFileDialog();
			openDialog.Filter = "TXT Format map (*.txt)|*.txt|Binary format map (*.ram)|*.ram";
			openDialog.FilterIndex = 2;
			
			disableClicks = true;
			
			DialogResult fileResult = openDialog.ShowDialog();
			
			if(fileResult == DialogResult.OK){
				LoadMap(openDialog.FileName);
			}
		}

		/// <summary>
		/// A failed load reports an error and leaves the editor's history, boxes and recent files
		/// as they were.
		/// </summary>
		private void LoadMap(string FileName)
		{
			if(!tMap.LoadMap(FileName)){
				MessageBox.Show("Error loading map");
				return;
			}
				
			TileMap.ClearUndos(tMap);
			UpdateUndoRedo();
			UpdateTileCountBox();
			TitleBox.Text = tMap.mapTitle;
			AuthorBox.Text = tMap.mapAuthor;
			
			// The par time is read before the box is cleared, since clearing it writes 0 into
			// tMap.ParTime; the box is filled only when par time is positive, so 0 shows as blank.
			short parTime = tMap.ParTime;
			parTimeBox.Text = "";
			if(parTime > 0)
				parTimeBox.IntValue = parTime;
			
			AddNewMRU(FileName);
			
			UpdateScrollbars();
			
			tMap.changed = false;
			UpdateChanged();
		}

		private void AddNewMRU(string newPath)
		{
			// Saving or reopening the file that is already newest does not move the list or
			// rewrite settings.
			if(MRUMenuItems[0] != null && MRUMenuItems[0].Text == newPath)
				return;
			
			// Each entry moves down one slot, and whatever was in the last of the 10 slots is
			// dropped, from the File menu too.
			MenuItem dropped = MRUMenuItems[MRUMenuItems.Length - 1];
			if(dropped != null && FileMenu.MenuItems.Contains(dropped))
				FileMenu.MenuItems.Remove(dropped);
			for(int i = MRUMenuItems.Length - 1; i > 0; i--){
				MRUMenuItems[i] = MRUMenuItems[i-1];
			}

			MRUMenuItems[0] = new MenuItem(newPath);
			MRUMenuItems[0].Click += new System.EventHandler(MRU_Item_Click);
			WriteMRUSettings();
			
		}
		
		/// <summary>
		/// Rebuilds the recent-file table from the slots in order, each row linked to the single
		/// MRUList row, and writes settings.xml.
		/// </summary>
		private void WriteMRUSettings()
		{
			settingsSaver.MRUEntry.Clear();
			foreach(MenuItem mi in MRUMenuItems){
				if(mi != null)
					settingsSaver.MRUEntry.AddMRUEntryRow(mi.Text, "0", settingsSaver.MRUList[0]);
			}
			
			settingsSaver.WriteXml("settings.xml");
		}

		/// <summary>
		/// Clamps zoom to 0.5..15, stores it on the map and writes settings only when the value
		/// differs from the saved one, then refits the scrollbars to the new tile size.
		/// </summary>
		private void SetZoomLevel(float newZoom)
		{
			if(newZoom < .5f)
				newZoom = .5f;
			
			if(newZoom > 15)
				newZoom = 15;
			
			tMap.zoomLevel = newZoom;
			
			if(settingsSaver.MainSettings[0].ZoomLevel != newZoom){
				settingsSaver.MainSettings[0].ZoomLevel = newZoom;
				SaveSettings();
			}
			
			UpdateInfoPanel();
			UpdateScrollbars();
		}
		
		private void UpdateInfoPanel()
		{
			InfoPanel.Text = String.Format("Zoom : {0:0.0}x   Grid : {1}", tMap.zoomLevel, bShowGrid ? "ON" : "OFF");
		}
		
		/// <summary>
		/// Works out how many whole tiles fit and sets each scrollbar's maximum to the count that
		/// does not fit, plus one. With 32-pixel tiles, a 724-pixel panel fits 22 columns; a
		/// 40-column map gives hScrollBar1.Maximum = 40 - 22 + 1 = 19.
		/// </summary>
		private void UpdateScrollbars()
		{
			Rectangle tileRect = new Rectangle(0, 0, (int)Math.Floor(tileDefs.XSize * tMap.zoomLevel), (int)Math.Floor(tileDefs.YSize * tMap.zoomLevel));
			
			int tileCountX = tMap.XSize;
			int tileWidth = tileRect.Width;
			int tileCountY = tMap.YSize;
			int tileHeight = tileRect.Height;

			displayableTileWidth = (int)Math.Floor((float)DrawPanel.ClientRectangle.Width/tileWidth);
			displayableTileHeight = (int)Math.Floor((float)DrawPanel.ClientRectangle.Height/tileHeight);
			
			// Selector Stuff
			
			displayableSelectorTiles = (int)Math.Ceiling(TilePanel.ClientRectangle.Height / 48f);
			// Picker rows are rounded up, so a partly visible row counts. A 499-pixel picker fits
			// 11 rows; with 20 tile types the scroll maximum is 20 - 11 + 1 = 10.
			if(displayableSelectorTiles < tileDefs.NumTileTypes + 1)
			{
				tileScrollBar.Enabled = true;
				tileScrollBar.Maximum = (tileDefs.NumTileTypes - displayableSelectorTiles) + 1;
				
			}
			else
			{
				// When all tiles fit the picker is reset to the top, so TilePanel_Paint starts
				// drawing at tile 0.
				tileScrollBar.Enabled = false;
				tileScrollBar.Value = 0;
				tileScrollBar.Maximum = 0;
			}
			
			// Main map scrollbars
			
			if(displayableTileHeight <= tileCountY){
				vScrollBar1.Maximum = (tileCountY - displayableTileHeight) + 1;
				vScrollBar1.Enabled = true;
			}
			else{
				vScrollBar1.Maximum = 0;
				vScrollBar1.Enabled = false;
			}
			
			if(displayableTileWidth <= tileCountX){
				hScrollBar1.Maximum = (tileCountX - displayableTileWidth) + 1;
				hScrollBar1.Enabled = true;
			}
			else{
				hScrollBar1.Maximum = 0;
				hScrollBar1.Enabled = false;
			}
			DrawPanel.Invalidate();
		} // UpdateScrollbars
		
		private void View_Zoom_05_Click(object sender, System.EventArgs e) {
			SetZoomLevel(.5f);
		}
		
		private void View_Zoom_1_Click(object sender, System.EventArgs e) {
			SetZoomLevel(1);
		}
		
		private void View_Zoom_15_Click(object sender, System.EventArgs e) {
			SetZoomLevel(1.5f);
		}
		
		private void View_Zoom_2_Click(object sender, System.EventArgs e) {
			SetZoomLevel(2);
		}
		
		private void View_Zoom_25_Click(object sender, System.EventArgs e) {
			SetZoomLevel(2.5f);
		}
		
		private void View_Zoom_3_Click(object sender, System.EventArgs e) {
			SetZoomLevel(3);
		}
		
		private void View_Zoom_4_Click(object sender, System.EventArgs e) {
			SetZoomLevel(4);
		}
		
		/// <summary>
		/// The dialog starts with the current zoom; an empty box is ignored, and any other value
		/// still passes through SetZoomLevel's clamping.
		/// </summary>
		private void View_Zoom_Custom_Click(object sender, System.EventArgs e) {
			frmCustomZoom zoomForm = new frmCustomZoom();
			zoomForm.zoomBox.Text = string.Format("{0}", tMap.zoomLevel);
			if(zoomForm.ShowDialog(this) == DialogResult.OK && zoomForm.zoomBox.Text != "")
				SetZoomLevel((float)zoomForm.zoomBox.DecimalValue);
		}
		
		private void View_Grid_Click(object sender, System.EventArgs e) {
			ToggleGrid();
			this.DrawPanel.Invalidate();
			UpdateInfoPanel();
		} // View_Grid_Click
		
		/// <summary>
		/// Menu-driven toggle: the menu check mark is the source of truth, and the new state is
		/// always saved.
		/// </summary>
		private void ToggleGrid()
		{
			View_Grid.Checked = !View_Grid.Checked;
			bShowGrid = View_Grid.Checked;
			settingsSaver.MainSettings[0].ShowGrid = bShowGrid;
			SaveSettings();
		}
		
		/// <summary>
		/// Sets the grid to a given state, used at startup, and writes settings only when the value
		/// differs from the saved one.
		/// </summary>
		private void ToggleGrid(bool newValue)
		{
			View_Grid.Checked = newValue;
			bShowGrid = View_Grid.Checked;
			if(settingsSaver.MainSettings[0].ShowGrid != bShowGrid)
			{
				settingsSaver.MainSettings[0].ShowGrid = bShowGrid;
				SaveSettings();
			}
		} // ToggleGrid
		
		/// <summary>
		/// The scroll positions are mirrored onto the map as well as read directly by the paint and
		/// mouse code.
		/// </summary>
		private void hScrollBar1_ValueChanged(object sender, System.EventArgs e) {
			tMap.ScrollX = hScrollBar1.Value;
			DrawPanel.Invalidate();
			
		}

		private void vScrollBar1_ValueChanged(object sender, System.EventArgs e) {
			tMap.ScrollY = vScrollBar1.Value;
			DrawPanel.Invalidate();
		}

		private void frmMain_Resize(object sender, System.EventArgs e) {
			UpdateScrollbars();
		}


		/// <summary>
		/// Toolbar buttons either forward to the matching menu handlers or select a tool by number.
		/// </summary>
		private void mainToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			if(e.Button == Tool_New){
				File_New_Click(sender, e);
			}
			else if(e.Button == Tool_Open){
				File_Open_Click(sender, e);
			}
			else if(e.Button == Tool_Save){
				File_SaveB_Click(sender, e);
			}
			else if(e.Button == Tool_Undo){
				Edit_Undo_Click(sender, e);
			}
			else if(e.Button == Tool_Redo){
				Edit_Redo_Click(sender, e);
			}
			else if(e.Button == Tool_Select){
				switchTool(0);
			}
			else if(e.Button == Tool_Pencil){
				switchTool(1);
			}
			else if(e.Button == Tool_Brush){
				switchTool(2);
			}
			else if(e.Button == Tool_Fill){
				switchTool(3);
			}
			else if(e.Button == toolWater){
				switchTool(4);
			}
			
			UpdateChanged();
		}

		/// <summary>
		/// The map is resized around the anchor chosen in the dialog, then an undo level is pushed
		/// so the resize can be undone.
		/// </summary>
		private void Edit_Resize_Click(object sender, System.EventArgs e) {
			frmResize mySize = new frmResize();
			
			mySize.startXSize = tMap.XSize;
			mySize.startYSize = tMap.YSize;
			
			if(mySize.ShowDialog() == DialogResult.OK){
				tMap.Resize(mySize.newXSize, mySize.newYSize, mySize.AnchorPosition);
				
				AddUndo();
				UpdateScrollbars();
				this.DrawPanel.Invalidate();
			}
		}

		/// <summary>
		/// Shown without a dialog loop, so the editor stays usable while it is open.
		/// </summary>
		private void Help_About_Click(object sender, System.EventArgs e) {
			frmAbout aboutForm = new frmAbout();
			aboutForm.Show();
		}

		private void Edit_Undo_Click(object sender, System.EventArgs e) {
			if(TileMap.numUndos > 0){
				// Undo history is static on TileMap, and tMap is replaced by a new map built from
				// the returned state. Title, author and zoom stay as the editor shows them.
				tMap = new TileMap(TileMap.Undo());
				tMap.mapTitle = TitleBox.Text;
				tMap.mapAuthor = AuthorBox.Text;
				SetZoomLevel(settingsSaver.MainSettings[0].ZoomLevel);
				UpdateTileCountBox();
			}
			
			DrawPanel.Invalidate();
			UpdateUndoRedo();
		}
		
		/// <summary>
		/// Redo is possible while the position is below the history count, and rebuilds tMap from
		/// the returned state the same way Undo does.
		/// </summary>
		private void Edit_Redo_Click(object sender, System.EventArgs e) {
			if(TileMap.currentUndo < TileMap.numUndos){
				tMap = new TileMap(TileMap.Redo());
				tMap.mapTitle = TitleBox.Text;
				tMap.mapAuthor = AuthorBox.Text;
				SetZoomLevel(settingsSaver.MainSettings[0].ZoomLevel);
				UpdateTileCountBox();
			}
			
			DrawPanel.Invalidate();
			UpdateUndoRedo();
		}
		
		/// <summary>
		/// Tile counts are refreshed before the level is pushed, so the count box always matches
		/// the map just recorded.
		/// </summary>
		private void AddUndo() {
			UpdateTileCountBox();
			
			TileMap.AddUndoLevel(tMap);
			UpdateUndoRedo();
			
			
		}

		/// <summary>
		/// One line per tile type, "name: count", with "!" added when the count goes over the
		/// type's maxNum; a maxNum of 0 means no limit. A type with maxNum 1 used twice shows
		/// "name: 2!".
		/// </summary>
		private void UpdateTileCountBox()
		{
			tMap.UpdateTileCount();
			string countStr = "";
			for(byte i = 1; i < tileDefs.NumTileTypes + 1; i++)
			{
				countStr = string.Format("{0}{1}: {2}{3}\r\n", countStr, tileDefs.GetTile((byte)(i-1)).tileName, tMap.tileCounts[i-1], (tMap.tileCounts[i-1] <= tileDefs.GetTile((byte)(i-1)).maxNum || tileDefs.GetTile((byte)(i-1)).maxNum == 0) ? "" : "!");
			}
			
			countBox.Text = countStr;
		}

		/// <summary>
		/// Redo is enabled whenever the history position is not at its end, and Undo whenever the
		/// position is above 0.
		/// </summary>
		private void UpdateUndoRedo()
		{
			Edit_Redo.Enabled = (!(TileMap.currentUndo == TileMap.numUndos));
			Tool_Redo.Enabled = Edit_Redo.Enabled;
			
			Edit_Undo.Enabled = (TileMap.currentUndo > 0);
			Tool_Undo.Enabled = Edit_Undo.Enabled;
		}
		
		private void SaveSettings()
		{
			settingsSaver.WriteXml("settings.xml");
		}

		/// <summary>
		/// Sets the active tool, saves it as PreviousTool when it differs from the stored one, and
		/// pushes exactly the matching toolbar button. A request for tool 0 returns at once,
		/// leaving the tool and buttons unchanged.
		/// </summary>
		private void switchTool(int newTool)
		{
			if(newTool == 0)
				return;
			
			currentTool = newTool;
			
			if(settingsSaver.MainSettings[0].PreviousTool != newTool)
			{
				settingsSaver.MainSettings[0].PreviousTool = newTool;
				SaveSettings();
			}
			
			switch(currentTool){
				case 0:
					Tool_Select.Pushed = true;
					Tool_Pencil.Pushed = false;
					Tool_Brush.Pushed = false;
					Tool_Fill.Pushed = false;
					toolWater.Pushed = false;
					break;
				case 1:
					Tool_Select.Pushed = false;
					Tool_Pencil.Pushed = true;
					Tool_Brush.Pushed = false;
					Tool_Fill.Pushed = false;
					toolWater.Pushed = false;
					break;
				case 2:
					Tool_Select.Pushed = false;
					Tool_Pencil.Pushed = false;
					Tool_Brush.Pushed = true;
					Tool_Fill.Pushed = false;
					toolWater.Pushed = false;
					break;
				case 3:
					Tool_Select.Pushed = false;
					Tool_Pencil.Pushed = false;
					Tool_Brush.Pushed = false;
					Tool_Fill.Pushed = true;
					toolWater.Pushed = false;
					break;
				case 4:
					Tool_Select.Pushed = false;
					Tool_Pencil.Pushed = false;
					Tool_Brush.Pushed = false;
					Tool_Fill.Pushed = false;
					toolWater.Pushed = true;
					break;
			}
		}

		/// <summary>
		/// Every edit to the title marks the map unsaved.
		/// </summary>
		private void TitleBox_TextChanged(object sender, System.EventArgs e) {
			tMap.mapTitle = TitleBox.Text;
			tMap.changed = true;
			UpdateChanged();
		}

		/// <summary>
		/// The author name is also kept as a preference, so the next new map starts with it.
		/// </summary>
		private void AuthorBox_TextChanged(object sender, System.EventArgs e) {
			
			tMap.mapAuthor = AuthorBox.Text;
			if(settingsSaver.MainSettings[0].AuthorName != AuthorBox.Text)
			{
				settingsSaver.MainSettings[0].AuthorName = AuthorBox.Text;
				SaveSettings();
			}
			
			tMap.changed = true;
			UpdateChanged();
		}

		/// <summary>
		/// Asks before opening; only the first dropped path is used, and DragEnter accepts only
		/// single-file drops.
		/// </summary>
		private void DrawPanel_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			String fileStr = "Open ";
			fileStr = fileStr + ((String[])(e.Data.GetData(DataFormats.FileDrop)))[0] + "?";

			if(MessageBox.Show(fileStr, "Open File?", MessageBoxButtons.YesNo, MessageBoxIcon.Question,  MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				LoadMap(((String[])(e.Data.GetData(DataFormats.FileDrop)))[0]);
			}
		}

		/// <summary>
		/// The form sees keys first, since KeyPreview is set. Ctrl+PageUp/PageDown steps the
		/// secondary tile and plain PageUp/PageDown the primary one, kept within 0..NumTileTypes-1.
		/// </summary>
		private void frmMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if(e.Control && e.KeyCode == Keys.PageDown){
				if(drawTile2 < tileDefs.NumTileTypes - 1){
					drawTile2++;
				}
			}
			else if(e.Control && e.KeyCode == Keys.PageUp){
				if(drawTile2 > 0){
					drawTile2--;
				}
			}
			else if(e.KeyCode == Keys.PageDown){
				if(drawTile < tileDefs.NumTileTypes - 1){
					drawTile++;
				}
			}
			else if(e.KeyCode == Keys.PageUp){
				if(drawTile > 0){
					drawTile--;
				}
			}
			
			TilePanel.Invalidate();
			// Arrow keys scroll the map one tile, and tool hotkeys work, unless the title or
			// author box has focus.
			if(!TitleBox.Focused && !AuthorBox.Focused){
				if(e.KeyCode == Keys.Up){
					if(vScrollBar1.Value > vScrollBar1.Minimum){
						vScrollBar1.Value--;
					}
					else
					{
						MessageBeep((uint)BeepTypes.Ok);
					}
				}
				
				if(e.KeyCode == Keys.Down && vScrollBar1.Value < vScrollBar1.Maximum){
					vScrollBar1.Value++;
				}
				
				
				if(e.KeyCode == Keys.Left && hScrollBar1.Value > hScrollBar1.Minimum){
					hScrollBar1.Value--;
				}
				if(e.KeyCode == Keys.Right && hScrollBar1.Value < hScrollBar1.Maximum){
					hScrollBar1.Value++;
				}
				
				// Tools
				
				if(e.KeyCode == Keys.M && currentTool != 0){
					// The time and previous tool are recorded so frmMain_KeyUp can tell a tap from
					// a held key.
					lastToolSwitch = Environment.TickCount;
					lastTool = currentTool;
					switchTool(0);
				}
				
				if(e.KeyCode == Keys.P && currentTool != 1){
					lastToolSwitch = Environment.TickCount;
					lastTool = currentTool;
					switchTool(1);
				}
				
				if(e.KeyCode == Keys.B && currentTool != 2){
					lastToolSwitch = Environment.TickCount;
					lastTool = currentTool;
					switchTool(2);
				}
				
				if(e.KeyCode == Keys.F && currentTool != 3){
					lastToolSwitch = Environment.TickCount;
					lastTool = currentTool;
					switchTool(3);
				}
			}
		}

		/// <summary>
		/// Focus handed back to DrawPanel so keyboard handling that checks DrawPanel.Focused keeps
		/// working.
		/// </summary>
		private void tileScrollBar_Enter(object sender, System.EventArgs e) {
			DrawPanel.Focus();
		}

		/// <summary>
		/// Default preferences: the MainSettings row first, since the LastMapSize row (40 x 20)
		/// links to it, plus one MRUList row for recent-file entries to attach to.
		/// </summary>
		private void CreateSettings()
		{
				settingsSaver = new Settings();
				settingsSaver.MainSettings.AddMainSettingsRow("", 1, true, 1, ".\\Levels\\");
				settingsSaver.LastMapSize.AddLastMapSizeRow(40, 20, settingsSaver.MainSettings[0]);
				settingsSaver.MRUList.AddMRUListRow();
				
				SaveSettings();
		}

		private void DrawPanel_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
			if(e.Data.GetDataPresent(DataFormats.FileDrop, false)){
				if(((String[])(e.Data.GetData(DataFormats.FileDrop))).Length == 1){
					e.Effect = DragDropEffects.Scroll | DragDropEffects.Move | DragDropEffects.Copy;
				}
			}
		}
		
		/// <summary>
		/// Takes out every recent-file item, then inserts each at the hidden placeholder's current
		/// index. The placeholder moves down after each insert, so items appear in slot order,
		/// newest first, and dropped entries never linger.
		/// </summary>
		private void FileMenu_Popup(object sender, System.EventArgs e) {
			foreach(MenuItem mi in MRUMenuItems){
				if(mi != null && FileMenu.MenuItems.Contains(mi)){
					FileMenu.MenuItems.Remove(mi);
				}
			}
			
			foreach(MenuItem mi in MRUMenuItems){
				if(mi != null){
					FileMenu.MenuItems.Add(MRUPlaceHolder.Index, mi);
				}
			}
			
			
		}
		
		private void MRU_Item_Click(object sender, System.EventArgs e) {
			MenuItem tempItem = (MenuItem)sender;
			LoadMap(tempItem.Text);
		}
		
		/// <summary>
		/// Builds the slot array from the saved entries in stored order, each wired to
		/// MRU_Item_Click.
		/// </summary>
		private void LoadMRU()
		{
			MRUMenuItems = new MenuItem[10];
			int curItem = 0;
			foreach(RalvoVo.Settings.MRUEntryRow mRow in settingsSaver.MRUEntry)
			{
				/// MRU Stuff
				MRUMenuItems[curItem] = new MenuItem(mRow.Path);
				MRUMenuItems[curItem++].Click += new System.EventHandler(MRU_Item_Click);

			}
		}
		
		private void tileScrollBar_ValueChanged(object sender, System.EventArgs e) {
			TilePanel.Invalidate();
		}

		/// <summary>
		/// A hotkey held more than 250 ms acts as a temporary tool and returns to the previous one
		/// on release; a shorter tap keeps the new tool. Holding P for 600 ms while Fill is active
		/// returns to Fill when P is let go.
		/// </summary>
		private void frmMain_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if(DrawPanel.Focused){
				if((Environment.TickCount - lastToolSwitch) > 250
					&& lastTool != currentTool){
					switchTool(lastTool);
				}
				else lastTool = currentTool;
				// Move Selection
				if(e.KeyCode == Keys.Q){
					tempSelect.Move(1, 0, true);
				}
			}
			
		}
		bool ToggleAnts = false;
		/// <summary>
		/// On each tick the flag flips and the map repaints.
		/// </summary>
		private void antTimer_Tick(object sender, System.EventArgs e) {
			ToggleAnts = !ToggleAnts;
			DrawPanel.Invalidate();
		}

		private void mainToolBar_Enter(object sender, System.EventArgs e) {
			DrawPanel.Focus();
		}

		/// <summary>
		/// Deselecting builds a fresh empty Selection over the current map.
		/// </summary>
		private void Edit_DeSelect_Click(object sender, System.EventArgs e) {
			tempSelect = null;
			tempSelect = new Selection(tMap, tileDefs);
		}

		private void Edit_Invert_Click(object sender, System.EventArgs e) {
			tempSelect.Invert();
		}

		/// <summary>
		/// The value is capped at Int16.MaxValue before the cast so it fits the map's short par
		/// time; clearing the box also writes a value here.
		/// </summary>
		private void parTimeBox_TextChanged(object sender, System.EventArgs e) {
			tMap.ParTime = (short)Math.Min(parTimeBox.IntValue, Int16.MaxValue);

			tMap.changed = true;
			UpdateChanged();
		}

		/// <summary>
		/// Offers the current file name as the default. After saving, the map's file name as it
		/// then stands is added to the recent files.
		/// </summary>
		private void File_SaveAs_Click(object sender, System.EventArgs e) {
			SaveFileDialog saveDialog = new SaveFileDialog();
			saveDialog.Filter = "Binary Map File(*.ram)|*.ram";
			
			disableClicks = true;
			saveDialog.FileName = tMap.fileName;
			if(saveDialog.ShowDialog() == DialogResult.OK)
			{
				tMap.SaveMapB(saveDialog.FileName);
				AddNewMRU(tMap.fileName);
			}
			UpdateChanged();
		}
		
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if(tMap.changed){
				// Choosing Yes always goes through the Save As dialog. Cancel, or a Save As that is
				// cancelled or fails, keeps the window open.
				DialogResult decision = MessageBox.Show("Save changes before closing?", "Really Close?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if(decision == DialogResult.Yes){
					File_SaveAs_Click(sender, e);
					e.Cancel = tMap.changed;
				}
				else if(decision == DialogResult.Cancel){
					e.Cancel = true;
				}
			}
		}
	}
}
