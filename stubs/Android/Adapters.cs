// Stand-in for the host's adapter views (Android.Widget): they build a row for every item so rows can be read and tapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public interface IAdapter { int Count { get; } Java.Lang.Object GetItem(int position); long GetItemId(int position); View GetView(int position, View convertView, ViewGroup parent); event EventHandler Changed; }
	public interface IListAdapter : IAdapter { }
	public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }

	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		public event EventHandler Changed;
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
		public virtual bool HasStableIds => false;
		public virtual int ViewTypeCount => 1;
		public virtual int GetItemViewType(int position) => 0;
		public virtual bool IsEmpty => Count == 0;
		public virtual void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
		public virtual void NotifyDataSetInvalidated() => NotifyDataSetChanged();
	}
	public abstract partial class BaseAdapter<T> : BaseAdapter { public abstract T this[int position] { get; } public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? (this[position] == null ? null : new Java.Lang.String(this[position].ToString())); }

	public partial class ArrayAdapter : BaseAdapter
	{
		protected readonly Context mContext;
		protected readonly int mResource;
		protected readonly List<object> mItems;
		public Context Context => mContext;
		public ArrayAdapter(Context context, int resource) : this(context, resource, new List<object>()) { }
		/// <summary>
		/// The textViewResourceId argument is dropped in this stub, while Android uses it to find
		/// the TextView inside the row layout that shows each item's text.
		/// </summary>
		public ArrayAdapter(Context context, int resource, int textViewResourceId) : this(context, resource, new List<object>()) { }
		public ArrayAdapter(Context context, int resource, IList objects) { mContext = context; mResource = resource; mItems = objects == null ? new List<object>() : objects.Cast<object>().ToList(); mSource = objects; }
		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects) : this(context, resource, objects) { }
		public ArrayAdapter(Context context, int resource, object[] objects) : this(context, resource, (IList)objects) { }
		readonly IList mSource;
		List<object> Items => mSource != null ? mSource.Cast<object>().ToList() : mItems;
		public override int Count => Items.Count;
		public override Java.Lang.Object GetItem(int position) { var o = Items[position]; return o as Java.Lang.Object ?? (o == null ? null : new Java.Lang.String(o.ToString())); }
		public object GetItemObject(int position) => Items[position];
		public override long GetItemId(int position) => position;
		/// <summary>
		/// In this stub the drop-down layout is ignored, because the body is empty; Android
		/// inflates drop-down rows from this resource.
		/// </summary>
		public void SetDropDownViewResource(int resource) { }
		public void Add(Java.Lang.Object o) { if (mSource != null) mSource.Add(o); else mItems.Add(o); NotifyDataSetChanged(); }
		public void Clear() { if (mSource != null) mSource.Clear(); else mItems.Clear(); NotifyDataSetChanged(); }
		public int GetPosition(Java.Lang.Object o) => Items.IndexOf(o);
		/// <summary>
		/// Each call here builds a fresh TextView and ignores both mResource and convertView;
		/// Android inflates the row layout given as resource and reuses convertView when it is
		/// passed.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(mContext) { Text = Items[position]?.ToString() };
		/// <summary>
		/// In this stub the string-array resource arrayRes is never read, so the adapter starts
		/// empty; Android fills it with that array's strings.
		/// </summary>
		public static ArrayAdapter CreateFromResource(Context context, int arrayRes, int layout) => new ArrayAdapter(context, layout);
	}
	public partial class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int resource) : base(context, resource, new List<T>()) { }
		public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, (IList)(objects as IList ?? objects.ToList())) { }
		public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, (IList)objects) { }
		public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, (IList)(objects as IList ?? objects.ToList())) { }
		public new T GetItem(int position) => (T)GetItemObject(position);
		public void Add(T item) => base.Add(item as Java.Lang.Object ?? new Java.Lang.String(item?.ToString()));
		public void AddAll(IEnumerable<T> items) { foreach (var i in items) Add(i); }
		public int GetPosition(T item) { for (int i = 0; i < Count; i++) if (Equals(GetItemObject(i), item)) return i; return -1; }
	}

	public abstract partial class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
	{
		public event EventHandler Changed;
		public abstract int GroupCount { get; }
		public abstract int GetChildrenCount(int groupPosition);
		public abstract Java.Lang.Object GetGroup(int groupPosition);
		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
		public abstract long GetGroupId(int groupPosition);
		public abstract long GetChildId(int groupPosition, int childPosition);
		public abstract bool HasStableIds { get; }
		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		public abstract bool IsChildSelectable(int groupPosition, int childPosition);
		public virtual void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
		public virtual void OnGroupExpanded(int groupPosition) { }
	}
	public interface IExpandableListAdapter { void OnGroupExpanded(int g); int GroupCount { get; } int GetChildrenCount(int g); View GetGroupView(int g, bool e, View c, ViewGroup p); View GetChildView(int g, int c, bool l, View cv, ViewGroup p); event EventHandler Changed; }

	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

	/// <summary>An adapter view: with an adapter set it builds a row view for every item.</summary>
	public partial class AdapterView : ViewGroup
	{
		public const int InvalidPosition = -1;
		IAdapter mAdapter;
		public AdapterView(Context context) : base(context) { }
		public AdapterView(Context context, IAttributeSet attrs) : base(context) { }
		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public event EventHandler<NothingSelectedEventArgs> NothingSelected;
		public int Count => mAdapter?.Count ?? 0;
		protected IAdapter RawAdapter
		{
			get => mAdapter;
			set { if (mAdapter != null) mAdapter.Changed -= OnChanged; mAdapter = value; if (mAdapter != null) mAdapter.Changed += OnChanged; Rebuild(); AdapterSet(); }
		}
		void OnChanged(object s, EventArgs e) => Rebuild();
		protected virtual void AdapterSet() { }
		protected virtual void Rebuild()
		{
			RemoveAllViews();
			if (mAdapter == null) return;
			for (int i = 0; i < mAdapter.Count; i++) { var v = mAdapter.GetView(i, null, this); AddView(v ?? new TextView(Context) { Text = mAdapter.GetItem(i)?.ToString() }); }
		}
		public Java.Lang.Object GetItemAtPosition(int position) => mAdapter?.GetItem(position);
		public long GetItemIdAtPosition(int position) => mAdapter?.GetItemId(position) ?? -1;
		public virtual bool PerformItemClick(View view, int position, long id) { ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id)); return true; }
		/// <summary>
		/// In this stub the id passed is the position, not the adapter's GetItemId value that
		/// Android reports.
		/// </summary>
		public bool PerformItemLongClick(int position) { ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(true, this, GetChildAt(position), position, position)); return true; }
		protected void RaiseSelected(int position) { if (position < 0) NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this)); else ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetChildAt(position), position, position)); }
		public override bool HasClickHandler => ItemClick != null || ItemSelected != null || ItemLongClick != null || base.HasClickHandler;
		public override void Describe(StringBuilder sb, int depth)
		{
			if (Visibility != ViewStates.Visible) return;
			sb.Append(new string(' ', depth * 2)).Append(IdName ?? "-").Append(' ').Append(GetType().Name).Append(": ").Append(State()).AppendLine();
			DescribeRows(sb, depth + 1);
		}
		protected virtual void DescribeRows(StringBuilder sb, int depth)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				var row = new StringBuilder();
				GetChildAt(i).Describe(row, depth + 1);
				sb.Append(new string(' ', depth * 2)).Append('#').Append(i).AppendLine(row.Length == 0 ? " " + mAdapter?.GetItem(i) : "");
				sb.Append(row);
			}
		}
		public override string State() => Count + " items";

		public partial class ItemClickEventArgs : EventArgs { public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } public ItemClickEventArgs(AdapterView p, View v, int pos, long id) { Parent = p; View = v; Position = pos; Id = id; } }
		public partial class ItemLongClickEventArgs : EventArgs { public bool Handled { get; set; } public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } public ItemLongClickEventArgs(bool h, AdapterView p, View v, int pos, long id) { Handled = h; Parent = p; View = v; Position = pos; Id = id; } }
		public partial class ItemSelectedEventArgs : EventArgs { public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; } public ItemSelectedEventArgs(AdapterView p, View v, int pos, long id) { Parent = p; View = v; Position = pos; Id = id; } }
		public partial class NothingSelectedEventArgs : EventArgs { public AdapterView Parent { get; } public NothingSelectedEventArgs(AdapterView p) { Parent = p; } }
		public interface IOnItemSelectedListener { void OnItemSelected(AdapterView parent, View view, int position, long id); void OnNothingSelected(AdapterView parent); }
		public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }
	}

	/// <summary>Spinner: the first item is selected once the UI queue runs after an adapter is set; SetSelection raises ItemSelected on a change.</summary>
	public partial class Spinner : AdapterView
	{
		int mSelected = -1;
		bool mLaidOut = true;
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context) { }
		/// <summary>
		/// The style and mode arguments are ignored in this stub, so a tap always opens a dialog
		/// list (see PerformClick), even for a dropdown-mode Spinner.
		/// </summary>
		public Spinner(Context context, IAttributeSet attrs, int style, SpinnerMode mode) : base(context) { }
		public ISpinnerAdapter Adapter { get => (ISpinnerAdapter)RawAdapter; set => RawAdapter = value; }
		protected override void Rebuild() { }
		protected override void AdapterSet()
		{
			// As Android: the selection made before the first layout (the first item, or a SetSelection) is reported once, after it.
			mSelected = Count > 0 ? 0 : -1;
			mLaidOut = false;
			var adapter = RawAdapter;
			Device.Post(() => { if (RawAdapter != adapter) return; mLaidOut = true; if (mSelected >= 0) RaiseSelected(mSelected); });
		}
		public int SelectedItemPosition => mSelected;
		/// <summary>
		/// In this stub this is the position itself, while Android returns the adapter's GetItemId
		/// for the selected position.
		/// </summary>
		public long SelectedItemId => mSelected;
		public Java.Lang.Object SelectedItem => mSelected >= 0 && mSelected < Count ? RawAdapter.GetItem(mSelected) : null;
		/// <summary>
		/// In this stub this is always null, while Android returns the view shown for the selected
		/// item.
		/// </summary>
		public View SelectedView => null;
		public void SetSelection(int position) { if (position == mSelected || position >= Count) return; mSelected = position; if (position >= 0 && mLaidOut) RaiseSelected(position); }
		public void SetSelection(int position, bool animate) => SetSelection(position);
		public void Select(int position) { mSelected = -2; SetSelection(position); }
		public void PerformSelect(int position) { mSelected = -2; SetSelection(position); }
		/// <summary>
		/// The body is empty in this stub, so unlike Android the popup background is never changed.
		/// </summary>
		public void SetPopupBackgroundResource(int id) { }
		public int DropDownWidth { get; set; }
		public void SetGravity(GravityFlags g) { }
		public string Prompt { get; set; }
		public override bool HasClickHandler => true;
		/// <summary>A tap opens the list of choices (as a dialog-mode Spinner does); a pick selects it.</summary>
		public override bool PerformClick()
		{
			if (!Enabled || Count == 0) return false;
			new Android.App.AlertDialog.Builder(Context).SetItems(Enumerable.Range(0, Count).Select(i => RawAdapter.GetItem(i)?.ToString() ?? "").ToArray(), (s, e) => PerformSelect(e.Which)).Show();
			return true;
		}
		protected override void DescribeRows(StringBuilder sb, int depth)
		{
			for (int i = 0; i < Count; i++) sb.Append(new string(' ', depth * 2)).Append(i == mSelected ? "(*) " : "( ) ").Append(i).Append(": ").AppendLine(RawAdapter.GetItem(i)?.ToString());
		}
		public override string State() => "\"" + SelectedItem + "\"";
	}
	public enum SpinnerMode { Dialog = 0, Dropdown = 1 }

	public partial class ListView : AdapterView
	{
		int mChecked = -1;
		readonly HashSet<int> mCheckedSet = new HashSet<int>();
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context) { }
		public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set => RawAdapter = value; }
		public ChoiceMode ChoiceMode { get; set; }
		public int CheckedItemPosition => mChecked;
		public int DividerHeight { get; set; }
		public Android.Graphics.Drawables.Drawable Divider { get; set; }
		public void SetItemChecked(int position, bool value) { if (value) { mChecked = position; mCheckedSet.Add(position); } else mCheckedSet.Remove(position); }
		public bool IsItemChecked(int position) => ChoiceMode == ChoiceMode.Multiple ? mCheckedSet.Contains(position) : mChecked == position;
		public override bool PerformItemClick(View view, int position, long id) { if (ChoiceMode != ChoiceMode.None) SetItemChecked(position, !(ChoiceMode == ChoiceMode.Multiple && mCheckedSet.Contains(position))); return base.PerformItemClick(view, position, id); }
		/// <summary>
		/// The body is empty in this stub, so unlike Android no row is selected or scrolled into
		/// view.
		/// </summary>
		public void SetSelection(int position) { }
		/// <summary>
		/// The body is empty in this stub, so unlike Android nothing scrolls.
		/// </summary>
		public void SmoothScrollToPosition(int position) { }
		/// <summary>
		/// In this stub this is fixed at 0, because every row is built and nothing scrolls; on
		/// Android the value changes as the list scrolls.
		/// </summary>
		public int FirstVisiblePosition => 0;
		/// <summary>
		/// Both bodies are empty in this stub, so unlike Android no header or footer row is added.
		/// </summary>
		public void AddHeaderView(View v) { } public void AddFooterView(View v) { }
		public bool StackFromBottom { get; set; }
		public Android.Widget.AbsListViewTranscriptMode TranscriptMode { get; set; }
		public override string State() => Count + " items" + (ChoiceMode != ChoiceMode.None && mChecked >= 0 ? ", checked " + mChecked : "");
	}
	public enum AbsListViewTranscriptMode { Disabled = 0, Normal = 1, AlwaysScroll = 2 }
	public partial class GridView : ListView { public GridView(Context context) : base(context) { } public GridView(Context context, IAttributeSet attrs) : base(context) { } public int NumColumns { get; set; } }

	public partial class ExpandableListView : ListView
	{
		IExpandableListAdapter mAdapter;
		readonly HashSet<int> mExpanded = new HashSet<int>();
		public ExpandableListView(Context context) : base(context) { }
		public ExpandableListView(Context context, IAttributeSet attrs) : base(context) { }
		public event EventHandler<GroupClickEventArgs> GroupClick;
		public event EventHandler<ChildClickEventArgs> ChildClick;
		public event EventHandler<GroupExpandEventArgs> GroupExpand;
		public event EventHandler<GroupCollapseEventArgs> GroupCollapse;
		public void SetAdapter(IExpandableListAdapter adapter) { if (mAdapter != null) mAdapter.Changed -= Changed; mAdapter = adapter; if (adapter != null) adapter.Changed += Changed; Build(); }
		void Changed(object s, EventArgs e) => Build();
		public IExpandableListAdapter ExpandableListAdapter => mAdapter;
		void Build()
		{
			RemoveAllViews();
			if (mAdapter == null) return;
			for (int g = 0; g < mAdapter.GroupCount; g++)
			{
				AddView(mAdapter.GetGroupView(g, mExpanded.Contains(g), null, this));
				if (mExpanded.Contains(g)) for (int c = 0; c < mAdapter.GetChildrenCount(g); c++) AddView(mAdapter.GetChildView(g, c, c == mAdapter.GetChildrenCount(g) - 1, null, this));
			}
		}
		public bool ExpandGroup(int g) { mExpanded.Add(g); mAdapter?.OnGroupExpanded(g); Build(); GroupExpand?.Invoke(this, new GroupExpandEventArgs(g)); return true; }
		public bool CollapseGroup(int g) { mExpanded.Remove(g); Build(); GroupCollapse?.Invoke(this, new GroupCollapseEventArgs(g)); return true; }
		public bool IsGroupExpanded(int g) => mExpanded.Contains(g);
		/// <summary>
		/// The body is empty in this stub, so unlike Android the group indicator drawable is never
		/// changed.
		/// </summary>
		public void SetGroupIndicator(Android.Graphics.Drawables.Drawable d) { }
		/// <summary>Taps row `index` of the shown rows: a group header toggles it, a child raises ChildClick.</summary>
		public override bool PerformItemClick(View view, int position, long id)
		{
			int row = 0;
			for (int g = 0; mAdapter != null && g < mAdapter.GroupCount; g++)
			{
				if (row++ == position) { var e = new GroupClickEventArgs(this, view, g, g); GroupClick?.Invoke(this, e); if (!e.Handled) { if (mExpanded.Contains(g)) CollapseGroup(g); else ExpandGroup(g); } return true; }
				if (mExpanded.Contains(g)) for (int c = 0; c < mAdapter.GetChildrenCount(g); c++) if (row++ == position) { ChildClick?.Invoke(this, new ChildClickEventArgs(this, view, g, c, c)); return true; }
			}
			return false;
		}
		public override string State() => (mAdapter?.GroupCount ?? 0) + " groups";
		public partial class GroupClickEventArgs : EventArgs { public bool Handled { get; set; } public ExpandableListView Parent { get; } public View ClickedView { get; } public int GroupPosition { get; } public long Id { get; } public GroupClickEventArgs(ExpandableListView p, View v, int g, long id) { Parent = p; ClickedView = v; GroupPosition = g; Id = id; } }
		public partial class ChildClickEventArgs : EventArgs { public bool Handled { get; set; } public ExpandableListView Parent { get; } public View ClickedView { get; } public int GroupPosition { get; } public int ChildPosition { get; } public long Id { get; } public ChildClickEventArgs(ExpandableListView p, View v, int g, int c, long id) { Parent = p; ClickedView = v; GroupPosition = g; ChildPosition = c; Id = id; } }
		public partial class GroupExpandEventArgs : EventArgs { public int GroupPosition { get; } public GroupExpandEventArgs(int g) { GroupPosition = g; } }
		public partial class GroupCollapseEventArgs : EventArgs { public int GroupPosition { get; } public GroupCollapseEventArgs(int g) { GroupPosition = g; } }
	}

	public partial class PopupMenu : Java.Lang.Object
	{
		public Context Context_; public View Anchor;
		public IMenu Menu { get; } = new Android.Views.Menu();
		public MenuInflater MenuInflater => new MenuInflater(Context_);
		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
		public event EventHandler<DismissEventArgs> DismissEvent;
		public PopupMenu(Context context, View anchor) { Context_ = context; Anchor = anchor; }
		public PopupMenu(Context context, View anchor, GravityFlags g) : this(context, anchor) { }
		public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);
		public void Show() => PopupHost.Show(this, Menu, item => { var e = new MenuItemClickEventArgs(true, item); MenuItemClick?.Invoke(this, e); });
		/// <summary>
		/// This stub never raises DismissEvent, while Android calls the popup's dismiss listener
		/// when the menu closes.
		/// </summary>
		public void Dismiss() => PopupHost.Dismiss(this);
		public partial class MenuItemClickEventArgs : EventArgs { public bool Handled { get; set; } public IMenuItem Item { get; } public MenuItemClickEventArgs(bool h, IMenuItem i) { Handled = h; Item = i; } }
		public partial class DismissEventArgs : EventArgs { }
	}

	/// <summary>A popup menu on the screen as a dialog whose items are picked with `dialog INDEX`.</summary>
	public partial class PopupHost : Android.App.AlertDialog
	{
		readonly object mOwner; readonly IMenu mMenu; readonly Action<IMenuItem> mPick;
		PopupHost(Context c, object owner, IMenu menu, Action<IMenuItem> pick) : base(c) { mOwner = owner; mMenu = menu; mPick = pick; }
		public static void Show(object owner, IMenu menu, Action<IMenuItem> pick) => new PopupHost(Android.App.Application.Context, owner, menu, pick).Show();
		public static void Dismiss(object owner) { foreach (var d in Device.Dialogs.OfType<PopupHost>().Where(p => p.mOwner == owner).ToList()) d.Dismiss(); }
		List<IMenuItem> Visible => Enumerable.Range(0, mMenu.Size()).Select(mMenu.GetItem).Where(i => i.IsVisible).ToList();
		public override bool Pick(int index) { var items = Visible; if (index < 0 || index >= items.Count) return false; if (items[index] is MenuItem { IsEnabled: false }) { Device.Log("(disabled)"); return true; } Dismiss(); mPick(items[index]); return true; }
		public bool PickId(int itemId) => Pick(Visible.FindIndex(i => i.ItemId == itemId));
		public override bool PressText(string text) => Pick(Visible.FindIndex(i => i.Title == text));
		public override void Describe(StringBuilder sb, int depth) { var items = Visible; for (int i = 0; i < items.Count; i++) sb.AppendLine(new string(' ', depth * 2) + i + ": " + items[i].Title + (items[i] is MenuItem { IsEnabled: false } ? " (disabled)" : "")); }
	}
}
