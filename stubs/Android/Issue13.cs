// Stand-in for the host (Android): tapping a Spinner opens its list of choices (as a dialog-mode Spinner does); a pick selects it.
using System.Linq;
namespace Android.Widget
{
	public partial class Spinner
	{
		public override bool PerformClick()
		{
			if (!Enabled || Count == 0) return false;
			new Android.App.AlertDialog.Builder(Context).SetItems(Enumerable.Range(0, Count).Select(i => RawAdapter.GetItem(i)?.ToString() ?? "").ToArray(), (s, e) => PerformSelect(e.Which)).Show();
			return true;
		}
	}
}
