/*
 * Named file-system failure codes with fixed, sparse numeric values; zero has no member, so the
 * default value of this enum matches none of them.
 */
namespace qbmws
{
	internal enum ErrorCode
	{
		FileNotFound = 2,
		PathNotFound = 3,
		AccessDenied = 5,
		InvalidHandle = 6,
		NoMoreFiles = 18,
		SeekError = 25,
		WriteFault = 29,
		ReadFault = 30,
		SharingViolation = 32,
		HandleDiskFull = 39,
		FileExists = 80,
		InvalidParameter = 87,
		OpenFailed = 110,
		DiskFull = 112,
		InvalidName = 123,
		DirectoryNotEmpty = 145,
		AlreadyExists = 183,
		FilenameExceedsRange = 206,
		InvalidDirectoryName = 267,
	}
}
