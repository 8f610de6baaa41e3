namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// The topic types whose answer areas get an image when answered (TopicType values).
    /// </summary>
    public enum AnnotMenuTopicType
    {
        ChoiceTopic = TopicTypeConst.Choice,
        MultipleChoiceTopic = TopicTypeConst.MultipleChoice,
        JudgeTopic = TopicTypeConst.TrueFalse,
        FillInTheBlankTopic = 4,
        DrawTopic = TopicTypeConst.Drawing,
        WriteTopic = TopicTypeConst.WriteBoard
    }
}
