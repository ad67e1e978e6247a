/*
 * Event arguments holding one settable integer, NewValue, for handlers to read.
 */
using System;

namespace RendaRen.SegmentedControlumuz
{
	public class ValueChangedEventArgs : EventArgs
    {
		public int NewValue { get; set; }
    }
}
