// Stand-in for the host (Android): a time picker shows the time it is turned to, and takes one typed as "HH:mm" ("type timePicker 18:30").
namespace Android.Widget
{
	public partial class TimePicker
	{
		public override string State() => $"{Hour:00}:{Minute:00}";
		public void Type(string text) { var t = text.Split(':'); Hour = int.Parse(t[0]); Minute = int.Parse(t[1]); }
	}
}
