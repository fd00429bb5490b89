using AndroidX.RecyclerView.Widget;

namespace PelteLin.Simple
{
    /// <summary>
    /// Interface to notify that drag has been started.
    /// </summary>
    public interface IOnStartDragListener
    {
        /// <summary>
        /// Called when a view is requesting a start of a drag.
        /// </summary>
        /// <param name="viewHolder">The holder of the view to drag</param>
        void OnStartDrag(RecyclerView.ViewHolder viewHolder);
    }
}
