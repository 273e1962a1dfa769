/*
 * Parses MIME input, which a LineSplitter base passes in as lines through ProcessLine and
 * ProcessEnd, into a tree of MimeEntity objects rooted at the destination. A ParserState value
 * sends each line to header, preamble, body or epilogue handling. A stack of BoundaryEntry records
 * holds the open multipart delimiters from outermost to innermost. A matching delimiter line
 * finishes the current part through FinishPart, pops nested entries, and then starts either a new
 * child or the epilogue. WriteRawData copies the raw bytes of signed content parts to those parts
 * while the normal parsing goes on.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Rebex;
using Rebex.Mime;

namespace qbmws{
	/// <summary>
	/// Builds entities from stream of MIME data.
	/// </summary>
	internal class MimeEntityParser : LineSplitter{
		/// <summary>
		/// Passed to the base constructor through MaxLimits. Half of the chosen limit caps
		/// unterminated header data in ProcessLine.
		/// </summary>
		private const int MaxLineLength=65536;
		private const int MaxLineLengthForced=16777216;
		private const int EmbeddedMessageLineLength=1024;

		/// <summary>
		/// Index 0 is the outermost multipart. An entry with a null boundary never matches a
		/// delimiter and only records raw bytes for a signed content part.
		/// </summary>
		private readonly List<BoundaryEntry> boundaryStack=new List<BoundaryEntry>();
		/// <summary>
		/// Shared by three uses: the pending unfolded header line, the preamble text and the
		/// epilogue text. Each owner clears it with SetLength(0) once done.
		/// </summary>
		private MemoryStream lineBuffer;
		private ParserState state;
		private Rebex.Mime.MimeEntity rootEntity;
		private Rebex.Mime.MimeEntity parentEntity;
		private Rebex.Mime.MimeEntity currentEntity;
		private Encoding currentCharset;
		/// <summary>
		/// True until the first line of a preamble, epilogue or body arrives, so that no CRLF is
		/// written before that first line.
		/// </summary>
		private bool atPartStart;
		/// <summary>
		/// Set when the last chunk had no EOL, so the next chunk continues the same line and cannot
		/// be a delimiter.
		/// </summary>
		private bool previousLineIncomplete;

		public bool StopAfterHeaders{
			get{return this.stopAfterHeaders;}
			set{this.stopAfterHeaders=value;}
		}

		public bool ParsingStopped{
			get{return this.parsingStopped;}
		}

		private bool checkSignature;
		private bool parsingStopped;
		private bool stopAfterHeaders;

		/// <summary>
		/// Initializes a new instance of the parser.
		/// </summary>
		/// <param name="destination">An entity specifying the MIME properties of the
		/// message (usually a Message object).</param>
		public MimeEntityParser(MimeEntity destination)
			: base(MaxLimits(destination)){
			// Parsing always starts with the headers of the destination entity.
			this.state=ParserState.Headers;
			this.lineBuffer=new MemoryStream();
			this.rootEntity=destination;
			this.currentEntity=destination;
			this.currentEntity.Reset();
			// Must run after currentEntity is set, because it also clears that entity's raw
			// headers.
			this.ResetCharset();
			this.checkSignature=true;
		}

		private static int MaxLimits(MimeEntity entity){
			if(entity!=null
				&&(entity.Options&MimeOptions.AllowOversizedLines)!=0){
				return MaxLineLengthForced;
			}

			return MaxLineLength;
		}

		/// <summary>
		/// Ends raw capture for every capturing entry at or above start before removing those
		/// entries, so no entity stays in capture mode after it leaves the stack.
		/// </summary>
		private void RemoveBoundaries(int start){
			for(int i=start;i<this.boundaryStack.Count;i++){
				BoundaryEntry entry=this.boundaryStack[i];
				if(entry.CapturesRaw){
					entry.Entity.EndRawCapture();
				}
			}

			this.boundaryStack.RemoveRange(start,this.boundaryStack.Count-start);
		}

		private bool TryProcessBoundary(byte[] buffer,int index,int length){
			if(length<3)
				return false;
			if(buffer[index]!='-'||buffer[index+1]!='-')
				return false;
			// Searches from the innermost boundary outward, so an outer delimiter also closes
			// every part nested inside it. The comparison is a prefix match on the first
			// Boundary.Length characters after the leading dashes.
			for(int i=this.boundaryStack.Count-1;i>=0;i--){
				BoundaryEntry entry=this.boundaryStack[i];
				if(entry.Boundary==null)
					continue;
				if(length<entry.Boundary.Length+2)
					continue;
				if(EncodingTools.Default.GetString(buffer,index+2,
					entry.Boundary.Length)!=entry.Boundary)
					continue;
				if(this.state==ParserState.Headers){
					// A zero-length header line is treated as the blank line that ends the
					// headers, so a part whose headers run straight into a delimiter still gets
					// parsed headers.
					this.ProcessHeaderLine(buffer,0,0);
				}

				this.FinishPart(false);
				this.parentEntity=entry.Entity;
				int end=index+2+entry.Boundary.Length;
				// Tells a closing delimiter from a part delimiter. With boundary abc, the line
				// --abc-- has length 7, so 7-2-3=2 and the bytes at end are dashes: closing. The
				// line --abc gives 0: a new part.
				if(length-2-entry.Boundary.Length>=2&&buffer[end]=='-'
					&&buffer[end+1]=='-'){
					// Pops this multipart and everything inside it before the raw write, so only
					// the outer captures receive the closing delimiter.
					this.RemoveBoundaries(i);
					this.WriteRawData(buffer,index,length,true);
					this.currentEntity=null;
					this.state=ParserState.Epilogue;
					this.atPartStart=true;
				} else{
					// Closes nested multiparts and any raw capture of the previous signed part, so
					// the delimiter bytes are not added to that captured content.
					if(i+1<this.boundaryStack.Count){
						this.RemoveBoundaries(i+1);
					}

					this.WriteRawData(buffer,index,length,true);
					this.currentEntity=new MimeEntity();
					this.currentEntity.Reset();
					// In a signed parent, the first part becomes the content message and its raw
					// bytes are captured. The second part becomes the signature. Any later part is
					// neither.
					if(this.parentEntity.IsSigned){
						if(this.parentEntity.ContentMessage==null){
							this.boundaryStack.Add(new BoundaryEntry(this.currentEntity,null,true));
							this.currentEntity.StartRawCapture();
							this.parentEntity.SetContentMessage(this.currentEntity);
						} else if(this.parentEntity.Signature==null){
							this.parentEntity.SetSignature(this.currentEntity);
						}
					} else{
						this.currentEntity.Parent=this.parentEntity;
					}

					// Options and charset are set before header parsing begins for the new part.
					this.currentEntity.InheritOptions(this.parentEntity);
					this.ResetCharset();
					this.state=ParserState.Headers;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Places CRLF only between whole lines. For the lines a and b it stores a CRLF b, with no
		/// trailing CRLF. A continuation chunk is appended with no separator.
		/// </summary>
		private void WritePreambleLine(byte[] buffer,int index,int length,bool continuation){
			if(this.atPartStart){
				this.atPartStart=false;
			} else if(!continuation){
				this.lineBuffer.Write(crlfBytes,0,crlfBytes.Length);
			}

			this.lineBuffer.Write(buffer,index,length);
		}

		private void WriteEpilogueLine(byte[] buffer,int index,int length,bool continuation){
			if(this.atPartStart){
				this.atPartStart=false;
			} else if(!continuation){
				this.lineBuffer.Write(crlfBytes,0,crlfBytes.Length);
			}

			this.lineBuffer.Write(buffer,index,length);
		}

		private void WriteBodyLine(byte[] buffer,int index,int length,bool continuation){
			if(this.atPartStart){
				this.atPartStart=false;
			} else if(!continuation){
				this.currentEntity.AppendBody(crlfBytes,0,crlfBytes.Length);
			}

			this.currentEntity.AppendBody(buffer,index,length);
		}

		/// <summary>
		/// Holds each header line in lineBuffer until the next line shows it is not folded. A zero
		/// length marks the blank line that ends the headers.
		/// </summary>
		private void ProcessHeaderLine(byte[] buffer,int index,int length){
			if(length==0){
				if(this.lineBuffer.Length>0L){
					this.AddHeaderData(this.lineBuffer.GetBuffer(),0,
						(int)this.lineBuffer.Length);
					this.lineBuffer.SetLength(0L);
				}

				this.FinishHeaders();
				if(this.stopAfterHeaders){
					this.parsingStopped=true;
				}

				// A multipart pushes its boundary and waits in Preamble. The first matching
				// delimiter then creates its first child.
				if(this.currentEntity.IsMultipart){
					this.parentEntity=this.currentEntity;
					this.boundaryStack.Add(new BoundaryEntry(this.parentEntity,
						this.currentEntity.ContentType.Boundary,false));
					this.currentEntity=null;
					this.state=ParserState.Preamble;
					this.atPartStart=true;
				} else if(this.currentEntity.IsEmbeddedMessage&&
					(this.currentEntity.Options&MimeOptionValues.Option32)==0){
					// An embedded message in 7bit, 8bit or binary encoding is parsed in place as a
					// nested MimeMessage. Other encodings are read as a body first and decoded
					// later in FinishPart.
					switch(this.currentEntity.ContentTransferEncoding.Encoding){
						case TransferEncoding.EightBit:
						case TransferEncoding.Binary:
						case TransferEncoding.SevenBit:
							this.parentEntity=this.currentEntity;
							this.currentEntity=new MimeMessage();
							this.parentEntity.SetContentMessage(this.currentEntity);
							this.currentEntity.Reset();
							this.currentEntity.InheritOptions(this.parentEntity);
							this.ResetCharset();
							this.state=ParserState.Headers;
							break;
						default:
							this.currentEntity.StartBody();
							this.state=ParserState.Body;
							this.atPartStart=true;
							break;
					}
				} else{
					this.currentEntity.StartBody();
					this.state=ParserState.Body;
					this.atPartStart=true;
					if(this.currentEntity.ContentTransferEncoding.Encoding==
						TransferEncoding.Binary){
						// Set only for binary transfer encoding. FinishPart clears it when the
						// body ends.
						this.binaryMode=true;
					}
				}

				return;
			}

			// A line that starts with a space or a tab folds onto the pending header and is joined
			// to it with a single LF.
			if(buffer[index]==' '||buffer[index]==9){
				if(this.lineBuffer.Length==0L){
					this.AddHeaderData(buffer,index,length);
				} else{
					this.lineBuffer.WriteByte(10);
					this.lineBuffer.Write(buffer,index,length);
				}

				return;
			}

			if(this.lineBuffer.Length>0L){
				this.AddHeaderData(this.lineBuffer.GetBuffer(),0,
					(int)this.lineBuffer.Length);
				this.lineBuffer.SetLength(0L);
			}

			if(this.TryProcessBoundary(buffer,index,length)){
				return;
			}

			this.lineBuffer.Write(buffer,index,length);
		}

		/// <summary>
		/// Processes a part of the input.
		/// </summary>
		/// <param name="buffer">Buffer with the input.</param>
		/// <param name="index">Index specifying the first byte of the
		/// input in the buffer.</param>
		/// <param name="length">Specifies the length of the input in the
		/// buffer.</param>
		/// <param name="eol">Specifies whether the passed input is
		/// terminated by EOL.</param>
		protected override void ProcessLine(byte[] buffer,int index,int length,bool eol){
			// Once StopAfterHeaders has taken effect, all remaining input is ignored.
			if(this.parsingStopped){
				return;
			}

			// Checked only on the first line. The input is rejected if it begins with all the
			// bytes of msgSignature.
			if(this.checkSignature){
				this.checkSignature=false;
				if(length>=msgSignature.Length){
					int i=0;
					while(i<msgSignature.Length){
						if(buffer[index+i]!=msgSignature[i]){
							break;
						}

						i++;
						if(i>=msgSignature.Length){
							throw new MimeException("The mail message is not in MIME format, but uses Outlook .MSG format. Use MailMessage object instead.",
								MimeExceptionStatus.MessageParserError);
						}
					}
				}
			}

			// The boundary check comes before the raw write, so TryProcessBoundary decides which
			// captures receive the delimiter line.
			if(!this.previousLineIncomplete&&this.TryProcessBoundary(buffer,index,length)){
				return;
			}

			// Non-delimiter lines go to every active raw capture, whatever the current state.
			this.WriteRawData(buffer,index,length,eol);
			switch(this.state){
				case ParserState.Preamble:
					this.WritePreambleLine(buffer,index,length,this.previousLineIncomplete);
					break;
				case ParserState.Epilogue:
					this.WriteEpilogueLine(buffer,index,length,this.previousLineIncomplete);
					break;
				case ParserState.Body:
					this.WriteBodyLine(buffer,index,length,this.previousLineIncomplete);
					break;
				case ParserState.Headers:
					if(!eol){
						// Unterminated header data is an error: too long if it exceeds half of
						// maxLineLength, otherwise allowed only with OnlyParseHeaders.
						if(length>this.maxLineLength/2){
							throw new MimeException(
								"Unable to parse mail message, headers contains a line that is too long.",
								MimeExceptionStatus.MessageParserError);
						}

						if((this.currentEntity.Options&MimeOptions.OnlyParseHeaders)==0){
							throw new MimeException(
								"Unable to parse mail message, headers end with an invalid line.",
								MimeExceptionStatus.MessageParserError);
						}
					}

					this.ProcessHeaderLine(buffer,index,length);
					break;
			}

			this.previousLineIncomplete=!eol;
		}

		/// <summary>
		/// Processes the end of the input.
		/// </summary>
		protected override void ProcessEnd(){
			base.ProcessEnd();
			this.FinishPart(true);
		}

		/// <summary>
		/// Called when a delimiter is reached and at the end of input. It saves what the current
		/// state has collected into the right entity.
		/// </summary>
		private void FinishPart(bool endOfInput){
			switch(this.state){
				case ParserState.Preamble:
					if(this.parentEntity!=null){
						// Saves a preamble whenever at least one line arrived, even an empty one.
						// If no line arrived at all, no preamble is set.
						if(!this.atPartStart||this.lineBuffer.Length>0L){
							this.parentEntity.SetPreamble(this.lineBuffer.GetBuffer(),0,
								(int)this.lineBuffer.Length);
						}
					}

					this.lineBuffer.SetLength(0L);
					return;
				case ParserState.Epilogue:
					if(this.parentEntity!=null){
						if(!this.atPartStart||this.lineBuffer.Length>0L){
							this.parentEntity.SetEpilogue(this.lineBuffer.GetBuffer(),0,
								(int)this.lineBuffer.Length);
						}
					}

					this.lineBuffer.SetLength(0L);
					return;
				case ParserState.Body:
					this.currentEntity.EndBody(this.currentCharset);
					this.binaryMode=false;
					// An embedded message reaches this point only if its body was kept as text: in
					// quoted-printable or base64 encoding it is decoded and parsed now. In other
					// encodings it stays as a plain body.
					if(this.currentEntity.IsEmbeddedMessage){
						switch(this.currentEntity.ContentTransferEncoding.Encoding){
							case TransferEncoding.QuotedPrintable:
							case TransferEncoding.Base64:
								break;
							default:
								return;
						}

						MimeMessage embeddedMessage=new MimeMessage();
						embeddedMessage.Reset();
						embeddedMessage.InheritOptions(this.currentEntity);
						try{
							using(Stream content=this.currentEntity.GetContentStream()){
								// The nested message is loaded from the decoded content stream
								// with a line limit of EmbeddedMessageLineLength.
								embeddedMessage.Load(content,true,
									EmbeddedMessageLineLength);
							}
						} catch(MimeException exception){
							// If the nested message cannot be parsed, the part is kept as
							// application/octet-stream with its name parameter preserved. Other
							// errors are rethrown.
							if(exception.Status==
								MimeExceptionStatus.HeaderParserError||
								exception.Status==
								MimeExceptionStatus.MessageParserError){
								string name=
									this.currentEntity.ContentType.Parameters["name"];
								this.currentEntity.ContentType=
									new Rebex.Mime.Headers.ContentType(
									"application/octet-stream");
								if(name!=null){
									this.currentEntity.ContentType.Parameters.Add(
										"name",name);
								}

								return;
							}

							throw;
						}

						this.currentEntity.SetContent(embeddedMessage);
						return;
					}

					break;
				case ParserState.Headers:
					// No pending header line means the headers ended without content. A root
					// entity fails unless the input has ended, and a child entity is removed from
					// its parent's parts.
					if(this.lineBuffer.Length==0L){
						MimeEntity parent=this.currentEntity.Parent;
						if(parent==null){
							if(!endOfInput){
								throw new MimeException(
									"Unable to parse mail message, no body was found.",
									MimeExceptionStatus.MessageParserError);
							}
						} else{
							parent.Parts.Remove(this.currentEntity);
						}
					} else{
						this.AddHeaderData(this.lineBuffer.GetBuffer(),0,
							(int)this.lineBuffer.Length);
					}

					this.FinishHeaders();
					break;
			}
		}

		private void ResetCharset(){
			// With Option22 set on the root, header bytes are decoded with the root's
			// DefaultCharset. Otherwise the charset stays null until a BOM or the headers select
			// one.
			if((this.rootEntity.Options&MimeOptionValues.Option22)!=0){
				this.currentCharset=this.rootEntity.DefaultCharset;
			} else{
				this.currentCharset=null;
			}

			this.currentEntity.ClearRawHeaders();
		}

		private void AddHeaderData(byte[] buffer,int index,int length){
			// A UTF-8 byte order mark at the start of header data selects UTF-8 and is stripped.
			// This happens only while no charset has been chosen yet.
			if(this.currentCharset==null&&length>=3&&buffer[index]==0xef&&
				buffer[index+1]==0xbb&&buffer[index+2]==0xbf){
				this.currentCharset=Encoding.UTF8;
				index+=3;
				length-=3;
			}

			this.currentEntity.AddRawHeader(buffer,index,length,this.currentCharset);
		}

		private void FinishHeaders(){
			Encoding headerCharset;
			// UseDefaultCharsetForHeaders on the root supplies a fallback charset for parsing the
			// headers.
			if((this.rootEntity.Options&MimeOptions.UseDefaultCharsetForHeaders)
				!=0){
				headerCharset=this.rootEntity.DefaultCharset;
			} else{
				headerCharset=null;
			}

			this.currentEntity.ParseRawHeaders(this.currentCharset,headerCharset);
		}

		/// <summary>
		/// Sends the line to every capturing entry, however deeply nested. The line terminator is
		/// written as CRLF.
		/// </summary>
		private void WriteRawData(byte[] buffer,int index,int length,bool eol){
			for(int i=0;i<this.boundaryStack.Count;i++){
				BoundaryEntry entry=this.boundaryStack[i];
				if(!entry.CapturesRaw){
					continue;
				}

				MimeEntity entity=entry.Entity;
				if(length>0){
					entity.AppendRaw(buffer,index,length);
				}

				if(eol){
					entity.AppendRaw(crlfBytes,0,crlfBytes.Length);
				}
			}
		}

		private enum ParserState{
			Headers=0,
			Preamble=1,
			Body=2,
			Epilogue=3
		}

		/// <summary>
		/// Pairs an entity with the delimiter that ends its parts, or marks a raw capture when
		/// CapturesRaw is true.
		/// </summary>
		private sealed class BoundaryEntry{
			private readonly MimeEntity entity;
			private readonly string boundary;
			private readonly bool capturesRaw;

			public MimeEntity Entity{
				get{return this.entity;}
			}

			public string Boundary{
				get{return this.boundary;}
			}

			public bool CapturesRaw{
				get{return this.capturesRaw;}
			}

			public BoundaryEntry(MimeEntity entity,string boundary,bool capturesRaw){
				this.entity=entity;
				this.boundary=boundary;
				this.capturesRaw=capturesRaw;
			}
		}

		private static readonly byte[] crlfBytes=new byte[]{13,10};
		private static readonly byte[] msgSignature=
			new byte[]{208,207,17,224,161,177,26,225};
	}
}
