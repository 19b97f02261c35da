/*
 * Carries the index of the selected page for page selection events.
 */
using System;
using System.Windows.Forms;
using GaldaVel.SData;

namespace GaldaVel.Client.Controls
{
	public class PageSelectectedEventArgs : EventArgs
	{
		public int Index { get; set; }
	}
}
