/*
 * Adapts the local .NET file APIs to the Rebex file-system abstraction. DotNetFileSystem maps each
 * path operation onto System.IO calls and passes every caught exception through ConvertException,
 * which turns it into a FileSystemException with a status. Open returns a DotNetFile that wraps an
 * asynchronous FileStream, and List returns a DirectoryEnumerator that yields ".", "..", and then
 * each entry as resolved by ReadInfo. DelegatingStream, TextMemoryStream and CircularBuffer are
 * standalone stream and buffer helpers.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System;
using Rebex.IO;
using Rebex.IO.FileSystem;
using System.Threading.Tasks;
namespace qbmws{
/// <summary>
/// Stream whose every member is forwarded to a replaceable delegate in an Operations table, so
/// single behaviours can be swapped without subclassing.
/// </summary>
internal class DelegatingStream:StreamBase{
/// <summary>
/// Every delegate except Close is invoked unchecked, so each of them must be set.
/// </summary>
private readonly DelegatingStream.Operations streamMapping;
/// <summary>
/// A mapping function in Create that returns null ends up here and throws ArgumentNullException.
/// </summary>
public DelegatingStream(DelegatingStream.Operations mapping){
streamMapping=mapping;
if(mapping==null){
throw new ArgumentNullException("mapping");}
}
public override bool CanRead{
get{
return streamMapping.CanRead();
}}
public override bool CanSeek{
get{
return streamMapping.CanSeek();
}}
public override bool CanWrite{
get{
return streamMapping.CanWrite();
}}
public override long Length{
get{
return streamMapping.Length();
}}
public override long Position{
get{
return streamMapping.GetPosition();
}
set{
streamMapping.SetPosition(value);
}}
public override void Flush(){
streamMapping.Flush();
}
public override long Seek(long offset,SeekOrigin origin){
return streamMapping.Seek(offset,origin);
}
public override void SetLength(long value){
streamMapping.SetLength(value);
}
public override int Read(byte[]buffer,int offset,int count){
return streamMapping.Read(buffer,offset,count);
}
public override void Write(byte[]buffer,int offset,int count){
streamMapping.Write(buffer,offset,count);
}
/// <summary>
/// Builds an Operations table whose delegates all forward to the given stream, then lets the
/// caller's mapping edit or replace it. For example, a mapping that sets p.Write to a throwing
/// lambda yields a read-only view while reads, seeks and Close still reach the stream.
/// </summary>
public static DelegatingStream Create(Stream stream,Func<DelegatingStream.Operations,DelegatingStream.Operations>mapping=null){
if(stream==null){
throw new ArgumentNullException("stream");}
// With no mapping, the identity function is used, so the default table is kept unchanged.
mapping=mapping??(p=>p);
var defaultMapping=new DelegatingStream.Operations();
defaultMapping.CanRead=()=>stream.CanRead;
defaultMapping.Close=stream.Close;
defaultMapping.CanSeek=()=>stream.CanSeek;
defaultMapping.Flush=stream.Flush;
defaultMapping.CanWrite=()=>stream.CanWrite;
defaultMapping.Length=()=>stream.Length;
defaultMapping.GetPosition=()=>stream.Position;
defaultMapping.Read=stream.Read;
defaultMapping.Seek=stream.Seek;
defaultMapping.SetLength=stream.SetLength;
defaultMapping.SetPosition=p=>stream.Position=p;
defaultMapping.Write=stream.Write;
return new DelegatingStream(mapping(defaultMapping));}
/// <summary>
/// Disposing closes the wrapped stream through the Close delegate; a mapping that nulls Close makes
/// dispose leave the underlying stream open.
/// </summary>
protected override void DisposeCore(){
if(streamMapping.Close==null){
return;}
streamMapping.Close();
}
/// <summary>
/// Mutable table of delegates that covers each Stream member DelegatingStream overrides, plus Close
/// for disposal.
/// </summary>
public class Operations{
public Func<bool>CanRead{get;set;}
public Func<bool>CanWrite{get;set;}
public Func<bool>CanSeek{get;set;}
public Func<long>Length{get;set;}
public Func<long>GetPosition{get;set;}
public Action Close{get;set;}
public Action Flush{get;set;}
public Func<byte[],int,int,int>Read{get;set;}
public Func<long,SeekOrigin,long>Seek{get;set;}
public Action<long>SetLength{get;set;}
public Action<long>SetPosition{get;set;}
public Action<byte[],int,int>Write{get;set;}
}
}
/// <summary>
/// Open-file handle that serves both the synchronous and the asynchronous stream interfaces over a
/// single FileStream. It also keeps the OS handle so that metadata can be set through Win32 calls.
/// </summary>
internal class DotNetFile:OpenFileBase,IAsyncStream,IAsyncMailConverter,ISyncStream,IMailConverter{
private readonly global::System.IO.FileStream stream;
/// <summary>
/// Kept separately so SetInfo on Windows can pass the raw handle to Win32FileSystem.SetItemInfo.
/// </summary>
private readonly SafeFileHandle handle;
/// <summary>
/// Set once by either close path. After that, every member that calls CheckDisposed throws.
/// </summary>
private bool disposed;
/// <summary>
/// Adopts an already opened FileStream, and the handle is read from it.
/// </summary>
[System.Security.SecuritySafeCritical]
public DotNetFile(global::System.IO.FileStream fs,QualityOfProtection access):base(access){
stream=fs;
handle=fs.SafeFileHandle;
}
[System.Security.SecuritySafeCritical]
public DotNetFile(SafeFileHandle sfh,QualityOfProtection access):base(access){
// Casting QualityOfProtection to FileAccess requires the two enums to share values. The handle must have been
// opened for async I/O to match the true flag.
stream=new global::System.IO.FileStream(sfh,(System.IO.FileAccess)access,4096,true);
handle=sfh;
}
/// <summary>
/// Idempotent close. Unlike Close, it closes without flushing to disk.
/// </summary>
Task IAsyncMailConverter.CloseAsync(bool abrupt){
if(disposed){
return TaskEx.CompletedTask;}
disposed=true;
stream.Close();
return TaskEx.CompletedTask;
}
long ISyncStream.Length{
get{
CheckDisposed();
return stream.Length;
}}
/// <summary>
/// Unlike CloseAsync, this flushes to disk before closing. A second call does nothing.
/// </summary>
public void Close(bool ed){
if(!disposed){
disposed=true;
stream.Flush(true);
stream.Close();
}}
/// <summary>
/// CheckDisposed and CheckCanRead run outside the try, so their exceptions reach the caller
/// unwrapped, while any stream failure becomes a ReadFault.
/// </summary>
public int Read(byte[]buffer,int offset,int count){
CheckDisposed();
CheckCanRead();
try{
return stream.Read(buffer,offset,count);
}catch(global::System.Exception e){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.ReadFault,e);
}}
public void Write(byte[]buffer,int offset,int count){
CheckDisposed();
CheckCanWrite();
try{
stream.Write(buffer,offset,count);
}catch(global::System.Exception e){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.WriteFault,e);
}}
/// <summary>
/// Parameter order is origin then offset, the reverse of Stream.Seek.
/// </summary>
public long Seek(FileMoveMethod origin,long offset){
CheckDisposed();
// TranslateSeekOrigin runs inside the try, so an unknown origin also surfaces as a SeekFault
// wrapping the InvalidOperationException.
try{
return stream.Seek(offset,TranslateSeekOrigin(origin));
}catch(global::System.Exception e){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.SeekFault,e);
}}
/// <summary>
/// Applies item metadata to the open file.
/// </summary>
[System.Security.SecuritySafeCritical]
public void SetInfo(ItemInfo info){
CheckDisposed();
// On Windows NT the whole ItemInfo goes to Win32FileSystem through the handle, and nothing below
// runs.
if(global::System.Environment.OSVersion.Platform==global::System.PlatformID.Win32NT){
Win32FileSystem.SetItemInfo(handle,info);
return;
}
// Elsewhere only the Length field is applied, through SetLength. Time and attribute fields are
// ignored on this path.
try{
if((info.Fields&ItemInfoFields.Length)!=0){
stream.SetLength(info.Length);
}}catch(global::System.Exception e){
throw DotNetFileSystem.ConvertException(e);
}}
/// <summary>
/// As an async method, failures from CheckDisposed or CheckCanRead are stored in the returned task
/// instead of being thrown from the call.
/// </summary>
async Task<int>IAsyncStream.ReadAsync(byte[]buffer,int offset,int count){
CheckDisposed();
CheckCanRead();
try{
return await TaskAwaitHelper.ConfigureAwait<int>(AsyncStreamHelper.ReadAsync(stream,buffer,offset,count,global::System.Threading.CancellationToken.None),false);
}catch(global::System.Exception e){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.ReadFault,e);
}}
/// <summary>
/// Exposes the live stream. Closing it directly bypasses the disposed flag.
/// </summary>
public global::System.IO.FileStream GetFileStream(){
return stream;
}
async Task IAsyncStream.WriteAsync(byte[]buffer,int offset,int count){
CheckDisposed();
CheckCanWrite();
try{
await TaskAwaitHelper.ConfigureAwait(AsyncStreamHelper.WriteAsync(stream,buffer,offset,count),false);
}catch(global::System.Exception e){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.WriteFault,e);
}}
/// <summary>
/// Not async, so the flush to disk runs synchronously and any error is thrown from the call itself
/// before a task exists.
/// </summary>
Task IAsyncStream.FlushAsync(){
CheckDisposed();
stream.Flush(true);
return TaskEx.CompletedTask;
}
/// <summary>
/// Maps the Rebex origin onto SeekOrigin one to one; any other value throws.
/// </summary>
private global::System.IO.SeekOrigin TranslateSeekOrigin(FileMoveMethod origin){
switch(origin){
case FileMoveMethod.Begin:
return global::System.IO.SeekOrigin.Begin;
case FileMoveMethod.Current:
return global::System.IO.SeekOrigin.Current;
case FileMoveMethod.End:
return global::System.IO.SeekOrigin.End;
default:
throw new global::System.InvalidOperationException(Invariant.Format("Unknown FileSeekOrigin: {0}",origin));
}}
private void CheckDisposed(){
if(disposed){
throw new ObjectDisposedException("DotNetFile");}}
public void Flush(){
CheckDisposed();
stream.Flush(true);
}}
/// <summary>
/// File system backed directly by System.IO on local paths. The share modes used by Open are fixed
/// at construction.
/// </summary>
internal class DotNetFileSystem:FileSystemBase{
/// <summary>
/// FileShare used for every Open.
/// </summary>
private readonly FileShare readShare;
/// <summary>
/// Extra sharing added only when a file is opened for reading alone.
/// </summary>
private readonly FileShare additionalWriteShare;
/// <summary>
/// Defaults let other openers read while this one holds a file and add nothing for read-only opens.
/// </summary>
public DotNetFileSystem():this(FileShare.Read,FileShare.None){
}
/// <summary>
/// Masking drops every flag but Read, Write and Delete. For example, ReadWrite|Inheritable is
/// stored as ReadWrite.
/// </summary>
public DotNetFileSystem(FileShare readShare,FileShare writeShare){
this.readShare=readShare&(FileShare.Read|FileShare.Write|FileShare.Delete);
additionalWriteShare=writeShare&(FileShare.Read|FileShare.Write|FileShare.Delete);
}
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability","CA2000:Dispose objects before losing scope",Justification="Reason = \"CallDispose() is used.\"")]
public override IExtensionHolder List(string path,string pattern){
if(path==null){
throw new ArgumentNullException("path");}
// A null or empty pattern becomes "*", which lists every entry.
if(pattern==null||pattern.Length==0){
pattern="*";}
var di=GetDirectoryInfo(path);
if(!di.Exists){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.PathNotFound);}
// Both dot entries are built from the listed directory itself, so "." and ".." report the same
// times and attributes.
var currentItem=CreateItem(di,".");
var parentItem=CreateItem(di,"..");
DotNetFileSystem.DirectoryEnumerator result=null;
try{
// Chooses between lazy enumeration and an eager array depending on RuntimePlatform.IsMono. Either way,
// listing errors raised here are converted through ConvertException.
if(!RuntimePlatform.IsMono){
result=new DotNetFileSystem.DirectoryEnumerator(currentItem,parentItem,Directory.EnumerateFileSystemEntries(path,pattern));
}else{
result=new DotNetFileSystem.DirectoryEnumerator(currentItem,parentItem,Directory.GetFileSystemEntries(path,pattern));
}}catch(global::System.Exception e){
throw ConvertException(e);
}
return result;
}
/// <summary>
/// Opens or creates a file and wraps it in a DotNetFile.
/// </summary>
public override ISyncStream Open(string path,FileOpenMode mode,QualityOfProtection access){
if(path==null){
throw new ArgumentNullException("path");}
// Mode and access are validated by the base class before any file is touched.
FileSystemBase.CheckOpenArguments(mode,access);
try{
var fileAccess=access;
var share=readShare;
// When access equals Read under the ReadWrite mask, the extra write share is added. For modes CreateNew,
// Create and Truncate the OS handle is opened with ReadWrite access instead, while the wrapper still
// records the caller's access.
if((access&QualityOfProtection.ReadWrite)==QualityOfProtection.Read){
share|=additionalWriteShare;
switch(mode){
case FileOpenMode.CreateNew:
case FileOpenMode.Create:
case FileOpenMode.Truncate:
fileAccess=QualityOfProtection.ReadWrite;
break;
}}
// Cast straight to FileMode and FileAccess, so FileOpenMode and QualityOfProtection values must match those enums
// numerically. 4096 is the buffer size and true asks for asynchronous I/O.
return new DotNetFile(new FileStream(path,(FileMode)mode,(FileAccess)fileAccess,share,4096,true),access);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
/// <summary>
/// Creates one level only.
/// </summary>
public override void CreateDirectory(string path){
if(path==null){
throw new ArgumentNullException("path");}
if(Directory.Exists(path)){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.AlreadyExists);}
// Requiring an existing parent stops Directory.CreateDirectory from silently creating missing
// intermediate directories.
if(!Directory.Exists(Path.GetDirectoryName(path))){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.PathNotFound);}
try{
Directory.CreateDirectory(path);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
public override void DeleteDirectory(string path){
if(path==null){
throw new ArgumentNullException("path");}
try{
Directory.Delete(path);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
/// <summary>
/// Deletes a file after confirming it exists.
/// </summary>
public override void DeleteFile(string path){
if(path==null){
throw new ArgumentNullException("path");}
var fileInfo=GetFileInfo(path);
// A path that names a directory is not a file here, so it is reported as FileNotFound.
if(!fileInfo.Exists){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.FileNotFound);}
try{
File.Delete(path);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
public override ItemInfo GetInfo(string path){
return ReadInfo(path);
}
/// <summary>
/// Tries the path as a file first, then as a directory, and returns null when neither exists.
/// DirectoryEnumerator relies on that null.
/// </summary>
internal static ItemInfo ReadInfo(string path){
if(path==null){
throw new global::System.ArgumentNullException("path");}
global::System.IO.FileSystemInfo info=GetFileInfo(path);
if(!info.Exists){
info=GetDirectoryInfo(path);
if(!info.Exists){
return null;}
}
return CreateItem(info,null);
}
/// <summary>
/// Converts a FileInfo or DirectoryInfo into an ItemInfo; a null name falls back to the item's own
/// Name.
/// </summary>
private static ItemInfo CreateItem(FileSystemInfo fsi,string name){
ItemType?type=(fsi is System.IO.FileInfo)?ItemType.File:ItemType.Directory;
// Only six attribute bits survive, and the cast keeps their numeric values, so ItemAttributes must
// share those values.
ItemAttributes?attrs=(ItemAttributes)(fsi.Attributes&(FileAttributes.ReadOnly|FileAttributes.Hidden|FileAttributes.System|FileAttributes.Archive|FileAttributes.SparseFile|FileAttributes.ReparsePoint));
var fileName=name??fsi.Name;
// Directories get a null size rather than zero.
long?fileSize=(fsi is System.IO.FileInfo)?((System.IO.FileInfo)fsi).Length:(long?)null;
var creationTime=fsi.CreationTimeUtc;
var lastModifiedTime=fsi.LastWriteTimeUtc;
var lastAccessTime=fsi.LastAccessTimeUtc;
return new ItemInfo(type,attrs,fileName,fileSize,creationTime,lastModifiedTime,lastAccessTime);
}
/// <summary>
/// Applies size and times to a file by path.
/// </summary>
public override void SetInfo(string path,ItemInfo info){
if(path==null){
throw new global::System.ArgumentNullException("path");}
var fileInfo=GetFileInfo(path);
// A directory path returns without changing anything, and a missing path is PathNotFound.
if(!fileInfo.Exists){
var di=GetDirectoryInfo(path);
if(di.Exists){
return;}
throw FileSystemBase.CreateError(FilesystemExceptionStatus.PathNotFound);}
if((info.Fields&ItemInfoFields.Length)!=0){
try{
// FileMode.Open with no access argument opens for read and write, so SetLength can both extend and
// truncate.
using(var fs=File.Open(path,FileMode.Open)){
fs.SetLength(info.Length);
}}catch(global::System.Exception e){
throw ConvertException(e);
}}
// Only the times whose flag bits are set in Fields are written. The size is changed first, by
// opening the file, because that would otherwise overwrite the write time just set; the creation
// time goes before the write time too, since where it cannot be stored it sets the write time.
if((info.Fields&(ItemInfoFields.CreationTime|ItemInfoFields.LastWriteTime|ItemInfoFields.LastAccessTime))!=0){
if((info.Fields&ItemInfoFields.CreationTime)!=0){
fileInfo.CreationTimeUtc=info.CreationTime;
}
if((info.Fields&ItemInfoFields.LastAccessTime)!=0){
fileInfo.LastAccessTimeUtc=info.LastAccessTime;
}
if((info.Fields&ItemInfoFields.LastWriteTime)!=0){
fileInfo.LastWriteTimeUtc=info.LastWriteTime;
}}
}
/// <summary>
/// Copies one file by path.
/// </summary>
public override void CopyFile(string sourcePath,string targetPath){
if(sourcePath==null){
throw new global::System.ArgumentNullException("sourcePath");}
if(targetPath==null){
throw new global::System.ArgumentNullException("targetPath");}
try{
if(Directory.Exists(sourcePath)){
// Thrown inside the try, so the caller receives it after conversion by ConvertException.
throw new NotSupportedException("COPY is not supported for directories.");
}
// The two-argument File.Copy does not overwrite, so an existing target fails and is converted.
File.Copy(sourcePath,targetPath);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
/// <summary>
/// Moves a file or directory by path.
/// </summary>
public override void Move(string sourcePath,string targetPath){
if(sourcePath==null){
throw new global::System.ArgumentNullException("sourcePath");}
if(targetPath==null){
throw new global::System.ArgumentNullException("targetPath");}
try{
// Directory.Move also accepts a file path, so this one call moves either kind.
Directory.Move(sourcePath,targetPath);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
/// <summary>
/// Describes the host platform's separators and invalid characters for path handling.
/// </summary>
public override PathSyntax GetPathSyntax(){
return new PathSyntax(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar,Path.VolumeSeparatorChar,false,true,RuntimePlatform.GetInvalidPathChars(),RuntimePlatform.IsLinux);
}
/// <summary>
/// Only builds the FileInfo object; malformed paths map to InvalidPath, and existence is left to
/// the caller.
/// </summary>
private static global::System.IO.FileInfo GetFileInfo(string path){
try{
return new global::System.IO.FileInfo(path);
}catch(global::System.NotSupportedException){
throw new FileSystemException(FilesystemExceptionStatus.InvalidPath);
}catch(global::System.ArgumentException){
throw new FileSystemException(FilesystemExceptionStatus.InvalidPath);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
private static global::System.IO.DirectoryInfo GetDirectoryInfo(string path){
try{
return new global::System.IO.DirectoryInfo(path);
}catch(global::System.NotSupportedException){
throw new FileSystemException(FilesystemExceptionStatus.InvalidPath);
}catch(global::System.ArgumentException){
throw new FileSystemException(FilesystemExceptionStatus.InvalidPath);
}catch(global::System.Exception e){
throw ConvertException(e);
}}
/// <summary>
/// Maps .NET exceptions to FileSystemException statuses. Typed exceptions are checked first, then
/// raw HResult codes that depend on the platform, and anything left becomes Unspecified.
/// </summary>
internal static global::System.Exception ConvertException(global::System.Exception e){
var argumentException=e as global::System.ArgumentException;
if(argumentException!=null){
// Argument errors about "path" are thrown here rather than returned, so callers doing "throw
// ConvertException(e)" still end up with an InvalidPath failure.
if(argumentException.ParamName=="path"){
throw FileSystemBase.CreateError(FilesystemExceptionStatus.InvalidPath);
}
throw new FileSystemException(FilesystemExceptionStatus.Unspecified,0,"Invalid argument.",e);
}
// The original exception is dropped for these typed cases, and only the status is kept.
if(e is global::System.IO.FileNotFoundException){
return FileSystemBase.CreateError(FilesystemExceptionStatus.FileNotFound);
}
if(e is global::System.IO.DirectoryNotFoundException){
return FileSystemBase.CreateError(FilesystemExceptionStatus.PathNotFound);
}
if(e is global::System.IO.DriveNotFoundException){
return FileSystemBase.CreateError(FilesystemExceptionStatus.InvalidPath);
}
if(e is global::System.IO.PathTooLongException){
return FileSystemBase.CreateError(FilesystemExceptionStatus.InvalidPath);
}
// Later checks work on the HResult.
int errorCode=ExceptionHelper.GetHResult(e);
FilesystemExceptionStatus status;
string message;
if(RuntimePlatform.IsWindows){
// Keeps the low 16 bits, so an HResult of 0x80070005 becomes error 5 before lookup. When the
// lookup gives Unspecified, control falls through to the Mono and generic cases.
errorCode&=0xffff;
message=Win32FileSystem.GetErrorMessage(errorCode,out status);
if(status!=FilesystemExceptionStatus.Unspecified){
return new FileSystemException(status,errorCode,message,e);
}}else{
// Checked whether or not IsWindows is set, before the platform-specific codes. Values 66 and 39 are
// compared as raw error numbers for the platforms named by the RuntimePlatform flags.
if((uint)errorCode==0x80070005){
return new FileSystemException(FilesystemExceptionStatus.AccessDenied,errorCode,"Access denied.",e);}
if(RuntimePlatform.IsMacOS||RuntimePlatform.IsFreeBSD){
switch((uint)errorCode){
case 66:
return new FileSystemException(FilesystemExceptionStatus.DirectoryNotEmpty,errorCode,"Directory is not empty.",e);
}}
else if(RuntimePlatform.IsLinux){
switch((uint)errorCode){
case 39:
return new FileSystemException(FilesystemExceptionStatus.DirectoryNotEmpty,errorCode,"Directory is not empty.",e);
}}
}
// Mono codes are checked after the platform checks, and on any operating system.
if(RuntimePlatform.IsMono){
switch((uint)errorCode){
case 0x80070091:
return new FileSystemException(FilesystemExceptionStatus.DirectoryNotEmpty,errorCode,"Directory is not empty.",e);
// This code is matched only together with the message prefix; otherwise it falls through to the
// generic result.
case 0x80131620:
if(e.Message.StartsWith("Directory does not exist",global::System.StringComparison.Ordinal)){
return new FileSystemException(FilesystemExceptionStatus.InvalidPath,errorCode,"Invalid path.",e);}
break;
}}
// The message only tells I/O exceptions apart from all others. The code is kept in the exception.
message=(e is global::System.IO.IOException)?"I/O error.":"Unspecified I/O error.";
return new FileSystemException(FilesystemExceptionStatus.Unspecified,errorCode,message,e);
}
/// <summary>
/// Listing that yields the current-directory item, then the parent item, then each directory entry,
/// and finally null.
/// </summary>
private class DirectoryEnumerator:IExtensionHolder,IMailConverter{
private IEnumerator<string>entries;
private ItemInfo currentItem;
private ItemInfo parentItem;
/// <summary>
/// One-item lookahead: true when entries.Current holds an entry not yet returned.
/// </summary>
private bool hasNext;
/// <summary>
/// Returns the pending entry and advances, or returns null when the list is exhausted; it throws
/// once Close has cleared entries.
/// </summary>
private string NextName(){
if(entries==null){
throw new ObjectDisposedException(GetType().FullName);}
if(hasNext){
var name=entries.Current;
hasNext=entries.MoveNext();
return name;
}
return null;
}
/// <summary>
/// Each dot item is cleared after it is returned, so each one appears once.
/// </summary>
public ItemInfo GetNext(){
var item=currentItem;if(item!=null){
currentItem=null;
return item;
}
item=parentItem;if(item!=null){
parentItem=null;
return item;
}
string name=null;
try{
name=NextName();
}catch(global::System.Exception e){
throw DotNetFileSystem.ConvertException(e);
}
if(name==null){
return null;}
// The entry string from Directory is a full path, so ReadInfo looks it up again and may return null
// if it vanished after listing; the next entry is taken then.
item=DotNetFileSystem.ReadInfo(name);
// Recursion skips entries that ReadInfo cannot find, so each such entry in a row adds one stack
// frame.
return item??GetNext();
}
/// <summary>
/// Listing items cannot be changed, so this does nothing.
/// </summary>
public void SetInfo(ItemInfo info){
}
/// <summary>
/// Disposes the enumerator once; later GetNext calls fail through NextName.
/// </summary>
public void Close(bool ed){
if(entries!=null){
entries.Dispose();
entries=null;
}}
/// <summary>
/// Priming MoveNext here loads the first entry, so NextName can test hasNext before reading
/// Current.
/// </summary>
public DirectoryEnumerator(ItemInfo parent,ItemInfo parentParent,IEnumerable<string>directoryEntries){
currentItem=parent;
parentItem=parentParent;
entries=directoryEntries.GetEnumerator();
hasNext=entries.MoveNext();
}}
}
/// <summary>
/// MemoryStream that carries an Encoding tag for whoever reads its contents. The stream itself
/// never uses the tag.
/// </summary>
internal class TextMemoryStream:MemoryStream{
private Encoding textEncoding;
public TextMemoryStream(Encoding encoding):base(){
textEncoding=encoding;
}
public Encoding TextEncoding{
get{
return textEncoding;
}
set{
textEncoding=value;
}}
}
/// <summary>
/// Fixed-size ring of bytes. Every access locks syncRoot, so one thread can write while another
/// reads.
/// </summary>
internal class CircularBuffer{
private readonly byte[]data;
private readonly int capacity;
private int readPosition;
/// <summary>
/// Count of unread bytes, starting at readPosition and wrapping past the end of data.
/// </summary>
private int available;
private readonly object syncRoot;
public CircularBuffer(int size){
data=new byte[size];
capacity=size;
syncRoot=new object();
}
public void Clear(){
lock(syncRoot){
readPosition=available=0;
}}
public int Capacity{
get{
return capacity;
}}
public int FreeSpace{
get{
return capacity-available;
}}
public int Available{
get{
return available;
}}
/// <summary>
/// Copies up to count bytes in at most two chunks, split where the ring wraps.
/// </summary>
public int Read(byte[]buffer,int offset,int count){
RuntimePlatform.CheckBufferArguments(buffer,offset,count);
if(count==0){
return 0;
}
lock(syncRoot){
// Clamped to what is stored, so reading more than is available returns fewer bytes without
// blocking.
var result=count=Math.Min(count,available);
while(count>0){
var write=Math.Min(count,capacity-readPosition);
Array.Copy(data,readPosition,buffer,offset,write);
offset+=write;
count-=write;
// Trace: capacity 8, readPosition 6, available 5 and count 4. The first chunk copies 2 bytes and
// wraps readPosition to 0, and the second copies 2 more, ending at readPosition 2 with 1 byte
// left.
readPosition=(readPosition+write)%capacity;
available-=write;
}
return result;
}}
/// <summary>
/// All-or-nothing: a write that does not fully fit throws, and no bytes are stored.
/// </summary>
public void Write(byte[]buffer,int offset,int count){
RuntimePlatform.CheckBufferArguments(buffer,offset,count);
if(count==0){
return;
}
lock(syncRoot){
if(count>FreeSpace){
throw new InvalidOperationException("Not enough space in the buffer.");
}
// The write point sits just past the last unread byte. With readPosition 6, available 1 and
// capacity 8, writing starts at 7 and wraps to 0 after one byte.
var from=(readPosition+available)%data.Length;
while(count>0){
var write=Math.Min(count,capacity-from);
Array.Copy(buffer,offset,data,from,write);
offset+=write;
count-=write;
from=(from+write)%capacity;
available+=write;
}}
}
/// <summary>
/// Returns the next byte as 0 to 255, or -1 when empty, matching the Stream.ReadByte convention.
/// </summary>
public int ReadByte(){
lock(syncRoot){
if(available==0)return-1;
var result=data[readPosition];
readPosition=(readPosition+1)%capacity;
available--;
return result;
}}
}
}
