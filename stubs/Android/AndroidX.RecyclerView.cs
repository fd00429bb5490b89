// Stand-in for the host (AndroidX): RecyclerView binds a row for every item, so rows can be read, tapped, dragged and swiped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
	public partial class RecyclerView : ViewGroup
	{
		public const int NoPosition = -1, ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
		Adapter mAdapter;
		LayoutManager mLayout;
		internal readonly List<ViewHolder> mHolders = new List<ViewHolder>();
		readonly List<ViewHolder> mCached = new List<ViewHolder>(), mPool = new List<ViewHolder>();
		internal ItemTouchHelper mTouchHelper;
		internal int mScrollPosition;
		internal Action mOnRebuilt;
		bool mLayoutPending;
		readonly List<ItemDecoration> mDecorations = new List<ItemDecoration>();
		readonly List<OnScrollListener> mScrollListeners = new List<OnScrollListener>();
		readonly List<IOnItemTouchListener> mTouchListeners = new List<IOnItemTouchListener>();
		public RecyclerView(Context context) : base(context) { }
		/// <summary>
		/// attrs is ignored in this stub, unlike Android, which reads XML attributes from it, such
		/// as a layout manager named in the layout.
		/// </summary>
		public RecyclerView(Context context, IAttributeSet attrs) : base(context) { }
		public bool HasFixedSize { get; set; }
		/// <summary>
		/// The size is ignored in this stub, so the view cache in ScrollRows always keeps 2
		/// holders. Android uses the size given here.
		/// </summary>
		public void SetItemViewCacheSize(int size) { }
		public Adapter GetAdapter() => mAdapter;
		public void SetAdapter(Adapter adapter)
		{
			if (mAdapter != null) { mAdapter.mViews.Remove(this); foreach (var h in mHolders) { mAdapter.OnViewRecycled(h); h.mOwner = null; } mHolders.Clear(); RemoveAllViews(); }
			mAdapter = adapter; mScrollPosition = 0;
			adapter?.mViews.Add(this);
			RequestRebuild();
		}
		public LayoutManager GetLayoutManager() => mLayout;
		public void SetLayoutManager(LayoutManager layout) { mLayout = layout; if (layout != null) layout.mRecycler = this; }
		public void AddItemDecoration(ItemDecoration d) => mDecorations.Add(d);
		public void AddOnScrollListener(OnScrollListener l) => mScrollListeners.Add(l);
		public void AddOnItemTouchListener(IOnItemTouchListener l) => mTouchListeners.Add(l);
		public void ScrollToPosition(int position) { if (position >= 0 && (position < mHolders.Count || mLayoutPending)) mScrollPosition = position; } // before layout: taken at layout, as Android does
		public ViewHolder FindViewHolderForLayoutPosition(int position) => position >= 0 && position < mHolders.Count ? mHolders[position] : null;
		public int GetChildAdapterPosition(View child) => mHolders.FirstOrDefault(h => h.ItemView == child)?.AdapterPosition ?? NoPosition;

		/// <summary>Binds on the next turn of the UI queue (the layout pass), as Android does.</summary>
		internal void RequestRebuild()
		{
			if (mLayoutPending) return;
			mLayoutPending = true;
			Device.Post(() => { mLayoutPending = false; Rebuild(); });
		}
		/// <summary>A holder for every item (reused at the same index and view type), each bound and shown.</summary>
		void Rebuild()
		{
			var a = mAdapter;
			var old = mHolders.ToList();
			mHolders.Clear(); RemoveAllViews(); mCached.Clear(); mPool.Clear();
			if (a == null) return;
			int count = a.ItemCount;
			// This stub binds every item on each rebuild, unlike Android, which binds only the
			// rows its layout manager places on screen.
			for (int i = 0; i < count; i++)
			{
				int type = a.GetItemViewType(i);
				var h = i < old.Count && old[i].ItemViewType == type ? old[i] : null;
				if (h == null)
				{
					h = a.OnCreateViewHolder(this, type);
					h.ItemViewType = type;
					h.ItemView.LayoutParameters = mLayout?.GenerateLayoutParams(h.ItemView.LayoutParameters) ?? new LayoutParams(h.ItemView.LayoutParameters);
				}
				h.mOwner = this;
				mHolders.Add(h); AddView(h.ItemView);
				a.OnBindViewHolder(h, i, new List<Java.Lang.Object>());
			}
			foreach (var h in old) if (!mHolders.Contains(h)) { a.OnViewRecycled(h); h.mOwner = null; }
			if (mScrollPosition >= count) mScrollPosition = Math.Max(0, count - 1);
			foreach (var d in mDecorations.ToList()) foreach (var h in mHolders.ToList()) d.GetItemOffsets(new Android.Graphics.Rect(), h.ItemView, this, new State(count));
			a.OnRebuilt(this);
			mOnRebuilt?.Invoke();
		}
		internal void ItemMoved(int from, int to)
		{
			if (mLayoutPending || from < 0 || to < 0 || from >= mHolders.Count || to >= mHolders.Count) { RequestRebuild(); return; }
			var h = mHolders[from]; mHolders.RemoveAt(from); mHolders.Insert(to, h);
			RemoveView(h.ItemView); AddView(h.ItemView, to);
		}
		internal void ItemChanged(int position)
		{
			if (mLayoutPending) return;
			if (position < 0 || position >= mHolders.Count || mHolders.Count != mAdapter.ItemCount) { RequestRebuild(); return; }
			var h = mHolders[position];
			Device.Post(() => { int p = h.AdapterPosition; if (!mLayoutPending && p >= 0 && p < mAdapter.ItemCount) mAdapter.OnBindViewHolder(h, p, new List<Java.Lang.Object>()); });
		}

		/// <summary>The phone flings the list to row `position`: item-touch listeners see the touch, scroll listeners the scroll.</summary>
		public void Fling(int position)
		{
			if (position < 0 || position >= mHolders.Count) throw new ArgumentException("no row " + position);
			foreach (var a in new[] { MotionEventActions.Down, MotionEventActions.Move, MotionEventActions.Up })
				foreach (var l in mTouchListeners.ToList()) l.OnInterceptTouchEvent(this, new MotionEvent { Action = a });
			// A vertical row counts as a fixed 120 pixels here and a horizontal row as the list's
			// width, unlike Android, which scrolls by the measured size of the rows.
			int d = (position - mScrollPosition) * (mLayout?.CanScrollHorizontally() == true ? Width : 120);
			ScrollState(ScrollStateDragging);
			ScrollRows(mScrollPosition, position);
			mScrollPosition = position;
			foreach (var l in mScrollListeners.ToList()) l.OnScrolled(this, mLayout?.CanScrollHorizontally() == true ? d : 0, mLayout?.CanScrollHorizontally() == true ? 0 : d);
			ScrollState(ScrollStateSettling);
			ScrollState(ScrollStateIdle);
		}
		/// <summary>The rows before the first shown one are off the screen. A row scrolled off puts its holder in the view cache (2, still bound
		/// to its row); the oldest cached holder goes to the pool (the adapter's OnViewRecycled; 5 kept a view type). A row scrolled back on
		/// takes its cached holder as it is, else the pool's last holder of its type, else a new one, bound to it, as Android does.</summary>
		void ScrollRows(int first, int to)
		{
			var a = mAdapter;
			if (a == null) return;
			for (int i = first; i < to; i++)
			{
				mCached.Add(mHolders[i]);
				if (mCached.Count <= 2) continue;
				var o = mCached[0]; mCached.RemoveAt(0); a.OnViewRecycled(o);
				if (mPool.Count(h => h.ItemViewType == o.ItemViewType) < 5) mPool.Add(o);
			}
			for (int i = first - 1; i >= to; i--)
			{
				if (mCached.Remove(mHolders[i])) continue;
				int type = a.GetItemViewType(i);
				var h = mPool.LastOrDefault(x => x.ItemViewType == type);
				if (h != null) mPool.Remove(h);
				int was = mHolders.IndexOf(h);
				if (was >= 0 && was != i) Place(was, Create(a, type)).Bind(a, was); // the row it showed is still off the screen: read there as if scrolled to
				Place(i, h ?? Create(a, type)).Bind(a, i);
			}
		}
		ViewHolder Create(Adapter a, int type)
		{
			var h = a.OnCreateViewHolder(this, type);
			h.ItemViewType = type;
			h.ItemView.LayoutParameters = mLayout?.GenerateLayoutParams(h.ItemView.LayoutParameters) ?? new LayoutParams(h.ItemView.LayoutParameters);
			return h;
		}
		ViewHolder Place(int i, ViewHolder h)
		{
			RemoveView(mHolders[i].ItemView); mHolders[i].mOwner = null;
			mHolders[i] = h; h.mOwner = this; AddView(h.ItemView, i);
			return h;
		}
		void ScrollState(int state) { foreach (var l in mScrollListeners.ToList()) l.OnScrollStateChanged(this, state); }
		/// <summary>The phone drags row `from` to `to` (ItemTouchHelper's drag to reorder).</summary>
		public bool Drag(int from, int to) => mTouchHelper != null ? mTouchHelper.Drag(from, to) : Refuse("this list has no drag");
		/// <summary>The phone swipes row `position` away (ItemTouchHelper's swipe).</summary>
		public bool Swipe(int position) => mTouchHelper != null ? mTouchHelper.Swipe(position) : Refuse("this list has no swipe");
		internal static bool Refuse(string why) { Device.Log("(" + why + ")"); return false; }

		public override void Describe(StringBuilder sb, int depth)
		{
			if (Visibility != ViewStates.Visible) return;
			sb.Append(new string(' ', depth * 2)).Append(IdName ?? "-").Append(' ').Append(GetType().Name).Append(": ").Append(mHolders.Count).Append(" items").AppendLine(mScrollPosition > 0 ? ", at #" + mScrollPosition : "");
			for (int i = 0; i < ChildCount; i++) { sb.Append(new string(' ', (depth + 1) * 2)).Append('#').Append(i).AppendLine(); GetChildAt(i).Describe(sb, depth + 2); }
		}

		public abstract partial class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> mViews = new List<RecyclerView>();
			public abstract int ItemCount { get; }
			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder(ViewHolder holder, int position);
			public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
			public virtual int GetItemViewType(int position) => 0;
			public virtual long GetItemId(int position) => NoPosition;
			public virtual void OnViewRecycled(Java.Lang.Object holder) { }
			internal virtual void OnRebuilt(RecyclerView recyclerView) { }
			public void NotifyDataSetChanged() { foreach (var v in mViews.ToList()) v.RequestRebuild(); }
			public void NotifyItemChanged(int position) { foreach (var v in mViews.ToList()) v.ItemChanged(position); }
			public void NotifyItemMoved(int from, int to) { foreach (var v in mViews.ToList()) v.ItemMoved(from, to); }
			/// <summary>
			/// Insert and remove rebind the whole list in this stub, unlike Android, which shifts
			/// the other rows without binding them again.
			/// </summary>
			public void NotifyItemInserted(int position) => NotifyDataSetChanged();
			public void NotifyItemRemoved(int position) => NotifyDataSetChanged();
		}
		public abstract partial class ViewHolder : Java.Lang.Object
		{
			internal RecyclerView mOwner;
			public View ItemView { get; }
			public ViewHolder(View itemView) { ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView)); }
			public int AdapterPosition => mOwner?.mHolders.IndexOf(this) ?? NoPosition;
			public int LayoutPosition => AdapterPosition;
			public int BindingAdapterPosition => AdapterPosition;
			public int Position => AdapterPosition;
			public int ItemViewType { get; internal set; }
			internal void Bind(Adapter a, int position) => a.OnBindViewHolder(this, position, new List<Java.Lang.Object>());
		}
		public partial class LayoutParams : ViewGroup.MarginLayoutParams { public LayoutParams(ViewGroup.LayoutParams source) : base(source ?? new ViewGroup.LayoutParams(MatchParent, WrapContent)) { } }
		public partial class State : Java.Lang.Object { public int ItemCount { get; } public State(int count) { ItemCount = count; } }
		public abstract partial class LayoutManager : Java.Lang.Object
		{
			internal RecyclerView mRecycler;
			public bool ItemPrefetchEnabled { get; set; } = true;
			public virtual void ScrollToPosition(int position) => mRecycler?.ScrollToPosition(position);
			public int GetPosition(View view) => mRecycler?.GetChildAdapterPosition(view) ?? NoPosition;
			public int ItemCount => mRecycler?.mHolders.Count ?? 0;
			public View FindViewByPosition(int position) => position >= 0 && position < ItemCount ? mRecycler.mHolders[position].ItemView : null;
			public virtual bool CanScrollHorizontally() => false;
			internal virtual LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp) => new LayoutParams(lp);
		}
		public abstract partial class ItemDecoration : Java.Lang.Object { public virtual void GetItemOffsets(Android.Graphics.Rect outRect, View view, RecyclerView parent, State state) => outRect.Set(0, 0, 0, 0); }
		public abstract partial class OnScrollListener : Java.Lang.Object
		{
			public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
			public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
		}
		public interface IOnItemTouchListener
		{
			bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent e);
			void OnTouchEvent(RecyclerView recyclerView, MotionEvent e);
			void OnRequestDisallowInterceptTouchEvent(bool disallow);
		}
	}

	public static partial class OrientationHelper { public const int Horizontal = 0, Vertical = 1; }

	public partial class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0, Vertical = 1;
		public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
		/// <summary>
		/// reverseLayout is ignored in this stub, unlike Android, which lays the rows out from the
		/// end when it is true.
		/// </summary>
		public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }
		public int Orientation { get; set; }
		public override bool CanScrollHorizontally() => Orientation == Horizontal;
		/// <summary>A horizontal list shows the row scrolled to; a vertical one, from it to the end.</summary>
		public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : mRecycler.mScrollPosition;
		public int FindLastCompletelyVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : Orientation == Horizontal ? mRecycler.mScrollPosition : ItemCount - 1;
	}
	public partial class GridLayoutManager : LinearLayoutManager { public GridLayoutManager(Context context, int spanCount) : base(context) { } }
	public partial class StaggeredGridLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0, Vertical = 1;
		/// <summary>
		/// spanCount is ignored in this stub, unlike Android, which lays items out in that many
		/// spans.
		/// </summary>
		public StaggeredGridLayoutManager(int spanCount, int orientation) { Orientation = orientation; }
		public int Orientation { get; set; }
		public override bool CanScrollHorizontally() => Orientation == Horizontal;
		internal override RecyclerView.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams lp) => new LayoutParams(lp);
		public partial class LayoutParams : RecyclerView.LayoutParams { public LayoutParams(ViewGroup.LayoutParams source) : base(source) { } public bool FullSpan { get; set; } }
	}
	public partial class DividerItemDecoration : RecyclerView.ItemDecoration { public const int Vertical = 1; public DividerItemDecoration(Context context, int orientation) { } }

	public abstract partial class SnapHelper : Java.Lang.Object
	{
		/// <summary>
		/// Attaching does nothing in this stub, unlike Android, which hooks the list's fling so it
		/// settles on a snap position. FindSnapView below just reads the scroll position.
		/// </summary>
		public virtual void AttachToRecyclerView(RecyclerView recyclerView) { }
		/// <summary>The row the list settled on.</summary>
		public virtual View FindSnapView(RecyclerView.LayoutManager layoutManager) => layoutManager?.mRecycler == null ? null : layoutManager.FindViewByPosition(layoutManager.mRecycler.mScrollPosition);
	}
	public partial class PagerSnapHelper : SnapHelper { }

	/// <summary>Keeps its callback; the phone's Drag and Swipe on the list run it as a finger would.</summary>
	public partial class ItemTouchHelper : RecyclerView.ItemDecoration
	{
		public const int Up = 1, Down = 2, Left = 4, Right = 8, Start = 16, End = 32, ActionStateIdle = 0, ActionStateSwipe = 1, ActionStateDrag = 2;
		readonly Callback mCallback;
		RecyclerView mRecyclerView;
		public ItemTouchHelper(Callback callback) { mCallback = callback; }
		public void AttachToRecyclerView(RecyclerView recyclerView)
		{
			if (mRecyclerView != null) mRecyclerView.mTouchHelper = null;
			mRecyclerView = recyclerView;
			if (recyclerView != null) recyclerView.mTouchHelper = this;
		}
		/// <summary>One OnMove per neighbour passed, while the callback accepts and the adapter moves the row.</summary>
		internal bool Drag(int from, int to)
		{
			var rv = mRecyclerView; var holders = rv.mHolders;
			if (Math.Min(from, to) < 0 || Math.Max(from, to) >= holders.Count) throw new ArgumentException("no row " + (from < 0 || from >= holders.Count ? from : to));
			var h = holders[from];
			if (!mCallback.IsLongPressDragEnabled) return RecyclerView.Refuse("drag is off");
			if (((mCallback.GetMovementFlags(rv, h) >> 16) & 0xff) == 0) return RecyclerView.Refuse("this row does not move");
			mCallback.OnSelectedChanged(h, ActionStateDrag);
			int pos = from;
			while (pos != to)
			{
				if (!mCallback.OnMove(rv, h, holders[pos + Math.Sign(to - pos)]) || h.AdapterPosition == pos || h.AdapterPosition < 0) break;
				pos = h.AdapterPosition;
			}
			mCallback.OnSelectedChanged(null, ActionStateIdle);
			mCallback.ClearView(rv, h);
			return pos == to;
		}
		internal bool Swipe(int position)
		{
			var rv = mRecyclerView;
			if (position < 0 || position >= rv.mHolders.Count) throw new ArgumentException("no row " + position);
			var h = rv.mHolders[position];
			if (!mCallback.IsItemViewSwipeEnabled) return RecyclerView.Refuse("swipe is off");
			int flags = (mCallback.GetMovementFlags(rv, h) >> 8) & 0xff;
			// The first allowed direction in this fixed order is passed to OnSwiped, unlike a real
			// swipe, whose direction follows the finger.
			int dir = new[] { End, Right, Start, Left, Down, Up }.FirstOrDefault(d => (flags & d) != 0);
			if (dir == 0) return RecyclerView.Refuse("this row does not swipe");
			mCallback.OnSelectedChanged(h, ActionStateSwipe);
			mCallback.OnSwiped(h, dir);
			mCallback.OnSelectedChanged(null, ActionStateIdle);
			mCallback.ClearView(rv, h);
			return true;
		}
		public abstract partial class Callback : Java.Lang.Object
		{
			public static int MakeMovementFlags(int dragFlags, int swipeFlags) => (swipeFlags | dragFlags) | (swipeFlags << 8) | (dragFlags << 16);
			public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
			public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
			public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
			public virtual bool IsLongPressDragEnabled => true;
			public virtual bool IsItemViewSwipeEnabled => true;
			public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }
			public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }
		}
	}
}
