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
        /// Escribe los licitadores en la rejilla de la pestaña 1, fila a fila en la fila nueva (*).
        /// </summary>
        public static void Licitadores(global::LicitEval.LicitEval ventana, string pbl, params decimal[] ofertas)
        {
            Ctl<TextBox>(ventana, "tBoxPBL").Text = pbl;
            var rejilla = Rejilla(ventana, "dataGridView1");
            // Escribir licitadores válidos no abre ningún aviso.
            Assert.Empty(ConDialogos(() =>
            {
                for (int i = 0; i < ofertas.Length; i++)
                {
                    EscribirFila(rejilla, (i + 1).ToString(), "B" + (i + 1), "Licitador " + (i + 1), ofertas[i].ToString());
                }
            }));
        }

        /// <summary>
        /// Escribe una fila como el teclado: cada celda de la fila nueva pasa a ser la actual, se
        /// edita con su control de edición y se termina la edición antes de ir a la siguiente.
        /// </summary>
        public static void EscribirFila(DataGridView rejilla, params string[] valores)
        {
            int fila = rejilla.NewRowIndex;
            for (int columna = 0; columna < valores.Length; columna++)
            {
                rejilla.CurrentCell = rejilla.Rows[fila].Cells[columna];
                rejilla.BeginEdit(true);
                rejilla.EditingControl.Text = valores[columna];
                rejilla.EndEdit();
            }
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
