using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class FixedPointMandelbrot : KernelBase
	{
		/// <summary>
		/// Values use 24 fractional bits (One = 2^24), and Bound stands for 4.0.
		/// </summary>
		protected static int Shift = 24;
		protected static long One = 16777216L, Bound = One * 4L;
		protected ValueType Data;

		private static long ToFixed(double f)
		{
			return (long) (One * f + 0.5);
		}

		public FixedPointMandelbrot(ValueType a_d)
		{
			this.Data = a_d;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new FixedPointMandelbrot(new FixedParams(view, ToFixed)));
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			ValueType val;
			long i, l, s;
			int t, w, q;
			long a;
			val = this.Data;
			for (i = ((FixedParams) (object) val).Re, w = ((FixedParams) (object) val).FirstRow; w >= 0;
				i = ((FixedParams) (object) val).ReStep + i, w = w - ((FixedParams) (object) val).RowStride)
			{
				
				a = ((FixedParams) (object) val).Im;
				for (t = ((FixedParams) (object) val).FirstColumn; t >= 0;
					a = ((FixedParams) (object) val).ImStep + a,
					t = t - 1)
				{
					l = i;
					s = a;
					q = 0;
					do
					{
						// Shifting by one bit less doubles the product, giving 2*s*l in fixed
						// point.
						long sol = (s * l) >> (Shift - 1);
						l = (l * l) >> Shift;
						s = (s * s) >> Shift;
						// The squared terms are reused for the next iteration after this test.
						if ((s + l) > Bound)
						{
							break;
						}
						l = i - s + l;
						s = sol + a;
						// Counts stop at 255, the largest byte pixel value.
						q++;
					} while (q < 255);
					((FixedParams) (object) this.Data).Canvas.SetPixel(w, t, q);
				}
			}

			return true;
		}
	}
}
