using System;
using System.IO;

namespace qbmws{
	/// <summary>
	/// Splits input data into lines and hands each to ProcessLine. A line ends with LF, and a CR right
	/// before it is dropped; a line longer than maxLineLength is handed on in pieces with eol false.
	/// In binary mode (binaryMode) only CRLF ends a line, so lone CR and LF bytes stay in the data.
	/// </summary>
	internal abstract class LineSplitter{
		protected readonly int maxLineLength;
		protected bool binaryMode;
		private byte[] pending;
		private int pendingLength;

		protected LineSplitter():this(65536){
		}

		protected LineSplitter(int maxLineLength){
			this.maxLineLength=maxLineLength;
			this.pending=new byte[Math.Min(maxLineLength,4096)];
		}

		/// <summary>
		/// Processes one line or a piece of one.
		/// </summary>
		protected abstract void ProcessLine(byte[] buffer,int index,int length,bool eol);

		/// <summary>
		/// Processes the end of the input: an unterminated last line is handed on without eol.
		/// </summary>
		protected virtual void ProcessEnd(){
			if(this.pendingLength>0){
				int length=this.pendingLength;
				this.pendingLength=0;
				this.ProcessLine(this.pending,0,length,false);
			}
		}

		/// <summary>
		/// Feeds a block of input.
		/// </summary>
		public void Write(byte[] buffer,int index,int count){
			for(int i=index;i<index+count;i++){
				byte b=buffer[i];
				if(b==10&&(!this.binaryMode||(this.pendingLength>0&&this.pending[this.pendingLength-1]==13))){
					int length=this.pendingLength;
					if(length>0&&this.pending[length-1]==13)
						length--;
					this.pendingLength=0;
					this.ProcessLine(this.pending,0,length,true);
					continue;
				}

				if(this.pendingLength==this.pending.Length){
					if(this.pendingLength>=this.maxLineLength){
						// a CR at the end may still belong to a CRLF, so it is kept back
						bool keepCr=this.pending[this.pendingLength-1]==13;
						int length=keepCr?this.pendingLength-1:this.pendingLength;
						this.ProcessLine(this.pending,0,length,false);
						this.pendingLength=0;
						if(keepCr)
							this.pending[this.pendingLength++]=13;
					} else{
						Array.Resize(ref this.pending,Math.Min(this.pending.Length*2,this.maxLineLength+1));
					}
				}

				this.pending[this.pendingLength++]=b;
			}
		}

		/// <summary>
		/// Feeds the whole stream and processes the end of the input.
		/// </summary>
		public void Load(Stream input,int bufferSize){
			byte[] buffer=new byte[bufferSize];
			int n;
			while((n=input.Read(buffer,0,buffer.Length))>0){
				this.Write(buffer,0,n);
			}

			this.ProcessEnd();
		}
	}
}
