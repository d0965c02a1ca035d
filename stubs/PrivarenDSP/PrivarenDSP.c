/* Stand-in for the native PrivarenDSP library: the entry points that VectorAPI and NativeProfiling
   import. Offsets and strides are in floats; a complex value is an [Re,Im] or [magnitude,phase]
   pair starting at its offset. Each call reports itself through the profiler functions once set. */
#include <math.h>

typedef void (*ProfilerBegin)(const char *name);
typedef void (*ProfilerEnd)(void);

static ProfilerBegin profilerBegin = 0;
static ProfilerEnd profilerEnd = 0;

void ProfilerSetFunctions(ProfilerBegin begin, ProfilerEnd end)
{
	profilerBegin = begin;
	profilerEnd = end;
}

static void begin(const char *name)
{
	if (profilerBegin)
		profilerBegin(name);
}

static void end(void)
{
	if (profilerEnd)
		profilerEnd();
}

void vDSP_polar_Drasaren(const float *input, int offsetInput, int strideInput, float *output, int offsetOutput, int strideOutput, int n)
{
	begin("vDSP_polar_Drasaren");
	for (int i = 0; i < n; i++)
	{
		float re = input[offsetInput + i * strideInput];
		float im = input[offsetInput + i * strideInput + 1];
		output[offsetOutput + i * strideOutput] = sqrtf(re * re + im * im);
		output[offsetOutput + i * strideOutput + 1] = atan2f(im, re);
	}
	end();
}

void vDSP_rect_Drasaren(const float *input, int offsetInput, int strideInput, float *output, int offsetOutput, int strideOutput, int n)
{
	begin("vDSP_rect_Drasaren");
	for (int i = 0; i < n; i++)
	{
		float magnitude = input[offsetInput + i * strideInput];
		float phase = input[offsetInput + i * strideInput + 1];
		output[offsetOutput + i * strideOutput] = magnitude * cosf(phase);
		output[offsetOutput + i * strideOutput + 1] = magnitude * sinf(phase);
	}
	end();
}

void vDSP_vadd_Drasaren(const float *input1, int offset1, int stride1, const float *input2, int offset2, int stride2, float *output, int offsetOutput, int strideOutput, int n)
{
	begin("vDSP_vadd_Drasaren");
	for (int i = 0; i < n; i++)
		output[offsetOutput + i * strideOutput] = input1[offset1 + i * stride1] + input2[offset2 + i * stride2];
	end();
}
