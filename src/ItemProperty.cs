/// <summary>
/// A caption and value pair, with the money it earned (null when none).
/// </summary>
public class ItemProperty
{
    public string caption;
    public string value;
    public string money;

    public ItemProperty(string caption, string value, string money)
    {
        this.caption = caption;
        this.value = value;
        this.money = money;
    }
}
