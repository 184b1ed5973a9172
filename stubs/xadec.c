/*
 * Stand-in for xadec.dll, the closed Windows-only XA decoder that src/XAdec.cs imports.
 * Own code, written from its callers in src/: decodes 4-bit XA ADPCM (files with the header id
 * "KWD1") to 16-bit little-endian PCM. Built as libxadec.so, which Mono loads for "xadec.dll".
 */
#include <stdint.h>
#include <stdlib.h>

typedef struct
{
	uint32_t id;
	uint32_t nDataLen;
	uint32_t nSamples;
	uint16_t nSamplesPerSec;
	uint8_t nBits;
	uint8_t nChannels;
	uint32_t nLoopPtr;
	int16_t befL[2];
	int16_t befR[2];
	uint8_t pad[4];
} XAHEADER;

typedef struct
{
	uint16_t wFormatTag;
	uint16_t nChannels;
	uint32_t nSamplesPerSec;
	uint32_t nAvgBytesPerSec;
	uint16_t nBlockAlign;
	uint16_t wBitsPerSample;
	uint16_t cbSize;
} WAVEFORMATEX;

typedef struct
{
	const uint8_t *pSrc;
	uint32_t nSrcLen;
	uint32_t nSrcUsed;
	uint8_t *pDst;
	uint32_t nDstLen;
	uint32_t nDstUsed;
} XASTREAMHEADER;

/* Per channel: hist[c][0] is the sample one before, hist[c][1] the one two before. */
typedef struct
{
	int nChannels;
	int hist[2][2];
} XASTREAM;

/* Filter coefficients in 1/64; filters 5..15 have none. */
static const int K0[16] = { 0, 60, 115, 98, 122 };
static const int K1[16] = { 0, 0, -52, -55, -60 };

/* One 16-byte unit: filter and shift in byte 0, flags in byte 1, 28 nibbles low first. */
static void decodeUnit(const uint8_t *src, int *hist, int16_t *out)
{
	int f = src[0] >> 4, shift = src[0] & 15, i;
	for (i = 0; i < 28; i++)
	{
		int t = (int16_t)(((src[2 + i / 2] >> (i % 2 * 4)) & 15) << 12) >> shift;
		int y = t + ((K0[f] * hist[0] + K1[f] * hist[1] + 32) >> 6);
		if (y > 32767)
			y = 32767;
		else if (y < -32768)
			y = -32768;
		hist[1] = hist[0];
		hist[0] = y;
		out[i] = (int16_t)y;
	}
}

XASTREAM *xaDecodeOpen(const XAHEADER *pxah, WAVEFORMATEX *pwfx)
{
	XASTREAM *h;
	if (pxah->id != 0x3144574B || pxah->nBits != 4 || pxah->nChannels < 1 || pxah->nChannels > 2)
		return NULL;
	h = malloc(sizeof *h);
	if (h == NULL)
		return NULL;
	h->nChannels = pxah->nChannels;
	h->hist[0][0] = pxah->befL[0];
	h->hist[0][1] = pxah->befL[1];
	h->hist[1][0] = pxah->befR[0];
	h->hist[1][1] = pxah->befR[1];
	pwfx->wFormatTag = 1;
	pwfx->nChannels = pxah->nChannels;
	pwfx->nSamplesPerSec = pxah->nSamplesPerSec;
	pwfx->wBitsPerSample = 16;
	pwfx->nBlockAlign = pxah->nChannels * 2;
	pwfx->nAvgBytesPerSec = pwfx->nSamplesPerSec * pwfx->nBlockAlign;
	pwfx->cbSize = 0;
	return h;
}

int xaDecodeClose(XASTREAM *h)
{
	free(h);
	return 1;
}

int xaDecodeSize(XASTREAM *h, uint32_t slen, uint64_t *pdlen)
{
	if (h == NULL)
		return 0;
	*pdlen = (uint64_t)(slen / 16) * 28 * 2;
	return 1;
}

/* Mono: units one after another. Stereo: a left unit, then a right one, written as L,R frames. */
int xaDecodeConvert(XASTREAM *h, XASTREAMHEADER *x)
{
	int16_t pcm[2][28];
	uint32_t s = 0, d = 0, unit;
	int c, i;
	if (h == NULL)
		return 0;
	unit = 16 * h->nChannels;
	while (s + unit <= x->nSrcLen && d + 2 <= x->nDstLen)
	{
		for (c = 0; c < h->nChannels; c++)
			decodeUnit(x->pSrc + s + 16 * c, h->hist[c], pcm[c]);
		s += unit;
		for (i = 0; i < 28 * h->nChannels && d + 2 <= x->nDstLen; i++, d += 2)
		{
			int16_t v = pcm[i % h->nChannels][i / h->nChannels];
			x->pDst[d] = (uint8_t)v;
			x->pDst[d + 1] = (uint8_t)((uint16_t)v >> 8);
		}
	}
	x->nSrcUsed = s;
	x->nDstUsed = d;
	return 1;
}
