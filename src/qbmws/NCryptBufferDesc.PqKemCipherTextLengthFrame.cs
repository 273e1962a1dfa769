using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Certificates;
using _Generated = krger;
namespace qbmws
{
    /// <summary>
    /// Marshals a hash algorithm name with a byte count into a native structure and owns both
    /// allocations.
    /// </summary>
    [SecuritySafeCritical]
    internal class wfjbk : IDisposable
    {
        private readonly SignatureHashAlgorithm signatureHashAlgorithm;
        private readonly int usedBytes;
        private readonly Func<_Generated.znlwt> baseAlgIdFunc;
        private readonly Func<IntPtr> intPtrFunc;
        private bool disposed;
        private _Generated.mokxz hashAlgHandle;
        private _Generated.mokxz baseAlgIdHandle;

        public wfjbk(SignatureHashAlgorithm hashingAlgorithmId, int usedBytes)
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

        public SignatureHashAlgorithm gjowr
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
        public int dxqaf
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

        public _Generated.znlwt hjopn()
        {
            EnsureNotDisposed();
            return baseAlgIdFunc();
        }

        /// <summary>
        /// The returned structure points into memory this object frees on Dispose, so keep it alive
        /// during the native call.
        /// </summary>
        public static implicit operator _Generated.znlwt(wfjbk managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.hjopn();
        }

        public static implicit operator IntPtr(wfjbk managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.etoem();
        }

        /// <summary>
        /// Triggers allocation first so the handle returned is set.
        /// </summary>
        public static implicit operator _Generated.mokxz(wfjbk managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            managedInfo.etoem();
            return managedInfo.baseAlgIdHandle;
        }

        public IntPtr etoem()
        {
            EnsureNotDisposed();
            return intPtrFunc();
        }

        /// <summary>
        /// The name is the enum's text form; the count field carries the value given to the
        /// constructor unchanged.
        /// </summary>
        private _Generated.znlwt CreateParameter()
        {
            AllocateAlgorithmName();
            return new _Generated.znlwt
            {
                umttu = hashAlgHandle.DangerousGetHandle(),
                lijev = dxqaf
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
            hashAlgHandle = new _Generated.mokxz(MarshalHelper.StringToHGlobalUni(gjowr.ToString()));
        }

        /// <summary>
        /// The pointer returned stays valid until Dispose.
        /// </summary>
        private IntPtr AllocateParameter()
        {
            _Generated.znlwt value = baseAlgIdFunc();
            baseAlgIdHandle = new _Generated.mokxz(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
            Marshal.StructureToPtr(value, baseAlgIdHandle.DangerousGetHandle(), false);
            return baseAlgIdHandle.DangerousGetHandle();
        }
    }
}
