/*
 * Provider-level file-system operations: create, rename, move and delete, read and save content,
 * and get or set length, attributes and times. Calls that change something return an
 * IFileSystemNode. The provider is IDisposable, so whoever creates one is responsible for calling
 * Dispose.
 */
using System;
using System.Collections.Generic;
using Rebex.IO.FileSystem;
namespace qbmws
{
	/// <summary>
	/// Most operations come in two overloads, one taking a node and one taking a path of type
	/// FileSystemPath.
	/// </summary>
	internal interface IFileSystemProvider : IFileSystemService, almxa, IDisposable, afqnv
	{
		string Name { get; }
		FileSystemCapabilities Capabilities { get; }
		object Tag { get; set; }
		IFileSystemNode CreateDirectory(IFileSystemNode parent, IFileSystemNode child);
		IFileSystemNode CreateDirectory(FileSystemPath parentPath, IFileSystemNode child);
		/// <summary>
		/// Rename takes a bare new name, not a path.
		/// </summary>
		IFileSystemNode Rename(IFileSystemNode node, string newName);
		IFileSystemNode Rename(FileSystemPath path, string newName);
		/// <summary>
		/// CreateFile has three overloads, and none takes both parent and child as paths.
		/// </summary>
		IFileSystemNode CreateFile(IFileSystemNode parent, IFileSystemNode child);
		IFileSystemNode CreateFile(IFileSystemNode parent, FileSystemPath childPath);
		IFileSystemNode CreateFile(FileSystemPath parentPath, IFileSystemNode child);
		/// <summary>
		/// Move covers all four pairings of node and path for source and target.
		/// </summary>
		IFileSystemNode Move(IFileSystemNode source, IFileSystemNode target);
		IFileSystemNode Move(FileSystemPath sourcePath, FileSystemPath targetPath);
		IFileSystemNode Move(FileSystemPath sourcePath, IFileSystemNode target);
		IFileSystemNode Move(IFileSystemNode source, FileSystemPath targetPath);
		IFileSystemNode Delete(IFileSystemNode node);
		IFileSystemNode Delete(FileSystemPath path);
		NodeContent GetContent(FileSystemPath path, NodeContentParameters contentParameters);
		NodeContent GetContent(IFileSystemNode node, NodeContentParameters contentParameters);
		IFileSystemNode SaveContent(FileSystemPath path, NodeContent content);
		IFileSystemNode SaveContent(IFileSystemNode node, NodeContent content);
		IFileSystemNode SetAttributes(IFileSystemNode node, NodeAttributes attributes);
		IFileSystemNode SetAttributes(FileSystemPath path, NodeAttributes attributes);
		long GetLength(IFileSystemNode node);
		long GetLength(FileSystemPath path);
		NodeAttributes GetAttributes(IFileSystemNode node);
		NodeAttributes GetAttributes(FileSystemPath path);
		NodeTimeInfo GetTimeInfo(IFileSystemNode node);
		NodeTimeInfo GetTimeInfo(FileSystemPath path);
		IFileSystemNode SetTimeInfo(IFileSystemNode node, NodeTimeInfo time);
		IFileSystemNode SetTimeInfo(FileSystemPath path, NodeTimeInfo time);
		/// <summary>
		/// The NodeType.All default comes from this interface signature. C# binds optional defaults
		/// at the call site from the static type, so a call made through an implementing class uses
		/// that class's default instead.
		/// </summary>
		IEnumerable<TNode> GetChildren<TNode>(IFileSystemNode node, NodeType type = NodeType.All) where TNode : class, IFileSystemNode;
		IEnumerable<TNode> GetChildren<TNode>(FileSystemPath path, NodeType type = NodeType.All) where TNode : class, IFileSystemNode;
		/// <summary>
		/// Turns a node into the FileSystemPath form that the path overloads accept.
		/// </summary>
		FileSystemPath GetPath(IFileSystemNode node);
	}
}
