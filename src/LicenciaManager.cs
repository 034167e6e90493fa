using System;
using System.IO;

namespace LicitEval
{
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
}
