/*
 * Holds an OAEP hash algorithm and label and builds from them a BCryptOaepPaddingInfo structure in
 * unmanaged memory. CreateParameter allocates the algorithm name and label buffers and fills the
 * structure. AllocateParameter then copies that structure into a third buffer, whose address
 * GetPointer and the IntPtr and HGlobalHandle conversions hand out. This object owns all three
 * buffers and frees them together in Dispose; after that, the properties, ToNative and GetPointer
 * throw ObjectDisposedException.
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
    internal sealed class OaepPaddingInfo : IDisposable
    {
        private readonly HashingAlgorithmId hashingAlgorithmId;

        private readonly byte[] publicHashedInformation;

        private readonly Func<Native.BCryptOaepPaddingInfo> bufferFactory;

        private readonly Func<IntPtr> intPtrFactory;

        private bool disposed;

        private Native.HGlobalHandle hashingAlgorithmIdHandle;

        private Native.HGlobalHandle publicHashedInformationHandle;

        private Native.HGlobalHandle descHandle;

        public OaepPaddingInfo(HashingAlgorithmId hashingAlgorithmId, byte[] publicHashedInformation)
        {
            this.hashingAlgorithmId = hashingAlgorithmId;
            // A null label is kept as an empty array, so later code never checks for null.
            this.publicHashedInformation = publicHashedInformation ?? new byte[0];
            // CreateParameter is assigned first and then replaced by its Memoize wrapper.
            // AllocateParameter calls bufferFactory, so every allocation goes through the wrapped
            // delegates.
            bufferFactory = CreateParameter;
            // Both factories are wrapped through DelegateHelper.Memoize, and every native allocation is
            // reached through them.
            bufferFactory = DelegateHelper.Memoize(bufferFactory);
            intPtrFactory = AllocateParameter;
            intPtrFactory = DelegateHelper.Memoize(intPtrFactory);
            disposed = false;
        }

        private IntPtr AllocateParameter()
        {
            // The structure points at the name and label buffers, so those are allocated before it
            // is copied out.
            Native.BCryptOaepPaddingInfo value = bufferFactory();
            descHandle = new Native.HGlobalHandle(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
            // fDeleteOld is false because the block was just allocated and holds no earlier
            // structure.
            Marshal.StructureToPtr(value, descHandle.DangerousGetHandle(), false);
            return descHandle.DangerousGetHandle();
        }

        public OaepPaddingInfo(HashingAlgorithmId hashingAlgorithmId)
            : this(hashingAlgorithmId, new byte[0])
        {
        }

        public HashingAlgorithmId HashAlgorithm
        {
            get
            {
                EnsureNotDisposed();
                return hashingAlgorithmId;
            }
        }

        public byte[] PublicHashedInformation
        {
            get
            {
                EnsureNotDisposed();
                return publicHashedInformation;
            }
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            // The flag makes a repeated Dispose do nothing; handles that were never allocated are
            // still null and are skipped.
            if (!disposed)
            {
                if (hashingAlgorithmIdHandle != null)
                {
                    hashingAlgorithmIdHandle.Dispose();
                }
                if (publicHashedInformationHandle != null)
                {
                    publicHashedInformationHandle.Dispose();
                }
                if (descHandle != null)
                {
                    descHandle.Dispose();
                }
                disposed = true;
            }
        }

        public Native.BCryptOaepPaddingInfo ToNative()
        {
            EnsureNotDisposed();
            return bufferFactory();
        }

        /// <summary>
        /// A null instance throws ArgumentNullException instead of converting to an empty
        /// structure.
        /// </summary>
        public static implicit operator Native.BCryptOaepPaddingInfo(OaepPaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.ToNative();
        }

        public static implicit operator IntPtr(OaepPaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.GetPointer();
        }

        public static implicit operator Native.HGlobalHandle(OaepPaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            // GetPointer is called only to make sure descHandle is set; the handle returned stays
            // owned by this object and is freed by its Dispose.
            managedInfo.GetPointer();
            return managedInfo.descHandle;
        }

        public IntPtr GetPointer()
        {
            EnsureNotDisposed();
            return intPtrFactory();
        }

        private Native.BCryptOaepPaddingInfo CreateParameter()
        {
            AllocateAlgorithmName();
            AllocatePublicInformation();
            return new Native.BCryptOaepPaddingInfo
            {
                AlgorithmId = hashingAlgorithmIdHandle.DangerousGetHandle(),
                Label = publicHashedInformationHandle.DangerousGetHandle(),
                LabelLength = PublicHashedInformation.Length
            };
        }

        private void EnsureNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void AllocateAlgorithmName()
        {
            // The algorithm name is the enum member's name, marshalled as a Unicode string.
            hashingAlgorithmIdHandle = new Native.HGlobalHandle(MarshalHelper.StringToHGlobalUni(HashAlgorithm.ToString()));
        }

        private void AllocatePublicInformation()
        {
            // An empty label is passed as a null pointer with LabelLength 0, with no allocation.
            if (PublicHashedInformation.Length == 0)
            {
                publicHashedInformationHandle = new Native.HGlobalHandle(IntPtr.Zero);
                return;
            }
            publicHashedInformationHandle = new Native.HGlobalHandle(Marshal.AllocHGlobal(PublicHashedInformation.Length));
            // The label bytes are copied into the new block, which Dispose frees through
            // publicHashedInformationHandle.
            Marshal.Copy(PublicHashedInformation, 0, publicHashedInformationHandle.DangerousGetHandle(), PublicHashedInformation.Length);
        }
    }
}
