/*
 * Mirrors the 32-byte XA file header, which ReadXA fills field by field. Struct fields stay
 * sequential by default, and the ByValArray sizes fix the array lengths for marshaling to
 * xaDecodeOpen.
 */
using System.Runtime.InteropServices;


namespace GDAEdit
{
	public struct XAHEADER  
	{ 
		 public uint id ; //4 KWD1
		 public uint nDataLen;//4 データ長
		 public  uint nSamples;//4 サンプル数
		 public  ushort nSamplesPerSec;//2 サンプリングレート
		 public  byte nBits;//1 量子化ビット数
		 public  byte nChannels;//1  チャンネル数
		 public  uint nLoopPtr;//ループ開始位置オフセット
		 [MarshalAs(  UnmanagedType.ByValArray,SizeConst=2)]
		 public  short[] befL;//左チャンネルの1,2サンプル前のデータ
		 [MarshalAs(  UnmanagedType.ByValArray,SizeConst=2)]
		 public  short[] befR;//右チャンネルの1,2サンプル前のデータ
		 [MarshalAs(  UnmanagedType.ByValArray,SizeConst=4)]
		 public  byte[] pad;//未使用領域
	}
}
