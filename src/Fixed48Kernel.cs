/*
 * Iterates z = z² + c per pixel in fixed point with 48 fraction bits, so One is 2^48. The 128-bit
 * quadint holds each product before it is shifted back. Execute hands KernelBase.RunKernel a
 * factory that wraps each view in FixedParams with ToFixed. Render walks rows and columns downward
 * and stores each iteration count, 0 to 255, in the canvas.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class Fixed48Kernel : KernelBase
	{
		protected static int Shift = 48;
		protected static long One = 281474976710656L, Bound = One * 4L;
		protected ValueType Data;

		private static long ToFixed(double f)
		{
			// Adds 0.5 before truncating toward zero. Example: 0.25 becomes 2^46.
			return (long) (One * f + 0.5);
		}

		public Fixed48Kernel(ValueType a_d)
		{
			this.Data = a_d;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new Fixed48Kernel(new FixedParams(view, ToFixed)));
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			FixedParams view = (FixedParams)this.Data;
			long rowValue = view.Re;
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				long columnValue = view.Im;
				for (int column = view.FirstColumn; column >= 0; column--)
				{
					long re = rowValue;
					long im = columnValue;
					int iterations = 0;
					do
					{
						// A Q48 product needs 128 bits before it is shifted back. Shifting one bit
						// less doubles the cross term, which must use re and im before they are
						// squared.
						long cross = (long)(ulong)(new quadint(im) * new quadint(re) >> (Shift - 1));
						re = (long)(ulong)(new quadint(re) * new quadint(re) >> Shift);
						im = (long)(ulong)(new quadint(im) * new quadint(im) >> Shift);
						// re and im now hold the squares, so the pixel escapes once re² + im²
						// passes 4.0 in Q48.
						if (im + re > Bound)
						{
							break;
						}
						re = re - im + rowValue;
						im = cross + columnValue;
						iterations++;
					}
					while (iterations < 255);
					view.Canvas.SetPixel(row, column, iterations);
					columnValue += view.ImStep;
				}
				rowValue += view.ReStep;
			}
			return true;
		}
	}
}
