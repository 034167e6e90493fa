using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PdfSharp.Fonts;
using PdfSharp.Snippets.Font;
using Xunit;

// Las ventanas y sus diálogos modales no admiten pruebas en paralelo.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicitEval.Tests
{
    /// <summary>
    /// Ayudas de las pruebas: crea la ventana principal como la crea Program, encuentra sus
    /// controles por nombre, pulsa botones y contesta los diálogos modales con un temporizador que
    /// sigue funcionando dentro del bucle modal.
    /// </summary>
    internal static class Ayuda
    {
        static Ayuda()
        {
            GlobalFontSettings.FontResolver = new FailsafeFontResolver();
        }

        public static global::LicitEval.LicitEval NuevaVentana()
        {
            var ventana = new global::LicitEval.LicitEval { NombreDeUsuario = "prueba" };
            ventana.Show();
            Application.DoEvents();
            return ventana;
        }

        public static T Ctl<T>(Control raiz, string nombre) where T : class
        {
            return raiz.Controls.Find(nombre, true).FirstOrDefault() as T
                ?? (T)(object)raiz.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(raiz);
        }

        public static DataGridView Rejilla(Control raiz, string nombre) => Ctl<DataGridView>(raiz, nombre);

        public static void Pulsar(Control raiz, string nombre)
        {
            object control = Ctl<object>(raiz, nombre);
            control.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// Contesta, en orden, los diálogos modales que se abran mientras dura la acción. Devuelve
        /// el texto de cada uno.
        /// </summary>
        public static List<string> ConDialogos(Action accion, params Action<Form>[] respuestas)
        {
            var textos = new List<string>();
            var pendientes = new Queue<Action<Form>>(respuestas);
            var vistos = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var temporizador = new Timer { Interval = 50 };
            temporizador.Tick += (s, e) =>
            {
                Form dialogo = Application.OpenForms.Cast<Form>().LastOrDefault(f => !vistos.Contains(f) && f.Visible);
                if (dialogo == null) return;
                vistos.Add(dialogo);
                textos.Add(Texto(dialogo));
                (pendientes.Count > 0 ? pendientes.Dequeue() : Cerrar)(dialogo);
            };
            temporizador.Start();
            try
            {
                accion();
                Application.DoEvents();
            }
            finally
            {
                temporizador.Stop();
            }
            return textos;
        }

        public static string Texto(Control control)
        {
            // El cuadro de mensaje de Mono dibuja el texto él mismo: está en su campo msgbox_text.
            object mensaje = control.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(control);
            return mensaje + " " + control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(Texto));
        }

        public static void Cerrar(Form dialogo) => dialogo.Close();

        /// <summary>Pulsa en un diálogo el botón cuyo texto es ése.</summary>
        public static Action<Form> Boton(string texto) => dialogo =>
            Todos(dialogo).OfType<Button>().First(b => b.Text.Replace("&", "") == texto).PerformClick();

        /// <summary>Escribe la ruta en el diálogo de archivo de Mono y pulsa Save u Open.</summary>
        public static Action<Form> Archivo(string ruta) => dialogo =>
        {
            Label etiqueta = Todos(dialogo).OfType<Label>().First(l => l.Text == "File name:");
            Todos(dialogo).OfType<ComboBox>().First(c => Math.Abs(c.Top - etiqueta.Top) < 10).Text = ruta;
            Todos(dialogo).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
        };

        public static IEnumerable<Control> Todos(Control raiz)
        {
            foreach (Control hijo in raiz.Controls)
            {
                yield return hijo;
                foreach (Control nieto in Todos(hijo)) yield return nieto;
            }
        }

        /// <summary>
        /// Añade licitadores a la tabla de la pestaña 1, como quedan tras escribirlos en la rejilla.
        /// </summary>
        public static void Licitadores(global::LicitEval.LicitEval ventana, string pbl, params decimal[] ofertas)
        {
            Ctl<TextBox>(ventana, "tBoxPBL").Text = pbl;
            var rejilla = Rejilla(ventana, "dataGridView1");
            var tabla = (DataTable)rejilla.DataSource;
            // En Mono, si la celda actual cae en la fila nueva la rejilla abre una fila pendiente y
            // deja de mostrar la última fila añadida por código; sin la fila nueva no pasa.
            rejilla.AllowUserToAddRows = false;
            for (int i = 0; i < ofertas.Length; i++)
            {
                tabla.Rows.Add(i + 1, "B" + (i + 1), "Licitador " + (i + 1), ofertas[i], null, null, null, true);
            }
            rejilla.AllowUserToAddRows = true;
            Application.DoEvents();
            // Mono no lanza RowsAdded para las filas enlazadas; .NET sí, y ahí cuenta el programa los licitadores.
            typeof(DataGridView).GetMethod("OnRowsAdded", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(rejilla, new object[] { new DataGridViewRowsAddedEventArgs(0, ofertas.Length) });
        }

        /// <summary>
        /// Vuelve a mostrar todas las filas de una rejilla con fila nueva a la que el programa ha
        /// añadido filas por código (la fila pendiente de Mono, véase Licitadores).
        /// </summary>
        public static void Resincronizar(DataGridView rejilla)
        {
            rejilla.AllowUserToAddRows = false;
            try
            {
                ((CurrencyManager)rejilla.BindingContext[rejilla.DataSource]).Refresh();
            }
            catch (ArgumentOutOfRangeException)
            {
                // Mono mueve la celda actual antes de rehacer las filas; las filas quedan rehechas.
            }
            rejilla.AllowUserToAddRows = true;
            Application.DoEvents();
        }

        public static DataRow Fila(DataGridView rejilla, int numero)
        {
            return ((DataTable)rejilla.DataSource).Rows.Cast<DataRow>().First(r => r["Nº"].ToString() == numero.ToString());
        }

        public static decimal Decimal(object valor) => Math.Round(Convert.ToDecimal(valor), 2);

        public static string TempArchivo(string extension) => System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
    }
}
