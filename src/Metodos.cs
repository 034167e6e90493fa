/*
 * Static helpers for the XML file commands. Each one lets the user pick a path with a file dialog,
 * then hands the work to the open main window, which it finds in Application.OpenForms under the
 * name "LicitEval".
 */
using System;
using System.Windows.Forms;

namespace LicitEval
{
    public class Metodos
    {
        public static void AbrirArchivoXML(DataGridView dataGridView, TextBox textBoxPBL, TextBox textBoxExpediente, TextBox textBoxDescripcion, ToolStripLabel toolStripLabelArchivo)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Archivos XML (*.xml)|*.xml";
            openFileDialog1.Title = "Abrir archivo XML";
            // The dialog result is not checked here; a cancelled dialog leaves FileName empty, and
            // the test below treats that as no choice.
            openFileDialog1.ShowDialog();

            if (openFileDialog1.FileName != "")
            {
                string filePath = openFileDialog1.FileName;
                // A window named "LicitEval" must be open; otherwise the lookup gives null and the
                // next call throws.
                LicitEval form = (LicitEval)Application.OpenForms["LicitEval"];
                
                form.CargarDatosDesdeXML(filePath);
            }
        }

        /// <summary>
        /// Returns a message for the user instead of throwing: one for an empty grid, one for a
        /// cancelled dialog, one for success with the path, or the error text.
        /// </summary>
        public static string GuardarArchivoEnXML(string filePath, DataGridView dataGridView)
        {
            if (dataGridView.RowCount == 0)
            {
                return "No hay datos en el DataGridView para guardar.";
            }

            // When a path is already given, the dialog is skipped and the data is saved again to
            // that same path.
            if (string.IsNullOrEmpty(filePath))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    filePath = saveFileDialog.FileName;
                }
                else
                {
                    return "No se ha seleccionado una ubicación válida para guardar el archivo.";
                }
            }

            // Only the lookup and the save are guarded; any exception there becomes the returned
            // error message.
            try
            {
                // Se guardan los datos de la ventana abierta, como en AbrirArchivoXML.
                LicitEval licitEvalForm = (LicitEval)Application.OpenForms["LicitEval"];
                licitEvalForm.GuardarDatosEnXML(filePath);
                return "Archivo guardado en: " + filePath;
            }
            catch (Exception ex)
            {
                return "Error al guardar el archivo: " + ex.Message;
            }
        }
    }
}
