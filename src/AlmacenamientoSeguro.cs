using System.IO;
using Newtonsoft.Json;

namespace LicitEval
{
    /// <summary>
    /// Guarda un objeto como JSON protegido con DpapiHelper, igual que GestorContraseñas guarda
    /// su archivo. Un archivo que no existe devuelve default(T).
    /// </summary>
    public static class AlmacenamientoSeguro
    {
        public static T CargarDatos<T>(string archivo)
        {
            if (!File.Exists(archivo))
            {
                return default(T);
            }

            byte[] datosProtegidos = File.ReadAllBytes(archivo);
            string json = DpapiHelper.DecryptData(datosProtegidos);
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static void GuardarDatos<T>(string archivo, T datos)
        {
            string json = JsonConvert.SerializeObject(datos);
            File.WriteAllBytes(archivo, DpapiHelper.EncryptData(json));
        }
    }
}
