namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// A base-info selector page (its Action) whose grid position XWSelectorEdit remembers after
    /// a pick.
    /// </summary>
    public interface IBaseInfoSelectorPage
    {
        /// <summary>
        /// Whether the user searched in the page; the position then belongs to filtered results.
        /// </summary>
        bool HasSearched { get; }

        /// <summary>
        /// Name of the query parameter that holds the parent id of the shown layer.
        /// </summary>
        string ParentIdParam { get; }

        /// <summary>
        /// The base-info type the page shows.
        /// </summary>
        string TypeName { get; }
    }
}
