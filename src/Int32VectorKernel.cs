using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class Int32VectorKernel : KernelBase
	{
		/// <summary>
		/// Scale is 2^11, so Limit stands for 4.0 in this fixed-point format.
		/// </summary>
		protected static int MaxDepth = 11, Scale = 2048, Limit = Scale * 4;


		protected ValueType Data;

		private static int ToFixed(float f)
		{
			// Rounds to the nearest step. Example: 1.5f gives 3072.
			return (int) (Scale * (double) f + 0.5);
		}

		public Int32VectorKernel(ValueType a_d)
		{
			this.Data = a_d;
		}


		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
		public static bool IsIntVectorSupported()
		{
			// Requires acceleration and more than one int lane.
			return (bool) (Vector.IsHardwareAccelerated && Vector<int>.Count > 1);
		}
	}
}
