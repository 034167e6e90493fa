/*
 * Draws a column chart of each bidder's total score and scores every price offer with a
 * user-written formula. GenerarGraficoTotalPuntos reads bidder names and totals from dataGridView4
 * into chart4. The two scoring methods take the formula from tBoxFormula1 or tBoxFormula2 and turn
 * the dialog's × ÷ − signs into NCalc operators. They compute the mean, maximum and minimum of the
 * Oferta, Baja and % Baja columns of dataGridView2 once, then fill the bracketed markers for each
 * row. Each expression is evaluated with NCalc and written, capped at the price points, into that
 * row's Puntuación cell. Numbers are written into the expression with '.' as decimal point, while
 * the form's boxes and grids are parsed under the current culture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using NCalc;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System.Linq;
using System.Drawing.Printing;
using Newtonsoft.Json;
using Image = System.Drawing.Image;
using Color = System.Drawing.Color;

namespace LicitEval
{
    public partial class LicitEval : Form
    {
        /// <summary>
        /// Rebuilds chart4 from scratch on every call, so clicking again after editing
        /// dataGridView4 replaces the chart instead of adding to it.
        /// </summary>
        private void GenerarGraficoTotalPuntos()
        {
            // Any exception while building the chart is caught here and shown to the user; nothing
            // is rethrown, so the caller always returns normally.
            try
            {
                panelGraficoTotalPuntos.Visible = true;
                chart4.Visible=true;
                chart4.Series.Clear(); // Limpiar series existentes
                // A String X value type makes each bidder name its own category on the axis
                // instead of being read as a number.
                Series series = new Series("Total Puntuación")
                {
                    ChartType = SeriesChartType.Column,
                    XValueType = ChartValueType.String,
                    YValueType = ChartValueType.Double
                };
                chart4.Series.Add(series);
                
                chart4.ChartAreas[0].AxisX.Interval = 1; // Mostrar todos los nombres en el eje X
                chart4.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.Transparent; // Eliminar líneas del grid eje X
                chart4.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.Transparent; // Eliminar líneas del grid eje Y

                // Establecer color de fondo del gráfico y del área del gráfico
                chart4.ChartAreas[0].BackColor = Color.FromArgb(216, 225, 250);
                chart4.BackColor = Color.FromArgb(216, 225, 250);

                // Añadir un borde al área del gráfico
                chart4.BorderlineDashStyle = ChartDashStyle.Solid;
                chart4.BorderlineWidth = 1;
                chart4.BorderlineColor = Color.FromArgb(173, 187, 238);

                // Agregar datos a la serie
                foreach (DataGridViewRow row in dataGridView4.Rows)
                {
                    // Rows with an empty Licitador or Total Puntuación cell are skipped, including
                    // the grid's blank new-row placeholder, so they get no bar.
                    if (row.Cells["Licitador"].Value != null && row.Cells["Total Puntuación"].Value != null)
                    {
                        string licitador = row.Cells["Licitador"].Value.ToString();
                        // The total is parsed under the current culture; text that does not parse
                        // is skipped silently, so that bidder simply has no column. With a
                        // comma-decimal culture "85,5" becomes 85.5 and is labelled "85.50"
                        // through LabelFormat.
                        if (double.TryParse(row.Cells["Total Puntuación"].Value.ToString(), out double totalPuntuacion))
                        {
                            series.Points.AddXY(licitador, totalPuntuacion);
                        }
                    }
                }
                // Configurar el estilo del gráfico
                series.IsValueShownAsLabel = true; // Mostrar los valores de puntuación encima de las barras
                series.LabelForeColor = Color.Black; // Opcional: Configurar el color de las etiquetas

                // Título para el gráfico
                chart4.Titles.Clear();
                // Titles are cleared first so the title added here is the only one, which is what
                // lets the next line style it through Titles[0].
                chart4.Titles.Add("Puntuaciones Totales Obtenidas por Licitador");
                chart4.Titles[0].Font = new Font("Arial", 12, FontStyle.Bold); // Opcional: Configurar el estilo del título

                // Configuración de paleta de colores
                series.Palette = ChartColorPalette.BrightPastel;

                // Configuración del formato de las etiquetas
                series.LabelFormat = "0.00"; // Formato para dos decimales

                // Ocultar la leyenda (opcional, si solo quieres una serie)
                chart4.Legends.Clear();
            }
            catch (Exception ex)
            {
                // Manejar cualquier excepción
                MessageBox.Show("Error al mostrar el gráfico. Deberá rellenar el campo licitador, o existen varios licitadores con el mismo nombre " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnGraficoTotales_Click(object sender, EventArgs e)
        {
            // The chart is only built on this click; it is not refreshed when dataGridView4
            // changes.
            GenerarGraficoTotalPuntos();
        }

        private void btnPdfTotales_Click(object sender, EventArgs e)
        {
            // Hands over the controls themselves rather than their values, so the PDF is built
            // from whatever the controls hold at the moment of the click.
            DataPdfTotales.GenerarPDF(pictureBoxEscudo, dataGridView4, chart4,tBoxExpediente, tBoxDescripcion, tBoxPBL, tBoxPuntosTotal, tBoxLicitadoresAdmitidos, tbPuntuacionMinima, tbPuntuacionMinima2, lblNumLicitadores, lblOfertaMasVentajosa, lblTextosFormulas, lblTextosTipoFormula, rBMenorMayor, rBMayorMayor, lblMediaTodasOfertas, lblMediaBajas, lblMediaPorcienBajas, lblMediaOfertasIncluidas, lblImporteBajaTemeraria, tBoxMensaje, lblOrganismo);
        }

        private void tBoxPuntosTotal_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Turns a typed dot into a comma, so a total typed with a dot is still read by the
            // comma-decimal parsing in the Leave handler.
            if (e.KeyChar == '.')
            {
                e.KeyChar = ',';
            }
        }

        private void tBoxPuntosTotal_Leave(object sender, EventArgs e)
        {
            // On leaving the box the text is reformatted with the number of decimals held in
            // decimales; text that does not parse is left as typed. Under a comma-decimal culture
            // with decimales = 2, "1234,5" becomes "1.234,50". The "N" format adds group
            // separators, and the parse accepts them, so leaving the box again gives the same
            // text.
            if (decimal.TryParse(tBoxPuntosTotal.Text, out decimal result))
            {
                tBoxPuntosTotal.Text = result.ToString("N" + decimales.ToString());
            }
        }

        private void btnFormulas_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the formula dialog is closed; setting Owner keeps the dialog
            // tied to this form and above it.
            FormulasForm formulasForm = new FormulasForm();
            formulasForm.Owner = this;
            formulasForm.ShowDialog();
        }

        /// <summary>
        /// The target box is chosen by which radio button is checked at the time of the call:
        /// tBoxFormula1 for rBMenorMayor, tBoxFormula2 for rBMayorMayor. With neither checked the
        /// formula is dropped and only a message is shown.
        /// </summary>
        public void SetFormula(string formula, bool isMenorMayor)
        {
            if (rBMenorMayor.Checked)
            {
                tBoxFormula1.Text = formula;
            }
            else if (rBMayorMayor.Checked)
            {
                tBoxFormula2.Text = formula;
            }
            else
            {
                MessageBox.Show("Debe seleccionar un tipo de fórmula");
            }
        }

        /// <summary>
        /// Averages only the Oferta cells that hold a value and parse under the current culture;
        /// empty and unparseable cells count neither in the sum nor in the divisor. For offers 100,
        /// 200 and "abc" the result is 300 / 2 = 150.
        /// </summary>
        private decimal ObtenerMediaOfertaPrecio()
        {
            decimal sumaOfertaPrecio = 0;
            int count = 0;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["Oferta"] != null && row.Cells["Oferta"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["Oferta"].Value.ToString(), out decimal oferta))
                    {
                        sumaOfertaPrecio += oferta;
                        count++;
                    }
                }
            }
            // With no parsed offer the mean is 0, which avoids a division by zero.
            return count > 0 ? sumaOfertaPrecio / count : 0;
        }

        private decimal ObtenerOfertaMasAltaPrecio()
        {
            // Starting at decimal.MinValue lets the first parsed offer replace it, even a negative
            // one; with no parsed offer the result is 0, so the sentinel never reaches a formula.
            decimal maxOfertaPrecio = decimal.MinValue;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["Oferta"] != null && row.Cells["Oferta"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["Oferta"].Value.ToString(), out decimal oferta))
                    {
                        if (oferta > maxOfertaPrecio)
                        {
                            maxOfertaPrecio = oferta;
                        }
                    }
                }
            }
            return maxOfertaPrecio != decimal.MinValue ? maxOfertaPrecio : 0;
        }

        private decimal ObtenerOfertaMasBajaPrecio()
        {
            // Starting at decimal.MaxValue lets the first parsed offer replace it; with no parsed
            // offer the result is 0, as for the bajas.
            decimal minOfertaPrecio = decimal.MaxValue;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["Oferta"] != null && row.Cells["Oferta"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["Oferta"].Value.ToString(), out decimal oferta))
                    {
                        if (oferta < minOfertaPrecio)
                        {
                            minOfertaPrecio = oferta;
                        }
                    }
                }
            }
            return minOfertaPrecio != decimal.MaxValue ? minOfertaPrecio : 0;
        }

        private decimal ObtenerMediaBajaPrecio()
        {
            decimal sumaBajaPrecio = 0;
            int count = 0;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["Baja"] != null && row.Cells["Baja"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["Baja"].Value.ToString(), out decimal baja))
                    {
                        sumaBajaPrecio += baja;
                        count++;
                    }
                }
            }
            return count > 0 ? sumaBajaPrecio / count : 0;
        }

        /// <summary>
        /// Same sentinel pattern as the offer maximum, on the Baja column: the first parsed baja
        /// replaces decimal.MinValue, and with none the result is 0.
        /// </summary>
        private decimal ObtenerBajaMasAltaPrecio()
        {
            decimal maxBajaPrecio = decimal.MinValue;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["Baja"] != null && row.Cells["Baja"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["Baja"].Value.ToString(), out decimal baja))
                    {
                        if (baja > maxBajaPrecio)
                        {
                            maxBajaPrecio = baja;
                        }
                    }
                }
            }
            return maxBajaPrecio != decimal.MinValue ? maxBajaPrecio : 0;
        }

        /// <summary>
        /// Mirror of the maximum: starts at decimal.MaxValue and falls back to 0 when no baja
        /// parses.
        /// </summary>
        private decimal ObtenerBajaMasBajaPrecio()
        {
            decimal minBajaPrecio = decimal.MaxValue;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["Baja"] != null && row.Cells["Baja"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["Baja"].Value.ToString(), out decimal baja))
                    {
                        if (baja < minBajaPrecio)
                        {
                            minBajaPrecio = baja;
                        }
                    }
                }
            }
            return minBajaPrecio != decimal.MaxValue ? minBajaPrecio : 0;
        }

        /// <summary>
        /// Averages the % Baja column with the same rules as the offer mean: unparseable cells are
        /// ignored, and 0 is returned when none parse.
        /// </summary>
        private decimal ObtenerMediaPorcentajeBajaPrecio()
        {
            decimal sumaPorcentajeBajaPrecio = 0;
            int count = 0;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["% Baja"] != null && row.Cells["% Baja"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["% Baja"].Value.ToString(), out decimal porcentajeBaja))
                    {
                        sumaPorcentajeBajaPrecio += porcentajeBaja;
                        count++;
                    }
                }
            }
            return count > 0 ? sumaPorcentajeBajaPrecio / count : 0;
        }

        /// <summary>
        /// Highest parsed % Baja, using the decimal.MinValue sentinel and a 0 fallback like the
        /// other maxima.
        /// </summary>
        private decimal ObtenerMaximoPorcentajeBajaPrecio()
        {
            decimal maxPorcentajeBajaPrecio = decimal.MinValue;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["% Baja"] != null && row.Cells["% Baja"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["% Baja"].Value.ToString(), out decimal porcentajeBaja))
                    {
                        if (porcentajeBaja > maxPorcentajeBajaPrecio)
                        {
                            maxPorcentajeBajaPrecio = porcentajeBaja;
                        }
                    }
                }
            }
            return maxPorcentajeBajaPrecio != decimal.MinValue ? maxPorcentajeBajaPrecio : 0;
        }

        /// <summary>
        /// Lowest parsed % Baja, using the decimal.MaxValue sentinel and a 0 fallback like the
        /// other minima.
        /// </summary>
        private decimal ObtenerMinimoPorcentajeBajaPrecio()
        {
            decimal minPorcentajeBajaPrecio = decimal.MaxValue;
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.Cells["% Baja"] != null && row.Cells["% Baja"].Value != null)
                {
                    if (decimal.TryParse(row.Cells["% Baja"].Value.ToString(), out decimal porcentajeBaja))
                    {
                        if (porcentajeBaja < minPorcentajeBajaPrecio)
                        {
                            minPorcentajeBajaPrecio = porcentajeBaja;
                        }
                    }
                }
            }
            return minPorcentajeBajaPrecio != decimal.MaxValue ? minPorcentajeBajaPrecio : 0;
        }

        /// <summary>
        /// Scores each row of dataGridView2 with the formula in tBoxFormula1. Its body matches
        /// CalcularPuntuacionFormulaUsuarioDirecta except for the source box, so a change to the
        /// markers or the cap belongs in both.
        /// </summary>
        private void CalcularPuntuacionFormulaUsuarioInversa()
        {
            string expresionFormula = PreprocesarFormula(tBoxFormula1.Text);

            // The aggregates are computed once, before the loop, so every row is scored against
            // the same mean, maximum and minimum.
            decimal valorMediaPrecio = ObtenerMediaOfertaPrecio();
            decimal valorMaxPrecio = ObtenerOfertaMasAltaPrecio();
            decimal valorMinPrecio = ObtenerOfertaMasBajaPrecio();
            decimal valorMediaBajaPrecio = ObtenerMediaBajaPrecio();
            decimal valorMaxBajaPrecio = ObtenerBajaMasAltaPrecio();
            decimal valorMinBajaPrecio = ObtenerBajaMasBajaPrecio();
            decimal valorMediaPorcentajeBajaPrecio = ObtenerMediaPorcentajeBajaPrecio();
            decimal valorMaxPorcentajeBajaPrecio = ObtenerMaximoPorcentajeBajaPrecio();
            decimal valorMinPorcentajeBajaPrecio = ObtenerMinimoPorcentajeBajaPrecio();
            // decimal.Parse throws on empty or non-numeric text in tBoxPuntosPrecio or tBoxPBL.
            // Because this happens before the loop, no row is scored in that case.
            decimal valorPuntosPrecio = decimal.Parse(tBoxPuntosPrecio.Text);
            decimal valorPBL = decimal.Parse(tBoxPBL.Text);

            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                // The placeholder row at the end of an editable grid is skipped so it gets no
                // Puntuación.
                if (row.IsNewRow) continue;

                decimal valorPrecio = 0;
                if (row.Cells["Oferta"] != null && row.Cells["Oferta"].Value != null)
                {
                    // TryParse sets valorPrecio to 0 when the text does not parse, so an
                    // unreadable offer is scored as an offer of 0.
                    decimal.TryParse(row.Cells["Oferta"].Value.ToString(), out valorPrecio);
                }

                decimal valorBajaPrecio = 0;
                if (row.Cells["Baja"] != null && row.Cells["Baja"].Value != null)
                {
                    decimal.TryParse(row.Cells["Baja"].Value.ToString(), out valorBajaPrecio);
                }

                decimal valorPorcentajeBajaPrecio = 0;
                if (row.Cells["% Baja"] != null && row.Cells["% Baja"].Value != null)
                {
                    decimal.TryParse(row.Cells["% Baja"].Value.ToString(), out valorPorcentajeBajaPrecio);
                }

                // decimal.ToString() follows the current culture and has no group separators;
                // swapping ',' for '.' gives the point NCalc reads as a decimal point. For
                // example, 1500,25 becomes "1500.25".
                string valorPrecioStr = valorPrecio.ToString().Replace(",", ".");
                string valorBajaPrecioStr = valorBajaPrecio.ToString().Replace(",", ".");
                string valorPorcentajeBajaPrecioStr = valorPorcentajeBajaPrecio.ToString().Replace(",", ".");

                // Every marker includes both brackets, so "[Valor]" cannot match inside
                // "[ValorBaja]" or "[Valor%Baja]", and "[Max]" cannot match inside "[BajaMax]".
                // The order of these replacements therefore does not change the result. Any other
                // bracketed text is left in the expression for NCalc.
                string expresionFinal = expresionFormula
                    .Replace("[Valor]", valorPrecioStr)
                    .Replace("[Media]", valorMediaPrecio.ToString().Replace(",", "."))
                    .Replace("[Max]", valorMaxPrecio.ToString().Replace(",", "."))
                    .Replace("[Min]", valorMinPrecio.ToString().Replace(",", "."))
                    .Replace("[ValorBaja]", valorBajaPrecioStr)
                    .Replace("[BajaMedia]", valorMediaBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[BajaMax]", valorMaxBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[BajaMin]", valorMinBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Valor%Baja]", valorPorcentajeBajaPrecioStr)
                    .Replace("[Baja%Media]", valorMediaPorcentajeBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Baja%Max]", valorMaxPorcentajeBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Baja%Min]", valorMinPorcentajeBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Puntos]", valorPuntosPrecio.ToString().Replace(",", "."))
                    .Replace("[PBL]", valorPBL.ToString().Replace(",", "."));

                // A formula that fails to evaluate gives 0 for this row, and EvaluarFormula shows
                // one error box for each such row.
                decimal puntuacion = EvaluarFormula(expresionFinal);
                // The score is capped at the price points but has no lower bound. With 30 points,
                // a result of 32.4 is stored as 30, while a result of −5 stays −5.
                puntuacion = Math.Min(puntuacion, valorPuntosPrecio);

                // The score is written only when the grid has a Puntuación column; otherwise the
                // value is computed and discarded.
                if (row.Cells["Puntuación"] != null)
                {
                    row.Cells["Puntuación"].Value = puntuacion;
                }
            }
        }

        /// <summary>
        /// Scores each row of dataGridView2 with the formula in tBoxFormula2, using the same
        /// markers, aggregates and per-row parsing as CalcularPuntuacionFormulaUsuarioInversa.
        /// </summary>
        private void CalcularPuntuacionFormulaUsuarioDirecta()
        {
            // Only the operator signs are replaced here; the markers are filled for each row
            // inside the loop.
            string expresionFormula = PreprocesarFormula(tBoxFormula2.Text);

            decimal valorMediaPrecio = ObtenerMediaOfertaPrecio();
            decimal valorMaxPrecio = ObtenerOfertaMasAltaPrecio();
            decimal valorMinPrecio = ObtenerOfertaMasBajaPrecio();
            decimal valorMediaBajaPrecio = ObtenerMediaBajaPrecio();
            decimal valorMaxBajaPrecio = ObtenerBajaMasAltaPrecio();
            decimal valorMinBajaPrecio = ObtenerBajaMasBajaPrecio();
            decimal valorMediaPorcentajeBajaPrecio = ObtenerMediaPorcentajeBajaPrecio();
            decimal valorMaxPorcentajeBajaPrecio = ObtenerMaximoPorcentajeBajaPrecio();
            decimal valorMinPorcentajeBajaPrecio = ObtenerMinimoPorcentajeBajaPrecio();
            // As in the inverse method, a non-numeric points or PBL box throws here before any row
            // is touched.
            decimal valorPuntosPrecio = decimal.Parse(tBoxPuntosPrecio.Text);
            decimal valorPBL = decimal.Parse(tBoxPBL.Text);

            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                if (row.IsNewRow) continue;

                decimal valorPrecio = 0;
                if (row.Cells["Oferta"] != null && row.Cells["Oferta"].Value != null)
                {
                    decimal.TryParse(row.Cells["Oferta"].Value.ToString(), out valorPrecio);
                }

                decimal valorBajaPrecio = 0;
                if (row.Cells["Baja"] != null && row.Cells["Baja"].Value != null)
                {
                    decimal.TryParse(row.Cells["Baja"].Value.ToString(), out valorBajaPrecio);
                }

                decimal valorPorcentajeBajaPrecio = 0;
                if (row.Cells["% Baja"] != null && row.Cells["% Baja"].Value != null)
                {
                    decimal.TryParse(row.Cells["% Baja"].Value.ToString(), out valorPorcentajeBajaPrecio);
                }

                string valorPrecioStr = valorPrecio.ToString().Replace(",", ".");
                string valorBajaPrecioStr = valorBajaPrecio.ToString().Replace(",", ".");
                string valorPorcentajeBajaPrecioStr = valorPorcentajeBajaPrecio.ToString().Replace(",", ".");

                string expresionFinal = expresionFormula
                    .Replace("[Valor]", valorPrecioStr)
                    .Replace("[Media]", valorMediaPrecio.ToString().Replace(",", "."))
                    .Replace("[Max]", valorMaxPrecio.ToString().Replace(",", "."))
                    .Replace("[Min]", valorMinPrecio.ToString().Replace(",", "."))
                    .Replace("[ValorBaja]", valorBajaPrecioStr)
                    .Replace("[BajaMedia]", valorMediaBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[BajaMax]", valorMaxBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[BajaMin]", valorMinBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Valor%Baja]", valorPorcentajeBajaPrecioStr)
                    .Replace("[Baja%Media]", valorMediaPorcentajeBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Baja%Max]", valorMaxPorcentajeBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Baja%Min]", valorMinPorcentajeBajaPrecio.ToString().Replace(",", "."))
                    .Replace("[Puntos]", valorPuntosPrecio.ToString().Replace(",", "."))
                    .Replace("[PBL]", valorPBL.ToString().Replace(",", "."));
                decimal puntuacion = EvaluarFormula(expresionFinal);
                // Same cap as in the inverse method: no row scores above the price points, and
                // negative results are kept.
                puntuacion = Math.Min(puntuacion, valorPuntosPrecio);
                if (row.Cells["Puntuación"] != null)
                {
                    row.Cells["Puntuación"].Value = puntuacion;
                }
            }

        }

        /// <summary>
        /// Cambia los signos que insertan los botones de FormulasForm (× ÷ −) por los que lee
        /// NCalc. Los [marcadores] los sustituye quien llama.
        /// </summary>
        private string PreprocesarFormula(string formula)
        {
            // For example, "[Puntos] × [Min] ÷ [Valor]" becomes "[Puntos] * [Min] / [Valor]"; any
            // text without these three signs is returned unchanged.
            return formula.Replace("×", "*").Replace("÷", "/").Replace("−", "-");
        }

        /// <summary>
        /// Evalúa la expresión con NCalc. Una expresión que no se puede evaluar muestra el error y
        /// da 0.
        /// </summary>
        private decimal EvaluarFormula(string expresion)
        {
            try
            {
                // Evaluate returns an object of whatever type NCalc produced, such as an integer
                // or a double. Convert.ToDecimal turns it into a decimal, and a value it cannot
                // convert also ends in the catch below.
                return Convert.ToDecimal(new Expression(expresion).Evaluate());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al evaluar la fórmula: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returning 0 lets the calling loop go on with the next row instead of stopping at
                // the first bad expression.
                return 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created components; they are disposed only on an
            // explicit Dispose, not from a finalizer, before the base Form releases its own
            // resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
