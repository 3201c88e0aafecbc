namespace Galbenia.Windows.Controls.IxveRix
{
	/// <summary>
	/// 表示页面校验项
	/// </summary>
	public abstract class PageValidationItem
	{
		public PageValidationItem()
		{
			// ItemName is still unset during construction, so every item first gets its hash code
			// as a fallback name.
			if( string.IsNullOrEmpty( ItemName ) )
			{
				//如果项名称为空
				ItemName = this.GetHashCode().ToString();
			}
		}

		/// <summary>
		/// Runs the parameterless constructor first. A non-empty name then replaces the hash-code
		/// fallback, while an empty one keeps it.
		/// </summary>
		public PageValidationItem( string itemName = "" )
			: this()
		{
			if( !string.IsNullOrEmpty( itemName ) )
			{
				//如果项名称非空
				ItemName = itemName;
			}
		}

		/// <summary>
		/// 获得该项的名称
		/// </summary>
		public string ItemName
		{
			get;
			private set;
		}

		/// <summary>
		/// 获得该项所属的页面校验器
		/// </summary>
		public PageValidation Validator
		{
			get;
			internal set;
		}

		/// <summary>
		/// 对项进行校验
		/// </summary>
		/// <returns>校验结果</returns>
		public abstract bool Validate();

	}
}
