namespace RalleNo
{
    /// <summary>
    /// Outcome of a Facebook sign-in; None while it is still running.
    /// </summary>
    public enum FacebookAuthStatus
    {
        None,
        Success,
        Error
    }

    /// <summary>
    /// Outcome of a sign-in through a web page; Deny when the user declined.
    /// </summary>
    public enum PostFormAuthStatus
    {
        None,
        Success,
        Deny,
        Error
    }
}
