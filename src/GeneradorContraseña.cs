/*
 * Derives an 8-character password from a user name. It hashes the name twice, joined with fixed
 * text, using SHA-256, then maps each of the first 8 bytes modulo 62 onto letters and digits. The
 * result depends only on the name.
 */
using System.Security.Cryptography;
using System.Text;

namespace LicitEval
{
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
}
