namespace Benchmarks
{
	/// <summary>
	/// FractalDoubleState's view in float.
	/// </summary>
	internal struct SingleParams
	{
		public float x, a, k, h;
		public int g, u, c;
		public Canvas l;

		public SingleParams(FractalDoubleState view)
		{
			this.x = (float)view.x;
			this.a = (float)view.a;
			this.k = (float)view.k;
			this.h = (float)view.h;
			this.g = view.g;
			this.u = view.u;
			this.c = view.c;
			this.l = view.l;
		}
	}
}
