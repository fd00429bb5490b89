namespace PelteLin.Simple
{
    /// <summary>
    /// Interface to notify an item ViewHolder of relevant callbacks from <see cref="ItemTouchHelper.Callback"/>.
    /// </summary>
    public interface IItemTouchHelperViewHolder
    {
        /// <summary>
        /// Called when the <see cref="ItemTouchHelper"/> sets the state as
        /// ACTION_STATE_DRAG or ACTION_STATE_SWIPE
        /// </summary>
        void OnItemSelected();


        /// <summary>
        /// Called when the ItemTouchHelper has completed the move or swipe, and the active item state should be cleared.
        /// </summary>
        void OnItemClear();
    }
}
