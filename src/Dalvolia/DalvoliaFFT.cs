using System;
using UnityEngine;


namespace Dalvolia
{
    /// <summary>
    /// Runs FFTs in place on interleaved [Re,Im] float arrays. FFTSign sets the sign of the
    /// exponent, and FFTK splits the scaling between forward and inverse. RealFFTFloat keeps its
    /// twiddle tables between calls.
    /// </summary>
    public class DalvoliaFFT
    {
        /// <summary>
        /// Standard complex 1D float FFT.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="forward"></param>
        /// <exception cref="ArgumentException">if data length is not a power of 2</exception>
        public void FFTFloat(float[] data, bool forward)
        {
            int n = data.Length;
            // (n & (n-1)) is zero only for powers of two and for zero. Lengths below 4 still fail,
            // because BitReverse touches data[2] and data[3] on its first pass.
            if ((n & (n - 1)) != 0) throw new ArgumentException("data length " + n + " in FFT is not a power of 2");
            n >>= 1; // n complex floats
            BitReverse(data, n);
            float s = forward ? FFTSign : -FFTSign; //1 if (forward) else -1

            // m is the butterfly half-span in complex values. For n = 8 the stages run with m = 1,
            // 2 and 4.
            for (int m = 1; n > m; m <<= 1)
            {
                int m2 = 2 * m;
                float th = s * Mathf.PI / m;
                float wr = 1f, wi = 0f;
                // Each k step turns the twiddle by th, so every stage needs only one Cos/Sin pair.
                // Rounding then builds up over the m steps of the stage.
                float cwr = Mathf.Cos(th), cwi = Mathf.Sin(th);

                for (int k = 0; k < m2; k += 2)
                {
                    for (int i = k; i < 2 * n; i += 2 * m2)
                    {
                        // m2 counts floats, which is m complex values, so the partner sits m
                        // complex slots ahead.
                        int i1 = i + m2;
                        float zr = wr * data[i1] - wi * data[i1 + 1];
                        float zi = wi * data[i1] + wr * data[i1 + 1];
                        data[i1] = data[i] - zr;
                        data[i1 + 1] = data[i + 1] - zi;
                        data[i] = data[i] + zr;
                        data[i + 1] = data[i + 1] + zi;

                    }
                    float t = wr;
                    wr = wr * cwr - wi * cwi;
                    wi = wi * cwr + t * cwi;
                }
            }

            NormalizeFFT(data, n, forward);

        }

        // twiddle factor tables
        private float[] cosTable;
        private float[] sinTable;
        private int fftk_;
        private int fftSign_;

        /// <summary>
        /// With FFTK = 0, forward and inverse are each scaled by n^-1/2, so a round trip gives back
        /// the input.
        /// </summary>
        public DalvoliaFFT()
        {
            FFTK = 0;
            FFTSign = +1;
        }

        public DalvoliaFFT(int fftSize) : this()
        {
            // fftSize is the complex count used by RealFFTFloat. A larger size also works, as
            // explained at the table check below.
            CreateTables(fftSize);
        }

        /// <summary>
        /// Computes an n/2 length real valued FFT. Data must be arranged so data[0]=Re FFT[0], data[1]=Im FFT[0],  data[2]=Re FFT[1]... data[i+1]=Im FFT[i/2], ..., data[n-1] = Im[(n-1)/2]
        /// </summary>
        /// <param name="data"></param>
        /// <param name="forward"></param>
        public void RealFFTFloat(float[] data, bool forward)
        {
            int m = data.Length;
            if ((m & (m - 1)) != 0) throw new ArgumentException("data length " + m + " in FFT is not a power of 2");
            int n = m; m >>= 1; // m complex values
            BitReverse(data, m);
            // The tables are rebuilt only when they are too short. Stages are stored smallest
            // first, so a table built for a larger size begins with exactly the entries a smaller
            // size needs.
            if ((cosTable == null) || (cosTable.Length < m)) CreateTables(m); // cache computations
            float s = forward ? FFTSign : -FFTSign; //1 if (forward) else -1
            int nn = 1;
            int count = 0;
            // nn is the span in floats and is doubled before use. For m = 8 the stages use nn = 2,
            // 4, 8 and take 1 + 2 + 4 = 7 table entries, which is m - 1.
            for (; m > nn; )
            {
                nn = nn << 1;
                int nn2 = nn << 1;

                for (int j = 0; j < nn; j += 2)
                {
                    // complex multiply A + iB by s(W + iX)
                    float a = cosTable[count];
                    // The tables hold the positive angle, and the direction is applied here
                    // through s.
                    float b = s * sinTable[count];
                    count++;
                    for (int i = j; i < n; i += nn2)
                    {
                        int k = i + nn;
                        //(a+ib)*(c+id)
                        float r = a * data[k] - b * data[k + 1];// a*c-b*d
                        float im = b * data[k] + a * data[k + 1]; // b*c + a*d
                                                                  // butterfly update
                        data[k] = data[i] - r;
                        data[k + 1] = data[i + 1] - im;
                        data[i] += r;
                        data[i + 1] += im;
                    }   // butterfly
                }   // j
            }   // nn

            NormalizeFFT(data, m, forward);

        }   // RealFFTFloat

        /// <summary>
        /// Computes an FFT for real data, placing the results in a complex array for the positive half wave.  The results are in data. data[0/1] contain real/imag F(0)
        /// data[i],data[i+1] contain real/imag (i/2)th FFT result, ..., data[length-1], data[length] contain real/imag (length/2-1) FFT result.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="forward"></param>
        public void FFTFloatRealPositive(float[] data, bool forward)
        {
            // The m real samples are treated as m/2 complex values, with evens as Re and odds as
            // Im.
            int m = data.Length, n = m / 2;
            if ((m & (m - 1)) != 0) throw new System.ArgumentException("data length " + m + " in FFT is not a power of 2");
            float s = -1;   // inverse
            if (forward)
            {
                // evens as Re, odds as Im
                RealFFTFloat(data, true);
                s = 1;  // forward
                        // scale data
                if (FFTK != 1)
                {
                    // RealFFTFloat has already scaled by (m/2)^((K-1)/2). This factor adds
                    // 2^((K-1)/2), giving m^((K-1)/2) in total. For m = 1024 and K = 0 that is
                    // 1/32.
                    float z = Mathf.Pow(2, ((float)FFTK - 1) / 2);
                    for (int i = 0; i < data.Length; i++) data[i] *= z;
                }
            }

            // post process
            float theta = FFTSign * s * 2 * Mathf.PI / m;    // *2 since xform half len

            float cosw = Mathf.Cos(theta), sinw = Mathf.Sin(theta);
            float w = cosw, wi = sinw;

            int end = m / 2;    // max index
            int ri = m - 2;     // other end of vector
            // Bin i/2 is paired with the mirror bin that ri walks down from m-2. At i = end both
            // indices meet on the middle bin. Every value is read before anything is written.
            for (int i = 2; i <= end; i += 2)
            {
                float rx2 = data[ri], ix2 = data[ri + 1];
                float rx1 = data[i], ix1 = data[i + 1];

                float ix3 = (rx1 - rx2) * wi, rx3 = (rx1 - rx2) * w,    // (rx1-rx2)* CoSjFac
                    iy3 = (ix1 + ix2) * w, ry3 = (ix1 + ix2) * wi;  // (ix1+ix2)*SnjFac
                float rsum = rx1 + rx2;  // scratch registers
                float isub = ix1 - ix2;
                data[i] = 0.5f * (rsum + s * (ix3 + iy3));
                data[i + 1] = 0.5f * (isub + s * (ry3 - rx3));
                data[ri] = 0.5f * (rsum - s * (iy3 + ix3));
                data[ri + 1] = 0.5f * (s * (ry3 - rx3) - isub);
                // update sine/cos stuff
                float tu = w; w = w * cosw - wi * sinw; wi = tu * sinw + wi * cosw;
                ri -= 2;
            }

            // DC/nyquist
            if (forward)
            {
                // DC and Nyquist are both real. Forward stores F(0) in data[0] and the Nyquist
                // value in data[1], in place of Im F(0).
                float z = data[0];
                data[0] += data[1];
                data[1] = z - data[1];
            }
            else
            {
                // This undoes the forward DC/Nyquist packing before the complex inverse runs.
                float z = data[0];
                data[0] = 0.5f * (z + data[1]);
                data[1] = 0.5f * (z - data[1]);
                // do the ifft now
                RealFFTFloat(data, false);
                // Together with RealFFTFloat's (m/2)^(-(K+1)/2), the net inverse factor is
                // 2*m^(-(K+1)/2).
                float zz = 2 * Mathf.Pow(2, -((float)FFTK + 1) / 2);
                // scale
                for (int i = 0, siz = data.Length; i != siz; i++) data[i] *= zz;
            }

        }   // FFTFloatRealPositive

        /// <summary>
        /// Compute magnitudes on given complex data which is [Re,Im, ...., Re,Im] terms
        /// </summary>
        public void ComputeMagnitudes(float[] data)
        {
            // The magnitude of complex bin i is written to data[i], read from data[2i]. Reads stay
            // ahead of writes, so working in place is sound. Slots 0, 1 and n/2 onward keep their
            // old values. A length below 4 lets i pass n/2 and index past the end.
            int n = data.Length;  // complex data, but output each magnitude, so n/2
            int j = 4;  // skip the first two complex values
            for (int i = 2; i != n / 2; i++)
            {
                // compute i'th magnitude
                float re = data[j], im = data[j + 1];
                data[i] = Mathf.Sqrt(re * re + im * im);
                j += 2;
            }   // for i
        }

        /// <summary>
        /// Compute freqs from 0 to niqust frequency given fft length and sampling rate. Note output is a scaled integral value only
        /// </summary>
        /// <param name="freqs"></param>
        public void ComputeFreqs(int fftLen, int samplingRate, float[] freqs)
        {
            // freqs[i] = (i-1)*dx for i >= 1. With fftLen 1024 and 44100 Hz, dx is about 43.07, so
            // freqs[2] is about 43.07 and freqs[3] about 86.13. freqs needs at least two elements.
            freqs[0] = 0;
            freqs[1] = 0;

            float dx = (float)samplingRate / fftLen;
            for (int i = 2; i != freqs.Length; i++)
                freqs[i] = freqs[i - 1] + dx;

        }

        //---------------
        // FFT table stuff

        /// <summary>
        /// Gets/sets fft constant, default is 0.
        /// </summary>
        public int FFTK
        {
            get { return fftk_; }
            set { fftk_ = value; }
        }

        /// <summary>
        /// Gets/sets fft sign, default is +1
        /// </summary>
        public int FFTSign
        {
            get { return fftSign_; }
            set { fftSign_ = value; }
        }

        // normalize fft output
        private void NormalizeFFT(float[] data, int n, bool forward)
        {
            int m = data.Length;
            // K = 1 leaves forward unscaled and divides inverse by n. K = -1 divides forward by n
            // and leaves inverse unscaled. The two factors always multiply to 1/n.
            if (forward && FFTK != 1)
            {
                float z = Mathf.Pow(n, ((float)FFTK - 1) / 2);
                for (int i = 0; i != m; i++)
                    data[i] *= z;
            }
            if (!forward && FFTK != -1)
            { //all other 
                float z = Mathf.Pow(n, -((float)FFTK + 1) / 2);
                for (int i = 0; i != m; i++)
                    data[i] *= z;
            }
        }

        // Set up buffers needed
        // precompute sin and cos tables
        private void CreateTables(int size)
        {
            // size entries are allocated, and size - 1 of them get filled.
            cosTable = new float[size];
            sinTable = new float[size];

            int n = size;
            int nn = 1;
            int count = 0;

            for (; n > nn; )
            {
                int nn2 = nn << 1;
                float theta = Mathf.PI / nn;
                float h1r = 1f;
                float h1i = 0f;
                float s2 = Mathf.Sin(theta);
                float s3 = Mathf.Sin(theta / 2);
                // s3 becomes cos(theta) - 1. Adding the small term h*(s3 + i*s2) to h turns h by
                // theta and loses less precision than multiplying by cos(theta) directly.
                s3 = -2 * (s3 * s3);

                for (int j = 0; j < nn2; j += 2)
                {
                    cosTable[count] = h1r;
                    sinTable[count++] = h1i;

                    float t = h1r;
                    h1r = h1r * s3 - h1i * s2 + h1r;
                    h1i = h1i * s3 + t * s2 + h1i;
                }
                nn = nn2;
            }
        }

        /// <summary>
        /// n is the complex count. Each pass handles an even complex index J = j/2 in the lower
        /// half together with its bit reverse I = i/2.
        /// </summary>
        static void BitReverse(float[] data, int n)
        {
            int i = 0, j = 0;   // i is reversed counter, j normal one
            int p = n >> 1; // and shift amount
            while (true)
            {
                // J + n/2 always reverses to I + 1, so this pair is distinct and is visited
                // exactly once. The swap needs no guard.
                float tempf = data[i + 2]; data[i + 2] = data[j + n]; data[j + n] = tempf;
                tempf = data[i + 3]; data[i + 3] = data[j + n + 1]; data[j + n + 1] = tempf;
                // These same-half pairs would otherwise be met twice and swap back, so they swap
                // only when i > j.
                if (i > j)
                {
                    // two floats per index
                    tempf = data[i]; data[i] = data[j]; data[j] = tempf;
                    tempf = data[i + 1]; data[i + 1] = data[j + 1]; data[j + 1] = tempf;
                    tempf = data[i + n + 2]; data[i + n + 2] = data[j + n + 2]; data[j + n + 2] = tempf;
                    tempf = data[i + n + 3]; data[i + n + 3] = data[j + n + 3]; data[j + n + 3] = tempf;
                }
                j += 4;
                if (j >= n) break;
                int k = p;
                // next bit
                while (i >= k) { i -= k; k >>= 1; }
                i += k;
            }// while
        }   // BitReverse
    }
}
