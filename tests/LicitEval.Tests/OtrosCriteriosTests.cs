/*
 * Covers tabs 3 and 4. ConCriterios fills three bidders, runs Calcular, defines one automatic and
 * one value-judgement criterion in the criteria dialog, and transfers to tab 3. Tests then write
 * values into dataGridView3 cells, press the scoring, totals, order and PDF buttons, and save or
 * load the XML file. The per-criterion columns are expected to carry the criterion's number, such
 * as Valor CAF 1 and Puntuación JV 2. PuntuarYComprobar and Totales hold the shared expected
 * scores, so any test that reuses Totales must write the same three values.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PdfSharp.Pdf.IO;
using Xunit;
using static LicitEval.Tests.Ayuda;

namespace LicitEval.Tests
{
    /// <summary>Pestañas 3 y 4: criterios, puntos CAF y JV, totales, orden, informes y archivo.</summary>
    public class OtrosCriteriosTests
    {
        /// <summary>
        /// Tres licitadores admitidos; los criterios se definen en CriteriosForm: uno automático
        /// "[Puntos] * [Valor] / [Max]" de 20 puntos y uno de juicio de valor de 10.
        /// </summary>
        private static global::LicitEval.LicitEval VentanaConCriterios() => ConCriterios(NuevaVentana());

        /// <summary>
        /// Takes an existing window so that one test can run it twice on the same window. Each
        /// dialog row gives number, type, name, points and formula, and Aceptar must accept them
        /// before the transfer to tab 3.
        /// </summary>
        private static global::LicitEval.LicitEval ConCriterios(global::LicitEval.LicitEval v)
        {
            Licitadores(v, "100000", 80000, 90000, 95000);
            ConDialogos(() => Pulsar(v, "btnCalcular"));
            ConDialogos(() => Pulsar(v, "btnCriterios"), dialogo =>
            {
                var rejilla = (DataGridView)Todos(dialogo).First(c => c.Name == "dataGridViewCriterios");
                rejilla.Rows.Add(1, "Automático", "Plazo de ejecución", "20", "[Puntos] * [Valor] / [Max]");
                rejilla.Rows.Add(2, "Juicio de valor", "Memoria técnica", "10", "");
                Boton("Aceptar")(dialogo);
            });
            ConDialogos(() => Pulsar(v, "btnTrasferirDatos2"));
            return v;
        }

        private static void Escribir(global::LicitEval.LicitEval v, int fila, string columna, object valor)
        {
            // Sets the cell's Value directly instead of typing through an editing control. The
            // column is looked up by name.
            Rejilla(v, "dataGridView3").Rows[fila].Cells[columna].Value = valor;
        }

        /// <summary>Escribe los valores de la pestaña 3, calcula y comprueba los puntos CAF y los totales.</summary>
        private static void PuntuarYComprobar(global::LicitEval.LicitEval v)
        {
            var rejilla = Rejilla(v, "dataGridView3");
            // With the formula [Puntos] * [Valor] / [Max] and 20 points, the largest value 10
            // scores 20, 5 scores 10, and 2,5 scores 5. The 2,5 is written with a decimal comma.
            Escribir(v, 0, "Valor CAF 1", "5");
            Escribir(v, 1, "Valor CAF 1", "10");
            Escribir(v, 2, "Valor CAF 1", "2,5");
            // Only bidder 1 gets a value-judgement mark, so the JV totals are expected to be 7, 0
            // and 0.
            Escribir(v, 0, "Puntuación JV 2", "7");
            // Scoring valid values must raise no notice at all.
            Assert.Empty(ConDialogos(() => Pulsar(v, "btnCalcularPuntuacion")));
            Totales(rejilla);
        }

        private static void Totales(DataGridView rejilla)
        {
            // Decimal rounds to two places before comparing. Total CAF equals Puntuación CAF 1
            // because there is only one automatic criterion.
            Assert.Equal(new[] { 10m, 20m, 5m }, rejilla.Rows.Cast<DataGridViewRow>().Select(r => Decimal(r.Cells["Puntuación CAF 1"].Value)));
            Assert.Equal(new[] { 10m, 20m, 5m }, rejilla.Rows.Cast<DataGridViewRow>().Select(r => Decimal(r.Cells["Total CAF"].Value)));
            Assert.Equal(new[] { 7m, 0m, 0m }, rejilla.Rows.Cast<DataGridViewRow>().Select(r => Decimal(r.Cells["Total JV"].Value)));
        }

        [Fact]
        public void PuntosCafYTotalesPorLicitador()
        {
            using (var v = VentanaConCriterios())
            {
                var rejilla = Rejilla(v, "dataGridView3");
                Assert.True(rejilla.Columns.Contains("Valor CAF 1") && rejilla.Columns.Contains("Puntuación JV 2"));
                // The side panel must list both criteria.
                Assert.Equal(2, Rejilla(v, "dataGridPanelCriterios").Rows.Count);
                PuntuarYComprobar(v);
            }
        }

        /// <summary>Lleva la celda actual por la fila 0 hasta la última columna, como el tabulador.</summary>
        private static void HastaLaUltimaColumna(DataGridView rejilla)
        {
            // Setting CurrentCell on each column in turn scrolls the grid across to its last
            // column, which is the state the later Nuevo and load steps start from.
            foreach (DataGridViewColumn columna in rejilla.Columns)
            {
                rejilla.CurrentCell = rejilla.Rows[0].Cells[columna.Index];
            }
        }

        [Fact]
        public void NuevoYLosMismosCriteriosDejanLasColumnasFijas()
        {
            // Archivo guardado con la pestaña 3 vacía: tres licitadores y Calcular.
            string ruta = TempArchivo(".xml");
            using (var v = NuevaVentana())
            {
                Licitadores(v, "100000", 80000, 90000, 95000);
                ConDialogos(() => Pulsar(v, "btnCalcular"));
                // Saves a file in which tab 3 has no criteria yet, to be loaded later over a
                // window that has them.
                ConDialogos(() => v.GuardarDatosEnXML(ruta));
            }

            var fallos = new List<System.Exception>();
            // Exceptions thrown in UI event handlers or painting reach Application.ThreadException
            // rather than the test, so they are collected here and checked to be empty after each
            // step.
            System.Threading.ThreadExceptionEventHandler anotar = (s, e) => fallos.Add(e.Exception);
            Application.ThreadException += anotar;
            try
            {
                using (var v = NuevaVentana())
                {
                    // Como el usuario, que llega a Criterios… desde la pestaña 3.
                    Ctl<TabControl>(v, "tabControl1").SelectedIndex = 2;
                    // Tab 3 is selected and events are pumped before criteria are added, as when a
                    // user opens Criterios from that tab.
                    Application.DoEvents();
                    ConCriterios(v);
                    var rejilla = Rejilla(v, "dataGridView3");

                    // Nuevo con la rejilla 3 desplazada hasta su última columna.
                    HastaLaUltimaColumna(rejilla);
                    // Nuevo opens a question that is answered with No. Afterwards tab 3 must be
                    // back to its five fixed columns.
                    ConDialogos(() => Ctl<ToolStripMenuItem>(v, "toolStripMenuItem1").PerformClick(), Boton("No"));
                    // Refresh forces an immediate repaint of the scrolled grid, so a failure while
                    // drawing would be recorded before the assertions.
                    rejilla.Refresh();
                    Assert.Empty(fallos);
                    Assert.Equal(5, rejilla.Columns.Count);

                    ConCriterios(v);
                    // Defining the same criteria again must rebuild the same column order: the
                    // five fixed columns, then the CAF value and score pair, then the JV score.
                    Assert.Equal(new[] { "Nº", "NIF", "Licitador", "Total CAF", "Total JV", "Valor CAF 1", "Puntuación CAF 1", "Puntuación JV 2" },
                        rejilla.Columns.Cast<DataGridViewColumn>().Select(c => c.Name));
                    PuntuarYComprobar(v);

                    // Abrir, desde la rejilla 3 desplazada, el archivo con la pestaña 3 vacía.
                    HastaLaUltimaColumna(rejilla);
                    // Loading the file saved with an empty tab 3 must also return to the five
                    // fixed columns without a paint failure.
                    ConDialogos(() => v.CargarDatosDesdeXML(ruta));
                    rejilla.Refresh();
                    Assert.Empty(fallos);
                    Assert.Equal(5, rejilla.Columns.Count);
                }
            }
            finally
            {
                // The handler is removed and the file deleted even when an assertion fails.
                Application.ThreadException -= anotar;
                File.Delete(ruta);
            }
        }

        [Fact]
        public void ValorQueNoSeLeeNombraLicitadorYCriterio()
        {
            using (var v = VentanaConCriterios())
            {
                Escribir(v, 0, "Valor CAF 1", "5");
                Escribir(v, 1, "Valor CAF 1", "abc");
                Escribir(v, 2, "Valor CAF 1", "1");
                // abc cannot be read as a number. The notice must name Licitador 2 and criterion
                // 1, and bidder 1's score must stay null, so no score is written for any row in
                // that run.
                var textos = ConDialogos(() => Pulsar(v, "btnCalcularPuntuacion"));

                Assert.Contains(textos, t => t.Contains("Licitador 2") && t.Contains("criterio 1"));
                Assert.Null(Rejilla(v, "dataGridView3").Rows[0].Cells["Puntuación CAF 1"].Value);
            }
        }

        [Fact]
        public void CriterioSinPuntosNoSeAcepta()
        {
            using (var v = NuevaVentana())
            {
                List<string> textos = null;
                ConDialogos(() => Pulsar(v, "btnCriterios"), dialogo =>
                {
                    var rejilla = (DataGridView)Todos(dialogo).First(c => c.Name == "dataGridViewCriterios");
                    // Points are given as the word veinte. Aceptar must warn and leave the dialog
                    // open, so the test closes it.
                    rejilla.Rows.Add(1, "Automático", "Plazo", "veinte", "[Valor]");
                    textos = ConDialogos(() => Boton("Aceptar")(dialogo));
                    Assert.True(dialogo.Visible);
                    dialogo.Close();
                });

                Assert.Contains(textos, t => t.Contains("número y puntos"));
                // With the criteria rejected, tab 3 keeps its five fixed columns.
                Assert.Equal(5, Rejilla(v, "dataGridView3").Columns.Count);
            }
        }

        [Fact]
        public void TotalesDeLaPestana4OrdenadosEInformes()
        {
            string rutaCriterios = TempArchivo(".pdf");
            string rutaTotales = TempArchivo(".pdf");
            using (var v = VentanaConCriterios())
            {
                // CAF values 5, 10 and 5 score 10, 20 and 10 under the 20-point formula, and
                // bidder 2 gets 4 JV points.
                Escribir(v, 0, "Valor CAF 1", "5");
                Escribir(v, 1, "Valor CAF 1", "10");
                Escribir(v, 2, "Valor CAF 1", "5");
                Escribir(v, 1, "Puntuación JV 2", "4");
                ConDialogos(() => Pulsar(v, "btnCalcularPuntuacion"));
                // The criteria report is written before the row is deleted, so it covers all three
                // bidders.
                ConDialogos(() => Pulsar(v, "btnPdfCriterios"), Archivo(rutaCriterios));

                // El licitador 3 no está en la pestaña 3: cuenta 0 en ella.
                ((DataTable)Rejilla(v, "dataGridView3").DataSource).Rows[2].Delete();

                // Fills the price grid, where 60 points are then shared out by the chosen method
                // and formula.
                Pulsar(v, "btnTrasferirDatos");
                Ctl<TextBox>(v, "tBoxPuntosPrecio").Text = "60";
                Ctl<RadioButton>(v, "rBMenorMayor").Checked = true;
                Ctl<ComboBox>(v, "comboBoxInversa").SelectedItem = "Proporcional puntuación mínima 0 puntos";
                ConDialogos(() => Pulsar(v, "btnCalcularPuntos"));

                ConDialogos(() => Pulsar(v, "btnTrasferirDatos3"));
                Pulsar(v, "btnCalcularTotales");
                var rejilla = Rejilla(v, "dataGridView4");
                // Precio: 60, 20 y 0 puntos; CAF: 10, 20 y (ausente) 0; JV: 0, 4 y 0.
                Assert.Equal(70m, Decimal(Fila(rejilla, 1)["Total Puntuación"]));
                Assert.Equal(44m, Decimal(Fila(rejilla, 2)["Total Puntuación"]));
                Assert.Equal(0m, Decimal(Fila(rejilla, 3)["Total Puntuación"]));
                Assert.Equal(20m, Decimal(Fila(rejilla, 2)["Puntuación CAF"]));

                // Bidder 1's total is overwritten with 10 to show that ordering follows the stored
                // totals: 44, 10 and 0 give the order 2, 1, 3.
                Fila(rejilla, 1)["Total Puntuación"] = 10m;
                Pulsar(v, "btnOrdenarTotales");
                Assert.Equal(new[] { "2", "1", "3" }, ((DataTable)rejilla.DataSource).Rows.Cast<DataRow>().Select(r => r["Nº"].ToString()));

                Pulsar(v, "btnGraficoTotales");
                ConDialogos(() => Pulsar(v, "btnPdfTotales"), Archivo(rutaTotales));
            }

            // Both reports, for criteria and for totals, must fit on one page, and each file is
            // deleted after its reader is closed.
            foreach (string ruta in new[] { rutaCriterios, rutaTotales })
            {
                using (var pdf = PdfReader.Open(ruta, PdfDocumentOpenMode.Import))
                {
                    Assert.Equal(1, pdf.PageCount);
                }
                File.Delete(ruta);
            }
        }

        [Fact]
        public void CriteriosSeGuardanYSeCarganDelArchivo()
        {
            string ruta = TempArchivo(".xml");
            using (var v = VentanaConCriterios())
            {
                PuntuarYComprobar(v);
                ConDialogos(() => Pulsar(v, "btnTrasferirDatos3"));
                // The file is written after scoring and the tab-4 transfer, so it carries the
                // criteria and the tab-3 values.
                ConDialogos(() => v.GuardarDatosEnXML(ruta));
            }
            using (var v = NuevaVentana())
            {
                ConDialogos(() => v.CargarDatosDesdeXML(ruta));

                // The criteria list is a private field, read by reflection to check that type and
                // formula survive the save and load.
                var criterios = (List<global::LicitEval.Criterio>)typeof(global::LicitEval.LicitEval)
                    .GetField("listaCriterios", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(v);
                Assert.Equal(new[] { "Automático", "Juicio de valor" }, criterios.Select(c => c.Tipo));
                Assert.Equal("[Puntos] * [Valor] / [Max]", criterios[0].Formula);
                var panel = Rejilla(v, "dataGridPanelCriterios");
                Assert.Equal(2, panel.Rows.Count);
                Assert.Equal("Memoria técnica", panel.Rows[1].Cells["Nombre"].Value);

                // Traspasar de nuevo conserva las filas abiertas y lo escrito en ellas.
                Assert.Empty(ConDialogos(() => Pulsar(v, "btnTrasferirDatos2")));
                var rejilla = Rejilla(v, "dataGridView3");
                // The values written before saving must come back as 5, 10 and 2,5.
                Assert.Equal(new[] { "5", "10", "2,5" }, rejilla.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Valor CAF 1"].Value.ToString()));
                Assert.Empty(ConDialogos(() => Pulsar(v, "btnCalcularPuntuacion")));
                // Rescoring the reloaded values must give the same scores and totals as before
                // saving.
                Totales(rejilla);
                Assert.Empty(ConDialogos(() => Pulsar(v, "btnTrasferirDatos3")));
                // The tab-4 transfer must bring across all three bidders.
                Assert.Equal(3, ((DataTable)Rejilla(v, "dataGridView4").DataSource).Rows.Count);
            }
            File.Delete(ruta);
        }
    }
}
