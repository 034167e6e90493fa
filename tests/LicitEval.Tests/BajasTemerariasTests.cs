/*
 * Drives the first tab end to end. Each test opens a fresh main window, fills the bidder grid
 * through Ayuda and sets the method controls. It then presses Calcular, Ordenar, Gráfico or PDF
 * and checks the labels, the flag column of the grid's DataTable, the chart series or the written
 * PDF. Calcular is wrapped in ConDialogos so that a notice it raises is closed instead of blocking
 * the test. Expected amounts are formatted with the window's own decimals setting, so they match
 * the labels whatever that setting is.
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
    /// <summary>Pestaña 1: detección de ofertas anormalmente bajas, orden, gráfico e informe.</summary>
    public class BajasTemerariasTests
    {
        /// <summary>
        /// Reads the Oferta Temeraria column from the DataTable behind dataGridView1, in table row
        /// order, giving one string per bidder.
        /// </summary>
        private static string[] Temerarias(global::LicitEval.LicitEval v) =>
            ((DataTable)Rejilla(v, "dataGridView1").DataSource).Rows.Cast<DataRow>().Select(r => r["Oferta Temeraria"].ToString()).ToArray();

        /// <summary>
        /// Formats an expected amount with the N format and the window's decimales count in the
        /// current culture, so it compares with label text character for character.
        /// </summary>
        private static string Importe(global::LicitEval.LicitEval v, decimal valor) => valor.ToString("N" + v.decimales);

        /// <summary>incluidas &lt; 0: la media de ofertas incluidas no se calcula ("----").</summary>
        [Theory]
        [InlineData("100000", new double[] { 74000 }, new[] { "Sí" }, 75000, -1, "1.")]
        [InlineData("100000", new double[] { 100000, 79000 }, new[] { "No", "Sí" }, 80000, -1, "2.")]
        [InlineData("100", new double[] { 80, 90, 120 }, new[] { "No", "No", "No" }, 76.5, 85, "3.")]
        [InlineData("100", new double[] { 100, 98, 90, 80, 60 }, new[] { "No", "No", "No", "No", "Sí" }, 69, 76.67, "4.")]
        public void Art85SegunNumeroDeLicitadores(string pbl, double[] ofertas, string[] esperadas, double umbral, double incluidas, string regla)
        {
            using (var v = NuevaVentana())
            {
                // The four data rows cover one, two, three and five bidders. The message must
                // start with the rule number for that count, and only the three- and five-bidder
                // cases expect a mean of included offers.
                Licitadores(v, pbl, ofertas.Select(o => (decimal)o).ToArray());
                // Any notices Calcular raises are closed so the assertions can run.
                ConDialogos(() => Pulsar(v, "btnCalcular"));

                Assert.Equal(ofertas.Length.ToString(), Ctl<Label>(v, "lblNumLicitadores").Text);
                Assert.Equal(esperadas, Temerarias(v));
                // For example, a single offer of 74000 on a base of 100000 expects a threshold of
                // 75000, and being below it the offer is flagged.
                Assert.Equal(Importe(v, (decimal)umbral), Ctl<Label>(v, "lblImporteBajaTemeraria").Text);
                Assert.Equal(incluidas < 0 ? "----" : Importe(v, (decimal)incluidas), Ctl<Label>(v, "lblMediaOfertasIncluidas").Text);
                Assert.StartsWith(regla, Ctl<TextBox>(v, "tBoxMensaje").Text);
            }
        }

        [Fact]
        public void PorcentajeMaximoDeBajaSobreElPbl()
        {
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100000", 85000, 79000, 90000, 70000);
                // The percentage method is chosen by its radio button and given 20 before
                // calculating.
                Ctl<RadioButton>(v, "rBBajasPorcienMax").Checked = true;
                Ctl<TextBox>(v, "tBoxBajasPorcienMax").Text = "20";
                ConDialogos(() => Pulsar(v, "btnCalcular"));

                // 100000 less 20 % gives 80000. The offers 79000 and 70000 are below it, so the
                // second and fourth rows are flagged and the threshold label shows 80000.
                Assert.Equal(new[] { "No", "Sí", "No", "Sí" }, Temerarias(v));
                Assert.Equal(Importe(v, 80000), Ctl<Label>(v, "lblImporteBajaTemeraria").Text);
                Assert.Contains("20 %", Ctl<TextBox>(v, "tBoxMensaje").Text);
                // Row 1, the flagged 79000 offer, must also be marked as not admitted under this
                // method.
                Assert.False((bool)((DataTable)Rejilla(v, "dataGridView1").DataSource).Rows[1]["Admitido"]);
            }
        }

        [Fact]
        public void DiferenciaSobreLaMedia()
        {
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100", 100, 90, 80, 50);
                Ctl<RadioButton>(v, "rBDiferenciaSobreMedia").Checked = true;
                Ctl<TextBox>(v, "tBoxDiferenciaSobreMedia").Text = "20";
                ConDialogos(() => Pulsar(v, "btnCalcular"));

                // The mean of 100, 90, 80 and 50 is 80, and 20 % below it is 64, so only the offer
                // of 50 is flagged.
                Assert.Equal(new[] { "No", "No", "No", "Sí" }, Temerarias(v));
                Assert.Equal(Importe(v, 80), Ctl<Label>(v, "lblMediaTodasOfertas").Text);
                Assert.Equal(Importe(v, 64), Ctl<Label>(v, "lblImporteBajaTemeraria").Text);
                Assert.Contains("media", Ctl<TextBox>(v, "tBoxMensaje").Text);
            }
        }

        [Fact]
        public void PorcentajeVacioAvisaYNoMarcaNada()
        {
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100000", 85000, 70000);
                // The flags are captured before Calcular to prove that a missing percentage leaves
                // them untouched.
                var antes = Temerarias(v);
                Ctl<RadioButton>(v, "rBBajasPorcienMax").Checked = true;
                // The percentage box is left empty on purpose, and one of the captured dialog
                // texts must mention the percentage.
                var textos = ConDialogos(() => Pulsar(v, "btnCalcular"));

                Assert.Contains(textos, t => t.Contains("porcentaje"));
                Assert.Equal(antes, Temerarias(v));
            }
        }

        [Fact]
        public void PblCeroSePideSinDividir()
        {
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100000", 80000, 90000);
                Ctl<TextBox>(v, "tBoxPBL").Text = "0";
                // The base is set to zero after the bidders are written. Calcular and a newly
                // typed row then run inside one ConDialogos, so every notice either raises must be
                // the request for the base price.
                var textos = ConDialogos(() =>
                {
                    Pulsar(v, "btnCalcular");
                    EscribirFila(Rejilla(v, "dataGridView1"), "3", "B3", "Licitador 3", "95000");
                });

                Assert.NotEmpty(textos);
                // Assert.All requires each captured dialog, not just one, to carry that request.
                Assert.All(textos, t => Assert.Contains("Introduce el Precio Base de Licitación", t));
            }
        }

        [Fact]
        public void LicitadorSinAdmitidoNoSeTraspasaNiImpideOrdenar()
        {
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100000", 90000, 80000);
                // Un tercero escrito sin oferta: su casilla Admitido queda vacía.
                EscribirFila(Rejilla(v, "dataGridView1"), "3", "B3", "Licitador 3");
                // Ordering and all three transfers run inside an empty-dialog check, so the row
                // without an offer must not raise any notice.
                Assert.Empty(ConDialogos(() =>
                {
                    Pulsar(v, "btnOrdenar");
                    Pulsar(v, "btnTrasferirDatos");
                    Pulsar(v, "btnTrasferirDatos2");
                    Pulsar(v, "btnTrasferirDatos3");
                }));

                var tabla = (DataTable)Rejilla(v, "dataGridView1").DataSource;
                // After Ordenar the offers are ascending, and the row with no offer (DBNull) comes
                // last.
                Assert.Equal(new object[] { 80000m, 90000m, System.DBNull.Value }, tabla.Rows.Cast<DataRow>().Select(r => r["Oferta"]));
                foreach (string rejilla in new[] { "dataGridView2", "dataGridView3", "dataGridView4" })
                {
                    // Each target grid must receive only bidders 1 and 2. The numbers are sorted
                    // so the check ignores the order in which the transfer writes them.
                    Assert.Equal(new[] { "1", "2" }, ((DataTable)Rejilla(v, rejilla).DataSource).Rows.Cast<DataRow>().Select(r => r["Nº"].ToString()).OrderBy(n => n));
                }
            }
        }

        [Fact]
        public void OrdenarPoneAdmitidosPrimeroYLuegoPorOferta()
        {
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100", 90, 80, 85);
                var tabla = (DataTable)Rejilla(v, "dataGridView1").DataSource;
                // Bidder 2 (offer 80) is marked not admitted, so Ordenar must put the admitted 85
                // and 90 first in ascending order and the 80 last.
                tabla.Rows[1]["Admitido"] = false;
                Pulsar(v, "btnOrdenar");

                Assert.Equal(new[] { 85m, 90m, 80m }, tabla.Rows.Cast<DataRow>().Select(r => (decimal)r["Oferta"]));
            }
        }

        [Fact]
        public void GraficoUnaColumnaPorLicitadorConSuBaja()
        {
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100000", 80000, 90000);
                ConDialogos(() => Pulsar(v, "btnCalcular"));
                Pulsar(v, "btnGrafico");

                var puntos = Ctl<Chart>(v, "chart1").Series[0].Points;
                Assert.Equal(new[] { "Licitador 1", "Licitador 2" }, puntos.Select(p => p.XLabel));
                // Each point's Y value is the drop from the base: 100000 minus 80000 gives 20000,
                // and minus 90000 gives 10000.
                Assert.Equal(new[] { 20000.0, 10000.0 }, puntos.Select(p => p.YValue));
            }
        }

        [Theory]
        [InlineData(3, 1)]
        [InlineData(23, 2)]
        public void InformePdfUnaPaginaHasta23Filas(int licitadores, int paginas)
        {
            string ruta = TempArchivo(".pdf");
            using (var v = NuevaVentana())
            {
                // Offers rise by 100 from 80000 (80000, 80100, 80200 for three bidders), so none
                // repeat.
                Licitadores(v, "100000", Enumerable.Range(0, licitadores).Select(i => 80000m + i * 100).ToArray());
                ConDialogos(() => Pulsar(v, "btnCalcular"));
                Pulsar(v, "btnGrafico");
                // The save dialog is answered with a temporary path through Archivo. The PDF is
                // then reopened with PdfSharp in import mode only to count its pages.
                ConDialogos(() => Pulsar(v, "btnPdf"), Archivo(ruta));

                using (var pdf = PdfReader.Open(ruta, PdfDocumentOpenMode.Import))
                {
                    // Three bidders must fit on one page, and twenty-three must run onto a second.
                    Assert.Equal(paginas, pdf.PageCount);
                }
            }
            // The file is deleted once the reader has been disposed.
            File.Delete(ruta);
        }
    }
}
