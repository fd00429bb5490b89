// Stand-in for the host (AndroidX): fragments, their manager and activity, and the pagers that show them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;

namespace AndroidX.Lifecycle
{
	public partial class Lifecycle : Java.Lang.Object { }
}

namespace AndroidX.Fragment.App
{
	using View = global::Android.Views.View;

	/// <summary>State: 0 none, 1 view made, 2 started, 3 resumed; follows the host, capped by mMaxState.</summary>
	public partial class Fragment : Java.Lang.Object
	{
		internal int mState, mMaxState = 3;
		internal FragmentManager mManager;
		internal ViewGroup mContainer;
		FragmentManager mChild;
		public Fragment() { }
		public Bundle Arguments { get; set; }
		public FragmentActivity Activity => mManager?.HostActivity;
		public Context Context => Activity;
		public View View { get; private set; }
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public bool IsAdded => mManager != null;
		public FragmentManager ChildFragmentManager => mChild ??= new FragmentManager(null, this);
		/// <summary>
		/// In this stub, a fragment that is not added has no Activity, so this fails with a
		/// NullReferenceException, while Android throws IllegalStateException.
		/// </summary>
		public void StartActivity(Intent intent) => Activity.StartActivity(intent);
		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }

		internal void MoveTo(int target)
		{
			target = Math.Min(target, Math.Min(mMaxState, mManager?.HostState ?? 0));
			if (mState < 1 && target >= 1)
			{
				var act = Activity;
				OnAttach(act);
				// In this stub savedInstanceState is always null, and the same holds for
				// OnCreateView and OnViewCreated, because no state is ever saved or restored as
				// Android does on recreation.
				OnCreate(null);
				var v = View = OnCreateView(new LayoutInflater(act), mContainer, null);
				if (v != null) { mContainer?.AddView(v); OnViewCreated(v, null); }
				mState = 1;
			}
			if (mState < 2 && target >= 2) { OnStart(); mState = 2; }
			if (mState < 3 && target >= 3) { OnResume(); mState = 3; }
			if (mState == 3 && target < 3) { OnPause(); mState = 2; }
			if (mState == 2 && target < 2) { OnStop(); mState = 1; }
			mChild?.MoveAll();
			if (mState == 1 && target < 1)
			{
				OnDestroyView();
				View?.ParentView?.RemoveView(View);
				View = null;
				OnDestroy(); OnDetach();
				mState = 0;
			}
		}
		internal void SetMaxState(int max) { mMaxState = max; MoveTo(3); }
	}

	public partial class FragmentManager : Java.Lang.Object
	{
		internal readonly FragmentActivity mActivity;
		internal readonly Fragment mParent;
		internal readonly List<Fragment> mAdded = new List<Fragment>();
		internal FragmentManager(FragmentActivity activity, Fragment parent) { mActivity = activity; mParent = parent; }
		internal FragmentActivity HostActivity => mActivity ?? mParent?.Activity;
		internal int HostState => mActivity != null ? mActivity.mFragmentState : mParent?.mState ?? 0;
		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
		public Fragment FindFragmentByTag(string tag) => mAdded.LastOrDefault(f => f.Tag == tag);
		internal void MoveAll() { foreach (var f in mAdded.ToList()) f.MoveTo(3); }
		/// <summary>Adds a fragment now; its view goes into `container` (null: the caller places it).</summary>
		internal void AddNow(Fragment f, ViewGroup container, string tag, int maxState = 3)
		{
			if (f.mManager != null && f.mManager != this) throw new InvalidOperationException("Fragment " + f.GetType().Name + " is already added to another FragmentManager");
			f.mManager = this; f.mContainer = container; f.Tag = tag ?? f.Tag; f.Id = container?.Id ?? 0; f.mMaxState = maxState;
			if (!mAdded.Contains(f)) mAdded.Add(f);
			f.MoveTo(3);
		}
		internal void RemoveNow(Fragment f)
		{
			if (!mAdded.Remove(f)) return;
			f.MoveTo(0);
			f.mManager = null; f.mContainer = null;
		}
		internal ViewGroup Container(int id) => (ViewGroup)(mActivity != null ? mActivity.FindViewById(id) : mParent?.View?.FindViewById(id)) ?? throw new ArgumentException("No view found for id " + id);
	}

	/// <summary>Commit runs on the next turn of the UI queue: the fragment's view goes into the container view.</summary>
	public partial class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager mManager;
		readonly List<(bool replace, int id, Fragment f, string tag)> mOps = new List<(bool, int, Fragment, string)>();
		internal FragmentTransaction(FragmentManager manager) { mManager = manager; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { mOps.Add((false, containerViewId, fragment, tag)); return this; }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { mOps.Add((true, containerViewId, fragment, null)); return this; }
		public FragmentTransaction Remove(Fragment fragment) { mOps.Add((true, -1, fragment, null)); return this; }
		/// <summary>
		/// This stub always returns 0, while Android returns a negative number for a transaction
		/// that was not added to the back stack.
		/// </summary>
		public int Commit() { Device.Post(CommitNow); return 0; }
		public void CommitNow()
		{
			foreach (var o in mOps)
			{
				if (o.id == -1) { mManager.RemoveNow(o.f); continue; }
				if (o.replace) foreach (var old in mManager.mAdded.Where(x => x.Id == o.id && x != o.f).ToList()) mManager.RemoveNow(old);
				mManager.AddNow(o.f, mManager.Container(o.id), o.tag);
			}
		}
	}

	/// <summary>Its fragments follow its state.</summary>
	public partial class FragmentActivity : Android.App.Activity
	{
		internal int mFragmentState;
		FragmentManager mManager;
		public FragmentManager SupportFragmentManager => mManager ??= new FragmentManager(this, null);
		/// <summary>
		/// In this stub the lifecycle object has no state or observers, unlike the AndroidX
		/// Lifecycle it imitates.
		/// </summary>
		public global::AndroidX.Lifecycle.Lifecycle Lifecycle { get; } = new global::AndroidX.Lifecycle.Lifecycle();
		void Dispatch(int state) { mFragmentState = state; mManager?.MoveAll(); }
		protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); Dispatch(1); }
		protected override void OnStart() { base.OnStart(); Dispatch(2); }
		protected override void OnResume() { base.OnResume(); Dispatch(3); }
		protected override void OnPause() { Dispatch(2); base.OnPause(); }
		protected override void OnStop() { Dispatch(1); base.OnStop(); }
		protected override void OnDestroy() { Dispatch(0); base.OnDestroy(); }
	}

	public abstract partial class FragmentPagerAdapter : global::AndroidX.ViewPager.Widget.PagerAdapter
	{
		readonly FragmentManager mManager;
		public FragmentPagerAdapter(FragmentManager fm) { mManager = fm; }
		public abstract Fragment GetItem(int position);
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var tag = "android:switcher:" + container.Id + ":" + position;
			var f = mManager.FindFragmentByTag(tag) ?? GetItem(position);
			mManager.AddNow(f, container, tag);
			return f;
		}
		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) => mManager.RemoveNow((Fragment)obj);
		public override bool IsViewFromObject(View view, Java.Lang.Object obj) => obj is Fragment f && f.View == view;
	}
}

namespace AndroidX.ViewPager.Widget
{
	public abstract partial class PagerAdapter : Java.Lang.Object
	{
		internal readonly List<ViewPager> mPagers = new List<ViewPager>();
		public abstract int Count { get; }
		public abstract bool IsViewFromObject(View view, Java.Lang.Object obj);
		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException();
		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) => throw new NotSupportedException();
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
		public void NotifyDataSetChanged() { foreach (var p in mPagers.ToList()) p.RequestPopulate(); }
	}

	/// <summary>Makes every page once laid out; shows only the current one; CurrentItem raises PageSelected on a change.</summary>
	public partial class ViewPager : ViewGroup
	{
		PagerAdapter mAdapter;
		int mCurrent;
		bool mPending;
		readonly List<(int position, Java.Lang.Object obj)> mItems = new List<(int, Java.Lang.Object)>();
		public ViewPager(Context context) : base(context) { }
		public ViewPager(Context context, IAttributeSet attrs) : base(context) { }
		public event EventHandler<PageSelectedEventArgs> PageSelected;
		public PagerAdapter Adapter
		{
			get => mAdapter;
			set
			{
				if (mAdapter != null) { mAdapter.mPagers.Remove(this); foreach (var it in mItems) mAdapter.DestroyItem(this, it.position, it.obj); mItems.Clear(); RemoveAllViews(); }
				mAdapter = value; mCurrent = 0;
				if (value != null) { value.mPagers.Add(this); RequestPopulate(); }
			}
		}
		public int CurrentItem { get => mCurrent; set => SetCurrentItem(value, true); }
		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (mAdapter == null || mAdapter.Count <= 0) return;
			item = Math.Max(0, Math.Min(item, mAdapter.Count - 1));
			if (item == mCurrent) return;
			mCurrent = item;
			PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
		}
		internal void RequestPopulate()
		{
			if (mPending) return;
			mPending = true;
			Device.Post(() => { mPending = false; Populate(); });
		}
		void Populate()
		{
			if (mAdapter == null) return;
			int count = mAdapter.Count;
			foreach (var it in mItems.Where(i => i.position >= count).ToList()) { mItems.Remove(it); mAdapter.DestroyItem(this, it.position, it.obj); }
			for (int i = 0; i < count; i++) if (!mItems.Any(it => it.position == i)) mItems.Add((i, mAdapter.InstantiateItem(this, i)));
			if (mCurrent >= count) mCurrent = Math.Max(0, count - 1);
		}
		public override bool OnTouchEvent(MotionEvent e) => mAdapter != null && mAdapter.Count > 0;
		/// <summary>
		/// This stub never intercepts, while the real ViewPager intercepts a horizontal drag from
		/// its children, so here a swipe depends on OnTouchEvent alone.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent e) => false;
		/// <summary>The phone swipes to page `position` as a finger would: refused when the pager takes no touch.</summary>
		public bool SwipeTo(int position)
		{
			var down = new MotionEvent { Action = MotionEventActions.Down };
			if (!OnInterceptTouchEvent(down) && !OnTouchEvent(down)) { Device.Log("(the pager does not swipe)"); return false; }
			SetCurrentItem(position, true);
			return true;
		}
		public override void Describe(StringBuilder sb, int depth)
		{
			if (Visibility != ViewStates.Visible) return;
			var title = mAdapter?.Count > 0 ? mAdapter.GetPageTitleFormatted(mCurrent)?.ToString() : null;
			sb.Append(new string(' ', depth * 2)).Append(IdName ?? "-").Append(' ').Append(GetType().Name).Append(": ").AppendLine(mAdapter == null ? "no pages" : "page " + mCurrent + " of " + mAdapter.Count + (title != null ? " \"" + title + "\"" : ""));
			var obj = mItems.FirstOrDefault(i => i.position == mCurrent).obj;
			for (int i = 0; obj != null && i < ChildCount; i++) if (mAdapter.IsViewFromObject(GetChildAt(i), obj)) GetChildAt(i).Describe(sb, depth + 1);
		}
		public override IEnumerable<View> Shown() { var obj = mItems.FirstOrDefault(i => i.position == mCurrent).obj; return mChildren.Where(c => obj != null && mAdapter.IsViewFromObject(c, obj)).ToList(); }
		public partial class PageSelectedEventArgs : EventArgs { public int Position { get; } public PageSelectedEventArgs(int position) { Position = position; } }
	}
}

namespace AndroidX.ViewPager2.Adapter
{
	using Fragment = global::AndroidX.Fragment.App.Fragment;
	using FragmentManager = global::AndroidX.Fragment.App.FragmentManager;
	using RecyclerView = global::AndroidX.RecyclerView.Widget.RecyclerView;

	/// <summary>One fragment per item id, its view put into the page; only the current page resumes.</summary>
	public abstract partial class FragmentStateAdapter : RecyclerView.Adapter
	{
		readonly FragmentManager mManager;
		readonly Dictionary<long, Fragment> mFragments = new Dictionary<long, Fragment>();
		public FragmentStateAdapter(global::AndroidX.Fragment.App.FragmentActivity activity) : this(activity.SupportFragmentManager, activity.Lifecycle) { }
		public FragmentStateAdapter(Fragment fragment) : this(fragment.ChildFragmentManager, null) { }
		/// <summary>
		/// The lifecycle argument is ignored in this stub, so fragment states follow only the
		/// manager's host and SetPrimary, while AndroidX ties them to this lifecycle.
		/// </summary>
		public FragmentStateAdapter(FragmentManager fragmentManager, global::AndroidX.Lifecycle.Lifecycle lifecycle) { mManager = fragmentManager; }
		public abstract Fragment CreateFragment(int position);
		public override long GetItemId(int position) => position;
		public virtual bool ContainsItem(long itemId) => itemId >= 0 && itemId < ItemCount;
		class Holder : RecyclerView.ViewHolder { public Holder(View v) : base(v) { } }
		public override sealed RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => new Holder(new Android.Widget.FrameLayout(parent.Context));
		public override sealed void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			long id = GetItemId(position);
			var page = (ViewGroup)holder.ItemView;
			if (!mFragments.TryGetValue(id, out var f)) mFragments[id] = f = CreateFragment(position);
			foreach (var kv in mFragments.Where(kv => kv.Key != id && kv.Value.View?.ParentView == page).ToList()) Remove(kv.Key);
			if (!f.IsAdded) mManager.AddNow(f, null, "f" + id, 2);
			if (f.View != null && f.View.ParentView != page) { f.View.ParentView?.RemoveView(f.View); page.RemoveAllViews(); page.AddView(f.View); }
		}
		public override void OnViewRecycled(Java.Lang.Object holder)
		{
			var page = ((RecyclerView.ViewHolder)holder).ItemView;
			foreach (var kv in mFragments.Where(kv => kv.Value.View?.ParentView == page).ToList()) Remove(kv.Key);
		}
		internal override void OnRebuilt(RecyclerView rv) { foreach (var id in mFragments.Keys.Where(k => !ContainsItem(k)).ToList()) Remove(id); }
		void Remove(long id) { var f = mFragments[id]; mFragments.Remove(id); mManager.RemoveNow(f); }
		internal void SetPrimary(int position)
		{
			long id = position >= 0 && position < ItemCount ? GetItemId(position) : long.MinValue;
			foreach (var kv in mFragments.ToList()) if (kv.Key != id) kv.Value.SetMaxState(2);
			if (mFragments.TryGetValue(id, out var f)) f.SetMaxState(3);
		}
	}
}

namespace AndroidX.ViewPager2.Widget
{
	using RecyclerView = global::AndroidX.RecyclerView.Widget.RecyclerView;
	using FragmentStateAdapter = global::AndroidX.ViewPager2.Adapter.FragmentStateAdapter;

	/// <summary>Every page is made (in an inner RecyclerView); only the current one is shown.</summary>
	public partial class ViewPager2 : ViewGroup
	{
		readonly RecyclerView mRecycler;
		readonly List<OnPageChangeCallback> mCallbacks = new List<OnPageChangeCallback>();
		int mCurrent;
		bool mSelectedSent;
		public ViewPager2(Context context) : this(context, null) { }
		public ViewPager2(Context context, IAttributeSet attrs) : base(context)
		{
			mRecycler = new RecyclerView(context);
			mRecycler.SetLayoutManager(new global::AndroidX.RecyclerView.Widget.LinearLayoutManager(context, 0, false));
			mRecycler.mOnRebuilt = Populated;
			AddView(mRecycler);
		}
		public bool UserInputEnabled { get; set; } = true;
		public RecyclerView.Adapter Adapter
		{
			get => mRecycler.GetAdapter();
			set { mCurrent = 0; mSelectedSent = false; mRecycler.SetAdapter(value); }
		}
		public int CurrentItem { get => mCurrent; set => SetCurrentItem(value, true); }
		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (Adapter == null || Adapter.ItemCount <= 0) return;
			item = Math.Max(0, Math.Min(item, Adapter.ItemCount - 1));
			if (item == mCurrent && mSelectedSent) return;
			mCurrent = item;
			mRecycler.ScrollToPosition(item);
			Selected();
		}
		void Selected()
		{
			mSelectedSent = true;
			(Adapter as FragmentStateAdapter)?.SetPrimary(mCurrent);
			foreach (var c in mCallbacks.ToList()) c.OnPageSelected(mCurrent);
		}
		/// <summary>After the first layout the current page is reported selected, as ViewPager2 does.</summary>
		void Populated()
		{
			if (mCurrent >= Adapter.ItemCount) mCurrent = Math.Max(0, Adapter.ItemCount - 1);
			if (!mSelectedSent && Adapter.ItemCount > 0) Selected();
			else (Adapter as FragmentStateAdapter)?.SetPrimary(mCurrent);
		}
		public void RegisterOnPageChangeCallback(OnPageChangeCallback callback) => mCallbacks.Add(callback);
		/// <summary>The phone swipes to page `position` as a finger would: refused while UserInputEnabled is false.</summary>
		public bool SwipeTo(int position)
		{
			if (!UserInputEnabled) { Device.Log("(the pager does not swipe)"); return false; }
			SetCurrentItem(position, true);
			return true;
		}
		public override void Describe(StringBuilder sb, int depth)
		{
			if (Visibility != ViewStates.Visible) return;
			sb.Append(new string(' ', depth * 2)).Append(IdName ?? "-").Append(' ').Append(GetType().Name).Append(": ").AppendLine(Adapter == null ? "no pages" : "page " + mCurrent + " of " + Adapter.ItemCount);
			mRecycler.GetChildAt(mCurrent)?.Describe(sb, depth + 1);
		}
		public override IEnumerable<View> Shown() => mRecycler.GetChildAt(mCurrent) is View v ? new[] { v } : new View[0];
		public abstract partial class OnPageChangeCallback : Java.Lang.Object
		{
			public virtual void OnPageSelected(int position) { }
		}
	}
}
