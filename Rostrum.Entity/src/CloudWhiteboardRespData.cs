namespace Rostrum.Entity
{
    /// <summary>
    /// A blackboard page saved on the personal cloud, as the cloud list gives it.
    /// </summary>
    public class CloudWhiteboardRespData
    {
        /// <summary>
        /// The record's id, used to update or delete it.
        /// </summary>
        public int ResourceId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The picture's address.
        /// </summary>
        public string Pic { get; set; }

        /// <summary>
        /// When it was saved, as text such as "2021-03-01 10:20:30".
        /// </summary>
        public string CreateTimeFormat { get; set; }
    }
}
