/*
 * Link label that passes a clicked link's LinkData string to Process.Start, such as to open a URL.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace PlaceEngineServicePref
{
public class JumpLinkLabel : LinkLabel
{
    protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
    {
        // Any failure, such as LinkData that is not a string, is ignored.
        try
        {
            base.OnLinkClicked(e);
            string url = (string)e.Link.LinkData;
            Process.Start(url);
        }
        catch (Exception)
        {
        }
    }
}
}
