using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;
using Rebex.Security.Cryptography;
using _Generated = krger;
namespace qbmws
{
    /// <summary>
    /// Builds a native buffer descriptor over a list of buffers once and owns the pooled entry
    /// array and the buffers' native data.
    /// </summary>
    [SecuritySafeCritical]
    internal sealed class jpapd : IDisposable
    {
        private static _Generated.brqtn emptyDesc;
        private bool cached;
        private _Generated.brqtn desc;

        [WriteOnce]
        private ArraySlice<cdzfc> buffers;
        private _Generated.mokxz bufferPoolHolder;
        private bool disposed;

        static jpapd()
        {
            emptyDesc = new _Generated.brqtn
            {
                wliae = 0,
                lwljb = IntPtr.Zero
            };
        }

        public jpapd(ArraySlice<cdzfc> buffers)
        {
            if (buffers.IsNull)
            {
                throw new ArgumentNullException(nameof(buffers));
            }
            this.buffers = buffers;
            disposed = false;
        }

        public jpapd()
            : this(ArraySlice<cdzfc>.Empty)
        {
        }

        public static _Generated.brqtn pbipw
        {
            get
            {
                return emptyDesc;
            }
        }

        /// <summary>
        /// The descriptor is built once; a list with no entries gives the shared empty descriptor
        /// and allocates nothing.
        /// </summary>
        public _Generated.brqtn lesnr()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(cdzfc).FullName);
            }
            if (cached)
            {
                return desc;
            }
            desc.vaian = 0u;
            ArraySlice<cdzfc> bufferList = buffers.Span;
            int count = bufferList.Count;
            if (count == 0)
            {
                cached = true;
                return emptyDesc;
            }
            desc.wliae = count;
            int cbBuffer = Marshal.SizeOf(typeof(_Generated.ufytd));
            // One block holds all entries side by side, e.g. three entries take three times the
            // entry size.
            bufferPoolHolder = new _Generated.mokxz(Marshal.AllocHGlobal(cbBuffer * count));
            IntPtr poolStart = bufferPoolHolder.DangerousGetHandle();
            desc.lwljb = poolStart;
            IntPtr cursor = poolStart;
            bufferList = buffers.Span;
            using (ArraySlice<cdzfc>.Enumerator enumerator = bufferList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // Each buffer marshals its own data here, and the entry pointers are valid
                    // until this object is disposed.
                    Marshal.StructureToPtr(enumerator.Current.xmpgo(), cursor, false);
                    cursor = new IntPtr(cursor.ToInt64() + cbBuffer);
                }
            }
            cached = true;
            return desc;
        }

        /// <summary>
        /// Buffers are disposed only after the descriptor was built, since only then do they hold
        /// native memory.
        /// </summary>
        [SecuritySafeCritical]
        public void Dispose()
        {
            if (!disposed)
            {
                if (cached)
                {
                    using (ArraySlice<cdzfc>.Enumerator enumerator = buffers.Span.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            enumerator.Current.Dispose();
                        }
                    }
                    if (bufferPoolHolder != null)
                    {
                        bufferPoolHolder.Dispose();
                    }
                }
                disposed = true;
            }
        }
    }
}
