using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Cryptography;
using _Generated = krger;
namespace qbmws
{
    /// <summary>
    /// Holds one parameter value and marshals it into a native buffer entry on first use; equality
    /// is by reference.
    /// </summary>
    [SecuritySafeCritical]
    internal sealed class cdzfc : IDisposable, IEquatable<cdzfc>
    {
        private _Generated.ufytd nativeBuffer;
        private bool isCachedBuffer;
        private bool disposed;
        private _Generated.mokxz bufferDataOwner;
        private int bufferDataLength;
        private readonly _Generated.pnzeq bufferType;
        private readonly object bufferSource;

        public cdzfc(_Generated.pnzeq bufferType, object bufferSource)
        {
            this.bufferType = bufferType;
            this.bufferSource = bufferSource;
            isCachedBuffer = false;
            bufferDataOwner = null;
            bufferDataLength = 0;
            disposed = false;
        }

        public _Generated.pnzeq oxgms
        {
            get
            {
                EnsureNotDisposed();
                return bufferType;
            }
        }

        public object dxpqm
        {
            get
            {
                EnsureNotDisposed();
                return bufferSource;
            }
        }

        public bool Equals(cdzfc other)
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
        /// The native copy is built once and cached; later calls return the same entry, so changes
        /// to the source afterwards are not seen.
        /// </summary>
        internal _Generated.ufytd xmpgo()
        {
            EnsureNotDisposed();
            if (isCachedBuffer)
            {
                return nativeBuffer;
            }
            nativeBuffer.fxjwt = oxgms;
            switch (oxgms)
            {
                case _Generated.pnzeq.xyjqz:
                case _Generated.pnzeq.PkcsKeyName:
                case _Generated.pnzeq.PkcsSecret:
                    // String types are sent as UTF-16 text with its terminator.
                    SetStringData(dxpqm.ToString());
                    break;
                case _Generated.pnzeq.unedr:
                case _Generated.pnzeq.abntf:
                case _Generated.pnzeq.dabbu:
                case _Generated.pnzeq.lksnk:
                case _Generated.pnzeq.lavyo:
                case _Generated.pnzeq.PkcsAlgorithmOid:
                case _Generated.pnzeq.PkcsAlgorithmParameters:
                    // A source that is not a byte array gives null here, and SetByteData then
                    // fails on data.Length.
                    byte[] data = dxpqm as byte[];
                    SetByteData(data);
                    break;
                case _Generated.pnzeq.xnuvr:
                    // The source must be a boxed int or the cast throws.
                    SetInt32Data((int)dxpqm);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            nativeBuffer.ocmzl = bufferDataOwner.DangerousGetHandle();
            nativeBuffer.jwuco = bufferDataLength;
            isCachedBuffer = true;
            return nativeBuffer;
        }

        private void EnsureNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(cdzfc).FullName);
            }
        }

        private void SetInt32Data(int data)
        {
            SetByteData(BitConverter.GetBytes(data));
        }

        /// <summary>
        /// Each call allocates new unmanaged memory and replaces the owner, so it must run once per
        /// buffer or the earlier block is lost.
        /// </summary>
        private void SetByteData(byte[] data)
        {
            bufferDataOwner = new _Generated.mokxz(Marshal.AllocHGlobal(data.Length));
            Marshal.Copy(data, 0, bufferDataOwner.DangerousGetHandle(), data.Length);
            bufferDataLength = data.Length;
        }

        private void SetStringData(string data)
        {
            bufferDataOwner = new _Generated.mokxz(MarshalHelper.StringToHGlobalUni(data));
            // Length counts the terminating null: "ab" is 4 bytes plus 2, giving 6.
            bufferDataLength = System.Text.Encoding.Unicode.GetByteCount(data) + 2;
        }

        public static implicit operator _Generated.ufytd(cdzfc managedBuffer)
        {
            return managedBuffer.xmpgo();
        }

        /// <summary>
        /// Unmanaged memory exists only after the buffer was marshaled, so it is freed only in that
        /// case.
        /// </summary>
        [SecuritySafeCritical]
        public void Dispose()
        {
            if (!disposed)
            {
                if (isCachedBuffer)
                {
                    bufferDataOwner.Dispose();
                }
                disposed = true;
            }
        }
    }
}
