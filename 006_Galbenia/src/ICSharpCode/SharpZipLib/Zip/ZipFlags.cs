namespace ICSharpCode.SharpZipLib.Zip
{
	using System;

	/// <summary>
	/// Identifies the encryption algorithm used for an entry
	/// </summary>
	public enum EncryptionAlgorithm
	{
		/// <summary>
		/// No encryption has been used.
		/// </summary>
		None = 0,
		/// <summary>
		/// Encrypted using PKZIP 2.0 or 'classic' encryption.
		/// </summary>
		PkzipClassic = 1,
		/// <summary>
		/// DES encryption has been used.
		/// </summary>
		Des = 0x6601,
		/// <summary>
		/// RCS encryption has been used for encryption.
		/// </summary>
		RC2 = 0x6602,
		/// <summary>
		/// Triple DES encryption with 168 bit keys has been used for this entry.
		/// </summary>
		TripleDes168 = 0x6603,
		/// <summary>
		/// Triple DES with 112 bit keys has been used for this entry.
		/// </summary>
		TripleDes112 = 0x6609,
		/// <summary>
		/// AES 128 has been used for encryption.
		/// </summary>
		Aes128 = 0x660e,
		/// <summary>
		/// AES 192 has been used for encryption.
		/// </summary>
		Aes192 = 0x660f,
		/// <summary>
		/// AES 256 has been used for encryption.
		/// </summary>
		Aes256 = 0x6610,
		/// <summary>
		/// RC2 corrected has been used for encryption.
		/// </summary>
		RC2Corrected = 0x6702,
		/// <summary>
		/// Blowfish has been used for encryption.
		/// </summary>
		Blowfish = 0x6720,
		/// <summary>
		/// Twofish has been used for encryption.
		/// </summary>
		Twofish = 0x6721,
		/// <summary>
		/// RC4 has been used for encryption.
		/// </summary>
		RC4 = 0x6801,
		/// <summary>
		/// An unknown algorithm has ben used for encryption.
		/// </summary>
		Unknown = 0xffff
	}

	/// <summary>
	/// Defines the contents of the general bit flags field for an archive entry.
	/// </summary>
	[Flags]
	public enum GeneralBitFlags
	{
		/// <summary>
		/// Bit 0 if set indicates that the file is encrypted
		/// </summary>
		Encrypted = 0x0001,
		/// <summary>
		/// Bits 1 and 2 - Two bits defining the compression method (only for Method 6 Imploding and 8, 9 Deflating)
		/// </summary>
		Method = 0x0006,
		/// <summary>
		/// Bit 3 if set indicates a trailing data desciptor is appended to the entry data
		/// </summary>
		Descriptor = 0x0008,
		/// <summary>
		/// Bit 4 is reserved for use with method 8 for enhanced deflation
		/// </summary>
		ReservedPKware4 = 0x0010,
		/// <summary>
		/// Bit 5 if set indicates the file contains Pkzip compressed patched data.
		/// </summary>
		Patched = 0x0020,
		/// <summary>
		/// Bit 6 if set indicates strong encryption has been used for this entry.
		/// </summary>
		StrongEncryption = 0x0040,
		/// <summary>
		/// Bit 7 is currently unused
		/// </summary>
		Unused7 = 0x0080,
		/// <summary>
		/// Bit 8 is currently unused
		/// </summary>
		Unused8 = 0x0100,
		/// <summary>
		/// Bit 9 is currently unused
		/// </summary>
		Unused9 = 0x0200,
		/// <summary>
		/// Bit 10 is currently unused
		/// </summary>
		Unused10 = 0x0400,
		/// <summary>
		/// Bit 11 if set indicates the filename and
		/// comment fields for this file must be encoded using UTF-8.
		/// </summary>
		UnicodeText = 0x0800,
		/// <summary>
		/// Bit 12 is documented as being reserved by PKware for enhanced compression.
		/// </summary>
		EnhancedCompress = 0x1000,
		/// <summary>
		/// Bit 13 if set indicates that values in the local header are masked to hide
		/// their actual values, and the central directory is encrypted.
		/// </summary>
		/// <remarks>
		/// Used when encrypting the central directory contents.
		/// </remarks>
		HeaderMasked = 0x2000,
		/// <summary>
		/// Bit 14 is documented as being reserved for use by PKware
		/// </summary>
		ReservedPkware14 = 0x4000,
		/// <summary>
		/// Bit 15 is documented as being reserved for use by PKware
		/// </summary>
		ReservedPkware15 = 0x8000
	}

	/// <summary>
	/// Defines how entries are made compatible when copied between systems.
	/// </summary>
	public enum HostSystemID
	{
		/// <summary>
		/// MSDOS host - backwards compatible
		/// </summary>
		Msdos = 0,

		/// <summary>
		/// Amiga host
		/// </summary>
		Amiga = 1,

		/// <summary>
		/// Open VMS
		/// </summary>
		OpenVms = 2,

		/// <summary>
		/// Unix host
		/// </summary>
		Unix = 3,

		/// <summary>
		/// VM/CMS host
		/// </summary>
		VMCms = 4,

		/// <summary>
		/// Atari ST host
		/// </summary>
		AtariST = 5,

		/// <summary>
		/// OS2 HPFS host
		/// </summary>
		OS2 = 6,

		/// <summary>
		/// Macintosh host
		/// </summary>
		Macintosh = 7,

		/// <summary>
		/// Z-System host
		/// </summary>
		ZSystem = 8,

		/// <summary>
		/// Cp/M host
		/// </summary>
		Cpm = 9,

		/// <summary>
		/// Windows NTFS host
		/// </summary>
		WindowsNT = 10,

		/// <summary>
		/// MVS host
		/// </summary>
		MVS = 11,

		/// <summary>
		/// VSE host
		/// </summary>
		Vse = 12,

		/// <summary>
		/// Acorn Risc host
		/// </summary>
		AcornRisc = 13,

		/// <summary>
		/// Win 32 host using VFAT - FAT file system with long names
		/// </summary>
		Vfat = 14,

		/// <summary>
		/// Alternate MVS host
		/// </summary>
		AlternateMvs = 15,

		/// <summary>
		/// BeOS host
		/// </summary>
		BeOS = 16,

		/// <summary>
		/// Tandem host
		/// </summary>
		Tandem = 17,

		/// <summary>
		/// OS400 host
		/// </summary>
		OS400 = 18,

		/// <summary>
		/// OS/X (Darwin) host
		/// </summary>
		OSX = 19,

		/// <summary>
		/// WinZip AES meta host
		/// </summary>
		WinZipAES = 99,

		// 20 - 255 unused
	}
}
