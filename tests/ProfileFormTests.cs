using System.Linq;
using System.Windows.Forms;
using Xunit;

public class ProfileFormTests
{
    [Fact]
    public void ShowsItsModel()
    {
        using (ProfileForm form = new ProfileForm())
        {
            form.Model = new ProfileSettings("title", "text", "yes", "no", true, false);
            form.Show();
            ToolStrip strip = form.Controls.OfType<ToolStrip>().Single();
            Assert.Equal("title", form.Text);
            Assert.Equal("text", form.Controls.OfType<TextBox>().Single().Text);
            Assert.Equal("yes", strip.Items["tsbXPYes"].Text);
            Assert.Equal("no", strip.Items["tsbXPNo"].Text);
            Assert.True(strip.Items["tsbXPYes"].Visible);
            Assert.False(strip.Items["tsbXPNo"].Visible);
        }
    }
}
