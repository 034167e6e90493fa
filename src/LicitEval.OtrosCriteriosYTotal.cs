/*
 * Runs the scoring steps that follow the price step, and the help, password and activation menu
 * items. The buttons hand off to methods that copy bidders into the criteria and totals grids,
 * score criteria, add up totals, sort them and build the criteria PDF. CalcularPuntuacionTab3
 * writes per-criterion scores and the "Total CAF" and "Total JV" cells in dataGridView3.
 * CalcularTotalPuntuacionDataGridView4 then reads those cells, together with "Puntuación" from
 * dataGridView2, so scoring has to run before totals and totals before sorting. Editing criteria
 * replaces the contents of the shared listaCriterios and rebuilds the criteria grid and panel from
 * it.
 */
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
        private void btnTrasferirDatos2_Click(object sender, EventArgs e)
        {
            CopiarDatosFiltrados2();
        }

        private void btnTrasferirDatos3_Click(object sender, EventArgs e)
        {
            CopiarDatosFiltrados3();
        }

        private void btnCalcularPuntuacion_Click(object sender, EventArgs e)
        {
            CalcularPuntuacionTab3();
        }

        private void btnCalcularTotales_Click(object sender, EventArgs e)
        {
            CalcularTotalPuntuacionDataGridView4();
        }

        private void btnOrdenarTotales_Click(object sender, EventArgs e)
        {
            OrdenarPorTotalPuntuacion();
        }

        private void btnPdfCriterios_Click(object sender, EventArgs e)
        {
            DataPdfCriterios.GenerarPDF(pictureBoxEscudo, dataGridView3, listaCriterios, tBoxExpediente, tBoxDescripcion, tBoxPBL, tBoxPuntosPrecio, tBoxLicitadoresAdmitidos, lblNumLicitadores, lblOrganismo);
        }

        private void btnCriterios_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog only after form.Criterios has been copied, so
            // the new list is read while the dialog still exists.
            using (CriteriosForm form = new CriteriosForm(listaCriterios))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // La lista se vacía y se rellena en el sitio, porque otras partes guardan la
                    // misma instancia.
                    listaCriterios.Clear();
                    listaCriterios.AddRange(form.Criterios);
                    // The columns are rebuilt for the new criteria before the grid and the panel
                    // are refreshed from the same list.
                    ConfigurarDataGridView3(listaCriterios);
                    ActualizarDataGridView3();
                    RellenarDataGridPanelCriterios(listaCriterios);
                }
            }
        }

        public void RellenarDataGridPanelCriterios(List<Criterio> listaCriterios)
        {
            // Each call binds a newly built table, so the panel always reflects the list as
            // passed.
            dataGridPanelCriterios.DataSource = GuardarCriteriosEnDataTable(listaCriterios);
        }

        /// <summary>
        /// Puntúa cada criterio automático con su fórmula ([Valor], [Max], [Min], [Media] y
        /// [Puntos]) y suma por licitador los puntos CAF y los de juicio de valor.
        /// </summary>
        public void CalcularPuntuacionTab3()
        {
            // Only criteria whose Tipo is exactly "Automático" are scored by formula. The others
            // are only summed later, from their "Puntuación JV" columns.
            foreach (Criterio criterio in listaCriterios.Where(c => c.Tipo == "Automático"))
            {
                string columnaValor = $"Valor CAF {criterio.Numero}";
                string columnaPuntuacion = $"Puntuación CAF {criterio.Numero}";

                // Primero se leen todos los valores, porque el máximo, el mínimo y la media
                // dependen de todas las filas.
                Dictionary<DataGridViewRow, decimal> valores = new Dictionary<DataGridViewRow, decimal>();
                foreach (DataGridViewRow fila in dataGridView3.Rows)
                {
                    if (fila.IsNewRow) continue;
                    // Parsing uses the current culture. A blank or unparsable value stops the
                    // whole method, so criteria already scored keep their new values and the
                    // totals are not recomputed.
                    if (!decimal.TryParse(fila.Cells[columnaValor].Value?.ToString(), out decimal valor))
                    {
                        MessageBox.Show($"El valor del licitador {fila.Cells["Licitador"].Value} en el criterio {criterio.Numero} ({criterio.Nombre}) no es válido.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    valores[fila] = valor;
                }
                // With no bidder rows there is nothing to take Max, Min or Average of, and those
                // calls would throw on an empty sequence.
                if (valores.Count == 0) continue;

                // Values go into the formula text with commas turned into dots, so a decimal comma
                // such as 12,5 becomes 12.5 in the expression. For example, with values 10, 20 and
                // 30 and 10 points, "[Puntos]*[Min]/[Valor]" becomes "10*10/[Valor]". A null
                // formula is treated as empty.
                string expresionFormula = PreprocesarFormula(criterio.Formula ?? "")
                    .Replace("[Max]", valores.Values.Max().ToString().Replace(",", "."))
                    .Replace("[Min]", valores.Values.Min().ToString().Replace(",", "."))
                    .Replace("[Media]", valores.Values.Average().ToString().Replace(",", "."))
                    .Replace("[Puntos]", criterio.Puntos.ToString().Replace(",", "."));

                // The shared substitutions are done once per criterion, and only [Valor] changes
                // per row. For the row with 20, the example becomes "10*10/20", which gives 5.
                foreach (var par in valores)
                {
                    decimal puntuacion = EvaluarFormula(expresionFormula.Replace("[Valor]", par.Value.ToString().Replace(",", ".")));
                    // Igual que en la puntuación del precio, el resultado no pasa de los puntos del criterio.
                    par.Key.Cells[columnaPuntuacion].Value = Math.Min(puntuacion, criterio.Puntos);
                }
            }

            // A second pass totals every row, because it needs the scores just written for all
            // automatic criteria.
            foreach (DataGridViewRow fila in dataGridView3.Rows)
            {
                if (fila.IsNewRow) continue;
                decimal totalCAF = 0;
                decimal totalJV = 0;
                foreach (Criterio criterio in listaCriterios)
                {
                    // The column is picked by criterion type, so each criterion adds to exactly
                    // one of the two totals.
                    string columna = criterio.Tipo == "Automático" ? $"Puntuación CAF {criterio.Numero}" : $"Puntuación JV {criterio.Numero}";
                    // A criterion with no matching column is skipped and adds nothing, rather than
                    // failing on a missing column.
                    if (!dataGridView3.Columns.Contains(columna)) continue;

                    // Una celda vacía cuenta 0.
                    string texto = fila.Cells[columna].Value?.ToString();
                    decimal puntos = 0;
                    // Blank or whitespace text counts as 0. Any other unparsable text shows an
                    // error and ends the method before this row's totals are written.
                    if (!string.IsNullOrWhiteSpace(texto) && !decimal.TryParse(texto, out puntos))
                    {
                        MessageBox.Show($"La puntuación del licitador {fila.Cells["Licitador"].Value} en el criterio {criterio.Numero} ({criterio.Nombre}) no es válida.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    if (criterio.Tipo == "Automático") totalCAF += puntos; else totalJV += puntos;
                }
                fila.Cells["Total CAF"].Value = totalCAF;
                fila.Cells["Total JV"].Value = totalJV;
            }
        }

        /// <summary>
        /// Suma, para cada licitador de la pestaña 4, los puntos del precio (pestaña 2) y los CAF
        /// y JV (pestaña 3). Un licitador que no esté en una tabla cuenta 0 en ella.
        /// </summary>
        public void CalcularTotalPuntuacionDataGridView4()
        {
            foreach (DataGridViewRow fila in dataGridView4.Rows)
            {
                // Rows with no Nº cannot be matched in the other grids, so they are left
                // untouched.
                if (fila.IsNewRow || fila.Cells["Nº"].Value == null) continue;
                string numero = fila.Cells["Nº"].Value.ToString();

                // Each lookup scans a whole grid, so the work grows with the product of the row
                // counts. A bidder missing from a grid gets 0 for that part.
                decimal precio = BuscarPuntuacion(dataGridView2, numero, "Puntuación");
                decimal caf = BuscarPuntuacion(dataGridView3, numero, "Total CAF");
                decimal jv = BuscarPuntuacion(dataGridView3, numero, "Total JV");

                fila.Cells["Puntuación Precio"].Value = precio;
                fila.Cells["Puntuación CAF"].Value = caf;
                fila.Cells["Puntuación JV"].Value = jv;
                fila.Cells["Total Puntuación"].Value = precio + caf + jv;
            }
        }

        // Busca al licitador por el texto de Nº, como CopiarDatosFiltrados2.
        private static decimal BuscarPuntuacion(DataGridView dataGridView, string numero, string columna)
        {
            // The first row whose Nº text matches wins, so a later duplicate Nº is ignored. The
            // empty new row has a null Nº and never matches.
            foreach (DataGridViewRow fila in dataGridView.Rows)
            {
                if (fila.Cells["Nº"].Value != null && fila.Cells["Nº"].Value.ToString() == numero)
                {
                    // A matched cell that is empty or not a number also yields 0, so it cannot be
                    // told apart from a missing bidder.
                    return decimal.TryParse(fila.Cells[columna].Value?.ToString(), out decimal valor) ? valor : 0;
                }
            }
            return 0;
        }

        // Ordena la pestaña 4 por "Total Puntuación", de mayor a menor, como OrdenarPorPuntos.
        private void OrdenarPorTotalPuntuacion()
        {
            try
            {
                // Sorting only happens when the grid is bound to a DataTable; any other source is
                // left as it is.
                if (dataGridView4.DataSource is DataTable tabla)
                {
                    // If the column is missing, IndexOf returns -1 and indexing with it throws.
                    // The catch below turns that into a message.
                    int columna = tabla.Columns.IndexOf("Total Puntuación");
                    // Unparsable totals sort as decimal.MinValue and end up last.
                    // OrderByDescending is stable, so tied totals keep their current order.
                    var filasOrdenadas = tabla.AsEnumerable()
                        .Select(row => row.ItemArray)
                        .OrderByDescending(row => decimal.TryParse(row[columna]?.ToString(), out var valor) ? valor : decimal.MinValue)
                        .ToList();

                    tabla.Rows.Clear();
                    foreach (var fila in filasOrdenadas)
                    {
                        tabla.Rows.Add(fila);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Ocurrió un error al ordenar: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void manualDeAyudaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The manual is looked up next to the executable, not in the working directory.
            string archivoManual = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ManualAyuda.txt");
            if (!File.Exists(archivoManual))
            {
                MessageBox.Show("No se encuentra el manual de ayuda.", "Manual de ayuda", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using (Form ventanaManual = new Form { Name = "ManualAyuda", Text = "Manual de ayuda", Size = new System.Drawing.Size(700, 560), StartPosition = FormStartPosition.CenterParent })
            {
                // The whole file is loaded at once into a read-only text box that fills the
                // window.
                ventanaManual.Controls.Add(new TextBox { Name = "tBoxManual", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = File.ReadAllText(archivoManual) });
                // The window is modal, and the using block disposes it when it closes.
                ventanaManual.ShowDialog(this);
            }
        }

        private void cambioDeContraseñaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (CambioContraseñaForm form = new CambioContraseñaForm(NombreDeUsuario))
            {
                form.ShowDialog(this);
            }
        }

        private void activarAplicaciónToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (ActivacionForm form = new ActivacionForm(NombreDeUsuario))
            {
                form.ShowDialog(this);
            }
            // Activation is checked again after the dialog closes, whatever result the dialog
            // returned.
            VerificarActivacion();
        }
    }
}
