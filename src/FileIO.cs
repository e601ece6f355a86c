/*
 * Static facade that forwards serialization calls to a JsonPackWrapper and file calls to a
 * SystemIoWrapper, each created on first access and then shared by every later call. Every
 * single-item method passes its arguments through unchanged. The list helpers call the single-item
 * versions in index order, so each output list has the same length and order as its input.
 */
using System.Collections.Generic;
using UnityEngine;
using Serialization;

public static class FileIO
{
	private static ISerialize _serializerInterface;

	private static ISerialize SerializerInterface
	{
		get
		{
			return _serializerInterface ?? (_serializerInterface = new JsonPackWrapper());
		}
	}

	private static IFile _fileInterface;

	private static IFile FileInterface
	{
		get
		{
			return _fileInterface ?? (_fileInterface = new SystemIoWrapper());
		}
	}

	public static string Serialize(object obj)
	{
		return SerializerInterface.Serialize(obj);
	}

	public static byte[] Serialize(object obj, bool secure)
	{
		return SerializerInterface.Serialize(obj, secure);
	}

	/// <summary>
	/// An empty list gives an empty result; a null list throws at objs.Count.
	/// </summary>
	public static List<string> SerializeList<T>(List<T> objs)
	{
		List<string> data = new List<string>();
		for (int i = 0; i < objs.Count; i++)
		{
			data.Add(Serialize(objs[i]));
		}
		return data;
	}

	public static List<byte[]> SerializeList<T>(List<T> objs, bool secure)
	{
		List<byte[]> data = new List<byte[]>();
		for (int i = 0; i < objs.Count; i++)
		{
			data.Add(Serialize(objs[i], secure));
		}
		return data;
	}

	public static T Deserialize<T>(string file)
	{
		return SerializerInterface.Deserialize<T>(file);
	}

	/// <summary>
	/// The bytes must come from Serialize(obj, secure) with the same secure value, because the
	/// backend undoes its byte transform only when secure is true.
	/// </summary>
	public static T Deserialize<T>(byte[] bytes, bool secure = false)
	{
		return SerializerInterface.Deserialize<T>(bytes, secure);
	}

	public static List<T> DeserializeList<T>(List<string> files)
	{
		List<T> data = new List<T>();
		for (int i = 0; i < files.Count; i++)
		{
			data.Add(Deserialize<T>(files[i]));
		}
		return data;
	}

	public static List<T> DeserializeList<T>(List<byte[]> bytes, bool secure)
	{
		List<T> data = new List<T>();
		for (int i = 0; i < bytes.Count; i++)
		{
			data.Add(Deserialize<T>(bytes[i], secure));
		}
		return data;
	}

	public static void WriteToDisk(string file, string fileName, string customPath = "")
	{
		FileInterface.WriteToDisk(file, fileName, customPath);
	}

	public static void WriteToDisk(byte[] file, string fileName, string customPath = "")
	{
		FileInterface.WriteToDisk(file, fileName, customPath);
	}

	/// <summary>
	/// With the default backend, T = string reads text; any other T reads bytes and is cast with
	/// as, which gives null unless T is byte[].
	/// </summary>
	public static T ReadFromDisk<T>(string fileName, string customPath = "") where T : class
	{
		return FileInterface.ReadFromDisk<T>(fileName, customPath);
	}

	public static string GetSaveLocationPrefix()
	{
		return FileInterface.GetSaveLocationPrefix();
	}

	public static bool FileExists(string fileName, string customPath = "")
	{
		return FileInterface.CheckFileExists(fileName, customPath);
	}

	public static void DeleteFile(string fileName, string customPath = "")
	{
		FileInterface.DeleteFile(fileName, customPath);
	}
}
