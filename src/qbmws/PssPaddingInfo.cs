/*
 * Builds the BCrypt PSS padding information, a hash algorithm plus a salt length, either as a
 * managed structure or as a pointer to unmanaged memory. ToNative writes the algorithm's name into
 * unmanaged memory as a Unicode string and puts its address and the salt length in the structure.
 * GetPointer builds the structure through the same factory and copies it into a second unmanaged
 * block. Dispose frees both blocks, and after that ToNative, GetPointer and HashAlgorithm throw
 * ObjectDisposedException. The structure points into memory this object owns, so the object must
 * outlive any native use of the structure or the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Certificates;
using Native = BCryptNative;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class PssPaddingInfo : IDisposable
    {
        private readonly SignatureHashAlgorithm signatureHashAlgorithm;
        /// <summary>
        /// Salt length in bytes, copied unchanged into the structure's SaltLength field; the
        /// constructor does not check it.
        /// </summary>
        private readonly int usedBytes;
        private readonly Func<Native.BCryptPssPaddingInfo> baseAlgIdFunc;
        private readonly Func<IntPtr> intPtrFunc;
        private bool disposed;
        /// <summary>
        /// Unmanaged Unicode copy of the hash algorithm's name; it stays null until CreateParameter
        /// first runs.
        /// </summary>
        private Native.HGlobalHandle hashAlgHandle;
        /// <summary>
        /// Unmanaged copy of the padding structure; it stays null until AllocateParameter first
        /// runs.
        /// </summary>
        private Native.HGlobalHandle baseAlgIdHandle;

        public PssPaddingInfo(SignatureHashAlgorithm hashingAlgorithmId, int usedBytes)
        {
            signatureHashAlgorithm = hashingAlgorithmId;
            this.usedBytes = usedBytes;
            baseAlgIdFunc = CreateParameter;
            // Both factories go through DelegateHelper.Memoize, and all native allocation in this class runs
            // through them.
            baseAlgIdFunc = DelegateHelper.Memoize(baseAlgIdFunc);
            intPtrFunc = AllocateParameter;
            intPtrFunc = DelegateHelper.Memoize(intPtrFunc);
            disposed = false;
        }

        public SignatureHashAlgorithm HashAlgorithm
        {
            get
            {
                EnsureNotDisposed();
                return signatureHashAlgorithm;
            }
        }

        /// <summary>
        /// Unlike HashAlgorithm, this getter still works after Dispose.
        /// </summary>
        public int SaltLength
        {
            get
            {
                return usedBytes;
            }
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            // This guard makes a second call do nothing, and a handle that was never allocated is
            // skipped.
            if (!disposed)
            {
                if (hashAlgHandle != null)
                {
                    hashAlgHandle.Dispose();
                }
                if (baseAlgIdHandle != null)
                {
                    baseAlgIdHandle.Dispose();
                }
                disposed = true;
            }
        }

        public Native.BCryptPssPaddingInfo ToNative()
        {
            EnsureNotDisposed();
            return baseAlgIdFunc();
        }

        public static implicit operator Native.BCryptPssPaddingInfo(PssPaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.ToNative();
        }

        public static implicit operator IntPtr(PssPaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.GetPointer();
        }

        public static implicit operator Native.HGlobalHandle(PssPaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            // GetPointer is called only to fill baseAlgIdHandle, which would otherwise still be
            // null the first time this conversion is used.
            managedInfo.GetPointer();
            return managedInfo.baseAlgIdHandle;
        }

        public IntPtr GetPointer()
        {
            EnsureNotDisposed();
            return intPtrFunc();
        }

        private Native.BCryptPssPaddingInfo CreateParameter()
        {
            // The name string must exist in unmanaged memory before its address can go into
            // AlgorithmId.
            AllocateAlgorithmName();
            return new Native.BCryptPssPaddingInfo
            {
                AlgorithmId = hashAlgHandle.DangerousGetHandle(),
                SaltLength = SaltLength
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
            // Going through HashAlgorithm rather than the field also checks for disposal.
            hashAlgHandle = new Native.HGlobalHandle(MarshalHelper.StringToHGlobalUni(HashAlgorithm.ToString()));
        }

        private IntPtr AllocateParameter()
        {
            // Built through baseAlgIdFunc, the factory ToNative also uses, so the copied structure
            // carries the name string's address and the salt length.
            Native.BCryptPssPaddingInfo value = baseAlgIdFunc();
            baseAlgIdHandle = new Native.HGlobalHandle(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
            // The block is freshly allocated, so false is passed: there is no earlier structure
            // content to free.
            Marshal.StructureToPtr(value, baseAlgIdHandle.DangerousGetHandle(), false);
            return baseAlgIdHandle.DangerousGetHandle();
        }
    }
}
