/*
 * Single-precision array helpers for signal buffers. Polar, rect and vector-add conversions are
 * declared as native entry points in the library named by DllConfig.dllName, while managed loops
 * do fill, elementwise multiply, square and scaling, sums of squares, argmax, and in-place
 * polar/rect conversion on interleaved [Re,Im] arrays. A ring-buffer group moves samples into, out
 * of and between circular arrays: each transfer is split where it reaches the array end, and the
 * index wraps to 0. Tolerance checks compare arrays by absolute or range-relative error, and the
 * fastmath wrappers forward to the managed loops.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Reflection;

namespace Drasaren.VectorToolsAPI
{
    public static class VectorAPI
    {

        #region native functions

        /// <summary>
        /// The arrays are marshaled as LPArray, so native code gets a pointer to element 0 and
        /// relies on the offset, stride and count arguments to stay inside the arrays.
        /// </summary>
        [DllImport(Drasaren.FFT.DllConfig.dllName, EntryPoint = "vDSP_polar_Drasaren"), Obfuscation(Exclude = true)]
        public static extern void vDSP_polar_Drasaren([MarshalAs(UnmanagedType.LPArray)]float[] input, int offset_input, int stride_input, [MarshalAs(UnmanagedType.LPArray)]float[] output, int offset_output, int stride_output, int numElementsToProcess);

        [DllImport(Drasaren.FFT.DllConfig.dllName, EntryPoint = "vDSP_rect_Drasaren"), Obfuscation(Exclude = true)]
        public static extern void vDSP_rect_Drasaren([MarshalAs(UnmanagedType.LPArray)]float[] input, int offset_input, int stride_input, [MarshalAs(UnmanagedType.LPArray)]float[] output, int offset_output, int stride_output, int numElementsToProcess);

        [DllImport(Drasaren.FFT.DllConfig.dllName, EntryPoint = "vDSP_vadd_Drasaren"), Obfuscation(Exclude = true)]
        public static extern void vDSP_vadd_Drasaren([MarshalAs(UnmanagedType.LPArray)]float[] input1, int offset_intput1, int stride_input1, [MarshalAs(UnmanagedType.LPArray)]float[] input2, int offset_intput2, int stride_input2, [MarshalAs(UnmanagedType.LPArray)]float[] output, int offset_output, int stride_output, int numElementsToProcess);

        #endregion

        #region managed functions

        public static void vDSP_vfill_Drasaren(float[] result, int stride, float constant, int offset, int n)
        {
            // p is the exclusive stop index, e.g. offset 1, stride 2, n 3 gives p = 7 and writes
            // indices 1, 3 and 5; a stride of 0 or less makes p <= offset, so nothing is written.
            int p = offset + n * stride;
            int i;
            for (i = offset; i < p; i += stride)
                result[i] = constant;
        }

        public static void vDSP_vmul_Drasaren(float[] input1, float[] input2, float[] output, int numElementsToProcess)
        {
            // Each index is read before it is written, so output may be the same array as input1
            // or input2.
            for (int i = 0; i != numElementsToProcess; i++)
                output[i] = input1[i] * input2[i];
        }

        public static void vDSP_vsq_Drasaren(float[] input, float[] output, int numElementsToProcess)
        {
            for (int i = 0; i < numElementsToProcess; i++)
                output[i] = input[i] * input[i];
        }

        public static void vDSP_zvmags_Drasaren(float[] input, int offsetTimes2, float[] output, int offset, int n)
        {
            // Adds n consecutive input values starting at offsetTimes2 into output starting at
            // offset; output is accumulated with +=, so the caller must clear it first if a plain
            // copy is wanted.
            int j = offset;
            int i;
            for (i = offsetTimes2; i < n + offsetTimes2; i++)
            {
                output[j] += input[i];
                j++;
            }
        }

        public static void vDSP_vsadd_Drasaren(float[] array, float constant, int numElementsToProcess)
        {
            int i;
            for (i = 0; i != numElementsToProcess; i++)
                array[i] += constant;
        }

        public static void vDSP_vsmul_Drasaren(float[] array, float constant, int numElementsToProcess)
        {
            int i;
            for (i = 0; i != numElementsToProcess; i++)
                array[i] *= constant;
        }

        public static float vDSP_svesq_Drasaren(float[] inputBuffer, int offset, int end)
        {
            float rval = 0.0f;
            int i;
            // end is exclusive and must not be below offset. vDSP_sve passes it that way.
            for (i = offset; i != end; i++)
            {
                rval += inputBuffer[i] * inputBuffer[i];
            }
            return rval;
        }

        public static int vDSP_maxvi_Drasaren(float[] input, int offset, int end)
        {
            // Scans [offset, end) and returns the index of the largest value; the strict > keeps
            // the first index when values tie. offset must be a valid index even when the range is
            // empty.
            float max = input[offset];
            int rval = offset;

            offset++;

            for (; offset < end; offset++)
            {
                if (input[offset] > max)
                {
                    max = input[offset];
                    rval = offset;
                }
            }
            return rval;
        }

        // sum of squares over a ring buffer of length end
        public static float vDSP_sve_Drasaren(float[] input, int end, int index, int count)
        {

            float sum = 0.0f;

            // Splits the sum where it would run past end and continues from 0, e.g. end 8, index
            // 6, count 4 sums indices 6..7 and then 0..1. index must be below end on entry.
            while (count > 0)
            {
                int toEnd = end - index;
                int length = toEnd < count ? toEnd : count;
                int next = length + index;

                sum += vDSP_svesq_Drasaren(input, index, next);
                index = next;

                count -= length;

                // The wrap happens after the chunk, so the next pass starts at 0 with count
                // already reduced.
                if (index == end)
                    index = 0;
            }

            return sum;

        }

        // complex [Re,Im] pairs to [magnitude,phase] pairs, in place
        public static void PolarInPlace(float[] data, int offset = 0, int count = int.MaxValue)
        {
            // offset and count are in complex pairs, not floats; the default count is clamped to
            // the pairs that remain, e.g. 10 floats, offset 1 gives 4 pairs and float indices 2
            // through 9.
            count = Math.Min(data.Length / 2 - offset, count);
            for (int end = 2 * (offset + count), i = 2 * offset; i < end; i += 2)
            {
                float re = data[i];
                float im = data[i + 1];
                data[i] = Mathf.Sqrt(re * re + im * im);
                // Atan2 yields a phase in [-π, π], so the stored phase stays in that range
                // whatever the input quadrant.
                data[i + 1] = Mathf.Atan2(im, re);
            }
        }

        // [magnitude,phase] pairs to complex [Re,Im] pairs, in place
        public static void RectInPlace(float[] data, int offset = 0, int count = int.MaxValue)
        {
            count = Math.Min(data.Length / 2 - offset, count);
            for (int end = 2 * (offset + count), i = 2 * offset; i < end; i += 2)
            {
                // The trigonometry is done in double and cast back to float only for the stored
                // results.
                double magnitude = data[i];
                double phase = data[i + 1];
                data[i] = (float)(magnitude * Math.Cos(phase));
                data[i + 1] = (float)(magnitude * Math.Sin(phase));
            }
        }

        #endregion

        #region ring buffer functions

        /// <summary>
        /// Largest block that can be moved without either index wrapping, e.g. read 6 of 8, write 1
        /// of 8, count 5 gives min(2, 7, 5) = 2.
        /// </summary>
        public static int ContiguousCount(int readIndex, int readEnd, int writeIndex, int writeEnd, int count)
        {
            int readLeft = readEnd - readIndex;
            int writeLeft = writeEnd - writeIndex;
            int room = readLeft < writeLeft ? readLeft : writeLeft;
            return count < room ? count : room;
        }

        /// <summary>
        /// Forward distance around the ring, e.g. from 6 to 2 in size 8 gives -4 + 8 = 4; equal
        /// indices give 0, not size. Both indices are taken to lie in [0, size).
        /// </summary>
        public static int RingDistance(int from, int to, int size)
        {
            int distance = to - from;
            if (distance < 0)
                distance += size;
            return distance;
        }

        /// <summary>
        /// Both source and destination may wrap independently; each chunk stops at whichever end
        /// comes first. The final indices are not returned, so callers track them separately.
        /// </summary>
        public static void RingCopy(float[] source, int sourceIndex, int sourceLength, float[] destination, int destinationIndex, int destinationLength, int count)
        {
            while (count > 0)
            {
                int sourceLeft = sourceLength - sourceIndex;
                int destinationLeft = destinationLength - destinationIndex;
                int room = sourceLeft < destinationLeft ? sourceLeft : destinationLeft;
                int chunk = room < count ? room : count;
                int stop = sourceIndex + chunk;
                while (sourceIndex != stop)
                {
                    destination[destinationIndex] = source[sourceIndex];
                    sourceIndex++;
                    destinationIndex++;
                }
                count -= chunk;
                if (sourceIndex == sourceLength)
                    sourceIndex = 0;
                if (destinationIndex == destinationLength)
                    destinationIndex = 0;
            }
        }

        /// <summary>
        /// source is read linearly from 0 while the ring index wraps, e.g. ringLength 8, writeIndex
        /// 6, count 5 writes 2 values, wraps, writes 3 more and returns 3.
        /// </summary>
        public static int WriteToRing(float[] source, int count, float[] ring, int ringLength, int writeIndex)
        {
            int left = count;
            int sourceIndex = 0;
            while (left > 0)
            {
                int toEnd = ringLength - writeIndex;
                int chunk = left < toEnd ? left : toEnd;
                for (int stop = sourceIndex + chunk; sourceIndex != stop; sourceIndex++)
                {
                    ring[writeIndex] = source[sourceIndex];
                    writeIndex++;
                }
                left -= chunk;
                if (writeIndex == ringLength)
                    writeIndex = 0;
            }
            return writeIndex;
        }

        /// <summary>
        /// Mirror of WriteToRing: destination is filled from index 0 and the returned value is the
        /// read index to resume from next time.
        /// </summary>
        public static int ReadFromRing(float[] destination, int count, float[] ring, int ringLength, int readIndex)
        {
            int left = count;
            int destinationIndex = 0;
            while (left > 0)
            {
                int toEnd = ringLength - readIndex;
                int chunk = left < toEnd ? left : toEnd;
                for (int stop = destinationIndex + chunk; destinationIndex != stop; destinationIndex++)
                {
                    destination[destinationIndex] = ring[readIndex];
                    readIndex++;
                }
                left -= chunk;
                if (readIndex == ringLength)
                    readIndex = 0;
            }
            return readIndex;
        }

        #endregion

        #region vdsp.c functions
        /// <summary>
        /// Absolute tolerance per element; arrays of different lengths compare as not close, and
        /// two empty arrays compare as close.
        /// </summary>
        public static bool CLOSE(float[] input1, float[] input2, float error)
        {
            if (input1.Length != input2.Length) return false;
            for (int ii = 0; ii != input1.Length; ii++)
            {
                float diff = input1[ii] - input2[ii];
                diff = diff >= 0 ? diff : -diff;
                if (diff > error) return false;
            }
            return true;
        }
        /// <summary>
        /// Relative test: the largest absolute difference is divided by the range of all values in
        /// both arrays, e.g. x {0, 1}, x_hat {0, 1.1} gives 0.1 / 1.1 ≈ 0.09, which fails for eps
        /// 0.05. x[0] is read before the loop, so empty inputs throw IndexOutOfRangeException.
        /// </summary>
        public static bool latant_close(float[] x, float[] x_hat, float eps)
        {
            if (x.Length != x_hat.Length)
                return false;

            // compute max range and max err = ||x_hat-x||_inf
            float minv = x[0], maxv = x[0];
            float err = 0;
            for (int n = 0; n != x.Length; n++)
            {
                if (minv > x[n]) minv = x[n];
                if (minv > x_hat[n]) minv = x_hat[n];
                if (maxv < x[n]) maxv = x[n];
                if (maxv < x_hat[n]) maxv = x_hat[n];
                float e = x[n] - x_hat[n];
                e = e >= 0 ? e : -e;    // fabs manual version
                if (err < e) err = e;
            }
            // && binds tighter than ||. A zero range with any error fails the first clause; a zero
            // range with zero error makes 0/0 = NaN, and NaN > eps is false, so identical constant
            // arrays return true.
            if ((maxv == minv) && (err > 0) || (err / (maxv - minv) > eps))
                return false;
            return true;
        }
        #endregion vdsp.c functions
        #region fastmath.c functions
        /// <summary>
        /// The fastmath wrappers pass straight through; size counts elements from index 0 with no
        /// offset.
        /// </summary>
        public static void Square(float[] input, float[] output, int size)
        {
            vDSP_vsq_Drasaren(input, output, size);
        }
        public static void AddScalar(float[] array, float constant, int size)
        {
            vDSP_vsadd_Drasaren(array, constant, size);
        }
        public static void MultiplyScalar(float[] array, float scale, int size)
        {
            vDSP_vsmul_Drasaren(array, scale, size);
        }
        public static void ToPolar(float[] data, int offset = 0, int count = int.MaxValue)
        {
            PolarInPlace(data, offset, count);
        }
        public static void ToRect(float[] data, int offset = 0, int count = int.MaxValue)
        {
            RectInPlace(data, offset, count);
        }
        #endregion fastmath.c functions
        #region ported functions

        /// <summary>
        /// With [Conditional], the compiler drops every call to this method unless
        /// VECTOR_API_UNIT_TEST is defined where the call is made.
        /// </summary>
        [Conditional("VECTOR_API_UNIT_TEST")]
        public static void UnitTestAssert()
        {
            // empty body. This is conditionally compiled. If someone defines 
            // VECTOR_API_UNIT_TEST, then this becomes real function body.
        }

        #endregion ported functions

    }
}
