namespace SELMELIO.Models.Interface
{
    /// <summary>
    /// A command from the player window's tool bar to the window it shows.
    /// </summary>
    public class PlayerCommandMsg
    {
        public PlayerCommand Command { get; set; }
    }
}
