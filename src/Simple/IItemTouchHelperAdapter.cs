namespace PelteLin.Simple
{
    /// <summary>
    /// Interface to listen for a move or dismissal event from a <see cref="ItemTouchHelper.Callback"/>.
    /// </summary>
    public interface IItemTouchHelperAdapter
    {

        /// <summary>
        /// Implement this to do your drag and dismiss logic.
        /// <p>
        /// a) Update the backing model. Techniques for updating the backing model in the sample app :
        ///<ul>
        ///     <li>updating an array position with #notifyItemMoved(int, int)</li>
	    ///     <li>replacing array position with #notifyItemChanged(int)</li>
	    ///     <li>removing an item with #notifyItemRemoved(int)</li>
	    ///</ul>
	    ///</p>
        ///<p>
        /// b) Optionally, notify about these changes that you made to the RecyclerView.
        ///</p>
        ///     
        /// </summary>
        /// <param name="fromPosition">
        /// The start position of the moved item.
        /// </param>
        /// <param name="toPosition">
        /// Then end position of the moved item.
        /// </param>
        /// <returns>
        /// true if the item was moved to the new adapter position.
        /// </returns>
        bool OnItemMove(int fromPosition, int toPosition);

        /// <summary>
        /// Implement this to do your drag and dismiss logic.
        /// <p>
        /// a) Update the backing model. Techniques for updating the backing model in the sample app :
        ///    <ul>
        ///     <li>updating an array position with #notifyItemMoved(int, int)</li>
	    ///     <li>replacing array position with #notifyItemChanged(int)</li>
	    ///     <li>removing an item with #notifyItemRemoved(int)</li>
	    ///    </ul>
	    /// </p>
        /// <p>
        /// b) Optionally, notify about these changes that you made to the RecyclerView.
        /// </p>
        /// </summary>
        /// <param name="position">
        /// The position of the item dismissed.
        /// </param>
        void OnItemDismiss(int position);
    }
}
