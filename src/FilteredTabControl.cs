using System;
using System.Windows.Forms;

/// <summary>
/// TabControl que permite ocultar as abas fora do modo de design.
/// </summary>
public sealed class FilteredTabControl : TabControl
{
    #region Fields (1) 

    /// <summary>
    /// With the default true, tabs stay visible until SetFilterEnabled(false) is called.
    /// </summary>
    private bool filterEnabled = true;

    #endregion Fields 

    #region Constructors (1) 

    public FilteredTabControl()
    {
    }

    #endregion Constructors 

    #region Accessors (2) 

    public bool GetFilterEnabled()
    {
        return filterEnabled;
    }
    public void SetFilterEnabled(bool value)
    {
        filterEnabled = value;
    }

    #endregion Accessors 

    #region Methods (1) 

    // Protected Methods (1) 

    protected override void WndProc(ref Message m)
    {
        try
        {
            // Answering TCM_ADJUSTRECT with 1 hides the tab strip only when the filter is off and
            // outside design mode. Exceptions from the message are swallowed.
            const int TCM_ADJUSTRECT = 0x1328;

            //Desabilita tabs ao exceutar como App.
            if (!GetFilterEnabled() && m.Msg == TCM_ADJUSTRECT && !base.DesignMode)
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
            //Silincia erros.
        }
    }

    #endregion Methods 
}
