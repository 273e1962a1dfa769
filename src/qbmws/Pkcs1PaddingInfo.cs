/*
 * Builds the BCrypt PKCS#1 padding information for one signature hash algorithm, either as a
 * managed structure or as a pointer to unmanaged memory. ToNative writes the algorithm's name into
 * unmanaged memory as a Unicode string and puts its address in the structure. GetPointer builds
 * the structure through the same factory and copies it into a second unmanaged block. Dispose
 * frees both blocks, and after that ToNative, GetPointer and HashAlgorithm throw
 * ObjectDisposedException. The structure points into memory this object owns, so the object must
 * not be disposed while native code still uses the structure or the pointer.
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
    internal class Pkcs1PaddingInfo : IDisposable
    {
        private readonly SignatureHashAlgorithm signatureHashAlgorithm;

        private readonly Func<Native.BCryptPkcs1PaddingInfo> baseAlgIdFunc;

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

        public Pkcs1PaddingInfo(SignatureHashAlgorithm hashingAlgorithmId)
        {
            signatureHashAlgorithm = hashingAlgorithmId;
            baseAlgIdFunc = CreateParameter;
            // Both factories are wrapped through DelegateHelper.Memoize, which every native allocation in
            // this class passes through.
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

        public Native.BCryptPkcs1PaddingInfo ToNative()
        {
            EnsureNotDisposed();
            return baseAlgIdFunc();
        }

        public static implicit operator Native.BCryptPkcs1PaddingInfo(Pkcs1PaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.ToNative();
        }

        public static implicit operator IntPtr(Pkcs1PaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.GetPointer();
        }

        public static implicit operator Native.HGlobalHandle(Pkcs1PaddingInfo managedInfo)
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

        private Native.BCryptPkcs1PaddingInfo CreateParameter()
        {
            // The name string must exist in unmanaged memory before its address can go into
            // AlgorithmId.
            AllocateAlgorithmName();
            return new Native.BCryptPkcs1PaddingInfo
            {
                AlgorithmId = hashAlgHandle.DangerousGetHandle()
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
            // carries the address of the unmanaged name string.
            Native.BCryptPkcs1PaddingInfo value = baseAlgIdFunc();
            baseAlgIdHandle = new Native.HGlobalHandle(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
            // The block is freshly allocated, so false is passed: there is no earlier structure
            // content to free.
            Marshal.StructureToPtr(value, baseAlgIdHandle.DangerousGetHandle(), false);
            return baseAlgIdHandle.DangerousGetHandle();
        }
    }
}
