using System;
using System.Collections;
using System.Collections.Generic;
using Rebex;

namespace qbmws{
	/// <summary>
	/// Detector of subpart boundaries in MIME.
	/// </summary>
	internal class BoundaryDetector : LineSplitter{
		private readonly Hashtable seenBoundaries;
		private readonly List<string> boundaries;

		/// <summary>
		/// Initializes a new instance of the boundary detector.
		/// </summary>
		public BoundaryDetector(){
			this.seenBoundaries=new Hashtable();
			this.boundaries=new List<string>();
		}

		/// <summary>
		/// Returns a list of detected boundaries.
		/// </summary>
		/// <returns>A list of detected boundaries.</returns>
		public string[] GetBoundaries(){
			return this.boundaries.ToArray();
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
		protected override void ProcessLine(byte[] buffer,int index,int length,
			bool eol){
			// Only complete lines with more than three bytes that start with "--" count, and at
			// most 80 bytes of each line are used.
			if(eol && length>3&&buffer[index]=='-'&&buffer[index+1]=='-'){
				if(length>80) length=80;
				length-=2;
				string str=
					EncodingTools.Default.GetString(buffer,index+2,length-2);
				// The hashtable drops duplicates, while the list keeps the order in which
				// boundaries were first seen.
				if(!this.seenBoundaries.ContainsKey(str)){
					this.seenBoundaries[str]=typeof(object);
					this.boundaries.Add(str);
				}
			}
		}
	}
}
