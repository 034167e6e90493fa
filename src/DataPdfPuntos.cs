using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using PdfSharp.Drawing;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;

namespace LicitEval
{
    /// <summary>
    /// Builds the price-scoring report from the form's controls and offers it for saving. The
    /// control values are read, never written back, except for the chart, whose colours are changed
    /// while it is drawn and then restored.
    /// </summary>
    public class DataPdfPuntos
    {
        public static void GenerarPDF(PictureBox pictureBoxEscudo, DataGridView dataGridView, Chart chart, TextBox tBoxExpediente, TextBox tBoxDescripcion, TextBox tBoxPBL, TextBox tBoxPuntosPrecio, TextBox tBoxLicitadoresAdmitidos, TextBox tbPuntuacionMinima, TextBox tbPuntuacionMinima2, Label lblNumLicitadores, Label lblOfertaMasVentajosa, Label lblTextosFormulas, Label lblTextosTipoFormula, RadioButton rBMenorMayor, RadioButton rBMayorMayor, Label lblMediaTodasOfertas, Label lblMediaBajas, Label lblMediaPorcienBajas, Label lblMediaOfertasIncluidas, Label lblImporteBajaTemeraria, TextBox tBoxMensaje, Label lblOrganismo)
        {
            // Any failure, including a malformed decimals line in the config file or an unwritable
            // target path, is caught here and shown in a message box, so the caller never sees an
            // exception.
            try
            {
                // Comprobamos el número de decimales indicado en el archivo que usa DataVariables.
                int numeroDecimales = DataVariables.ObtenerNumeroDecimales();
                // Comprobamos la cantidad de filas del DataGridView introducido, cuando la cantidad de filas sea > 23
                // se añadirá una segunda página al documento.
                int numeroFilas = dataGridView.Rows.Count;

                PdfDocument pdfDocument = new PdfDocument();
                PdfPage pdfPage = pdfDocument.AddPage();
                XGraphics firstPageGraph = XGraphics.FromPdfPage(pdfPage);
                XFont font10 = new XFont("Arial", 10);
                XFont font8 = new XFont("Arial", 8);
                XFont font10N = new XFont("Arial", 10, XFontStyle.Bold);
                XFont font8N = new XFont("Arial", 8, XFontStyle.Bold);
                XFont font12N = new XFont("Arial", 12, XFontStyle.Bold);
                XFont font16N = new XFont("Arial", 16, XFontStyle.Bold);
                XTextFormatter tf = new XTextFormatter(firstPageGraph);

                // Encabezado y escudo
                string datoslblOrganismo = lblOrganismo.Text;
                string datostBoxExpediente = tBoxExpediente.Text;
                string datostBoxDescripcion = tBoxDescripcion.Text;
                string datostBoxPBL = tBoxPBL.Text;
                string datostBoxPuntosPrecio = tBoxPuntosPrecio.Text;
                string datostBoxLicitadoresAdmitidos = tBoxLicitadoresAdmitidos.Text;
                string datoslblTextosFormulas = lblTextosFormulas.Text;
                string datoslblTextosTipoFormula = lblTextosTipoFormula.Text;

                string fechaActual = DateTime.Now.ToString("dd/MM/yyyy");

                // The date goes in at Y 820, near the bottom edge of an A4 page (about 842 points
                // tall), so it sits below the table, text block and chart instead of competing
                // with them.
                tf.DrawString("Fecha: " + fechaActual, font10, XBrushes.Black, new XRect(35, 820, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

                // Llamar a la función para dibujar el encabezado y la imagen
                DibujarEncabezadoYPictureBox(firstPageGraph, tf, pictureBoxEscudo, datoslblOrganismo, datostBoxExpediente, datostBoxDescripcion, datostBoxPBL, datostBoxLicitadoresAdmitidos, datostBoxPuntosPrecio, font10, font10N, font12N, font16N, pdfPage);

                string datosDataGridView = ObtenerDatosDataGridView(dataGridView);

                // Dibujar la tabla
                int startX = 35;
                int startY = 200;
                int rowHeight = 13; // Definir la altura de cada fila
                XPen pen = new XPen(XColors.Black, 0.5);

                // The arrays are sized from the grid but only indexes 0 to 6 are filled, so the
                // grid must have at least seven columns or an IndexOutOfRangeException ends the
                // export. Any extra columns get width 0.
                int[] columnWidths = new int[dataGridView.Columns.Count];
                columnWidths[0] = 20;
                columnWidths[1] = 60;   // Oferta
                columnWidths[2] = 240;  // Licitador
                columnWidths[3] = 60;   // Baja
                columnWidths[4] = 60;   // % Baja
                columnWidths[5] = 40;   // Admitido
                columnWidths[6] = 50;   // Puntuación

                XStringAlignment[] columnAlignments = new XStringAlignment[dataGridView.Columns.Count];
                columnAlignments[0] = XStringAlignment.Far; // Alineación de la primera columna
                columnAlignments[1] = XStringAlignment.Near; // Alineación de la segunda columna
                columnAlignments[2] = XStringAlignment.Near; // Alineación de la tercera columna
                columnAlignments[3] = XStringAlignment.Far; // Alineación de la cuarta columna
                columnAlignments[4] = XStringAlignment.Far; // Alineación de la quinta columna
                columnAlignments[5] = XStringAlignment.Far; // Alineación de la sexta columna
                columnAlignments[6] = XStringAlignment.Far; // Alineación de la séptima columna

                PdfPage secondPage = null;
                XGraphics secondPageGraph = null;

                // 23 rows is the point where the first page no longer has room for the table plus
                // the formula text and the chart. Above it, a second page is added here before the
                // table is drawn, because DibujarTabla may need it.
                if (numeroFilas > 23)
                {
                    secondPage = pdfDocument.AddPage();
                    secondPageGraph = XGraphics.FromPdfPage(secondPage);
                }

                // startY is passed by reference and comes back just below the last row drawn, so
                // the text block in the ≤23 and 24–35 cases starts right under the table.
                DibujarTabla(dataGridView, firstPageGraph, secondPageGraph, font8N, font8, pen, startX, ref startY, rowHeight, columnWidths, columnAlignments, numeroDecimales, numeroFilas);

                // The four layouts, by row count: up to 23 everything stays on page one; 24–35
                // keeps the text on page one and moves the chart to page two; 36–46 moves both
                // text and chart to page two; above 46 the table itself continues on page two and
                // the text follows it there.
                if (numeroFilas <= 23)
                {
                    DibujarBloqueTextoYLineas(firstPageGraph, tf, font10, font8, font10N, pen, pen, pen, pdfPage, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY);

                    // The chart starts 20 points below the 110-point text block. With 23 rows the
                    // table ends at 200 + 24·13 = 512, the block at 512 + 5 + 15 + 110 = 642, and
                    // the chart occupies 662 to 832.
                    XRect rect = new XRect(25, startY + 20, 550, 170);
                    DibujarGraficoEnPDF(firstPageGraph, chart, pdfPage, rect);
                }
                else if(numeroFilas > 23 && numeroFilas < 36)
                {
                    DibujarBloqueTextoYLineas(firstPageGraph, tf, font10, font8, font10N, pen, pen, pen, pdfPage, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY);

                    XRect rect = new XRect(25, 40, 550, 170);
                    DibujarGraficoEnPDF(secondPageGraph, chart, secondPage, rect);
                }
                else if (numeroFilas >= 36 && numeroFilas <= 46)
                {
                    // secondPageGraph already exists here, since numeroFilas is above 23, so the
                    // null check below never creates a page in this range.
                    XTextFormatter tf2 = new XTextFormatter(secondPageGraph);

                    if (secondPage == null)
                    {
                        secondPage = pdfDocument.AddPage();
                        secondPageGraph = XGraphics.FromPdfPage(secondPage);
                    }

                    // The table fills page one in this range, so the text block restarts near the
                    // top of page two rather than continuing from the table's startY.
                    startY = 40;
                    DibujarBloqueTextoYLineas(secondPageGraph, tf2, font10, font8, font10N, pen, pen, pen, secondPage, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY);
                    startY += 20; // Increment Y position for the next block

                    XRect rect = new XRect(25, startY, 550, 170);
                    DibujarGraficoEnPDF(secondPageGraph, chart, secondPage, rect);
                }
                else if (numeroFilas > 46)
                {
                    XTextFormatter tf2 = new XTextFormatter(secondPageGraph);

                    // Page two holds the rows beyond 46, starting under a header at Y 35. For 50
                    // rows: (50 - 46)·13 + 60 = 112, roughly the end of that continued table, with
                    // 13 points of margin.
                    startY = (numeroFilas - 46) * rowHeight + 60; // Adjust Y position for additional rows
                    DibujarBloqueTextoYLineas(secondPageGraph, tf2, font10, font8, font10N, pen, pen, pen, secondPage, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY);
                    startY += 20; // Increment Y position for the next block

                    XRect rect = new XRect(25, startY, 550, 170);
                    DibujarGraficoEnPDF(secondPageGraph, chart, secondPage, rect);
                }


                // Mostrar el SaveFileDialog para que el usuario seleccione la ubicación del archivo
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Archivos PDF (*.pdf)|*.pdf";
                saveFileDialog.Title = "Guardar archivo PDF";

                // If the dialog is cancelled the built document is just discarded, with nothing
                // saved or opened.
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Obtener la ruta del archivo seleccionado por el usuario
                    string filePath = saveFileDialog.FileName;
                    // Guardar el documento PDF en la ruta especificada
                    pdfDocument.Save(filePath);
                    // Abrir el archivo PDF automáticamente
                    Process.Start(filePath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al generar PDF: " + ex.Message);
            }
        }

        /// <summary>
        /// Flattens every cell into tab-separated lines, one per row, with a null cell becoming an
        /// empty field.
        /// </summary>
        private static string ObtenerDatosDataGridView(DataGridView dataGridView)
        {
            string datos = "Datos del DataGridView:\n";
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    datos += cell.Value?.ToString() + "\t";
                }
                datos += "\n";
            }
            return datos;
        }

        /// <summary>
        /// Draws the emblem, if any, and the fixed header fields at absolute positions on page one.
        /// Those positions assume the table starts at Y 200.
        /// </summary>
        internal static void DibujarEncabezadoYPictureBox(XGraphics graph, XTextFormatter textFormatter, PictureBox pictureBoxEscudo, string datoslblOrganismo, string datostBoxExpediente, string datostBoxDescripcion, string datostBoxPBL, string datostBoxLicitadoresAdmitidos, string datostBoxPuntosPrecio, XFont font10, XFont font10N, XFont font12N, XFont font16N, PdfPage pdfPage, string tituloInforme = "Informe puntuación criterio precio.")
        {
            // Dibujar imagen PictureBox si existe
            if (pictureBoxEscudo.Image != null)
            {
                MemoryStream ms = new MemoryStream();
                // The image is re-encoded in its own format into memory so PDFsharp can load it
                // from a stream.
                pictureBoxEscudo.Image.Save(ms, pictureBoxEscudo.Image.RawFormat);
                ms.Position = 0;
                XImage xImage = XImage.FromStream(ms);

                // Calcular proporciones para mantener la relación de aspecto
                double originalWidth = xImage.PixelWidth;
                double originalHeight = xImage.PixelHeight;

                // Ajustar el tamaño máximo de la imagen
                double maxWidth = 40;
                double maxHeight = 40;

                // Calcular la escala para mantener la relación de aspecto
                double aspectRatio = originalWidth / originalHeight;
                // Width is capped at 40 points but never enlarged, so a small emblem keeps its
                // size. A 200×100 image gives 40×20, and a 100×200 image gives 40×80 first, then
                // is reduced by the height rule to 20×40.
                double width = Math.Min(maxWidth, originalWidth);
                double height = width / aspectRatio;

                // Si la altura excede la altura máxima, ajustar el tamaño
                if (height > maxHeight)
                {
                    height = maxHeight;
                    width = height * aspectRatio;
                }

                // Posición X e Y donde se dibujará la imagen
                double posX = 35;
                double posY = 25;

                // Dibuja la imagen proporcionalmente dentro de la página
                graph.DrawImage(xImage, posX, posY, width, height);
            }

            // Dibujar texto en el PDF

            // Crear un XRect para definir el rectángulo en el que se dibujará el texto
            XRect rect = new XRect(35, 75, pdfPage.Width.Point - 100, 30);

            // Dibujar el texto alineado arriba a la izquierda dentro del rectángulo
            graph.DrawString(tituloInforme, font12N, XBrushes.Black, rect, XStringFormats.TopLeft);

            // The body's name starts at X 80, to the right of the emblem, which takes at most 40
            // points from X 35.
            textFormatter.DrawString(datoslblOrganismo, font16N, XBrushes.Blue, new XRect(80, 35, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            textFormatter.DrawString("Expediente:", font10, XBrushes.Black, new XRect(35, 105, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxExpediente, font10N, XBrushes.Black, new XRect(100, 105, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString("Descripción:", font10, XBrushes.Black, new XRect(35, 125, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            // Unlike the other fields, the description has a 480×50 box, so long text wraps inside
            // the space before the budget line at Y 180.
            textFormatter.DrawString(datostBoxDescripcion, font10N, XBrushes.Black, new XRect(100, 125, 480, 50), XStringFormats.TopLeft);

            textFormatter.DrawString("Precio base de licitación:", font10, XBrushes.Black, new XRect(35, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxPBL, font10N, XBrushes.Black, new XRect(150, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString("Nº licitadores admitidos:", font10, XBrushes.Black, new XRect(250, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxLicitadoresAdmitidos, font10N, XBrushes.Black, new XRect(360, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString("Puntos criterio precio:", font10, XBrushes.Black, new XRect(430, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxPuntosPrecio, font10N, XBrushes.Black, new XRect(530, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
        }
        /// <summary>
        /// Draws the header, then one 13-point row per grid row. Rows from index 46 onward go to
        /// graph2 with a fresh header at Y 35. graph2 must not be null whenever numeroFilas is
        /// above 46.
        /// </summary>
        private static void DibujarTabla(DataGridView dataGridView, XGraphics graph, XGraphics graph2, XFont fontEncabezado, XFont fontCeldas, XPen pen, int startX, ref int startY, int rowHeight, int[] columnWidths, XStringAlignment[] columnAlignments, int decimales, int numeroFilas)
        {
            // Flag para saber si se han impreso 46 filas.
            bool has46RowsBeenPrinted = false;

            // Dibujar encabezados de la tabla
            DrawHeader(graph, startX, startY);
            startY += rowHeight;

            for (int i = 0; i < dataGridView.Rows.Count; i++)
            {
                // Si estamos en la fila 46, pasamos a graph2
                if (i == 46 && numeroFilas > 46)
                {
                    has46RowsBeenPrinted = true;

                    startY = 35;
                    DrawHeader(graph2, startX, startY);
                    startY += rowHeight;
                }

                int currentX = startX; // Reset X position for each row

                // Si se han impreso mas de 46, dibujamos en la segunda página.
                XGraphics currentGraph = has46RowsBeenPrinted ? graph2 : graph;

                for (int j = 0; j < dataGridView.Columns.Count; j++)
                {
                    string cellValue = dataGridView.Rows[i].Cells[j].Value?.ToString() ?? ""; // Manejo de valores nulos

                    // Redondear a 2 decimales
                    if (dataGridView.Columns[j].Name == "Oferta" || dataGridView.Columns[j].Name == "Baja")
                    {
                        // Values that do not parse as decimal are printed unchanged. Parsing uses
                        // the current culture, so the grid text has to follow its separators.
                        if (decimal.TryParse(cellValue, out var decimalValue))
                        {
                            cellValue = decimalValue.ToString("#,0.00");
                        }
                    }

                    // Redondear al número de decimales configurado
                    if (dataGridView.Columns[j].Name == "% Baja" || dataGridView.Columns[j].Name == "Puntuación")
                    {
                        if (decimal.TryParse(cellValue, out var decimalValue))
                        {
                            // The "N" format with the configured count, so 2 decimal places turns
                            // 12.3456 into "12.35" with group separators.
                            cellValue = decimalValue.ToString("N" + decimales.ToString());
                        }
                    }

                    // Código para añadir Si / No en las columnas-etiquetaCheckBox
                    XBrush colorTextoCelda = XBrushes.Black;
                    // Check boxes are shown as Sí/No. A null or non-bool value prints blank rather
                    // than failing.
                    if (dataGridView.Columns[j] is DataGridViewCheckBoxColumn && dataGridView.Rows[i].Cells[j] is DataGridViewCheckBoxCell)
                    {
                        // Es una columna que contiene un elemento CheckBox
                        if (dataGridView.Rows[i].Cells[j].Value != null && dataGridView.Rows[i].Cells[j].Value is bool)
                        {
                            cellValue = ((bool)dataGridView.Rows[i].Cells[j].Value) ? "Sí" : "No";
                        }
                        else
                        {
                            cellValue = ""; // No hay valor o no es de tipo bool
                        }
                    }

                    // The text is fitted to the column width minus 10 points, matching the 5-point
                    // inset on each side of the rect below.
                    cellValue = FormatearTexto(cellValue, currentGraph, fontCeldas, columnWidths[j] - 10); // Ajustar texto para columna con margen

                    // Integer division, so the vertical centring offset is truncated to whole
                    // points.
                    int textY = startY + (rowHeight - fontCeldas.Height) / 2;

                    XStringFormat alignment = new XStringFormat();
                    alignment.Alignment = columnAlignments[j]; // Usar columnAlignments[j] para alinear el texto

                    XRect rect = new XRect(currentX + 5, textY, columnWidths[j] - 10, rowHeight); // Añadir un margen a la izquierda
                    currentGraph.DrawString(cellValue, fontCeldas, colorTextoCelda, rect, alignment);

                    // Dibujar línea vertical entre las columnas, excepto para la última fila
                    if (i < dataGridView.Rows.Count - 1)
                    {
                        currentGraph.DrawLine(pen, currentX + columnWidths[j], startY, currentX + columnWidths[j], startY + rowHeight);
                    }
                    currentX += columnWidths[j];
                }
                startY += rowHeight; // Mover a la siguiente fila
            }

            // Calcular el ancho real de la tabla
            int tableWidth = columnWidths.Sum();

            // Dibuja una línea al final de la tabla
            if (numeroFilas > 46)
                graph2.DrawLine(pen, startX, startY - rowHeight, startX + tableWidth, startY - rowHeight); // Línea después de la última fila
            else
                graph.DrawLine(pen, startX, startY - rowHeight, startX + tableWidth, startY - rowHeight); // Línea después de la última fila

            // The local function reads dataGridView, columnWidths, rowHeight and pen from the
            // enclosing method. x is a copy, so advancing it does not move the caller's position.
            void DrawHeader(XGraphics currentGraph, int x, int y)
            {
                for (int k = 0; k < dataGridView.Columns.Count; k++)
                {
                    currentGraph.DrawString(dataGridView.Columns[k].HeaderText, fontEncabezado, XBrushes.Black,
                        new XRect(x, y, columnWidths[k], rowHeight), XStringFormats.Center);
                    currentGraph.DrawLine(pen, x, y + rowHeight, x + columnWidths[k], y + rowHeight);
                    currentGraph.DrawLine(pen, x + columnWidths[k], y, x + columnWidths[k], y + rowHeight);
                    x += columnWidths[k];
                }
            }
        }

        /// <summary>
        /// Removes one character at a time until the text plus "..." fits. If even "..." does not
        /// fit, the loop empties the text and returns just "...".
        /// </summary>
        public static string FormatearTexto(string texto, XGraphics graph, XFont font, int anchoDisponible)
        {
            if (graph.MeasureString(texto, font).Width > anchoDisponible)
            {
                while (graph.MeasureString(texto + "...", font).Width > anchoDisponible && texto.Length > 0)
                {
                    texto = texto.Substring(0, texto.Length - 1);
                }
                texto += "...";
            }
            return texto;
        }

        /// <summary>
        /// Draws the tender type and formula text in a fixed 110-point block between two rules. On
        /// return startY is the Y of the lower rule, so callers place the chart relative to it.
        /// </summary>
        public static void DibujarBloqueTextoYLineas(XGraphics graph, XTextFormatter textFormatter, XFont font10, XFont font8, XFont font10N, XPen pen, XPen pen2, XPen pen3, PdfPage pdfPage, string datoslblTextosTipoFormula, string datoslblTextosFormulas, ref int startY)
        {
            int offsetY = 5;
            int baseY = startY + offsetY;

            // Dibujar texto "Tipo de licitación"
            textFormatter.DrawString("Tipo de licitación:", font10N, XBrushes.Black, new XRect(35, baseY, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datoslblTextosTipoFormula, font10, XBrushes.Black, new XRect(130, baseY, 270, pdfPage.Height.Point), XStringFormats.TopLeft);

            baseY += 15;
            // The formula text is allotted 110 points, down to the lower rule.
            textFormatter.DrawString(datoslblTextosFormulas, font8, XBrushes.Black, new XRect(35, baseY, pdfPage.Width.Point, 110), XStringFormats.TopLeft);

            // Dibujar línea en la página
            graph.DrawLine(pen, new XPoint(35, startY), new XPoint(565, startY));
            graph.DrawLine(pen2, new XPoint(35, (baseY + 110)), new XPoint(565, (baseY + 110)));

            // Update startY based on new content
            startY = baseY + 110;
        }

        public static void DibujarGraficoEnPDF(XGraphics graph, Chart chart, PdfPage pdfPage, XRect rect)
        {
            // Configurar el gráfico para que tenga el borde visible y fondo blanco
            chart.ChartAreas[0].BackColor = Color.White;
            chart.BackColor = Color.White;
            chart.BorderlineColor = Color.Black;

            using (MemoryStream ms = new MemoryStream())
            {
                // Guardar el gráfico como imagen PNG en un stream de memoria
                chart.SaveImage(ms, ChartImageFormat.Png);
                ms.Position = 0; // Leer la imagen desde el principio

                // Crear una imagen XImage desde el stream
                XImage chartXImage = XImage.FromStream(ms);

                // Dibujar la imagen en el PDF en la posición y tamaño especificados
                graph.DrawImage(chartXImage, rect);
            }

            // RESTAURAR COLORES DEL GRÁFICO
            chart.ChartAreas[0].BackColor = System.Drawing.Color.FromArgb(216, 225, 250);
            chart.BackColor = System.Drawing.Color.FromArgb(216, 225, 250);
            chart.BorderlineDashStyle = ChartDashStyle.Solid;
            chart.BorderlineWidth = 1;
            chart.BorderlineColor = System.Drawing.Color.FromArgb(173, 187, 238);
        }
    }
}
