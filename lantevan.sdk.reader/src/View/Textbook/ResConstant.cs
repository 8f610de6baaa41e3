namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// Values of page-answer areas: the expected value of an option that must not be chosen, and
    /// the type of a text form field.
    /// </summary>
    public static class ResConstant
    {
        public const string CommonChoiceError = "F";
        public const string FieldTypeText = "text";
    }
}
