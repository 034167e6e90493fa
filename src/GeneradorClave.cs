/*
 * Derives a 16-character activation key from a user name. It takes the SHA-256 of the name plus
 * fixed text, then maps each of the first 16 hash bytes modulo 62 onto letters and digits. The
 * same name always gives the same key.
 */
using System.Security.Cryptography;
using System.Text;

namespace LicitEval
{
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
                        // For example, a byte of 200 gives 200 % 62 = 14, which picks 'O'.
                        claveActivacion.Append("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"[bytesHash[i] % "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789".Length]);
                    }
                    return claveActivacion.ToString();
            }
        }
    }
}
