/*
 * Options dialog. The constructor fills the fields from DataVariables, Escudo remembers a chosen
 * image path, and Aceptar copies the fields into NuevoOrganismo and NumeroDecimales before closing
 * with OK. Unlike those two values, the coat-of-arms path is applied here at once: it is written
 * to configRuta.txt in the user's application data folder and shown in the main window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Opciones de configuración: nombre del organismo, número de decimales y escudo. Quien la
    /// abre lee NuevoOrganismo y NumeroDecimales tras DialogResult.OK y los guarda.
    /// </summary>
    public class OpcionesForm : Form
    {
        private readonly TextBox tBoxOrganismo = new TextBox { Name = "tBoxOrganismo", Location = new Point(130, 17), Width = 300 };
        private readonly NumericUpDown numericDecimales = new NumericUpDown { Name = "numericDecimales", Location = new Point(130, 47), Width = 60, Minimum = 0, Maximum = 6 };
        private readonly Label lblRutaEscudo = new Label { Name = "lblRutaEscudo", Location = new Point(130, 84), Size = new Size(300, 30) };
        /// <summary>
        /// Null until an image is chosen in this dialog, and only then is the escudo saved on
        /// Aceptar.
        /// </summary>
        private string rutaEscudo;

        public string NuevoOrganismo { get; private set; }
        public int NumeroDecimales { get; private set; }

        public OpcionesForm()
        {
            tBoxOrganismo.Text = DataVariables.ObtenerOrganismo();
            // NumericUpDown throws if Value is set outside Minimum..Maximum, so the stored number
            // is clamped first: 9 becomes 6, and -1 becomes 0.
            numericDecimales.Value = Math.Max(numericDecimales.Minimum, Math.Min(numericDecimales.Maximum, DataVariables.ObtenerNumeroDecimales()));

            Button btnEscudo = new Button { Name = "btnEscudo", Text = "Escudo...", Location = new Point(15, 80) };
            Button btnAceptar = new Button { Name = "btnAceptar", Text = "Aceptar", Location = new Point(270, 125) };
            // Cancelar closes with Cancel and has no handler, so a chosen escudo and any edited
            // fields are dropped.
            Button btnCancelar = new Button { Name = "btnCancelar", Text = "Cancelar", Location = new Point(355, 125), DialogResult = DialogResult.Cancel };
            btnEscudo.Click += btnEscudo_Click;
            btnAceptar.Click += btnAceptar_Click;

            Controls.Add(new Label { Text = "Organismo:", Location = new Point(15, 20), AutoSize = true });
            Controls.Add(new Label { Text = "Nº de decimales:", Location = new Point(15, 50), AutoSize = true });
            Controls.AddRange(new Control[] { tBoxOrganismo, numericDecimales, btnEscudo, lblRutaEscudo, btnAceptar, btnCancelar });

            Dialogo.Configurar(this, "OpcionesForm", "Opciones de configuración", new Size(445, 160), btnAceptar, btnCancelar);
        }

        private void btnEscudo_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Imágenes (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif";
            openFileDialog.Title = "Elegir escudo";
            // A cancelled file dialog keeps the previous choice, if there is one.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                rutaEscudo = openFileDialog.FileName;
                lblRutaEscudo.Text = rutaEscudo;
            }
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            NuevoOrganismo = tBoxOrganismo.Text;
            NumeroDecimales = (int)numericDecimales.Value;

            if (!string.IsNullOrEmpty(rutaEscudo))
            {
                // La ruta queda en configRuta.txt, el archivo que lee LicitEval_Load, y el escudo
                // se ve ya en la ventana principal.
                string configFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "configRuta.txt");
                File.WriteAllText(configFile, rutaEscudo);
                LicitEval form = (LicitEval)Application.OpenForms["LicitEval"];
                // The main window named "LicitEval" must be open; its picture box gets the image
                // loaded from the chosen file.
                form.ObtenerPictureBoxEscudo().Image = Image.FromFile(rutaEscudo);
            }

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
