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

		[return:MarshalAs(UnmanagedType.I1)]
		public static bool IsLongVectorSupported()
		{
			return (bool)(Vector.IsHardwareAccelerated && Vector<long>.Count > 1);

		}
	}
}
