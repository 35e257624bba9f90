/*
 * Performs the same escape-time render in single precision. Execute wraps each view in a
 * SingleParams, and Render reads its start values and steps into floats.
 */
using System;
using System.Runtime.InteropServices;

namespace Benchmarks
{
  internal class MandelbrotSingle : KernelBase
	{

		protected ValueType State;

		protected static float EscapeLimit = 4f;

		public MandelbrotSingle(ValueType state)
		{
			this.State = state;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new MandelbrotSingle(new SingleParams(view)));
		}

		[return: MarshalAs (UnmanagedType.U1)]
		public override bool Render()
		{
			SingleParams view = (SingleParams)this.State;
			float rowValue = view.Re;
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				float columnValue = view.Im;
				for (int column = view.FirstColumn; column >= 0; column--)
				{
					float re = rowValue;
					float im = columnValue;
					int iterations = 0;
					do
					{
						float cross = im * re;
						re = re * re;
						im = im * im;
						// re and im hold the squares here, so the test is |z|^2 > 4 done in float
						// arithmetic.
						if (im + re > MandelbrotSingle.EscapeLimit)
						{
							break;
						}
						re = re - im + rowValue;
						im = cross + cross + columnValue;
						iterations++;
					}
					while (iterations < 255);
					view.Canvas.SetPixel(row, column, iterations);
					// Steps are added repeatedly, so float rounding accumulates along each row and
					// column.
					columnValue += view.ImStep;
				}
				rowValue += view.ReStep;
			}
			return true;
		}
	}
}
