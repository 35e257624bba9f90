/*
 * Implements double-double arithmetic: a value is the unevaluated sum Hi + Lo, where Lo carries
 * the bits that do not fit in Hi, giving about twice the precision of a double. The arithmetic
 * operators compute the exact rounding error of each double operation and fold it back in. The
 * result is renormalized so that Lo stays small next to Hi. MandelbrotDoubleDouble uses this type
 * for its iteration.
 */
namespace Benchmarks
{
  internal struct DoubleDouble
	{

		private double Lo;

		private double Hi;

		private static double Add(double a, double b)
		{
			return a + b;
		}

		private static double Subtract(double a, double b)
		{
			return a - b;
		}

		private static double Multiply(double a, double b)
		{
			return a * b;
		}

		private static double MultiplyAdd(double a, double b, double c)
		{
			return a * b + c;
		}

		private static double MultiplySubtract(double a, double b, double c)
		{
			return a * b - c;
		}

		public DoubleDouble(double hi, double lo)
		{
			this.Hi = hi;
			this.Lo = lo;
		}

		/// <summary>
		/// Lo is zero, so the value is exactly hi.
		/// </summary>
		public DoubleDouble(float hi)
		{
			this.Hi = hi;
			this.Lo = 0;
		}

		public DoubleDouble(double hi)
		{
			this.Hi = hi;
			this.Lo = 0;
		}

		/// <summary>
		/// Drops Lo.
		/// </summary>
		public static explicit operator double(DoubleDouble a)
		{
			return a.Hi;
		}

		/// <summary>
		/// Performs a two-sum on the high parts and on the low parts, then two renormalizing steps.
		/// Example: for 1.0 + 1e-20, hiSum is 1.0 and hiErr is 1e-20, so the result is Hi 1.0, Lo
		/// 1e-20 and the small term is not lost.
		/// </summary>
		public static DoubleDouble operator +(DoubleDouble a, DoubleDouble b)
		{
			double hiA = a.Hi;
			double hiB = b.Hi;
			double hiSum = hiB + hiA;
			double diff = hiSum - hiA;
			double hiErr = diff - hiSum + hiA + (hiB - diff);
			double loA = a.Lo;
			double loB = b.Lo;
			double loSum = loB + loA;
			diff = loSum - loA;
			double loErr = diff - loSum + loA + (loB - diff);
			hiErr = loSum + hiErr;
			loSum = hiErr + hiSum;
			hiErr = hiSum - loSum + hiErr + loErr;
			double total = loSum + hiErr;
			DoubleDouble result;
			result.Hi = total;
			result.Lo = loSum - result.Hi + hiErr;
			return result;
		}

		/// <summary>
		/// Mirrors + with the sign of b reversed, using the same error-capturing steps.
		/// </summary>
		public static DoubleDouble operator -(DoubleDouble a, DoubleDouble b)
		{
			double hiA = a.Hi;
			double hiB = b.Hi;
			double hiDiff = hiA - hiB;
			double diff = hiDiff - hiA;
			double hiErr = diff - hiDiff + hiA - (hiB + diff);
			double loA = a.Lo;
			double loB = b.Lo;
			double loDiff = loA - loB;
			diff = loDiff - loA;
			double loErr = diff - loDiff + loA - (loB + diff);
			hiErr = loDiff + hiErr;
			loDiff = hiErr + hiDiff;
			hiErr = hiDiff - loDiff + hiErr + loErr;
			double total = loDiff + hiErr;
			DoubleDouble result;
			result.Hi = total;
			result.Lo = loDiff - result.Hi + hiErr;
			return result;
		}

		public static DoubleDouble operator *(DoubleDouble a, DoubleDouble b)
		{
			double hiA = a.Hi;
			double hiB = b.Hi;
			double product = hiB * hiA;
			double hiProduct = product;
			// Dekker's split: each high part becomes two halves of at most 26 bits whose products
			// are exact, so productError is the exact rounding error of hiB * hiA.
			double split = 134217729.0 * hiA;
			double hiA1 = split - (split - hiA);
			double hiA2 = hiA - hiA1;
			split = 134217729.0 * hiB;
			double hiB1 = split - (split - hiB);
			double hiB2 = hiB - hiB1;
			double productError = hiB1 * hiA1 - product + hiB1 * hiA2 + hiB2 * hiA1 + hiB2 * hiA2;
			double loA = a.Lo;
			double loB = b.Lo;
			// Adds the low-part terms. Lo * Lo is far below Hi's precision, but it is still
			// included in the sum.
			double error = productError + loB * loA + loB * hiA + loA * hiB;
			double total = error + hiProduct;
			DoubleDouble result;
			result.Hi = total;
			result.Lo = hiProduct - total + error;
			return result;
		}

		/// <summary>
		/// Estimates a.Hi / b.Hi from the reciprocal and refines it once with the residual. It then
		/// divides the remaining residual, which includes both Lo parts, to get a correction term.
		/// </summary>
		public static DoubleDouble operator /(DoubleDouble a, DoubleDouble b)
		{
			double divisor = b.Hi;
			double reciprocal = 1.0 / divisor;
			double dividend = a.Hi;
			double quotient = dividend * reciprocal;
			quotient = (dividend - divisor * quotient) * reciprocal + quotient;
			double remainder = a.Lo + (dividend - divisor * quotient) - b.Lo * quotient;
			double correction = remainder * reciprocal;
			remainder = (remainder - divisor * correction) * reciprocal + correction;
			correction = remainder + quotient;
			double total = correction;
			DoubleDouble result;
			result.Hi = total;
			result.Lo = quotient - result.Hi + remainder;
			return result;
		}

		/// <summary>
		/// Tests exact equality of both parts. The same value split differently between Hi and Lo
		/// compares unequal.
		/// </summary>
		public static bool operator ==(DoubleDouble lhs, DoubleDouble rhs)
		{
			return lhs.Hi == rhs.Hi && lhs.Lo == rhs.Lo;
		}

		public static bool operator !=(DoubleDouble lhs, DoubleDouble rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Comparisons against a plain double look at Hi only.
		/// </summary>
		public static bool operator <(DoubleDouble lhs, double rhs)
		{
			return lhs.Hi < rhs;
		}

		/// <summary>
		/// Orders by Hi and uses Lo only to break ties.
		/// </summary>
		public static bool operator <(DoubleDouble lhs, DoubleDouble rhs)
		{
			double hiLeft = lhs.Hi;
			double hiRight = rhs.Hi;
			return hiLeft < hiRight || (hiLeft == hiRight && lhs.Lo < rhs.Lo);
		}

		public static bool operator >(DoubleDouble lhs, double rhs)
		{
			return lhs.Hi > rhs;
		}

		public static bool operator >(DoubleDouble lhs, DoubleDouble rhs)
		{
			return rhs < lhs;
		}
	}
}
