/*
 * Disposable authenticated-cipher step that takes source, nonce, associated data, key and
 * destination slices and returns an int.
 */
using System;
namespace qbmws
{
	internal interface IAeadTransform : IDisposable
	{
		int Process(ArraySlice<byte> source, ArraySlice<byte> nonce, ArraySlice<byte> ad, ArraySlice<byte> key, ArraySlice<byte> destination);
	}
}
