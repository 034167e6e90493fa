/*
 * Lets a user activate the license by typing a key. On Activar, the trimmed text is compared with
 * the key GeneradorClave.GenerarClaveActivacion returns for the user given to the constructor. A
 * match calls LicenciaManager.ActivarLicencia, confirms and closes with OK; a mismatch shows an
 * error and leaves the form open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Activación de la licencia: la clave debe ser la que GeneradorClave da para el usuario.
    /// </summary>
    public class ActivacionForm : Form
    {
        private readonly string usuario;
        private readonly TextBox tBoxClave = new TextBox { Name = "tBoxClave", Location = new Point(120, 47), Width = 200 };

        public ActivacionForm(string usuario)
        {
            this.usuario = usuario;

            Button btnActivar = new Button { Name = "btnActivar", Text = "Activar", Location = new Point(150, 85) };
            Button btnCancelar = new Button { Name = "btnCancelar", Text = "Cancelar", Location = new Point(240, 85), DialogResult = DialogResult.Cancel };
            // Activar has no DialogResult, so a wrong key does not close the form; the handler
            // sets OK itself only after activation.
            btnActivar.Click += btnActivar_Click;

            Controls.Add(new Label { Text = "Usuario:", Location = new Point(15, 20), AutoSize = true });
            Controls.Add(new Label { Name = "lblUsuario", Text = usuario, Location = new Point(120, 20), AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
            Controls.Add(new Label { Text = "Clave de activación:", Location = new Point(15, 50), AutoSize = true });
            Controls.AddRange(new Control[] { tBoxClave, btnActivar, btnCancelar });

            Dialogo.Configurar(this, "ActivacionForm", "Activar LicitEval", new Size(340, 125), btnActivar, btnCancelar);
        }

        private void btnActivar_Click(object sender, EventArgs e)
        {
            // Trim only removes surrounding whitespace; the comparison is ordinal and
            // case-sensitive, so a key that differs only in letter case is refused.
            if (tBoxClave.Text.Trim() != GeneradorClave.GenerarClaveActivacion(usuario))
            {
                MessageBox.Show("La clave de activación no es válida.", "Activación", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            LicenciaManager.ActivarLicencia();
            MessageBox.Show("La aplicación ha quedado activada.", "Activación", MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
