using System;
using System.Numerics;
using System.Runtime.InteropServices;

namespace Benchmarks
{
	class DoubleVectorKernel : KernelBase
	{
		/// <summary>
		/// The escape test compares the squared magnitude with 4.0, that is, radius 2.
		/// </summary>
		protected static double Threshold = 4.0;
		protected ValueType Data;


		public DoubleVectorKernel(ValueType a_d)
		{
			this.Data = a_d;
		}


		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
		public static bool IsDoubleVectorSupported()
		{
			// Requires acceleration and more than one double lane.
			return (bool) (Vector.IsHardwareAccelerated && Vector<double>.Count > 1);

		}
	}
}
