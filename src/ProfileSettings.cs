/// <summary>
/// What ProfileForm shows: title, text, the Yes and No button texts and whether each button shows.
/// </summary>
internal sealed class ProfileSettings
{
    private readonly string title;
    private readonly string text;
    private readonly string yesText;
    private readonly string noText;
    private readonly bool showYes;
    private readonly bool showNo;

    public ProfileSettings(string title, string text, string yesText, string noText, bool showYes, bool showNo)
    {
        this.title = title;
        this.text = text;
        this.yesText = yesText;
        this.noText = noText;
        this.showYes = showYes;
        this.showNo = showNo;
    }

    public string GetTitle()
    {
        return this.title;
    }

    public string GetText()
    {
        return this.text;
    }

    public string GetYesText()
    {
        return this.yesText;
    }

    public string GetNoText()
    {
        return this.noText;
    }

    public bool IsYesVisible()
    {
        return this.showYes;
    }

    public bool IsNoVisible()
    {
        return this.showNo;
    }
}
