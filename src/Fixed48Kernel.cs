using System;

namespace Benchmarks
{
	class Fixed48Kernel : KernelBase
	{
		/// <summary>
		/// Values use 48 fractional bits (One = 2^48), so Bound stands for 4.0.
		/// </summary>
		protected static int Shift = 48;
		protected static long One = 281474976710656L, Bound = One * 4L;
		protected ValueType Data;

		private static long ToFixed(double f)
		{
			return (long) (One * f + 0.5);
		}

		public Fixed48Kernel(ValueType a_d)
		{
			this.Data = a_d;
		}
	}
}
