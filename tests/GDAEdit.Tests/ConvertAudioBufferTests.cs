/*
 * Builds small XA inputs byte by byte, runs them through ConvertAudioBuffer.ReadXA and then
 * WriteWav using temporary files, and checks the standard 44-byte WAV header and the decoded
 * 16-bit samples. Each conversion test relies on Convert writing header fields at the offsets that
 * ReadXA reads. The last test calls GenerateRIFFHeader directly, with no file involved.
 */
using System;
using System.IO;
using Xunit;

namespace GDAEdit.Tests
{
	public class ConvertAudioBufferTests
	{
		// Writes a KWD1 file with the given units after the 32-byte header, converts it as
		// Form1.button1_Click does, and returns the WAV's bytes.
		static byte[] Convert(byte channels, uint nSamples, short bef0, byte[] units, uint nDataLen)
		{
			// A random subfolder keeps each call's files separate. The finally block deletes it
			// recursively even when ReadXA or WriteWav throws, which the invalid-input test
			// depends on.
			string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			try
			{
				byte[] xa = new byte[32 + units.Length];
				BitConverter.GetBytes(XAdec._XAID).CopyTo(xa, 0);
				// The declared data length is written separately from units.Length, so a test can
				// claim more data than the file actually holds.
				BitConverter.GetBytes(nDataLen).CopyTo(xa, 4);
				BitConverter.GetBytes(nSamples).CopyTo(xa, 8);
				BitConverter.GetBytes((ushort)22050).CopyTo(xa, 12);
				xa[14] = 4;
				xa[15] = channels;
				BitConverter.GetBytes(bef0).CopyTo(xa, 20);
				BitConverter.GetBytes((short)99).CopyTo(xa, 22);
				units.CopyTo(xa, 32);
				File.WriteAllBytes(Path.Combine(dir, "in.xa"), xa);

				ConvertAudioBuffer c = new ConvertAudioBuffer();
				c.ReadXA(Path.Combine(dir, "in.xa"));
				c.WriteWav(Path.Combine(dir, "out.wav"));
				return File.ReadAllBytes(Path.Combine(dir, "out.wav"));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		static short Sample(byte[] wav, int i)
		{
			// Skips the 44-byte header; each value takes 2 bytes, so index 3 reads bytes 50 and
			// 51.
			return BitConverter.ToInt16(wav, 44 + 2 * i);
		}

		[Fact]
		public void ConvertsMonoXAToWav()
		{
			byte[] units = new byte[32];
			// Unit 1: filter 1, shift 12; nibbles 1, -1, then 0, and 3 for the last sample.
			units[0] = 0x1C;
			units[2] = 0xF1;
			units[15] = 0x30;
			// Unit 2: filter 2, shift 8; first nibble 1.
			units[16] = 0x28;
			units[18] = 0x01;
			byte[] wav = Convert(1, 56, 5, units, 32);

			// 56 mono samples at 2 bytes each give 112 data bytes after the header, and 44100 is
			// 22050 samples per second times 2 bytes.
			Assert.Equal(44 + 112, wav.Length);
			Assert.Equal(1, BitConverter.ToUInt16(wav, 20));
			Assert.Equal(1, BitConverter.ToUInt16(wav, 22));
			Assert.Equal(22050u, BitConverter.ToUInt32(wav, 24));
			Assert.Equal(44100u, BitConverter.ToUInt32(wav, 28));
			Assert.Equal(2, BitConverter.ToUInt16(wav, 32));
			Assert.Equal(16, BitConverter.ToUInt16(wav, 34));
			// 1 + (60*5+32)>>6 = 6; -1 + (60*6+32)>>6 = 5; 5 stays 5 until 3 + 5 = 8.
			Assert.Equal(6, Sample(wav, 0));
			Assert.Equal(5, Sample(wav, 1));
			Assert.Equal(5, Sample(wav, 26));
			Assert.Equal(8, Sample(wav, 27));
			// 16 + (115*8-52*5+32)>>6 = 26; (115*26-52*8+32)>>6 = 40.
			Assert.Equal(26, Sample(wav, 28));
			Assert.Equal(40, Sample(wav, 29));
		}

		[Fact]
		public void OutputIsCappedAtNSamplesFramesInLROrder()
		{
			byte[] units = new byte[32];
			units[0] = 0x0C;
			units[2] = 0x21;
			units[16] = 0x0C;
			units[18] = 0xFD;
			// Filter 0 with shift 12 passes nibbles through unchanged. The low-then-high nibbles
			// 1, 2 from unit 1 and -3, -1 from unit 2 come out interleaved left, right. 10 frames
			// times 4 bytes give 40.
			byte[] wav = Convert(2, 10, 0, units, 32);

			Assert.Equal(40u, BitConverter.ToUInt32(wav, 40));
			Assert.Equal(44 + 40, wav.Length);
			Assert.Equal(new short[] { 1, -3, 2, -1 },
				new[] { Sample(wav, 0), Sample(wav, 1), Sample(wav, 2), Sample(wav, 3) });
		}

		[Fact]
		public void DataLengthBeyondFileOrRefusedHeaderThrows()
		{
			// 17 declared bytes exceed the 16 written after the header.
			Assert.Throws<InvalidDataException>(() => Convert(1, 28, 0, new byte[16], 17));
			// No channels: xaDecodeOpen refuses the header, and no WAV with empty fmt fields is written.
			Assert.Throws<InvalidDataException>(() => Convert(0, 28, 0, new byte[16], 16));
		}

		[Fact]
		public void RiffHeaderSizesAndFormat()
		{
			WAVEFORMATEX wfx = new WAVEFORMATEX();
			wfx.wFormatTag = 1;
			wfx.nChannels = 2;
			wfx.nSamplesPerSec = 22050;
			wfx.nAvgBytesPerSec = 88200;
			wfx.nBlockAlign = 4;
			wfx.wBitsPerSample = 16;
			byte[] h = ConvertAudioBuffer.GenerateRIFFHeader(wfx, 1000);

			// The RIFF size is the data length plus the 36 header bytes after the size field: 1000
			// + 36 = 1036.
			Assert.Equal(1036u, BitConverter.ToUInt32(h, 4));
			Assert.Equal(1000u, BitConverter.ToUInt32(h, 40));
			Assert.Equal(1, BitConverter.ToUInt16(h, 20));
			Assert.Equal(2, BitConverter.ToUInt16(h, 22));
			Assert.Equal(22050u, BitConverter.ToUInt32(h, 24));
			Assert.Equal(88200u, BitConverter.ToUInt32(h, 28));
			Assert.Equal(4, BitConverter.ToUInt16(h, 32));
			Assert.Equal(16, BitConverter.ToUInt16(h, 34));
		}
	}
}
