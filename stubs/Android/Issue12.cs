// Stand-in for the host (Android): a RadioGroup keeps one button checked and reports each change, as Android does.
using System.Linq;
namespace Android.Widget
{
	public partial class RadioButton
	{
		public override bool Checked
		{
			get => base.Checked;
			set
			{
				if (base.Checked == value) return;
				base.Checked = value;
				if (!value) return;
				for (var p = ParentView; p != null; p = p.ParentView)
					if (p is RadioGroup g) { g.ChildChecked(this); break; }
			}
		}
	}

	public partial class RadioGroup
	{
		bool mChecking;
		internal void ChildChecked(RadioButton pButton)
		{
			if (mChecking) return;
			mChecking = true;
			foreach (var r in Walk().OfType<RadioButton>()) if (r != pButton) r.Checked = false;
			mChecking = false;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, pButton.Id));
		}
	}
}
