namespace Galbenia.Windows.Controls
{
  /// <summary>
  /// Event data provided in the XWGrid.LayerChanging event, raised before the grid moves to
  /// another data layer. A handler sets Cancel to keep the grid on the current layer.
  /// </summary>
  public sealed class XWGridLayerChangingEventArgs : XWGridLayerEventArgs
  {
    internal XWGridLayerChangingEventArgs(bool isNext, object rowData, string parentId)
      : base(isNext, rowData, parentId)
    {
    }

    /// <summary>
    /// Set to true to cancel the change of layer.
    /// </summary>
    public bool Cancel { get; set; }
  }
}
