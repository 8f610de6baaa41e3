namespace Student
{
    /// <summary>
    /// An entry of the login history list: the account's name.
    /// </summary>
    public class UcListComboBoxItem
    {
        public string Name { get; set; }

        /// <summary>
        /// The name as the list shows it.
        /// </summary>
        public string DisplayName
        {
            get { return Name; }
        }
    }
}
