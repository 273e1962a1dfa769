namespace qbmws
{
	internal interface IMailSession
	{
		/// <summary>
		/// Lists the items of a directory whose names match the pattern.
		/// </summary>
		IExtensionHolder List(string path, string pattern);
		ISyncStream Open(string path, FileOpenMode mode, QualityOfProtection access);
		void DeleteFile(string path);
		void DeleteDirectory(string path);
		void CreateDirectory(string path);
		ItemInfo GetInfo(string path);
		void SetInfo(string path, ItemInfo info);
		void CopyFile(string sourcePath, string targetPath);
		void Move(string sourcePath, string targetPath);
		PathSyntax GetPathSyntax();
	}
}
