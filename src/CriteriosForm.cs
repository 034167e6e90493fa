/*
 * Edits the non-price criteria in a five-column grid. The constructor only reads the given list,
 * copying each criterion into a row. Aceptar rebuilds the Criterios property from the grid rows
 * and stops at the first row without a valid number and points; otherwise it closes with OK, and
 * the caller then reads Criterios.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Diálogo para definir los criterios distintos del precio. Al aceptar, Criterios tiene la
    /// lista nueva.
    /// </summary>
    public class CriteriosForm : Form
    {
        private readonly DataGridView dataGridViewCriterios = new RejillaDatos { Name = "dataGridViewCriterios", Location = new Point(10, 10), Size = new Size(760, 300) };

        public List<Criterio> Criterios { get; } = new List<Criterio>();

        public CriteriosForm(List<Criterio> listaCriterios)
        {
            // A loaded Tipo that is not one of the two items added below does not match the
            // combo's list, which a DataGridView reports through its DataError event.
            DataGridViewComboBoxColumn columnaTipo = new DataGridViewComboBoxColumn { Name = "Tipo", HeaderText = "Tipo", Width = 120 };
            // Los mismos textos que compara ConfigurarDataGridView3.
            columnaTipo.Items.AddRange("Automático", "Juicio de valor");
            dataGridViewCriterios.Columns.Add("Numero", "Nº Criterio");
            dataGridViewCriterios.Columns.Add(columnaTipo);
            dataGridViewCriterios.Columns.Add("Nombre", "Nombre");
            dataGridViewCriterios.Columns.Add("Puntos", "Puntos");
            dataGridViewCriterios.Columns.Add("Formula", "Fórmula");
            dataGridViewCriterios.Columns["Nombre"].Width = 220;
            dataGridViewCriterios.Columns["Formula"].Width = 240;
            // Rows.Add takes values by column position, so the argument order must match the
            // column order added above: Numero, Tipo, Nombre, Puntos, Formula.
            foreach (Criterio criterio in listaCriterios)
            {
                dataGridViewCriterios.Rows.Add(criterio.Numero, criterio.Tipo, criterio.Nombre, criterio.Puntos, criterio.Formula);
            }

            Button btnAceptar = new Button { Name = "btnAceptar", Text = "Aceptar", Location = new Point(610, 320) };
            Button btnCancelar = new Button { Name = "btnCancelar", Text = "Cancelar", Location = new Point(695, 320), DialogResult = DialogResult.Cancel };
            btnAceptar.Click += btnAceptar_Click;
            Controls.Add(new Label { Text = "Fórmula de los criterios automáticos: [Valor], [Max], [Min], [Media] y [Puntos].", Location = new Point(10, 325), AutoSize = true });
            Controls.AddRange(new Control[] { dataGridViewCriterios, btnAceptar, btnCancelar });

            Dialogo.Configurar(this, "CriteriosForm", "Criterios de adjudicación", new Size(780, 355), null, btnCancelar);
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // The list is cleared before parsing, so when a row fails, Criterios keeps the rows
            // before it; the form stays open and the next click rebuilds it from the start.
            Criterios.Clear();
            foreach (DataGridViewRow fila in dataGridViewCriterios.Rows)
            {
                if (fila.IsNewRow) continue;

                // An empty cell gives a null string, which TryParse rejects; parsing follows the
                // current culture.
                if (!int.TryParse(fila.Cells["Numero"].Value?.ToString(), out int numero) ||
                    !decimal.TryParse(fila.Cells["Puntos"].Value?.ToString(), out decimal puntos))
                {
                    // Index is zero-based, so the first row is reported as fila 1.
                    MessageBox.Show($"El criterio de la fila {fila.Index + 1} debe tener número y puntos válidos.", "Criterios", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Una celda vacía queda como texto vacío: GuardarCriteriosEnDataTable no admite null.
                Criterios.Add(new Criterio(numero, fila.Cells["Tipo"].Value?.ToString() ?? "", fila.Cells["Nombre"].Value?.ToString() ?? "", puntos, fila.Cells["Formula"].Value?.ToString() ?? ""));
            }

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
