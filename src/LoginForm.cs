/*
 * Modal sign-in dialog. Aceptar checks the typed name and password against the stored password
 * when one exists, and otherwise against the password generated for that name, which it then
 * stores. On success it sets NombreDeUsuario and closes with DialogResult.OK. Cancelar carries
 * DialogResult.Cancel, so it closes the dialog without running any check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Inicio de sesión. Si el usuario ya tiene contraseña guardada debe coincidir; si no, se
    /// acepta la contraseña emitida para ese nombre y se guarda para poder cambiarla después.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly TextBox tBoxUsuario = new TextBox { Name = "tBoxUsuario", Location = new Point(110, 17), Width = 180 };
        private readonly TextBox tBoxContraseña = new TextBox { Name = "tBoxContraseña", Location = new Point(110, 47), Width = 180, PasswordChar = '*' };

        /// <summary>
        /// Set only on a successful sign-in; it stays null when the dialog is cancelled or closed
        /// any other way.
        /// </summary>
        public string NombreDeUsuario { get; private set; }

        public LoginForm()
        {
            Button btnAceptar = new Button { Name = "btnAceptar", Text = "Aceptar", Location = new Point(110, 85) };
            Button btnCancelar = new Button { Name = "btnCancelar", Text = "Cancelar", Location = new Point(200, 85), DialogResult = DialogResult.Cancel };
            // Aceptar has no DialogResult of its own, so a failed check returns from the handler
            // and leaves the dialog open for another try.
            btnAceptar.Click += btnAceptar_Click;

            Controls.Add(new Label { Text = "Usuario:", Location = new Point(15, 20), AutoSize = true });
            Controls.Add(new Label { Text = "Contraseña:", Location = new Point(15, 50), AutoSize = true });
            Controls.AddRange(new Control[] { tBoxUsuario, tBoxContraseña, btnAceptar, btnCancelar });

            Dialogo.Configurar(this, "LoginForm", "LicitEval - Inicio de sesión", new Size(310, 125), btnAceptar, btnCancelar);
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // The name is trimmed, but the password is compared exactly as typed, spaces included.
            string usuario = tBoxUsuario.Text.Trim();
            string contraseña = tBoxContraseña.Text;

            // Both fields are required, and this check runs before any lookup, so nothing is read
            // or written for empty input.
            if (usuario == "" || contraseña == "")
            {
                MessageBox.Show("Introduzca el usuario y la contraseña.", "Inicio de sesión", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            bool correcta;
            // When a password is stored for this name, the check is left to VerificarContraseña
            // and the generated password is not tried.
            if (GestorContraseñas.ObtenerContraseña(usuario) != null)
            {
                correcta = GestorContraseñas.VerificarContraseña(usuario, contraseña);
            }
            else
            {
                // Primer acceso: vale la contraseña emitida para este usuario, que queda guardada.
                correcta = contraseña == GeneradorContraseña.GenerarContraseñaAlfanumerica(usuario);
                if (correcta)
                {
                    GestorContraseñas.GuardarContraseña(usuario, contraseña);
                }
            }

            if (!correcta)
            {
                MessageBox.Show("Usuario o contraseña incorrectos.", "Inicio de sesión", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The name is set before closing so that the caller can read it after ShowDialog
            // returns OK.
            NombreDeUsuario = usuario;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
