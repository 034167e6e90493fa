/*
 * Dialog that builds a price-scoring formula as text and hands it to the main window. The
 * constructor creates one button per placeholder and per operator sign, and each button inserts
 * its label at the cursor of the single text box. Accepting reads the owner's "menor/mayor" radio
 * button and passes both the text and that choice to SetFormula. The dialog needs to be shown with
 * the main LicitEval window as its Owner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Editor de la fórmula de usuario de la pestaña 2. Cada botón inserta en el cursor un
    /// marcador de los que sustituye CalcularPuntuacionFormulaUsuarioInversa, o un signo. Aceptar
    /// entrega el texto a LicitEval.SetFormula.
    /// </summary>
    public class FormulasForm : Form
    {
        private readonly TextBox tBoxFormula = new TextBox { Name = "tBoxFormula", Location = new Point(10, 10), Width = 600 };
        private readonly ToolTip toolTip = new ToolTip();

        public FormulasForm()
        {
            // Each row pairs a button label (column 0) with its tooltip (column 1). The label is
            // inserted into the formula exactly as written.
            string[,] marcadores =
            {
                { "[Valor]", "Oferta del licitador" },
                { "[Media]", "Media de las ofertas" },
                { "[Max]", "Oferta más alta" },
                { "[Min]", "Oferta más baja" },
                { "[ValorBaja]", "Baja del licitador" },
                { "[BajaMedia]", "Media de las bajas" },
                { "[BajaMax]", "Baja más alta" },
                { "[BajaMin]", "Baja más baja" },
                { "[Valor%Baja]", "% de baja del licitador" },
                { "[Baja%Media]", "Media de los % de baja" },
                { "[Baja%Max]", "% de baja más alto" },
                { "[Baja%Min]", "% de baja más bajo" },
                { "[Puntos]", "Puntos del criterio precio" },
                { "[PBL]", "Presupuesto base de licitación" },
            };
            for (int i = 0; i < marcadores.GetLength(0); i++)
            {
                // The 14 placeholders fill two rows of seven. For example, i = 9 gives x = 10 +
                // 2·87 = 184 and y = 45 + 1·32 = 77.
                Button boton = CrearBoton(marcadores[i, 0], 10 + (i % 7) * 87, 45 + (i / 7) * 32, 82);
                toolTip.SetToolTip(boton, marcadores[i, 1]);
            }

            string[] signos = { "+", "−", "×", "÷", "(", ")" };
            for (int i = 0; i < signos.Length; i++)
            {
                // The operator signs sit on a third row at y = 115, with a 40-pixel pitch. The
                // minus, times and divide signs are Unicode symbols, not ASCII.
                CrearBoton(signos[i], 10 + i * 40, 115, 35);
            }

            Button btnAceptar = new Button { Name = "btnAceptar", Text = "Aceptar", Location = new Point(450, 155) };
            Button btnCancelar = new Button { Name = "btnCancelar", Text = "Cancelar", Location = new Point(535, 155), DialogResult = DialogResult.Cancel };
            btnAceptar.Click += btnAceptar_Click;
            Controls.AddRange(new Control[] { tBoxFormula, btnAceptar, btnCancelar });

            // AcceptButton is null, so Enter does not accept the dialog; only a click on
            // btnAceptar does. Escape still cancels through btnCancelar.
            Dialogo.Configurar(this, "FormulasForm", "Fórmula proporcionada por usuario", new Size(625, 190), null, btnCancelar);
        }

        private Button CrearBoton(string texto, int x, int y, int ancho)
        {
            Button boton = new Button { Text = texto, Location = new Point(x, y), Size = new Size(ancho, 27) };
            boton.Click += (sender, e) =>
            {
                // Inserta en la posición del cursor, sustituyendo lo seleccionado.
                int inicio = tBoxFormula.SelectionStart;
                // Any selected text is replaced. For example, with "[Max]+1" and "[Max]" selected
                // (start 0, length 5), clicking "[Min]" gives "[Min]+1".
                tBoxFormula.Text = tBoxFormula.Text.Remove(inicio, tBoxFormula.SelectionLength).Insert(inicio, texto);
                // Assigning Text resets the caret, so it is moved back to just after the inserted
                // text.
                tBoxFormula.SelectionStart = inicio + texto.Length;
                tBoxFormula.Focus();
            };
            Controls.Add(boton);
            return boton;
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // La tipología la marca la ventana principal; SetFormula elige la caja según ella.
            RadioButton rBMenorMayor = Owner.Controls.Find("rBMenorMayor", true)[0] as RadioButton;
            ((LicitEval)Owner).SetFormula(tBoxFormula.Text, rBMenorMayor.Checked);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
