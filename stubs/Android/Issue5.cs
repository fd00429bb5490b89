// Stand-in for the host (Android): the phone's hand on a date picker (issue 5): "dialog yyyy-MM-dd" sets the date and presses OK.
using System;

namespace Android.App
{
	public partial class DatePickerDialog
	{
		public override bool PressText(string text)
		{
			if (!DateTime.TryParseExact(text, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var d)) return base.PressText(text);
			Date = d;
			return Press("ok");
		}
	}
}
