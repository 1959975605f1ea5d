/*
 * Maps each VowelType value to a fixed mouth-open rate between 0 and 0.7, and lists every
 * VowelType value by reflecting over the enum.
 */
using System.Linq;
using System.Collections.Generic;

namespace Lorderix.Live2d
{
	public static class VowelExtention
	{
		public static List<VowelType> GetAll()
		{
			return System.Enum.GetValues(typeof(VowelType)).Cast<VowelType>().ToList();
		}

		public static float GetMouthOpenRate(this VowelType value)
		{
			switch (value)
			{
				case VowelType.A: return 0.7f;
				case VowelType.I: return 0.5f;
				case VowelType.U: return 0.6f;
				case VowelType.E: return 0.3f;
				case VowelType.O: return 0.1f;
				case VowelType.N: return 0f;
				// Any value not listed opens the mouth no more than N does.
				default: return 0f;
			}
		}
	}
}
