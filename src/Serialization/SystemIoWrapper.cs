/*
 * Implements IFile with System.IO, storing files under Application.persistentDataPath unless
 * customPath is given. Every method builds its path the same way: a nonempty customPath gets a
 * slash appended; otherwise the cached prefix is used. The file name is then appended to that
 * path.
 */
using System.IO;
using UnityEngine;
using Serialization;

namespace Serialization
{
	public class SystemIoWrapper : IFile
	{
		/// <summary>
		/// Filled on the first GetSaveLocationPrefix call and shared by all instances; it always
		/// ends with a slash.
		/// </summary>
		private static string _saveLocationPrefix;

		public void WriteToDisk(byte[] bytes, string fileName, string customPath = "")
		{
			// For example, customPath "saves" and fileName "a.json" give "saves/a.json". A null
			// customPath throws at Length.
			string path = customPath.Length > 0 ? customPath + "/" : GetSaveLocationPrefix();
			File.WriteAllBytes(path + fileName, bytes);
		}

		public void WriteToDisk(string str, string fileName, string customPath = "")
		{
			string path = customPath.Length > 0 ? customPath + "/" : GetSaveLocationPrefix();
			File.WriteAllText(path + fileName, str);
		}

		public T ReadFromDisk<T>(string fileName, string customPath = "") where T : class
		{
			if (typeof(T) == typeof(string))
			{
				return ReadStringFromDisk(fileName, customPath) as T;
			}
			// Any T other than string reads bytes and casts them with as, so the result is null
			// unless T is byte[].
			return ReadBytesFromDisk(fileName, customPath) as T;
		}

		private string ReadStringFromDisk(string fileName, string customPath = "")
		{
			string path = customPath.Length > 0 ? customPath + "/" : GetSaveLocationPrefix();

			return File.ReadAllText(path + fileName);
		}

		private byte[] ReadBytesFromDisk(string fileName, string customPath = "")
		{
			string path = customPath.Length > 0 ? customPath + "/" : GetSaveLocationPrefix();

			return File.ReadAllBytes(path + fileName);
		}

		public string GetSaveLocationPrefix()
		{
			if (string.IsNullOrEmpty(_saveLocationPrefix))
			{
				_saveLocationPrefix = Application.persistentDataPath + "/";
			}
			return _saveLocationPrefix;
		}

		public bool CheckFileExists(string fileName, string customPath = "")
		{
			string path = customPath.Length > 0 ? customPath + "/" : GetSaveLocationPrefix();

			return File.Exists(path + fileName);
		}

		public void DeleteFile(string fileName, string customPath = "")
		{
			string path = customPath.Length > 0 ? customPath + "/" : GetSaveLocationPrefix();

			// Deleting a file that does not exist does nothing.
			if (CheckFileExists(fileName, customPath))
			{
				File.Delete(path + fileName);
			}
		}
	}
}
