using System;

namespace Benchmarks
{
	/// <summary>
	/// FractalDoubleState's view in int fixed point, converted by the kernel's own toFixed.
	/// </summary>
	internal struct FractalFixedState
	{
		public int x, a, k, h;
		public int g, u, c;
		public Canvas l;

		public FractalFixedState(FractalDoubleState view, Func<float, int> toFixed)
		{
			this.x = toFixed((float)view.x);
			this.a = toFixed((float)view.a);
			this.k = toFixed((float)view.k);
			this.h = toFixed((float)view.h);
			this.g = view.g;
			this.u = view.u;
			this.c = view.c;
			this.l = view.l;
		}
	}
}
