/*
 * Declares the xadec.dll entry points. ReadXA calls open, size, convert and close in that order,
 * passing the handle from xaDecodeOpen to each later call and treating zero as failure.
 */
using System;
using System.Runtime.InteropServices;

namespace GDAEdit {
  /// <summary>
  /// XADecの関数を定義する。
  /// </summary>
  public class XAdec {
    [DllImport("xadec.dll", EntryPoint = "xaDecodeOpen")]
    public static extern nint xaDecodeOpen(ref XAHEADER pxah, ref WAVEFORMATEX pwfx);
    [DllImport("xadec.dll", EntryPoint = "xaDecodeClose")]
    public static extern bool xaDecodeClose(nint hxas);
    [DllImport("xadec.dll", EntryPoint = "xaDecodeSize")]
    public static extern bool xaDecodeSize(nint hxas, uint slen, ref ulong pdlen);
    [DllImport("xadec.dll", EntryPoint = "xaDecodeConvert")]
    public static extern bool xaDecodeConvert(nint hxas, ref XASTREAMHEADER xash);
    public static uint _XAID = 0x3144574B; // "KWD1"
  }
}
