namespace qbmws
{
	internal interface IMailSession
	{
		/// <summary>
		/// Each call sends commands on this session, so it only works after a connection is open.
		/// </summary>
		IExtensionHolder Login(string uid, string pwd);
		ISyncStream AuthenticateDigest(string mnonce, FileOpenMode algo, QualityOfProtection saslLevel);
		void SendCommand(string data);
		void SelectFolder(string folder);
		void CreateFolder(string folder);
		ItemInfo GetMessage(string s);
		void StoreMessage(string folder, ItemInfo message);
		void CopyMessage(string t, string s);
		void MoveMessage(string t, string s);
		PathSyntax GetCapabilities();
	}
}
