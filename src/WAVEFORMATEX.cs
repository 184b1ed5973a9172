/*
 * Sequential layout lets xaDecodeOpen fill this by reference. GenerateRIFFHeader copies every
 * field except cbSize into the fmt chunk.
 */
using System.Runtime.InteropServices;


namespace GDAEdit
{
	[StructLayout(LayoutKind.Sequential)] 
    public struct WAVEFORMATEX { 
      public ushort wFormatTag;                // 音声の形式 
      public ushort nChannels;                 // チャンネル数 
      public uint nSamplesPerSec;             // サンプリングレート
      public uint  nAvgBytesPerSec;            // 転送速度 
      public ushort nBlockAlign;               // データブロックの最小単位
      public ushort  wBitsPerSample;           // １サンプルあたりのビット数
      public ushort  cbSize;                   // 拡張領域のサイズ 
    } 
}
