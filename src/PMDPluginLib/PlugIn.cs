/*
 * Base control for plug-ins. A host sets SetMenu and StatusPanel, and the plug-in sets its Caption
 * and MenuItems. Whenever the control shows or hides, OnVisibleChanged hands the menu items to
 * SetMenu, with true to install them or false to remove them. The control also watches its current
 * parent and replays OnVisibleChanged when that parent hides, so the menu still comes off.
 */
using System;
using System.Windows.Forms;
using Miteno.UI.Menus;

namespace Miteno.Common.PluginLib
{
	public class PlugIn : System.Windows.Forms.UserControl
	{
		protected string _Caption  = "PlugIn";
		public SetMenuDelegate SetMenu;
		private System.Windows.Forms.StatusBarPanel _StatusPanel;
	
		public event ClickDelegate Clicked;
		protected void DoClick(EventArgs e)
		{
			if (Clicked != null)
				Clicked(this,e);
		}

		public string Caption 
		{
			get { return _Caption;}
			set {_Caption = value;}
		}

		private Miteno.UI.Menus.MenuCommand[] _MenuItems;
		public Miteno.UI.Menus.MenuCommand[] MenuItems 
		{ 
			get { return _MenuItems; }
			set { _MenuItems = value; }
		}

		public System.Windows.Forms.StatusBarPanel StatusPanel 
		{ 
			get { return _StatusPanel; }
			set { _StatusPanel = value; }
		}

		/// <summary>
		/// While the host has given no panel, the text goes nowhere.
		/// </summary>
		protected void ShowStatus(string Text) 
		{
			if (_StatusPanel != null) 
				_StatusPanel.Text = Text;
		}
		
		public override string ToString()
		{
			return _Caption;
		}
 
		public virtual void TestFunction()
		{
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			// Nothing is installed or removed until both the host's delegate and the menu items
			// are set.
			if (SetMenu != null && _MenuItems != null)
				SetMenu(Visible, _MenuItems);
			base.OnVisibleChanged (e);
		}

		private Control _Parent;
		protected override void OnParentChanged(EventArgs e)
		{
			// Mono does not tell a control that its parent was hidden: follow the parent as well, and leave the one before
			if (_Parent != null)
				_Parent.VisibleChanged -= new EventHandler(Parent_VisibleChanged);
			_Parent = Parent;
			if (Parent != null)
				Parent.VisibleChanged += new EventHandler(Parent_VisibleChanged);
			base.OnParentChanged (e);
		}

		private void Parent_VisibleChanged(object sender, EventArgs e)
		{
			// Only hiding is passed on; in WinForms a child under a hidden parent reads Visible as
			// false, so SetMenu receives false.
			if (!((Control)sender).Visible)
				OnVisibleChanged(e);
		}

		/// <summary>
		/// Both overrides are empty and skip the base call, so the Enter and Leave events are not
		/// raised for a plug-in.
		/// </summary>
		protected override void OnEnter( EventArgs e)
		{
		}

		protected override void  OnLeave( EventArgs e)
		{
		}
	}

	public delegate void ClickDelegate(object sender, EventArgs e);
	public delegate void SetMenuDelegate(bool Install, MenuCommand[] MenuItems);
}
