using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using System.Timers;
using NCalc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LicitEval
{
    public partial class LicitEval : System.Windows.Forms.Form
    {
    }

    // Metodos.cs
    public class Metodos
    {
        public static void AbrirArchivoXML(DataGridView dataGridView, TextBox textBoxPBL, TextBox textBoxExpediente, TextBox textBoxDescripcion, ToolStripLabel toolStripLabelArchivo)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = "Archivos XML (*.xml)|*.xml";
            openFileDialog1.Title = "Abrir archivo XML";
            openFileDialog1.ShowDialog();

            if (openFileDialog1.FileName != "")
            {
                string filePath = openFileDialog1.FileName;
                LicitEval form = (LicitEval)Application.OpenForms["LicitEval"];
                
                form.CargarDatosDesdeXML(filePath);
            }
        }

        public static string GuardarArchivoEnXML(string filePath, DataGridView dataGridView)
        {
            if (dataGridView.RowCount == 0)
            {
                return "No hay datos en el DataGridView para guardar.";
            }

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

            try
            {
                var licitEvalForm = new LicitEval();
                licitEvalForm.GuardarDatosEnXML(filePath);
                return "Archivo guardado en: " + filePath;
            }
            catch (Exception ex)
            {
                return "Error al guardar el archivo: " + ex.Message;
            }
        }
    }

    // LicenciaData.cs
    public class LicenciaData
    {
        public DateTime FechaInstalacion { get; set; }
        public bool EstaActivada { get; set; }
    }

    // LicenciaManager.cs
    public static class LicenciaManager
    {
        private static string archivoLicencia;
        private static LicenciaData licencia;

        static LicenciaManager()
        {
            // Inicializa archivoLicencia y carga la licencia usando AlmacenamientoSeguro
            archivoLicencia = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "licencia.bin");
            licencia = AlmacenamientoSeguro.CargarDatos<LicenciaData>(archivoLicencia) ?? new LicenciaData();
            // Guarda la fecha de instalación si es la primera vez que se usa
            if (licencia.FechaInstalacion == default(DateTime))
            {
                GuardarFechaInstalacion(DateTime.Now);
            }
        }

        public static void GuardarFechaInstalacion(DateTime fechaInstalacion)
        {
            licencia.FechaInstalacion = fechaInstalacion;
            licencia.EstaActivada = false;  // Marcar licencia como no activada por defecto
            AlmacenamientoSeguro.GuardarDatos(archivoLicencia, licencia);
        }

        public static int CalcularDiasRestantes()
        {
            if (licencia.EstaActivada)
            {
                return -1; // Indica licencia activada
            }
            var diasTranscurridos = (DateTime.Now - licencia.FechaInstalacion).Days;
            int diasRestantes = 60 - diasTranscurridos;
            return diasRestantes > 0 ? diasRestantes : 0;
        }

        public static bool EsDemoExpirado()
        {
            return CalcularDiasRestantes() <= 0 && !licencia.EstaActivada;
        }

        public static void ActivarLicencia()
        {
            licencia.EstaActivada = true;
            AlmacenamientoSeguro.GuardarDatos(archivoLicencia, licencia);
        }

        // Método para verificar si la licencia está activada
        public static bool EstaLicenciaActivada()
        {
            return licencia.EstaActivada;
        }

        public static DateTime ObtenerFechaInstalacion()
        {
            return licencia.FechaInstalacion;
        }
    }

    // GeneradorClave.cs
    public static class GeneradorClave
    {
        public static string GenerarClaveActivacion(string usuario)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                    string datosCombinados = usuario + "LicitEvalActivacion" + "claveSecreta3";
                    byte[] bytesHash = sha256.ComputeHash(Encoding.UTF8.GetBytes(datosCombinados));
                    StringBuilder claveActivacion = new StringBuilder(16);
                    for (int i = 0; i < 16; i++)
                    {
                        claveActivacion.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"[bytesHash[i] % "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789".Length]);
                    }
                    return claveActivacion.ToString();
            }
        }
    }

    // GeneradorContraseña.cs
    public static class GeneradorContraseña
    {
        public static string GenerarContraseñaAlfanumerica(string usuario)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                string datosCombinados = usuario + "claveSecreta1" + usuario + "claveSecreta2";
                byte[] bytesHash = sha256.ComputeHash(Encoding.UTF8.GetBytes(datosCombinados));

                StringBuilder contraseñaAlfanumerica = new StringBuilder(8);
                for (int i = 0; i < 8; i++) // Mantener la longitud en 8 para claves alfanuméricas
                {
                    contraseñaAlfanumerica.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"[bytesHash[i] % "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789".Length]);
                }

                return contraseñaAlfanumerica.ToString();
            }
        }
    }

    // GestorContraseñas.cs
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
            return contraseñaGuardada == contraseñaIngresada;
        }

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
