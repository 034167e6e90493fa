/*
 * xUnit tests that drive the forms in place of a user. They show a form without blocking, fill its
 * text boxes by control name, press a button through the Ayuda helpers and check the texts that
 * ConDialogos returns. They cover sign-in with a stored password, a trial period set past its end
 * with a wrong activation key, and the protected storage of license data.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;
using static LicitEval.Tests.Ayuda;

namespace LicitEval.Tests
{
    /// <summary>Arranque: inicio de sesión, periodo de prueba y almacenamiento protegido.</summary>
    public class ArranqueTests
    {
        /// <summary>
        /// Returns the dialog result and, through mensajes, the ConDialogos texts joined by spaces.
        /// It also checks that NombreDeUsuario holds the name only when the result is OK.
        /// </summary>
        private static DialogResult Entrar(string usuario, string contraseña, out string mensajes)
        {
            using (var login = new LoginForm())
            {
                login.Show();
                Ctl<TextBox>(login, "tBoxUsuario").Text = usuario;
                Ctl<TextBox>(login, "tBoxContraseña").Text = contraseña;
                mensajes = string.Join(" ", ConDialogos(() => Pulsar(login, "btnAceptar")));
                Assert.Equal(login.DialogResult == DialogResult.OK ? usuario : null, login.NombreDeUsuario);
                return login.DialogResult;
            }
        }

        [Fact]
        public void InicioDeSesionConContraseñaGuardada()
        {
            // Storing a password first makes the sign-in take the stored-password path rather than
            // the generated one.
            GestorContraseñas.GuardarContraseña("usuarioLogin", "Secreta-1");

            Assert.Equal(DialogResult.OK, Entrar("usuarioLogin", "Secreta-1", out _));
            Assert.NotEqual(DialogResult.OK, Entrar("usuarioLogin", "otra", out string mensajes));
            Assert.Contains("incorrectos", mensajes);
            // An empty password is rejected by the required-field check before any lookup, which
            // is why the message differs.
            Assert.NotEqual(DialogResult.OK, Entrar("usuarioLogin", "", out mensajes));
            Assert.Contains("Introduzca", mensajes);
        }

        [Fact]
        public void PeriodoDePruebaVencidoYClaveErronea()
        {
            try
            {
                // Sixty-one days back is one day past the 60-day trial named in Program, so the
                // demo must count as expired.
                LicenciaManager.GuardarFechaInstalacion(DateTime.Now.AddDays(-61));
                Assert.True(LicenciaManager.EsDemoExpirado());

                using (var activacion = new ActivacionForm("usuarioLogin"))
                {
                    activacion.Show();
                    Ctl<TextBox>(activacion, "tBoxClave").Text = "CLAVE-FALSA";
                    var textos = ConDialogos(() => Pulsar(activacion, "btnActivar"));

                    Assert.Contains(textos, t => t.Contains("no es válida"));
                    Assert.NotEqual(DialogResult.OK, activacion.DialogResult);
                }
                Assert.False(LicenciaManager.EstaLicenciaActivada());
                Assert.True(LicenciaManager.EsDemoExpirado());
            }
            finally
            {
                // Resets the install date to now even if an assertion fails, so later tests do not
                // start in an expired trial.
                LicenciaManager.GuardarFechaInstalacion(DateTime.Now);
            }
        }

        [Fact]
        public void AlmacenamientoSeguroGuardaProtegidoYRecupera()
        {
            string ruta = TempArchivo(".bin");
            var fecha = new DateTime(2026, 3, 1);
            AlmacenamientoSeguro.GuardarDatos(ruta, new LicenciaData { FechaInstalacion = fecha, EstaActivada = true });

            var leida = AlmacenamientoSeguro.CargarDatos<LicenciaData>(ruta);
            Assert.Equal(fecha, leida.FechaInstalacion);
            Assert.True(leida.EstaActivada);
            // Checks that the file is not plain JSON: reading it directly must fail, and the
            // property name must not appear in its text.
            Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<LicenciaData>(File.ReadAllText(ruta)));
            Assert.DoesNotContain("FechaInstalacion", File.ReadAllText(ruta));

            File.Delete(ruta);
            // A missing file gives null rather than an exception.
            Assert.Null(AlmacenamientoSeguro.CargarDatos<LicenciaData>(ruta));
        }
    }
}
