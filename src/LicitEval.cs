/*
 * Runs a bid evaluation form that moves bidder data through four grids in stages. Offers are
 * entered in dataGridView1 with an Admitido flag. dataGridView2 holds the price scores,
 * dataGridView3 holds per-criterion CAF and JV columns, and dataGridView4 holds the totals. The
 * constructor builds the first table and the fixed columns of the other three, so later methods
 * can look columns up by name. The CopiarDatosFiltrados methods carry forward only rows whose
 * Admitido box is checked: the price stage is rebuilt from scratch each time, while the criteria
 * and totals stages only append bidders whose Nº is not yet present. Criteria columns in
 * dataGridView3 come from lists of Criterio objects, and the CrearDataTableDesdeDataGridView
 * methods snapshot grids as all-string tables formatted under the es-ES culture set at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Media;
using System.Security.Policy;
using System.Security.Cryptography;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using System.Threading;
using System.Globalization;
using System.Net.NetworkInformation;
using NCalc;

using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;


namespace LicitEval
{
    public partial class LicitEval : Form
    {
        public string NombreDeUsuario { get; set; }

        private string rutaArchivo;
        /// <summary>
        /// Backs dataGridView1. It is built in the constructor with eight columns, and each
        /// CopiarDatosFiltrados method reads it back through the grid's DataSource.
        /// </summary>
        private DataTable dataTable;
        /// <summary>
        /// Filled by SaveInitialColumnConfiguration with references to the column objects that
        /// exist when it runs, sized to that grid's column count at the time.
        /// </summary>
        private System.Windows.Forms.DataGridViewColumn[] initialColumns;
        /// <summary>
        /// Backs dataGridView2. It is replaced by a new table every time ConfigurarDataGridView2
        /// runs, so anything written to it earlier is dropped.
        /// </summary>
        private DataTable dataTable2;
        /// <summary>
        /// Backs dataGridView3. It is created once while null, replaced only by
        /// LimpiarDataGridView3, and grown row by row by CopiarDatosFiltrados2.
        /// </summary>
        private DataTable dataTable3;
        /// <summary>
        /// Backs dataGridView4. It is created once while null and grown by CopiarDatosFiltrados3;
        /// LimpiarDataGridView4 empties its rows but keeps the table.
        /// </summary>
        private DataTable dataTable4;

        private DataGridView dataGridView1;
        private TextBox tBoxExpediente;
        private TextBox tBoxPBL;
        private Button btnCalcular;
        private Label lblExpediente;
        private Label lblPBL;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem archivoToolStripMenuItem;
        private ToolStripMenuItem abrirToolStripMenuItem;
        private ToolStripMenuItem guardarToolStripMenuItem;
        private ToolStripMenuItem guardarComoToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem cerrarToolStripMenuItem;
        private Label lblNumLicitadores;
        private ToolStripMenuItem toolStripMenuItem1;
        private Label lblMediaTodasOfertas;
        private Label lblMediaOfertasIncluidas;
        private Label lblImporteBajaTemeraria;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private ToolStripMenuItem ayudaToolStripMenuItem;
        private Label lblMediaPorcienBajas;
        private Label label5;
        private Label lblMediaBajas;
        private Label label6;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private TextBox tBoxMensaje;
        private Label lblTituloTexto;
        private Label lblTituloTexto2;
        private Button btnOrdenar;
        private Chart chart1;
        private Label label9;
        private Label lblDescripcion;
        private ToolStrip toolStrip1;
        private ToolStripLabel toolStripLabelArchivo;
        private ToolStripSeparator toolStripSeparator3;
        private Button btnPdf;
        private Button btnGrafico;
        private Label lblOrganismo;
        private ToolStripMenuItem opcionesToolStripMenuItem;
        private ToolStripMenuItem opcionesDeConfiguraciónToolStripMenuItem;
        private PictureBox pictureBoxEscudo;
        private ToolStripMenuItem acercaDeToolStripMenuItem;
        private ToolStripLabel toolStripLabel1;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButton1;
        private ToolStrip toolStrip2;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButton6;
        private ToolStripButton toolStripButton8;
        private ToolStripButton toolStripButton11;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem calcularToolStripMenuItem;
        private ToolStripMenuItem ordenarToolStripMenuItem;
        private ToolStripMenuItem mostrarGráficoToolStripMenuItem;
        private ToolStripMenuItem generarInformePDFToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripButton btnToolOrden;
        private TextBox tBoxDescripcion;
        private Panel panelGrafico;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Label lblPuntuacion;
        private TextBox tBoxPuntosPrecio;
        private Button btnTrasferirDatos;
        private Label lblOfertaMasVentajosa;
        private Label label12;
        private Button btnCalcularPuntos;
        private Panel panelTipologia;
        private RadioButton rBMayorMayor;
        private RadioButton rBMenorMayor;
        private Label label10;
        private Label lblFormulaDirecta;
        private Button btnOrdenarPorPuntos;
        private Button btnGraficoPuntos;
        private Panel panelGraficoPuntos;
        private Chart chart2;
        private TextBox tBoxLicitadoresAdmitidos;
        private Label label14;
        private ToolTip toolTip1;
        private Button btnPdfPuntos;
        private Label lblTextosFormulas;
        private Label lblTextosTipoFormula;
        private ToolStripMenuItem manualDeAyudaToolStripMenuItem;
        private ToolStripMenuItem cambioDeContraseñaToolStripMenuItem;
        private CheckBox checkBoxExcepcionalidad;
        private RadioButton rBArt85;
        private RadioButton rBBajasPorcienMax;
        private RadioButton rBDiferenciaSobreMedia;
        private TextBox tBoxBajasPorcienMax;
        private TextBox tBoxDiferenciaSobreMedia;
        private TextBox tbPuntuacionMinima2;
        private ImageList imageList1;
        private OpenFileDialog openFileDialog1;
        private ComboBox comboBoxInversa;
        private ComboBox comboBoxDirecta;
        private TextBox tbPuntuacionMinima;
        private DataGridView dataGridView2;
        private Label lblFormulaInversa;
        private Label lblTextoK;
        private ToolStripMenuItem activarAplicaciónToolStripMenuItem;
        private TabPage tabPage3;
        private Button btnTrasferirDatos2;
        private DataGridView dataGridView3;
        private Button btnCriterios;
        private Button btnCalcularPuntuacion;
        private Panel panelCriterios;
        private DataGridView dataGridPanelCriterios;
        private Label lblTablaDeCriterios;
        private Button btnPdfCriterios;
        private TabPage tabPage4;
        private DataGridView dataGridView4;
        private Button btnTrasferirDatos3;
        private Button btnPdfTotales;
        private Button btnCalcularTotales;
        private Button btnGraficoTotales;
        private Button btnOrdenarTotales;
        private Panel panelGraficoTotalPuntos;
        private Chart chart4;
        private Label lblPuntosTotal;
        private TextBox tBoxPuntosTotal;
        private Button btnFormulas;
        private TextBox tBoxFormula1;
        private TextBox tBoxFormula2;


        /// <summary>
        /// Hands out the private emblem picture box so code outside the form can reach it.
        /// </summary>
        public PictureBox ObtenerPictureBoxEscudo() {return this.pictureBoxEscudo;}


        private bool cambiosSinGuardar = true;

        /// <summary>
        /// Criteria list read by ActualizarDataGridView3. ConfigurarDataGridView3,
        /// GuardarCriteriosEnDataTable and VaciarListaCriterios each take a parameter with the same
        /// name, which hides this field inside those methods.
        /// </summary>
        List<Criterio> listaCriterios = new List<Criterio>();


        /// <summary>
        /// As a field initializer, DataVariables.ObtenerNumeroDecimales runs once per form instance
        /// before the constructor body, and the value stays fixed unless it is reassigned.
        /// </summary>
        public int decimales = DataVariables.ObtenerNumeroDecimales();

        private System.ComponentModel.IContainer components = null;
     

        /// <summary>
        /// InitializeComponent must come first, because every later step dereferences the controls
        /// it creates. VerificarActivacion runs only after all four grids are set up.
        /// </summary>
        public LicitEval()
        {
            InitializeComponent();

            // Establecer la cultura actual
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");


            // The es-ES culture set just above applies to this thread from here on. Decimal cells
            // therefore parse and display with a comma, and ToString in the snapshot methods turns
            // 1234.5 into "1234,5".
            this.tabControl1.SelectedIndexChanged += new EventHandler(TabControl1_SelectedIndexChanged);

            // Suscribirse al evento DataError para los controles DataGridView
            dataGridView1.DataError += new DataGridViewDataErrorEventHandler(DataGridView_DataError);
            // Only dataGridView1 and dataGridView2 are routed through this handler; dataGridView3
            // and dataGridView4 keep the grid's default data error behaviour.
            dataGridView2.DataError += new DataGridViewDataErrorEventHandler(DataGridView_DataError);


            // The minimum score boxes, the formula controls and the exceptionality check all start
            // hidden.
            tbPuntuacionMinima.Visible = false;
            tbPuntuacionMinima2.Visible = false;

            btnFormulas.Visible = false;
            tBoxFormula1.Visible = false;
            tBoxFormula2.Visible = false;
            checkBoxExcepcionalidad.Visible = false;

            // Runs before any grid is bound, so each array it fills holds only the columns that
            // exist at this moment, not the ones generated from the tables below.
            SaveInitialColumnConfiguration();
            panelGraficoPuntos.Visible = false;
            panelGraficoTotalPuntos.Visible = false;

            // Ocultar el panel de criterios al iniciar
            panelCriterios.Visible = false;

            chart1.Visible = false;
            chart2.Visible = false;
            chart4.Visible = false;

            comboBoxInversa.SelectedIndexChanged += comboBoxInversa_SelectedIndexChanged;

            // 1. Definición de las columnas para el DataGridView
            dataTable = new DataTable();
            dataTable.Columns.Add("Nº", typeof(int));
            dataTable.Columns.Add("NIF", typeof(string));
            dataTable.Columns.Add("Licitador", typeof(string));
            dataTable.Columns.Add("Oferta", typeof(decimal));
            dataTable.Columns.Add("Baja", typeof(decimal));
            dataTable.Columns.Add("% Baja", typeof(decimal));
            dataTable.Columns.Add("Oferta Temeraria", typeof(string));
            dataTable.Columns.Add("Admitido", typeof(Boolean));

            // Asigna la geometría del DataTable al DataGridView
            dataGridView1.DataSource = dataTable;

            dataGridView1.Columns[0].Width = 40;
            dataGridView1.Columns[1].Width = 90;
            dataGridView1.Columns[2].Width = 500;
            dataGridView1.Columns[3].Width = 120;
            dataGridView1.Columns[4].Width = 120;
            dataGridView1.Columns[5].Width = 100;
            dataGridView1.Columns[6].Width = 130;
            dataGridView1.Columns[7].Width = 80;

            // Each later grid gets its fixed columns now; grids 3 and 4 are only built if their
            // tables are still null.
            ConfigurarDataGridView2();
            InicializarDataGridView3();
            InicializarDataGridView4();

            VerificarActivacion();
        }

        /// <summary>
        /// Enables the activation menu entry exactly when LicenciaManager.EstaLicenciaActivada
        /// returns false, and disables it otherwise. It is called once, at the end of the
        /// constructor.
        /// </summary>
        private void VerificarActivacion() {
            if (LicenciaManager.EstaLicenciaActivada()) {
                this.activarAplicaciónToolStripMenuItem.Enabled = false;
            }
            else {
                this.activarAplicaciónToolStripMenuItem.Enabled = true;
            }
        }


        // Manejador del evento DataError que se dispara cuando ocurre un error de formato en el DataGridView
        private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The as cast yields null for a sender that is not a DataGridView, which skips
            // straight to the non-cancelling fallback at the end.
            DataGridView dataGridView = sender as DataGridView;
            string mensajeError = $"Se ha producido un error de formato en la celda.\nPor favor, asegúrate de ingresar un número válido.";

            if (dataGridView != null)
            {
                // Personaliza el manejo de errores según la vista que disparó el evento
                if (dataGridView == this.dataGridView1)
                {
                    // Only Nº (int) and Oferta (decimal) get the message. Errors in Baja, % Baja
                    // or any other column of this grid fall through without it.
                    if (e.ColumnIndex == dataGridView1.Columns["Nº"].Index ||
                        e.ColumnIndex == dataGridView1.Columns["Oferta"].Index)
                    {
                        MessageBox.Show(mensajeError, "Error de Formato", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Cancel = true; // Cancela el evento para evitar que el texto ingresado desaparezca
                        return;
                    }
                }
                else if (dataGridView == this.dataGridView2)
                {
                    if (e.ColumnIndex == dataGridView2.Columns["Nº"].Index ||
                        e.ColumnIndex == dataGridView2.Columns["Oferta"].Index)
                    {
                        MessageBox.Show(mensajeError, "Error de Formato", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Cancel = true; // Cancela el evento para evitar que el texto ingresado desaparezca
                        return;
                    }
                }
            }

            // Para otros errores o vistas no especificadas, permitir que el evento continúe sin cancelar
            e.Cancel = false;
        }


        /// <summary>
        /// Each of the four tabs shows its own panel and hides the other three, so exactly one
        /// panel is visible after switching to any of them. A tab not matched here leaves the
        /// panels as they were.
        /// </summary>
        private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabControl1.SelectedTab == this.tabPage1) {
                this.panelGrafico.Visible = true;
                this.panelGraficoPuntos.Visible = false;
                this.panelCriterios.Visible = false;
                this.panelGraficoTotalPuntos.Visible = false;
            }
            else if (this.tabControl1.SelectedTab == this.tabPage2) {

                this.panelGraficoPuntos.Visible = true;
                this.panelGrafico.Visible = false;
                this.panelCriterios.Visible = false;
                this.panelGraficoTotalPuntos.Visible = false;

            }
            else if (this.tabControl1.SelectedTab == this.tabPage3) {
                // Mostrar el panel de criterios
                this.panelCriterios.Visible = true;
                this.panelGrafico.Visible = false;
                this.panelGraficoPuntos.Visible = false;
                this.panelGraficoTotalPuntos.Visible = false;
            }
            else if (this.tabControl1.SelectedTab == this.tabPage4) {
                // Mostrar el panel de gráfico de total de puntos
                this.panelGraficoTotalPuntos.Visible = true;
                this.panelGrafico.Visible = false;
                this.panelGraficoPuntos.Visible = false;
                this.panelCriterios.Visible = false;
            }

        }

        /// <summary>
        /// Replaces dataTable2 with a fresh seven-column table and rebinds the grid, so every call
        /// discards existing rows and scores. The widths are set by position and rely on the Add
        /// order; any failure is shown in a message box and not rethrown.
        /// </summary>
        private void ConfigurarDataGridView2()
        {
            try
            {
                // 1. Definición de las columnas para el DataGridView
                dataTable2 = new DataTable();
                dataTable2.Columns.Add("Nº", typeof(int));
                dataTable2.Columns.Add("NIF", typeof(string));
                dataTable2.Columns.Add("Licitador", typeof(string));
                dataTable2.Columns.Add("Oferta", typeof(decimal));
                dataTable2.Columns.Add("Baja", typeof(decimal));
                dataTable2.Columns.Add("% Baja", typeof(decimal));
                // Puntuación is the only column not carried over from dataGridView1, and
                // CopiarDatosFiltrados leaves it DBNull in each copied row.
                dataTable2.Columns.Add("Puntuación", typeof(decimal));

                // Asigna la geometría del DataTable al DataGridView
                dataGridView2.DataSource = dataTable2;

                dataGridView2.Columns[0].Width = 40;
                dataGridView2.Columns[1].Width = 90;
                dataGridView2.Columns[2].Width = 500;
                dataGridView2.Columns[3].Width = 120;
                dataGridView2.Columns[4].Width = 120;
                dataGridView2.Columns[5].Width = 100;
                dataGridView2.Columns[6].Width = 100;
                
            }
            catch (Exception ee) { MessageBox.Show(ee.Message); }            
        }



        /// <summary>
        /// Starts over with a new five-column table. Clearing the grid's columns before rebinding
        /// removes every criterion column added by ConfigurarDataGridView3 or
        /// ActualizarDataGridView3, and all rows go too because the old table is dropped.
        /// </summary>
        private void LimpiarDataGridView3() {
            dataTable3 = new DataTable();

            // Define y añade las columnas aquí
            dataTable3.Columns.Add("Nº", typeof(int));
            dataTable3.Columns.Add("NIF", typeof(string));
            dataTable3.Columns.Add("Licitador", typeof(string));
            dataTable3.Columns.Add("Total CAF", typeof(decimal));
            dataTable3.Columns.Add("Total JV", typeof(decimal));

            // En Mono la rejilla solo vuelve a su primera columna al mover la celda actual; sin
            // esta línea, desplazada a la derecha, pintaría columnas que ya no existen.
            if (dataGridView3.CurrentRow != null) dataGridView3.CurrentCell = dataGridView3.CurrentRow.Cells[0];
            dataGridView3.Columns.Clear();
            dataGridView3.DataSource = dataTable3;
            dataGridView3.Columns["Nº"].Width = 40;
            dataGridView3.Columns["NIF"].Width = 90;
            dataGridView3.Columns["Licitador"].Width = 500;
            dataGridView3.Columns["Total CAF"].Width = 120;
            dataGridView3.Columns["Total JV"].Width = 120;
        }


        /// <summary>
        /// Builds the five fixed columns only while dataTable3 is null. Any later call does
        /// nothing, even if the grid's columns were changed in between.
        /// </summary>
        public void InicializarDataGridView3() {
            if (dataTable3 == null) {
                dataTable3 = new DataTable();

                // Define y añade las columnas aquí
                dataTable3.Columns.Add("Nº", typeof(int));
                dataTable3.Columns.Add("NIF", typeof(string));
                dataTable3.Columns.Add("Licitador", typeof(string));
                dataTable3.Columns.Add("Total CAF", typeof(decimal));
                dataTable3.Columns.Add("Total JV", typeof(decimal));

                // Binding creates grid columns named after the table columns, and the name-based
                // width lookups below depend on that.
                dataGridView3.DataSource = dataTable3;
                dataGridView3.Columns["Nº"].Width = 40;
                dataGridView3.Columns["NIF"].Width = 90;
                dataGridView3.Columns["Licitador"].Width = 500;
                dataGridView3.Columns["Total CAF"].Width = 120;
                dataGridView3.Columns["Total JV"].Width = 120;
            }
        }

        /// <summary>
        /// Uses the same guard as InicializarDataGridView3, so once dataTable4 exists the call is a
        /// no-op. The four score columns start empty in every row.
        /// </summary>
        public void InicializarDataGridView4() {
            if (dataTable4 == null) {
                dataTable4 = new DataTable();

                // Define y añade las columnas aquí
                dataTable4.Columns.Add("Nº", typeof(int));
                dataTable4.Columns.Add("NIF", typeof(string));
                dataTable4.Columns.Add("Licitador", typeof(string));
                dataTable4.Columns.Add("Puntuación Precio", typeof(decimal));
                dataTable4.Columns.Add("Puntuación CAF", typeof(decimal));
                dataTable4.Columns.Add("Puntuación JV", typeof(decimal));
                dataTable4.Columns.Add("Total Puntuación", typeof(decimal));

                dataGridView4.DataSource = dataTable4;
                dataGridView4.Columns["Nº"].Width = 40;
                dataGridView4.Columns["NIF"].Width = 90;
                dataGridView4.Columns["Licitador"].Width = 500;
                dataGridView4.Columns["Puntuación Precio"].Width = 150;
                dataGridView4.Columns["Puntuación CAF"].Width = 150;
                dataGridView4.Columns["Puntuación JV"].Width = 150;
                dataGridView4.Columns["Total Puntuación"].Width = 150;
            }
        }

        private void LimpiarDataGridView4() {
            // This local hides the dataTable field. It empties whatever table is bound to
            // dataGridView4 but keeps its columns, and a source that is not a DataTable is left
            // alone.
            var dataTable = dataGridView4.DataSource as DataTable;
            if (dataTable != null) {
                dataTable.Rows.Clear();
            }
        }

        // Método auxiliar para convertir un DataGridView en un DataTable
        public DataTable CrearDataTableDesdeDataGridView2()
        {
            // Every grid column becomes a string column named after the column's Name, including
            // unbound and hidden ones. The snapshot keeps the grid's column order but drops the
            // original types.
            DataTable dataTable = new DataTable();
            // Definir todas las columnas necesarias
            foreach (DataGridViewColumn column in dataGridView2.Columns)
            {
                dataTable.Columns.Add(column.Name, typeof(string));
            }
            // Agregar filas
            foreach (DataGridViewRow row in dataGridView2.Rows)
            {
                // Skips the placeholder row the grid shows for new entries.
                if (!row.IsNewRow)
                {
                    DataRow dataRow = dataTable.NewRow();
                    foreach (DataGridViewColumn column in dataGridView2.Columns)
                    {
                        // Values go through ToString under the thread's es-ES culture, so a
                        // decimal 1234.5 becomes "1234,5". A cell whose Value is null yields null
                        // through the ?. operator instead of a string.
                        dataRow[column.Name] = row.Cells[column.Name].Value?.ToString();
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }
            return dataTable;
        }


        // Método auxiliar para convertir un DataGridView en un DataTable
        public DataTable CrearDataTableDesdeDataGridView3() {
            // Same snapshot as CrearDataTableDesdeDataGridView2, taken from dataGridView3. It
            // includes every Valor CAF, Puntuación CAF and Puntuación JV column present at the
            // moment of the call.
            DataTable dataTable = new DataTable();
            // Definir todas las columnas necesarias
            foreach (DataGridViewColumn column in dataGridView3.Columns) {
                dataTable.Columns.Add(column.Name, typeof(string));
            }
            // Agregar filas
            foreach (DataGridViewRow row in dataGridView3.Rows) {
                if (!row.IsNewRow) {
                    DataRow dataRow = dataTable.NewRow();
                    foreach (DataGridViewColumn column in dataGridView3.Columns) {
                        dataRow[column.Name] = row.Cells[column.Name].Value?.ToString();
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }
            return dataTable;
        }

        // Método auxiliar para convertir un DataGridView en un DataTable
        public DataTable CrearDataTableDesdeDataGridView4() {
            // Same snapshot, taken from the totals grid dataGridView4.
            DataTable dataTable = new DataTable();
            // Definir todas las columnas necesarias
            foreach (DataGridViewColumn column in dataGridView4.Columns) {
                dataTable.Columns.Add(column.Name, typeof(string));
            }
            // Agregar filas
            foreach (DataGridViewRow row in dataGridView4.Rows) {
                if (!row.IsNewRow) {
                    DataRow dataRow = dataTable.NewRow();
                    foreach (DataGridViewColumn column in dataGridView4.Columns) {
                        dataRow[column.Name] = row.Cells[column.Name].Value?.ToString();
                    }
                    dataTable.Rows.Add(dataRow);
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Adds criterion columns to dataGridView3 for the list it receives and never removes any.
        /// Columns for criteria dropped from the list stay until ActualizarDataGridView3 or
        /// LimpiarDataGridView3 runs.
        /// </summary>
        public void ConfigurarDataGridView3(List<Criterio> listaCriterios) {
            try {

                // Fewer than three columns is taken to mean the grid lacks its base columns.
                if (dataGridView3.Columns.Count < 3) {
                    InicializarDataGridView3();
                    
                }

                // These name lookups throw if a base column is absent; the catch below turns that
                // into a message, and no criterion column is added.
                dataGridView3.Columns["Nº"].Width = 40;
                dataGridView3.Columns["NIF"].Width = 90;
                dataGridView3.Columns["Licitador"].Width = 500;
                dataGridView3.Columns["Total CAF"].Width = 120;
                dataGridView3.Columns["Total JV"].Width = 120;

                // A criterion with Tipo "Automático" and Numero 2 yields "Valor CAF 2" (width 120)
                // and "Puntuación CAF 2" (width 150). "Juicio de valor" yields only "Puntuación JV
                // n", and any other Tipo string, compared exactly, adds nothing. The Contains
                // checks stop repeat calls from adding duplicates, so criteria sharing a Numero
                // and Tipo share their columns.
                foreach (var criterio in listaCriterios) {
                    if (criterio.Tipo == "Automático") {
                        if (!dataGridView3.Columns.Contains($"Valor CAF {criterio.Numero}")) {
                            // Columns.Add with a name and a header adds an unbound text column
                            // that the bound dataTable3 does not contain.
                            dataGridView3.Columns.Add($"Valor CAF {criterio.Numero}", $"Valor CAF {criterio.Numero}");
                        }
                        if (!dataGridView3.Columns.Contains($"Puntuación CAF {criterio.Numero}")) {
                            dataGridView3.Columns.Add($"Puntuación CAF {criterio.Numero}", $"Puntuación CAF {criterio.Numero}");
                        }
                        dataGridView3.Columns[$"Valor CAF {criterio.Numero}"].Width = 120;
                        dataGridView3.Columns[$"Puntuación CAF {criterio.Numero}"].Width = 150;
                    }
                    else if (criterio.Tipo == "Juicio de valor") {
                        if (!dataGridView3.Columns.Contains($"Puntuación JV {criterio.Numero}")) {
                            dataGridView3.Columns.Add($"Puntuación JV {criterio.Numero}", $"Puntuación JV {criterio.Numero}");
                        }
                        dataGridView3.Columns[$"Puntuación JV {criterio.Numero}"].Width = 150;
                    }
                }

                // Turning autosizing off stops the widths just set from being recomputed.
                dataGridView3.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            }
            catch (Exception ex) {
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Brings dataGridView3's criterion columns into line with the listaCriterios field. It
        /// first adds any missing columns, then removes every column from position 5 onward whose
        /// name is not required.
        /// </summary>
        public void ActualizarDataGridView3() {

            // Asumimos que todos los criterios activos deben tener columnas asociadas.
            var columnasNecesarias = new HashSet<string>();

            // Uses the same naming and Tipo rules as ConfigurarDataGridView3, but sets widths only
            // on newly added columns, so existing ones keep any width the user gave them.
            foreach (var criterio in listaCriterios) {
                if (criterio.Tipo == "Automático") {
                    string columnaValorCAF = $"Valor CAF {criterio.Numero}";
                    string columnaPuntuacionCAF = $"Puntuación CAF {criterio.Numero}";
                    columnasNecesarias.Add(columnaValorCAF);
                    columnasNecesarias.Add(columnaPuntuacionCAF);

                    // Añadir si no existe
                    if (!dataGridView3.Columns.Contains(columnaValorCAF)) {
                        dataGridView3.Columns.Add(columnaValorCAF, columnaValorCAF);
                        dataGridView3.Columns[columnaValorCAF].Width = 120;
                    }
                    if (!dataGridView3.Columns.Contains(columnaPuntuacionCAF)) {
                        dataGridView3.Columns.Add(columnaPuntuacionCAF, columnaPuntuacionCAF);
                        dataGridView3.Columns[columnaPuntuacionCAF].Width = 150;
                    }
                }
                else if (criterio.Tipo == "Juicio de valor") {
                    string columnaPuntuacionJV = $"Puntuación JV {criterio.Numero}";
                    columnasNecesarias.Add(columnaPuntuacionJV);

                    // Añadir si no existe
                    if (!dataGridView3.Columns.Contains(columnaPuntuacionJV)) {
                        dataGridView3.Columns.Add(columnaPuntuacionJV, columnaPuntuacionJV);
                        dataGridView3.Columns[columnaPuntuacionJV].Width = 150;
                    }
                }
            }

            // Eliminar columnas que ya no son necesarias
            for (int i = dataGridView3.Columns.Count - 1; i >= 5; i--) {
                var columnName = dataGridView3.Columns[i].Name;
                if (!columnasNecesarias.Contains(columnName)) {
                    dataGridView3.Columns.RemoveAt(i);
                }
            }
        }

        public void ActualizarDataGridView4() {

            var columnasNecesarias = new HashSet<string>();



        }

        /// <summary>
        /// Flattens the criteria into a table named "Criterios", with one row per list entry in
        /// list order. An empty list gives the five columns and no rows, and duplicate Numero
        /// values stay as separate rows because no key is set.
        /// </summary>
        public DataTable GuardarCriteriosEnDataTable(List<Criterio> listaCriterios) {
            DataTable dt = new DataTable("Criterios");

            // Define columns
            dt.Columns.Add("Nº Criterio", typeof(int));
            dt.Columns.Add("Tipo", typeof(string));
            dt.Columns.Add("Nombre", typeof(string));
            dt.Columns.Add("Puntos", typeof(decimal));
            dt.Columns.Add("Fórmula", typeof(string));

            // Populate DataTable
            foreach (var criterio in listaCriterios) {
                DataRow row = dt.NewRow();
                row["Nº Criterio"] = criterio.Numero;
                row["Tipo"] = criterio.Tipo;
                row["Nombre"] = criterio.Nombre;
                row["Puntos"] = criterio.Puntos;
                row["Fórmula"] = criterio.Formula;

                dt.Rows.Add(row);
            }

            return dt;
        }

        /// <summary>
        /// Clears the given list in place, so every holder of the same instance sees it empty,
        /// including the listaCriterios field when that field is the list passed in. A null list is
        /// ignored.
        /// </summary>
        public void VaciarListaCriterios(List<Criterio> listaCriterios) {
            if (listaCriterios != null) {
                listaCriterios.Clear();
            }
        }

        // Método para copiar los datos desde dataGridView1 a dataTable2 filtrando por "Admitido"
        private void CopiarDatosFiltrados() {
            // Rebuilds the price stage from scratch. Because ConfigurarDataGridView2 replaces
            // dataTable2, scores computed earlier are lost and bidders no longer admitted
            // disappear.
            try {
                // Configurar el dataTable2 y dataGridView2
                ConfigurarDataGridView2();

                // Limpia el dataTable2 antes de copiar nuevos datos
                dataTable2.Rows.Clear();

                // Recorre los datos del dataGridView1 y los filtra según la columna "Admitido"
                var dataTable = dataGridView1.DataSource as DataTable;
                // Null when dataGridView1 has no DataSource or one that is not a DataTable.
                if (dataTable != null)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Only rows whose Admitido box is checked are copied; an empty box counts
                        // as not admitted.
                        if (row.Field<bool?>("Admitido") == true)
                        {
                            // Copia los datos en dataTable2
                            DataRow newRow = dataTable2.NewRow();
                            // The six values are copied as objects whose types already match
                            // dataTable2's columns; Puntuación stays DBNull until scored.
                            newRow["Nº"] = row["Nº"];
                            newRow["NIF"] = row["NIF"];
                            newRow["Licitador"] = row["Licitador"];
                            newRow["Oferta"] = row["Oferta"];
                            newRow["Baja"] = row["Baja"];
                            newRow["% Baja"] = row["% Baja"];
 
                            dataTable2.Rows.Add(newRow);
                        }
                    }

                    

                    // Verifica los datos en dataTable2
                    if (dataTable2.Rows.Count == 0) {
                        // Reached when no row had Admitido checked, which includes an empty offer
                        // table.
                        MessageBox.Show("No se copiaron filas a la tabla.");
                   }
                }
                else
                {
                    MessageBox.Show("No hay datos en la tabla para copiar.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al traspasar los datos: " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike CopiarDatosFiltrados, this keeps existing rows and their criterion values and
        /// only appends admitted bidders whose Nº is not yet in dataGridView3. A bidder unchecked
        /// later stays in the grid, and Total CAF and Total JV start DBNull in appended rows.
        /// </summary>
        public void CopiarDatosFiltrados2() {
            try {
                // Asegurarse de que dataTable3 está inicializado
                if (dataTable3 == null) {
                    dataTable3 = new DataTable();
                    // Configurar columnas si es necesario
                    dataTable3.Columns.Add("Nº", typeof(int));
                    dataTable3.Columns.Add("NIF", typeof(string));
                    dataTable3.Columns.Add("Licitador", typeof(string));
                    dataTable3.Columns.Add("Total CAF", typeof(decimal));
                    dataTable3.Columns.Add("Total JV", typeof(decimal));
                    dataGridView3.DataSource = dataTable3;
                }

                var dataTable = dataGridView1.DataSource as DataTable;
                if (dataTable != null) {
                    foreach (DataRow row in dataTable.Rows) {
                        // An empty Admitido box counts as not admitted.
                        if (row.Field<bool?>("Admitido") == true) {
                            bool filaExiste = false;
                            foreach (DataGridViewRow gridRow in dataGridView3.Rows) {
                                // Nº is compared as text, so the int 3 matches a cell showing "3",
                                // and the null check skips cells with no value. Each admitted
                                // offer scans every grid row, so the cost grows with offers times
                                // grid rows.
                                if (gridRow.Cells["Nº"].Value != null && gridRow.Cells["Nº"].Value.ToString() == row["Nº"].ToString()) {
                                    filaExiste = true;
                                    break;
                                }
                            }

                            if (!filaExiste) {
                                // Añade los datos en dataTable3
                                DataRow newRow = dataTable3.NewRow();
                                newRow["Nº"] = row["Nº"];
                                newRow["NIF"] = row["NIF"];
                                newRow["Licitador"] = row["Licitador"];
                                dataTable3.Rows.Add(newRow);
                            }

                        }
                    }

                    // Rebinding and then calling ActualizarDataGridView3 makes the criterion
                    // columns match listaCriterios after the new rows arrive.
                    dataGridView3.DataSource = dataTable3;
                    ActualizarDataGridView3();

                    // Counts the whole table, so the message appears only when the table is empty,
                    // not when this call found no new bidders.
                    if (dataTable3.Rows.Count == 0) {
                        MessageBox.Show("No se copiaron filas a la tabla.");
                    }
                }
                else {
                    MessageBox.Show("No hay datos en la tabla para copiar.");
                }
            }
            catch (Exception ex) {
                MessageBox.Show("Error al traspasar los datos: " + ex.Message);
            }
        }

        // Método para copiar los datos desde dataGridView1 a dataTable4 filtrando por "Admitido"
        public void CopiarDatosFiltrados3() {

            // Same append-only merge as CopiarDatosFiltrados2, keyed on Nº, for the totals grid.
            // The four score columns start DBNull, and no columns are synchronised afterwards.
            try {

                // Asegurarse de que dataTable4 está inicializado
                if (dataTable4 == null) {
                    dataTable4 = new DataTable();
                    // Configurar columnas si es necesario
                    dataTable4.Columns.Add("Nº", typeof(int));
                    dataTable4.Columns.Add("NIF", typeof(string));
                    dataTable4.Columns.Add("Licitador", typeof(string));
                    dataTable4.Columns.Add("Puntuación Precio", typeof(decimal));
                    dataTable4.Columns.Add("Puntuación CAF", typeof(decimal));
                    dataTable4.Columns.Add("Puntuación JV", typeof(decimal));
                    dataTable4.Columns.Add("Total Puntuación", typeof(decimal));
                    dataGridView4.DataSource = dataTable4;
                }

                var dataTable = dataGridView1.DataSource as DataTable;
                if (dataTable != null) {
                    foreach (DataRow row in dataTable.Rows) {
                        // An Admitido cell holding DBNull reads as null here and is skipped like
                        // an unchecked box.
                        if (row.Field<bool?>("Admitido") == true) {
                            bool filaExiste = false;
                            foreach (DataGridViewRow gridRow in dataGridView4.Rows) {
                                if (gridRow.Cells["Nº"].Value != null && gridRow.Cells["Nº"].Value.ToString() == row["Nº"].ToString()) {
                                    filaExiste = true;
                                    break;
                                }
                            }

                            if (!filaExiste) {
                                // Añade los datos en dataTable4
                                DataRow newRow = dataTable4.NewRow();
                                newRow["Nº"] = row["Nº"];
                                newRow["NIF"] = row["NIF"];
                                newRow["Licitador"] = row["Licitador"];
                                dataTable4.Rows.Add(newRow);
                            }
                        }
                    }

                    dataGridView4.DataSource = dataTable4;
                    
                    if (dataTable4.Rows.Count == 0) {
                        MessageBox.Show("No se copiaron filas a la tabla.");
                    }
                }
                else {
                    MessageBox.Show("No hay datos en la tabla para copiar.");
                }
            }
            catch (Exception ex) {
                MessageBox.Show("Error al traspasar los datos: " + ex.Message);
            }            
        }

        /// <summary>
        /// Each grid's columns go into a new array sized to that grid's current count. CopyTo
        /// stores references to the live column objects, not copies, so later changes to those
        /// columns show through the array.
        /// </summary>
        private void SaveInitialColumnConfiguration()
        {
            // DataGridView1
            initialColumns = new DataGridViewColumn[dataGridView1.Columns.Count];
            dataGridView1.Columns.CopyTo(initialColumns, 0);

            // DataGridView2
            initialColumns = new DataGridViewColumn[dataGridView2.Columns.Count];
            dataGridView2.Columns.CopyTo(initialColumns, 0);

            // DataGridView3
            initialColumns = new DataGridViewColumn[dataGridView3.Columns.Count];
            dataGridView3.Columns.CopyTo(initialColumns, 0);
        }
    }
}
