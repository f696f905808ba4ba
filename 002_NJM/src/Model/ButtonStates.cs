/*
 * Bit flags combine: Awaiting | Next gives 0x03, and None means no bit set.
 */
using System;

namespace NJM.Model{
	[Flags]
	public enum ButtonStates {
		None = 0x00,
		Awaiting = 0x01,
		Next = 0x02,
		Playing = 0x04,
	}
}
