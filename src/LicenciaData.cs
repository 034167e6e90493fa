/*
 * Holds the install date and activation flag that the license manager persists.
 */
using System;

namespace LicitEval
{
    public class LicenciaData
    {
        public DateTime FechaInstalacion { get; set; }
        public bool EstaActivada { get; set; }
    }
}
