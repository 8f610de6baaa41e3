namespace lantevan.sdk.models.LessonData.Card
{
    /// <summary>
    /// The fields of an element in the card editor, copied by EditorItem(IEditorItemData).
    /// </summary>
    public interface IEditorItemData
    {
        double X { get; set; }
        double Y { get; set; }
        int Z { get; set; }
        ElementType Type { get; set; }
        int Sort { get; set; }
        int EnterSort { get; set; }
        int LeaveSort { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        double Angle { get; set; }
        string Content { get; set; }
        string Mark { get; set; }
        string Id { get; set; }
    }
}
