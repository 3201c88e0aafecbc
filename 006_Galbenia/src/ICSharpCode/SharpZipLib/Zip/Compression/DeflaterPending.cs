namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	/// <summary>
	/// This class is general purpose class for writing data to a buffer.
	/// 
	/// It allows you to write bits as well as bytes
	/// Based on DeflaterPending.java
	/// </summary>
	class DeflaterPending : PendingBuffer
	{
		/// <summary>
		/// The buffer is sized by DeflaterConstants.PENDING_BUF_SIZE. All bit and byte writing
		/// comes from PendingBuffer.
		/// </summary>
		public DeflaterPending() : base(DeflaterConstants.PENDING_BUF_SIZE)
		{
		}
	}
}
