/*
 * Bit flags for days of the week; Weekdays, Weekends and Daily are the single-day bits ORed
 * together.
 */
using System;

namespace TraitTool
{
	[Flags]
	internal enum ScheduleDays
	{
		Sunday		= 0x0001,
		Monday		= 0x0002,
		Tuesday		= 0x0004,
		Wednesday	= 0x0008,
		Thursday	= 0x0010,
		Friday		= 0x0020,
		Saturday	= 0x0040,

		
		Weekdays	= 0x003E,
		Weekends	= 0x0041,
		Daily		= 0x007F
	}
}
