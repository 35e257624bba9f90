using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class Int64VectorKernel : KernelBase
	{
		/// <summary>
		/// Values use 23 fractional bits (One = 2^23), and Bound stands for 4.0.
		/// </summary>
		protected static int Shift = 23;
		protected static long One = 8388608L, Bound = One * 4L;


		protected ValueType Data;

		private static long ToFixed(double f)
		{
			return (long) (One * f + 0.5);
		}

		public Int64VectorKernel(ValueType a_d)
		{
			Data = a_d;
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public static bool Execute(BenchmarkRunner runner)
		{
			return KernelBase.RunKernel(runner, view => new Int64VectorKernel(new FixedParams(view, ToFixed)));
		}

		[return: MarshalAs (UnmanagedType.I1)]
		public override bool Render()
		{
			FixedParams view = (FixedParams)this.Data;
			Vector<long> limit = new Vector<long>(Bound);
			Vector<long> scale = new Vector<long>(One);
			Vector<long> halfScale = new Vector<long>(One / 2);
			Vector<long> roundDown = new Vector<long>(1 - One / 2);
			Vector<long> rowStep = new Vector<long>(view.ReStep);
			Vector<long> columnStep = new Vector<long>(Vector<long>.Count * view.ImStep);
			long[] laneOffsets = new long[Vector<long>.Count];
			for (int lane = 0; lane < laneOffsets.Length; lane++)
			{
				laneOffsets[lane] = view.ImStep * lane;
			}
			Vector<long> offsets = new Vector<long>(laneOffsets);
			Vector<long> cRe = new Vector<long>(view.Re);
			for (int row = view.FirstRow; row >= 0; row -= view.RowStride)
			{
				// Lane q is q columns further along, so one vector covers Count adjacent pixels.
				Vector<long> cIm = new Vector<long>(view.Im) + offsets;
				for (int column = view.FirstColumn; column >= 0; column -= Vector<long>.Count)
				{
					Vector<long> zRe = cRe;
					Vector<long> zIm = cIm;
					Vector<long> alive = new Vector<long>(-1);
					Vector<long> counts = Vector<long>.Zero;
					int iterations = 0;
					do
					{
						// Vectors have no shifts here. Dividing by One / 2 gives the doubled cross term;
						// a negative product is lowered first so that it rounds down as a shift does.
						Vector<long> product = zRe * zIm;
						product = (product + Vector.BitwiseAnd(Vector.LessThan(product, Vector<long>.Zero), roundDown)) / halfScale;
						Vector<long> re2 = zRe * zRe / scale;
						Vector<long> im2 = zIm * zIm / scale;
						// A lane stops counting at its first escape, whatever its values do after.
						alive = Vector.BitwiseAnd(alive, Vector.LessThanOrEqual(re2 + im2, limit));
						if (Vector.EqualsAll(alive, Vector<long>.Zero))
						{
							break;
						}
						zRe = re2 - im2 + cRe;
						zIm = product + cIm;
						// True lanes hold -1, so subtracting the mask counts the lanes still inside.
						counts -= alive;
						iterations++;
					}
					while (iterations < 255);
					for (int lane = 0; lane < Vector<long>.Count; lane++)
					{
						view.Canvas.SetPixel(row, column - lane, (int)counts[lane]);
					}
					cIm += columnStep;
				}
				cRe += rowStep;
			}
			return true;
		}

		[return:MarshalAs(UnmanagedType.I1)]
		public static bool IsLongVectorSupported()
		{
			return Vector.IsHardwareAccelerated && Vector<long>.Count > 1;

		}
	}
}
