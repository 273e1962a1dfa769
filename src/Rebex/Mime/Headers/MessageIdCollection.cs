using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Rebex.Mime.Headers
{
	/// <summary>
	/// Represents a strongly typed collection of message identifiers.
	/// </summary>
	/// <include file='termsof.xml' path='docs/doc[@for="HeaderValueCollection.ThreadSafety"]/*' />
	/// <seealso cref="Rebex.Mime.MimeMessage.References"/>
	/// <seealso cref="Rebex.Mime.MimeMessage.InReplyTo"/>
	/// <see cref="RfcReference">RFC 5322</see>
	[Serializable]
	internal sealed class MessageIdCollection : HeaderValueCollection, IEnumerable<MessageId>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MessageIdCollection"/> class.
		/// </summary>
		public MessageIdCollection() : base(typeof(MessageId))
		{
		}


		/// <summary>
		/// Converts the specified <see cref="MessageId"/> to a MessageIdCollection.
		/// </summary>
		/// <param name="messageId">The <see cref="MessageId"/> to convert to a <see cref="MessageIdCollection"/>.</param>
		/// <returns>A new <see cref="MessageIdCollection"/> that represents the specified <see cref="MessageId"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="messageId"/> is <b>null</b>.</exception>
		public static implicit operator MessageIdCollection(MessageId messageId)
		{
			if (messageId == null)
			{
				throw new ArgumentNullException("messageId");
			}

			// The returned collection holds exactly this one identifier, added through Add.
			MessageIdCollection col = new MessageIdCollection();
			col.Add(messageId);
			return col;
		}


		/// <summary>
		/// Converts specified string to a MessageIdCollection.
		/// </summary>
		/// <param name="messageIDs">The string representation of <see cref="MessageId"/> collection to convert to a <see cref="MessageIdCollection"/>.</param>
		/// <returns>A new <see cref="MessageIdCollection"/> that represents the specified string.</returns>
		/// <exception cref="FormatException"><paramref name="messageIDs"/> contains invalid value.</exception> 
		/// <exception cref="ArgumentNullException"><paramref name="messageIDs"/> is <b>null</b>.</exception>
		public static implicit operator MessageIdCollection(string messageIDs)
		{
			if (messageIDs == null)
			{
				throw new ArgumentNullException("messageIDs");
			}

			return new MessageIdCollection(new qbmws.MimeParser(messageIDs));
		}


		/// <summary>
		/// Adds a message identifier to the collection.
		/// </summary>
		/// <param name="messageId">
		/// The value of the identifier, including left and right angle brackets. The value must conform to message-id ABNF syntax.
		/// </param>
		/// <returns>The zero-based index at which messageId has been added.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="messageId"/> is <b>null</b>.</exception>
		public int Add(MessageId messageId)
		{
			if (messageId == null)
			{
				throw new ArgumentNullException("messageId");
			}
			// Null is rejected so that ToString and Encode can call members on every element
			// without a check.
			return AddItem(messageId);
		}


		/// <summary>
		/// Gets or sets the <see cref="MessageId"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>The <see cref="MessageId"/> at the specified index.</returns>
		/// <exception cref="ArgumentNullException">The <b>value</b> is <b>null</b>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
		public new MessageId this[int index]
		{
			get { return (MessageId)base[index]; }
			// warning CS0109: Member does not hide an inherited member.
			#pragma warning disable 109
			set
			{
				// Same null rule as Add, so no element of the collection is ever null.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				base[index] = value;
			}
			#pragma warning restore
		}


		/// <summary>
		/// Returns the string representation of this object.
		/// </summary>
		/// <returns>String representation of this object.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// The flag puts one space between identifiers and none before the first or after the
			// last; two ids give "<a@b> <c@d>", and an empty collection gives "".
			bool first = true;
			foreach (MessageId id in this)
			{
				if (!first)
				{
					sb.Append(' ');
				}
				first = false;
				sb.Append(id.ToString());
			}

			return sb.ToString();
		}


		/// <summary>
		/// Encodes this header to the MIME.
		/// </summary>
		/// <param name="writer">A TextWriter where value is written to.</param>
		/// <exception cref="ArgumentNullException">Parameter <b>writer</b> is <b>null</b>.</exception>
		public override void Encode(TextWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			bool first = true;
			foreach (MessageId id in this)
			{
				if (!first)
				{
					// The separator is written only between identifiers, never before the first
					// one; an empty collection writes nothing.
					qbmws.HeaderEncoder.WrapLine(writer);
				}
				first = false;
				id.Encode(writer);
			}
		}


		private MessageIdCollection(qbmws.MimeParser reader) : this()
		{
			// Delimiters are skipped before the exit check, so commas or semicolons at the start
			// or end never reach the identifier parser.
			while (true)
			{
				// skip RFC2822 delimiters (i.e. comma and semicolon)
				reader.SkipSymbols(new[] { ',', ';' });
				if (reader.IsEnd)
				{
					break;
				}

				// read single message id
				MessageId id = (MessageId)MessageId.ReadId(reader, false);

				// Parsed identifiers go through Add, so its null check applies to them too.
				this.Add(id);
			}
		}


		internal new static IHeader Parse(qbmws.MimeParser reader)
		{
			return new MessageIdCollection(reader);
		}


	    /// <include file='../../../_common/headers.xml' path='docs/doc[@for="HeaderValueCollection.CopyTo_2"]/*' />
		public void CopyTo(MessageId[] array, int index)
		{
			base.CopyTo(array, index);
		}

	    /// <summary>
	    /// Returns strongly typed message identifiers enumerator.
	    /// </summary>
	    /// <returns>Strongly typed message identifiers enumerator.</returns>
	    public new IEnumerator<MessageId> GetEnumerator()
	    {
	        // Hides the base enumerator, so foreach over this type yields MessageId without a
	        // cast.
	        return qbmws.ObjectListHelper.Cast<MessageId>(this).GetEnumerator();
	    }
	}
}
