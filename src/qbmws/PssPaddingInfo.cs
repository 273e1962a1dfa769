using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Certificates;
using _Generated = BCryptNative;
namespace qbmws
{
    /// <summary>
    /// Marshals a hash algorithm name with a byte count into a native structure and owns both
    /// allocations.
    /// </summary>
    [SecuritySafeCritical]
    internal class PssPaddingInfo : IDisposable
    {
        private readonly SignatureHashAlgorithm signatureHashAlgorithm;
        private readonly int usedBytes;
        private readonly Func<_Generated.BCryptPssPaddingInfo> baseAlgIdFunc;
        private readonly Func<IntPtr> intPtrFunc;
        private bool disposed;
        private _Generated.HGlobalHandle hashAlgHandle;
        private _Generated.HGlobalHandle baseAlgIdHandle;

        public PssPaddingInfo(SignatureHashAlgorithm hashingAlgorithmId, int usedBytes)
        {
            signatureHashAlgorithm = hashingAlgorithmId;
            this.usedBytes = usedBytes;
            baseAlgIdFunc = CreateParameter;
            // Both factories go through zklqx.mrwgk, and all native allocation in this class runs
            // through them.
            baseAlgIdFunc = zklqx.mrwgk(baseAlgIdFunc);
            intPtrFunc = AllocateParameter;
            intPtrFunc = zklqx.mrwgk(intPtrFunc);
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
        /// Unlike the other properties this one stays readable after Dispose.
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

        public _Generated.BCryptPssPaddingInfo ToNative()
        {
            EnsureNotDisposed();
            return baseAlgIdFunc();
        }

        /// <summary>
        /// The returned structure points into memory this object frees on Dispose, so keep it alive
        /// during the native call.
        /// </summary>
        public static implicit operator _Generated.BCryptPssPaddingInfo(PssPaddingInfo managedInfo)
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

        /// <summary>
        /// Triggers allocation first so the handle returned is set.
        /// </summary>
        public static implicit operator _Generated.HGlobalHandle(PssPaddingInfo managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            managedInfo.GetPointer();
            return managedInfo.baseAlgIdHandle;
        }

        public IntPtr GetPointer()
        {
            EnsureNotDisposed();
            return intPtrFunc();
        }

        /// <summary>
        /// The name is the enum's text form; the count field carries the value given to the
        /// constructor unchanged.
        /// </summary>
        private _Generated.BCryptPssPaddingInfo CreateParameter()
        {
            AllocateAlgorithmName();
            return new _Generated.BCryptPssPaddingInfo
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
            hashAlgHandle = new _Generated.HGlobalHandle(hnqjt.vcaur(HashAlgorithm.ToString()));
        }

        /// <summary>
        /// The pointer returned stays valid until Dispose.
        /// </summary>
        private IntPtr AllocateParameter()
        {
            _Generated.BCryptPssPaddingInfo value = baseAlgIdFunc();
            baseAlgIdHandle = new _Generated.HGlobalHandle(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
            Marshal.StructureToPtr(value, baseAlgIdHandle.DangerousGetHandle(), false);
            return baseAlgIdHandle.DangerousGetHandle();
        }
    }
}
