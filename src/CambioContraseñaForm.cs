/*
 * Changes a user's password through three masked boxes. On Aceptar the checks run in a fixed
 * order: the current password through GestorContraseñas.VerificarContraseña, then a non-empty new
 * password, then equal new entries. The first failing check's message is shown and the form stays
 * open. Only when all pass is the new password saved with GuardarContraseña and the form closed
 * with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Cambio de la contraseña del usuario: la actual debe ser correcta y la nueva, no vacía,
    /// escrita dos veces igual.
    /// </summary>
    public class CambioContraseñaForm : Form
    {
        private readonly string usuario;
        private readonly TextBox tBoxActual = new TextBox { Name = "tBoxActual", Location = new Point(170, 17), Width = 160, PasswordChar = '*' };
        private readonly TextBox tBoxNueva = new TextBox { Name = "tBoxNueva", Location = new Point(170, 47), Width = 160, PasswordChar = '*' };
        private readonly TextBox tBoxRepetir = new TextBox { Name = "tBoxRepetir", Location = new Point(170, 77), Width = 160, PasswordChar = '*' };

        public CambioContraseñaForm(string usuario)
        {
            this.usuario = usuario;

            Button btnAceptar = new Button { Name = "btnAceptar", Text = "Aceptar", Location = new Point(170, 115) };
            Button btnCancelar = new Button { Name = "btnCancelar", Text = "Cancelar", Location = new Point(255, 115), DialogResult = DialogResult.Cancel };
            btnAceptar.Click += btnAceptar_Click;

            Controls.Add(new Label { Text = "Contraseña actual:", Location = new Point(15, 20), AutoSize = true });
            Controls.Add(new Label { Text = "Nueva contraseña:", Location = new Point(15, 50), AutoSize = true });
            Controls.Add(new Label { Text = "Repita la nueva contraseña:", Location = new Point(15, 80), AutoSize = true });
            Controls.AddRange(new Control[] { tBoxActual, tBoxNueva, tBoxRepetir, btnAceptar, btnCancelar });

            Dialogo.Configurar(this, "CambioContraseñaForm", "Cambio de contraseña - " + usuario, new Size(350, 155), btnAceptar, btnCancelar);
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // mensaje stays null only when every check passes, and the else-if chain keeps only
            // the first failure; for example, a wrong current password with mismatched new ones
            // reports only the wrong current password.
            string mensaje = null;
            if (!GestorContraseñas.VerificarContraseña(usuario, tBoxActual.Text))
            {
                mensaje = "La contraseña actual no es correcta.";
            }
            else if (tBoxNueva.Text == "")
            {
                // Only the exact empty string is refused; unlike the activation key, the text is
                // not trimmed, so a new password made of spaces passes.
                mensaje = "La nueva contraseña no puede estar vacía.";
            }
            else if (tBoxNueva.Text != tBoxRepetir.Text)
            {
                mensaje = "Las dos contraseñas nuevas no coinciden.";
            }

            if (mensaje != null)
            {
                MessageBox.Show(mensaje, "Cambio de contraseña", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Saving comes after all checks, so a refused change never calls GuardarContraseña.
            GestorContraseñas.GuardarContraseña(usuario, tBoxNueva.Text);
            MessageBox.Show("La contraseña se ha cambiado.", "Cambio de contraseña", MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
