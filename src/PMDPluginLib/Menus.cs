/*
 * Holds a tree of menu commands and turns it into WinForms ToolStrip items. Each MenuCommand keeps
 * its text, image choice, shortcut, click handler and child commands. CreateItem builds a new
 * ToolStripMenuItem for the command and, recursively, one for every child. MenuControl owns one
 * MenuCommandCollection and listens to its Changed event, so each AddRange or Remove on it clears
 * the bar and rebuilds every top-level item from scratch. Only the bar's own collection is
 * subscribed, so changing a sub-command's collection raises no rebuild by itself.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Miteno.UI.Menus
{
	/// <summary>
	/// A command of a menu bar: its text, image, shortcut, handler and sub-commands.
	/// </summary>
	public class MenuCommand
	{
		private string _Text;
		private ImageList _Images;
		private int _ImageIndex;
		private Shortcut _Shortcut;
		private EventHandler _Click;
		private MenuCommandCollection _MenuCommands = new MenuCommandCollection();

		public MenuCommand(string text) : this(text, null, -1, Shortcut.None, null)
		{
		}

		public MenuCommand(string text, ImageList images, int imageIndex, EventHandler click) : this(text, images, imageIndex, Shortcut.None, click)
		{
		}

		public MenuCommand(string text, ImageList images, int imageIndex, Shortcut shortcut, EventHandler click)
		{
			this._Text = text;
			this._Images = images;
			this._ImageIndex = imageIndex;
			this._Shortcut = shortcut;
			this._Click = click;
		}

		public MenuCommandCollection MenuCommands
		{
			get { return this._MenuCommands; }
		}

		internal ToolStripMenuItem CreateItem()
		{
			ToolStripMenuItem item = new ToolStripMenuItem(this._Text);
			// The image is set only when a list is given and the index lies within it, so the -1
			// that the short constructors pass leaves the item without an image.
			if (this._Images != null && this._ImageIndex >= 0 && this._ImageIndex < this._Images.Images.Count)
				item.Image = this._Images.Images[this._ImageIndex];
			// Shortcut values are Keys combinations, so the cast carries the key combination over,
			// and Shortcut.None becomes no keys.
			item.ShortcutKeys = (Keys)this._Shortcut;
			if (this._Click != null)
				item.Click += this._Click;
			foreach (MenuCommand mc in this._MenuCommands)
				item.DropDownItems.Add(mc.CreateItem());
			return item;
		}
	}

	/// <summary>
	/// The commands of a menu bar or of a drop-down; it tells its MenuControl of each change.
	/// </summary>
	public class MenuCommandCollection : CollectionBase
	{
		internal event EventHandler Changed;

		public void AddRange(MenuCommand[] commands)
		{
			this.InnerList.AddRange(commands);
			this.OnChanged();
		}

		public void Remove(MenuCommand command)
		{
			this.InnerList.Remove(command);
			this.OnChanged();
		}

		private void OnChanged()
		{
			if (this.Changed != null)
				this.Changed(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A menu bar docked at the top of a form, showing one entry per command of MenuCommands.
	/// </summary>
	public class MenuControl : MenuStrip
	{
		private MenuCommandCollection _MenuCommands = new MenuCommandCollection();

		public MenuControl()
		{
			this.Dock = DockStyle.Top;
			this._MenuCommands.Changed += new EventHandler(this.MenuCommands_Changed);
		}

		public MenuCommandCollection MenuCommands
		{
			get { return this._MenuCommands; }
		}

		private void MenuCommands_Changed(object sender, EventArgs e)
		{
			// Clearing first keeps the bar an exact copy of the collection, in its order, with
			// freshly built items that get their click handlers attached again.
			this.Items.Clear();
			foreach (MenuCommand mc in this._MenuCommands)
				this.Items.Add(mc.CreateItem());
		}
	}
}
