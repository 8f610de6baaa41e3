namespace DigiBook.SDK.Context
{
    /// <summary>
    /// A book download's state ("downloading", "paused", "failed", "finished") and its percentage.
    /// </summary>
    public class DLStatusArgs
    {
        public string status { get; set; }

        public double Percentage { get; set; }
    }
}
