using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Newtonsoft.Json;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;
using PdfSharp.Drawing.Layout;

namespace LicitEval
{
    public class DataPdfTotales
    {
        /// <summary>
        /// Builds the whole report from the form's controls and asks where to save it. Any
        /// exception is shown in a message box, and nothing is saved in that case. The number of
        /// grid rows decides the layout. Up to 23 rows, everything goes on one page. From 24 to 35
        /// rows, the winner block stays on page 1 and the chart moves to page 2. From 36 to 46
        /// rows, both the block and the chart go on page 2. Above 46 rows, the table itself
        /// continues on page 2.
        /// </summary>
        public static void GenerarPDF(
            PictureBox pictureBoxEscudo,
            DataGridView dataGridView,
            Chart chart,
            TextBox tBoxExpediente,
            TextBox tBoxDescripcion,
            TextBox tBoxPBL,
            TextBox tBoxPuntosTotal,
            TextBox tBoxLicitadoresAdmitidos,
            TextBox tbPuntuacionMinima,
            TextBox tbPuntuacionMinima2,
            Label lblNumLicitadores,
            Label lblOfertaMasVentajosa,
            Label lblTextosFormulas,
            Label lblTextosTipoFormula,
            RadioButton rBMenorMayor,
            RadioButton rBMayorMayor,
            Label lblMediaTodasOfertas,
            Label lblMediaBajas,
            Label lblMediaPorcienBajas,
            Label lblMediaOfertasIncluidas,
            Label lblImporteBajaTemeraria,
            TextBox tBoxMensaje,
            Label lblOrganismo) // Recibir el PictureBox como parámetro
        {
            try
            {
                int decimales = DataVariables.ObtenerNumeroDecimales();
                int numeroFilas = dataGridView.Rows.Count;

                PdfDocument pdfDoc = new PdfDocument();

                PdfPage pdfPage = pdfDoc.AddPage();
                XGraphics graph = XGraphics.FromPdfPage(pdfPage);

                XFont font10 = new XFont("Arial", 10, XFontStyle.Regular);
                XFont font8 = new XFont("Arial", 8, XFontStyle.Regular);
                XFont font10N = new XFont("Arial", 10, XFontStyle.Bold);
                XFont font8N = new XFont("Arial", 8, XFontStyle.Bold);
                XFont font12N = new XFont("Arial", 12, XFontStyle.Bold);
                XFont font16N = new XFont("Arial", 16, XFontStyle.Bold);

                // Crear el formateador de texto
                XTextFormatter textFormatter = new XTextFormatter(graph);
                string datoslblOrganismo = lblOrganismo.Text;
                string datostBoxExpediente = tBoxExpediente.Text;
                string datostBoxDescripcion = tBoxDescripcion.Text;
                string datostBoxPBL = tBoxPBL.Text;               
                string datostBoxPuntosTotal = tBoxPuntosTotal.Text;
                string datostBoxLicitadoresAdmitidos = tBoxLicitadoresAdmitidos.Text;
                string datoslblTextosFormulas = lblTextosFormulas.Text;
                string datoslblTextosTipoFormula = lblTextosTipoFormula.Text;

                // Fecha actual
                string fechaHoy = DateTime.Now.ToString("dd/MM/yyyy");

                // Dibujar la fecha en la parte inferior izquierda
                textFormatter.DrawString("Fecha: " + fechaHoy, font10, XBrushes.Black, new XRect(35, 820, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);


                // Dibujar el encabezado y el PictureBox
                DibujarEncabezadoYPictureBox(graph, textFormatter, pictureBoxEscudo,
                                             datoslblOrganismo, datostBoxExpediente, datostBoxDescripcion, datostBoxPBL, datostBoxLicitadoresAdmitidos, datostBoxPuntosTotal,
                                             font10, font10N, font12N, font16N, pdfPage);

                // Obtener los datos del DataGridView en texto
                string dataGridViewData = ObtenerDatosDataGridView(dataGridView);

                int startX = 35;
                int startY = 200;
                int rowHeight = 13;

                XPen pen = new XPen(XColors.Black, 0.5);
                int[] columnWidths = new int[dataGridView.Columns.Count];
                // Indices 0 to 6 assume the grid has at least 7 columns. The widths add up to 530
                // points, from x = 35 to 565, which matches the lines drawn under the winner
                // block. Any further columns get width 0.
                columnWidths[0] = 20;
                columnWidths[1] = 60;
                columnWidths[2] = 240;
                columnWidths[3] = 50;
                columnWidths[4] = 50;
                columnWidths[5] = 50;
                columnWidths[6] = 60;
                XStringAlignment[] columnAlignments = new XStringAlignment[dataGridView.Columns.Count];
                // Number columns align to the right, and the text columns at 1 and 2 align to the
                // left.
                columnAlignments[0] = XStringAlignment.Far;
                columnAlignments[1] = XStringAlignment.Near;
                columnAlignments[2] = XStringAlignment.Near;
                columnAlignments[3] = XStringAlignment.Far;
                columnAlignments[4] = XStringAlignment.Far;
                columnAlignments[5] = XStringAlignment.Far;
                columnAlignments[6] = XStringAlignment.Far;
                PdfPage pdfPage2 = null;
                XGraphics graph2 = null;

                // Any grid with more than 23 rows needs a second page for the chart, so the page
                // is created here. DibujarTabla and the branches below draw on graph2.
                if (numeroFilas > 23)
                {
                    pdfPage2 = pdfDoc.AddPage();
                    graph2 = XGraphics.FromPdfPage(pdfPage2);
                }


                // startY is passed by ref and comes back just below the last drawn row. The first
                // two branches below continue from that value.
                DibujarTabla(dataGridView, graph, graph2, font8N, font8, pen, startX, ref startY, rowHeight, columnWidths, columnAlignments, decimales, numeroFilas);

                // Para añadir siempre en el caso de hasta 23 filas del datagridview

                if (numeroFilas <= 23)
                {
                    // Dibujar los cuadros de texto y líneas debajo
                    DibujarBloqueTextoYLineas(graph, textFormatter, font10, font8, font10N, pen, pen, pen, pdfPage, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY, dataGridView, decimales);

                    // Mover el XRect para el gráfico y dibujar el gráfico
                    XRect rectChart = new XRect(25, startY + 20, 550, 170);  // Define las coordenadas y el tamaño del rectángulo        
                    // The chart goes 20 points below the winner block on the same page.
                    DibujarGraficoEnPDF(graph, chart, pdfPage, rectChart);
                }
                else if (numeroFilas > 23 && numeroFilas < 36)
                {
                    // Dibujar los cuadros de texto y líneas debajo
                    DibujarBloqueTextoYLineas(graph, textFormatter, font10, font8, font10N, pen, pen, pen, pdfPage, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY, dataGridView, decimales);

                    // Mover el XRect para el gráfico y dibujar el gráfico
                    XRect rectChart = new XRect(25, 40, 550, 170);  // Define las coordenadas y el tamaño del rectángulo       
                    // The block stays on page 1 while the chart goes to the top of page 2.
                    DibujarGraficoEnPDF(graph2, chart, pdfPage2, rectChart);
                }
                else if (numeroFilas >= 36 && numeroFilas <= 46)
                {
                    XTextFormatter textFormatter2 = new XTextFormatter(graph2);
                    if (pdfPage2 == null)
                    {
                        pdfPage2 = pdfDoc.AddPage();
                        graph2 = XGraphics.FromPdfPage(pdfPage2);
                    }
                    // Calcular la posición en base a cuántas líneas ocupó la tabla
                    startY = 40;   // Ajusta el margen para el gráfico

                    // Dibujar los cuadros de texto y líneas debajo
                    DibujarBloqueTextoYLineas(graph2, textFormatter2, font10, font8, font10N, pen, pen, pen, pdfPage2, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY, dataGridView, decimales);

                    // Mover el XRect para el gráfico y dibujar el gráfico
                    startY += 20;
                    XRect rectChart = new XRect(25, startY, 550, 170);  // Define las coordenadas y el tamaño del rectángulo
                    DibujarGraficoEnPDF(graph2, chart, pdfPage2, rectChart);
                }
                else if (numeroFilas > 46)
                {
                    XTextFormatter textFormatter2 = new XTextFormatter(graph2);
                    // With more than 46 rows, the table on page 2 ends lower the more rows there
                    // are. For example, 50 rows give (50 - 46) * 13 + 60 = 112 as the top of the
                    // winner block.
                    startY = (numeroFilas - 46) * rowHeight + 60;   // Ajusta el margen para el gráfico

                    // Dibujar los cuadros de texto y líneas debajo
                    DibujarBloqueTextoYLineas(graph2, textFormatter2, font10, font8, font10N, pen, pen, pen, pdfPage2, datoslblTextosTipoFormula, datoslblTextosFormulas, ref startY, dataGridView, decimales);

                    // Mover el XRect para el gráfico y dibujar el gráfico
                    startY += 20;
                    XRect rectChart = new XRect(25, startY, 550, 170);  // Define las coordenadas y el tamaño del rectángulo
                    DibujarGraficoEnPDF(graph2, chart, pdfPage2, rectChart);
                }
            

                // Mostrar un SaveFileDialog para seleccionar el destino
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Archivos PDF (*.pdf)|*.pdf";
                saveFileDialog.Title = "Guardar archivo PDF";

                // Mostrar el cuadro de diálogo y verificar si el usuario selecciona un archivo
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Guardar el PDF en la ruta seleccionada por el usuario
                    string pdfPath = saveFileDialog.FileName;  // Ruta seleccionada por el usuario
                    // Saving to a chosen path replaces an existing file there. The saved path is
                    // then opened with the system's default handler for PDF files.
                    pdfDoc.Save(pdfPath);

                    // Abrir el PDF generado
                    System.Diagnostics.Process.Start(pdfPath);
                }
              
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al generar PDF: " + ex.Message);
            }
        }


        // Método para obtener los datos del DataGridView en forma de texto
        private static string ObtenerDatosDataGridView(DataGridView dataGridView)
        {
            // Produces tab-separated cell values, one line per row. Null cells become empty text.
            string resultado = "Datos del DataGridView:\n";
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    resultado += cell.Value?.ToString() + "\t";
                }
                resultado += "\n";
            }
            return resultado;
        }
        private static void DibujarEncabezadoYPictureBox(XGraphics graph, XTextFormatter textFormatter, PictureBox pictureBoxEscudo,
                                                string datoslblOrganismo, string datostBoxExpediente, string datostBoxDescripcion, string datostBoxPBL, string datostBoxLicitadoresAdmitidos, string datostBoxPuntosTotal,
                                                XFont font10, XFont font10N, XFont font12N, XFont font16N, PdfPage pdfPage)
        {
            // Dibujar el PictureBox en el PDF
            if (pictureBoxEscudo.Image != null)
            {
                MemoryStream stream = new MemoryStream();
                pictureBoxEscudo.Image.Save(stream, pictureBoxEscudo.Image.RawFormat);
                // The stream must be rewound after Save, or XImage would read from its end.
                stream.Position = 0;
                // Cargar la imagen en PdfSharp
                XImage imgEscudo = XImage.FromStream(stream);
               
                double imgOriginalWidth = imgEscudo.PixelWidth;  // Ancho original en píxeles
                double imgOriginalHeight = imgEscudo.PixelHeight;  // Alto original en píxeles

                // Definir el tamaño máximo para la imagen
                double maxWidth = 40;  // Ancho máximo
                double maxHeight = 40;  // Alto máximo

                // Calcular la relación de aspecto de la imagen original
                double aspectRatio = imgOriginalWidth / imgOriginalHeight;

                // Calcular el tamaño ajustado de la imagen manteniendo la proporción
                double adjustedWidth = Math.Min(maxWidth,imgOriginalWidth);  // Usa el menor entre el ancho máximo y el ancho de la imagen original
                double adjustedHeight = adjustedWidth / aspectRatio;  // Calcula el alto basado en la relación de aspecto

                // Verificar que la altura ajustada no exceda el alto máximo
                if (adjustedHeight > maxHeight)
                {
                    adjustedHeight = maxHeight;  // Fija la altura a su máxima
                    adjustedWidth = adjustedHeight * aspectRatio;  // Ajusta el ancho para mantener la proporción
                }

                // Posición en el PDF
                double x = 35;
                double y = 25;

                // Dibujar la imagen con el tamaño ajustado en la posición deseada
                graph.DrawImage(imgEscudo, x, y, adjustedWidth, adjustedHeight);

            }

            // Dibujar los textos
            string texto = "Informe puntuaciones totales en la licitación.";
            XRect rect = new XRect(35, 75, pdfPage.Width.Point - 100, 30);
            graph.DrawString(texto, font12N, XBrushes.Black, rect, XStringFormats.TopLeft);
            // The body name sits to the right of the 40-point crest, which starts at x = 35.
            textFormatter.DrawString(datoslblOrganismo, font16N, XBrushes.Blue, new XRect(80, 35, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            textFormatter.DrawString("Expediente:", font10, XBrushes.Black, new XRect(35, 105, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxExpediente, font10N, XBrushes.Black, new XRect(100, 105, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            textFormatter.DrawString("Descripción:", font10, XBrushes.Black, new XRect(35, 125, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            // The description box is limited to 480 × 50, so long text wraps inside it. The price
            // line below starts at y = 180 to leave room.
            textFormatter.DrawString(datostBoxDescripcion, font10N, XBrushes.Black, new XRect(100, 125, 480, 50), XStringFormats.TopLeft);

            textFormatter.DrawString("Precio base de licitación:", font10, XBrushes.Black, new XRect(35, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxPBL, font10N, XBrushes.Black, new XRect(150, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            textFormatter.DrawString("Nº licitadores admitidos:", font10, XBrushes.Black, new XRect(250, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxLicitadoresAdmitidos, font10N, XBrushes.Black, new XRect(360, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            textFormatter.DrawString("Puntos:", font10, XBrushes.Black, new XRect(485, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxPuntosTotal, font10N, XBrushes.Black, new XRect(530, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
        }

        private static void DibujarTabla(DataGridView dataGridView, XGraphics graph, XGraphics graph2, XFont fontEncabezado, XFont fontCeldas, XPen pen, int startX, ref int startY, int rowHeight, int[] columnWidths, XStringAlignment[] columnAlignments, int decimales, int numeroFilas)
        {
            bool activaGraph2 = false;
            // -1 is the starting value, so any parsed total of 0 or more replaces it.
            decimal maxTotalPuntuacion = -1;
            int maxTotalPuntuacionRowIndex = -1;
            // Buscar la fila con el total de puntuación más alto

            for (int rowIndex = 0; rowIndex < dataGridView.Rows.Count; rowIndex++)
            {
                // Only the first row with the strictly highest total is highlighted, so on a tie
                // the earlier row wins. Cells that do not parse as decimal are skipped. If no row
                // parses, the index stays -1 and no row is highlighted.
                if (decimal.TryParse(dataGridView.Rows[rowIndex].Cells["Total Puntuación"].Value?.ToString(), out decimal totalPuntuacion))
                {
                    if (totalPuntuacion > maxTotalPuntuacion)
                    {
                        maxTotalPuntuacion = totalPuntuacion;
                        maxTotalPuntuacionRowIndex = rowIndex;
                    }
                }
            }

            // Dibujar encabezados en la primera página
            DibujarEncabezados(graph, startX, startY);
            startY += rowHeight; // Ajustar posición tras los encabezados

            // Dibujar filas
            for (int rowIndex = 0; rowIndex < dataGridView.Rows.Count; rowIndex++)
            {

                // Rows from index 46 onward continue on the second page. Headers are repeated
                // there at y = 35, so the 47th row starts at y = 48.
                if (rowIndex == 46 && numeroFilas > 46)
                {
                    activaGraph2 = true;
                    startY = 35; // Reiniciar la posición vertical en la página secundaria
                    DibujarEncabezados(graph2, startX, startY); // Dibujar encabezados en la nueva página
                    startY += rowHeight; // Ajustar posición tras los encabezados
                }

                // Definir margen izquierdo sin sangría
                int marginLeft = startX;

                // Seleccionar el gráfico adecuado según la página actual
                XGraphics currentGraph = activaGraph2 ? graph2 : graph;

                // Pintar de color amarillo la fila si el 'Total Puntuación' es el más alto
                if (rowIndex == maxTotalPuntuacionRowIndex)
                {
                    // The highlight is drawn before the cell text so the text stays on top of it.
                    currentGraph.DrawRectangle(XBrushes.LightYellow, new XRect(startX, startY, columnWidths.Sum(), rowHeight));
                }

                for (int colIndex = 0; colIndex < dataGridView.Columns.Count; colIndex++)
                {
                    var cellValue = dataGridView.Rows[rowIndex].Cells[colIndex].Value?.ToString() ?? "";

                    // Redondear el valor antes de formatearlo
                    if (dataGridView.Columns[colIndex].Name.StartsWith("Puntuación") || dataGridView.Columns[colIndex].Name.StartsWith("Total"))
                    {
                        if (decimal.TryParse(cellValue, out decimal decimalValue))
                        {
                            // "N" plus the configured decimals rounds and adds group separators in
                            // the current culture. For example, with 2 decimals 1234.567 becomes
                            // "1,234.57" under an English culture.
                            cellValue = decimalValue.ToString("N" + decimales.ToString());
                        }
                    }

                    // Si es la columna de "Total Puntuación", que esté en fuente Bold
                    var font = dataGridView.Columns[colIndex].Name == "Total Puntuación" ? fontEncabezado : fontCeldas;

                    // Configurar el color del texto
                    var brush = XBrushes.Black;

                    // Ajustar texto
                    cellValue = FormatearTexto(cellValue, currentGraph, font, columnWidths[colIndex] - 10);

                    // Ajustar posición Y para centrar el texto verticalmente
                    int textYPosition = startY + (rowHeight - font.Height) / 2;

                    var stringFormat = new XStringFormat();
                    stringFormat.Alignment = columnAlignments[colIndex];
                    XRect rect = new XRect(marginLeft + 5, textYPosition, columnWidths[colIndex] - 10, rowHeight);

                    currentGraph.DrawString(cellValue, font, brush, rect, stringFormat);

                    // Dibujar la línea vertical de separación de la celda
                    if (rowIndex != (dataGridView.Rows.Count) - 1) 
                    { 
                        currentGraph.DrawLine(pen, marginLeft + columnWidths[colIndex], startY, marginLeft + columnWidths[colIndex], startY + rowHeight);
                    }

                    marginLeft += columnWidths[colIndex];
                }
                startY += rowHeight;
            }

            // Dibujar línea inferior en la página correspondiente
            int tableWidth = columnWidths.Sum();

            if (numeroFilas > 46)
            {
                // The bottom rule is drawn at startY - rowHeight, that is, at the top edge of the
                // last row, on the page where the table ends.
                graph2.DrawLine(pen, startX, startY - rowHeight, startX + tableWidth, startY - rowHeight);
            }
            else
            {
                graph.DrawLine(pen, startX, startY - rowHeight, startX + tableWidth, startY - rowHeight);
            }
            void DibujarEncabezados(XGraphics currentGraph, int posX, int posY)
            {
                int marginLeft = posX; // Usar margen izquierdo en cada página
                for (int colIndex = 0; colIndex < dataGridView.Columns.Count; colIndex++)
                {
                    string headerText = dataGridView.Columns[colIndex].HeaderText;

                    // Cambiar a nombres abreviados para los encabezados personalizados
                    if (headerText.Contains("Puntuación Precio"))
                        headerText = "Punt. Precio";
                    else if (headerText.Contains("Puntuación CAF"))
                        headerText = "Punt. CAF";
                    else if (headerText.Contains("Puntuación JV"))
                        headerText = "Punt. JV";
                    else if (headerText.Contains("Total Puntuación"))
                        headerText = "Total Punt.";

                    // Each header cell draws its own bottom and right edges, which forms the grid
                    // lines under the headers.
                    currentGraph.DrawString(headerText, fontEncabezado, XBrushes.Black, new XRect(marginLeft, posY, columnWidths[colIndex], rowHeight), XStringFormats.Center);
                    currentGraph.DrawLine(pen, marginLeft, posY + rowHeight, marginLeft + columnWidths[colIndex], posY + rowHeight);
                    currentGraph.DrawLine(pen, marginLeft + columnWidths[colIndex], posY, marginLeft + columnWidths[colIndex], posY + rowHeight);
                    marginLeft += columnWidths[colIndex];
                }
            }
        }
        //Función que acorta el texto si es más extenso que la columna, lo acorta y añade "..."
        public static string FormatearTexto(string texto, XGraphics graph, XFont font, int anchoDisponible)
        {
            // Text that already fits is returned unchanged, with no ellipsis added.
            if (graph.MeasureString(texto, font).Width > anchoDisponible)
            {
                // The loop also stops on an empty string, so very narrow columns show just "...".
                while (graph.MeasureString(texto + "...", font).Width > anchoDisponible && texto.Length > 0)
                {
                    texto = texto.Substring(0, texto.Length - 1);
                }
                texto = texto + "...";
            }
            return texto;
        }
        public static void DibujarBloqueTextoYLineas(XGraphics graph, XTextFormatter textFormatter,
                                              XFont font10, XFont font8, XFont font10N,
                                              XPen pen, XPen pen2, XPen pen3,
                                              PdfPage pdfPage,
                                              string datoslblTextosTipoFormula, string datoslblTextosFormulas,
                                              ref int startY, DataGridView dataGridView, int decimales)
        {
            // Calcular el margen entre la tabla y este bloque de texto
            int marginBetweenTableAndText = 5;
            // The top rule of the block is drawn at the original startY, and the text starts 5
            // points below it.
            int startYFinal = startY + marginBetweenTableAndText;

            // Obtener los datos del ganador con más puntos en base a los totales en DataGridView
            decimal maxPuntuacionTotal = -1;
            string nombreLicitadorGanador = "";
            string nifGanador = "";
            decimal puntosPrecio = 0, puntosCAF = 0, puntosJV = 0;

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Cells["Total Puntuación"]?.Value != null &&
                    decimal.TryParse(row.Cells["Total Puntuación"].Value.ToString(), out decimal totalPuntos))
                {
                    // This uses the same strict "greater than" rule as the table highlight, so on
                    // a tie the block describes the same, earlier row that is highlighted.
                    if (totalPuntos > maxPuntuacionTotal)
                    {
                        maxPuntuacionTotal = totalPuntos;
                        nombreLicitadorGanador = row.Cells["Licitador"]?.Value?.ToString() ?? "";
                        nifGanador = row.Cells["NIF"]?.Value?.ToString() ?? "";

                        // Obtener los puntos específicos para precio, CAF y JV
                        puntosPrecio = row.Cells["Puntuación Precio"]?.Value != null ? Convert.ToDecimal(row.Cells["Puntuación Precio"].Value) : 0;
                        // Convert.ToDecimal throws on non-numeric cell values. That exception ends
                        // the whole report through the catch in GenerarPDF.
                        puntosCAF = row.Cells["Puntuación CAF"]?.Value != null ? Convert.ToDecimal(row.Cells["Puntuación CAF"].Value) : 0;
                        puntosJV = row.Cells["Puntuación JV"]?.Value != null ? Convert.ToDecimal(row.Cells["Puntuación JV"].Value) : 0;
                    }
                }
            }

            // Posicionar los cuadros de texto debajo de la tabla
            textFormatter.DrawString("Licitador con mayor puntuación:", font10, XBrushes.Black,
                                     new XRect(35, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            // Recortar el texto si excede el ancho disponible de 400 puntos
            string licitadorInfo = TruncateText(graph, nifGanador + " " + nombreLicitadorGanador, font10N, 400);

            // Mostrar la cadena conbinado del NIF y Nombre del Licitador
            textFormatter.DrawString(licitadorInfo
                                       , font10N, XBrushes.Black,
                                     new XRect(180, startYFinal, 600, pdfPage.Height.Point), XStringFormats.TopLeft);
            // Each line of the block is 15 points high, so the five lines take 75 points.
            startYFinal += 15;

            textFormatter.DrawString("Puntuación Criterio Precio:", font10, XBrushes.Black,
                                      new XRect(35, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(puntosPrecio.ToString("N" + decimales.ToString()), font10N, XBrushes.Black,
                                     new XRect(180, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            startYFinal += 15;

            textFormatter.DrawString("Puntuación Criterios CAF:", font10, XBrushes.Black,
                                      new XRect(35, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(puntosCAF.ToString("N" + decimales.ToString()), font10N, XBrushes.Black,
                                     new XRect(180, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            startYFinal += 15;

            textFormatter.DrawString("Puntuación Criterios JV:", font10, XBrushes.Black,
                                      new XRect(35, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(puntosJV.ToString("N" + decimales.ToString()), font10N, XBrushes.Black,
                                     new XRect(180, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            startYFinal += 15;

            textFormatter.DrawString("Total Puntuación:", font10, XBrushes.Black,
                                      new XRect(35, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            // If no total parsed, this prints the -1 starting value.
            textFormatter.DrawString(maxPuntuacionTotal.ToString("N" + decimales.ToString()), font10N, XBrushes.Black,
                                     new XRect(180, startYFinal, 270, pdfPage.Height.Point), XStringFormats.TopLeft);
            startYFinal += 15;

            // Añadir una línea por encima y otra por debajo del texto
            graph.DrawLine(pen, new XPoint(35, startY), new XPoint(565, startY));  // Línea superior
            graph.DrawLine(pen2, new XPoint(35, startYFinal), new XPoint(565, startYFinal));  // Línea inferior

            // Actualizar el startY al final de las líneas para poder añadir el gráfico después
            startY = startYFinal + 5;
        }

        /// <summary>
        /// Función auxiliar para truncar el texto en caso de exceso de longitud
        /// </summary>

        public static string TruncateText(XGraphics graph, string text, XFont font, double maxWidth)
        {
            double textWidth = graph.MeasureString(text, font).Width;

            // Si el texto cabe dentro del ancho máximo, retornarlo directamente
            if (textWidth <= maxWidth)
            {
                return text;
            }

            // Truncar el texto si excede el ancho máximo
            while (textWidth > maxWidth && text.Length > 0)
            {
                text = text.Substring(0, text.Length - 1); // Reducir el texto en un carácter
                textWidth = graph.MeasureString(text + "...", font).Width; // Medir el texto truncado
            }

            return text + "...";
        }

        public static void DibujarGraficoEnPDF(XGraphics graph, Chart chart, PdfPage pdfPage, XRect rect)
        {
            // Configurar el fondo del gráfico y el PDF en color blanco
            chart.ChartAreas[0].BackColor = Color.White;
            chart.BackColor = Color.White;

            // Borde del gráfico en negro
            chart.BorderlineColor = Color.Black;

            // Guardar el gráfico en un stream
            using (MemoryStream chartStream = new MemoryStream())
            {

                // Guardar la imagen del gráfico en el stream
                chart.SaveImage(chartStream, ChartImageFormat.Png);
                chartStream.Position = 0; // Leer la imagen desde el principio

                // Cargar la imagen del gráfico en el PDF
                XImage chartImage = XImage.FromStream(chartStream);

                // Dibujar la imagen del gráfico en el rectángulo indicado del PDF
                graph.DrawImage(chartImage, rect);
            }

            // Restaurar el fondo original del gráfico
            chart.ChartAreas[0].BackColor = Color.FromArgb(216, 225, 250);
            chart.BackColor = Color.FromArgb(216, 225, 250);

            // Añadir el borde al gráfico en la interfaz
            chart.BorderlineDashStyle = ChartDashStyle.Solid;
            chart.BorderlineWidth = 1;
            chart.BorderlineColor = Color.FromArgb(173, 187, 238);
        }
    }
}
