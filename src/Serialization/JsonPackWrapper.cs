/*
 * Serializes objects as FastJson text. For the byte form, that JSON string is packed with
 * MessagePack and, when secure is set, each byte is shifted by a seeded pseudo-random offset.
 * Deserialization undoes the steps in reverse order.
 */
using System;
using System.IO;
using MsgPack.Serialization;
using UnityEngine;

namespace Serialization
{
	public class JsonPackWrapper : ISerialize
	{
		public string Serialize(object obj)
		{
			return FastJson.Serialize(obj);
		}

		public byte[] Serialize(object obj, bool secure)
		{
			string str = FastJson.Serialize(obj);
			byte[] bytes = SerializeBytes<string>(str);

			return secure ? ObfuscateBytes(bytes, true) : bytes;
		}

		public T Deserialize<T>(byte[] bytes, bool secure = false)
		{
			byte[] packed = secure ? ObfuscateBytes(bytes, false) : bytes;
			string str = DeserializeBytes<string>(packed);

			return FastJson.Deserialize<T>(str);
		}

		public T Deserialize<T>(string file)
		{
			return FastJson.Deserialize<T>(file);
		}

		private byte[] SerializeBytes<T>(object obj)
		{
			MessagePackSerializer<T> ser = MessagePackSerializer.Get<T>();
			MemoryStream ms = new MemoryStream();
			ser.Pack(ms, obj);
			return ms.ToArray();
		}

		private T DeserializeBytes<T>(byte[] bytes)
		{
			MessagePackSerializer<T> ser = MessagePackSerializer.Get<T>();
			MemoryStream ms = new MemoryStream(bytes);
			return ser.Unpack(ms);
		}

		/// <summary>
		/// The fixed seed makes every call draw the same offsets, so a true pass subtracts exactly
		/// what a false pass adds. For example, an offset of 300 becomes (byte)-300 = 212 on one
		/// pass and (byte)300 = 44 on the other, and 212 + 44 wraps to 0. The array passed in is
		/// changed in place and returned. Afterwards, the global seed is reset from the clock.
		/// </summary>
		private byte[] ObfuscateBytes(byte[] bytes, bool positiveRange)
		{
			byte[] retBytes = bytes;
			UnityEngine.Random.seed = 1313;
			for (int i = 0; i < bytes.Length; i++)
			{
				int ran = UnityEngine.Random.Range(0, 1000);
				if (positiveRange) { ran *= -1; }
				retBytes[i] += (byte)ran;
			}
			UnityEngine.Random.seed = (int)System.DateTime.UtcNow.Ticks;
			return retBytes;
		}
	}
}
