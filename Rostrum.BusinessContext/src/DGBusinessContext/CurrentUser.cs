namespace DGBusinessContext
{
    /// <summary>
    /// The grade and class in progress; both null when no class is on.
    /// </summary>
    public class CurrentUser
    {
        public string CurrentGrade { get; set; }

        public string CurrentClass { get; set; }
    }
}
