/*
 * Node-level view of a file or directory: its name, path, kind, length, attributes and times are
 * properties, and changes are methods that each return an IFileSystemNode. Each node also names
 * its FileSystem provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rebex.IO.FileSystem;
namespace qbmws
{
	internal interface IFileSystemNode : IEnumerable<IFileSystemNode>, IEnumerable
	{
		IFileSystemProvider FileSystem { get; }
		string Name { get; }
		string DisplayName { get; }
		string FullPath { get; }
		FileSystemPath Path { get; }
		NodeType Kind { get; }
		IFileSystemNode Parent { get; }
		bool IsFile { get; }
		bool IsDirectory { get; }
		bool IsRoot { get; }
		bool IsHidden { get; }
		long Length { get; }
		NodeAttributes Attributes { get; }
		NodeTimeInfo TimeInfo { get; }
		bool IsReadOnly { get; }
		/// <summary>
		/// Slot of type object, the only property here that can be set.
		/// </summary>
		object Tag { get; set; }
		NodeSettings Settings { get; }
		IEnumerable<IFileSystemNode> GetChildren();
		/// <summary>
		/// Limits GetChildren to the given NodeType.
		/// </summary>
		IEnumerable<IFileSystemNode> GetChildren(NodeType type);
		NodeContent GetContent(NodeContentParameters contentParameters);
		/// <summary>
		/// Refresh and each change method below return an IFileSystemNode, and that node is what
		/// the caller gets back after the call.
		/// </summary>
		IFileSystemNode Refresh();
		IFileSystemNode Delete();
		IFileSystemNode Rename(string name);
		IFileSystemNode CreateDirectory(IFileSystemNode node);
		IFileSystemNode CreateFile(IFileSystemNode node);
		IFileSystemNode SetContent(NodeContent content);
		IFileSystemNode SetAttributes(NodeAttributes attributes);
		IFileSystemNode SetTimeInfo(NodeTimeInfo time);
		bool Exists();
		IFileSystemNode CopyWith(NodeCopySettings settings);
		bool Matches(Func<IFileSystemNode, bool> predicate);
	}
}
