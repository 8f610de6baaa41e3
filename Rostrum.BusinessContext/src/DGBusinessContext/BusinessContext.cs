namespace DGBusinessContext
{
    /// <summary>
    /// The state of the signed-in teacher's class.
    /// </summary>
    public class BusinessContext
    {
        public static CurrentUser CurrentUser { get; } = new CurrentUser();
    }
}
