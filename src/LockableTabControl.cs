/*
 * A TabControl whose tab changes can be locked with SetAllowSelection(false), except in design
 * mode. While locked, it cancels Selecting events and answers window message 0x1328 with result 1
 * without passing the message on. SetSelectedIndex and SetSelectedTab raise a flag around the
 * assignment so that the Selecting event raised during it is not cancelled.
 */
using System;
using System.Windows.Forms;

public sealed class LockableTabControl : TabControl
{
    private bool selectingByCode = false;
    private bool allowSelection = true;

    public LockableTabControl()
    {
        this.Selecting += new TabControlCancelEventHandler(this.OnSelecting);
    }

    public bool GetAllowSelection()
    {
        return this.allowSelection;
    }

    public void SetAllowSelection(bool allow)
    {
        this.allowSelection = allow;
    }

    public int GetSelectedIndex()
    {
        return this.SelectedIndex;
    }

    public void SetSelectedIndex(int index)
    {
        this.selectingByCode = true;
        this.SelectedIndex = index;
        this.selectingByCode = false;
    }

    public TabPage GetSelectedTab()
    {
        return this.SelectedTab;
    }

    public void SetSelectedTab(TabPage page)
    {
        this.selectingByCode = true;
        this.SelectedTab = page;
        this.selectingByCode = false;
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Clears the flag before keyboard processing, so a tab change triggered by a key counts as
        // a user selection.
        this.selectingByCode = false;
        return base.ProcessCmdKey(ref msg, keyData);
    }

    public void OnSelecting(object sender, TabControlCancelEventArgs e)
    {
        // Only the Selecting action is cancelled; deselecting actions pass.
        if (!this.allowSelection && !base.DesignMode && !this.selectingByCode && e.Action == TabControlAction.Selecting)
        {
            e.Cancel = true;
        }
    }

    protected override void WndProc(ref Message m)
    {
        // Any exception from message handling is swallowed here.
        try
        {
            if (!this.GetAllowSelection() && (m.Msg == 0x1328) && !base.DesignMode)
            {
                m.Result = new IntPtr(1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        catch
        {
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.Selecting -= new TabControlCancelEventHandler(this.OnSelecting);
        }
        base.Dispose(disposing);
    }
}
