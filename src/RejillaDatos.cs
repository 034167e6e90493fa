using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace LicitEval
{
    /// <summary>
    /// Rejilla de las tablas en las que se escribe. En .NET es un DataGridView sin más. En Mono
    /// corrige su DataGridView: al entrar en la fila nueva (*) abre una fila pendiente con AddNew que
    /// descoloca las filas escritas o añadidas por código y, si se entra desde una fila que no es la
    /// última, vuelve a la última; no lanza RowsAdded para las filas
    /// enlazadas, con el que se cuentan los licitadores, y la primera celda de lista que se edita
    /// le hace perder la celda actual.
    /// </summary>
    public class RejillaDatos : DataGridView
    {
        private static readonly bool esMono = Type.GetType("Mono.Runtime") != null;

        // Lista enlazada de la que se avisan las filas añadidas.
        private CurrencyManager listaEnlazada;

        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            if (!esMono || e.RowIndex != NewRowIndex)
            {
                base.OnCellBeginEdit(e);
                return;
            }

            // La fila la añade la rejilla, y la edición sigue en la misma columna de esa fila.
            e.Cancel = true;
            if (DataSource is DataTable tabla)
            {
                tabla.Rows.Add(tabla.NewRow());
            }
            else
            {
                Rows.Add();
            }
            CurrentCell = Rows[e.RowIndex].Cells[e.ColumnIndex];
            BeginEdit(true);
        }

        protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
        {
            // Mono lleva la posición de la lista al índice de la fila nueva; la lista la deja en la
            // última fila y la rejilla vuelve a ella. Puesta antes en la última, la celda actual se
            // queda en la fila nueva.
            if (esMono && rowIndex == NewRowIndex && DataSource != null && listaEnlazada != null && listaEnlazada.Count > 0)
            {
                listaEnlazada.Position = listaEnlazada.Count - 1;
            }
            return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
        }

        protected override void OnUserAddedRow(DataGridViewRowEventArgs e)
        {
            // En Mono la base abre la fila pendiente; la celda actual se queda en la fila nueva.
            if (!esMono)
            {
                base.OnUserAddedRow(e);
            }
        }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            if (!esMono)
            {
                return;
            }

            // La rejilla acaba de suscribirse a la lista: este aviso llega cuando ya ha añadido la fila.
            if (listaEnlazada != null)
            {
                listaEnlazada.ListChanged -= ListaEnlazada_ListChanged;
            }
            listaEnlazada = (CurrencyManager)BindingContext[DataSource, DataMember];
            listaEnlazada.ListChanged += ListaEnlazada_ListChanged;
        }

        // Mono enlaza de nuevo al cambiar DataSource y al crear el control.
        protected override void OnDataSourceChanged(EventArgs e)
        {
            base.OnDataSourceChanged(e);
            AvisarFilasEnlazadas();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (esMono)
            {
                // Mono crea el BindingContext del formulario cuando se pide por primera vez, y
                // entonces enlaza de nuevo la rejilla y pierde la celda actual. La celda de lista
                // lo pide al empezar a editarse: se pide ya aquí.
                _ = BindingContext;
            }
            AvisarFilasEnlazadas();
        }

        /// <summary>Terminado el enlace, lanza RowsAdded para sus filas, como .NET.</summary>
        private void AvisarFilasEnlazadas()
        {
            if (esMono && DataSource != null && Rows.Count > 0)
            {
                OnRowsAdded(new DataGridViewRowsAddedEventArgs(0, Rows.Count));
            }
        }

        private void ListaEnlazada_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                OnRowsAdded(new DataGridViewRowsAddedEventArgs(e.NewIndex, 1));
            }
        }
    }
}
