/*
 * Checks the main window as a whole: which panel each tab shows, and how the Archivo menu saves,
 * opens, clears and closes. VentanaRellena builds a window with two bidders, an expediente, a
 * description and one criterion entered through the criteria dialog. The save-and-open tests write
 * an XML file with one window, dispose it, and read the file back into a fresh window. The prompt
 * tests answer each dialog in turn through ConDialogos and check whether the window stays open and
 * its data survives.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static LicitEval.Tests.Ayuda;

namespace LicitEval.Tests
{
    /// <summary>Ventana principal: paneles por pestaña y el menú Archivo.</summary>
    public class VentanaTests
    {
        /// <summary>
        /// The panels are listed in tab order, so the panel at position j must be visible only when
        /// tab j is selected.
        /// </summary>
        private static readonly string[] Paneles = { "panelGrafico", "panelGraficoPuntos", "panelCriterios", "panelGraficoTotalPuntos" };

        [Fact]
        public void CadaPestanaMuestraSoloSuPanel()
        {
            using (var v = NuevaVentana())
            {
                var pestanas = Ctl<TabControl>(v, "tabControl1");
                Assert.Equal(new[] { "Bajas temerarias", "Puntuación precio", "Otros criterios", "Puntuación total" }, pestanas.TabPages.Cast<TabPage>().Select(p => p.Text));
                // Starting from the last tab means every assignment changes the selection,
                // including the final move back to tab 0, so each change handler runs.
                for (int i = 3; i >= 0; i--)
                {
                    pestanas.SelectedIndex = i;
                    // Pending window messages are processed before the panels' visibility is read.
                    Application.DoEvents();
                    Assert.Equal(Paneles.Select((p, j) => j == i), Paneles.Select(p => Ctl<Panel>(v, p).Visible));
                }
            }
        }

        private static global::LicitEval.LicitEval VentanaRellena()
        {
            var v = NuevaVentana();
            Licitadores(v, "100000", 80000, 90000);
            Ctl<TextBox>(v, "tBoxExpediente").Text = "EXP-2026/07";
            Ctl<TextBox>(v, "tBoxDescripcion").Text = "Obras de urbanización";
            ConDialogos(() => Pulsar(v, "btnCriterios"), dialogo =>
            {
                // A single criterion row is entered through the criteria dialog, so the panel grid
                // and the saved file have something to carry.
                EscribirFila((DataGridView)Todos(dialogo).First(c => c.Name == "dataGridViewCriterios"), "1", "Juicio de valor", "Memoria", "10", "");
                Boton("Aceptar")(dialogo);
            });
            return v;
        }

        [Fact]
        public void GuardarComoYAbrirDevuelvenLoEscrito()
        {
            string ruta = TempArchivo(".xml");
            using (var v = VentanaRellena())
            {
                var textos = ConDialogos(() => Ctl<ToolStripMenuItem>(v, "guardarComoToolStripMenuItem").PerformClick(), Archivo(ruta));
                Assert.Contains(textos, t => t.Contains("Datos guardados"));
            }
            // The XML is read only after the first window is disposed, so the check does not
            // depend on that window's state.
            string xml = File.ReadAllText(ruta);
            Assert.Contains("Licitador 2", xml);
            Assert.Contains("EXP-2026/07", xml);
            Assert.Contains("Memoria", xml);

            using (var v = NuevaVentana())
            {
                ConDialogos(() => Ctl<ToolStripMenuItem>(v, "abrirToolStripMenuItem").PerformClick(), Archivo(ruta));

                var tabla = (DataTable)Rejilla(v, "dataGridView1").DataSource;
                Assert.Equal(new[] { 80000m, 90000m }, tabla.Rows.Cast<DataRow>().Select(r => (decimal)r["Oferta"]));
                Assert.Equal("EXP-2026/07", Ctl<TextBox>(v, "tBoxExpediente").Text);
                Assert.Equal("Obras de urbanización", Ctl<TextBox>(v, "tBoxDescripcion").Text);
                Assert.Equal("Memoria", Rejilla(v, "dataGridPanelCriterios").Rows[0].Cells["Nombre"].Value);
                // After opening, the first toolbar item shows the name of the loaded file.
                Assert.Equal("Archivo " + Path.GetFileName(ruta), Ctl<ToolStrip>(v, "toolStrip1").Items[0].Text);
            }
            File.Delete(ruta);
        }

        [Fact]
        public void LicitadoresEscritosSeCuentanSeAbrenYSeTraspasan()
        {
            string ruta = TempArchivo(".xml");
            var escritos = new[] { "1 B1 Licitador 1 100000", "2 B2 Licitador 2 98000", "3 B3 Licitador 3 90000", "4 B4 Licitador 4 60000" };
            using (var v = NuevaVentana())
            {
                // The bidder count starts at 0 in a new window and follows each row as it is
                // written.
                Assert.Equal("0", Ctl<Label>(v, "lblNumLicitadores").Text);
                Licitadores(v, "100000", 100000, 98000, 90000, 60000);

                var tabla = (DataTable)Rejilla(v, "dataGridView1").DataSource;
                // The first four cells of each row hold number, code, name and offer, joined here
                // with spaces to compare against the written lines.
                Assert.Equal(escritos, tabla.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Take(4))));
                Assert.Equal("4", Ctl<Label>(v, "lblNumLicitadores").Text);

                ConDialogos(() => Pulsar(v, "btnCalcular"));
                Pulsar(v, "btnTrasferirDatos");
                // Only three of the four bidders reach the second grid, so the transfer drops one;
                // the placeholder new row is not counted.
                Assert.Equal(3, Rejilla(v, "dataGridView2").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                ConDialogos(() => Ctl<ToolStripMenuItem>(v, "guardarComoToolStripMenuItem").PerformClick(), Archivo(ruta));
            }

            using (var v = NuevaVentana())
            {
                ConDialogos(() => Ctl<ToolStripMenuItem>(v, "abrirToolStripMenuItem").PerformClick(), Archivo(ruta));
                Assert.Equal("4", Ctl<Label>(v, "lblNumLicitadores").Text);

                // Abierto el archivo, la celda actual está en la fila 1: el quinto se añade, no sustituye al cuarto.
                Assert.Empty(ConDialogos(() => EscribirFila(Rejilla(v, "dataGridView1"), "5", "B5", "Licitador 5", "95000")));
                var tabla = (DataTable)Rejilla(v, "dataGridView1").DataSource;
                Assert.Equal(escritos.Concat(new[] { "5 B5 Licitador 5 95000" }), tabla.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Take(4))));
                Assert.Equal("5", Ctl<Label>(v, "lblNumLicitadores").Text);
            }
            File.Delete(ruta);
        }

        [Fact]
        public void NuevoSinGuardarVaciaTablasYCampos()
        {
            using (var v = VentanaRellena())
            {
                // Answering No to the save prompt clears the bidder table, the text fields and the
                // criteria grid without saving.
                ConDialogos(() => Ctl<ToolStripMenuItem>(v, "toolStripMenuItem1").PerformClick(), Boton("No"));

                Assert.Empty(((DataTable)Rejilla(v, "dataGridView1").DataSource).Rows);
                Assert.Equal("", Ctl<TextBox>(v, "tBoxExpediente").Text);
                Assert.Equal("", Ctl<TextBox>(v, "tBoxPBL").Text);
                Assert.Equal(0, Rejilla(v, "dataGridPanelCriterios").Rows.Count);
            }
        }

        [Fact]
        public void CerrarConCambiosYCancelarDejaLaVentanaAbierta()
        {
            using (var v = VentanaRellena())
            {
                // Cancel on the save prompt stops the close, so the window is neither disposed nor
                // hidden.
                var textos = ConDialogos(() => v.Close(), Boton("Cancel"));

                Assert.Contains(textos, t => t.Contains("guardar los cambios"));
                Assert.False(v.IsDisposed);
                Assert.True(v.Visible);
            }
        }

        [Fact]
        public void SiSinGuardarEnCerrarYNuevoNoCierraNiVacia()
        {
            using (var v = VentanaRellena())
            {
                // "Sí" y después cancelar el diálogo de archivo: ni se cierra ni se vacía.
                ConDialogos(() => v.Close(), Boton("Yes"), Boton("Cancel"));
                Assert.True(v.Visible);
                // The New item follows the same path: after Yes and a cancelled save, both bidder
                // rows are still there.
                ConDialogos(() => Ctl<ToolStripMenuItem>(v, "toolStripMenuItem1").PerformClick(), Boton("Yes"), Boton("Cancel"));
                Assert.Equal(2, ((DataTable)Rejilla(v, "dataGridView1").DataSource).Rows.Count);
            }
        }
    }
}
