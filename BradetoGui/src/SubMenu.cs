/*
 * Component that attaches to either a menu item's drop-down or a context menu, never both, and
 * lets subclasses fill and refresh it. Setting a parent unhooks the previous parent's opening
 * event, hooks the new one, and calls OnBuildMenu. Each later opening then calls OnRedraw. Add
 * puts items into whichever parent is set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Bradeto.Gui
{
	public class SubMenu : Component
	{
		ToolStripMenuItem _ParentItem;
		ContextMenuStrip _ParentMenu;

		protected void Add(ToolStripItem aItem)
		{
			// The menu item is used first; if neither parent is set, the item is not added
			// anywhere.
			if (_ParentItem != null)
			{
				_ParentItem.DropDownItems.Add(aItem);
			}
			else if (_ParentMenu != null)
			{
				_ParentMenu.Items.Add(aItem);
			}
		}


		public ToolStripMenuItem ParentItem
		{
			get { return _ParentItem; }

			set
			{
				if (_ParentItem != value)
				{
					// The previous parent no longer calls DoRedraw.
					if (_ParentItem != null)
						_ParentItem.DropDownOpening -= new EventHandler(_ParentItem_DropDownOpening);
					_ParentItem = value;

					if (_ParentItem != null)
					{
						// The context menu is detached so that only one opening event triggers
						// redraws.
						if (_ParentMenu != null)
							_ParentMenu.Opening -= new CancelEventHandler(_ParentMenu_Opening);
						_ParentMenu = null;

						_ParentItem.DropDownOpening += new EventHandler(_ParentItem_DropDownOpening);
					}

					DoBuildMenu();
				}
			}
		}

		public ContextMenuStrip ParentMenu
		{
			get
			{
				return _ParentMenu;
			}

			set
			{
				if (_ParentMenu != value)
				{
					if (_ParentMenu != null)
						_ParentMenu.Opening -= new CancelEventHandler(_ParentMenu_Opening);
					_ParentMenu = value;

					if (_ParentMenu != null)
					{
						if (_ParentItem != null)
							_ParentItem.DropDownOpening -= new EventHandler(_ParentItem_DropDownOpening);
						_ParentItem = null;
						_ParentMenu.Opening += new CancelEventHandler(_ParentMenu_Opening);
					}

					DoBuildMenu();
				}
			}
		}

		protected void DoBuildMenu()
		{
			// Skipped in the designer and when no parent is set, so clearing a parent does not
			// rebuild the menu.
			if (!DesignMode && (_ParentMenu != null || _ParentItem != null))
			{
				OnBuildMenu(EventArgs.Empty);
			}
		}

		protected virtual void OnBuildMenu(EventArgs e)
		{
		}

		void _ParentItem_DropDownOpening(object sender, EventArgs e)
		{
			DoRedraw();
		}

		void _ParentMenu_Opening(object sender, CancelEventArgs e)
		{
			DoRedraw();
		}

		protected void DoRedraw()
		{
			OnRedraw(EventArgs.Empty);
		}

		protected virtual void OnRedraw(EventArgs e)
		{
		}
	}
}
