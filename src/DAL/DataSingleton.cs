namespace EncoreLite.DAL
{
    /// <summary>
    /// Base of the in-memory data layer's singletons.
    /// </summary>
    /// <typeparam name="T">The singleton's own class.</typeparam>
    public abstract class DataSingleton<T> where T : DataSingleton<T>, new()
    {
        private static readonly T _instance = new T();

        /// <summary>
        /// Gets the one instance of the class.
        /// </summary>
        /// <returns>The instance.</returns>
        public static T Factory()
        {
            return _instance;
        }
    }
}
