namespace Facebook.Unity.Mobile.Android
{
    /// <summary>
    /// Wrapper for Android Java class.
    /// </summary>
    internal interface IAndroidJavaClass
    {
        /// <summary>
        /// Calls a static method with given arguments and retuns the result as given type.
        /// </summary>
        /// <param name="methodName">
        /// Name of the method.
        /// </param>
        /// <typeparam name="T">The type to return.</typeparam>
        T CallStatic<T>(string methodName);

        /// <summary>
        /// Calls a static method with given arguments.
        /// </summary>
        /// <param name="methodName">
        /// Name of the method.
        /// </param>
        /// <param name="args">
        /// Arguments.
        /// </param>
        void CallStatic(string methodName, params object[] args);
    }
}
