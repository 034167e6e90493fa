using PdfSharp.Pdf;
using PdfSharp.Drawing;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Forms;
using System.Linq;
using PdfSharp.Drawing.Layout;

namespace LicitEval
{
    // Clase para generar el PDF con los datos recibidos de dataGridView, lblMediaTodasOfertas, etc
    public class DataPdf
    {
        /// <summary>
        /// This builds the report from the current contents of the form's controls. Any exception
        /// is shown in a message box instead of being rethrown, and nothing is saved if the user
        /// cancels the dialog.
        /// </summary>
        public static void GenerarPDF(PictureBox pictureBoxEscudo, DataGridView dataGridView, Chart chart, TextBox tBoxExpediente, TextBox tBoxDescripcion, TextBox tBoxPBL, 
                                    Label lblNumLicitadores, Label lblMediaTodasOfertas, Label lblMediaBajas, Label lblMediaPorcienBajas, Label lblMediaOfertasIncluidas, Label lblImporteBajaTemeraria, TextBox tBoxMensaje, Label lblOrganismo, Label lblTituloTexto)
        {
            try
            {
                int decimales = DataVariables.ObtenerNumeroDecimales();
                int numeroFilas = dataGridView.Rows.Count;

                // Crear un nuevo documento PDF
                PdfDocument document = new PdfDocument();

                // Crear una página en el documento
                PdfPage page = document.AddPage();
                XGraphics gfx = XGraphics.FromPdfPage(page);

                // Fuente a tamaño 10 para pintar los textos
                XFont font10 = new XFont("Arial", 10, XFontStyle.Regular);
                XFont font8 = new XFont("Arial", 8, XFontStyle.Regular);
                XFont font10N = new XFont("Arial", 10, XFontStyle.Bold);
                XFont font8N = new XFont("Arial", 8, XFontStyle.Bold);
                XFont font12N = new XFont("Arial", 12, XFontStyle.Bold);
                XFont font16N = new XFont("Arial", 16, XFontStyle.Bold);

                // Crear un XTextFormatter
                XTextFormatter tf = new XTextFormatter(gfx);

                // Obtener el texto 
                string datoslblOrganismo = lblOrganismo.Text;
                string datostBoxExpediente = tBoxExpediente.Text;
                string datostBoxDescripcion = tBoxDescripcion.Text;
                string datostBoxPBL = tBoxPBL.Text;
                string datoslblNumLicitadores = lblNumLicitadores.Text;
                string datoslblMediaTodasOfertas = lblMediaTodasOfertas.Text;
                string datoslblMediaBajas = lblMediaBajas.Text;
                string datoslblMediaPorcienBajas = lblMediaPorcienBajas.Text;
                string datoslblMediaOfertasIncluidas = lblMediaOfertasIncluidas.Text;
                string datoslblImporteBajaTemeraria = lblImporteBajaTemeraria.Text;
                string datostBoxMensaje = tBoxMensaje.Text;
                string datoslblTituloTexto = lblTituloTexto.Text;
                // The date uses the day/month/year pattern no matter what the current culture is.
                string fecha = DateTime.Now.ToString("dd/MM/yyyy");
                // Pintamos la fecha en la parte inferior izquierda
                    tf.DrawString("Fecha: " + fecha, font10, 
                        XBrushes.Black, 
                        new XRect(35, 820, page.Width.Point, page.Height.Point), 
                        XStringFormats.TopLeft
                    );

                    // Llamamos a la función para dibujar el encabezado y el PictureBox
                DibujarEncabezadoYPictureBox(gfx, tf, pictureBoxEscudo, datoslblOrganismo, datostBoxExpediente, datostBoxDescripcion, datostBoxPBL, datoslblNumLicitadores, font10, font10N, font12N, font16N, page);

                // Agregar datos de textos
                string datosPrueba = ObtenerDatosDataGridView(dataGridView);

                // Dibujar tabla
                int startX = 35;  // Posición inicial en el eje X 
                int startY = 200;  // Posición inicial en el eje Y *****
                int rowHeight = 13; // Altura de las filas *****                

                // Agregar bordes
                XPen pen = new XPen(XColors.Black, 0.5);

                // Dibujar encabezados, contenido y bordes                              
                int[] columnWidths = new int[dataGridView.Columns.Count];
                // The widths and alignments assume at least eight grid columns and are given by
                // position. With fewer columns this throws, and with more, the extra columns get
                // width 0. The widths add up to 530 points, which fills the space between the
                // 35-point margins and 565.
                columnWidths[0] = 20; // Orden
                columnWidths[1] = 60; // Oferta
                columnWidths[2] = 180; // Empresa
                columnWidths[3] = 60; // Baja
                columnWidths[4] = 60; // Porcentaje
                columnWidths[5] = 40;
                columnWidths[6] = 70; // Admitido
                columnWidths[7] = 40; // Temeraria

                // Establece la alineacion de los datos de las filas
                XStringAlignment[] columnAlignments = new XStringAlignment[dataGridView.Columns.Count];
                columnAlignments[0] = XStringAlignment.Far;
                columnAlignments[1] = XStringAlignment.Near;
                columnAlignments[2] = XStringAlignment.Near;
                columnAlignments[3] = XStringAlignment.Far;
                columnAlignments[4] = XStringAlignment.Far;
                columnAlignments[5] = XStringAlignment.Far;
                columnAlignments[6] = XStringAlignment.Center;
                columnAlignments[7] = XStringAlignment.Center;

                // Establecer variables por defecto para el nuevo grafico
                PdfPage newPage = null;
                XGraphics newGraph = null;


                // Above 23 rows the chart and the summary block no longer fit under the table, so
                // a second page is created before the table is drawn. DibujarTabla receives
                // newGraph, which is still null when there are 23 rows or fewer.
                if (numeroFilas > 23)
                {
                    // Crear una nueva página en el documento
                    newPage = document.AddPage();
                    newGraph = XGraphics.FromPdfPage(newPage);
                }

                    // startY is passed by reference and comes back one row below the last drawn
                    // row, which is where the summary block is placed in the branches that stay on
                    // page one.
                    DibujarTabla(dataGridView, gfx, newGraph, font8N, font8, pen, startX, ref startY, rowHeight, columnWidths, columnAlignments, decimales, numeroFilas);

                // The layout depends on the row count. Up to 23 rows, everything goes on one page.
                // From 24 to 35, the summary stays on page one and the chart moves to page two.
                // From 36 to 46, both go to the top of page two. Above 46, both go on page two
                // below the rows that spill over.
                if (numeroFilas <= 23)
                {
                    // Dibujar el cuadro de texto y datos numericos a la derecha
                    DibujarBloqueTextoYLineas(gfx, tf, font10, font8, font10N, pen, pen, pen, page, datoslblTituloTexto, datostBoxMensaje, datoslblMediaTodasOfertas, datoslblMediaBajas,
                        datoslblMediaPorcienBajas, datoslblMediaOfertasIncluidas, datoslblImporteBajaTemeraria, ref startY);

                    // Muestra del gráfico primer cuadrante
                    XRect rect = new XRect(25, startY + 20, 550, 170);

                    // Llamamos a la función con el Chart y el XGraphics
                    DibujarGraficoEnPDF(gfx, chart, page, rect);
                }
                else if(numeroFilas > 23 && numeroFilas < 36)
                {
                    // Dibujar el cuadro de texto y datos numericos a la derecha
                    DibujarBloqueTextoYLineas(gfx, tf, font10, font8, font10N, pen, pen, pen, page, datoslblTituloTexto, datostBoxMensaje, datoslblMediaTodasOfertas, datoslblMediaBajas,
                        datoslblMediaPorcienBajas, datoslblMediaOfertasIncluidas, datoslblImporteBajaTemeraria, ref startY);

                    // Muestra del gráfico primer cuadrante
                    XRect rect = new XRect(25, 40, 550, 170);

                    // Llamamos a la función con el Chart y el XGraphics
                    DibujarGraficoEnPDF(newGraph, chart, newPage, rect);
                }
                else if (numeroFilas >= 36 && numeroFilas <= 46)
                {
                    // Dibujar el XTextFormatter XGraphics
                    XTextFormatter tf2 = new XTextFormatter(newGraph);

                    // At 36 to 46 rows newPage was already created by the check above, so this
                    // branch only adds a page if that creation did not happen.
                    if (newPage == null) // en caso de que no lleguen a crearse nada dentro de 46 filas
                    {
                        newPage = document.AddPage();
                        newGraph = XGraphics.FromPdfPage(newPage);
                    }
                    

                    // The table fills page one here, so the summary starts near the top of page
                    // two.
                    startY = 40;

                    // Dibujar el cuadro de texto y datos numericos a la derecha
                    DibujarBloqueTextoYLineas(newGraph, tf2, font10, font8, font10N, pen, pen, pen, newPage, datoslblTituloTexto, datostBoxMensaje, datoslblMediaTodasOfertas, datoslblMediaBajas,
                        datoslblMediaPorcienBajas, datoslblMediaOfertasIncluidas, datoslblImporteBajaTemeraria, ref startY);

                    // Espacio
                    startY += 20;

                    // Muestra del gráfico primer cuadrante
                    XRect rect = new XRect(25, startY, 550, 170);

                    // Llamamos a la función con el Chart y el XGraphics
                    DibujarGraficoEnPDF(newGraph, chart, newPage, rect);
                }
                else if (numeroFilas > 46)
                {
                    // Dibujar el XTextFormatter 
                    XTextFormatter tf3 = new XTextFormatter(newGraph);                   

                    // Dibujar el cuadro de texto y datos numericos a la derecha
                    startY = ((numeroFilas - 46) * rowHeight) + 60;
                    DibujarBloqueTextoYLineas(newGraph, tf3, font10, font8, font10N, pen, pen, pen, newPage, datoslblTituloTexto, datostBoxMensaje, datoslblMediaTodasOfertas, datoslblMediaBajas,
                        datoslblMediaPorcienBajas, datoslblMediaOfertasIncluidas, datoslblImporteBajaTemeraria, ref startY);

                    // Espacio
                    startY += 20;

                    // Muestra del gráfico primer cuadrante
                    XRect rect = new XRect(25, startY, 550, 170);

                    // Llamamos a la función con el Chart y el XGraphics
                    DibujarGraficoEnPDF(newGraph, chart, newPage, rect);
                }              

                // Guardar el archivo 
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Filter = "Archivos PDF (*.pdf)|*.pdf",
                    Title = "Guardar archivo PDF"
                };  

                // Ver que se ha guardado el archivo
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = saveFileDialog.FileName;
                    // Save writes the whole document, so any pages created but left empty are
                    // included too.
                    document.Save(filePath);

                    // Abrir el archivo PDF después de guardarlo
                    System.Diagnostics.Process.Start(filePath);
                }
                
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al generar PDF: " + ex.Message);
            }
        }        

        // Función para obtener los datos del DataGridView
        private static string ObtenerDatosDataGridView(DataGridView dataGridView)
        {
            // The result is assigned by the caller but never drawn. Building it visits every cell
            // once.
            string datos = "Datos del DataGridView:\n";

            foreach (DataGridViewRow fila in dataGridView.Rows)
            {
                foreach (DataGridViewCell celda in fila.Cells)
                {
                    datos += celda.Value?.ToString() + "\t"; // Agregar cada valor de la celda
                }
                datos += "\n"; // Nueva línea para cada fila
            }

            return datos; // Retornar todos los datos como string
        }

        // Función para dibujar el encabezado y el PictureBox
        private static void DibujarEncabezadoYPictureBox(XGraphics graph, XTextFormatter textFormatter, PictureBox pictureBoxEscudo, string datoslblOrganismo, string datostBoxExpediente, string datostBoxDescripcion
            , string datostBoxPBL, string datoslblNumLicitadores, XFont font10, XFont font10N, XFont font12N, XFont font16N, PdfPage pdfPage)
        {
            // Convertir la imagen del PictureBox a una imagen de PdfSharp
            if (pictureBoxEscudo.Image != null)
            {
                // Convertir la imagen del PictureBox a un MemoryStream
                var imageStream = new MemoryStream();
                // The image is re-encoded in its own RawFormat so that XImage can recognise it
                // from the stream.
                pictureBoxEscudo.Image.Save(imageStream, pictureBoxEscudo.Image.RawFormat);
                // XImage reads from the current position. Without this reset it would start at the
                // end of the stream and find no data.
                imageStream.Position = 0; // MUY IMPORTANTE: Reiniciar la posición del stream

                // Cargar la imagen en XImage para PdfSharp
                XImage xImage = XImage.FromStream(imageStream);

                // Obtener las dimensiones originales de la imagen
                double originalWidth = xImage.PixelWidth;
                double originalHeight = xImage.PixelHeight;

                // Determinar los tamaños máximos permitidos
                double maxWidth = 40; // Ancho máximo del cuadrado en puntos
                double maxHeight = 40; // Alto máximo del cuadrado en puntos

                // Calcular el factor de escala manteniendo la proporción original
                double aspectRatio = originalWidth / originalHeight;
                // The width is capped at the smaller of 40 points and the pixel width, and the
                // height is derived from the ratio. For example, a 200x400 image gives a width of
                // 40 and a height of 80, which is then capped to 40 by 20.
                double scaledWidth = Math.Min(maxWidth, originalWidth); // Limitar el ancho al máximo permitido
                double scaledHeight = scaledWidth / aspectRatio; // Calcular el alto proporcional


                // Ajustar si el alto calculado supera el máximo permitido
                if (scaledHeight > maxHeight)
                {
                    scaledHeight = maxHeight; // Limitar el alto al máximo permitido
                    scaledWidth = scaledHeight * aspectRatio; // Calcular el ancho proporcional
                }

                // Posición de la imagen (esquina superior izquierda con margen)
                double x = 35; // Margen izquierdo
                double y = 25; // Margen superior

                // Dibujar la imagen proporcionalmente en el PdfSharp
                graph.DrawImage(xImage, x, y, scaledWidth, scaledHeight);
            }
            //*** Pintar en el PDF ***

            // Encabezado
            string text = "Informe sobre ofertas anormalmente bajas.";
            XRect rect = new XRect(35, 75, (pdfPage.Width.Point - 100), 30);
            graph.DrawString(text, font12N, XBrushes.Black, rect, XStringFormats.TopLeft);

            // Organismo
            textFormatter.DrawString(datoslblOrganismo, font16N, XBrushes.Blue,
                new XRect(80, 35, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            // Expediente
            textFormatter.DrawString("Expediente:", font10, XBrushes.Black,
                new XRect(35, 105, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxExpediente, font10N, XBrushes.Black,
                new XRect(100, 105, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            // Descripción
            textFormatter.DrawString("Descripción:", font10, XBrushes.Black,
                new XRect(35, 125, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxDescripcion, font10N, XBrushes.Black,
                new XRect(100, 125, 480, 50), XStringFormats.TopLeft);

            // Precio Base de Licitación
            textFormatter.DrawString("Precio base de licitación:", font10, XBrushes.Black,
                new XRect(35, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datostBoxPBL, font10N, XBrushes.Black,
                new XRect(150, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);

            // Número de Licitadores
            textFormatter.DrawString("Número de licitadores:", font10, XBrushes.Black,
                new XRect(280, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
            textFormatter.DrawString(datoslblNumLicitadores, font10N, XBrushes.Black,
                new XRect(390, 180, pdfPage.Width.Point, pdfPage.Height.Point), XStringFormats.TopLeft);
        }                

        // Función para dibujar la tabla en el PDF  ********* FUNCIÓN PRINCIPAL *********
        private static void DibujarTabla(DataGridView dataGridView, XGraphics graph, XGraphics graph2, XFont fontEncabezado, XFont fontCeldas, XPen pen, int startX, ref int startY,
            int rowHeight, int[] columnWidths, XStringAlignment[] columnAlignments, int decimales, int numeroFilas)
        {
            // This draws the header cells with a bottom rule and a right rule for each one.
            void DibujarEncabezados(XGraphics currentGraph, int x, int y)
            {
                for (int i = 0; i < dataGridView.Columns.Count; i++)
                {
                    currentGraph.DrawString(dataGridView.Columns[i].HeaderText, fontEncabezado, XBrushes.Black,
                        new XRect(x, y, columnWidths[i], rowHeight),
                        XStringFormats.Center);

                    // Dibujar líneas de la tabla
                    currentGraph.DrawLine(pen, x, y + rowHeight, x + columnWidths[i], y + rowHeight);
                    currentGraph.DrawLine(pen, x + columnWidths[i], y, x + columnWidths[i], y + rowHeight);

                    x += columnWidths[i];
                }
            }
            bool useGraph2 = false;
            // Dibujar encabezados
            DibujarEncabezados(graph, startX, startY);

            startY += rowHeight;

            // Dibujar filas y datos
            for (int row = 0; row < dataGridView.Rows.Count; row++)
            {
                // From row 46 on, rows go to the second page under a fresh header at y = 35. The
                // switch happens only when there are more than 46 rows, so with exactly 46 rows
                // everything stays on the first page.
                if (row == 46 && numeroFilas > 46)
                {
                    useGraph2 = true;
                    startY = 35; // Reiniciar la posición en el segundo gráfico
                    DibujarEncabezados(graph2, startX, startY);
                    startY += rowHeight;
                }

                int x = startX;

                // Usar el gráfico adecuado
                var currentGraph = useGraph2 ? graph2 : graph;

                for (int col = 0; col < dataGridView.Columns.Count; col++)
                {
                    // Obtener el valor de la celda y convertirlo a string
                    var cellValue = dataGridView.Rows[row].Cells[col].Value;
                    string cellValueString = cellValue?.ToString() ?? "";

                    // Verificar si el valor es un booleano y convertirlo a "Sí" o "No"
                    if (dataGridView.Columns[col].Name == "Admitido")
                    {
                        // The Admitido cell may hold "True" or "False". Anything that does not
                        // parse as a bool is shown unchanged.
                        if (bool.TryParse(cellValueString, out bool boolValue))
                        {
                            cellValueString = boolValue ? "Sí" : "No";
                        }
                    }
                    // Amounts are always shown with two decimals. Only the percentage follows the
                    // configured decimal count.
                    if (dataGridView.Columns[col].Name == "Oferta" || dataGridView.Columns[col].Name == "Baja") // ** Primero cuando son oferta o baja
                    {
                        if (decimal.TryParse(cellValueString, out decimal decimalValue))
                        {
                            cellValueString = decimalValue.ToString("#,0.00"); // Dos decimales fijo
                        }
                    }
                    else if(dataGridView.Columns[col].Name == "% Baja")
                    {
                        if (decimal.TryParse(cellValueString, out decimal decimalValue))
                        {
                            cellValueString = decimalValue.ToString("N" + decimales); // Decimales configurados
                        }
                    }

                    XBrush cellTextColor = XBrushes.Black;

                    // Pintar de rojo las celdas que superan el importe a partir del cual se considera baja temeraria
                    if (dataGridView.Columns[col].Name == "Oferta Temeraria" && cellValueString == "Sí")
                    {
                        cellTextColor = XBrushes.Red; 
                    }
                    else if (dataGridView.Columns[col].Name == "Admitido" && cellValueString == "No")
                    {
                        cellTextColor = XBrushes.Red; 
                    }
                    else if ((dataGridView.Columns[col].Name == "Oferta Temeraria" && cellValueString == "No") || (dataGridView.Columns[col].Name == "Admitido" && cellValueString == "Sí"))
                    {
                        cellTextColor = XBrushes.Blue; 
                    }

                    // Ajustar el texto dentro de la columna
                    cellValueString = FormatearTexto(cellValueString, currentGraph, fontCeldas, columnWidths[col] - 10);

                    // Ajustar la posición y para centrar el texto verticalmente
                    int centeredY = startY + (rowHeight - fontCeldas.Height) / 2;

                    // Dibujar el texto dentro de la columna
                    XStringFormat format = new XStringFormat
                    {
                        Alignment = columnAlignments[col] // Alineación de cada columna
                    };

                    XRect rect = new XRect(x + 5, centeredY, columnWidths[col] - 10, rowHeight);
                    currentGraph.DrawString(cellValueString, fontCeldas, cellTextColor, rect, format);

                    // Líneas verticales
                    if (row != dataGridView.Rows.Count - 1)
                    {
                        currentGraph.DrawLine(pen, x + columnWidths[col], startY, x + columnWidths[col], startY + rowHeight);
                    }
                    // Mover la posición X para la siguiente columna
                    x += columnWidths[col];
                }

                // Mover la posición Y para la siguiente fila
                startY += rowHeight;
            }

            // Dibujar el borde inferior de la tabla
            int totalWidth = columnWidths.Sum();
            // The bottom border has to go on the page that holds the last row. startY is one row
            // past it, so subtracting rowHeight lands on that row's top edge.
            if (numeroFilas > 46)
            {
                graph2.DrawLine(pen, startX, startY - rowHeight, startX + totalWidth, startY - rowHeight); // Línea inferior
            }
            else
            {
                graph.DrawLine(pen, startX, startY - rowHeight, startX + totalWidth, startY - rowHeight); // Línea inferior
            }
                    
        }

        // Método para ajustar el texto (puntos suspensivos al final si es demasiado largo)
        public static string FormatearTexto(string texto, XGraphics graph, XFont font, int anchoDisponible)
        {
            if (graph.MeasureString(texto, font).Width > anchoDisponible)
            {
                // The length test stops the loop if not even "..." fits. In that case the result
                // is just "...", which may still overflow the column.
                while (graph.MeasureString(texto + "...", font).Width > anchoDisponible && texto.Length > 0)
                {
                    texto = texto.Substring(0, texto.Length - 1); // Quitar caracteres hasta que la longitud se acabe
                }
                texto += "..."; // Añadir puntos suspensivos si la longitud supera el tamaño disponible
            }
            return texto;
        }

        // Función para dibujar todos los textos y lineas del PDF excepto los encabezados
        public static void DibujarBloqueTextoYLineas(XGraphics graph, XTextFormatter textFormatter, XFont font10, XFont font8, XFont font10N, XPen pen, XPen pen2, XPen pen3, PdfPage pdfPage,
            string datoslblTituloTexto, string datostBoxMensaje, string datoslblMediaTodasOfertas, string datoslblMediaBajas, string datoslblMediaPorcienBajas, string datoslblMediaOfertasIncluidas,
            string datoslblImporteBajaTemeraria, ref int startY)
        {
            // *** Pintar en el PDF ***

            // Pintar los textos (primera columna)
            int startYAux = 5;
            int posY = startY + startYAux;
            textFormatter.DrawString(datoslblTituloTexto, font10, XBrushes.Black,
            new XRect(35, posY, 270, pdfPage.Height.Point), XStringFormats.TopLeft); // Título
            posY += 25;
            textFormatter.DrawString(@"Se considerarán, en principio, desproporcionadas o temerarias las ofertas que se encuentren en los siguientes supuestos:", font8, XBrushes.Black,
            new XRect(35, posY, 270, pdfPage.Height.Point), XStringFormats.TopLeft); // Mensaje pequeño
            posY += 20;
            textFormatter.DrawString(datostBoxMensaje, font8, XBrushes.Black,
            new XRect(35, posY, 265, pdfPage.Height.Point), XStringFormats.TopLeft); // Importe

            // Crear el contexto para medir el ancho del texto
            XGraphics pdfGfx = XGraphics.CreateMeasureContext(new XSize((pdfPage.Width), (pdfPage.Height)),
                                                              XGraphicsUnit.Point, XPageDirection.Downwards);
            
            // posY is both passed and updated in the call. The first value goes back 20 points so
            // the numeric column starts level with the title on the left, and each following row
            // adds 20 to it.
            DibujarTextoDerecha(textFormatter, pdfGfx, pdfPage, font10, font10N, "Media de todas la ofertas:", datoslblMediaTodasOfertas, posY = posY - 20);
            DibujarTextoDerecha(textFormatter, pdfGfx, pdfPage, font10, font10N, "Media de todas las bajas:", datoslblMediaBajas, posY = posY + 20);
            DibujarTextoDerecha(textFormatter, pdfGfx, pdfPage, font10, font10N, "Media porcentual de todas las bajas:", datoslblMediaPorcienBajas, posY = posY + 20);
            DibujarTextoDerecha(textFormatter, pdfGfx, pdfPage, font10, font10N, "Media de ofertas computables:", datoslblMediaOfertasIncluidas, posY = posY + 20);
            DibujarTextoDerecha(textFormatter, pdfGfx, pdfPage, font10, font10N, "Importe a partir del cual es baja temeraria:", datoslblImporteBajaTemeraria, posY = posY + 20);

            // Pintar las lineas una vez terminado
            graph.DrawLine(pen, new XPoint(35, startY), new XPoint(565, startY));
            graph.DrawLine(pen2, new XPoint(35, posY + 20), new XPoint(565, posY + 20));
            graph.DrawLine(pen3, new XPoint(302, startY), new XPoint(302, posY + 20));

            // Actualizar la posición Y
            startY = posY + 20;
        }

        // Función para dibujar texto alineado a la derecha sin sobrescribir
        private static void DibujarTextoDerecha(XTextFormatter textFormatter, XGraphics pdfGfx, PdfPage pdfPage, XFont font10, XFont font10N, string label, string value, int yPosition)
        {
            // Mostrar primero las label del texto de media            
            textFormatter.DrawString(label, font10, XBrushes.Black, // Primero las label
                new XRect(310, yPosition, pdfPage.Width.Point, pdfPage.Height.Point),
                XStringFormats.TopLeft);

            // Calcular el ancho del texto para alinearlo a la derecha            
            XSize textSize = pdfGfx.MeasureString(value, font10N);
            // The value is right-aligned against the 35-point margin. For example, a value 60
            // points wide on a 595-point page starts at x = 500.
            double rightAlignX = pdfPage.Width.Point - textSize.Width - 35; // Ajustado para el margen derecho (35 = margen exterior)
            

            // Dibujar el texto alineado a la derecha
            textFormatter.DrawString(value, font10N, XBrushes.Black,
                new XRect(rightAlignX, yPosition, textSize.Width, pdfPage.Height.Point),
                XStringFormats.TopLeft);
        }

        // Función para dibujar el gráfico Chart de dataVisualization en el PDF
        public static void DibujarGraficoEnPDF(XGraphics graph, Chart chart, PdfPage pdfPage, XRect rect)
        {
            // Configura el fondo del gráfico a blanco
            chart.ChartAreas[0].BackColor = Color.White; 
            chart.BackColor = Color.White; 
            chart.BorderlineColor = Color.Black; 

            // Guardar el gráfico como una imagen temporal
            using (var ms = new MemoryStream())
            {
                // Guardar el chart como PNG
                chart.SaveImage(ms, ChartImageFormat.Png);
                ms.Position = 0; // Leer la imagen desde el principio

                // Usar la imagen como fuente en el PDF
                var img = XImage.FromStream(ms);

                // Dibujar la imagen en el PDF
                graph.DrawImage(img, rect);
            }

            // Restablecer el color del fondo del chart para que siga igual en la app
            chart.ChartAreas[0].BackColor = Color.FromArgb(216, 225, 250);
            chart.BackColor = Color.FromArgb(216, 225, 250);
            chart.BorderlineDashStyle = ChartDashStyle.Solid;
            chart.BorderlineWidth = 1;
            chart.BorderlineColor = Color.FromArgb(173, 187, 238);
        }

    }
}
