/*
 * Converts objects to MessagePack bytes and back with MsgPack's BoxingPacker, using the same
 * pattern as the JSON serializer. A task object's coroutine yields Ninja.JumpBack to move onto a
 * background thread, stores its result in a public field, and the completion receives that field
 * when the coroutine ends. Deserialization accepts byte arrays only, and the format name is
 * "mpac".
 */
namespace GameKit
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using CielaSpike;

	public class GKMsgpackSerializer : IGKSerializer
	{
		public GKMsgpackSerializer()
		{
		}

		public string Format
		{
			get
			{
				return "mpac";
			}
		}

		public void Serialize(object data, Action<byte[]> completion)
		{
			MsgpackSerializeAsyncTask task = new MsgpackSerializeAsyncTask(data);
			AsyncTaskRunner.RunCoroutine(task.Routine(), () =>
			{
				completion(task.serialized);
            });
		}

		public void Deserialize(byte[] data, Action<object> completion)
		{
			MsgpackDeserializeAsyncTask task = new MsgpackDeserializeAsyncTask(data);
			AsyncTaskRunner.RunCoroutine(task.Routine(), () =>
            {
				completion(task.deserialized);
            });
		}

		private class MsgpackSerializeAsyncTask
		{
			private object data;
			public byte[] serialized;

			public MsgpackSerializeAsyncTask(object data)
			{
				this.data = data;
			}

			public IEnumerator Routine()
			{
				yield return Ninja.JumpBack;

				// A fresh packer is created on every call, so no packer instance is shared between
				// concurrent calls.
				MsgPack.BoxingPacker packer = new MsgPack.BoxingPacker();
				this.serialized = packer.Pack(data);
			}
		}

		private class MsgpackDeserializeAsyncTask
		{
			private byte[] data;
			public object deserialized;

			public MsgpackDeserializeAsyncTask(byte[] data)
			{
				this.data = data;
			}

			public IEnumerator Routine()
			{
				yield return Ninja.JumpBack;

				MsgPack.BoxingPacker packer = new MsgPack.BoxingPacker();
				// The result is passed back as a plain object, and the caller must cast it to the
				// shape it expects.
				this.deserialized = packer.Unpack(data);
			}
		}
	}
}
