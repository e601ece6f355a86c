namespace Serialization
{
    /// <summary>
    /// This interface will be implemented by classes that perform serialization
    /// and de-serialization for the object
    /// </summary>
    public interface ISerialize
    {

        /// <summary>
        /// Packs an object to a string
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <returns>The serialized object as a string</returns>
        string Serialize(object obj);


        /// <summary>
        /// Packs an object to a byte array
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <param name="secure">If the file is to be encrypted</param>
        /// <returns>The serialized object as a byte array</returns>
        byte[] Serialize(object obj, bool secure);


        /// <summary>
        /// Get an string serialized representation of the object
        /// The string will be cast to the desired object type
        /// type
        /// </summary>
        /// <param name="file">The name of the file that the object will be retrieved from</param>
        /// <returns></returns>
        T Deserialize<T>(string file);


        /// <summary>
        /// Get an byte array serialized representation of the object
        /// The byte array will be cast to the desired object
        /// </summary>
        /// <param name="bytes">The file stream to be parsed as the object</param>
        /// <param name="secure">If the file was encrypted or not</param>
        /// <returns></returns>
        T Deserialize<T>(byte[] bytes, bool secure = false);
    }
}
