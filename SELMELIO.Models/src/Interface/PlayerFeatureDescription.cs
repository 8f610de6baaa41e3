namespace SELMELIO.Models.Interface
{
    /// <summary>
    /// The state of the player tool bar's previous and next buttons.
    /// </summary>
    public class PlayerFeatureDescription
    {
        public bool IsPrevEnabled { get; set; }

        public bool IsNextEnabled { get; set; }
    }
}
