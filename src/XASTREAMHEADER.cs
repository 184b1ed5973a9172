/*
 * Describes the source and destination buffers and lengths for one xaDecodeConvert call.
 */
using System;
using System.Runtime.InteropServices;

namespace GDAEdit
{
	[StructLayout(LayoutKind.Sequential)]
	public struct XASTREAMHEADER 
	{
		public nint pSrc;
		public uint nSrcLen;
		public uint nSrcUsed;
		public nint pDst;
		public uint nDstLen;
		public uint nDstUsed;
	}
}
