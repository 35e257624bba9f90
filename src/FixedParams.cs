using System;

namespace Benchmarks
{
	/// <summary>
	/// FractalDoubleState's view in long fixed point, converted by the kernel's own toFixed.
	/// </summary>
	internal struct FixedParams
	{
		public long x, a, k, h;
		public int g, u, c;
		public Canvas l;

		public FixedParams(FractalDoubleState view, Func<double, long> toFixed)
		{
			this.x = toFixed(view.x);
			this.a = toFixed(view.a);
			this.k = toFixed(view.k);
			this.h = toFixed(view.h);
			this.g = view.g;
			this.u = view.u;
			this.c = view.c;
			this.l = view.l;
		}
	}
}
