/*
 * Handles the grids, chart and menus of the tender evaluation form. In the first grid, each
 * committed numeric Oferta recomputes Baja and % Baja for every row against the base tender price.
 * It then runs detection, the averages and the rule text in a fixed order. Cell formatting
 * handlers turn the stored numeric strings into display text, using currency, the decimales count
 * or Supera PBL, and paint handlers redraw column headers in bold. KeyPress handlers turn a typed
 * dot into a comma in the PBL box and in the Oferta editors, because these values are parsed with
 * the current culture. Menu and toolbar items send calculation, ordering, charting and PDF export
 * to the routine for the selected tab, while the row handlers keep the bidder count label in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using NCalc;
using Point = System.Drawing.Point;

namespace LicitEval
{
    public partial class LicitEval : Form
    {
        /// <summary>
        /// Fills Baja and % Baja for every filled row of the first grid from the base price in
        /// tBoxPBL. Example: PBL 100000 and Oferta 80000 give Baja 20000 and % Baja 20. Oferta
        /// 110000 gives Baja -10000 and % Baja -10, which the formatting handler shows as Supera
        /// PBL. Rows whose Oferta is empty or DBNull keep whatever Baja they already had.
        /// </summary>
        private void Calcular()
        {
            // The base tender price is parsed with the current culture, so in a comma-decimal
            // culture the text must use a comma; the KeyPress handler below turns a typed dot into
            // a comma for this reason. If the text does not parse, or is zero, no row is touched
            // and the message is shown once.
            if (decimal.TryParse(tBoxPBL.Text, out decimal precioBaseLicitacion) && precioBaseLicitacion != 0)
            {
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    // The new-row placeholder and empty offers are skipped, so Convert.ToDecimal
                    // below only receives a real value; CellEndEdit clears cells whose text does
                    // not parse.
                    if (!row.IsNewRow 
                        && row.Cells["Oferta"].Value != null 
                        && row.Cells["Oferta"].Value != DBNull.Value)
                    {
                        decimal oferta = Convert.ToDecimal(row.Cells["Oferta"].Value);

                        // 1) Diferencia (bien sea positiva o negativa)
                        decimal diferencia = precioBaseLicitacion - oferta;

                        // 2) Porcentaje real (positivo o negativo)
                        decimal porcientoDiferencia = (diferencia / precioBaseLicitacion) * 100;

                        // 3) Guardar en celdas “Baja” y “% Baja”

                        row.Cells["Baja"].Value = diferencia.ToString();
                        // Both results are stored unrounded as strings in the current culture, so
                        // CellFormatting and MostrarGrafico read them back by parsing text, and
                        // rounding happens only at display.
                        row.Cells["% Baja"].Value = porcientoDiferencia.ToString(); 
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce el Precio Base de Licitación.");
            }
        }

        /// <summary>
        /// Runs for each cell as it is painted and rewrites e.Value for display only; the stored
        /// cell values stay the numeric strings written by Calcular. The ReadOnly flags are set
        /// again on every call, and any exception, such as a missing column name, is caught and
        /// shown in a message box.
        /// </summary>
        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {

                // Hacer readonly la columna 2, 3 y 4
                dataGridView1.Columns["Baja"].ReadOnly = true;
                dataGridView1.Columns["Oferta Temeraria"].ReadOnly = true;
                dataGridView1.Columns["% Baja"].ReadOnly = true;


                // Row -1 is the header, and the last row is taken to be the new-row placeholder,
                // so neither gets the formatting below.
                if (e.RowIndex != -1 && e.RowIndex < dataGridView1.Rows.Count - 1)
                {
                

                    // 1) Formato y visualización de BAJA

                    if (e.ColumnIndex == dataGridView1.Columns["Baja"].Index && e.Value != null)
                    {
                        if (decimal.TryParse(e.Value.ToString(), out decimal d))
                        {
                            // A negative Baja means the offer is above the base price, because
                            // Calcular subtracts the offer from the price.
                            if (d < 0)
                            {
                                e.Value = "Supera PBL";
                                e.FormattingApplied = true;
                                e.CellStyle.ForeColor = Color.Red;
                                e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                            else
                            {
                                // This N string is parsed again by step 2, which accepts group
                                // separators. A non-negative Baja therefore ends in currency with
                                // two decimals and the current culture's separators, e.g. 20000
                                // shows as 20,000.00 € in an English culture.
                                e.Value = d.ToString("N" + decimales);
                                e.FormattingApplied = true;
                                e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                        }
                    }

                    // 2) Formato de moneda para OFERTA y BAJA

                    if ((e.ColumnIndex == dataGridView1.Columns["Oferta"].Index || e.ColumnIndex == dataGridView1.Columns["Baja"].Index)
                        && e.Value != null
                        && e.Value != DBNull.Value)
                    {
                        // For Baja this step sees the value already rewritten by step 1. The text
                        // Supera PBL does not parse, so it keeps its wording and red colour.
                        if (decimal.TryParse(e.Value.ToString(), out decimal valor))
                        {
                            // This pattern always shows two decimals, whatever decimales holds.
                            e.Value = valor.ToString("#,0.00 €");
                            e.FormattingApplied = true;
                            e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        }
                    }

                    // 3) Ajuste de texto/colores para Oferta Temeraria (Sí/No)

                    if (dataGridView1.Columns.Contains("Oferta Temeraria") &&
                        e.ColumnIndex == dataGridView1.Columns["Oferta Temeraria"].Index &&
                        e.Value != null)
                    {
                        // Only the exact texts Sí and No are styled, Sí in red and No in green,
                        // and other values keep the default style. A new bold Font is built for
                        // each such cell.
                        if (e.Value.ToString() == "Sí" || e.Value.ToString() == "No")
                        {
                            e.CellStyle.ForeColor = (e.Value.ToString() == "Sí") ? Color.Red : Color.Green;
                            e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            e.CellStyle.Font = new Font(dataGridView1.Font, FontStyle.Bold);
                        }
                    }

                    // 4) Mostrar el % Baja con signo y decimales

                    if (dataGridView1.Columns.Contains("% Baja") &&
                        e.ColumnIndex == dataGridView1.Columns["% Baja"].Index &&
                        e.Value != null)
                    {
                        if (decimal.TryParse(e.Value.ToString(), out decimal valorBaja))
                        {
                            // Rounds to decimales places with group separators, e.g. 20.5 with
                            // decimales 2 shows 20.50; a negative percentage for an offer above
                            // the base price keeps its minus sign.
                            e.Value = valorBaja.ToString("N" + decimales); 
                        }
                    }


                    if (dataGridView1.Columns[e.ColumnIndex].Name == "Oferta Temeraria" &&
                        e.Value != null)
                    {
                        if (e.Value.ToString() == "Sí" || e.Value.ToString() == "No")
                        {
                            e.CellStyle.ForeColor = (e.Value.ToString() == "Sí") ? Color.Red : Color.Green;
                            e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                            e.CellStyle.Font = new Font(dataGridView1.Font, FontStyle.Bold);
                        }
                    }
                    if (e.ColumnIndex == dataGridView1.Columns["% Baja"].Index && e.Value != null)
                    {
                        // This writes the cell's own Style, which stays set after the event,
                        // unlike e.CellStyle, which only affects the current paint.
                        dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex]
                            .Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }
                }

                if (e.RowIndex >= 0 && e.RowIndex < dataGridView1.Rows.Count - 1)
                {

                    // 5) Ajuste de texto/colores para Oferta Temeraria (Sí/No)

                    if (dataGridView1.Columns[e.ColumnIndex].Name == "Oferta Temeraria")

                    {
                        if (dataGridView1.Columns.Contains("Oferta Temeraria") &&
                            e.ColumnIndex == dataGridView1.Columns["Oferta Temeraria"].Index &&
                            e.Value != null)
                        {
                            if (e.Value.ToString() == "Sí" || e.Value.ToString() == "No")
                            {
                                e.CellStyle.ForeColor = (e.Value.ToString() == "Sí") ? Color.Red : Color.Green;
                                e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                                e.CellStyle.Font = new Font(dataGridView1.Font, FontStyle.Bold);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ocurrió un error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        
        public void dataGridView1_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Subtracting one leaves out the new-row placeholder. InformacionArt85 later reads
            // this label back with Convert.ToInt32, so it must keep holding a plain integer.
            lblNumLicitadores.Text = (dataGridView1.Rows.Count - 1).ToString();
        }

        public void dataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Uses the same count as on add, so the label also follows deletions.
            lblNumLicitadores.Text = (dataGridView1.Rows.Count - 1).ToString();
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (dataGridView1.Columns[e.ColumnIndex].Name == "Oferta" || dataGridView1.Columns[e.ColumnIndex].Name == "Baja")
            {
                // An empty cell fails the parse too, because its null value gives null to
                // TryParse. Clearing an Oferta or Baja cell therefore shows the error and stores
                // DBNull.
                if (!decimal.TryParse(dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString(), out _))
                {
                    MessageBox.Show("Debes ingresar un número válido en esta celda.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Setting DBNull changes the cell value again, which raises CellValueChanged
                    // for the same cell.
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = DBNull.Value;
                }
            }
        }

        // Este evento se dispara cada vez que cambie el valor de una celda
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits to Oferta trigger recalculation. Calcular refreshes Baja and % Baja for
            // all rows before the other four steps run, and the Calcular menu item runs the same
            // five steps in the same order.
            if (e.ColumnIndex == dataGridView1.Columns["Oferta"].Index)
            {
                // Verificar si el valor es numérico (o un número escrito como texto)
                if (dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null &&
                    decimal.TryParse(dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out _))
                {
                    // Calcular la baja y mostrar el mensaje solo si es un número válido
                    Calcular();
                    DetectarOfertasAnormalmenteBajas();
                    CalcularMediaPorcien();
                    CalcularMediaBajas();
                    Informacion();
                }
                else
                {
                    // Si no es numérico, mostrar un mensaje de error
                    MessageBox.Show("Introduce un valor válido para la oferta.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Any change of a cell value in this grid marks the data as unsaved, including the
            // Baja and % Baja values written by Calcular.
            cambiosSinGuardar = true;
        }

        private void tBoxPBL_KeyPress(object sender, KeyPressEventArgs e)
        {
                if (e.KeyChar == '.')
                {
                    // Setting KeyChar makes the comma appear in place of the typed dot; other keys
                    // pass through unchanged.
                    e.KeyChar = ',';
                }
            }

        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The editing control is reused between cells. It is removed before being added again
            // so that the handler is attached only once, and removed when the control edits
            // another column.
            if (dataGridView1.CurrentCell.ColumnIndex == dataGridView1.Columns["Oferta"].Index) // Cambia a la columna deseada
            {
                // Only text-box editors get the handler; other editor types are left alone.
                if (e.Control is DataGridViewTextBoxEditingControl textBox)
                {
                    // Desuscribir eventos previos para evitar duplicados
                    textBox.KeyPress -= DataGridViewTextBox_KeyPress;
                    // Suscribir el evento para personalizar el comportamiento
                    textBox.KeyPress += DataGridViewTextBox_KeyPress;
                }
            }
            else if (e.Control is DataGridViewTextBoxEditingControl otroTextBox)
            {
                // En las demás columnas el punto se queda como punto
                otroTextBox.KeyPress -= DataGridViewTextBox_KeyPress;
            }
        }

      

        /// <summary>
        /// Shared by the Oferta editors of both grids. It changes only the typed dot key, so other
        /// characters reach the editor as typed.
        /// </summary>
        private void DataGridViewTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Convertir "." en ","
            if (e.KeyChar == '.')
            {
                e.KeyChar = ',';
            }
        }


        /// <summary>
        /// Takes over header painting. The grid paints the background, the title is drawn bold and
        /// vertically centred, and Handled stops the default header drawing. Data cells, with
        /// RowIndex 0 or more, and the row-header column, with ColumnIndex -1, keep default
        /// painting.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Ajustar la cabecera de las columnas
            if (e.RowIndex == -1 && e.ColumnIndex >= 0) // Fila de cabecera
            {

                // The brush uses the header ForeColor, because it is the brush
                // used to draw the text.
                using (Brush foreColorBrush = new SolidBrush(dataGridView1.ColumnHeadersDefaultCellStyle.ForeColor))
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;

                    // Ajustar el texto de los headers para que queden en el centro
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);

                    // Fondo y texto estilizados
                    e.PaintBackground(e.CellBounds, true);
                    // PaintBackground with true also paints the selection colour when the header
                    // cell is selected.
                    e.Graphics.DrawString(e.Value?.ToString(), e.CellStyle.Font, foreColorBrush, e.CellBounds, sf);

                    e.Handled = true;
                }
            }

            // Ajustar el título de la columna. Estilo de las celdas numericas
            if (e.RowIndex == -1 && e.ColumnIndex >= 0) // Fila de cabecera
            {

                // Runs right after the block above for the same header cell and paints over it, so
                // the alignment chosen here is what stays on screen: centred for the listed
                // numeric titles, near for all others.
                using (Brush foreColorBrush = new SolidBrush(dataGridView1.ColumnHeadersDefaultCellStyle.ForeColor))
                using (StringFormat sf = new StringFormat())
                {
                    // Titles are matched by the header text as displayed, so renaming a column
                    // header changes its alignment to Near.
                    sf.Alignment = e.Value?.ToString() == "Oferta" || e.Value?.ToString() == "Baja" || e.Value?.ToString() == "Admitido" || e.Value?.ToString() == "% Baja" || e.Value?.ToString() == "Oferta Temeraria" ? StringAlignment.Center : StringAlignment.Near; // Centrar los títulos de las columnas numéricas
                    sf.LineAlignment = StringAlignment.Center;

                    // Ajustar el texto de los headers para que queden en el centro
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);

                    // Fondo y texto estilizados
                    e.PaintBackground(e.CellBounds, true);
                    e.Graphics.DrawString(e.Value?.ToString(), e.CellStyle.Font, foreColorBrush, e.CellBounds, sf);

                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// Picks one of four fixed rule texts by the bidder count in lblNumLicitadores, which the
        /// row handlers keep equal to the grid rows minus the new-row placeholder. Example: three
        /// filled rows give the third text. Convert.ToInt32 throws if the label holds anything but
        /// an integer.
        /// </summary>
        private void InformacionArt85()
        {
            // Verificar la cantidad de licitadores
            int cantidadLicitadores = Convert.ToInt32(lblNumLicitadores.Text);

            // Determinar la parte correspondiente del texto
            string resultado;

            if (cantidadLicitadores == 1)
            {
                resultado = "1. Cuando, concurriendo un solo licitador, sea inferior al presupuesto base de licitación en más de 25 unidades porcentuales.";
            }
            else if (cantidadLicitadores == 2)
            {
                resultado = "2. Cuando concurran dos licitadores, la que sea inferior en más de 20 unidades porcentuales a la otra oferta.";
            }
            else if (cantidadLicitadores == 3)
            {
                resultado = "3. Cuando concurran tres licitadores, las que sean inferiores en más de 10 unidades porcentuales a la media aritmética de las ofertas presentadas. No obstante, se excluirá para el cómputo de dicha media la oferta de cuantía más elevada cuando sea superior en más de 10 unidades porcentuales a dicha media. En cualquier caso, se considerará desproporcionada la baja superior a 25 unidades porcentuales.";
            }
            else if (cantidadLicitadores >= 4)
            {
                resultado = "4. Cuando concurran cuatro o más licitadores, las que sean inferiores en más de 10 unidades porcentuales a la media aritmética de las ofertas presentadas. No obstante, si entre ellas existen ofertas que sean superiores a dicha media en más de 10 unidades porcentuales, se procederá al cálculo de una nueva media sólo con las ofertas que no se encuentren en el supuesto indicado. En todo caso, si el número de las restantes ofertas es inferior a tres, la nueva media se calculará sobre las tres ofertas de menor cuantía.";
            }
            else
            {
                // Reached only with a count below one, since every count from four up takes the
                // branch above.
                resultado = "No se encontró información para la cantidad de licitadores especificada.";
            }

            // Mostrar el resultado en la caja de texto
            tBoxMensaje.Text = resultado;
        }

        /// <summary>
        /// Escribe en tBoxMensaje la regla que ha aplicado DetectarOfertasAnormalmenteBajas.
        /// </summary>
        private void Informacion()
        {
            // The radio buttons are tested in this order and only the first checked one is
            // described; with none checked, tBoxMensaje keeps its previous text.
            if (rBArt85.Checked)
            {
                InformacionArt85();
            }
            else if (rBBajasPorcienMax.Checked)
            {
                // The percentage is copied from its text box as typed, without parsing or
                // formatting.
                tBoxMensaje.Text = "Se consideran anormalmente bajas las ofertas cuya baja sobre el presupuesto base de licitación supere el " + tBoxBajasPorcienMax.Text + " %.";
            }
            else if (rBDiferenciaSobreMedia.Checked)
            {
                tBoxMensaje.Text = "Se consideran anormalmente bajas las ofertas inferiores en más del " + tBoxDiferenciaSobreMedia.Text + " % a la media aritmética de las ofertas presentadas.";
            }
        }

        /// <summary>
        /// Reorders the first grid by rewriting its bound DataTable. The rows are copied out as
        /// value arrays and sorted, then the table is cleared and the arrays are added back.
        /// Nothing happens when the DataSource is not a DataTable. Errors, such as an Oferta column
        /// that does not hold decimal values, are caught and shown.
        /// </summary>
        private void OrdenarPorOferta()
        {
            try
            {
                // Obtenemos el DataTable asociado al DataGridView
                DataTable dataTable = dataGridView1.DataSource as DataTable;
                // The sort keys use grid column indexes on the table's value arrays, so the grid
                // columns must be in the same order as the table columns.
                if (dataTable != null)
                {
                    // Convertimos el DataTable en una lista de objetos para ordenar con LINQ
                    List<object[]> rows = dataTable.AsEnumerable().Select(row => row.ItemArray).ToList();

                    // Ordenar por admitido primero y luego por la columna Oferta de menor a mayor
                    var orderedRows = rows
                        .OrderByDescending(row => (row[dataGridView1.Columns["Admitido"].Index] as bool?) == true) // Admitido true primero
                        .ThenBy(row =>
                            row[dataGridView1.Columns["Oferta"].Index] != DBNull.Value
                            ? (decimal)row[dataGridView1.Columns["Oferta"].Index]
                            : decimal.MaxValue // Para valores nulos, los ponemos al final
                        )
                        .ToList();

                    // Limpiamos el DataTable y lo volvemos a llenar en el nuevo orden
                    dataTable.Rows.Clear();
                    // Example: A (admitted, 50000), B (not admitted, 40000) and C (admitted, empty
                    // offer) end as A, C, B. Admitted rows come first because true sorts before
                    // false in a descending order. An Admitido value that is not a bool counts as
                    // not admitted, and empty offers sort last as decimal.MaxValue.
                    foreach (var row in orderedRows)
                    {
                        dataTable.Rows.Add(row);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ocurrió un error al ordenar: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        private void btnOrdenar_Click(object sender, EventArgs e)
        {
            OrdenarPorOferta();
        }

        // ---------------- Gráfico --------------------------

        private void MostrarGrafico()
        {

            // Rebuilds the chart on each call. The series list is cleared and one Bajas column
            // series gets one point per row whose Licitador is set and whose Baja parses, so rows
            // without Baja and the new-row placeholder add no bar. Negative Baja values, from
            // offers above the base price, give bars below zero. Any exception is caught and
            // reported.
            try
            {

                // Configurar el panel y el chart
                panelGrafico.Visible = true;
                chart1.Visible = true;

                // Configurar el ChartArea
                chart1.Series.Clear();
                // String X values make one bar per point, in the order the rows appear in the
                // grid, each labelled with the bidder name.
                var series = new Series("Bajas")
                {
                    ChartType = SeriesChartType.Column,
                    XValueType = ChartValueType.String,
                    YValueType = ChartValueType.Double
                };

                // Agregar la serie al Chart
                chart1.Series.Add(series);

                // Configurar el eje X para mostrarlo completo
                chart1.ChartAreas[0].AxisX.Interval = 1;
                chart1.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.Transparent; // Ocultar líneas de cuadrícula del eje X
                chart1.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.Transparent; // Ocultar líneas de cuadrícula del eje Y
                chart1.ChartAreas[0].BackColor = Color.FromArgb(216, 225, 250); // Fondo completamente opaco
                chart1.BackColor = Color.FromArgb(216, 225, 250); // Fondo completamente opaco
                chart1.BorderlineDashStyle = ChartDashStyle.Solid;
                chart1.BorderlineWidth = 1;
                chart1.BorderlineColor = Color.FromArgb(173, 187, 238);


                // Añadir los licitadores y sus ofertas
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    if (row.Cells["Licitador"].Value != null && row.Cells["Baja"].Value != null)
                    {
                        string licitador = row.Cells["Licitador"].Value.ToString();
                        // Baja is stored by Calcular as a string in the current culture, so it is
                        // parsed back under the same culture; text that fails to parse is skipped.
                        if (double.TryParse(row.Cells["Baja"].Value.ToString(), out double baja))
                        {
                            series.Points.AddXY(licitador, baja);
                        }
                    }
                }

                // Establecemos configuraciones

                series.IsValueShownAsLabel = true; // Mostrar valores como label
                series.LabelForeColor = Color.Black;

                // Ajustar título
                chart1.Titles.Clear();
                // The title list was just cleared, so this title is at index 0 for the font set
                // below.
                chart1.Titles.Add("Bajas por Licitador");
                chart1.Titles[0].Font = new Font("Arial", 12, System.Drawing.FontStyle.Bold);

                // Aplicar paleta de colores claros
                series.Palette = ChartColorPalette.BrightPastel;

                // Mostrar 2 decimales en las barras
                series.LabelFormat = "0.00";

                // Borrar legenda top right
                chart1.Legends.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al mostrar el gráfico. Deberá rellenar el campo licitador, o existen varios licitadores con el mismo nombre " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Shows the stored organism name and, if a saved image path is found, loads the crest
        /// image. The path file sits in the user's application data folder and its whole text is
        /// used as the path without trimming, so it must hold only the path. If either file is
        /// missing or the text is empty, the picture box keeps its current image.
        /// </summary>
        private void LicitEval_Load(object sender, EventArgs e)
        {
            // Cargar el organismo de config.txt al abrir LicitEval
            lblOrganismo.Text = DataVariables.ObtenerOrganismo();

            // Si el usuario ha elegido un escudo, se pinta
            string configFile = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "configRuta.txt");

            if (File.Exists(configFile))
            {
                string rutaGuardada = File.ReadAllText(configFile);
                if (!string.IsNullOrEmpty(rutaGuardada) && File.Exists(rutaGuardada))
                {
                    pictureBoxEscudo.Image = Image.FromFile(rutaGuardada);
                }
            }
        }

        // Formateo el PBL si tiene decimales
        private void tBoxPBL_Leave(object sender, EventArgs e)
        {
            // Reformats the base price with group separators and two decimals, e.g. 150000,5
            // becomes 150.000,50 in a Spanish culture. Calcular and CalcularBajasAltas parse this
            // text again, which accepts the separators. Text that does not parse stays as typed.
            if (decimal.TryParse(tBoxPBL.Text, out decimal valor))
            {
                tBoxPBL.Text = valor.ToString("N2");
            }
        }

        private void btnPdf_Click(object sender, EventArgs e)
        {
            // Passes the first tab's grid, chart and summary controls to the PDF generator; the
            // report menu item makes the same call while tabPage1 is selected.
            DataPdf.GenerarPDF(pictureBoxEscudo, dataGridView1, chart1, tBoxExpediente, tBoxDescripcion, tBoxPBL, lblNumLicitadores, lblMediaTodasOfertas, lblMediaBajas, lblMediaPorcienBajas, lblMediaOfertasIncluidas, lblImporteBajaTemeraria, tBoxMensaje, lblOrganismo, lblTituloTexto);
        }

        private void btnGrafico_Click(object sender, EventArgs e)
        {
            MostrarGrafico();
        }

        private void opcionesDeConfiguraciónToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only an OK result changes anything: the label shows the new name, and the name and
            // the decimal count are saved together. Cancel leaves both unchanged, and the using
            // block disposes the dialog after its values are read.
            using (OpcionesForm form = new OpcionesForm())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // Actualizar la etiqueta del organismo con el valor proporcionado por el usuario
                    lblOrganismo.Text = form.NuevoOrganismo;
                    // Guardar el organismo y los decimales en config.txt
                    DataVariables.GuardarConfiguracion(form.NuevoOrganismo, form.NumeroDecimales);
                }
            }
        }

        private void acercaDeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (AcercaDe ventanaDeInfo = new AcercaDe())
            {
                ventanaDeInfo.ShowDialog();  // Mostrar la ventana como cuadro de diálogo
            }
        }

        private void calcularToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs the calculation chain of the selected tab. The tabPage1 chain has the same five
            // steps in the same order as an Oferta edit, with Calcular first.
            if (tabControl1.SelectedTab == tabPage1)
            {
                Calcular();
                DetectarOfertasAnormalmenteBajas();
                CalcularMediaPorcien();
                CalcularMediaBajas();
                Informacion();
            }
            else if (tabControl1.SelectedTab == tabPage2)
            {
                ActualizarResultadoOfertaMasVentajosa();
                EjecutarCalculoDePuntos();
                CalcularBajasAltas();
                // The admitted count is the second grid's rows minus the new-row placeholder, e.g.
                // four filled rows give 4.
                int numFilas = dataGridView2.Rows.Count - 1;
                tBoxLicitadoresAdmitidos.Text = numFilas.ToString();
            }

            else if (tabControl1.SelectedTab == tabPage3)
            {
                CalcularPuntuacionTab3();
            }
            else if (tabControl1.SelectedTab == tabPage4) 
            {
                CalcularTotalPuntuacionDataGridView4();
            }
        }

        private void btnToolOrden_Click(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tabPage1)
            {
                OrdenarPorOferta();
            }
            else if (tabControl1.SelectedTab == tabPage2)
            {
                OrdenarPorPuntos();
            }
            else if (tabControl1.SelectedTab == tabPage3)
            {
                // Nothing is ordered while tabPage3 is selected.
                return;
            }
            else if (tabControl1.SelectedTab == tabPage4)
            {
                OrdenarPorTotalPuntuacion();
            }
        }

        private void mostrarGráficoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tabPage1)
            {
                MostrarGrafico();
            }
            else if (tabControl1.SelectedTab == tabPage2)
            {
                GenerarGraficoPuntos();
            }
            else if (tabControl1.SelectedTab == tabPage3)
            {
                 return;
            }
            else if (tabControl1.SelectedTab == tabPage4)
            {
                GenerarGraficoTotalPuntos();
            }
        }

        private void generarInformePDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each tab has its own PDF generator, fed with that tab's grid and its chart, except
            // tabPage3, which passes listaCriterios instead of a chart.
            if (tabControl1.SelectedTab == tabPage1)
            {
                DataPdf.GenerarPDF(pictureBoxEscudo, dataGridView1, chart1, tBoxExpediente, tBoxDescripcion, tBoxPBL, lblNumLicitadores, lblMediaTodasOfertas, lblMediaBajas, lblMediaPorcienBajas, lblMediaOfertasIncluidas, lblImporteBajaTemeraria, tBoxMensaje, lblOrganismo, lblTituloTexto);
            }
            else if (tabControl1.SelectedTab == tabPage2)
            {
                DataPdfPuntos.GenerarPDF(pictureBoxEscudo, dataGridView2, chart2, tBoxExpediente, tBoxDescripcion, tBoxPBL, tBoxPuntosPrecio, tBoxLicitadoresAdmitidos, tbPuntuacionMinima, tbPuntuacionMinima2, lblNumLicitadores, lblOfertaMasVentajosa, lblTextosFormulas, lblTextosTipoFormula, rBMenorMayor, rBMayorMayor, lblMediaTodasOfertas, lblMediaBajas, lblMediaPorcienBajas, lblMediaOfertasIncluidas, lblImporteBajaTemeraria, tBoxMensaje, lblOrganismo);
            }

            else if (tabControl1.SelectedTab == tabPage3) 
            {
                DataPdfCriterios.GenerarPDF(pictureBoxEscudo, dataGridView3, listaCriterios, tBoxExpediente, tBoxDescripcion, tBoxPBL, tBoxPuntosPrecio, tBoxLicitadoresAdmitidos, lblNumLicitadores, lblOrganismo);

            }
            else if (tabControl1.SelectedTab == tabPage4)
            {
                DataPdfTotales.GenerarPDF(pictureBoxEscudo, dataGridView4, chart4, tBoxExpediente, tBoxDescripcion, tBoxPBL, tBoxPuntosTotal, tBoxLicitadoresAdmitidos, tbPuntuacionMinima, tbPuntuacionMinima2, lblNumLicitadores, lblOfertaMasVentajosa, lblTextosFormulas, lblTextosTipoFormula, rBMenorMayor, rBMayorMayor, lblMediaTodasOfertas, lblMediaBajas, lblMediaPorcienBajas, lblMediaOfertasIncluidas, lblImporteBajaTemeraria, tBoxMensaje, lblOrganismo);
            }
        }

        private void btnTrasferirDatos_Click(object sender, EventArgs e)
        {
            CopiarDatosFiltrados();
        }

        /// <summary>
        /// Follows the first grid's formatting with Puntuación in place of Oferta Temeraria: Baja
        /// shows as currency or Supera PBL, and % Baja and Puntuación show decimales places. Baja
        /// values written by CalcularBajasAltas are never negative, so they take the currency path.
        /// </summary>
        private void dataGridView2_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {

                // Hacer readonly la columna 2, 3 y 4
                dataGridView2.Columns["Baja"].ReadOnly = true;
                dataGridView2.Columns["% Baja"].ReadOnly = true;
                dataGridView2.Columns["Puntuación"].ReadOnly = true;


                if (e.RowIndex != -1 && e.RowIndex < dataGridView2.Rows.Count - 1)
                {


                    // 1) Formato y visualización de BAJA

                    if (e.ColumnIndex == dataGridView2.Columns["Baja"].Index && e.Value != null)
                    {
                        if (decimal.TryParse(e.Value.ToString(), out decimal d))
                        {
                            if (d < 0)
                            {
                                e.Value = "Supera PBL";
                                e.FormattingApplied = true;
                                e.CellStyle.ForeColor = Color.Red;
                                e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                            else
                            {
                                e.Value = d.ToString("N" + decimales);
                                e.FormattingApplied = true;
                                e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                            }
                        }
                    }

                    // 2) Formato de moneda para OFERTA y BAJA

                    if ((e.ColumnIndex == dataGridView2.Columns["Oferta"].Index || e.ColumnIndex == dataGridView2.Columns["Baja"].Index)
                        && e.Value != null
                        && e.Value != DBNull.Value)
                    {
                        if (decimal.TryParse(e.Value.ToString(), out decimal valor))
                        {
                            e.Value = valor.ToString("#,0.00 €");
                            e.FormattingApplied = true;
                            e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                        }
                    }

                    // 3) Mostrar el % Baja con signo y decimales

                    if (dataGridView2.Columns.Contains("% Baja") &&
                        e.ColumnIndex == dataGridView2.Columns["% Baja"].Index &&
                        e.Value != null)
                    {
                        if (decimal.TryParse(e.Value.ToString(), out decimal valorBaja))
                        {
                            e.Value = valorBaja.ToString("N" + decimales);
                        }
                    }


                    // 4) Mostrar la Puntuación con decimales

                    if (dataGridView2.Columns.Contains("Puntuación") &&
                        e.ColumnIndex == dataGridView2.Columns["Puntuación"].Index &&
                        e.Value != null)
                    {
                        if (decimal.TryParse(e.Value.ToString(), out decimal valorPuntos))
                        {
                            e.Value = valorPuntos.ToString("N" + decimales);
                        }
                    }


                    // % Baja is centred and Puntuación right-aligned through the cell's own Style,
                    // which stays set after this event.
                    if (e.ColumnIndex == dataGridView2.Columns["% Baja"].Index && e.Value != null)
                    {
                        dataGridView2.Rows[e.RowIndex]
                            .Cells[e.ColumnIndex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }

                    if (e.ColumnIndex == dataGridView2.Columns["Puntuación"].Index && e.Value != null)
                    {
                        dataGridView2.Rows[e.RowIndex]
                            .Cells[e.ColumnIndex].Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ocurrió un error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dataGridView2_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Uses the same editor hookup as the first grid and shares
            // DataGridViewTextBox_KeyPress, so dots typed in this grid's Oferta also become
            // commas.
            if (dataGridView2.CurrentCell.ColumnIndex == dataGridView2.Columns["Oferta"].Index) // Cambia a la columna deseada
            {
                if (e.Control is DataGridViewTextBoxEditingControl textBox)
                {
                    // Desuscribir eventos previos para evitar duplicados
                    textBox.KeyPress -= DataGridViewTextBox_KeyPress;
                    // Suscribir el evento para personalizar el comportamiento
                    textBox.KeyPress += DataGridViewTextBox_KeyPress;
                }
            }
            else if (e.Control is DataGridViewTextBoxEditingControl otroTextBox)
            {
                // En las demás columnas el punto se queda como punto
                otroTextBox.KeyPress -= DataGridViewTextBox_KeyPress;
            }
        }

        /// <summary>
        /// Paints headers as the first grid does. The second block paints over the first, centring
        /// the Oferta, Baja, % Baja and Puntuación titles and placing the others near.
        /// </summary>
        private void dataGridView2_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Ajustar la cabecera de las columnas
            if (e.RowIndex == -1 && e.ColumnIndex >= 0) // Fila de cabecera
            {

                using (Brush foreColorBrush = new SolidBrush(dataGridView2.ColumnHeadersDefaultCellStyle.ForeColor))
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;

                    // Ajustar el texto de los headers para que queden en el centro
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);

                    // Fondo y texto estilizados
                    e.PaintBackground(e.CellBounds, true);
                    e.Graphics.DrawString(e.Value?.ToString(), e.CellStyle.Font, foreColorBrush, e.CellBounds, sf);

                    e.Handled = true;
                }
            }

            // Ajustar el título de la columna. Estilo de las celdas numericas
            if (e.RowIndex == -1 && e.ColumnIndex >= 0) // Fila de cabecera
            {

                using (Brush foreColorBrush = new SolidBrush(dataGridView2.ColumnHeadersDefaultCellStyle.ForeColor))
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = e.Value?.ToString() == "Oferta" || e.Value?.ToString() == "Baja" || e.Value?.ToString() == "% Baja" || e.Value?.ToString() == "Puntuación" ? StringAlignment.Center : StringAlignment.Near; // Centrar los títulos de las columnas numéricas
                    sf.LineAlignment = StringAlignment.Center;

                    // Ajustar el texto de los headers para que queden en el centro
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);

                    // Fondo y texto estilizados
                    e.PaintBackground(e.CellBounds, true);
                    e.Graphics.DrawString(e.Value?.ToString(), e.CellStyle.Font, foreColorBrush, e.CellBounds, sf);

                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Fills Baja and % Baja in the second grid as the distance from the base price, on
        /// whichever side the offer lies. Example: with PBL 100000, offers 80000 and 120000 both
        /// give Baja 20000 and % Baja 20, so the sign that Calcular keeps is lost here. An offer
        /// equal to the PBL gives 0 and 0.
        /// </summary>
        private void CalcularBajasAltas()
        {
            // Un PBL de cero no vale: se pide como si estuviera vacío.
            if (decimal.TryParse(tBoxPBL.Text, out decimal precioBaseLicitacion) && precioBaseLicitacion != 0)
            {
                foreach (DataGridViewRow row in dataGridView2.Rows)
                {
                    if (!row.IsNewRow
                        && row.Cells["Oferta"].Value != null
                        && row.Cells["Oferta"].Value != DBNull.Value)
                    {
                        decimal oferta = Convert.ToDecimal(row.Cells["Oferta"].Value);

                        // The branch only chooses the order of subtraction, so the difference is
                        // always zero or positive.
                        if (oferta <= precioBaseLicitacion)
                        {
                            decimal diferencia = precioBaseLicitacion - oferta;
                            decimal porcientoDiferencia = (diferencia / precioBaseLicitacion) * 100;

                            // Stored as strings in the current culture, like Calcular's results,
                            // for dataGridView2_CellFormatting to parse.
                            row.Cells["Baja"].Value = diferencia.ToString();
                            row.Cells["% Baja"].Value = porcientoDiferencia.ToString();
                        }
                        else
                        {
                            decimal diferencia = oferta - precioBaseLicitacion;
                            decimal porcientoDiferencia = (diferencia / precioBaseLicitacion) * 100;

                            row.Cells["Baja"].Value = diferencia.ToString(); 
                            row.Cells["% Baja"].Value = porcientoDiferencia.ToString();
                        }

                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce el Precio Base de Licitación.");
            }
        }

        // Formateo puntos tab2
        private void tBoxPuntosPrecio_Leave(object sender, EventArgs e)
        {
            // Reformats the price points to decimales places with group separators on leaving the
            // box, e.g. 40 with decimales 2 becomes 40.00 in an English culture; text that does
            // not parse stays as typed.
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal valor))
            {
                tBoxPuntosPrecio.Text = valor.ToString("N" + decimales);
            }
        }
    }
}
