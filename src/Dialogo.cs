using System.Drawing;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Aspecto común de los diálogos del programa: tamaño fijo, sin maximizar ni minimizar,
    /// centrados y con sus botones de aceptar y cancelar.
    /// </summary>
    internal static class Dialogo
    {
        public static void Configurar(Form form, string nombre, string titulo, Size tamaño, IButtonControl aceptar, IButtonControl cancelar)
        {
            form.Name = nombre;
            form.Text = titulo;
            form.ClientSize = tamaño;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.AcceptButton = aceptar;
            form.CancelButton = cancelar;
        }
    }
}
