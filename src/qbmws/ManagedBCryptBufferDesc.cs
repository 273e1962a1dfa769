/*
 * Builds a BCrypt buffer descriptor from a slice of ManagedBCryptBuffer. The first ToNative
 * allocates one unmanaged block holding every element's native struct in order, filled from each
 * element's own ToNative, and caches the descriptor. Dispose then disposes the elements and the
 * block, so after marshalling the descriptor owns its buffers; an empty slice maps to a shared
 * descriptor with no allocation.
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
    internal sealed class ManagedBCryptBufferDesc : IDisposable
    {
        /// <summary>
        /// Shared descriptor with no buffers; being a struct, Empty hands out copies, so callers
        /// cannot change it.
        /// </summary>
        private static Native.BCryptBufferDesc emptyDesc;
        private bool cached;
        private Native.BCryptBufferDesc desc;

        /// <summary>
        /// The slice is set only by the constructor.
        /// </summary>
        [WriteOnce]
        private ArraySlice<ManagedBCryptBuffer> buffers;
        /// <summary>
        /// Owns the block of native structs; stays null when the slice is empty.
        /// </summary>
        private Native.HGlobalHandle bufferPoolHolder;
        private bool disposed;

        static ManagedBCryptBufferDesc()
        {
            emptyDesc = new Native.BCryptBufferDesc
            {
                BufferCount = 0,
                Buffers = IntPtr.Zero
            };
        }

        /// <summary>
        /// A null slice is rejected; an empty one is allowed and gives the empty descriptor.
        /// </summary>
        public ManagedBCryptBufferDesc(ArraySlice<ManagedBCryptBuffer> buffers)
        {
            if (buffers.IsNull)
            {
                throw new ArgumentNullException(nameof(buffers));
            }
            this.buffers = buffers;
            disposed = false;
        }

        public ManagedBCryptBufferDesc()
            : this(ArraySlice<ManagedBCryptBuffer>.Empty)
        {
        }

        public static Native.BCryptBufferDesc Empty
        {
            get
            {
                return emptyDesc;
            }
        }

        public Native.BCryptBufferDesc ToNative()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(ManagedBCryptBuffer).FullName);
            }
            if (cached)
            {
                return desc;
            }
            desc.Version = 0u;
            ArraySlice<ManagedBCryptBuffer> bufferList = buffers.Span;
            int count = bufferList.Count;
            // Later cached calls return desc, whose count and pointer still hold their zero
            // defaults, so the result matches emptyDesc.
            if (count == 0)
            {
                cached = true;
                return emptyDesc;
            }
            desc.BufferCount = count;
            // The block holds count structs back to back, e.g. three buffers take 3 * cbBuffer
            // bytes.
            int cbBuffer = Marshal.SizeOf(typeof(Native.BCryptBuffer));
            bufferPoolHolder = new Native.HGlobalHandle(Marshal.AllocHGlobal(cbBuffer * count));
            IntPtr poolStart = bufferPoolHolder.DangerousGetHandle();
            desc.Buffers = poolStart;
            IntPtr cursor = poolStart;
            bufferList = buffers.Span;
            using (ArraySlice<ManagedBCryptBuffer>.Enumerator enumerator = bufferList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // false because the block is fresh memory with no old struct to release.
                    Marshal.StructureToPtr(enumerator.Current.ToNative(), cursor, false);
                    // 64-bit arithmetic keeps the step right for both 32-bit and 64-bit pointers.
                    cursor = new IntPtr(cursor.ToInt64() + cbBuffer);
                }
            }
            cached = true;
            return desc;
        }

        [SecuritySafeCritical]
        public void Dispose()
        {
            if (!disposed)
            {
                // Elements are disposed only after marshalling; before that the caller still owns
                // them.
                if (cached)
                {
                    using (ArraySlice<ManagedBCryptBuffer>.Enumerator enumerator = buffers.Span.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            enumerator.Current.Dispose();
                        }
                    }
                    // Null when the slice was empty, since no block was allocated.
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
