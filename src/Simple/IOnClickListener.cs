using AndroidX.RecyclerView.Widget;

namespace PelteLin.Simple
{
    /// <summary>
    /// Interface to listen for a click event.
    /// </summary>
    public interface IOnClickListener
    {
        /// <summary>
        /// Called when a view has been clicked and held.
        /// </summary>
        /// <param name="viewHolder">
        /// The view that was clicked and held.
        /// </param>
        void OnClick(RecyclerView.ViewHolder viewHolder);



    }
}
