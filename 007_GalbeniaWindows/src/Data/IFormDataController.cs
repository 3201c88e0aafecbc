/*
 * Contract for reading and writing a form's values by data field name.
 */
namespace Galbenia.Windows.Data
{
	using Galbenia.Collections;

	/// <summary>
	/// 窗体的数据
	/// </summary>
	public interface IFormDataController
	{
		IHashObject DataSource { get; set; }

		object GetValue(string dataField);

		void SetValue(string dataField, object value);
	}
}
