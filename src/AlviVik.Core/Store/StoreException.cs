namespace AlviVik.Core.Store;

/// <summary>Raised when the on-disk layout gets in the way of a write.</summary>
public sealed class StoreException : Exception
{
    /// <summary>
    /// Carries only a message; the note writer catches it alongside IOException.
    /// </summary>
    public StoreException(string message) : base(message)
    {
    }
}
