/*
 * Plain data record for one award criterion: number, type text, name, points and formula text, set
 * one by one through the properties or together through the five-argument constructor.
 */
namespace LicitEval
{
    public class Criterio
    {
        public int Numero { get; set; }
        public string Tipo { get; set; }
        public string Nombre { get; set; }
        public decimal Puntos { get; set; }
        public string Formula { get; set; }

        public Criterio() { } // Constructor sin parámetros

        public Criterio(int numero, string tipo, string nombre, decimal puntos, string formula)
        {
            Numero = numero;
            Tipo = tipo;
            Nombre = nombre;
            Puntos = puntos;
            Formula = formula;
        }
    }
}
