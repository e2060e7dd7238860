/*
 * Text box whose native edit control is created with the ES_NUMBER style, so it accepts only
 * digits when typed.
 */
using System.Windows.Forms;

public class NumericTextBox : TextBox
{
    const int ES_NUMBER = 0x2000;

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams param = base.CreateParams;
            param.Style |= ES_NUMBER;
            return param;
        }
    }
}
