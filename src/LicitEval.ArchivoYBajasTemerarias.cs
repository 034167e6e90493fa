using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;

namespace LicitEval
{
    public partial class LicitEval : Form
    {
        /// <summary>
        /// Devuelve true solo si el archivo se ha escrito; false si se cancela el diálogo o falla.
        /// </summary>
        public bool GuardarDatosEnXML(string filePath)
        {
            try
            {
                // Si no hay filePath asignado, intentar guardar como
                if (string.IsNullOrEmpty(filePath))
                {
                    // With no path, the save-as dialog sets the rutaArchivo field and calls this
                    // method again with a non-empty path. Cancelling the dialog leaves FileName
                    // empty, so nothing is saved, no message is shown and false is returned.
                    return guardarComoArchivo();
                }

                // DataSet para almacenar datos
                DataSet dataSet = new DataSet();

                // Cargar el archivo existente si existe
                if (File.Exists(filePath))
                {
                    // A file that exists but cannot be parsed as a DataSet throws here, and the
                    // catch at the end reports it before anything is written.
                    dataSet.ReadXml(filePath);
                }

                // Limpiar la información existente
                dataSet.Tables.Clear();

                // Guardar DataGridView1
                if (dataGridView1.DataSource != null && dataGridView1.DataSource is DataTable dataTable1)
                {
                    // The copy is what gets renamed and added to the DataSet. A DataTable can
                    // belong to only one DataSet, and renaming the bound table itself would also
                    // change the name the grid is bound to.
                    DataTable dtGrid1 = dataTable1.Copy();
                    dtGrid1.TableName = "BajasTemerarias"; // Nombres con sentido para guardar en xml
                    dataSet.Tables.Add(dtGrid1);
                }
                else
                {
                    MessageBox.Show("No hay datos válidos para guardar en la tabla de bajas temerarias.");
                }

                // Guardar DataGridView2
                if (dataGridView2.DataSource != null && dataGridView2.DataSource is DataTable)
                {
                    DataTable dtGrid2 = CrearDataTableDesdeDataGridView2();
                    dtGrid2.TableName = "CalculoPuntuacionPrecio";
                    dataSet.Tables.Add(dtGrid2);
                }
                else
                {
                    // This text repeats the message used for the third grid, even though this
                    // table is saved as "CalculoPuntuacionPrecio".
                    MessageBox.Show("No hay datos válidos para guardar en la tabla de otros criterios.");
                }

                // Guardar DataGridView3
                if (dataGridView3.DataSource != null && dataGridView3.DataSource is DataTable)
                {
                    DataTable dtGrid3 = CrearDataTableDesdeDataGridView3();
                    dtGrid3.TableName = "CalculoPuntuacionOtrosCriterios";
                    dataSet.Tables.Add(dtGrid3);
                }
                else
                {
                    MessageBox.Show("No hay datos válidos para guardar en la tabla de otros criterios.");
                }

                // Guardar DataGridView4
                if (dataGridView4.DataSource != null && dataGridView4.DataSource is DataTable)
                {
                    DataTable dtGrid4 = CrearDataTableDesdeDataGridView4();
                    dtGrid4.TableName = "PuntuacionTotal";
                    dataSet.Tables.Add(dtGrid4);
                }
                else
                {
                    MessageBox.Show("No hay datos válidos para guardar en la tabla de Puntuacion Total.");
                }

                // Guardar los criterios
                if (listaCriterios != null && listaCriterios.Count > 0)
                {
                    // Criteria are stored as their own table so CargarDatosDesdeXML can rebuild
                    // listaCriterios from the columns "Nº Criterio", "Tipo", "Nombre", "Puntos"
                    // and "Fórmula". When the list is empty, no Criterios table is written.
                    DataTable dtCriterios = GuardarCriteriosEnDataTable(listaCriterios);
                    dtCriterios.TableName = "Criterios";
                    dataSet.Tables.Add(dtCriterios);
                }
                else
                {
                    MessageBox.Show("No hay datos válidos para guardar en la tabla de criterios.");
                }

                // Guardar los TextBox y los ComboBox
                if (!string.IsNullOrEmpty(tBoxPBL.Text) ||
                    !string.IsNullOrEmpty(tBoxPuntosTotal.Text) ||
                    !string.IsNullOrEmpty(tBoxExpediente.Text) ||
                    !string.IsNullOrEmpty(tBoxDescripcion.Text) ||
                    !string.IsNullOrEmpty(tBoxPuntosPrecio.Text))
                {
                    DataTable dtTextBoxes = new DataTable("TextBoxData");
                    dtTextBoxes.Columns.Add("PBL", typeof(string));
                    dtTextBoxes.Columns.Add("Puntos total", typeof(string));
                    dtTextBoxes.Columns.Add("Expediente", typeof(string));
                    dtTextBoxes.Columns.Add("Descripcion", typeof(string));
                    dtTextBoxes.Columns.Add("Puntos precio", typeof(string));
                    dtTextBoxes.Columns.Add("Puntuacion minima", typeof(string));
                    dtTextBoxes.Columns.Add("Puntuacion minima2", typeof(string));
                    dtTextBoxes.Columns.Add("LicitadoresAdmitidos", typeof(int));
                    dtTextBoxes.Columns.Add("tBoxBajasPorcienMax", typeof(string));
                    dtTextBoxes.Columns.Add("tBoxDiferenciaSobreMedia", typeof(string));
                    dtTextBoxes.Columns.Add("rBMenorMayor", typeof(bool));
                    dtTextBoxes.Columns.Add("rBMayorMayor", typeof(bool));
                    dtTextBoxes.Columns.Add("comboBoxInversa", typeof(string));
                    dtTextBoxes.Columns.Add("comboBoxDirecta", typeof(string));
                    dtTextBoxes.Columns.Add("rBArt85", typeof(bool));
                    dtTextBoxes.Columns.Add("rBBajasPorcienMax", typeof(bool));
                    dtTextBoxes.Columns.Add("rBDiferenciaSobreMedia", typeof(bool));
                    dtTextBoxes.Columns.Add("checkBoxExcepcionalidad", typeof(bool));
                    dtTextBoxes.Columns.Add("Formula1", typeof(string));
                    dtTextBoxes.Columns.Add("Formula2", typeof(string));

                    DataRow rowTextBoxes = dtTextBoxes.NewRow();
                    rowTextBoxes["PBL"] = tBoxPBL.Text;
                    rowTextBoxes["Puntos total"] = tBoxPuntosTotal.Text;
                    rowTextBoxes["Expediente"] = tBoxExpediente.Text;
                    rowTextBoxes["Descripcion"] = tBoxDescripcion.Text;
                    rowTextBoxes["Puntos precio"] = tBoxPuntosPrecio.Text;
                    rowTextBoxes["Puntuacion minima"] = tbPuntuacionMinima.Text;
                    rowTextBoxes["Puntuacion minima2"] = tbPuntuacionMinima2.Text;
                    // The column is typed int, so the text is converted when it is assigned. An
                    // empty or non-numeric value throws, the catch below reports it, and no file
                    // is written.
                    rowTextBoxes["LicitadoresAdmitidos"] = tBoxLicitadoresAdmitidos.Text;
                    rowTextBoxes["tBoxBajasPorcienMax"] = tBoxBajasPorcienMax.Text;
                    rowTextBoxes["tBoxDiferenciaSobreMedia"] = tBoxDiferenciaSobreMedia.Text;
                    rowTextBoxes["rBMenorMayor"] = rBMenorMayor.Checked;
                    rowTextBoxes["rBMayorMayor"] = rBMayorMayor.Checked;
                    rowTextBoxes["comboBoxInversa"] = comboBoxInversa.Text;
                    rowTextBoxes["comboBoxDirecta"] = comboBoxDirecta.Text;
                    rowTextBoxes["rBArt85"] = rBArt85.Checked;
                    rowTextBoxes["rBBajasPorcienMax"] = rBBajasPorcienMax.Checked;
                    rowTextBoxes["rBDiferenciaSobreMedia"] = rBDiferenciaSobreMedia.Checked;
                    rowTextBoxes["checkBoxExcepcionalidad"] = checkBoxExcepcionalidad.Checked;
                    rowTextBoxes["Formula1"] = tBoxFormula1.Text;
                    rowTextBoxes["Formula2"] = tBoxFormula2.Text;

                    dtTextBoxes.Rows.Add(rowTextBoxes);
                    dataSet.Tables.Add(dtTextBoxes);
                }

                // Guardar el archivo
                using (var xmlWriter = new System.Xml.XmlTextWriter(filePath, System.Text.Encoding.UTF8))
                {
                    // The file is opened only after every table has been built, so an exception in
                    // any step above leaves the existing file untouched.
                    xmlWriter.Formatting = System.Xml.Formatting.Indented; // Formato legible
                    // WriteSchema stores the column types with the data. Loading then gives back
                    // real bool, int and decimal columns, which the Convert calls in
                    // CargarDatosDesdeXML rely on.
                    dataSet.WriteXml(xmlWriter, XmlWriteMode.WriteSchema);
                }

                MessageBox.Show("Datos guardados en el archivo " + filePath);
                // The label is updated only after a successful write; a failed save leaves it
                // showing the previous file.
                toolStripLabelArchivo.Text = "Archivo " + Path.GetFileName(filePath);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al guardar los datos en XML: " + ex.Message);
                return false;
            }
        }

        private bool guardarComoArchivo()
        {
            // Crear un cuadro de dialogo
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Archivos XML (*.xml)|*.xml";
            saveFileDialog.Title = "Guardar archivo XML";
            // The dialog result is not checked; cancelling is detected through the empty FileName
            // instead.
            saveFileDialog.ShowDialog();

            // Si han elegido un archivo lo guardamos
            if (saveFileDialog.FileName != "")
            {
                // Almacenar la ruta del archivo
                rutaArchivo = saveFileDialog.FileName;

                // Utiliza el método existente para guardar los datos
                return GuardarDatosEnXML(rutaArchivo);
            }
            return false;
        }

        /// <summary>
        /// Restores the four grids, the form fields and the criteria list from a file written by
        /// GuardarDatosEnXML. Each part is restored only if its table is present, so controls whose
        /// table is missing keep their current values.
        /// </summary>
        public void CargarDatosDesdeXML(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    MessageBox.Show("El archivo especificado no existe.");
                    return;
                }

                // Guardar los anchos de columna actuales
                Dictionary<string, int> columnWidths = new Dictionary<string, int>();
                // Widths are captured before the grids are cleared and rebound, because rebinding
                // regenerates the columns with default widths. They are matched back by column
                // name, so renamed columns lose their width.
                foreach (DataGridViewColumn column in dataGridView1.Columns)
                {
                    columnWidths[column.Name] = column.Width;
                }

                Dictionary<string, int> columnWidths2 = new Dictionary<string, int>();
                foreach (DataGridViewColumn column in dataGridView2.Columns)
                {
                    columnWidths2[column.Name] = column.Width;
                }
                Dictionary<string, int> columnWidths3 = new Dictionary<string, int>();
                foreach (DataGridViewColumn column in dataGridView3.Columns)
                {
                    columnWidths3[column.Name] = column.Width;
                }
                Dictionary<string, int> columnWidths4 = new Dictionary<string, int>();
                foreach (DataGridViewColumn column in dataGridView4.Columns)
                {
                    columnWidths4[column.Name] = column.Width;
                }
                // Cargar el XML en un DataSet
                DataSet dataSet = new DataSet();
                dataSet.ReadXml(filePath);

                // Verificar que haya datos
                if (dataSet.Tables.Count > 0)
                {
                    // Limpiar el DataGridView antes de cargar nuevos datos
                    dataGridView1.Columns.Clear();
                    // dataGridView4 is not cleared here; its columns change only when a
                    // PuntuacionTotal table replaces its DataSource below.
                    dataGridView2.Columns.Clear();
                    // En Mono, una rejilla 3 desplazada vuelve a su primera columna solo al mover
                    // la celda actual; una tabla cargada sin filas no la mueve.
                    if (dataGridView3.CurrentRow != null) dataGridView3.CurrentCell = dataGridView3.CurrentRow.Cells[0];
                    dataGridView3.Columns.Clear();
                    // Verificar si el XML contiene la tabla "BajasTemerarias"
                    if (dataSet.Tables.Contains("BajasTemerarias"))
                    {
                        DataTable dataTable = dataSet.Tables["BajasTemerarias"];
                        dataGridView1.DataSource = dataTable;

                        // Restaurar los anchos de columna
                        foreach (DataGridViewColumn column in dataGridView1.Columns)
                        {
                            if (columnWidths.ContainsKey(column.Name))
                            {
                                column.Width = columnWidths[column.Name];
                            }
                        }
                    }

                    if (dataSet.Tables.Contains("CalculoPuntuacionPrecio"))
                    {
                        DataTable dataTable2 = dataSet.Tables["CalculoPuntuacionPrecio"];
                        dataGridView2.DataSource = dataTable2;

                        // Restaurar los anchos de columna
                        foreach (DataGridViewColumn column in dataGridView2.Columns)
                        {
                            if (columnWidths2.ContainsKey(column.Name))
                            {
                                column.Width = columnWidths2[column.Name];
                            }
                        }
                    }

                    if (dataSet.Tables.Contains("CalculoPuntuacionOtrosCriterios"))
                    {
                        dataTable3 = dataSet.Tables["CalculoPuntuacionOtrosCriterios"];
                        dataGridView3.DataSource = dataTable3;

                        // Restaurar los anchos de columna por columnas
                        foreach (DataGridViewColumn column in dataGridView3.Columns)
                        {
                            // These fixed widths override any saved width for columns whose names
                            // start with "Valor" or "Puntuación"; only the other columns take
                            // their previous widths.
                            if (column.Name.StartsWith("Valor")) // Columnas "Valor 1" a "Valor 10"
                            {
                                column.Width = 120; // Ancho personalizado para columnas de valor
                            }
                            else if (column.Name.StartsWith("Puntuación")) // Columnas "Puntuación 1" a "Puntuación 10"
                            {
                                column.Width = 150; // Ancho personalizado para columnas de puntuación
                            }
                            else if (columnWidths3.ContainsKey(column.Name))
                            {
                                column.Width = columnWidths3[column.Name];
                            }
                        }
                    }

                    if (dataSet.Tables.Contains("PuntuacionTotal"))
                    {
                        dataTable4 = dataSet.Tables["PuntuacionTotal"];
                        dataGridView4.DataSource = dataTable4;
                        // Restaurar los anchos de columna por columnas
                        foreach (DataGridViewColumn column in dataGridView4.Columns)
                        {
                            if (columnWidths4.ContainsKey(column.Name))
                            {
                                column.Width = columnWidths4[column.Name];
                            }
                        }
                    }

                    // Cargar el DataTable de TextBoxes
                    if (dataSet.Tables.Contains("TextBoxData"))
                    {
                        DataTable dataTableTextBoxes = dataSet.Tables["TextBoxData"];
                        // Los datos de los TextBoxes están en la primera fila
                        if (dataTableTextBoxes.Rows.Count > 0)
                        {
                            // Only the first row is read; GuardarDatosEnXML writes exactly one.
                            DataRow row = dataTableTextBoxes.Rows[0];
                            tBoxPBL.Text = row["PBL"].ToString();
                            tBoxPuntosTotal.Text = row["Puntos total"].ToString();
                            tBoxExpediente.Text = row["Expediente"].ToString();
                            tBoxDescripcion.Text = row["Descripcion"].ToString();
                            tBoxPuntosPrecio.Text = row["Puntos precio"].ToString();
                            tbPuntuacionMinima.Text = row["Puntuacion minima"].ToString();
                            tbPuntuacionMinima2.Text = row["Puntuacion minima2"].ToString();
                            tBoxLicitadoresAdmitidos.Text = row["LicitadoresAdmitidos"].ToString();
                            tBoxBajasPorcienMax.Text = row["tBoxBajasPorcienMax"].ToString();
                            tBoxDiferenciaSobreMedia.Text = row["tBoxDiferenciaSobreMedia"].ToString();
                            // A missing or null value here throws, and the catch reports it. The
                            // form controls filled before that point keep their new values, and
                            // the criteria list below is not reloaded.
                            rBMenorMayor.Checked = Convert.ToBoolean(row["rBMenorMayor"]);
                            rBMayorMayor.Checked = Convert.ToBoolean(row["rBMayorMayor"]);
                            comboBoxInversa.Text = row["comboBoxInversa"].ToString();
                            comboBoxDirecta.Text = row["comboBoxDirecta"].ToString();
                            rBArt85.Checked = Convert.ToBoolean(row["rBArt85"]);
                            rBBajasPorcienMax.Checked = Convert.ToBoolean(row["rBBajasPorcienMax"]);
                            rBDiferenciaSobreMedia.Checked = Convert.ToBoolean(row["rBDiferenciaSobreMedia"]);
                            checkBoxExcepcionalidad.Checked = Convert.ToBoolean(row["checkBoxExcepcionalidad"]);
                            tBoxFormula1.Text = row["Formula1"].ToString();
                            tBoxFormula2.Text = row["Formula2"].ToString();
                        }
                    }

                    if (dataSet.Tables.Contains("Criterios"))
                    {
                        DataTable dataTableCriterios = dataSet.Tables["Criterios"];
                        // The list is cleared only when the file has a Criterios table. Loading a
                        // file saved without criteria keeps whatever criteria were already in
                        // memory.
                        listaCriterios.Clear();
                        foreach (DataRow row in dataTableCriterios.Rows)
                        {
                            Criterio criterio = new Criterio
                            {
                                Numero = Convert.ToInt32(row["Nº Criterio"]),
                                Tipo = row["Tipo"].ToString(),
                                Nombre = row["Nombre"].ToString(),
                                Puntos = Convert.ToDecimal(row["Puntos"]),
                                Formula = row["Fórmula"].ToString()
                            };
                            listaCriterios.Add(criterio);
                        }
                        RellenarDataGridPanelCriterios(listaCriterios);
                    }
                    MessageBox.Show("Datos cargados desde el archivo XML");
                }
                else
                {
                    MessageBox.Show("No se encontraron datos en el archivo XML.");
                }
                // The file name is shown even when the file held no tables.
                toolStripLabelArchivo.Text = "Archivo " + Path.GetFileName(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al cargar los datos desde XML: " + ex.Message);
            }
        }

        /// <summary>
        /// CalcularMediaPorcien and CalcularMediaBajas average the "% Baja" and "Baja" cells, so
        /// they must run after the calls that fill and flag those rows.
        /// </summary>
        private void btnCalcular_Click(object sender, EventArgs e)
        {
            Calcular(); // Llamar al metodo Calcular
            DetectarOfertasAnormalmenteBajas(); // Llamar al metodo para detectar las bajas "temerarias"
            CalcularMediaPorcien();
            CalcularMediaBajas();
            Informacion();
        }

        /// <summary>
        /// Rebuilds the grid-1 schema from scratch and blanks every input, label and secondary
        /// grid. The width indexes below follow the order in which the columns are added, so adding
        /// or reordering a column means updating both.
        /// </summary>
        private void LimpiarDatos()
        {
            dataTable.Rows.Clear();
            dataTable.Columns.Clear();
            dataGridView1.DataSource = null;

            // "Oferta" must stay decimal, and "Oferta Temeraria" must hold the strings "Sí" or
            // "No", because the detection methods read and write those cells by name.
            dataTable.Columns.Add("Nº", typeof(int));
            dataTable.Columns.Add("NIF", typeof(string));
            dataTable.Columns.Add("Licitador", typeof(string));
            dataTable.Columns.Add("Oferta", typeof(decimal));
            dataTable.Columns.Add("Baja", typeof(decimal));
            dataTable.Columns.Add("% Baja", typeof(decimal));
            dataTable.Columns.Add("Oferta Temeraria", typeof(string));
            dataTable.Columns.Add("Admitido", typeof(bool));

            // Enlazar el DataTable al DataGridView
            dataGridView1.DataSource = dataTable;

            // Ajustar el ancho de las columnas
            dataGridView1.Columns[0].Width = 40;  // Nº
            dataGridView1.Columns[1].Width = 90;  // NIF
            dataGridView1.Columns[2].Width = 500;  // Licitador
            dataGridView1.Columns[3].Width = 120;  // Oferta
            dataGridView1.Columns[4].Width = 120;  // Baja
            dataGridView1.Columns[5].Width = 100;  // % Baja
            dataGridView1.Columns[6].Width = 130;  // Oferta Temeraria
            dataGridView1.Columns[7].Width = 80;   // Admitido

            // Establecer algunas columnas en ReadOnly
            dataGridView1.Columns["Baja"].ReadOnly = true;
            dataGridView1.Columns["Oferta Temeraria"].ReadOnly = true;
            dataGridView1.Columns["% Baja"].ReadOnly = true;

            // Los textbox y los richtextbox
            tBoxPBL.Text = "";
            tBoxPuntosTotal.Text = "";
            tBoxExpediente.Text = "";
            tBoxMensaje.Text = "";
            tBoxDescripcion.Text = "";
            tBoxPuntosPrecio.Text = "";
            tbPuntuacionMinima.Text = "";
            tbPuntuacionMinima2.Text = "";
            tBoxFormula1.Text = "";
            tBoxFormula2.Text = "";

            // Los labels
            lblMediaTodasOfertas.Text = "";
            lblImporteBajaTemeraria.Text = "";
            lblMediaOfertasIncluidas.Text = "";
            lblMediaBajas.Text = "";
            lblMediaPorcienBajas.Text = "";

            // Label de la información del archivo
            toolStripLabelArchivo.Text = "Archivo";

            // This is set to true even though the form is now empty, so closing or starting a new
            // evaluation right after still asks whether to save.
            cambiosSinGuardar = true;

            // La segunda tabla
            ConfigurarDataGridView2();

            // La tercera tabla
            LimpiarDataGridView3();

            // Todo lo relacionado con los criterios
            VaciarListaCriterios(listaCriterios);
            RellenarDataGridPanelCriterios(listaCriterios);

            // La cuarta tabla
            LimpiarDataGridView4();
        }

        /// <summary>
        /// Marks each offer as abnormally low and sets Admitido, using a different rule depending
        /// on the bidder count read from lblNumLicitadores. Any exception, including an unparsable
        /// count, an empty or unparsable offer or no offers at all (Average throws), ends up in the
        /// catch, which shows the missing-offer warning.
        /// </summary>
        private void DetectarOfertasAnormalmenteBajasNormal()
        {
            try
            {
                // Obtener el Presupuesto de Licitación desde tBoxPBL
                if (!decimal.TryParse(tBoxPBL.Text, out decimal presupuestoLicitacion) || presupuestoLicitacion == 0)
                {
                    // If the PBL is not a number, or is zero, the method returns silently and
                    // leaves the flags and labels unchanged; Calcular has already asked for it.
                    return;
                }

                // Obtener el número de licitadores
                int numLicitadores = int.Parse(lblNumLicitadores.Text);

                // Verificar si hay al menos una fila en la tabla y si el número de licitadores es mayor que 0
                if (dataGridView1.Rows.Count > 0 && numLicitadores > 0)
                {
                    // Only offers that parse are collected, but the branches below read the cells
                    // again with Convert.ToDecimal, so an unparsable cell still throws there.
                    List<decimal> ofertas = new List<decimal>();

                    // Recoger todas las ofertas de la tabla
                    foreach (DataGridViewRow row in dataGridView1.Rows)
                    {
                        if (!row.IsNewRow && row.Cells["Oferta"].Value != null && row.Cells["Oferta"].Value != DBNull.Value)
                        {
                            if (decimal.TryParse(row.Cells["Oferta"].Value.ToString(), out decimal oferta))
                            {
                                ofertas.Add(oferta);
                            }
                        }
                    }

                    // Calcular la media de todas las ofertas
                    decimal media = ofertas.Average();

                    // Mostrar la media en el Label
                    lblMediaTodasOfertas.Text = media.ToString("N" + decimales);

                    // Si solo hay un licitador, no se puede calcular la media de las ofertas admitidas
                    if (numLicitadores == 1)
                    {
                        // Calcular la baja porcentual en comparación con el presupuesto de licitación
                        decimal bajaPorcentual = ((presupuestoLicitacion - ofertas[0]) / presupuestoLicitacion) * 100;

                        // Rule for a single bidder: an offer more than 25% below the PBL is
                        // abnormal. For example, with PBL 100,000, an offer of 74,000 gives a 26%
                        // drop and is flagged; the threshold shown is 75,000.
                        if (bajaPorcentual > 25)
                        {
                            dataGridView1.Rows[0].Cells["Oferta Temeraria"].Value = "Sí";
                            dataGridView1.Rows[0].Cells["Admitido"].Value = false;
                        }
                        else
                        {
                            dataGridView1.Rows[0].Cells["Oferta Temeraria"].Value = "No";
                            dataGridView1.Rows[0].Cells["Admitido"].Value = true;
                        }

                        // Mostrar un mensaje indicando que no se puede calcular la media de las ofertas admitidas
                        lblMediaOfertasIncluidas.Text = "----";

                        // La baja temeraria se calcula como un 75% del presupuesto de licitación
                        decimal bajaTemeraria = presupuestoLicitacion * 0.75m;

                        // Mostrar la baja temeraria en el Label correspondiente
                        lblImporteBajaTemeraria.Text = bajaTemeraria.ToString("N" + decimales);
                    }
                    else if (numLicitadores == 2)
                    {
                        // The first two parsed offers are taken as the pair; this assumes they are
                        // the two bidders' offers.
                        decimal ofertaMayor = Math.Max(ofertas[0], ofertas[1]);
                        decimal bajaTemeraria;

                        for (int i = 0; i < dataGridView1.Rows.Count; i++)
                        {
                            if (!dataGridView1.Rows[i].IsNewRow)
                            {
                                decimal oferta = Convert.ToDecimal(dataGridView1.Rows[i].Cells["Oferta"].Value);
                                // The higher offer is always admitted. The lower one is flagged
                                // only if it is more than 20% below the higher. For example, with
                                // 100,000 and 79,000 the threshold is 80,000, so 79,000 is
                                // flagged. Equal offers both match ofertaMayor and are both admitted.
                                if (oferta == ofertaMayor)
                                {
                                    dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "No";
                                    dataGridView1.Rows[i].Cells["Admitido"].Value = true;
                                }
                                else if (oferta < ofertaMayor * 0.8m)
                                {
                                    dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "Sí";
                                    dataGridView1.Rows[i].Cells["Admitido"].Value = false;
                                }
                                else
                                {
                                    dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "No";
                                    dataGridView1.Rows[i].Cells["Admitido"].Value = true;
                                }
                            }
                        }

                        // Mostrar un mensaje indicando que no se puede calcular la media de las ofertas admitidas
                        lblMediaOfertasIncluidas.Text = "----";

                        // La baja temeraria se calcula como un 20% menos que la oferta más alta
                        bajaTemeraria = ofertaMayor * 0.8m;

                        // Mostrar la baja temeraria en el Label correspondiente
                        lblImporteBajaTemeraria.Text = bajaTemeraria.ToString("N" + decimales);
                    }
                    else if (numLicitadores == 3)
                    {
                        // Ordenar las ofertas de menor a mayor
                        ofertas.Sort();

                        decimal mediaOfertasIncluidas;

                        mediaOfertasIncluidas = 0;
                        bool mediaSinSobreMayor = false;

                        // Comparo la diferencia de la media con la oferta mayor. Si es mayor de un 10% 
                        // decido no incluir la oferta mayor en el cálculo de la media de ofertas admitidas
                        decimal comparacionOfertaYMedia = (ofertas.Max() - ofertas.Average()) / ofertas.Average() * 100;

                        // Rule for three bidders: if the highest offer is more than 10% above the
                        // mean, it is left out of the reference mean. For example, with 80, 90 and
                        // 120 the mean is 96.67 and 120 is 24% above it, so the reference becomes
                        // (80+90)/2 = 85 and the threshold is 76.5.
                        if (comparacionOfertaYMedia > 10) // Al ser un número fraccionario no se puede usar el %
                        {
                            // Because the list was sorted ascending, dropping the last element
                            // drops the highest offer.
                            mediaOfertasIncluidas = ofertas.Take(ofertas.Count - 1).Average();
                            mediaSinSobreMayor = true;
                        }
                        else
                        {
                            mediaOfertasIncluidas = ofertas.Average();
                        }

                        // Comparar cada una de las ofertas con la media
                        for (int i = 0; i < dataGridView1.Rows.Count; i++)
                        {
                            if (!dataGridView1.Rows[i].IsNewRow)
                            {
                                decimal oferta = Convert.ToDecimal(dataGridView1.Rows[i].Cells["Oferta"].Value);

                                decimal bajaPorcentual = ((presupuestoLicitacion - oferta) / presupuestoLicitacion) * 100;

                                // Eliminar las ofertas anormalmente bajas
                                if (mediaSinSobreMayor)
                                {
                                    // An offer is flagged either when it is below 90% of the
                                    // reference mean or when it is more than 25% below the PBL;
                                    // either test alone is enough.
                                    if (oferta < (mediaOfertasIncluidas * 0.9m)) // Comparar con la media calculada
                                    {
                                        // La baja es considerada temeraria
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "Sí";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = false;
                                    }
                                    else if (bajaPorcentual > 25)
                                    {
                                        // La baja es considerada temeraria
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "Sí";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = false;
                                    }
                                    else
                                    {
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "No";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = true;
                                    }
                                }
                                else
                                {
                                    if (oferta < (ofertas.Average() * 0.9m)) // Comparar con la media calculada
                                    {
                                        // La baja es considerada temeraria
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "Sí";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = false;
                                    }
                                    else if (bajaPorcentual > 25)
                                    {
                                        // La baja es considerada temeraria
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "Sí";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = false;
                                    }
                                    else
                                    {
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "No";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = true;
                                    }
                                }
                            }
                        }

                        // Mostrar la media de las ofertas admitidas en el Label correspondiente
                        lblMediaOfertasIncluidas.Text = mediaOfertasIncluidas.ToString("N" + decimales);

                        // La baja temeraria se calcula como un 90% de la media de las ofertas admitidas
                        decimal bajaTemeraria = mediaOfertasIncluidas * 0.9m;

                        // Mostrar la baja temeraria en el Label correspondiente
                        lblImporteBajaTemeraria.Text = bajaTemeraria.ToString("N" + decimales);

                        // Después de todas las comparaciones de cada oferta 
                        // comprobamos una más. Si alguna de las ofertas tiene un 25% de baja con relación al PBL
                        // la baja temeraria se calcula con respecto al PBL

                        // Comprobar cada una de las ofertas con el PBL
                        bool mediaModificada = false;

                        // This pass only changes the threshold label: any offer more than 25%
                        // below the PBL switches the displayed threshold to 75% of the PBL. The
                        // row flags set above are not changed.
                        for (int i = 0; i < dataGridView1.Rows.Count; i++)
                        {
                            if (!dataGridView1.Rows[i].IsNewRow)
                            {
                                decimal oferta = Convert.ToDecimal(dataGridView1.Rows[i].Cells["Oferta"].Value);
                                decimal bajaPorcentual = ((presupuestoLicitacion - oferta) / presupuestoLicitacion) * 100;

                                if (bajaPorcentual > 25)
                                {
                                    mediaModificada = true;
                                    break;
                                }
                            }
                        }

                        if (mediaModificada)
                        {
                            // For example, with PBL 100,000 the threshold shown becomes 75,000,
                            // whatever the mean-based value was.
                            decimal nuevaBajaTemeraria = presupuestoLicitacion * 0.75m;
                            lblImporteBajaTemeraria.Text = nuevaBajaTemeraria.ToString("N" + decimales);
                        }

                    }
                    else if (numLicitadores >= 4)
                    {
                        decimal mediaOfertasIncluidas;
                        mediaOfertasIncluidas = 0;
                        // Ofertas que superan la media + 10%
                        List<decimal> ofertasMayoresQueMedia10 = ofertas.Where(o => o > media + (media * 0.1m)).ToList();

                        // Rule for four or more bidders: offers more than 10% above the overall
                        // mean are left out of the reference mean.
                        if (ofertasMayoresQueMedia10.Any())
                        {
                            // Filtrar ofertas que están por debajo o cerca del 10% por encima de la media
                            List<decimal> ofertasFiltradas = ofertas.Where(o => o <= media + (media * 0.1m)).ToList();

                            // Calcular la media de las ofertas filtradas, pero sin incluir las ofertas anormalmente filtradas
                            mediaOfertasIncluidas = ofertasFiltradas.Count > 3
                                ? ofertasFiltradas.Average()
                                : ofertas.OrderBy(o => o).Take(3).Average();

                            for (int i = 0; i < dataGridView1.Rows.Count; i++)
                            {
                                if (!dataGridView1.Rows[i].IsNewRow)
                                {
                                    decimal ofertaActual = Convert.ToDecimal(dataGridView1.Rows[i].Cells["Oferta"].Value);

                                    // Calcular la diferencia porcentual con respecto a la media filtrada
                                    decimal diferenciaPorcentual = ((mediaOfertasIncluidas - ofertaActual) / mediaOfertasIncluidas) * 100;

                                    // Eliminar las ofertas anormalmente bajas
                                    if (diferenciaPorcentual > 10)
                                    {
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "Sí";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = false;
                                    }
                                    else
                                    {
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "No";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = true;
                                    }
                                }
                            }
                        }
                        else
                        {

                            // Si no hay ofertas que superan la media + 10%, calcular la referencia basada en la media
                            decimal ofertaReferencia = media;   // Para el Label

                            for (int i = 0; i < dataGridView1.Rows.Count; i++)
                            {
                                if (!dataGridView1.Rows[i].IsNewRow)
                                {
                                    decimal ofertaActual = Convert.ToDecimal(dataGridView1.Rows[i].Cells["Oferta"].Value);

                                    // Calcular la diferencia porcentual entre la oferta actual y la media
                                    decimal diferenciaPorcentualActual = ((media - ofertaActual) / media) * 100;

                                    // Eliminar las ofertas anormalmente bajas
                                    if (diferenciaPorcentualActual > 10)
                                    {
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "Sí";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = false;
                                    }
                                    else
                                    {
                                        dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = "No";
                                        dataGridView1.Rows[i].Cells["Admitido"].Value = true;
                                    }
                                }
                                mediaOfertasIncluidas = ofertaReferencia;
                            }
                        }

                        // Mostrar la oferta media calculada en el Label
                        lblMediaOfertasIncluidas.Text = mediaOfertasIncluidas.ToString("N" + decimales);

                        // Calcular la oferta anormalmente baja, basado en el número de licitadores y la media filtrada
                        decimal bajaTemeraria = mediaOfertasIncluidas * 0.9m;

                        // Mostrar la baja temeraria calculada en el Label
                        lblImporteBajaTemeraria.Text = bajaTemeraria.ToString("N" + decimales);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Debe introducir la oferta en todos los licitadores. ", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Aplica el método elegido en la pestaña 1: el art. 85 RGLCAP según el número de
        /// licitadores, una baja máxima sobre el PBL o una diferencia máxima bajo la media.
        /// </summary>
        private void DetectarOfertasAnormalmenteBajas()
        {
            if (rBArt85.Checked)
            {
                DetectarOfertasAnormalmenteBajasNormal();
            }
            else if (rBBajasPorcienMax.Checked)
            {
                DetectarOfertasPorPorcentaje(tBoxBajasPorcienMax, false);
            }
            else if (rBDiferenciaSobreMedia.Checked)
            {
                DetectarOfertasPorPorcentaje(tBoxDiferenciaSobreMedia, true);
            }
        }

        /// <summary>
        /// Marca como temeraria cada oferta que queda por debajo de la referencia (el PBL, o la
        /// media de las ofertas si sobreMedia) en más del porcentaje escrito. Por ejemplo, con PBL
        /// 100.000 y un 20 %, la baja temeraria es 80.000 y se marca una oferta de 79.000.
        /// </summary>
        private void DetectarOfertasPorPorcentaje(TextBox tBoxPorcentaje, bool sobreMedia)
        {
            if (!decimal.TryParse(tBoxPBL.Text, out decimal presupuestoLicitacion) || presupuestoLicitacion == 0 ||
                !decimal.TryParse(tBoxPorcentaje.Text, out decimal porcentaje))
            {
                MessageBox.Show("Debe introducir el PBL y el porcentaje del método elegido.", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                List<decimal> ofertas = new List<decimal>();
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    if (!row.IsNewRow)
                    {
                        ofertas.Add(Convert.ToDecimal(row.Cells["Oferta"].Value));
                    }
                }

                decimal media = ofertas.Average();
                lblMediaTodasOfertas.Text = media.ToString("N" + decimales);
                lblMediaOfertasIncluidas.Text = "----";

                decimal referencia = sobreMedia ? media : presupuestoLicitacion;
                for (int i = 0; i < ofertas.Count; i++)
                {
                    decimal diferenciaPorcentual = (referencia - ofertas[i]) / referencia * 100;
                    bool temeraria = diferenciaPorcentual > porcentaje;
                    dataGridView1.Rows[i].Cells["Oferta Temeraria"].Value = temeraria ? "Sí" : "No";
                    dataGridView1.Rows[i].Cells["Admitido"].Value = !temeraria;
                }

                decimal bajaTemeraria = referencia * (1 - porcentaje / 100);
                lblImporteBajaTemeraria.Text = bajaTemeraria.ToString("N" + decimales);
            }
            catch (Exception)
            {
                MessageBox.Show("Debe introducir la oferta en todos los licitadores. ", "Atención", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Shows the plain mean of the "% Baja" column over the rows whose value parses. Admitted
        /// and flagged offers count alike; for example, 10, 20 and 30 give "20.00%" with two
        /// decimals.
        /// </summary>
        private void CalcularMediaPorcien()
        {
            decimal totalPorcentajeBaja = 0;
            int numBajasValidas = 0;

            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (!row.IsNewRow && row.Cells["% Baja"].Value != null && row.Cells["% Baja"].Value != DBNull.Value)
                {
                    if (decimal.TryParse(row.Cells["% Baja"].Value.ToString(), out decimal bajaPorcentual))
                    {
                        totalPorcentajeBaja += bajaPorcentual;
                        numBajasValidas++;
                    }
                }
            }

            if (numBajasValidas > 0)
            {
                decimal mediaBajas = totalPorcentajeBaja / numBajasValidas;
                lblMediaPorcienBajas.Text = mediaBajas.ToString("N" + decimales) + "%";
            }
            else
            {
                lblMediaPorcienBajas.Text = "No hay datos";
            }
        }

        /// <summary>
        /// Same as CalcularMediaPorcien but for the "Baja" amounts, shown without a percent sign.
        /// </summary>
        private void CalcularMediaBajas()
        {
            decimal totalBajas = 0;
            int numBajasValidas = 0;

            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (!row.IsNewRow && row.Cells["Baja"].Value != null && row.Cells["Baja"].Value != DBNull.Value)
                {
                    if (decimal.TryParse(row.Cells["Baja"].Value.ToString(), out decimal bajaValor))
                    {
                        totalBajas += bajaValor;
                        numBajasValidas++;
                    }
                }
            }

            if (numBajasValidas > 0)
            {
                decimal mediaBajas = totalBajas / numBajasValidas;
                // Mostrar la media de las bajas en el label lblMediaBajas
                lblMediaBajas.Text = mediaBajas.ToString("N" + decimales);
            }
            else
            {
                // Si no hay datos válidos
                lblMediaBajas.Text = "No hay datos";
            }
        }

        private void abrirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Metodos only asks for the file; CargarDatosDesdeXML then restores the four grids, the
            // fields and the criteria.
            Metodos.AbrirArchivoXML(dataGridView1, tBoxPBL, tBoxExpediente, tBoxDescripcion, toolStripLabelArchivo);
        }

        private void guardarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GuardarArchivoXML();
        }

        private void guardarComoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GuardarComoArchivoXML();
        }

        private void NuevoToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (cambiosSinGuardar) // Comprobamos si hay cambios sin guardar
            {
                // Si hay cambios preguntamos antes de limpiar si queremos guardar
                DialogResult result = MessageBox.Show(
                    "¿Quieres guardar los cambios antes de limpiar los datos?",
                    "Guardar cambios",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    // Guardar los cambios; si no se guardan, no se limpian los datos
                    if (!GuardarDatosEnXML(rutaArchivo)) return;
                }
                else if (result == DialogResult.Cancel)
                {
                    return; // Cancelar la limpieza de los datos
                }
            }

            LimpiarDatos();
            // LimpiarDatos already sets this; the form is treated as unsaved right after a reset.
            cambiosSinGuardar = true;
        }

        private void cerrarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// "No" lets the form close, and "Yes" only once the data are saved. A save that is
        /// cancelled or fails (reported inside GuardarDatosEnXML) stops the close, as "Cancel" does.
        /// </summary>
        private void LicitEval_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (cambiosSinGuardar) // Comprobamos si hay cambios sin guardar
            {
                // Si hay cambios preguntamos antes de salir si queremos guardar
                DialogResult result = MessageBox.Show(
                    "¿Quieres guardar los cambios antes de salir?",
                    "Guardar cambios",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    // Guardar los cambios; si no se guardan, no se cierra
                    e.Cancel = !GuardarDatosEnXML(rutaArchivo);
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true; // Cancelar el cierre del formulario
                }
                else
                {
                    // Si presiona "No", simplemente permite cerrar el formulario
                }
            }
        }

        /// <summary>
        /// Uses rutaArchivo, the same path that the New and closing prompts save to.
        /// </summary>
        private void GuardarArchivoXML()
        {
            // With AllowUserToAddRows on, the empty new row counts here, so a grid with no real
            // data can still get past this check.
            if (dataGridView1.RowCount > 0)
            {
                if (string.IsNullOrEmpty(rutaArchivo))
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                    saveFileDialog.RestoreDirectory = true;
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    { 
                        rutaArchivo = saveFileDialog.FileName;
                        GuardarDatosEnXML(rutaArchivo);
                    }
                }
                else
                {
                    GuardarDatosEnXML(rutaArchivo);
                }
            }
            else
            {
                MessageBox.Show("No hay datos en la tabla para guardar.");
            }
        }

        /// <summary>
        /// Always asks for a path and replaces rutaArchivo with the one chosen, so later plain
        /// saves go to the new file.
        /// </summary>
        private void GuardarComoArchivoXML()
        {
            if (dataGridView1.RowCount > 0)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    rutaArchivo = saveFileDialog.FileName;
                    GuardarDatosEnXML(rutaArchivo);
                }
            }
            else
            {
                MessageBox.Show("No hay datos en el DataGridView para guardar.");
            }
        }
    }
}
