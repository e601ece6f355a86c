/*
 * Implements IFile on Unity PlayerPrefs. The file name is the key and customPath is ignored. Byte
 * arrays are stored as Base64 strings and decoded on read.
 */
using System;
using Serialization;
using UnityEngine;

public class PlayerPrefsWrapper : IFile
{
	public void WriteToDisk(string file, string fileName, string customPath = "")
	{
		PlayerPrefs.SetString(fileName, file);
	}

	public void WriteToDisk(byte[] file, string fileName, string customPath = "")
	{
		PlayerPrefs.SetString(fileName, StringFromBytes(file));
	}

	/// <summary>
	/// Only string and byte[] are supported; any other T throws. A missing key reads as an empty
	/// string, which decodes to an empty byte array.
	/// </summary>
	public T ReadFromDisk<T>(string fileName, string customPath = "") where T : class
	{
		if (typeof(T) == typeof(string))
		{
			return PlayerPrefs.GetString(fileName) as T;
		}
		if (typeof(T) == typeof(byte[]))
		{
			return ByteFromString(PlayerPrefs.GetString(fileName)) as T;
		}

		throw new Exception("Invalid retrieval type, can only return byte[] or string");
	}

	/// <summary>
	/// Returns an empty prefix because entries are keyed rather than stored at a path.
	/// </summary>
	public string GetSaveLocationPrefix()
	{
		return string.Empty;
	}

	public bool CheckFileExists(string fileName, string customPath = "")
	{
		return PlayerPrefs.HasKey(fileName);
	}

	public void DeleteFile(string fileName, string customPath = "")
	{
		if (CheckFileExists(fileName, customPath))
		{
			PlayerPrefs.DeleteKey(fileName);
		}
	}

	private byte[] ByteFromString(string input)
	{
		return Convert.FromBase64String(input);
	}

	private string StringFromBytes(byte[] bytes)
	{
		return Convert.ToBase64String(bytes);
	}
}
