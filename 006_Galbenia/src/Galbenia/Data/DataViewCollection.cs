using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Galbenia.Data
{
	/// <summary>
	/// Represents the collection of DataView objects for a specified dataset.
	/// </summary>
	internal class DataViewCollection: Collection<DataView>
	{
      internal DataViewCollection()
      {
      }

      /// <summary>
      /// The lookup ignores case through invariant upper-casing and returns null when no view
      /// matches. It is a linear scan over all views.
      /// </summary>
      public DataView this[string name]
      {
        get
        {
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}

			string upperName = name.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

			foreach (DataView dataView in this)
			{
				if (dataView.ViewName.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(upperName))
				{
					return dataView;
				}
			}

			return null;
        }
      }

		/// <summary>
		/// Adds a DataView to the <see cref="DataViewCollection"/>.
		/// </summary>
		/// <param name="dataView">Represents a databound view of a DataTable.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>ArgumentNullException is thrown if the DataView being added to the collection is a null reference.</para>
		/// </exception>
		public DataView Add(DataView dataView)
		{
			// Throw ArgumentNullException if value is null
			if (dataView == null)
			{
				throw new ArgumentNullException("dataView");
			}

			if (string.IsNullOrEmpty(dataView.ViewName))
			{
				// Unnamed views get "View" plus their 1-based position, for example "View2".
				dataView.ViewName = "View" + (this.Count + 1);
			}

			// Each view's master-row requests are forwarded through this collection's own event,
			// so the owner subscribes only once.
			dataView.MasterDataRowCollectionRequest += new EventHandler<DataSetEventArgs>(DataView_MasterDataRowRequest);
			base.Add(dataView);
			return dataView;
		}

		/// <summary>
		/// Removes a specific DataView from the collection.
		/// </summary>
		/// <param name="dataView">DataView that is a member of the collection.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>ArgumentNullException is thrown if the DataView being removed from the collection is a null reference.</para>
		/// </exception>
		/// <remarks>This method is used to remove a member from the collection.</remarks>
		public void Remove(DataView dataView)
		{
			// Throw ArgumentNullException if value is null
			if (dataView == null)
			{
				throw new ArgumentNullException("dataView");
			}

			// A new delegate over the same handler and instance still removes the earlier
			// subscription, because delegates compare by target and method.
			dataView.MasterDataRowCollectionRequest -= new EventHandler<DataSetEventArgs>(DataView_MasterDataRowRequest);
			base.Remove(dataView);

		}

		void DataView_MasterDataRowRequest(object sender, DataSetEventArgs e)
		{
			if (this.MasterDataRowCollectionRequest != null)
			{
				MasterDataRowCollectionRequest(sender, e);
			}
		}

		internal event EventHandler<DataSetEventArgs> MasterDataRowCollectionRequest;
	}
}
