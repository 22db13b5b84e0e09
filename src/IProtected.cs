namespace ProtectedVariables
{
    /// <summary>
    /// A protected value whose keys can be renewed without changing the value.
    /// </summary>
    public interface IProtected
    {
        /// <summary>
        /// Encrypts the value again under fresh random keys.
        /// </summary>
        void ReEncrypt();
    }
}
