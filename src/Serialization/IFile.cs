/*
 * Abstracts disk storage: it writes text or bytes under a file name with an optional extra path,
 * reads a file back as a reference type T, checks that a file exists and deletes files.
 */
namespace Serialization
{
    public interface IFile
    {
        void WriteToDisk(string file, string fileName, string customPath = "");

        void WriteToDisk(byte[] file, string fileName, string customPath = "");

        T ReadFromDisk<T>(string fileName, string customPath = "") where T : class;

        string GetSaveLocationPrefix();

        bool CheckFileExists(string fileName, string customPath = "");

        void DeleteFile(string fileName, string customPath = "");
    }
}
