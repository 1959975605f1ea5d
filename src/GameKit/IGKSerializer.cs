/*
 * Converts objects to and from byte arrays, handing each result to a completion callback instead
 * of returning it.
 */
using System;

namespace GameKit
{
	public interface IGKSerializer
	{
		string Format { get; }
		void Serialize(object data, Action<byte[]> completion);
		void Deserialize(byte[] data, Action<object> completion);
	}
}
