using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace LicitEval
{
    public partial class LicitEval
    {
        /// <summary>
        /// Crea los controles de la ventana principal: cabecera, menús, barras de herramientas,
        /// las cuatro pestañas y los paneles laterales que TabControl1_SelectedIndexChanged
        /// muestra de uno en uno.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new MenuStrip();
            this.archivoToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripMenuItem();
            this.abrirToolStripMenuItem = new ToolStripMenuItem();
            this.guardarToolStripMenuItem = new ToolStripMenuItem();
            this.guardarComoToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.cerrarToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripMenuItem();
            this.calcularToolStripMenuItem = new ToolStripMenuItem();
            this.ordenarToolStripMenuItem = new ToolStripMenuItem();
            this.mostrarGráficoToolStripMenuItem = new ToolStripMenuItem();
            this.generarInformePDFToolStripMenuItem = new ToolStripMenuItem();
            this.opcionesToolStripMenuItem = new ToolStripMenuItem();
            this.opcionesDeConfiguraciónToolStripMenuItem = new ToolStripMenuItem();
            this.cambioDeContraseñaToolStripMenuItem = new ToolStripMenuItem();
            this.activarAplicaciónToolStripMenuItem = new ToolStripMenuItem();
            this.ayudaToolStripMenuItem = new ToolStripMenuItem();
            this.manualDeAyudaToolStripMenuItem = new ToolStripMenuItem();
            this.acercaDeToolStripMenuItem = new ToolStripMenuItem();
            this.toolStrip1 = new ToolStrip();
            this.toolStripLabelArchivo = new ToolStripLabel();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripLabel1 = new ToolStripLabel();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripButton1 = new ToolStripButton();
            this.toolStrip2 = new ToolStrip();
            this.toolStripButton2 = new ToolStripButton();
            this.toolStripButton3 = new ToolStripButton();
            this.toolStripButton4 = new ToolStripButton();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripButton6 = new ToolStripButton();
            this.toolStripButton8 = new ToolStripButton();
            this.toolStripButton11 = new ToolStripButton();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.btnToolOrden = new ToolStripButton();
            this.pictureBoxEscudo = new PictureBox();
            this.lblOrganismo = new Label();
            this.lblExpediente = new Label();
            this.tBoxExpediente = new TextBox();
            this.lblDescripcion = new Label();
            this.tBoxDescripcion = new TextBox();
            this.lblPBL = new Label();
            this.tBoxPBL = new TextBox();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.dataGridView1 = new RejillaDatos();
            this.btnCalcular = new Button();
            this.btnOrdenar = new Button();
            this.btnGrafico = new Button();
            this.btnPdf = new Button();
            this.label9 = new Label();
            this.rBArt85 = new RadioButton();
            this.rBBajasPorcienMax = new RadioButton();
            this.tBoxBajasPorcienMax = new TextBox();
            this.rBDiferenciaSobreMedia = new RadioButton();
            this.tBoxDiferenciaSobreMedia = new TextBox();
            this.checkBoxExcepcionalidad = new CheckBox();
            this.lblTituloTexto2 = new Label();
            this.label1 = new Label();
            this.lblNumLicitadores = new Label();
            this.label2 = new Label();
            this.lblMediaTodasOfertas = new Label();
            this.label3 = new Label();
            this.lblMediaBajas = new Label();
            this.label5 = new Label();
            this.lblMediaPorcienBajas = new Label();
            this.label4 = new Label();
            this.lblMediaOfertasIncluidas = new Label();
            this.label6 = new Label();
            this.lblImporteBajaTemeraria = new Label();
            this.lblTituloTexto = new Label();
            this.tBoxMensaje = new TextBox();
            this.tabPage2 = new TabPage();
            this.btnTrasferirDatos = new Button();
            this.dataGridView2 = new RejillaDatos();
            this.panelTipologia = new Panel();
            this.label10 = new Label();
            this.rBMenorMayor = new RadioButton();
            this.rBMayorMayor = new RadioButton();
            this.lblFormulaInversa = new Label();
            this.comboBoxInversa = new ComboBox();
            this.lblFormulaDirecta = new Label();
            this.comboBoxDirecta = new ComboBox();
            this.tbPuntuacionMinima = new TextBox();
            this.tbPuntuacionMinima2 = new TextBox();
            this.lblTextoK = new Label();
            this.btnFormulas = new Button();
            this.tBoxFormula1 = new TextBox();
            this.tBoxFormula2 = new TextBox();
            this.lblPuntuacion = new Label();
            this.tBoxPuntosPrecio = new TextBox();
            this.label12 = new Label();
            this.lblOfertaMasVentajosa = new Label();
            this.label14 = new Label();
            this.tBoxLicitadoresAdmitidos = new TextBox();
            this.btnCalcularPuntos = new Button();
            this.btnOrdenarPorPuntos = new Button();
            this.btnGraficoPuntos = new Button();
            this.btnPdfPuntos = new Button();
            this.lblTextosTipoFormula = new Label();
            this.lblTextosFormulas = new Label();
            this.tabPage3 = new TabPage();
            this.btnCriterios = new Button();
            this.btnTrasferirDatos2 = new Button();
            this.dataGridView3 = new DataGridView();
            this.btnCalcularPuntuacion = new Button();
            this.btnPdfCriterios = new Button();
            this.tabPage4 = new TabPage();
            this.btnTrasferirDatos3 = new Button();
            this.lblPuntosTotal = new Label();
            this.tBoxPuntosTotal = new TextBox();
            this.dataGridView4 = new DataGridView();
            this.btnCalcularTotales = new Button();
            this.btnOrdenarTotales = new Button();
            this.btnGraficoTotales = new Button();
            this.btnPdfTotales = new Button();
            this.panelGrafico = new Panel();
            this.chart1 = new Chart();
            this.panelGraficoPuntos = new Panel();
            this.chart2 = new Chart();
            this.panelCriterios = new Panel();
            this.lblTablaDeCriterios = new Label();
            this.dataGridPanelCriterios = new DataGridView();
            this.panelGraficoTotalPuntos = new Panel();
            this.chart4 = new Chart();
            this.toolTip1 = new ToolTip(this.components);
            this.imageList1 = new ImageList(this.components);
            this.openFileDialog1 = new OpenFileDialog();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();

            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.archivoToolStripMenuItem, this.toolStripMenuItem2, this.opcionesToolStripMenuItem, this.ayudaToolStripMenuItem });
            this.menuStrip1.Name = "menuStrip1";
            this.archivoToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.toolStripMenuItem1, this.abrirToolStripMenuItem, this.toolStripSeparator1, this.guardarToolStripMenuItem, this.guardarComoToolStripMenuItem, this.toolStripSeparator2, this.cerrarToolStripMenuItem });
            this.archivoToolStripMenuItem.Text = "Archivo";
            this.toolStripMenuItem1.Text = "Nuevo";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.NuevoToolStripMenuItem1_Click);
            this.abrirToolStripMenuItem.Text = "Abrir...";
            this.abrirToolStripMenuItem.Click += new System.EventHandler(this.abrirToolStripMenuItem_Click);
            this.guardarToolStripMenuItem.Text = "Guardar";
            this.guardarToolStripMenuItem.Click += new System.EventHandler(this.guardarToolStripMenuItem_Click);
            this.guardarComoToolStripMenuItem.Text = "Guardar como...";
            this.guardarComoToolStripMenuItem.Click += new System.EventHandler(this.guardarComoToolStripMenuItem_Click);
            this.cerrarToolStripMenuItem.Text = "Cerrar";
            this.cerrarToolStripMenuItem.Click += new System.EventHandler(this.cerrarToolStripMenuItem_Click);
            this.toolStripMenuItem2.DropDownItems.AddRange(new ToolStripItem[] { this.calcularToolStripMenuItem, this.ordenarToolStripMenuItem, this.mostrarGráficoToolStripMenuItem, this.generarInformePDFToolStripMenuItem });
            this.toolStripMenuItem2.Text = "Acciones";
            this.calcularToolStripMenuItem.Text = "Calcular";
            this.calcularToolStripMenuItem.Click += new System.EventHandler(this.calcularToolStripMenuItem_Click);
            this.ordenarToolStripMenuItem.Text = "Ordenar";
            this.ordenarToolStripMenuItem.Click += new System.EventHandler(this.btnToolOrden_Click);
            this.mostrarGráficoToolStripMenuItem.Text = "Mostrar gráfico";
            this.mostrarGráficoToolStripMenuItem.Click += new System.EventHandler(this.mostrarGráficoToolStripMenuItem_Click);
            this.generarInformePDFToolStripMenuItem.Text = "Generar informe PDF";
            this.generarInformePDFToolStripMenuItem.Click += new System.EventHandler(this.generarInformePDFToolStripMenuItem_Click);
            this.opcionesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.opcionesDeConfiguraciónToolStripMenuItem, this.cambioDeContraseñaToolStripMenuItem, this.activarAplicaciónToolStripMenuItem });
            this.opcionesToolStripMenuItem.Text = "Opciones";
            this.opcionesDeConfiguraciónToolStripMenuItem.Text = "Opciones de configuración...";
            this.opcionesDeConfiguraciónToolStripMenuItem.Click += new System.EventHandler(this.opcionesDeConfiguraciónToolStripMenuItem_Click);
            this.cambioDeContraseñaToolStripMenuItem.Text = "Cambio de contraseña...";
            this.cambioDeContraseñaToolStripMenuItem.Click += new System.EventHandler(this.cambioDeContraseñaToolStripMenuItem_Click);
            this.activarAplicaciónToolStripMenuItem.Text = "Activar aplicación...";
            this.activarAplicaciónToolStripMenuItem.Click += new System.EventHandler(this.activarAplicaciónToolStripMenuItem_Click);
            this.ayudaToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.manualDeAyudaToolStripMenuItem, this.acercaDeToolStripMenuItem });
            this.ayudaToolStripMenuItem.Text = "Ayuda";
            this.manualDeAyudaToolStripMenuItem.Text = "Manual de ayuda";
            this.manualDeAyudaToolStripMenuItem.Click += new System.EventHandler(this.manualDeAyudaToolStripMenuItem_Click);
            this.acercaDeToolStripMenuItem.Text = "Acerca de...";
            this.acercaDeToolStripMenuItem.Click += new System.EventHandler(this.acercaDeToolStripMenuItem_Click);
            // 
            // toolStrip1 y toolStrip2: botones de texto (imageList1 queda vacía)
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripLabelArchivo, this.toolStripSeparator3, this.toolStripLabel1, this.toolStripSeparator4, this.toolStripButton1 });
            this.toolStrip1.Name = "toolStrip1";
            this.toolStripLabelArchivo.Text = "Archivo";
            this.toolStripLabel1.Text = "LicitEval";
            this.toolStripButton1.Text = "Guardar como";
            this.toolStripButton1.Click += new System.EventHandler(this.guardarComoToolStripMenuItem_Click);
            this.toolStrip2.Items.AddRange(new ToolStripItem[] { this.toolStripButton2, this.toolStripButton3, this.toolStripButton4, this.toolStripSeparator5, this.toolStripButton6, this.toolStripButton8, this.toolStripButton11, this.toolStripSeparator7, this.btnToolOrden });
            this.toolStrip2.ImageList = this.imageList1;
            this.toolStrip2.Name = "toolStrip2";
            this.toolStripButton2.Text = "Nuevo";
            this.toolStripButton2.Click += new System.EventHandler(this.NuevoToolStripMenuItem1_Click);
            this.toolStripButton3.Text = "Abrir";
            this.toolStripButton3.Click += new System.EventHandler(this.abrirToolStripMenuItem_Click);
            this.toolStripButton4.Text = "Guardar";
            this.toolStripButton4.Click += new System.EventHandler(this.guardarToolStripMenuItem_Click);
            this.toolStripButton6.Text = "Calcular";
            this.toolStripButton6.Click += new System.EventHandler(this.calcularToolStripMenuItem_Click);
            this.toolStripButton8.Text = "Gráfico";
            this.toolStripButton8.Click += new System.EventHandler(this.mostrarGráficoToolStripMenuItem_Click);
            this.toolStripButton11.Text = "Informe PDF";
            this.toolStripButton11.Click += new System.EventHandler(this.generarInformePDFToolStripMenuItem_Click);
            this.btnToolOrden.Text = "Ordenar";
            this.btnToolOrden.Click += new System.EventHandler(this.btnToolOrden_Click);
            // 
            // Cabecera común a las cuatro pestañas
            // 
            this.pictureBoxEscudo.Location = new Point(10, 78);
            this.pictureBoxEscudo.Name = "pictureBoxEscudo";
            this.pictureBoxEscudo.Size = new Size(60, 60);
            this.pictureBoxEscudo.SizeMode = PictureBoxSizeMode.Zoom;
            this.lblOrganismo.AutoSize = true;
            this.lblOrganismo.Font = new Font("Arial", 16F, FontStyle.Bold);
            this.lblOrganismo.ForeColor = Color.FromArgb(0, 51, 153);
            this.lblOrganismo.Location = new Point(80, 95);
            this.lblOrganismo.Name = "lblOrganismo";
            this.lblOrganismo.Text = "Organismo";
            this.lblExpediente.AutoSize = true;
            this.lblExpediente.Location = new Point(10, 148);
            this.lblExpediente.Name = "lblExpediente";
            this.lblExpediente.Text = "Expediente:";
            this.tBoxExpediente.Location = new Point(85, 145);
            this.tBoxExpediente.Name = "tBoxExpediente";
            this.tBoxExpediente.Size = new Size(150, 20);
            this.lblDescripcion.AutoSize = true;
            this.lblDescripcion.Location = new Point(250, 148);
            this.lblDescripcion.Name = "lblDescripcion";
            this.lblDescripcion.Text = "Descripción:";
            this.tBoxDescripcion.Location = new Point(330, 145);
            this.tBoxDescripcion.Name = "tBoxDescripcion";
            this.tBoxDescripcion.Size = new Size(560, 20);
            this.lblPBL.AutoSize = true;
            this.lblPBL.Location = new Point(910, 148);
            this.lblPBL.Name = "lblPBL";
            this.lblPBL.Text = "Presupuesto base de licitación (PBL):";
            this.tBoxPBL.Location = new Point(1110, 145);
            this.tBoxPBL.Name = "tBoxPBL";
            this.tBoxPBL.Size = new Size(130, 20);
            this.tBoxPBL.TextAlign = HorizontalAlignment.Right;
            this.tBoxPBL.KeyPress += new KeyPressEventHandler(this.tBoxPBL_KeyPress);
            this.tBoxPBL.Leave += new System.EventHandler(this.tBoxPBL_Leave);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Location = new Point(10, 175);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(890, 515);
            // 
            // tabPage1: bajas temerarias
            // 
            this.tabPage1.Controls.AddRange(new Control[] { this.dataGridView1, this.btnCalcular, this.btnOrdenar, this.btnGrafico, this.btnPdf, this.label9, this.rBArt85, this.rBBajasPorcienMax, this.tBoxBajasPorcienMax, this.rBDiferenciaSobreMedia, this.tBoxDiferenciaSobreMedia, this.checkBoxExcepcionalidad, this.lblTituloTexto2, this.label1, this.lblNumLicitadores, this.label2, this.lblMediaTodasOfertas, this.label3, this.lblMediaBajas, this.label5, this.lblMediaPorcienBajas, this.label4, this.lblMediaOfertasIncluidas, this.label6, this.lblImporteBajaTemeraria, this.lblTituloTexto, this.tBoxMensaje });
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Text = "Bajas temerarias";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.dataGridView1.Location = new Point(3, 3);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new Size(874, 220);
            this.dataGridView1.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridView1_CellFormatting);
            this.dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dataGridView1_RowsAdded);
            this.dataGridView1.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dataGridView1_RowsRemoved);
            this.dataGridView1.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dataGridView1_EditingControlShowing);
            ColocarBoton(this.btnCalcular, "btnCalcular", "Calcular", 3, 229, 110, this.btnCalcular_Click);
            ColocarBoton(this.btnOrdenar, "btnOrdenar", "Ordenar", 118, 229, 110, this.btnOrdenar_Click);
            ColocarBoton(this.btnGrafico, "btnGrafico", "Gráfico", 233, 229, 110, this.btnGrafico_Click);
            ColocarBoton(this.btnPdf, "btnPdf", "Informe PDF", 348, 229, 110, this.btnPdf_Click);
            ColocarEtiqueta(this.label9, "label9", "Método:", 3, 266);
            this.rBArt85.AutoSize = true;
            this.rBArt85.Checked = true;
            this.rBArt85.Location = new Point(60, 264);
            this.rBArt85.Name = "rBArt85";
            this.rBArt85.Text = "Art. 85 RGLCAP";
            this.rBBajasPorcienMax.AutoSize = true;
            this.rBBajasPorcienMax.Location = new Point(190, 264);
            this.rBBajasPorcienMax.Name = "rBBajasPorcienMax";
            this.rBBajasPorcienMax.Text = "Baja superior al (%):";
            this.tBoxBajasPorcienMax.Location = new Point(335, 262);
            this.tBoxBajasPorcienMax.Name = "tBoxBajasPorcienMax";
            this.tBoxBajasPorcienMax.Size = new Size(50, 20);
            this.rBDiferenciaSobreMedia.AutoSize = true;
            this.rBDiferenciaSobreMedia.Location = new Point(400, 264);
            this.rBDiferenciaSobreMedia.Name = "rBDiferenciaSobreMedia";
            this.rBDiferenciaSobreMedia.Text = "Inferior a la media en más del (%):";
            this.tBoxDiferenciaSobreMedia.Location = new Point(620, 262);
            this.tBoxDiferenciaSobreMedia.Name = "tBoxDiferenciaSobreMedia";
            this.tBoxDiferenciaSobreMedia.Size = new Size(50, 20);
            this.checkBoxExcepcionalidad.AutoSize = true;
            this.checkBoxExcepcionalidad.Location = new Point(690, 264);
            this.checkBoxExcepcionalidad.Name = "checkBoxExcepcionalidad";
            this.checkBoxExcepcionalidad.Text = "Excepcionalidad";
            ColocarEtiqueta(this.lblTituloTexto2, "lblTituloTexto2", "Resultados", 3, 292);
            this.lblTituloTexto2.Font = new Font(this.Font, FontStyle.Bold);
            ColocarEtiqueta(this.label1, "label1", "Nº de licitadores:", 3, 312);
            ColocarEtiqueta(this.lblNumLicitadores, "lblNumLicitadores", "0", 180, 312);
            ColocarEtiqueta(this.label2, "label2", "Media de todas las ofertas:", 440, 312);
            ColocarEtiqueta(this.lblMediaTodasOfertas, "lblMediaTodasOfertas", "", 620, 312);
            ColocarEtiqueta(this.label3, "label3", "Media de las bajas:", 3, 334);
            ColocarEtiqueta(this.lblMediaBajas, "lblMediaBajas", "", 180, 334);
            ColocarEtiqueta(this.label5, "label5", "Media del % de baja:", 440, 334);
            ColocarEtiqueta(this.lblMediaPorcienBajas, "lblMediaPorcienBajas", "", 620, 334);
            ColocarEtiqueta(this.label4, "label4", "Media de las ofertas incluidas:", 3, 356);
            ColocarEtiqueta(this.lblMediaOfertasIncluidas, "lblMediaOfertasIncluidas", "", 180, 356);
            ColocarEtiqueta(this.label6, "label6", "Importe de la baja temeraria:", 440, 356);
            ColocarEtiqueta(this.lblImporteBajaTemeraria, "lblImporteBajaTemeraria", "", 620, 356);
            ColocarEtiqueta(this.lblTituloTexto, "lblTituloTexto", "Criterio aplicado para apreciar las ofertas anormalmente bajas:", 3, 382);
            this.lblTituloTexto.Font = new Font(this.Font, FontStyle.Bold);
            this.tBoxMensaje.Location = new Point(3, 402);
            this.tBoxMensaje.Multiline = true;
            this.tBoxMensaje.Name = "tBoxMensaje";
            this.tBoxMensaje.ReadOnly = true;
            this.tBoxMensaje.ScrollBars = ScrollBars.Vertical;
            this.tBoxMensaje.Size = new Size(874, 84);
            // 
            // tabPage2: puntuación del precio
            // 
            this.tabPage2.Controls.AddRange(new Control[] { this.btnTrasferirDatos, this.dataGridView2, this.panelTipologia, this.lblFormulaInversa, this.comboBoxInversa, this.lblFormulaDirecta, this.comboBoxDirecta, this.tbPuntuacionMinima, this.tbPuntuacionMinima2, this.lblTextoK, this.btnFormulas, this.tBoxFormula1, this.tBoxFormula2, this.lblPuntuacion, this.tBoxPuntosPrecio, this.label12, this.lblOfertaMasVentajosa, this.label14, this.tBoxLicitadoresAdmitidos, this.btnCalcularPuntos, this.btnOrdenarPorPuntos, this.btnGraficoPuntos, this.btnPdfPuntos, this.lblTextosTipoFormula, this.lblTextosFormulas });
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Text = "Puntuación precio";
            this.tabPage2.UseVisualStyleBackColor = true;
            ColocarBoton(this.btnTrasferirDatos, "btnTrasferirDatos", "Traspasar licitadores admitidos", 3, 3, 200, this.btnTrasferirDatos_Click);
            this.dataGridView2.Location = new Point(3, 34);
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.Size = new Size(874, 200);
            this.dataGridView2.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridView2_CellFormatting);
            this.dataGridView2.CellPainting += new DataGridViewCellPaintingEventHandler(this.dataGridView2_CellPainting);
            this.dataGridView2.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dataGridView2_EditingControlShowing);
            this.panelTipologia.BorderStyle = BorderStyle.FixedSingle;
            this.panelTipologia.Controls.AddRange(new Control[] { this.label10, this.rBMenorMayor, this.rBMayorMayor });
            this.panelTipologia.Location = new Point(3, 240);
            this.panelTipologia.Name = "panelTipologia";
            this.panelTipologia.Size = new Size(300, 75);
            ColocarEtiqueta(this.label10, "label10", "Tipo de licitación:", 3, 3);
            this.label10.Font = new Font(this.Font, FontStyle.Bold);
            this.rBMenorMayor.AutoSize = true;
            this.rBMenorMayor.Location = new Point(3, 22);
            this.rBMenorMayor.Name = "rBMenorMayor";
            this.rBMenorMayor.Text = "Menor oferta, mayor puntuación";
            this.rBMenorMayor.CheckedChanged += new System.EventHandler(this.rBMenorMayor_CheckedChanged);
            this.rBMayorMayor.AutoSize = true;
            this.rBMayorMayor.Location = new Point(3, 46);
            this.rBMayorMayor.Name = "rBMayorMayor";
            this.rBMayorMayor.Text = "Mayor oferta, mayor puntuación";
            this.rBMayorMayor.CheckedChanged += new System.EventHandler(this.rBMayorMayor_CheckedChanged);
            ColocarEtiqueta(this.lblFormulaInversa, "lblFormulaInversa", "Fórmula (menor oferta, mayor puntuación):", 315, 243);
            this.lblFormulaInversa.Visible = false;
            this.comboBoxInversa.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxInversa.Items.AddRange(new object[] { "Proporcional regla de tres simple", "Proporcional puntuación mínima al tipo", "Proporcional puntuación mínima determinada", "Proporcional reparto puntos", "Proporcional puntuación mínima 0 puntos", "Proporcional determinada por valor K", "Fórmula proporcionada por usuario" });
            this.comboBoxInversa.Location = new Point(315, 262);
            this.comboBoxInversa.Name = "comboBoxInversa";
            this.comboBoxInversa.Size = new Size(330, 21);
            this.comboBoxInversa.Visible = false;
            ColocarEtiqueta(this.lblFormulaDirecta, "lblFormulaDirecta", "Fórmula (mayor oferta, mayor puntuación):", 315, 243);
            this.lblFormulaDirecta.Visible = false;
            this.comboBoxDirecta.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDirecta.Items.AddRange(new object[] { "Proporcional regla de tres simple", "Proporcional puntuación mínima al tipo", "Proporcional puntuación mínima determinada", "Fórmula proporcionada por usuario" });
            this.comboBoxDirecta.Location = new Point(315, 262);
            this.comboBoxDirecta.Name = "comboBoxDirecta";
            this.comboBoxDirecta.Size = new Size(330, 21);
            this.comboBoxDirecta.Visible = false;
            this.comboBoxDirecta.SelectedIndexChanged += new System.EventHandler(this.comboBoxDirecta_SelectedIndexChanged);
            this.tbPuntuacionMinima.Location = new Point(655, 262);
            this.tbPuntuacionMinima.Name = "tbPuntuacionMinima";
            this.tbPuntuacionMinima.Size = new Size(80, 20);
            this.toolTip1.SetToolTip(this.tbPuntuacionMinima, "Puntuación mínima, o valor K");
            this.tbPuntuacionMinima.KeyPress += new KeyPressEventHandler(this.tbPuntuacionMinima_KeyPress);
            this.tbPuntuacionMinima.Leave += new System.EventHandler(this.tbPuntuacionMinima_Leave);
            this.tbPuntuacionMinima2.Location = new Point(655, 262);
            this.tbPuntuacionMinima2.Name = "tbPuntuacionMinima2";
            this.tbPuntuacionMinima2.Size = new Size(80, 20);
            this.toolTip1.SetToolTip(this.tbPuntuacionMinima2, "Puntuación mínima");
            this.tbPuntuacionMinima2.KeyPress += new KeyPressEventHandler(this.tbPuntuacionMinima2_KeyPress);
            this.tbPuntuacionMinima2.Leave += new System.EventHandler(this.tbPuntuacionMinima2_Leave);
            ColocarEtiqueta(this.lblTextoK, "lblTextoK", "", 745, 265);
            this.lblTextoK.Visible = false;
            ColocarBoton(this.btnFormulas, "btnFormulas", "Fórmulas...", 655, 260, 90, this.btnFormulas_Click);
            this.tBoxFormula1.Location = new Point(315, 290);
            this.tBoxFormula1.Name = "tBoxFormula1";
            this.tBoxFormula1.Size = new Size(562, 20);
            this.tBoxFormula2.Location = new Point(315, 290);
            this.tBoxFormula2.Name = "tBoxFormula2";
            this.tBoxFormula2.Size = new Size(562, 20);
            ColocarEtiqueta(this.lblPuntuacion, "lblPuntuacion", "Puntos criterio precio:", 3, 325);
            this.tBoxPuntosPrecio.Location = new Point(140, 322);
            this.tBoxPuntosPrecio.Name = "tBoxPuntosPrecio";
            this.tBoxPuntosPrecio.Size = new Size(80, 20);
            this.tBoxPuntosPrecio.TextAlign = HorizontalAlignment.Right;
            this.tBoxPuntosPrecio.KeyPress += new KeyPressEventHandler(this.tBoxPuntosPrecio_KeyPress);
            this.tBoxPuntosPrecio.Leave += new System.EventHandler(this.tBoxPuntosPrecio_Leave);
            ColocarEtiqueta(this.label12, "label12", "Oferta más ventajosa:", 240, 325);
            ColocarEtiqueta(this.lblOfertaMasVentajosa, "lblOfertaMasVentajosa", "--", 375, 325);
            ColocarEtiqueta(this.label14, "label14", "Licitadores admitidos:", 520, 325);
            this.tBoxLicitadoresAdmitidos.Location = new Point(655, 322);
            this.tBoxLicitadoresAdmitidos.Name = "tBoxLicitadoresAdmitidos";
            this.tBoxLicitadoresAdmitidos.ReadOnly = true;
            this.tBoxLicitadoresAdmitidos.Size = new Size(50, 20);
            this.tBoxLicitadoresAdmitidos.Text = "0";
            ColocarBoton(this.btnCalcularPuntos, "btnCalcularPuntos", "Calcular puntos", 3, 352, 110, this.btnCalcularPuntos_Click);
            ColocarBoton(this.btnOrdenarPorPuntos, "btnOrdenarPorPuntos", "Ordenar", 118, 352, 110, this.btnOrdenarPorPuntos_Click);
            ColocarBoton(this.btnGraficoPuntos, "btnGraficoPuntos", "Gráfico", 233, 352, 110, this.btnGraficoPuntos_Click);
            ColocarBoton(this.btnPdfPuntos, "btnPdfPuntos", "Informe PDF", 348, 352, 110, this.btnPdfPuntos_Click);
            ColocarEtiqueta(this.lblTextosTipoFormula, "lblTextosTipoFormula", "", 3, 388);
            this.lblTextosTipoFormula.Font = new Font(this.Font, FontStyle.Bold);
            this.lblTextosFormulas.AutoSize = false;
            this.lblTextosFormulas.Location = new Point(3, 408);
            this.lblTextosFormulas.Name = "lblTextosFormulas";
            this.lblTextosFormulas.Size = new Size(874, 78);
            // 
            // tabPage3: otros criterios
            // 
            this.tabPage3.Controls.AddRange(new Control[] { this.btnCriterios, this.btnTrasferirDatos2, this.dataGridView3, this.btnCalcularPuntuacion, this.btnPdfCriterios });
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Text = "Otros criterios";
            this.tabPage3.UseVisualStyleBackColor = true;
            ColocarBoton(this.btnCriterios, "btnCriterios", "Criterios...", 3, 3, 150, this.btnCriterios_Click);
            ColocarBoton(this.btnTrasferirDatos2, "btnTrasferirDatos2", "Traspasar licitadores admitidos", 158, 3, 200, this.btnTrasferirDatos2_Click);
            this.dataGridView3.AllowUserToAddRows = false;
            this.dataGridView3.Location = new Point(3, 34);
            this.dataGridView3.Name = "dataGridView3";
            this.dataGridView3.Size = new Size(874, 410);
            ColocarBoton(this.btnCalcularPuntuacion, "btnCalcularPuntuacion", "Calcular puntuación", 3, 452, 150, this.btnCalcularPuntuacion_Click);
            ColocarBoton(this.btnPdfCriterios, "btnPdfCriterios", "Informe PDF", 158, 452, 110, this.btnPdfCriterios_Click);
            // 
            // tabPage4: puntuación total
            // 
            this.tabPage4.Controls.AddRange(new Control[] { this.btnTrasferirDatos3, this.lblPuntosTotal, this.tBoxPuntosTotal, this.dataGridView4, this.btnCalcularTotales, this.btnOrdenarTotales, this.btnGraficoTotales, this.btnPdfTotales });
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Text = "Puntuación total";
            this.tabPage4.UseVisualStyleBackColor = true;
            ColocarBoton(this.btnTrasferirDatos3, "btnTrasferirDatos3", "Traspasar licitadores admitidos", 3, 3, 200, this.btnTrasferirDatos3_Click);
            ColocarEtiqueta(this.lblPuntosTotal, "lblPuntosTotal", "Puntos totales:", 215, 8);
            this.tBoxPuntosTotal.Location = new Point(310, 5);
            this.tBoxPuntosTotal.Name = "tBoxPuntosTotal";
            this.tBoxPuntosTotal.Size = new Size(80, 20);
            this.tBoxPuntosTotal.TextAlign = HorizontalAlignment.Right;
            this.tBoxPuntosTotal.KeyPress += new KeyPressEventHandler(this.tBoxPuntosTotal_KeyPress);
            this.tBoxPuntosTotal.Leave += new System.EventHandler(this.tBoxPuntosTotal_Leave);
            this.dataGridView4.AllowUserToAddRows = false;
            this.dataGridView4.Location = new Point(3, 34);
            this.dataGridView4.Name = "dataGridView4";
            this.dataGridView4.Size = new Size(874, 410);
            ColocarBoton(this.btnCalcularTotales, "btnCalcularTotales", "Calcular totales", 3, 452, 110, this.btnCalcularTotales_Click);
            ColocarBoton(this.btnOrdenarTotales, "btnOrdenarTotales", "Ordenar", 118, 452, 110, this.btnOrdenarTotales_Click);
            ColocarBoton(this.btnGraficoTotales, "btnGraficoTotales", "Gráfico", 233, 452, 110, this.btnGraficoTotales_Click);
            ColocarBoton(this.btnPdfTotales, "btnPdfTotales", "Informe PDF", 348, 452, 110, this.btnPdfTotales_Click);
            // 
            // Paneles laterales: uno por pestaña, en el mismo sitio
            // 
            foreach (Panel panel in new[] { this.panelGrafico, this.panelGraficoPuntos, this.panelCriterios, this.panelGraficoTotalPuntos })
            {
                panel.Location = new Point(910, 197);
                panel.Size = new Size(420, 493);
            }
            this.panelGrafico.Name = "panelGrafico";
            this.panelGraficoPuntos.Name = "panelGraficoPuntos";
            this.panelCriterios.Name = "panelCriterios";
            this.panelGraficoTotalPuntos.Name = "panelGraficoTotalPuntos";
            this.panelGrafico.Controls.Add(this.chart1);
            this.panelGraficoPuntos.Controls.Add(this.chart2);
            this.panelGraficoTotalPuntos.Controls.Add(this.chart4);
            foreach (Chart chart in new[] { this.chart1, this.chart2, this.chart4 })
            {
                chart.ChartAreas.Add(new ChartArea());
                chart.Dock = DockStyle.Fill;
            }
            this.chart1.Name = "chart1";
            this.chart2.Name = "chart2";
            this.chart4.Name = "chart4";
            this.panelCriterios.Controls.Add(this.lblTablaDeCriterios);
            this.panelCriterios.Controls.Add(this.dataGridPanelCriterios);
            ColocarEtiqueta(this.lblTablaDeCriterios, "lblTablaDeCriterios", "Tabla de criterios", 3, 3);
            this.lblTablaDeCriterios.Font = new Font(this.Font, FontStyle.Bold);
            this.dataGridPanelCriterios.AllowUserToAddRows = false;
            this.dataGridPanelCriterios.AllowUserToDeleteRows = false;
            this.dataGridPanelCriterios.Location = new Point(3, 24);
            this.dataGridPanelCriterios.Name = "dataGridPanelCriterios";
            this.dataGridPanelCriterios.ReadOnly = true;
            this.dataGridPanelCriterios.Size = new Size(414, 466);
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // LicitEval
            // 
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1340, 700);
            this.Controls.Add(this.panelGrafico);
            this.Controls.Add(this.panelGraficoPuntos);
            this.Controls.Add(this.panelCriterios);
            this.Controls.Add(this.panelGraficoTotalPuntos);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pictureBoxEscudo);
            this.Controls.Add(this.lblOrganismo);
            this.Controls.Add(this.lblExpediente);
            this.Controls.Add(this.tBoxExpediente);
            this.Controls.Add(this.lblDescripcion);
            this.Controls.Add(this.tBoxDescripcion);
            this.Controls.Add(this.lblPBL);
            this.Controls.Add(this.tBoxPBL);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "LicitEval";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "LicitEval - Evaluación de ofertas";
            this.FormClosing += new FormClosingEventHandler(this.LicitEval_FormClosing);
            this.Load += new System.EventHandler(this.LicitEval_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static void ColocarEtiqueta(Label etiqueta, string nombre, string texto, int x, int y)
        {
            etiqueta.AutoSize = true;
            etiqueta.Location = new Point(x, y);
            etiqueta.Name = nombre;
            etiqueta.Text = texto;
        }

        private static void ColocarBoton(Button boton, string nombre, string texto, int x, int y, int ancho, System.EventHandler alPulsar)
        {
            boton.Location = new Point(x, y);
            boton.Name = nombre;
            boton.Size = new Size(ancho, 27);
            boton.Text = texto;
            boton.UseVisualStyleBackColor = true;
            boton.Click += alPulsar;
        }
    }
}
