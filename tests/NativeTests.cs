/*
 * Calls the VectorAPI polar, rect and vadd wrappers with NativeProfiling enabled and checks them
 * against hand-computed values. Each buffer is passed as array, offset and stride, followed by a
 * count.
 */
using Drasaren.VectorToolsAPI;
using UnityEngine;
using Xunit;

public class NativeTests
{
	[Fact]
	public void PolarAndRectRunInTheNativeLibrary()
	{
		EngineHost.Reset();
		NativeProfiling.Enable();
		// Two [Re,Im] pairs at offset 1, stride 3: (3,4) and (0,-2).
		float[] rect = { 9, 3, 4, 9, 0, -2 };
		float[] polar = new float[4];
		VectorAPI.vDSP_polar_Drasaren(rect, 1, 3, polar, 0, 2, 2);
		// (3,4) has magnitude 5 and angle atan2(4,3) ≈ 0.9273; (0,-2) has magnitude 2 and angle
		// -π/2.
		Assert.Equal(5f, polar[0], 5);
		Assert.Equal(0.9273f, polar[1], 4);
		Assert.Equal(2f, polar[2], 5);
		Assert.Equal(-1.5708f, polar[3], 4);

		float[] back = new float[4];
		VectorAPI.vDSP_rect_Drasaren(polar, 0, 2, back, 0, 2, 2);
		Assert.Equal(3f, back[0], 5);
		Assert.Equal(4f, back[1], 5);
		Assert.Equal(0f, back[2], 5);
		Assert.Equal(-2f, back[3], 5);

		float[] sum = new float[2];
		VectorAPI.vDSP_vadd_Drasaren(rect, 1, 1, back, 0, 2, sum, 0, 1, 2);
		// rect from offset 1, stride 1 gives 3 and 4; back at stride 2 gives 3 and 0; the sums are
		// 6 and 4.
		Assert.Equal(6f, sum[0], 5);
		Assert.Equal(4f, sum[1], 5);
	}
}
