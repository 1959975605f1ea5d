/*
 * Converts objects to and from JSON with MiniJSON, doing the work off the main thread. Each call
 * wraps its input in a small task object whose coroutine yields Ninja.JumpBack to move onto a
 * background thread and then stores its result in a public field. AsyncTaskRunner.RunCoroutine
 * invokes the completion with that field once the coroutine ends. Results reach callers only
 * through the completion, and a null completion throws NullReferenceException when it is invoked.
 */
namespace GameKit
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using CielaSpike;
	using MiniJSON;

	public class GKJsonSerializer : IGKSerializer
	{
		public GKJsonSerializer()
		{
		}

		public string Format
		{
			get
			{
				return "json";
			}
		}

		public void Serialize(object data, Action<byte[]> completion)
		{
			JsonSerializeAsyncTask task = new JsonSerializeAsyncTask(data);
			AsyncTaskRunner.RunCoroutine(task.Routine(), () =>
            {
				completion(task.serialized);
			});
		}

		public void Deserialize(byte[] data, Action<object> completion)
		{
			JsonDeserializeAsyncTask task = new JsonDeserializeAsyncTask(data);
			AsyncTaskRunner.RunCoroutine(task.Routine(), () =>
			{
				completion(task.deserialized);
			});
		}

		/// <summary>
		/// Takes JSON text directly, so no UTF-8 decoding step is needed, unlike the byte-array
		/// overload.
		/// </summary>
		public void Deserialize(string data, Action<object> completion)
		{
			JsonDeserializeStringAsyncTask task = new JsonDeserializeStringAsyncTask(data);
			AsyncTaskRunner.RunCoroutine(task.Routine(), () =>
			{
				completion(task.deserialized);
			});
		}

		private class JsonSerializeAsyncTask
		{
			private object data;
			/// <summary>
			/// Stays null until the routine finishes, and is read by the completion only after
			/// that.
			/// </summary>
			public byte[] serialized;

			public JsonSerializeAsyncTask(object data)
			{
				this.data = data;
			}

			public IEnumerator Routine()
			{
				yield return Ninja.JumpBack;

				// The JSON text is encoded as UTF-8, matching the decoding in the byte-array
				// Deserialize.
				this.serialized = Encoding.UTF8.GetBytes(Json.Serialize(data));
			}
		}

		private class JsonDeserializeAsyncTask
		{
			private byte[] data;
			public object deserialized;

			public JsonDeserializeAsyncTask(byte[] data)
			{
				this.data = data;
			}

			public IEnumerator Routine()
			{
				yield return Ninja.JumpBack;

				// Bytes are read as UTF-8 before parsing, so input in another encoding may parse
				// wrongly or fail.
				this.deserialized = Json.Deserialize(Encoding.UTF8.GetString(data));
			}
		}

		private class JsonDeserializeStringAsyncTask
		{
			private string data;
			public object deserialized;

			public JsonDeserializeStringAsyncTask(string data)
			{
				this.data = data;
			}

			public IEnumerator Routine()
			{
				yield return Ninja.JumpBack;

				this.deserialized = Json.Deserialize(data);
			}
		}
	}
}
