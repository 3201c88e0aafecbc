namespace Galbenia.Windows.Controls.Primitives
{
	/// <summary>
	/// Look of the button inside a button edit.
	/// </summary>
	public enum ButtonKind
	{
		/// <summary>
		/// 下拉按钮
		/// </summary>
		DroppDown
	}
}
