using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NUnit.Framework;

namespace RalvoVo.Tests
{
	/// <summary>
	/// Starts the editor in a working folder of its own, and reaches the handlers and fields that
	/// its menus, buttons, keys and mouse reach.
	/// </summary>
	public class Harness
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		/// <summary>
		/// Makes a new working folder that holds the shipped TileDefs.txt and Tiles.png.
		/// </summary>
		public static void NewFolder()
		{
			string bin = Path.GetDirectoryName(typeof(frmMain).Assembly.Location);
			string folder = Path.Combine(Path.GetTempPath(), "ralvovo-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.Copy(Path.Combine(bin, "TileDefs.txt"), Path.Combine(folder, "TileDefs.txt"));
			File.Copy(Path.Combine(bin, "Tiles.png"), Path.Combine(folder, "Tiles.png"));
			Environment.CurrentDirectory = folder;
		}

		public static frmMain Start()
		{
			frmMain editor = new frmMain();
			editor.Show();
			Application.DoEvents();
			return editor;
		}

		public static void Stop(frmMain editor)
		{
			Map(editor).changed = false;
			editor.Dispose();
		}

		public static object Get(object o, string name)
		{
			return o.GetType().GetField(name, Members).GetValue(o);
		}

		public static T Get<T>(object o, string name)
		{
			return (T)Get(o, name);
		}

		public static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethod(name, Members).Invoke(o, args);
		}

		/// <summary>
		/// Calls a handler that takes (sender, EventArgs), as a menu item or button does.
		/// </summary>
		public static void Click(object form, string handler)
		{
			Call(form, handler, form, EventArgs.Empty);
		}

		public static TileMap Map(frmMain editor)
		{
			return Get<TileMap>(editor, "tMap");
		}

		public static void Key(object form, string handler, Keys keys)
		{
			Call(form, handler, form, new KeyEventArgs(keys));
		}

		/// <summary>
		/// Sends a mouse event to a handler of the editor, at a pixel of its panel.
		/// </summary>
		public static void Mouse(frmMain editor, string handler, MouseButtons button, int x, int y)
		{
			Call(editor, handler, editor, new MouseEventArgs(button, 1, x, y, 0));
		}

		/// <summary>
		/// Moves the mouse over map tile (x, y) at zoom 1, with the button held.
		/// </summary>
		public static void MoveTo(frmMain editor, int x, int y, MouseButtons button)
		{
			Mouse(editor, "DrawPanel_MouseMove", button, x * 16 + 2, y * 16 + 2);
		}

		/// <summary>
		/// Paints tile (x, y) with the left button, one stroke.
		/// </summary>
		public static void Paint(frmMain editor, int x, int y)
		{
			MoveTo(editor, x, y, MouseButtons.None);
			Mouse(editor, "DrawPanel_MouseDown", MouseButtons.Left, x * 16 + 2, y * 16 + 2);
			Mouse(editor, "DrawPanel_MouseUp", MouseButtons.Left, x * 16 + 2, y * 16 + 2);
		}

		/// <summary>
		/// Runs act on the next modal dialog, once its own message loop has run a tick with it
		/// shown, so that its Load is over.
		/// </summary>
		public static void OnDialog(Action<Form> act)
		{
			Timer timer = new Timer();
			Form seen = null;
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in new ArrayList(Application.OpenForms))
				{
					if (f.Modal && f.Visible && f == seen)
					{
						timer.Stop();
						timer.Dispose();
						act(f);
						return;
					}
					if (f.Modal && f.Visible)
						seen = f;
				}
			};
			timer.Start();
		}

		/// <summary>
		/// Clicks the button of a dialog that shows the given text.
		/// </summary>
		public static void Press(Form dialog, string text)
		{
			foreach (Control c in dialog.Controls)
			{
				if (c is Button && c.Text.Replace("&", "") == text)
				{
					((Button)c).PerformClick();
					return;
				}
			}
			Assert.Fail("no button " + text);
		}

		/// <summary>
		/// The message of a message box.
		/// </summary>
		public static string MessageText(Form box)
		{
			return (string)Get(box, "msgbox_text");
		}

		[DllImport("libc")]
		static extern int dup(int fd);
		[DllImport("libc")]
		static extern int dup2(int fd, int fd2);

		/// <summary>
		/// What native code writes on standard error while act runs.
		/// </summary>
		public static string NativeStandardError(Action act)
		{
			string file = Path.GetTempFileName();
			using (FileStream fs = File.Create(file))
			{
				int saved = dup(2);
				dup2((int)fs.SafeFileHandle.DangerousGetHandle(), 2);
				try
				{
					act();
				}
				finally
				{
					dup2(saved, 2);
				}
			}
			return File.ReadAllText(file);
		}
	}
}
