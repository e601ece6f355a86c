/*
 * Adapts FastJson to ISerialize; the byte forms UTF-8 encode or decode the JSON text and ignore
 * the secure flag.
 */
using System.Text;
using Serialization;

public class FastJsonWrapper : ISerialize
{
	public string Serialize(object obj)
	{
		return FastJson.Serialize(obj);
	}

	public byte[] Serialize(object obj, bool secure)
	{
		return ByteFromString(Serialize(obj));
	}

	public T Deserialize<T>(string file)
	{
		return FastJson.Deserialize<T>(file);
	}

	public T Deserialize<T>(byte[] bytes, bool secure = false)
	{
		return Deserialize<T>(StringFromBytes(bytes));
	}

	private byte[] ByteFromString(string input)
	{
		return Encoding.UTF8.GetBytes(input);
	}

	private string StringFromBytes(byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes);
	}
}
