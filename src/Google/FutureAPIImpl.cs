namespace Google
{
    /// <summary>
    /// Reports whether an operation is pending, its sign-in status, and its result.
    /// </summary>
    internal interface FutureAPIImpl<T>
    {
        bool Pending { get; }

        GoogleSignInStatusCode Status { get; }

        T Result { get; }
    }
}
