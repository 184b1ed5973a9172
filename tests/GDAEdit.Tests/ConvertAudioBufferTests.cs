using System;
using Xunit;

namespace GDAEdit.Tests
{
	public class ConvertAudioBufferTests
	{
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
