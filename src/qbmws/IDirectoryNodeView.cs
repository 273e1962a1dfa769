/*
 * Node that wraps an Original node and offers Resolve, which returns a node, plus separate reader
 * and writer accessors of one type.
 */
using System.Collections;
using System.Collections.Generic;
namespace qbmws
{
	internal interface IDirectoryNodeView : IFileSystemNode, IEnumerable<IFileSystemNode>, IEnumerable
	{
		IFileSystemNode Original { get; }
		IFileSystemNode Resolve();
		IDirectoryViewAccessor GetReader();
		IDirectoryViewAccessor GetWriter();
	}
}
