/*
 * Performs the same escape-time render in 32-bit integers with 12 fraction bits: 4096 stands for
 * 1.0 and the escape limit 16384 stands for 4.0. Execute wraps each view in a FractalFixedState,
 * passing it ToFixedPoint.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
  internal class MandelbrotFixed : KernelBase
	{

		protected ValueType State;

		protected static int FractionBits = 12;

		protected static int FixedOne = 4096;

		protected static int EscapeLimit = MandelbrotFixed.FixedOne * 4;

		/// <summary>
		/// Adds 0.5 and then casts, and the cast truncates toward zero. So 0.25 gives 1024, but
		/// -0.25 gives -1023.5, which is cut to -1023.
		/// </summary>
		private static int ToFixedPoint(float f)
		{
			return (int)(MandelbrotFixed.FixedOne * (double)f + 0.5);
		}

		public MandelbrotFixed(ValueType state)
		{
			this.State = state;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new MandelbrotFixed(new FractalFixedState(view, ToFixedPoint)));
		}

		[return: MarshalAs (UnmanagedType.U1)]
		public override bool Render()
		{
			FractalFixedState view = (FractalFixedState)this.State;
			int rowValue = view.Re;
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				int columnValue = view.Im;
				for (int column = view.FirstColumn; column >= 0; column--)
				{
					int re = rowValue;
					int im = columnValue;
					int iterations = 0;
					do
					{
						// Shifting by one bit less doubles the product, so cross is 2 * im * re.
						// With re = im = 2048 (0.5), 4194304 >> 11 = 2048, which is 0.5, while re
						// * re >> 12 = 1024, which is 0.25. Right-shifting a negative product
						// rounds toward minus infinity.
						int cross = im * re >> (MandelbrotFixed.FractionBits - 1);
						re = re * re >> MandelbrotFixed.FractionBits;
						im = im * im >> MandelbrotFixed.FractionBits;
						if (im + re > MandelbrotFixed.EscapeLimit)
						{
							break;
						}
						re += rowValue - im;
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
