using System.Windows.Forms;
using Xunit;

public class LockableTabControlTests
{
    [Fact]
    public void WhileLockedAUsersSwitchIsRefusedAndTheCodesPasses()
    {
        using (Form form = new Form())
        {
            LockableTabControl tabs = new LockableTabControl();
            tabs.TabPages.Add(new TabPage("one"));
            tabs.TabPages.Add(new TabPage("two"));
            form.Controls.Add(tabs);
            form.Show();

            tabs.SetAllowSelection(false);
            tabs.SelectedIndex = 1;
            Assert.Equal(0, tabs.GetSelectedIndex());
            tabs.SetSelectedIndex(1);
            Assert.Equal(1, tabs.GetSelectedIndex());

            tabs.SetAllowSelection(true);
            tabs.SelectedIndex = 0;
            Assert.Equal(0, tabs.GetSelectedIndex());
        }
    }
}
