using System;
using System.Collections.Generic;
using Rebex.IO.FileSystem;
namespace qbmws
{
	/// <summary>
	/// Most operations come in two overloads, one taking a node and one taking a path of type
	/// jizhw.
	/// </summary>
	internal interface IFileSystemProvider : jnukr, almxa, IDisposable, afqnv
	{
		string Name { get; }
		pshhq Capabilities { get; }
		object Tag { get; set; }
		IFileSystemNode CreateDirectory(IFileSystemNode parent, IFileSystemNode child);
		IFileSystemNode CreateDirectory(jizhw parentPath, IFileSystemNode child);
		IFileSystemNode Rename(IFileSystemNode node, string newName);
		IFileSystemNode Rename(jizhw path, string newName);
		IFileSystemNode CreateFile(IFileSystemNode parent, IFileSystemNode child);
		IFileSystemNode CreateFile(IFileSystemNode parent, jizhw childPath);
		IFileSystemNode CreateFile(jizhw parentPath, IFileSystemNode child);
		IFileSystemNode Move(IFileSystemNode source, IFileSystemNode target);
		IFileSystemNode Move(jizhw sourcePath, jizhw targetPath);
		IFileSystemNode Move(jizhw sourcePath, IFileSystemNode target);
		IFileSystemNode Move(IFileSystemNode source, jizhw targetPath);
		IFileSystemNode Delete(IFileSystemNode node);
		IFileSystemNode Delete(jizhw path);
		NodeContent GetContent(jizhw path, NodeContentParameters contentParameters);
		NodeContent GetContent(IFileSystemNode node, NodeContentParameters contentParameters);
		IFileSystemNode SaveContent(jizhw path, NodeContent content);
		IFileSystemNode SaveContent(IFileSystemNode node, NodeContent content);
		IFileSystemNode SetAttributes(IFileSystemNode node, NodeAttributes attributes);
		IFileSystemNode SetAttributes(jizhw path, NodeAttributes attributes);
		long GetLength(IFileSystemNode node);
		long GetLength(jizhw path);
		NodeAttributes GetAttributes(IFileSystemNode node);
		NodeAttributes GetAttributes(jizhw path);
		NodeTimeInfo GetTimeInfo(IFileSystemNode node);
		NodeTimeInfo GetTimeInfo(jizhw path);
		IFileSystemNode SetTimeInfo(IFileSystemNode node, NodeTimeInfo time);
		IFileSystemNode SetTimeInfo(jizhw path, NodeTimeInfo time);
		/// <summary>
		/// With the default NodeType.All, both files and directories are returned.
		/// </summary>
		IEnumerable<TNode> GetChildren<TNode>(IFileSystemNode node, NodeType type = NodeType.All) where TNode : class, IFileSystemNode;
		IEnumerable<TNode> GetChildren<TNode>(jizhw path, NodeType type = NodeType.All) where TNode : class, IFileSystemNode;
		jizhw GetPath(IFileSystemNode node);
	}
}
