using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Cryptography;
using _Generated = krger;
namespace qbmws
{
    /// <summary>
    /// Marshals a hash algorithm name plus optional public data into a native parameter structure
    /// and owns all three allocations.
    /// </summary>
    [SecuritySafeCritical]
    internal sealed class kxede : IDisposable
    {
        private readonly HashingAlgorithmId hashingAlgorithmId;

        private readonly byte[] publicHashedInformation;

        private readonly Func<_Generated.qcekf> bufferFactory;

        private readonly Func<IntPtr> intPtrFactory;

        private bool disposed;

        private _Generated.mokxz hashingAlgorithmIdHandle;

        private _Generated.mokxz publicHashedInformationHandle;

        private _Generated.mokxz descHandle;

        public kxede(HashingAlgorithmId hashingAlgorithmId, byte[] publicHashedInformation)
        {
            this.hashingAlgorithmId = hashingAlgorithmId;
            // Null public data is treated as empty so length reads never fail.
            this.publicHashedInformation = publicHashedInformation ?? new byte[0];
            bufferFactory = CreateParameter;
            // Both factories are wrapped through DelegateHelper.Memoize, and every native allocation is
            // reached through them.
            bufferFactory = DelegateHelper.Memoize(bufferFactory);
            intPtrFactory = AllocateParameter;
            intPtrFactory = DelegateHelper.Memoize(intPtrFactory);
            disposed = false;
        }

        /// <summary>
        /// Places the parameter structure in unmanaged memory; the returned pointer stays valid
        /// until Dispose.
        /// </summary>
        private IntPtr AllocateParameter()
        {
            _Generated.qcekf value = bufferFactory();
            descHandle = new _Generated.mokxz(Marshal.AllocHGlobal(Marshal.SizeOf(value)));
            Marshal.StructureToPtr(value, descHandle.DangerousGetHandle(), false);
            return descHandle.DangerousGetHandle();
        }

        public kxede(HashingAlgorithmId hashingAlgorithmId)
            : this(hashingAlgorithmId, new byte[0])
        {
        }

        public HashingAlgorithmId fmbly
        {
            get
            {
                EnsureNotDisposed();
                return hashingAlgorithmId;
            }
        }

        public byte[] kpsvy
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

        public _Generated.qcekf yyvvv()
        {
            EnsureNotDisposed();
            return bufferFactory();
        }

        public static implicit operator _Generated.qcekf(kxede managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.yyvvv();
        }

        public static implicit operator IntPtr(kxede managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            return managedInfo.zcimr();
        }

        /// <summary>
        /// Forces allocation first so the returned handle is not null.
        /// </summary>
        public static implicit operator _Generated.mokxz(kxede managedInfo)
        {
            if (managedInfo == null)
            {
                throw new ArgumentNullException(nameof(managedInfo));
            }
            managedInfo.zcimr();
            return managedInfo.descHandle;
        }

        public IntPtr zcimr()
        {
            EnsureNotDisposed();
            return intPtrFactory();
        }

        /// <summary>
        /// The name is sent as the enum's text form; the length field equals the public data
        /// length, zero when empty.
        /// </summary>
        private _Generated.qcekf CreateParameter()
        {
            AllocateAlgorithmName();
            AllocatePublicInformation();
            return new _Generated.qcekf
            {
                mmbpl = hashingAlgorithmIdHandle.DangerousGetHandle(),
                nmvwg = publicHashedInformationHandle.DangerousGetHandle(),
                ncnnr = kpsvy.Length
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
            hashingAlgorithmIdHandle = new _Generated.mokxz(MarshalHelper.StringToHGlobalUni(fmbly.ToString()));
        }

        private void AllocatePublicInformation()
        {
            // Empty data is sent as a null pointer with length zero instead of a zero-size
            // allocation.
            if (kpsvy.Length == 0)
            {
                publicHashedInformationHandle = new _Generated.mokxz(IntPtr.Zero);
                return;
            }
            publicHashedInformationHandle = new _Generated.mokxz(Marshal.AllocHGlobal(kpsvy.Length));
            Marshal.Copy(kpsvy, 0, publicHashedInformationHandle.DangerousGetHandle(), kpsvy.Length);
        }
    }
}
