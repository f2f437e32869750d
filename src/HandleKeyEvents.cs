using System.Windows.Forms;

namespace ObroRel
{
    // Lets the keyboard drive the measurement form: Enter goes on to the next field (a new line in a memo)
    public class HandleKeyEvents
    {
        private Form m_Form;

        public HandleKeyEvents(Msrmnt2dFrm frm)
        {
            m_Form = frm;
            // KeyPreview lets the form see keys before the focused control does.
            m_Form.KeyPreview = true;
            m_Form.KeyDown += Form_KeyDown;
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            Control ctrl = m_Form.ActiveControl;
            // Descends through nested containers to the focused leaf, so the next control is
            // chosen relative to it.
            while (ctrl is ContainerControl && (ctrl as ContainerControl).ActiveControl != null)
                ctrl = (ctrl as ContainerControl).ActiveControl;

            // Buttons keep Enter for clicking, multiline boxes keep it for new lines, and modified
            // Enter passes through.
            if (e.KeyCode != Keys.Enter || e.Modifiers != Keys.None || ctrl is IButtonControl || (ctrl is TextBoxBase && (ctrl as TextBoxBase).Multiline))
                return;

            m_Form.SelectNextControl(ctrl, true, true, true, true);
            // Stops the Enter from also reaching the control.
            e.SuppressKeyPress = true;
        }
    }
}
