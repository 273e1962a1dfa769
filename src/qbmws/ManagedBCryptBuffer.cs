/*
 * Wraps one BCrypt parameter buffer: a type tag and a managed source value that is marshalled into
 * unmanaged memory on the first ToNative. The resulting native struct is cached, so later calls
 * and implicit conversions return the same pointer. This object owns that memory: Dispose frees it
 * only if it was marshalled, and afterwards every accessor and ToNative throw
 * ObjectDisposedException.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Cryptography;
using Native = BCryptNative;
namespace qbmws
{
    [SecuritySafeCritical]
    internal sealed class ManagedBCryptBuffer : IDisposable, IEquatable<ManagedBCryptBuffer>
    {
        /// <summary>
        /// Cached native struct; valid only once isCachedBuffer is true.
        /// </summary>
        private Native.BCryptBuffer nativeBuffer;
        private bool isCachedBuffer;
        private bool disposed;
        /// <summary>
        /// Owns the marshalled data; null until ToNative runs.
        /// </summary>
        private Native.HGlobalHandle bufferDataOwner;
        /// <summary>
        /// Byte count of the marshalled data, including a string's terminator.
        /// </summary>
        private int bufferDataLength;
        private readonly Native.BCryptBufferType bufferType;
        private readonly object bufferSource;

        /// <summary>
        /// The source is not checked here; its kind must fit bufferType, which is found out only
        /// when ToNative marshals it.
        /// </summary>
        public ManagedBCryptBuffer(Native.BCryptBufferType bufferType, object bufferSource)
        {
            this.bufferType = bufferType;
            this.bufferSource = bufferSource;
            isCachedBuffer = false;
            bufferDataOwner = null;
            bufferDataLength = 0;
            disposed = false;
        }

        public Native.BCryptBufferType BufferType
        {
            get
            {
                EnsureNotDisposed();
                return bufferType;
            }
        }

        public object BufferSource
        {
            get
            {
                EnsureNotDisposed();
                return bufferSource;
            }
        }

        /// <summary>
        /// No == operator is defined, so this is reference identity, matching the identity hash of
        /// GetHashCode.
        /// </summary>
        public bool Equals(ManagedBCryptBuffer other)
        {
            if (other == null)
            {
                return false;
            }
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Strings become UTF-16 with a terminator, byte arrays are copied as they are, and the
        /// protocol value becomes four bytes; an unlisted type throws before anything is allocated.
        /// </summary>
        internal Native.BCryptBuffer ToNative()
        {
            EnsureNotDisposed();
            if (isCachedBuffer)
            {
                return nativeBuffer;
            }
            nativeBuffer.BufferType = BufferType;
            switch (BufferType)
            {
                case Native.BCryptBufferType.KdfHashAlgorithm:
                case Native.BCryptBufferType.PkcsKeyName:
                case Native.BCryptBufferType.PkcsSecret:
                    SetStringData(BufferSource.ToString());
                    break;
                case Native.BCryptBufferType.KdfSecretPrepend:
                case Native.BCryptBufferType.KdfSecretAppend:
                case Native.BCryptBufferType.KdfHmacKey:
                case Native.BCryptBufferType.KdfTlsPrfLabel:
                case Native.BCryptBufferType.KdfTlsPrfSeed:
                case Native.BCryptBufferType.PkcsAlgorithmOid:
                case Native.BCryptBufferType.PkcsAlgorithmParameters:
                    SetByteData(BufferSource as byte[]);
                    break;
                case Native.BCryptBufferType.KdfTlsPrfProtocol:
                    SetInt32Data((int)BufferSource);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The pointer stays valid only until Dispose, so the struct must not be used after
            // that.
            nativeBuffer.Buffer = bufferDataOwner.DangerousGetHandle();
            nativeBuffer.BufferLength = bufferDataLength;
            isCachedBuffer = true;
            return nativeBuffer;
        }

        private void EnsureNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(ManagedBCryptBuffer).FullName);
            }
        }

        private void SetInt32Data(int data)
        {
            // BitConverter uses machine byte order: on a little-endian host 0x0302 gives bytes 02
            // 03 00 00.
            SetByteData(BitConverter.GetBytes(data));
        }

        private void SetByteData(byte[] data)
        {
            // Unmanaged copy of the bytes; the handle frees it when disposed.
            bufferDataOwner = new Native.HGlobalHandle(Marshal.AllocHGlobal(data.Length));
            Marshal.Copy(data, 0, bufferDataOwner.DangerousGetHandle(), data.Length);
            bufferDataLength = data.Length;
        }

        private void SetStringData(string data)
        {
            bufferDataOwner = new Native.HGlobalHandle(MarshalHelper.StringToHGlobalUni(data));
            // Two bytes are added for the null terminator: "abc" gives 6 + 2 = 8 bytes.
            bufferDataLength = System.Text.Encoding.Unicode.GetByteCount(data) + 2;
        }

        /// <summary>
        /// Converting marshals at that point; the struct points into memory this object owns, so it
        /// must outlive the native call.
        /// </summary>
        public static implicit operator Native.BCryptBuffer(ManagedBCryptBuffer managedBuffer)
        {
            return managedBuffer.ToNative();
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (!disposed)
            {
                // Without marshalling nothing was allocated and bufferDataOwner is still null.
                if (isCachedBuffer)
                {
                    bufferDataOwner.Dispose();
                }
                disposed = true;
            }
        }
    }
}
