using System;
using System.Windows.Forms;

namespace SharedUtils
{
	class ScrollListView : ListView 
	{
		/// <summary>
		/// Win32 message numbers: 276 is 0x114, 277 is 0x115, 522 is 0x20A, 256 is 0x100.
		/// </summary>
		private const int WM_HSCROLL = 276;
		private const int WM_VSCROLL = 277;
		private const int WM_MOUSEWHEEL = 522;
		private const int KEYDOWN = 256;
		
		// raise the event
		// you can do additional processing here
		// but generally it is best for subclasses to do that
		public event EventHandler Scroll;
		protected void OnScroll()
		{
			if (Scroll != null) Scroll(this, EventArgs.Empty);
		}		

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			// Runs after base.WndProc so the list has already moved when handlers read its
			// position. Only Down and End keys count; Up, PageDown and Home raise nothing.
			if ( m.Msg == WM_MOUSEWHEEL ||
				m.Msg == WM_VSCROLL ||
				m.Msg == WM_HSCROLL ||
				(m.Msg == KEYDOWN && (
					m.WParam == (IntPtr)(int)System.Windows.Forms.Keys.Down ||
					m.WParam == (IntPtr)(int)System.Windows.Forms.Keys.End)))
			{
				OnScroll();
			}	
		}
	}
}
