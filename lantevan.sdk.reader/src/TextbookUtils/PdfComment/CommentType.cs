/*
 * Names the PDF annotation tools as string constants and groups them into a display-name table, a
 * shape list, a text-markup list and an ordered list of drawable comment types. GetTools turns a
 * list of type names into tool display names through that table.
 */
using System.Collections.Generic;

namespace lantevan.sdk.reader.TextbookUtils.PdfComment
{
  public static class CommentType
  {
    public const string Highlight = "Highlight";
    public const string Squiggly = "Squiggly";
    public const string Underline = "Underline";
    public const string StrikeOut = "StrikeOut";

    public const string Pencil = "Pencil";
    public const string Earser = "Earser";

    public const string Ellipse = "Ellipse";
    public const string Rectangle = "Rectangle";
    public const string Line = "Line";
    public const string Arrow = "Arrow";

    public const string Hand = "Hand";

    public const string Note = "Note";

    public const string Image = "Image";

    /// <summary>
    /// Maps each type constant to its tool label; Note is the only constant with no entry here, so
    /// GetTools drops it.
    /// </summary>
    public static readonly Dictionary<string, string> ToolNames = new Dictionary<string, string>()
    {
        {Hand, "Hand Tool" },
        {Line, "Line Tool" },
        {Rectangle,"Rectangle Tool" },
        {Ellipse,"Ellipse Tool" },
        {Earser,"Rubber Tool" },
        {Pencil,"Pencil Tool" },
        {StrikeOut,"Strikeout Tool" },
        {Underline,"Underline Tool" },
        {Squiggly,"Squiggly Tool" },
        {Highlight,"Highlight Tool" },
        {Image,"Image Tool" },
        { Arrow, "Arrow Tool" }
    };

    public static readonly List<string> ShapeTypes = new List<string>() { Ellipse, Rectangle, Line, Arrow };
    public static readonly List<string> TextTypes = new List<string>() { Highlight, Squiggly, Underline, StrikeOut };
    public static readonly List<string> AllCommentTypes = new List<string>();

    /// <summary>
    /// Static field initializers run before this body, so TextTypes and ShapeTypes are already
    /// filled when they are appended; the result has nine entries: Pencil, then the four text
    /// types, then the four shape types.
    /// </summary>
    static CommentType()
    {
      //顺序好像不能随便变
      AllCommentTypes.Add(Pencil);
      AllCommentTypes.AddRange(TextTypes);
      AllCommentTypes.AddRange(ShapeTypes);
    }

    /// <summary>
    /// Keeps the input order, skips names that have no label, and adds the label again for each
    /// duplicate name; a null list throws when the foreach starts.
    /// </summary>
    public static List<string> GetTools(List<string> commentTypes)
    {
      List<string> tools = new List<string>();
      foreach (string type in commentTypes)
      {
        if (ToolNames.ContainsKey(type))
          tools.Add(ToolNames[type]);
      }
      return tools;
    }
  }
}
