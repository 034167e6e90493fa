using System;
using System.IO;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Holds the body name on line 1 and the decimals count on line 2 of config.txt in the user's
    /// roaming AppData.
    /// </summary>
    public static class DataVariables
    {
        // Definir la ruta del archivo
        static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "config.txt");

        public static string ObtenerOrganismo()
        {
            string organismoLeido = "";

            try
            {
                if (File.Exists(filePath))
                {
                    using (StreamReader lector = new StreamReader(filePath))
                    {
                        // Leer la primera línea
                        organismoLeido = lector.ReadLine();
                    }
                }
                else
                {
                    // With no file, a fixed placeholder is returned. A file that exists but is
                    // empty gives null from ReadLine.
                    organismoLeido = "Organismo no especificado";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al leer el archivo: " + ex.Message);
                organismoLeido = "Error al obtener el organismo";
            }

            return organismoLeido;
        }

        public static int ObtenerNumeroDecimales() // numeroDecimales
        {
            int numeroDecimalesLeido = 2;

            try
            {
                if (File.Exists(filePath))
                {
                    using (StreamReader lector = new StreamReader(filePath))
                    {
                        // Leer la primera línea
                        lector.ReadLine();

                        // Leer la segunda línea
                        string segundaLinea = lector.ReadLine();

                        if (!string.IsNullOrEmpty(segundaLinea))
                        {
                            // A non-numeric line throws and is handled by the catch, which falls
                            // back to 2. Negative or very large values pass through unchecked.
                            numeroDecimalesLeido = int.Parse(segundaLinea);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al leer el archivo: " + ex.Message);
                numeroDecimalesLeido = 2;
            }

            return numeroDecimalesLeido;
        }

        /// <summary>
        /// Rewrites the file with the new body name and keeps the stored decimals count.
        /// </summary>
        public static void GuardarOrganismo(string nuevoOrganismo)
        {
            // Escribir los datos en el archivo, con el número de decimales que ya tenía
            GuardarConfiguracion(nuevoOrganismo, ObtenerNumeroDecimales());
        }

        public static void GuardarConfiguracion(string nuevoOrganismo, int numeroDecimales) // numeroDecimales
        {
            try
            {
                using (StreamWriter escritor = new StreamWriter(filePath))
                {
                    escritor.WriteLine(nuevoOrganismo);
                    escritor.WriteLine(numeroDecimales);
                }
            }
            catch (Exception ex)
            {
                // Se avisa al usuario: la configuración no se ha guardado
                MessageBox.Show("Error al guardar el archivo: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
