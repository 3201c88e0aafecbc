/*
 * Keeps form data in an IHashObject. GetValue returns null for absent keys, SetValue writes
 * through the indexer, and the DataSource setter swaps the whole store.
 */
namespace Galbenia.Windows.Data
{
	using Galbenia.Collections;

	public class HashObjectDataController : IFormDataController
	{
		public HashObjectDataController()
		{
		}

		public IHashObject DataSource
		{
			get
			{
				return dataSource;
			}
			set
			{
				dataSource = value;
			}
		}

		/// <summary>
		/// 从数据集获取值
		/// </summary>
		/// <param name="dataField"></param>
		/// <returns></returns>
		public object GetValue(string dataField)
		{
			// A missing key and a stored null both read as null.
			return dataSource.ContainsKey(dataField) ? dataSource[dataField] : null;
		}

		public void SetValue(string dataField, object value)
		{
			dataSource[dataField] = value;
		}

		/// <summary>
		/// 数据集
		/// </summary>
		private IHashObject dataSource = new HashObject();
	}
}
