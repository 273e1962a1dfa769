using System;
using System.IO;
using System.Text;
using System.Collections;
using qbmws;

namespace Rebex.Mime
{
	/// <summary>
	/// Represents MIME entity writer. When the stream is read from (with sequential <see cref="Read"/> calls), 
	/// it internally deconstructs message objects encoded in basic MIME lib format and returns individual strings.
	/// </summary>
	internal class MimeEntityStream : Stream
	{
		private static readonly byte[] NewLine = new byte[] { (byte)'\r', (byte)'\n' };
		private int itemIndex;
		private readonly ArrayList items;
		private readonly ByteQueueStream outputBuffer;
		private readonly Encoding encoding;
		private object entityState;
		private MimeEntity currentEntity;
		private MimeOptions options;

		/// <summary>
		/// Creates new instance of the <see cref="MimeEntityStream"/> class with specified parameters.
		/// </summary>
		/// <param name="message">This message content will be returned when stream is read from.</param>
		/// <param name="omitBoundaryAfterPreamble">Indicates if the top-level entity's preamble section should not have the boundary appended (this is the case when we're writing response.Body stream; otherwise we don't write whole MHTML file at once but first create headers then add Body data after the firt boundary).</param>
		/// <param name="omitInitialBoundary">Indicates if the entity's preamble should be completely omitted (only used wo MHTML exports).</param>
		/// <param name="encoding">Encoding used for encoding strings within the string-items contained in <paramref name="message"/> (not related to MIME encoding).</param>
		public MimeEntityStream(Rebex.Mime.MimeEntity message, bool omitBoundaryAfterPreamble, bool omitInitialBoundary, Encoding encoding)
		{
			// Unless bit 31 of Options (Option31) is set, PrepareToWrite runs before the message is flattened.
			if ((message.Options & MimeOptionValues.Option31) == 0)
			{
				// need to encode the message since the callers need to know the message length and thus we should prepare the collection arrays first
				message.PrepareToWrite();
			}

			// Items may be null, strings, MimeHeader, MimeEntity, ArraySlice<byte> or byte arrays;
			// ReadNextItem throws on any other type.
			items = new ArrayList();

			// flatten the tree
			message.Flatten(this.items, omitBoundaryAfterPreamble, omitInitialBoundary);

			// Holds bytes produced from items until Read drains them. It is also the output stream
			// handed to JoinableStringWriter and StartWriteBody.
			this.outputBuffer = new ByteQueueStream();

			this.encoding = encoding;

			this.options = message.Options;
		}

		/// <summary>
		/// Turns one item, or one more step of an unfinished entity, into bytes in outputBuffer.
		/// Returns false only when no entity is in progress and every item is consumed.
		/// </summary>
		private bool ReadNextItem()
		{
			// An entity left unfinished by StartWriteBody is continued before any later item is taken,
			// which keeps the output in item order.
			if (this.entityState != null)
			{
				// we are in the middle of writing a mime-entity
				this.entityState = currentEntity.ContinueWriteBody(this.entityState);

				// restore vars
				if (this.entityState == null)
				{
					this.currentEntity = null;

					// print NEWLINE and leave the rest (usually multipart entities have none)
					this.outputBuffer.Write(NewLine, 0, NewLine.Length);
				}

				return true;
			}
			else
			{
				// no entity may be halfway parsed

				// take next chunk
				if (this.itemIndex >= items.Count)
				{
					// end of collection, nothing more to read
					return false;
				}

				// read
				object next = items[itemIndex];
				this.itemIndex++;

				// return an item
				if (next == null)
				{
					// print NEWLINE
					this.outputBuffer.Write(NewLine, 0, NewLine.Length);
					return true;
				}
				// Strings use EncodingTools.Default, not the encoding field, and always get a
				// trailing CRLF.
				string s = next as string;
				if (s != null)
				{
					// print string
					byte[] strBuf = Rebex.EncodingTools.Default.GetBytes(s);
					this.outputBuffer.Write(strBuf, 0, strBuf.Length);
					this.outputBuffer.Write(NewLine, 0, NewLine.Length);

					return true;
				}

				if (next is MimeHeader)
				{
					// Each header gets a new writer with this stream's encoding and options.
					// Unlike strings, no CRLF is appended here.
					JoinableStringWriter wrt = new JoinableStringWriter(this.outputBuffer, this.encoding, this.options);
					((MimeHeader)next).Encode(wrt);

					return true;
				}

				MimeEntity mime = next as MimeEntity;
				if (mime != null)
				{
					// A non-null state means the entity is not fully written; ContinueWriteBody continues it
					// on later calls.
					this.entityState = mime.StartWriteBody(this.outputBuffer);
					if (this.entityState != null)
					{
						// this might need some nested calls until the mime-entity is written fully
						this.currentEntity = mime;
					}
					else
					{
						// print NEWLINE
						this.outputBuffer.Write(NewLine, 0, NewLine.Length);
					}

					return true;
				}

				if (next is ArraySlice<byte>)
				{
					ArraySlice<byte> seg = (ArraySlice<byte>)next;
					// The segment's three fields are passed as array, offset and count.
					this.outputBuffer.Write(seg.UnderlyingArray, seg.Offset, seg.Count);

					return true;
				}

				byte[] byteArr = next as byte[];
				if (byteArr != null)
				{
					this.outputBuffer.Write(byteArr, 0, byteArr.Length);

					return true;
				}

				// Any other item type stops reading with an exception.
				throw new MimeException("Unknown message item encountered.", MimeExceptionStatus.UnspecifiedError);
			}
		}

		/// <summary>
		/// Reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
		/// </summary>
		/// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the <paramref name="count"/> 
		/// values replaced by the bytes read from the current source.</param>
		/// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream.</param>
		/// <param name="count">The maximum number of bytes to read.</param>
		/// <returns>The total number of bytes written into the buffer. This can be less than the number of bytes requested if that many bytes 
		/// are not currently available, or zero (0) if the end of the stream has been reached.</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// Bytes are taken from outputBuffer first; new items are converted only while more
			// space remains.
			int i = 0;
			while (count > 0)
			{
				int j = outputBuffer.Read(buffer, offset, count);

				i += j;
				offset += j;
				count -= j;

				// we need more data, and it all must be written
				if (count > 0 && ReadNextItem() == false)
				{
					return i;
				}
			}

			return i;
		}

		#region IStream overridden members

		/// <summary>
		/// This stream always supports reading.
		/// </summary>
		public override bool CanRead
		{
			get { return true; }
		}

		/// <summary>
		/// Indicates that this stream does not support seeking.
		/// </summary>
		public override bool CanSeek
		{
			get { return false; }
		}

		/// <summary>
		/// Indicates that this stream does not support writing.
		/// </summary>
		public override bool CanWrite
		{
			get { return false; }
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public override void Flush()
		{
		}

		/// <summary>
		/// Always throws a <see cref="NotSupportedException"/>. This stream does not support seeking.
		/// </summary>
		public override long Length
		{
			// Callers that need the size must read the stream to the end.
			get { throw new NotSupportedException(); }
		}


		/// <summary>
		/// Always throws a <see cref="NotSupportedException"/>. This stream does not support seeking.
		/// </summary>
		public override long Position
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Always throws a <see cref="NotSupportedException"/>. This stream does not support seeking.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Always throws a <see cref="NotSupportedException"/>. This stream does not support seeking.
		/// </summary>
		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Always throws a <see cref="NotSupportedException"/>. This stream does not support writing.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		#endregion
	}

}
