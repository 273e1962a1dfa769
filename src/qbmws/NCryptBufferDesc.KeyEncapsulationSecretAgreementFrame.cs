using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Certificates;
using _Generated = krger;
namespace qbmws
{
    /// <summary>
    /// Marshals a hash algorithm name into a native structure and keeps the name and structure
    /// memory alive until Dispose.
    /// </summary>
    [SecuritySafeCritical]
    internal class xnveq : IDisposable
    {
        private readonly SignatureHashAlgorithm signatureHashAlgorithm;

        private readonly Func<_Generated.cqdam> baseAlgIdFunc;

        private readonly Func<IntPtr> intPtrFunc;

        private bool disposed;

        private _Generated.mokxz hashAlgHandle;

        private _Generated.mokxz baseAlgIdHandle;

        public xnveq(SignatureHashAlgorithm hashingAlgorithmId)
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

        public SignatureHashAlgorithm qjjyc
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

        public _Generated.cqdam ttjsv()
        {
            EnsureNotDisposed();
            return baseAlgIdFunc();
        }

        /// <summary>
        /// Converting to the structure yields pointers owned by this object, so it must outlive any
        /// native call using them.
        /// </summary>
        public static implicit operator _Generated.cqdam(xnveq managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.ttjsv();
        }

        public static implicit operator IntPtr(xnveq managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.zduaz();
        }

        /// <summary>
        /// Runs the allocation before returning the handle so it is not null.
        /// </summary>
        public static implicit operator _Generated.mokxz(xnveq managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            managedInfo.zduaz();
            return managedInfo.baseAlgIdHandle;
        }

        public IntPtr zduaz()
        {
            EnsureNotDisposed();
            return intPtrFunc();
        }

        private _Generated.cqdam CreateParameter()
        {
            AllocateAlgorithmName();
            return new _Generated.cqdam
            {
                tnlli = hashAlgHandle.DangerousGetHandle()
            };
        }

        private void EnsureNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// The algorithm name is taken from the enum's text form.
        /// </summary>
        private void AllocateAlgorithmName()
        {
            hashAlgHandle = new _Generated.mokxz(MarshalHelper.StringToHGlobalUni(qjjyc.ToString()));
        }

        /// <summary>
        /// The structure pointer stays valid only until Dispose frees the block.
        /// </summary>
        private IntPtr AllocateParameter()
        {
            _Generated.cqdam value = baseAlgIdFunc();
            baseAlgIdHandle = new _Generated.mokxz(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
            Marshal.StructureToPtr(value, baseAlgIdHandle.DangerousGetHandle(), false);
            return baseAlgIdHandle.DangerousGetHandle();
        }
    }
}
