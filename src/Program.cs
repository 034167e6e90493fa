using System;
using System.Windows.Forms;
using PdfSharp.Fonts;
using PdfSharp.Snippets.Font;

namespace LicitEval
{
    internal static class Program
    {
        /// <summary>
        /// Punto de entrada: inicio de sesión, comprobación del periodo de prueba y ventana
        /// principal.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Fuera de Windows PDFsharp no encuentra Arial: se usan las fuentes del propio paquete.
            GlobalFontSettings.FontResolver = new FailsafeFontResolver();

            string usuario;
            using (LoginForm login = new LoginForm())
            {
                if (login.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                usuario = login.NombreDeUsuario;
            }

            if (LicenciaManager.EsDemoExpirado())
            {
                MessageBox.Show("El periodo de prueba de 60 días ha terminado. Debe activar la aplicación para continuar.", "Periodo de prueba", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                using (ActivacionForm activacion = new ActivacionForm(usuario))
                {
                    if (activacion.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                }
            }

            Application.Run(new LicitEval { NombreDeUsuario = usuario });
        }
    }
}
