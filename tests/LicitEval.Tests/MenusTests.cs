/*
 * Exercises the Options and Help menus of a fresh main window. Menu clicks an item inside
 * ConDialogos and hands the modal window it opens to the given answer, which fills fields, presses
 * buttons or reads text. Tests that change state on disk set it up first. The config file and the
 * install date are restored in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static LicitEval.Tests.Ayuda;

namespace LicitEval.Tests
{
    /// <summary>Menús Opciones y Ayuda.</summary>
    public class MenusTests
    {
        private static void Menu(global::LicitEval.LicitEval v, string elemento, params Action<Form>[] respuestas)
        {
            // PerformClick runs the item's handler as a menu click would. The respuestas answer
            // the opened dialogs in order, and any dialog left without an answer is closed.
            ConDialogos(() => Ctl<ToolStripMenuItem>(v, elemento).PerformClick(), respuestas);
        }

        [Fact]
        public void OpcionesGuardaOrganismoYDecimales()
        {
            string config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "config.txt");
            // Any existing config file is kept in memory, so the finally block can write it back,
            // or delete the file if there was none.
            string anterior = File.Exists(config) ? File.ReadAllText(config) : null;
            try
            {
                using (var v = NuevaVentana())
                {
                    Menu(v, "opcionesDeConfiguraciónToolStripMenuItem", dialogo =>
                    {
                        Todos(dialogo).OfType<TextBox>().First(c => c.Name == "tBoxOrganismo").Text = "Ayuntamiento de Prueba";
                        Todos(dialogo).OfType<NumericUpDown>().First().Value = 3;
                        Boton("Aceptar")(dialogo);
                    });

                    Assert.Equal("Ayuntamiento de Prueba", Ctl<Label>(v, "lblOrganismo").Text);
                    // The file must hold exactly two lines: the organism name and the decimals
                    // count.
                    Assert.Equal(new[] { "Ayuntamiento de Prueba", "3" }, File.ReadAllLines(config));
                }
            }
            finally
            {
                if (anterior == null) File.Delete(config); else File.WriteAllText(config, anterior);
            }
        }

        [Theory]
        [InlineData("Actual-1", "Nueva-2", "La contraseña se ha cambiado", "Nueva-2")]
        [InlineData("equivocada", "Nueva-2", "no es correcta", "Actual-1")]
        [InlineData("Actual-1", "", "no puede estar vacía", "Actual-1")]
        public void CambioDeContraseña(string actual, string nueva, string mensaje, string queda)
        {
            // Each case starts from the known password Actual-1 for user prueba, the user name
            // that NuevaVentana gives the window.
            GestorContraseñas.GuardarContraseña("prueba", "Actual-1");
            using (var v = NuevaVentana())
            {
                System.Collections.Generic.List<string> textos = null;
                Menu(v, "cambioDeContraseñaToolStripMenuItem", dialogo =>
                {
                    Todos(dialogo).First(c => c.Name == "tBoxActual").Text = actual;
                    Todos(dialogo).First(c => c.Name == "tBoxNueva").Text = nueva;
                    Todos(dialogo).First(c => c.Name == "tBoxRepetir").Text = nueva;
                    // Aceptar opens its own message box while the outer answer is still running,
                    // so a nested ConDialogos captures that text. The password dialog is then
                    // closed explicitly.
                    textos = ConDialogos(() => Boton("Aceptar")(dialogo));
                    dialogo.Close();
                });

                Assert.Contains(textos, t => t.Contains(mensaje));
                // queda is the password that must still verify: the new one on success, and the
                // old one when the current password is wrong or the new one is empty.
                Assert.True(GestorContraseñas.VerificarContraseña("prueba", queda));
            }
        }

        [Fact]
        public void AcercaDeMuestraLosDiasQueQuedan()
        {
            try
            {
                // The install date is moved ten days back, so the About text is expected to report
                // fifty days left.
                LicenciaManager.GuardarFechaInstalacion(DateTime.Now.AddDays(-10));
                using (var v = NuevaVentana())
                {
                    string texto = null;
                    Menu(v, "acercaDeToolStripMenuItem", dialogo => { texto = Texto(dialogo); dialogo.Close(); });

                    Assert.Contains("quedan 50 días", texto);
                    Assert.Contains("LicitEval", texto);
                }
            }
            finally
            {
                LicenciaManager.GuardarFechaInstalacion(DateTime.Now);
            }
        }

        [Fact]
        public void ManualDeAyudaMuestraElTextoInstalado()
        {
            using (var v = NuevaVentana())
            {
                string texto = null;
                Menu(v, "manualDeAyudaToolStripMenuItem", dialogo =>
                {
                    var caja = Todos(dialogo).OfType<TextBox>().First();
                    // The manual box must be read-only.
                    Assert.True(caja.ReadOnly);
                    texto = caja.Text;
                    dialogo.Close();
                });

                // The text must equal ManualAyuda.txt as read from the test run's base directory.
                Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ManualAyuda.txt")), texto);
                Assert.Contains("[Valor]", texto);
            }
        }
    }
}
