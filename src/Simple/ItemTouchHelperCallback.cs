/*
 * Drives RecyclerView drag reordering for an IItemTouchHelperAdapter. ItemTouchHelper reads the
 * public flag fields through the overrides and GetMovementFlags. It reports each drag step through
 * OnMove and each swipe through OnSwiped, and both pass adapter positions on to the adapter. The
 * setters only change fields that the next query reads.
 */
using AndroidX.RecyclerView.Widget;

namespace PelteLin.Simple
{
    public class ItemTouchHelperCallback : ItemTouchHelper.Callback
    {
        public static float AlphaFull = 1.0f;

        public bool dragEnabled = true;
        public bool swipeEnabled;
        /// <summary>
        /// By default dragging is allowed in all four directions; calling SetDragFlags with no
        /// argument sets 0, which disables dragging.
        /// </summary>
        public int dragFlags = (ItemTouchHelper.Up | ItemTouchHelper.Down | ItemTouchHelper.Left | ItemTouchHelper.Right);

        private IItemTouchHelperAdapter mAdapter;

        public ItemTouchHelperCallback(IItemTouchHelperAdapter adapter)
        {
            mAdapter = adapter;
        }

        public override bool IsLongPressDragEnabled => dragEnabled;

        public override bool IsItemViewSwipeEnabled => swipeEnabled;

        public void SetLongPressDragEnabled(bool longPressDragEnabled)
        {
            dragEnabled = longPressDragEnabled;
        }

        public void SetItemViewSwipeEnabled(bool itemViewSwipeEnabled)
        {
            swipeEnabled = itemViewSwipeEnabled;
        }

        public void SetDragFlags(int pDragFlags = 0)
        {
            dragFlags = pDragFlags;
        }

        /// <summary>
        /// 각방향에 대한 초기값을 지정(이것은 ItemTouchHelper가 인스턴스화 될때 라이브러리에 의해 호출됨)
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            // Swipe flags are always 0 here, so swiping is not offered, whatever swipeEnabled
            // holds.
            int swipeFlags = 0;
            return MakeMovementFlags(dragFlags, swipeFlags);
        }

        /// <summary>
        /// 아이템뷰가 드래그 되어 새 포지션으로 이동됨을 콜백
        /// </summary>
        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder source, RecyclerView.ViewHolder target)
        {
            System.Console.WriteLine(string.Format("{0} From {1}  To {2}", "OnMove", source.AdapterPosition, target.AdapterPosition));
            mAdapter.OnItemMove(source.AdapterPosition, target.AdapterPosition);

            // Returning true tells ItemTouchHelper that the move was accepted, so it keeps moving
            // the dragged view.
            return true;
        }

        /// <summary>
        /// 스와이프 됨을 콜백
        /// </summary>
        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int i)
        {
            mAdapter.OnItemDismiss(viewHolder.AdapterPosition);
        }
    }
}
