using System.Windows.Forms;

namespace RalvoVo
{
    /// <summary>
    /// Summary description for SpecialPanel.
    /// </summary>
    public class SpecialPanel : Panel
    {
        /// <summary>
        /// Physically calls protected members of the Panel :S
        /// </summary>
        public void EnableDoubleBuffering()
        {
            // Set the value of the double-buffering style bits to true.
            this.SetStyle(ControlStyles.DoubleBuffer |
               ControlStyles.UserPaint |
               ControlStyles.AllPaintingInWmPaint,
               true);

            // UpdateStyles applies the new style bits at once, so the panel repaints through the
            // double buffer.
            this.UpdateStyles();
        }

        /// <summary>
        /// Arrow keys are input for the panel, so they reach the form's KeyDown, which scrolls
        /// the map with them, instead of moving the focus to another control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
    }
}
