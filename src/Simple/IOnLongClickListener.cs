using AndroidX.RecyclerView.Widget;

namespace PelteLin.Simple
{
    /// <summary>
    /// Interface to listen for a Long click event.
    /// </summary>
    public interface IOnLongClickListener
    {
        /// <summary>
        /// Called when a view has been clicked and held.
        /// </summary>
        /// <param name="viewHolder">
        /// The view that was clicked and held.
        /// </param>
        void OnLongClick(RecyclerView.ViewHolder viewHolder);

    }
}
