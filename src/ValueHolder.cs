using System;

namespace Benchmarks
{
	internal class ValueHolder : KernelBase
	{

		protected ValueType Value;

		/// <summary>
		/// Same 4.0 threshold that the Mandelbrot kernels compare the squared magnitude against.
		/// </summary>
		protected static double Limit = 4.0;

		public ValueHolder(ValueType state)
		{
			this.Value = state;
		}
	}
}
