/*
 * Builds the criteria report as a PDF with PdfSharp. It draws a date line, the header shared with
 * the price report through DataPdfPuntos.DibujarEncabezadoYPictureBox, a table of the given
 * criteria and a copy of every column of the score grid. Rows are drawn by DibujarFila while
 * startY advances one row height each time, and only the score rows open new pages. The user then
 * picks a path, and the file is saved and opened; any exception in these steps is shown as a
 * message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;

namespace LicitEval
{
    /// <summary>
    /// Informe de la pestaña 3: la misma cabecera que el informe del precio, la tabla de criterios
    /// y la tabla de puntuaciones de otros criterios. No lleva gráfico.
    /// </summary>
    public class DataPdfCriterios
    {
        public static void GenerarPDF(PictureBox pictureBoxEscudo, DataGridView dataGridView, List<Criterio> listaCriterios, TextBox tBoxExpediente, TextBox tBoxDescripcion, TextBox tBoxPBL, TextBox tBoxPuntosPrecio, TextBox tBoxLicitadoresAdmitidos, Label lblNumLicitadores, Label lblOrganismo)
        {
            try
            {
                // Decimal count for every N format below; for example, 2 turns 10 into 10.00 with
                // the current culture's separators.
                int numeroDecimales = DataVariables.ObtenerNumeroDecimales();

                PdfDocument pdfDocument = new PdfDocument();
                PdfPage pdfPage = pdfDocument.AddPage();
                // graph is replaced when a page is added, but tf stays bound to this first page
                // and is used only for the date and header.
                XGraphics graph = XGraphics.FromPdfPage(pdfPage);
                XFont font10 = new XFont("Arial", 10);
                XFont fontCeldas = new XFont("Arial", 8);
                XFont font10N = new XFont("Arial", 10, XFontStyle.Bold);
                XFont font8N = new XFont("Arial", 8, XFontStyle.Bold);
                XFont font12N = new XFont("Arial", 12, XFontStyle.Bold);
                XFont font16N = new XFont("Arial", 16, XFontStyle.Bold);
                XTextFormatter tf = new XTextFormatter(graph);
                XPen pen = new XPen(XColors.Black, 0.5);

                // The date sits at y 820, and rows on this page break to a new page past y 800, so
                // they stay above it.
                tf.DrawString("Fecha: " + DateTime.Now.ToString("dd/MM/yyyy"), font10, XBrushes.Black, new XRect(35, 820, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
                DataPdfPuntos.DibujarEncabezadoYPictureBox(graph, tf, pictureBoxEscudo, lblOrganismo.Text, tBoxExpediente.Text, tBoxDescripcion.Text, tBoxPBL.Text, tBoxLicitadoresAdmitidos.Text, tBoxPuntosPrecio.Text, font10, font10N, font12N, font16N, pdfPage, "Informe puntuación otros criterios.");

                int rowHeight = 13;
                int startY = 200;

                // Tabla de criterios: las anchuras suman 530 puntos, de X 35 a 565.
                graph.DrawString("Criterios", font10N, XBrushes.Black, new XRect(35, startY, 530, rowHeight), XStringFormats.TopLeft);
                startY += rowHeight + 2;
                int[] anchosCriterios = { 30, 90, 200, 50, 160 };
                DibujarFila(graph, new[] { "Nº", "Tipo", "Nombre", "Puntos", "Fórmula" }, anchosCriterios, font8N, pen, startY, rowHeight);
                startY += rowHeight;
                // The criteria rows are drawn without the page-bottom check used for the score
                // rows.
                foreach (Criterio criterio in listaCriterios)
                {
                    DibujarFila(graph, new[] { criterio.Numero.ToString(), criterio.Tipo, criterio.Nombre, criterio.Puntos.ToString("N" + numeroDecimales), criterio.Formula }, anchosCriterios, fontCeldas, pen, startY, rowHeight);
                    startY += rowHeight;
                }

                // Tabla de puntuaciones: todas las columnas de la rejilla, repartidas en 530 puntos.
                startY += 15;
                // Columns share 530 points by integer division: 7 columns get 75 each, 525 in all,
                // ending 5 points short of 565. With no columns the arrays are empty and the
                // division never runs.
                int[] anchos = new int[dataGridView.Columns.Count];
                string[] encabezados = new string[dataGridView.Columns.Count];
                for (int j = 0; j < anchos.Length; j++)
                {
                    anchos[j] = 530 / anchos.Length;
                    encabezados[j] = dataGridView.Columns[j].HeaderText;
                }
                DibujarFila(graph, encabezados, anchos, font8N, pen, startY, rowHeight);
                startY += rowHeight;

                foreach (DataGridViewRow fila in dataGridView.Rows)
                {
                    if (fila.IsNewRow) continue;

                    // Al llegar al pie de la página se sigue en otra, con el encabezado de nuevo.
                    if (startY + rowHeight > 800)
                    {
                        // A row starting at y 790 would end at 803, past 800. It therefore opens a
                        // new page whose XGraphics replaces graph, and drawing restarts at y 35
                        // with the headings.
                        pdfPage = pdfDocument.AddPage();
                        graph = XGraphics.FromPdfPage(pdfPage);
                        startY = 35;
                        DibujarFila(graph, encabezados, anchos, font8N, pen, startY, rowHeight);
                        startY += rowHeight;
                    }

                    string[] celdas = new string[anchos.Length];
                    for (int j = 0; j < anchos.Length; j++)
                    {
                        // A null cell becomes an empty string, so DibujarFila always gets text.
                        celdas[j] = fila.Cells[j].Value?.ToString() ?? "";
                        string nombreColumna = dataGridView.Columns[j].Name;
                        // Only columns whose Name starts with Valor, Puntuación or Total, and
                        // whose cell text parses as a decimal, are reformatted; other cells print
                        // as they appear in the grid.
                        if ((nombreColumna.StartsWith("Valor") || nombreColumna.StartsWith("Puntuación") || nombreColumna.StartsWith("Total")) &&
                            decimal.TryParse(celdas[j], out decimal valor))
                        {
                            celdas[j] = valor.ToString("N" + numeroDecimales);
                        }
                    }
                    DibujarFila(graph, celdas, anchos, fontCeldas, pen, startY, rowHeight);
                    startY += rowHeight;
                }

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Archivos PDF (*.pdf)|*.pdf";
                saveFileDialog.Title = "Guardar archivo PDF";
                // Cancelling the dialog discards the document built above.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = saveFileDialog.FileName;
                    pdfDocument.Save(filePath);
                    Process.Start(filePath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al generar PDF: " + ex.Message);
            }
        }

        /// <summary>
        /// Dibuja una fila de celdas desde X 35, con el texto recortado al ancho de cada columna y
        /// una línea debajo.
        /// </summary>
        private static void DibujarFila(XGraphics graph, string[] textos, int[] anchos, XFont font, XPen pen, int y, int rowHeight)
        {
            // Each cell starts at the 35 point margin and its text is inset 2 points on both
            // sides, so a 30 point column gets a 26 point text box starting at x 37.
            int x = 35;
            // textos must not be longer than anchos, since each text reads the width at the same
            // index.
            for (int j = 0; j < textos.Length; j++)
            {
                string texto = DataPdfPuntos.FormatearTexto(textos[j] ?? "", graph, font, anchos[j] - 4);
                graph.DrawString(texto, font, XBrushes.Black, new XRect(x + 2, y, anchos[j] - 4, rowHeight), XStringFormats.CenterLeft);
                // Only the right edge of each cell gets a vertical line. The bottom line below
                // spans from 35 to the final x, for example 565 for the criteria widths.
                graph.DrawLine(pen, x + anchos[j], y, x + anchos[j], y + rowHeight);
                x += anchos[j];
            }
            graph.DrawLine(pen, 35, y + rowHeight, x, y + rowHeight);
        }
    }
}
