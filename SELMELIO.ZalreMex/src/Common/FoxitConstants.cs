namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// PDF控件的批注子类型和工具名
    /// </summary>
    public static class FoxitConstants
    {
        public const string PDFANNOT_INK = "Ink";
        public const string PDFANNOT_SQUARE = "Square";
        public const string PDFANNOT_FreeText = "FreeText";
        public const string PDFANNOT_LINE = "Line";
        /// <summary>
        /// The note subtype string is Text, not Note.
        /// </summary>
        public const string PDFANNOT_NOTE = "Text";
        /// <summary>
        /// Tool names contain spaces and must match exactly.
        /// </summary>
        public const string RUBBITOOL = "Eraser Tool";
        public const string EDITTOOL = "Annot Selection Tool";
    }
}
