/*
 * Adds a fixed bottom gap under every RecyclerView item except the last one, so the gap separates
 * items without trailing space.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace PelteLin.Control
{
    /// <summary>
    ///  한 섹션이 끝나면 구분선 계산 보정됨
    /// </summary>
    public class RecyclerDecoration : RecyclerView.ItemDecoration
    {
        private int divHeight;

        public RecyclerDecoration(int divHeight) : base()
        {
            this.divHeight = divHeight;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            base.GetItemOffsets(outRect, view, parent, state);

            // With 5 items, positions 0–3 get divHeight at the bottom, and position 4 keeps the
            // zero offsets set by the base call.
            if (parent.GetChildAdapterPosition(view) != parent.GetAdapter().ItemCount - 1)
                outRect.Bottom = divHeight;
        }
    }
}
