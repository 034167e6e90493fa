/*
 * Builds a fixed About dialog. It reads the running assembly's name and version and asks
 * LicenciaManager for the activation state, remaining trial days and install date. It shows each
 * as a label, then hands the form to Dialogo.Configurar with the Close button in both button
 * slots.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Nombre y versión del programa, fecha de instalación y estado de la licencia.
    /// </summary>
    public class AcercaDe : Form
    {
        public AcercaDe()
        {
            AssemblyName ensamblado = Assembly.GetExecutingAssembly().GetName();
            // The license text is computed once here, so an activation made while this dialog is
            // open only shows when it is opened again.
            string estadoLicencia = LicenciaManager.EstaLicenciaActivada()
                ? "Licencia activada"
                : $"Periodo de prueba: quedan {LicenciaManager.CalcularDiasRestantes()} días";

            Controls.Add(new Label { Name = "lblNombre", Text = ensamblado.Name, Location = new Point(20, 15), AutoSize = true, Font = new Font("Arial", 14F, FontStyle.Bold) });
            Controls.Add(new Label { Name = "lblVersion", Text = "Versión " + ensamblado.Version, Location = new Point(20, 50), AutoSize = true });
            Controls.Add(new Label { Name = "lblFechaInstalacion", Text = "Fecha de instalación: " + LicenciaManager.ObtenerFechaInstalacion().ToString("dd/MM/yyyy"), Location = new Point(20, 75), AutoSize = true });
            Controls.Add(new Label { Name = "lblLicencia", Text = estadoLicencia, Location = new Point(20, 100), AutoSize = true });
            // With DialogResult OK and no Click handler, clicking this button closes the form when
            // it is shown modally.
            Button btnCerrar = new Button { Name = "btnCerrar", Text = "Cerrar", Location = new Point(215, 130), DialogResult = DialogResult.OK };
            Controls.Add(btnCerrar);

            Dialogo.Configurar(this, "AcercaDe", "Acerca de LicitEval", new Size(300, 165), btnCerrar, btnCerrar);
        }
    }
}
