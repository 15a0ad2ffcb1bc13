/*
 * Holds one tile definition: its name, flags, character, counts and up to five graphics. The
 * constructor records which border graphics exist as flags in AvailableBorders, and GetBitmap uses
 * those flags to choose which bitmap to draw for a requested border combination.
 */
using System.Drawing;

namespace RalvoVo
{
	/// <summary>
	/// Summary description for TileType.
	/// </summary>
	public class TileType
	{
		/// <summary>
		/// Name for the tile
		/// </summary>
		public string tileName;

		TileGraphic normalTile;
		TileGraphic TopTile;
		TileGraphic BottomTile;
		TileGraphic LeftTile;
		TileGraphic RightTile;
		/// <summary>
		/// Is the tile blocking
		/// </summary>
    public bool Blocking;
		public byte tileNumber;
		public char tileChar;
		public byte maxNum;
		public string Description;

        /// <summary>
        /// The values are distinct bits, so several borders can be combined with | and tested with
        /// &amp;.
        /// </summary>
        public enum BorderTypes { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8 }
		public BorderTypes AvailableBorders;

		public TileType(string tileName, TileGraphic normalTile, TileGraphic TopTile, TileGraphic BottomTile, TileGraphic LeftTile, TileGraphic RightTile, bool Blocking, byte tileNumber, char tileChar, byte maxNum, string Description)
		{
			this.tileNumber = tileNumber;
			this.tileName   = tileName;
			this.tileChar   = tileChar;

			this.normalTile = normalTile;
			this.TopTile    = TopTile;
			this.RightTile  = RightTile;
			this.LeftTile   = LeftTile;
			this.BottomTile = BottomTile;

			this.Blocking = Blocking;
			this.maxNum   = maxNum;
			this.Description = Description;

			// Each non-null border graphic sets its bit, so a tile with only Top and Left graphics
			// gets Top|Left, which is 5.
			AvailableBorders = BorderTypes.None;
			if (TopTile != null)
				AvailableBorders |= BorderTypes.Top;
			if (BottomTile != null)
				AvailableBorders |= BorderTypes.Bottom;
			if (RightTile != null)
				AvailableBorders |= BorderTypes.Right;
			if (LeftTile != null)
				AvailableBorders |= BorderTypes.Left;
		}
		public Bitmap GetBitmap(BorderTypes BorderStatus) {
			// Check if Normal Tile
			if (AvailableBorders == BorderTypes.None) {
				return normalTile == null ? null : normalTile.theBitmap;
			}
			// Borders are tried in the order Top, Bottom, Left, Right, so a request for Top|Left
			// with both graphics present returns TopTile.
			if (((BorderStatus & BorderTypes.Top) == BorderTypes.Top) && (TopTile != null)) {
				return TopTile.theBitmap;
			}
			if (((BorderStatus & BorderTypes.Bottom) == BorderTypes.Bottom) && (BottomTile != null)) {
				return BottomTile.theBitmap;
			}
			if (((BorderStatus & BorderTypes.Left) == BorderTypes.Left) && (LeftTile != null)) {
				return LeftTile.theBitmap;
			}
			if (((BorderStatus & BorderTypes.Right) == BorderTypes.Right) && (RightTile != null)) {
				return RightTile.theBitmap;
			}
			// Reached when none of the requested borders has a graphic; this is null if there is
			// no normal graphic either.
			return normalTile == null ? null : normalTile.theBitmap;
		}
	}
}
