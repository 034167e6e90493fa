/*
 * Drives the main window's second tab through its own controls to check price scoring under every
 * formula, the user-built formula, sorting, the chart and the PDF report. VentanaConPestana2 fills
 * bidders, runs the first-tab calculation, transfers the result and sets 60 points, so every test
 * starts from the same second-tab state. Calcular then picks the direction, formula and minimum
 * and presses the score button, and Puntos reads one bidder's score back from the second grid.
 * Dialogs raised along the way are caught by ConDialogos, whose returned texts let tests assert on
 * messages.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using PdfSharp.Pdf.IO;
using Xunit;
using static LicitEval.Tests.Ayuda;

namespace LicitEval.Tests
{
    /// <summary>Pestaña 2: puntos del precio con cada fórmula, fórmula de usuario, orden, gráfico e informe.</summary>
    public class PuntuacionPrecioTests
    {
        /// <summary>Licitadores calculados en la pestaña 1 y traspasados a la pestaña 2.</summary>
        private static global::LicitEval.LicitEval VentanaConPestana2(string pbl, params decimal[] ofertas)
        {
            // The first-tab calculation has to run before the transfer, because the second grid is
            // fed from that calculation's result.
            var v = NuevaVentana();
            Licitadores(v, pbl, ofertas);
            // Any message box this calculation raises is handled here, so the test does not stop
            // waiting for a click.
            ConDialogos(() => Pulsar(v, "btnCalcular"));
            Pulsar(v, "btnTrasferirDatos");
            // The maximum price score is fixed at 60 here, so every expected value below is a
            // share of 60.
            Ctl<TextBox>(v, "tBoxPuntosPrecio").Text = "60";
            return v;
        }

        /// <summary>
        /// Reads the Puntuación cell from the row of the given bidder in the second grid and turns
        /// it into a decimal.
        /// </summary>
        private static decimal Puntos(global::LicitEval.LicitEval v, int numero) => Decimal(Fila(Rejilla(v, "dataGridView2"), numero)["Puntuación"]);

        /// <summary>
        /// When menorMayor is true, the radio button, formula combo and minimum box for
        /// lower-is-better are used; when false, their higher-is-better twins are used. The same
        /// minimum box also takes K for the K formula.
        /// </summary>
        private static void Calcular(global::LicitEval.LicitEval v, bool menorMayor, string formula, string minimo)
        {
            Ctl<RadioButton>(v, menorMayor ? "rBMenorMayor" : "rBMayorMayor").Checked = true;
            Ctl<ComboBox>(v, menorMayor ? "comboBoxInversa" : "comboBoxDirecta").SelectedItem = formula;
            Ctl<TextBox>(v, menorMayor ? "tbPuntuacionMinima" : "tbPuntuacionMinima2").Text = minimo;
            ConDialogos(() => Pulsar(v, "btnCalcularPuntos"));
        }

        /// <summary>
        /// The regla de tres row matches 60 × 80000 / 90000 = 53.33, the value the user-formula
        /// test below rebuilds by hand. The mínima al tipo row matches 60 × (100000 − 90000) /
        /// (100000 − 80000) = 30. With a minimum of 10, the mínima determinada row matches 10 + 50
        /// × 10000 / 20000 = 35.
        /// </summary>
        [Theory]
        [InlineData("Proporcional regla de tres simple", "", 53.33)]
        [InlineData("Proporcional puntuación mínima al tipo", "", 30)]
        [InlineData("Proporcional puntuación mínima determinada", "10", 35)]
        [InlineData("Proporcional reparto puntos", "", 20)]
        [InlineData("Proporcional puntuación mínima 0 puntos", "", 0)]
        [InlineData("Proporcional determinada por valor K", "5", 30)]
        public void FormulasInversas(string formula, string minimo, double esperado)
        {
            // PBL 100.000, ofertas 80.000 y 90.000, 60 puntos: se mira la segunda.
            using (var v = VentanaConPestana2("100000", 80000, 90000))
            {
                Calcular(v, true, formula, minimo);
                Assert.Equal((decimal)esperado, Puntos(v, 2));
                // Both bids are still admitted after the transfer, so no bidder is dropped before
                // scoring.
                Assert.Equal("2", Ctl<TextBox>(v, "tBoxLicitadoresAdmitidos").Text);
            }
        }

        /// <summary>
        /// In the higher-is-better case, 150 is the best bid and scores the full 60. For the bid of
        /// 120, 60 × 120 / 150 = 48, and 60 × (120 − 100) / (150 − 100) = 24; with a minimum of 10,
        /// 10 + 50 × 20 / 50 = 30.
        /// </summary>
        [Theory]
        [InlineData("Proporcional regla de tres simple", "", 48)]
        [InlineData("Proporcional puntuación mínima al tipo", "", 24)]
        [InlineData("Proporcional puntuación mínima determinada", "10", 30)]
        public void FormulasDirectas(string formula, string minimo, double esperado)
        {
            // PBL 100, ofertas 120 y 150, 60 puntos: se mira la de 120.
            using (var v = VentanaConPestana2("100", 120, 150))
            {
                Calcular(v, false, formula, minimo);
                Assert.Equal((decimal)esperado, Puntos(v, 1));
                Assert.Equal(60m, Puntos(v, 2));
            }
        }

        /// <summary>Casos en que el divisor de la fórmula sería cero.</summary>
        [Theory]
        [InlineData(true, new double[] { 100, 100 }, "Proporcional reparto puntos", "", 0, 0)]
        [InlineData(false, new double[] { 90, 100 }, "Proporcional puntuación mínima al tipo", "", 60, 60)]
        [InlineData(false, new double[] { 90, 100 }, "Proporcional puntuación mínima determinada", "10", 10, 10)]
        public void FormulasSinDivisor(bool menorMayor, double[] ofertas, string formula, string minimo, double esperado1, double esperado2)
        {
            // Each InlineData row passes its bids as doubles, because decimal arrays cannot be
            // attribute arguments, so they are converted here.
            using (var v = VentanaConPestana2("100", ofertas.Select(o => (decimal)o).ToArray()))
            {
                // With two equal bids of 100 the spread is zero, and reparto gives both 0. With
                // higher-is-better and a best bid of 100 equal to the PBL, both bids get the full
                // 60, or the minimum of 10.
                Calcular(v, menorMayor, formula, minimo);
                Assert.Equal(new[] { (decimal)esperado1, (decimal)esperado2 }, new[] { Puntos(v, 1), Puntos(v, 2) });
            }
        }

        [Fact]
        public void KOPblCeroSeAvisan()
        {
            using (var v = VentanaConPestana2("100000", 80000, 90000))
            {
                // A K of 0 must raise the warning about PBL, maximum score and K.
                Ctl<RadioButton>(v, "rBMenorMayor").Checked = true;
                Ctl<ComboBox>(v, "comboBoxInversa").SelectedItem = "Proporcional determinada por valor K";
                Ctl<TextBox>(v, "tbPuntuacionMinima").Text = "0";
                Assert.Contains(ConDialogos(() => Pulsar(v, "btnCalcularPuntos")), t => t.Contains("Introduce valores válidos en PBL, Puntuación Máxima y K"));

                // The formula is switched away from K before PBL is set to 0, so the second
                // warning can only come from the PBL check.
                Ctl<ComboBox>(v, "comboBoxInversa").SelectedItem = "Proporcional regla de tres simple";
                Ctl<TextBox>(v, "tBoxPBL").Text = "0";
                Assert.Contains(ConDialogos(() => Pulsar(v, "btnCalcularPuntos")), t => t.Contains("Introduce el Precio Base de Licitación"));
            }
        }

        [Fact]
        public void OfertaMasVentajosaSinRedondearConCeroDecimales()
        {
            // The best bid, 18.6, is shown as 19 when decimales is 0, yet the score uses the
            // unrounded value: 60 × 18.6 / 20 = 55.8.
            using (var v = VentanaConPestana2("100", 18.6m, 20))
            {
                v.decimales = 0;
                Calcular(v, true, "Proporcional regla de tres simple", "");
                Assert.Equal("19", Ctl<Label>(v, "lblOfertaMasVentajosa").Text);
                Assert.Equal(55.8m, Puntos(v, 2));
            }
        }

        [Fact]
        public void FormulaDeUsuarioDesdeFormulasForm()
        {
            using (var v = VentanaConPestana2("100000", 80000, 90000))
            {
                Ctl<RadioButton>(v, "rBMenorMayor").Checked = true;
                // The formula is built by pressing the dialog's token buttons in order, and
                // Aceptar copies the text into tBoxFormula1.
                ConDialogos(() => Pulsar(v, "btnFormulas"), dialogo =>
                {
                    foreach (string boton in new[] { "[Puntos]", "×", "[Min]", "÷", "[Valor]" })
                    {
                        Todos(dialogo).OfType<Button>().First(b => b.Text == boton).PerformClick();
                    }
                    Boton("Aceptar")(dialogo);
                });
                Assert.Equal("[Puntos]×[Min]÷[Valor]", Ctl<TextBox>(v, "tBoxFormula1").Text);

                // With [Min] as the best bid, bidder 1 gets 60 × 80000 / 80000 = 60, and bidder 2
                // gets 60 × 80000 / 90000 = 53.33.
                Calcular(v, true, "Fórmula proporcionada por usuario", "");
                Assert.Equal(60m, Puntos(v, 1));
                Assert.Equal(53.33m, Puntos(v, 2));
                Assert.Equal(Ctl<RadioButton>(v, "rBMenorMayor").Text, Ctl<Label>(v, "lblTextosTipoFormula").Text);
                Assert.Contains("[Puntos]×[Min]÷[Valor]", Ctl<Label>(v, "lblTextosFormulas").Text);
            }
        }

        [Fact]
        public void FormulaDeUsuarioQueNoSeEvaluaDaMensajeYCero()
        {
            using (var v = VentanaConPestana2("100000", 80000, 90000))
            {
                // The formula text is written straight into the box with two operators in a row,
                // without going through the dialog.
                Ctl<TextBox>(v, "tBoxFormula1").Text = "[Puntos] × × [Valor]";
                Ctl<RadioButton>(v, "rBMenorMayor").Checked = true;
                Ctl<ComboBox>(v, "comboBoxInversa").SelectedItem = "Fórmula proporcionada por usuario";
                var textos = ConDialogos(() => Pulsar(v, "btnCalcularPuntos"));

                Assert.Contains(textos, t => t.Contains("Error al evaluar la fórmula"));
                // When the formula cannot be evaluated, an error message is shown and the score is
                // left at 0 instead of stopping the run.
                Assert.Equal(0m, Puntos(v, 1));
            }
        }

        [Fact]
        public void EtiquetasDeTipologiaYFormula()
        {
            using (var v = VentanaConPestana2("100000", 80000, 90000))
            {
                Calcular(v, false, "Proporcional puntuación mínima al tipo", "");
                // The type label copies the text of the chosen radio button, and the formula label
                // holds both the formula name and its expression.
                Assert.Equal(Ctl<RadioButton>(v, "rBMayorMayor").Text, Ctl<Label>(v, "lblTextosTipoFormula").Text);
                Assert.Contains("Proporcional puntuación mínima al tipo", Ctl<Label>(v, "lblTextosFormulas").Text);
                Assert.Contains("(Oferta − PBL)", Ctl<Label>(v, "lblTextosFormulas").Text);
            }
        }

        [Fact]
        public void OrdenarGraficoEInforme()
        {
            string ruta = TempArchivo(".pdf");
            // The bids are given in reverse order so that bidder 2 is the best one, and sorting by
            // points then has to move it above bidder 1.
            using (var v = VentanaConPestana2("100000", 90000, 80000))
            {
                Calcular(v, true, "Proporcional regla de tres simple", "");
                Pulsar(v, "btnOrdenarPorPuntos");
                var tabla = (DataTable)Rejilla(v, "dataGridView2").DataSource;
                Assert.Equal(new[] { "2", "1" }, tabla.Rows.Cast<DataRow>().Select(r => r["Nº"].ToString()));

                Pulsar(v, "btnGraficoPuntos");
                var puntos = Ctl<Chart>(v, "chart2").Series[0].Points;
                // YValue is a double, so it is rounded to two places before being compared with
                // 53.33.
                Assert.Equal(new[] { 60.0, 53.33 }, puntos.Select(p => System.Math.Round(p.YValue, 2)));

                // The save dialog is answered with the temporary path, and the file is then opened
                // again to check that the report fits on one page.
                ConDialogos(() => Pulsar(v, "btnPdfPuntos"), Archivo(ruta));
                using (var pdf = PdfReader.Open(ruta, PdfDocumentOpenMode.Import))
                {
                    Assert.Equal(1, pdf.PageCount);
                }
            }
            // The PDF is deleted only after the window has been disposed.
            File.Delete(ruta);
        }
    }
}
