/*
 * Provides bit tricks on 32-bit unsigned integers (set-bit count, highest and lowest set bit) and
 * fits cubic polynomials to four constraints by solving a 4×4 linear system.
 */
using UnityEngine;

namespace Lorderix
{
	public static class BitUtil
	{
		private static uint And32Bit(uint v1, uint v2)
		{
			return v1 & v2;
		}

		private static uint Or32Bit(uint v1, uint v2)
		{
			return v1 | v2;
		}

		public static int Count32bit(uint v)
		{
			// Counts set bits in parallel by adding neighbouring groups of bits: pairs, then
			// nibbles, bytes and halves; for example 0b1011 ends as 3.
			v = And32Bit(v, 0x55555555) + And32Bit(v >> 1, 0x55555555);
			v = And32Bit(v, 0x33333333) + And32Bit(v >> 2, 0x33333333);
			v = And32Bit(v, 0x0F0F0F0F) + And32Bit(v >> 4, 0x0F0F0F0F);
			v = And32Bit(v, 0x00FF00FF) + And32Bit(v >> 8, 0x00FF00FF);
			v = And32Bit(v, 0x0000FFFF) + And32Bit(v >> 16, 0x0000FFFF);
			return (int)v;
		}

		public static int MSB32bit(uint v)
		{
			// Zero has no set bit, so the result is -1.
			if (v == 0) return -1;
			// Smearing right fills every bit below the highest set one, so the count minus one is
			// its index: 0b1000 becomes 0b1111, giving 3.
			v = Or32Bit(v, (v >> 1));
			v = Or32Bit(v, (v >> 2));
			v = Or32Bit(v, (v >> 4));
			v = Or32Bit(v, (v >> 8));
			v = Or32Bit(v, (v >> 16));
			return Count32bit(v) - 1;
		}

		public static int LSB32bit(uint v)
		{
			if (v == 0) return -1;
			// Smearing left fills every bit from the lowest set one upward, so 32 minus the count
			// is its index: 0b1000 fills 29 bits, giving 3.
			v = Or32Bit(v, (v << 1));
			v = Or32Bit(v, (v << 2));
			v = Or32Bit(v, (v << 4));
			v = Or32Bit(v, (v << 8));
			v = Or32Bit(v, (v << 16));
			return 32 - Count32bit(v);
		}
	}

	public class CubicFunction
	{
		public float a;
		public float b;
		public float c;
		public float d;

		public float Evaluate(float x)
		{
			return a * x * x * x + b * x * x + c * x + d;
		}

		public float Velocity(float x)
		{
			return 3 * a * x * x + 2 * b * x + c;
		}

		/// <summary>
		/// Each row of A is one linear equation in a, b, c, d: rows 0 to 2 put the curve through p,
		/// q and r, and row 3 makes its slope at v.x equal v.y; the coefficients are rows of A's
		/// inverse dotted with B.
		/// </summary>
		public static CubicFunction Process3PointsAndVelocity(Vector2 p, Vector2 q, Vector2 r, Vector2 v)
		{
			var A = new Matrix4x4();
			A[0, 0] = p.x * p.x * p.x;
			A[0, 1] = p.x * p.x;
			A[0, 2] = p.x;
			A[0, 3] = 1;
			A[1, 0] = q.x * q.x * q.x;
			A[1, 1] = q.x * q.x;
			A[1, 2] = q.x;
			A[1, 3] = 1;
			A[2, 0] = r.x * r.x * r.x;
			A[2, 1] = r.x * r.x;
			A[2, 2] = r.x;
			A[2, 3] = 1;
			A[3, 0] = 3 * v.x * v.x;
			A[3, 1] = 2 * v.x;
			A[3, 2] = 1;
			A[3, 3] = 0;

			var B = new Vector4(p.y, q.y, r.y, v.y);

			var abcd = A.inverse;

			return new CubicFunction
			{
				a = Vector4.Dot(abcd.GetRow(0), B),
				b = Vector4.Dot(abcd.GetRow(1), B),
				c = Vector4.Dot(abcd.GetRow(2), B),
				d = Vector4.Dot(abcd.GetRow(3), B),
			};
		}

		/// <summary>
		/// Same system as above, but with two point rows and two slope rows: the slope at u.x is
		/// u.y and the slope at v.x is v.y.
		/// </summary>
		public static CubicFunction Process2PointsAnd2Velocities(Vector2 p, Vector2 q, Vector2 u, Vector2 v)
		{
			var A = new Matrix4x4();
			A[0, 0] = p.x * p.x * p.x;
			A[0, 1] = p.x * p.x;
			A[0, 2] = p.x;
			A[0, 3] = 1;
			A[1, 0] = q.x * q.x * q.x;
			A[1, 1] = q.x * q.x;
			A[1, 2] = q.x;
			A[1, 3] = 1;
			A[2, 0] = 3 * u.x * u.x;
			A[2, 1] = 2 * u.x;
			A[2, 2] = 1;
			A[2, 3] = 0;
			A[3, 0] = 3 * v.x * v.x;
			A[3, 1] = 2 * v.x;
			A[3, 2] = 1;
			A[3, 3] = 0;

			var B = new Vector4(p.y, q.y, u.y, v.y);

			var abcd = A.inverse;
			return new CubicFunction
			{
				a = Vector4.Dot(abcd.GetRow(0), B),
				b = Vector4.Dot(abcd.GetRow(1), B),
				c = Vector4.Dot(abcd.GetRow(2), B),
				d = Vector4.Dot(abcd.GetRow(3), B),
			};
		}
	}
}
