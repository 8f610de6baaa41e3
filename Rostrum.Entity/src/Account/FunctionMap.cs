namespace Rostrum.Entity.Account
{
    /// <summary>
    /// A function the user may use, such as "pc_teacher_homework", with its page when it has one.
    /// </summary>
    public class FunctionMap
    {
        public string functionKey { get; set; }

        public string functionUrl { get; set; }
    }
}
