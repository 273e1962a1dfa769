/*
 * Declares internal contracts for storage trees, byte transports, packet parsing, cryptographic
 * transforms and logging. INodeResolver finds nodes by FileSystemPath. INodeFactory creates
 * entries, streams and storages under an IStorageNode parent, and IStorageNode enumerates and adds
 * children. Synchronous channels address buffers by offset and count, while the async sender and
 * receiver take ArraySegment. Key, cipher and signer contracts pass PrivateKeyInfo, PublicKeyInfo,
 * CipherOptions or SignatureParameters.
 */
namespace qbmws
{
    internal interface INodeResolver
    {
        /// <summary>
        /// The generic overloads constrain TNode to a class that implements ITreeNode, so results
        /// come back typed without a cast per node.
        /// </summary>
        System.Collections.Generic.IEnumerable<ITreeNode> GetNodes(System.Collections.Generic.IEnumerable<FileSystemPath> keys);

        System.Collections.Generic.IEnumerable<TNode> GetNodes<TNode>(System.Collections.Generic.IEnumerable<FileSystemPath> keys) where TNode : class, ITreeNode;

        ITreeNode GetNode(FileSystemPath key);

        TNode GetNode<TNode>(FileSystemPath key) where TNode : class, ITreeNode;

        bool Contains(FileSystemPath key);

        /// <summary>
        /// Contains tests by path and ContainsNode by the node itself.
        /// </summary>
        bool ContainsNode(ITreeNode node);

        IStorageNode GetRoot();
    }

    internal partial interface INodeFactory
    {
        IEntryNode CreateEntry(string name, IStorageNode parent, NodeSettings options);

        IStreamNode CreateStream(string name, IStorageNode parent, NodeSettings options);

        IStorageNode CreateStorage(string name, IStorageNode parent, NodeSettings options);
    }

    internal interface ILinkedItem
    {
        void Unlink();

        void Link(ILinkedItem other);
    }

    internal interface IByteSource
    {
        byte[] GetBytes();
    }

    internal interface IBlockingChannel
    {
        int Timeout { get; set; }

        /// <summary>
        /// Receive and Send address the buffer by offset and count and return an int, the same
        /// shape as Socket.Receive and Socket.Send. Poll takes its own timeout apart from the
        /// Timeout property.
        /// </summary>
        bool Poll(int timeout);

        int Receive(byte[] buffer, int offset, int count);

        int Send(byte[] buffer, int offset, int count);

        void Close();
    }

    internal interface ISigner
    {
        /// <summary>
        /// Sign and Verify take the same SignatureParameters type, so one value can describe both
        /// directions.
        /// </summary>
        byte[] Sign(byte[] data, SignatureParameters algorithm);

        bool Verify(byte[] data, byte[] signature, SignatureParameters algorithm);
    }

    internal interface IKeyMaterialDeriverFactory
    {
        Rebex.Security.Cryptography.KeyMaterialDeriver CreateDeriver(byte[] secret);
    }

    internal interface IAlgorithmTransform
    {
        Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier Algorithm { get; }

        byte[] Transform(byte[] data);
    }

    internal interface IAsyncReceiver : IAsyncTransport, System.IDisposable, IAsyncDisposableResource
    {
        /// <summary>
        /// The ArraySegment carries the array, offset and count together as one value.
        /// </summary>
        System.Threading.Tasks.Task<int> ReceiveAsync(System.ArraySegment<byte> data);
    }

    internal interface IDataChannel
    {
        ChannelKind Kind { get; }

        void Write(byte[] buffer, int offset, int count, WriteFlags flags);

        int Read(byte[] buffer, int offset, int count);

        int Available();
    }

    internal interface IPacketReader : System.IDisposable
    {
        int Count { get; }

        int Position { get; set; }

        void Skip(int count);

        byte ReadByte();

        void Read(byte[] buffer, int offset, int count);

        byte[] ReadBytes(int count);

        ArraySlice<byte> ReadByteSegment(int count);

        /// <summary>
        /// Takes no count, unlike ReadBytes, so its length comes from the reader's own state.
        /// </summary>
        byte[] ReadRemaining();

        bool ReadBoolean();

        long ReadInt64();

        ulong ReadUInt64();

        int ReadInt32();

        uint ReadUInt32();

        short ReadInt16();

        ushort ReadUInt16();

        byte[] ReadData();

        string ReadString();

        string ReadText();

        string[] ReadStringList();

        byte[] ReadNumber();

        string ReadName();

        /// <summary>
        /// The Segment methods return ArraySlice&lt;byte&gt; where their counterparts return
        /// byte[].
        /// </summary>
        ArraySlice<byte> ReadDataSegment();

        ArraySlice<byte> ReadNumberSegment();

        ArraySlice<byte> ReadSegment(ArraySlice<byte> buffer);
    }

    internal interface IFileSystemItemTracker
    {
        void Add(Rebex.IO.FileSystemItem item);

        void Remove(Rebex.IO.FileSystemItem item);

        bool Contains(Rebex.IO.FileSystemItem item);

        bool ContainsPath(string path);
    }

    internal interface IPrivateKeyCodec
    {
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo Decode(byte[] data);

        byte[] Encode(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key);
    }

    internal interface IHandler
    {
        void Handle(IExportablePrivateKey item);
    }

    internal interface IValueStore
    {
        object GetValue(string name);

        /// <summary>
        /// Values pass as object, so a caller casts the result of GetValue back to the type it
        /// stored.
        /// </summary>
        void SetValue(string name, object value);
    }

    internal interface IStorageNode : ITreeNode, System.Collections.Generic.IEnumerable<ITreeNode>, System.Collections.IEnumerable
    {
        System.Collections.Generic.IEnumerable<IStorageNode> GetStorages();

        System.Collections.Generic.IEnumerable<IStreamNode> GetStreams();

        ITreeNode Add(ITreeNode node);

        IStorageNodeInfo GetInfo();
    }

    internal interface ILogSink
    {
        /// <summary>
        /// Level can be read before Write is called. The second Write adds a byte range given by
        /// offset and length.
        /// </summary>
        Rebex.LogLevel Level { get; }

        void Write(Rebex.LogLevel level, string area, string message);

        void Write(Rebex.LogLevel level, string area, string message, byte[] buffer, int offset, int length);
    }

    internal interface IContextProvider
    {
        IProviderContext Context { get; }
    }

    internal interface IReadOnlyMap
    {
        object this[string key] { get; }

        System.Collections.Generic.ICollection<string> Keys { get; }

        System.Collections.Generic.ICollection<object> Values { get; }

        bool ContainsKey(string key);

        /// <summary>
        /// The interface does not inherit IEnumerable, but its public GetEnumerator still lets
        /// foreach walk it. LINQ methods, which need IEnumerable, do not apply directly.
        /// </summary>
        System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, object>> GetEnumerator();
    }

    internal interface IAsyncSender : IAsyncTransport, System.IDisposable, IAsyncDisposableResource
    {
        System.Threading.Tasks.Task<int> SendAsync(System.ArraySegment<byte> data);

        /// <summary>
        /// Returns a plain Task because, unlike SendAsync, there is no count to report.
        /// </summary>
        System.Threading.Tasks.Task ShutdownAsync();
    }

    internal interface IAsyncSegmentSource<T>
    {
        /// <summary>
        /// The callback gets each segment along with an object of the same type as state and
        /// returns a Task, which ForEachAsync can await before going on.
        /// </summary>
        System.Threading.Tasks.Task ForEachAsync(System.Func<System.ArraySegment<T>, object, System.Threading.Tasks.Task> callback, object state);
    }

    internal interface IByteTransform
    {
        byte[] Transform(byte[] data);
    }

    internal interface IPropertyAccessor
    {
        T GetProperty<T>(object target, string name);

        void SetProperty<T>(object target, string name, T value);
    }

    /// <summary>
    /// Mirrors members of System.Security.Cryptography.SymmetricAlgorithm, so an implementation can
    /// forward each one to such an instance.
    /// </summary>
    internal interface ISymmetricAlgorithm
    {
        byte[] Key { get; set; }

        byte[] IV { get; set; }

        int KeySize { get; set; }

        System.Security.Cryptography.KeySizes[] LegalKeySizes { get; }

        System.Security.Cryptography.ICryptoTransform CreateEncryptor();

        System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv);

        System.Security.Cryptography.ICryptoTransform CreateDecryptor();

        System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv);

        void GenerateKey();

        void GenerateIV();
    }

    /// <summary>
    /// Offers only an indexer and Count, so callers loop from 0 to Count - 1.
    /// </summary>
    internal interface IIndexedList<T>
    {
        T this[int index] { get; }

        int Count { get; }
    }

    internal interface IKeyAlgorithmFactory
    {
        IKeyAlgorithm Create();

        IKeyAlgorithm CreateFromPrivateKey(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKey);

        IKeyAlgorithm CreateFromPublicKey(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKey);
    }

    internal interface IByteBuffer
    {
        byte[] ToArray();

        void WriteTo(System.IO.Stream stream);

        /// <summary>
        /// Index and Length are long, wider than the int indexing of byte[].
        /// </summary>
        byte GetByte(long index);

        long Length { get; }
    }

    /// <summary>
    /// Same shape as System.Converter&lt;TInput, TOutput&gt;.
    /// </summary>
    internal delegate TOutput Transformer<TInput, TOutput>(TInput input);

    internal interface ICipherFactory
    {
        /// <summary>
        /// All four creators take a key and CipherOptions, and only CreateAeadTransform returns a
        /// type declared here.
        /// </summary>
        nzjbc CreateFirst(byte[] key, CipherOptions options);

        qkxoi CreateSecond(byte[] key, CipherOptions options);

        tymwc CreateThird(byte[] key, CipherOptions options);

        IAeadTransform CreateAeadTransform(byte[] key, CipherOptions options);
    }

    internal interface IKeyProvider
    {
        System.Security.Cryptography.CspParameters GetCspParameters();

        Rebex.Security.Cryptography.Pkcs.PublicKeyInfo GetPublicKey();

        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo GetPrivateKey(bool exportable);
    }

    internal interface IBlockTransform : System.IDisposable
    {
        int InputBlockSize { get; }

        void SetKey(byte[] key);

        void SetIV(byte[] iv);

        int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
    }
}
