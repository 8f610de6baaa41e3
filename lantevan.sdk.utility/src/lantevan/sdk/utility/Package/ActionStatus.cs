namespace lantevan.sdk.utility.Package
{
    /// <summary>A state of an export or import with the text shown for it.</summary>
    public class ActionStatus
    {
        public ActionState State { get; set; }

        public string Info { get; set; }
    }
}
