// Stand-in for the host (Android): what the account screens (issue 4) need of it.
using System;

namespace Android.App
{
	public partial class DatePickerDialog
	{
		/// <summary>The phone's `dialog yyyy-MM-dd`: sets the picker to that date and presses its ok button.</summary>
		public override bool PressText(string text)
		{
			if (!DateTime.TryParseExact(text, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var d)) return base.PressText(text);
			Date = d;
			return Press("ok");
		}
	}
}
