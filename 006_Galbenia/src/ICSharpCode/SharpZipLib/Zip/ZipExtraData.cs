namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Builds the ITaggedData for a tag from data[offset] to data[offset + count - 1]. It returns
	/// null for a tag it does not handle, so callers must check the result before use.
	/// </summary>
	internal interface ITaggedDataFactory
	{
		/// <summary>
		/// Create an instance of a <see cref="ITaggedData">tagged data</see> value.
		/// </summary>
		/// <param name="tag">The tag id to create.</param>
		/// <param name="data">The data to use in creation.</param>
		/// <param name="offset">The offset to further begin reading data from.</param>
		/// <param name="count">The number of bytes to use.</param>
		/// <returns>Returns an <see cref="ITaggedData"/> value or null if the tag is not valid.</returns>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}

	/// <summary>
	/// Defines the contract for tagged data within the zip extra data.
	/// </summary>
	public interface ITaggedData
	{
		/// <summary>
		/// Get the ID for this tagged data value.
		/// </summary>
		short TagID
		{
			// A short, so tag ids of 0x8000 and above read as negative numbers.
			get;
		}
		
		/// <summary>
		/// Set the contents of this instance from the data passed.
		/// </summary>
		/// <param name="data">The data to extract contents from.</param>
		/// <param name="offset">The offset to begin extracting data from.</param>
		/// <param name="count">The number of bytes to extract.</param>
		void SetData(byte[] data, int offset, int count);

		/// <summary>
		/// Get the data representing this instance.
		/// </summary>
		/// <returns>Returns the data for this instance.</returns>
		byte[] GetData();
	}
}
