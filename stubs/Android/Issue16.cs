// Stand-in for the host (Android): a date picker takes the date the user turns it to ("dialog yyyy-MM-dd") and sets it.
using System;
using System.Globalization;

namespace Android.App
{
	public partial class DatePickerDialog
	{
		public override bool PressText(string text)
		{
			if (!DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return base.PressText(text);
			Date = d;
			return Press("ok");
		}
	}
}
