/*
 * Keeps a per-user password map in memory. The static constructor loads it once from licitac.bin
 * in the application directory, passing the file through DpapiHelper and JSON. Every save rewrites
 * the whole file from the current map. If loading fails, an error box is shown and the map starts
 * empty. Saving failures are reported but not thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace LicitEval
{
    public static class GestorContraseñas
    {
        private static string archivoContraseñas;
        private static Dictionary<string, string> contraseñas;
        private static DateTime fechaInstalacionLicitEval;

        static GestorContraseñas()
        {
            archivoContraseñas = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "licitac.bin");
            contraseñas = new Dictionary<string, string>();

            if (File.Exists(archivoContraseñas))
            {
                try
                {
                    byte[] datosProtegidos = File.ReadAllBytes(archivoContraseñas);
                    string json = DpapiHelper.DecryptData(datosProtegidos);
                    contraseñas = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);

                    // A JSON text of "null" deserializes to null, so the map is replaced with an
                    // empty one.
                    if (contraseñas == null)
                    {
                        contraseñas = new Dictionary<string, string>();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error al cargar las contraseñas: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    contraseñas = new Dictionary<string, string>();
                }
            }
        }

        /// <summary>
        /// Saving an existing user overwrites that user's entry. The file is written on every call.
        /// </summary>
        public static void GuardarContraseña(string usuario, string contraseña)
        {
            if (string.IsNullOrEmpty(usuario))
                throw new ArgumentNullException(nameof(usuario), "El nombre de usuario no puede ser nulo o vacío.");

            if (contraseñas == null)
                contraseñas = new Dictionary<string, string>();

            contraseñas[usuario] = contraseña;
            GuardarEnArchivo();
        }

        public static string ObtenerContraseña(string usuario)
        {
            if (string.IsNullOrEmpty(usuario))
                throw new ArgumentNullException(nameof(usuario), "El nombre de usuario no puede ser nulo o vacío.");

            // Returns null for a user name that is not stored.
            if (contraseñas != null && contraseñas.TryGetValue(usuario, out var contraseña))
            {
                return contraseña;
            }

            return null;
        }

        private static bool HaPasadoTiempoLimite(DateTime fechaInstalacion)
        {
            return (DateTime.Now - fechaInstalacion).TotalDays > 90;
        }

        public static bool VerificarContraseña(string usuario, string contraseñaIngresada)
        {
            if (string.IsNullOrEmpty(usuario))
                throw new ArgumentNullException(nameof(usuario), "El nombre de usuario no puede ser nulo o vacío.");

            var contraseñaGuardada = ObtenerContraseña(usuario);
            // String equality is ordinal and case-sensitive.
            return contraseñaGuardada == contraseñaIngresada;
        }

        /// <summary>
        /// Exceptions end here. The in-memory map keeps the new value even if the file write fails.
        /// </summary>
        private static void GuardarEnArchivo()
        {
            try
            {
                string json = JsonConvert.SerializeObject(contraseñas);
                byte[] datosProtegidos = DpapiHelper.EncryptData(json);
                File.WriteAllBytes(archivoContraseñas, datosProtegidos);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al guardar las contraseñas: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
