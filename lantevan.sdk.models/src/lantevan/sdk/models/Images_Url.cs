/*
 * Holds a url, title and name as plain strings with no attributes, so the JSON keys match the
 * lowercase property names. Any key that is missing leaves its property null.
 */
namespace lantevan.sdk.models
{
public class Images_Url
{
    private string urlField;

    private string titleField;

    private string nameField;

    public string url
    {
        get
        {
            return this.urlField;
        }
        set
        {
            this.urlField = value;
        }
    }

    public string title
    {
        get
        {
            return this.titleField;
        }
        set
        {
            this.titleField = value;
        }
    }
    public string name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }
}
}
