using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace Bradeto.Gui
{
	/// <summary>
	/// Wraps a window's system menu handle; custom entries get ids from 0x100 upward and are
	/// dispatched through Intercept.
	/// </summary>
	public class SystemMenu
	{
		[DllImport("USER32",EntryPoint="GetSystemMenu",ExactSpelling=true,CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern IntPtr apiGetSystemMenu(IntPtr WindowHandle,int bReset);
		[DllImport("USER32",EntryPoint="AppendMenuW",ExactSpelling=true,CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern int apiAppendMenu(IntPtr MenuHandle,int Flags,int NewID,string Item);
		[DllImport("USER32",EntryPoint="InsertMenuW",ExactSpelling=true,CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern int apiInsertMenu(IntPtr hMenu,int Position,int Flags,int NewId,string Item);

		private IntPtr _MenuHandle = IntPtr.Zero;
		private int _NextId = 0x100;
		private Dictionary<int, SystemMenuItem> _Handlers = new Dictionary<int, SystemMenuItem>();

		public SystemMenu(IntPtr aHandle)
		{
			// A zero handle means the window has no system menu, so construction fails instead of
			// holding an unusable handle.
			if (aHandle==IntPtr.Zero) throw new NoSystemMenuException();
			_MenuHandle = aHandle;
		}

		public SystemMenu(Form aForm) : this(apiGetSystemMenu(aForm.Handle,0))
		{
		}

		/// <summary>
		/// Call from the owning form's WndProc; returns true only when the command id belongs to an
		/// entry added by Append.
		/// </summary>
		public bool Intercept(ref Message aMsg)
		{
			int lId;
			if (aMsg.Msg!=0x112) return false; //WM_SYSCOMMAND
			// The id is compared as a whole word, so entries with ids ending in 0-F, which share
			// the top 12 bits, stay distinct.
			lId = (int)aMsg.WParam;
			if (!_Handlers.ContainsKey(lId)) return false;
			_Handlers[lId].DoClick();
			return true;
		}

		public SystemMenuItem Append(string aText)
		{
			int lId;
			SystemMenuItem lItem;
			// Ids grow by one per call and are never reused, e.g. the third Append gets 0x102;
			// they stay below 0xF000 until about 61,000 entries.
			lId = _NextId++;
			lItem = new SystemMenuItem();
			// Registered before the native append, and taken out of the dispatch table again when
			// the append fails.
			_Handlers.Add(lId, lItem);
			if (!this.AppendMenu(lId, aText)) _Handlers.Remove(lId);
			return lItem;
		}

		public bool InsertSeparator(int Pos)
		{
			// Separators carry id 0 and empty text; id 0 is never handed out by Append, so
			// Intercept ignores it.
			return (this.InsertMenu(Pos,ItemFlags.mfSeparator | ItemFlags.mfByPosition,0,""));
		}


		public bool InsertMenu(int Pos,int ID,string Item)
		{
			return InsertMenu(Pos,ItemFlags.mfByPosition,ID,Item);
		}

		public bool InsertMenu(int Pos,ItemFlags Flags,int ID,string Item)
			// ID is id, position determines where to put it (zero based)
			// Item is text of menu
			// Flags determines if it is a horizontal line or a menu item
			// Returns TRUE if it worked.
		{
			return (apiInsertMenu(this._MenuHandle, Pos, (int)Flags, ID, Item)!=0);
		}

		public bool AppendSeparator()
		{
			return (this.AppendMenu(0,"",ItemFlags.mfSeparator));
		}

		public bool AppendMenu(int ID,string Item)
			// Default flags is mfString
		{
			// mfUnchecked and mfString are both 0, so this appends a plain text entry.
			return (this.AppendMenu(ID,Item,ItemFlags.mfUnchecked));
		}

		public bool AppendMenu(int ID,string Item,ItemFlags Flags)
			// ID is id
			// Item is text of menu
			// Flags determines if it is a horizontal line or a menu item
			// Returns TRUE if it worked.
		{
			return (apiAppendMenu(this._MenuHandle, (int)Flags, ID, Item)!=0);
		}

		public static void ResetSystemMenu(Form aForm)
		{
			// Passing 1 as bReset restores the default system menu, dropping every appended entry;
			// the ids in existing SystemMenu objects are then stale.
			apiGetSystemMenu(aForm.Handle, 1);
		}

		public static bool VerifyItemID(int ID)
			// 0xF000 is a special resource ID with system meaning
			// Values of ids must be between zero and this resource id, we test for that here.
		{
			// Both bounds are exclusive, so 0 and 0xF000 are rejected.
			return (ID<0xF000 && ID >0);
		}
	}
}
