/*
 * Converts an XA audio file into a wave file in two steps that share instance state. ReadXA parses
 * the 32-byte header and copies the encoded bytes into unmanaged memory. xadec.dll then fills the
 * wave format and decodes into a second unmanaged buffer, after which ReadXA frees the source
 * buffer and closes the handle. WriteWav puts a 44-byte RIFF header, built from that format and
 * the decoded length, in front of the decoded bytes and frees the buffer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace GDAEdit

{
	/// <summary>
	/// Reads an XA file, decodes it through xadec.dll and writes the result as a wave file. ReadXA
	/// must run before each WriteWav, because only ReadXA sets wfx and xash, and WriteWav frees the
	/// decoded buffer.
	/// </summary>
	public class ConvertAudioBuffer
	{
		private XAHEADER xah;
		private XASTREAMHEADER xash;
		private WAVEFORMATEX wfx;
		
		/// <summary>
		/// Decoder handle; zero means xaDecodeOpen rejected the header.
		/// </summary>
		private nint hxas;
		/// <summary>
		/// ps holds the encoded input only during ReadXA; pd holds decoded output until WriteWav
		/// frees it.
		/// </summary>
		private nint ps,pd;
		public ConvertAudioBuffer()
		{
			init();
		}

		/// <summary>
		/// Resets all state to defaults; the header arrays stay null until ReadXA allocates them.
		/// </summary>
		public  void  init()
		{
			xah=new XAHEADER();
			xash=new XASTREAMHEADER();		
			wfx=new WAVEFORMATEX();

			hxas=new nint();

			ps=new nint();
			ps = 0;

		}

		/// <summary>
		/// Copies the value in host byte order and echoes each byte as hex to the debug output.
		/// Wave headers are little-endian, so the bytes match only on a little-endian machine.
		/// </summary>
		public static void writeToBytes(byte[] targetBytes,int startPos,ushort srcNum)
		{
			byte[]  srcBytes= BitConverter.GetBytes(srcNum);
			for(int i=0;i<srcBytes.Length;i++)
			{
				targetBytes[startPos+i]=srcBytes[i];
				Debug.Write(Convert.ToString(targetBytes[startPos+i], 16)+" ");
			}
			Debug.WriteLine("");
		}
		public static void writeToBytes(byte[] targetBytes,int startPos,UInt32 srcNum)
		{
			byte[]  srcBytes= BitConverter.GetBytes(srcNum);
			for(int i=0;i<srcBytes.Length;i++)
			{
				targetBytes[startPos+i]=srcBytes[i];
				Debug.Write(Convert.ToString(targetBytes[startPos+i], 16)+" ");
			}
			Debug.WriteLine("");
		}
		public static byte[]  GenerateRIFFHeader(WAVEFORMATEX wfx,uint dataLength)
		{
			byte[]  headers=new byte[44];
			headers[0 ]=(byte)'R';
			headers[1 ]=(byte)'I';
			headers[2 ]=(byte)'F';
			headers[3 ]=(byte)'F';
			// The RIFF size counts everything after the first 8 bytes; for 1000 data bytes it is
			// 1000 + 44 - 8 = 1036.
			UInt32 riff_size=dataLength+44-8;
			writeToBytes(headers,4,riff_size);
			headers[8 ]=(byte)'W';
			headers[9 ]=(byte)'A';	
			headers[10]=(byte)'V';
			headers[11]=(byte)'E';
			headers[12]=(byte)'f';
			headers[13]=(byte)'m';
			headers[14]=(byte)'t';
			headers[15]=(byte)' ';
			// Bytes 16 to 19 hold the fmt chunk length 16 as a little-endian uint. That length
			// covers the fields through wBitsPerSample, so cbSize is not written.
			headers[16]=16;

			headers[17]=0;
			headers[18]=0;
			headers[19]=0;
			writeToBytes(headers,20,wfx.wFormatTag);
			writeToBytes(headers,22,wfx.nChannels);
			writeToBytes(headers,24,wfx.nSamplesPerSec);
			writeToBytes(headers,28,wfx.nAvgBytesPerSec);	
			writeToBytes(headers,32,wfx.nBlockAlign);
			writeToBytes(headers,34,wfx.wBitsPerSample);
			
			headers[36]=(byte)'d';
			headers[37]=(byte)'a';
			headers[38]=(byte)'t';
			headers[39]=(byte)'a';
			writeToBytes(headers,40,dataLength);

			return headers;
		}
		public void  WriteWav(String fileName)
		{
			FileStream  writeFile = new FileStream(fileName, FileMode.Create, FileAccess.Write);
			BinaryWriter  bw = new BinaryWriter(writeFile);

			byte[]   wavHeader=GenerateRIFFHeader(wfx,xash.nDstLen);

			bw.Write(wavHeader);
			// Copies byte by byte from the unmanaged buffer filled by xaDecodeConvert.
			for(int i=0;i<xash.nDstLen;i++)
				bw.Write(Marshal.ReadByte(xash.pDst,i));
			writeFile.Close();
			Marshal.FreeHGlobal(pd);
		}	

		public void ReadXA(String fileName)
		{
			FileStream dataFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			BinaryReader br = new BinaryReader(dataFile);
			byte[]  srcByte,encodedBytes;
			// Marshaled header size is 32 bytes: 16 through nChannels, 4 for nLoopPtr, 8 for the
			// short pairs and 4 of pad. The offsets below walk this layout.
			int len = Marshal.SizeOf(xah);
			srcByte = br.ReadBytes(len);
			int posb=0;
			// The arrays must exist with their declared lengths before parsing and before the
			// header is marshaled to xaDecodeOpen.
			xah.befL=new short[2];
			xah.befR=new short[2];
			xah.pad=new byte[4];

			xah.id=BitConverter.ToUInt32(srcByte,posb);
			posb+=sizeof(UInt32);
			xah.nDataLen=BitConverter.ToUInt32(srcByte,posb);
			posb+=sizeof(UInt32);
			xah.nSamples=BitConverter.ToUInt32(srcByte,posb);
			posb+=sizeof(UInt32);
			xah.nSamplesPerSec=BitConverter.ToUInt16(srcByte,posb);
			posb+=sizeof(UInt16);
			xah.nBits=srcByte[posb];	
			posb++;
			xah.nChannels=srcByte[posb];	
			posb++;
			xah.nLoopPtr=BitConverter.ToUInt32(srcByte,posb);	
			posb+=sizeof(UInt32);
			xah.befL[0]=BitConverter.ToInt16(srcByte,posb);
			posb+=sizeof(Int16);
			xah.befL[1]=BitConverter.ToInt16(srcByte,posb);	
			posb+=sizeof(Int16);
			xah.befR[0]=BitConverter.ToInt16(srcByte,posb);	
			posb+=sizeof(Int16);
			xah.befR[1]=BitConverter.ToInt16(srcByte,posb);	
			posb+=sizeof(Int16);			
			xah.pad[0]=srcByte[posb];	
			posb++;
			xah.pad[1]=srcByte[posb];	
			posb++;
			xah.pad[2]=srcByte[posb];	
			posb++;
			xah.pad[3]=srcByte[posb];	
			posb++;
			int encodedLen = (int)dataFile.Length - len;
			encodedBytes = br.ReadBytes(encodedLen);
			br.Close();
			dataFile.Close();

			//open src-byte data;
			if (xah.nDataLen > encodedBytes.Length)
				throw new InvalidDataException("XA data length exceeds file size.");
			// The check above ensures encodedBytes holds nDataLen bytes, so Copy stays in range.
			ps = Marshal.AllocHGlobal((int)xah.nDataLen);
			Marshal.Copy(encodedBytes,0,ps,(int)xah.nDataLen);
			hxas = XAdec.xaDecodeOpen(ref xah,ref wfx);
			if (hxas == 0)
			{
				// Frees the source buffer before throwing, since nothing else releases it.
				Marshal.FreeHGlobal(ps);
				throw new InvalidDataException("xadec.dll refused the XA header.");
			}
			ulong dlen=0;
			// The decoder reports in dlen how many output bytes nDataLen input bytes produce.
			XAdec.xaDecodeSize(hxas, xah.nDataLen, ref dlen);
			pd    = Marshal.AllocHGlobal((int)dlen);

			xash.pSrc   = ps;
			xash.nSrcLen= xah.nDataLen;
			xash.nSrcUsed=0;
			xash.pDst   = pd;
			// Two bytes per sample per channel: 1000 stereo samples give 4000 bytes. Clamping to
			// dlen keeps nDstLen within the size of pd.
			ulong dstLen = (ulong)xah.nSamples*xah.nChannels*2;
			xash.nDstLen= (uint)Math.Min(dstLen, dlen);
			xash.nDstUsed=0;

			XAdec.xaDecodeConvert(hxas, ref xash);
			Marshal.FreeHGlobal(ps);
			// The decoder handle is closed. pd stays allocated for WriteWav, which frees it.
			XAdec.xaDecodeClose(hxas);	

		}


	}
}
