namespace SELMELIO.Models.Interface
{
    /// <summary>
    /// What the window shown in the player says it supports: the tool bar buttons to show and
    /// whether previous and next can be used.
    /// </summary>
    public class PlayerFeatureMsg
    {
        public PlayerFeatures Features { get; set; }

        /// <summary>The sender (the window's name).</summary>
        public string Uid { get; set; }

        /// <summary>Previous and next are enabled unless the sender says otherwise.</summary>
        public PlayerFeatureDescription Description { get; set; } = new PlayerFeatureDescription { IsPrevEnabled = true, IsNextEnabled = true };
    }
}
