/*
 * A callback contract that receives the text before and after an edit.
 */
namespace lantevan.sdk.reader.Lesson.UserControls
{
    public interface IInputFinished
    {
        void InputFinished(string oldText, string newText);
    }
}
