namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// This class contains information about the file name and file size
	/// that need to be patched after the data has been added to a zip file.
	/// </summary>
	class EntryPatchData
	{
		/// <summary>
		/// These are stream offsets where the size and CRC are overwritten once the entry's data
		/// has been written.
		/// </summary>
		long sizePatchOffset_;
		long crcPatchOffset_;

		/// <summary>
		/// Get /set the location of the size patch 
		/// </summary>
		public long SizePatchOffset
		{
			get { return sizePatchOffset_; }
			set { sizePatchOffset_ = value; }
		}

		/// <summary>
		/// Get /set the location of the crc patch
		/// </summary>
		public long CrcPatchOffset
		{
			get { return crcPatchOffset_; }
			set { crcPatchOffset_ = value; }
		}
	}
}
