namespace lantevan.sdk.utility.Package
{
    /// <summary>The state of a long export or import.</summary>
    public enum ActionState
    {
        InProgress,
        Completed,
        Failure,
        Cancel
    }
}
