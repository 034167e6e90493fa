#region------------------------------------------------------------------REFERENCIAS--------------------------------------------------------------------

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Windows.Forms.DataVisualization.Charting;

#endregion

namespace LicitEval
{
    #region---------------------------------------------------------------------DEFINICIÓN CLASES DESDE LICITEVAL-------------------------------------

   
    public partial class LicitEval : Form
    {
        #region ----------------------------------------------CÁLCULO DE PUNTOS----------------------------------------


        #region Calcular Oferta Más Ventajosa
        // La oferta más ventajosa sin redondear, para las fórmulas; la etiqueta solo la muestra
        // con los decimales configurados. Null si no hay ninguna oferta válida.
        private decimal? ofertaMasVentajosaSinRedondear;

        private void CalcularOfertaMasBarata()
        {
            // MaxValue is a sentinel meaning no valid offer yet. The label check below relies on
            // it.
            decimal ofertaMasBarata = Decimal.MaxValue; // Inicialización al valor más alto posible

            // Iterar sobre las filas del DataGridView
            foreach (DataGridViewRow fila in dataGridView2.Rows)
            {
                // Ignorar la fila "new row" y verificar que el valor no sea nulo o vacío
                if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                {
                    // Intentar convertir el valor de la celda a decimal
                    if (decimal.TryParse(fila.Cells["Oferta"].Value.ToString(), out decimal oferta))
                    {
                        if (oferta < ofertaMasBarata)
                        {
                            ofertaMasBarata = oferta;
                        }
                    }
                }
            }

            ofertaMasVentajosaSinRedondear = ofertaMasBarata != Decimal.MaxValue ? ofertaMasBarata : null;

            // Mostrar el resultado o un mensaje si no se encontró ninguna oferta válida
            if (ofertaMasBarata != Decimal.MaxValue)
            {
                lblOfertaMasVentajosa.Text = ofertaMasBarata.ToString("N"+ decimales);
            }
            else
            {
                lblOfertaMasVentajosa.Text = "--";
            }
        }

        private void CalcularOfertaMasCara()
        {
            // MinValue is the sentinel for the highest-offer search. It writes to the same label
            // as the lowest-offer search.
            decimal ofertaMasCara = Decimal.MinValue; // Inicialización al valor más bajo posible

            // Iterar sobre las filas del DataGridView
            foreach (DataGridViewRow fila in dataGridView2.Rows)
            {
                // Ignorar la fila "new row" y verificar que el valor no sea nulo o vacío
                if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                {
                    // Intentar convertir el valor de la celda a decimal
                    if (decimal.TryParse(fila.Cells["Oferta"].Value.ToString(), out decimal oferta))
                    {
                        if (oferta > ofertaMasCara)
                        {
                            ofertaMasCara = oferta;
                        }
                    }
                }
            }

            ofertaMasVentajosaSinRedondear = ofertaMasCara != Decimal.MinValue ? ofertaMasCara : null;

            // Mostrar el resultado o un mensaje si no se encontró ninguna oferta válida
            if (ofertaMasCara != Decimal.MinValue)
            {
                lblOfertaMasVentajosa.Text = ofertaMasCara.ToString("N" + decimales);
            }
            else
            {
                lblOfertaMasVentajosa.Text = "--";
            }
        }

        /// <summary>
        /// If neither radio button is checked, the label is left as it was.
        /// </summary>
        private void ActualizarResultadoOfertaMasVentajosa()
        {
            if (rBMenorMayor.Checked)
            {
                CalcularOfertaMasBarata();
            }
            else if (rBMayorMayor.Checked)
            {
                CalcularOfertaMasCara();
            }
        }
        #endregion

        #region Cálculo puntos fórmulas predefinidas
        private void CalcularPuntosProporcionalInversaDirecta()
        {
            // Obtener el valor de tBoxPuntosPrecio
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos))
            {
                // Convertir la oferta más ventajosa a decimal
                if (ofertaMasVentajosaSinRedondear is decimal ofertaMasVentajosa)
                {
                    // Iterar sobre las filas del DataGridView para calcular la puntuación para cada licitador
                    foreach (DataGridViewRow fila in dataGridView2.Rows)
                    {
                        // Ignorar la fila "new row" y verificar que el valor en "Oferta" no sea nulo o vacío
                        if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                        {
                            // Convert.ToDecimal throws on text that is not a number. Unlike the
                            // best-offer search, this loop does not skip such cells.
                            decimal ofertaLicitador = Convert.ToDecimal(fila.Cells["Oferta"].Value);

                            // La oferta más baja recibe la puntuación máxima
                            decimal puntuacion = puntos * (ofertaMasVentajosa / ofertaLicitador);
                            fila.Cells["Puntuación"].Value = puntuacion.ToString();
                        }
                    }
                }
                else
                {
                    MessageBox.Show("El valor de la oferta más ventajosa no es válido.");
                }
            }
            else
            {
                MessageBox.Show("Introduce un valor de puntos válido.");
            }
        }


        private void CalcularPuntosPrecioProporcionalInversaMinCero()
        {
            // Intentar obtener los valores de los TextBox
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos) &&
                ofertaMasVentajosaSinRedondear is decimal ofertaMasVentajosa &&
                decimal.TryParse(tBoxPBL.Text, out decimal pbl))
            {
                // Recorrer cada fila del DataGridView
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                    {
                        decimal ofertaLicitador = Convert.ToDecimal(fila.Cells["Oferta"].Value);

                        decimal puntuacion;
                        // When the base budget equals the best offer, the formula's divisor would
                        // be zero, so every bidder gets full points instead.
                        if (pbl == ofertaMasVentajosa)
                        {
                            puntuacion = puntos;
                        }
                        else
                        {
                            // Example: PBL 100.000, best 80.000, offer 90.000 and 60 points give
                            // 60 × 10.000 / 20.000 = 30. An offer equal to PBL scores 0, and one
                            // above PBL scores negative.
                            puntuacion = puntos * ((pbl - ofertaLicitador) / (pbl - ofertaMasVentajosa));
                        }
                        fila.Cells["Puntuación"].Value = puntuacion.ToString();
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce valores válidos en PBL, Puntos y Oferta más ventajosa.");
            }
        }




        private void CalcularPuntosPrecioProporcionalInversaMinX()
        {
            // Intentar obtener los valores de los TextBox
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos) &&
                decimal.TryParse(tbPuntuacionMinima.Text, out decimal puntuacionMinima))
                
            {
                // Buscar la baja máxima entre todos los licitadores
                decimal bajaMaxima = 0;
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Baja"].Value != null && fila.Cells["Baja"].Value != DBNull.Value)
                    {
                        decimal baja = Convert.ToDecimal(fila.Cells["Baja"].Value);
                        if (baja > bajaMaxima)
                        {
                            bajaMaxima = baja;
                        }
                    }
                }

                // Calcular las puntuaciones para cada licitador
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Baja"].Value != null && fila.Cells["Baja"].Value != DBNull.Value)
                    {
                        decimal bajaLicitador = Convert.ToDecimal(fila.Cells["Baja"].Value);

                        decimal puntuacion;
                        if (bajaMaxima == 0)
                        {
                            puntuacion = puntuacionMinima;
                        }
                        else
                        {
                            // Linear from the minimum up to puntos. Example: minimum 10, puntos
                            // 60, baja 5 and maximum baja 10 give 10 + 50 × 0,5 = 35.
                            puntuacion = puntuacionMinima + (puntos - puntuacionMinima) * bajaLicitador / bajaMaxima;
                        }
                        fila.Cells["Puntuación"].Value = puntuacion.ToString();
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce valores válidos en Puntos y Puntuación Mínima.");
            }
        }



        private void CalcularPuntosPrecioRepartirPuntosProporcionalmente()
        {
            // Intentar obtener los puntos asignados al precio
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos))
            {
                // Paso 1: Calcular la suma total de las bajas (formato porcentual)
                decimal sumaBajas = 0;
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Baja"].Value != null && fila.Cells["Baja"].Value != DBNull.Value)
                    {
                        sumaBajas += Convert.ToDecimal(fila.Cells["Baja"].Value);
                    }
                }

                // Paso 2: Calcular las puntuaciones proporcionales
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Baja"].Value != null && fila.Cells["Baja"].Value != DBNull.Value)
                    {
                        decimal bajaLicitador = Convert.ToDecimal(fila.Cells["Baja"].Value);

                        // Calcular la puntuación para el licitador; si nadie tiene baja, no hay puntos que repartir
                        decimal puntuacion = sumaBajas == 0 ? 0 : puntos * (bajaLicitador / sumaBajas);
                        // Only this formula rounds the stored score to two decimals. The other
                        // formulas store the full decimal text.
                        fila.Cells["Puntuación"].Value = puntuacion.ToString("0.00");
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce un valor de puntos válido en el campo Puntos Precio.");
            }
        }




        /// <summary>
        /// Scores run from puntos for the lowest offer down to 0 for the highest. Neither PBL nor
        /// the label is read here.
        /// </summary>
        private void CalcularPuntosPrecioProporcionalInversaMin0()
        {
            // Intentar obtener los valores de los TextBox
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos))
            {
                // Buscar la oferta más baja y más alta
                decimal ofertaMasBaja = decimal.MaxValue;
                decimal ofertaMasAlta = decimal.MinValue;

                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                    {
                        decimal oferta = Convert.ToDecimal(fila.Cells["Oferta"].Value);
                        if (oferta < ofertaMasBaja) ofertaMasBaja = oferta;
                        if (oferta > ofertaMasAlta) ofertaMasAlta = oferta;
                    }
                }

                // Si todas las ofertas son iguales, asignar los puntos máximos a todos los licitadores
                if (ofertaMasBaja == ofertaMasAlta)
                {
                    foreach (DataGridViewRow fila in dataGridView2.Rows)
                    {
                        if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                        {
                            fila.Cells["Puntuación"].Value = puntos.ToString();
                        }
                    }
                }
                else
                {
                    // Calcular las puntuaciones aplicando la nueva fórmula
                    foreach (DataGridViewRow fila in dataGridView2.Rows)
                    {
                        if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                        {
                            decimal ofertaLicitador = Convert.ToDecimal(fila.Cells["Oferta"].Value);

                            // Example: offers 80, 90 and 100 with 60 points give 60, 30 and 0.
                            decimal puntuacion = puntos * ((ofertaMasAlta - ofertaLicitador) / (ofertaMasAlta - ofertaMasBaja));
                            fila.Cells["Puntuación"].Value = puntuacion.ToString();
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce valores válidos en PBL, Puntos y Oferta más ventajosa.");
            }
        }





        /// <summary>
        /// Here the tbPuntuacionMinima field is read as K, the maximum coefficient. Each baja is
        /// divided by PBL, so a K or a PBL of 0 is refused with the message.
        /// </summary>
        private void CalcularPuntosPrecioValorK()
        {
            // Intentar obtener los valores de los TextBox
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos) &&
                decimal.TryParse(tbPuntuacionMinima.Text, out decimal valorK) && valorK != 0 &&
                decimal.TryParse(tBoxPBL.Text, out decimal pbl) && pbl != 0)
            {
                // Buscar la baja máxima entre todos los licitadores en porcentaje directo
                decimal bajaMaxima = Decimal.MinValue;  // Inicializamos con el menor valor posible para buscar la baja mayor

                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Baja"].Value != null && fila.Cells["Baja"].Value != DBNull.Value)
                    {
                        decimal baja = Convert.ToDecimal(fila.Cells["Baja"].Value);

                        // No convertir el porcentaje, se usa directamente
                        decimal bajaReal = baja / pbl;  // Ahora calculamos la baja en términos reales sin multiplicar por 100
                        if (bajaReal > bajaMaxima)
                        {
                            bajaMaxima = bajaReal;
                        }
                    }
                }

                // Ajustar el valor de K en base al valor de la baja máxima
                if (bajaMaxima > (1 / valorK))
                {
                    valorK = 1 / bajaMaxima;
                }

                // Calcular las puntuaciones para cada licitador
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Baja"].Value != null && fila.Cells["Baja"].Value != DBNull.Value)
                    {
                        decimal baja = Convert.ToDecimal(fila.Cells["Baja"].Value);

                        // Aquí calculamos la baja en términos decimales
                        decimal bajaLicitador = baja / pbl;  // No es necesario convertir a porcentaje, se usa el valor de la baja directamente

                        // Without the cap, score = puntos × (baja / PBL) × K. Example: baja
                        // 10.000, PBL 100.000, K 5 and 60 points give 30.
                        decimal puntuacion = puntos * bajaLicitador * valorK;
                        fila.Cells["Puntuación"].Value = puntuacion.ToString();
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce valores válidos en PBL, Puntuación Máxima y K.");
            }
        }


        /// <summary>
        /// Shows the baja range covered by K as 100/K percent. Example: K 5 gives "0 y 20%". A K of
        /// 0 or non-numeric text shows the prompt instead of dividing.
        /// </summary>
        private void ActualizarValorK()
        {
            // Intenta convertir el texto de tbPuntuacionMinima en un valor decimal
            if (decimal.TryParse(tbPuntuacionMinima.Text, out decimal valorK) && valorK != 0) // Evitar divisiones por cero
            {
                // Calcular la baja máxima siguiendo la lógica original de CalcularPuntosPrecioValorK
                decimal bajaMaxima = 1 / valorK * 100;

                // Actualizar el texto de la etiqueta
                lblTextoK.Text = $"Rango de bajas entre 0 y {bajaMaxima:0.##}%";
            }
            else
            {
                lblTextoK.Text = "Introduce un valor válido para K.";
            }
        }


        /// <summary>
        /// Rellena los textos que imprimen los informes: la tipología elegida y la fórmula con
        /// la forma en que se calcula.
        /// </summary>
        private void ActualizarTextoLabel()
        {
            bool inversa = rBMenorMayor.Checked;
            lblTextosTipoFormula.Text = inversa ? rBMenorMayor.Text : rBMayorMayor.Checked ? rBMayorMayor.Text : "";

            string formula = (inversa ? comboBoxInversa : comboBoxDirecta).SelectedItem?.ToString();
            string calculo;
            switch (formula)
            {
                case "Proporcional regla de tres simple":
                    calculo = inversa ? "Puntuación = Puntos × Oferta más ventajosa / Oferta" : "Puntuación = Puntos × Oferta / Oferta más ventajosa";
                    break;
                case "Proporcional puntuación mínima al tipo":
                    calculo = inversa ? "Puntuación = Puntos × (PBL − Oferta) / (PBL − Oferta más ventajosa)" : "Puntuación = Puntos × (Oferta − PBL) / (Oferta más ventajosa − PBL)";
                    break;
                case "Proporcional puntuación mínima determinada":
                    calculo = inversa ? "Puntuación = Pmín + (Puntos − Pmín) × Baja / Baja máxima" : "Puntuación = Pmín + (Puntos − Pmín) × (Oferta − PBL) / (Oferta máxima − PBL)";
                    break;
                case "Proporcional reparto puntos":
                    calculo = "Puntuación = Puntos × Baja / Σ Bajas";
                    break;
                case "Proporcional puntuación mínima 0 puntos":
                    calculo = "Puntuación = Puntos × (Oferta máxima − Oferta) / (Oferta máxima − Oferta mínima)";
                    break;
                case "Proporcional determinada por valor K":
                    calculo = "Puntuación = Puntos × Baja / PBL × K";
                    break;
                case "Fórmula proporcionada por usuario":
                    calculo = "Puntuación = " + (inversa ? tBoxFormula1.Text : tBoxFormula2.Text);
                    break;
                default:
                    calculo = "";
                    break;
            }
            lblTextosFormulas.Text = formula + ":" + Environment.NewLine + calculo;
        }

        private void CalcularPuntosProporcionalDirecta()
        {
            // Obtener el valor del TextBox tBoxPuntosPrecio
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos))
            {
                // Convertir la oferta más ventajosa a decimal
                if (ofertaMasVentajosaSinRedondear is decimal ofertaMasVentajosa)
                {
                    // Iterar sobre las filas del DataGridView para calcular la puntuación para cada licitador
                    foreach (DataGridViewRow fila in dataGridView2.Rows)
                    {
                        // Ignorar la fila "new row" y verificar que el valor en "Oferta" no sea nulo o vacío
                        if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                        {
                            // Obtener el valor de "Oferta" como decimal
                            decimal ofertaLicitador = Convert.ToDecimal(fila.Cells["Oferta"].Value);

                            // Calcular la puntuación según la fórmula y mantener la precisión
                            decimal puntuacion = puntos * (ofertaLicitador / ofertaMasVentajosa);
                            fila.Cells["Puntuación"].Value = puntuacion.ToString();
                        }
                    }
                }
                else
                {
                    MessageBox.Show("El valor de la oferta más ventajosa no es válido.");
                }
            }
            else
            {
                MessageBox.Show("Introduce un valor de puntos válido.");
            }
        }

        private void CalcularPuntosPrecioProporcionalMinCero()
        {
            // Intentar obtener los valores de los TextBox
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos) &&
                ofertaMasVentajosaSinRedondear is decimal ofertaMasVentajosa &&
                decimal.TryParse(tBoxPBL.Text, out decimal pbl))
            {
                // Recorrer cada fila del DataGridView
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                    {
                        decimal ofertaLicitador = Convert.ToDecimal(fila.Cells["Oferta"].Value);


                        // Aplicar la fórmula para calcular la puntuación
                        decimal puntuacion;
                        // When the best offer equals PBL, the divisor would be zero, so every
                        // bidder gets full points, as in the inverse formula. Otherwise an offer
                        // equal to PBL scores 0 without dividing.
                        if (ofertaMasVentajosa == pbl)
                        {
                            puntuacion = puntos;
                        }
                        else if (ofertaLicitador == pbl)
                        {
                            puntuacion = 0;
                        }
                        else
                        {
                            // Example: PBL 100, best 150, offer 120 and 60 points give 60 × 20 /
                            // 50 = 24.
                            puntuacion = puntos * ((ofertaLicitador - pbl) / (ofertaMasVentajosa - pbl));
                        }
                        fila.Cells["Puntuación"].Value = puntuacion.ToString();
                        
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce valores válidos en PBL, Puntos y Oferta más ventajosa.");
            }
        }


        private void CalcularPuntosPrecioProporcionalMinX()
        {
            // Intentar obtener los valores de los TextBox
            if (decimal.TryParse(tBoxPuntosPrecio.Text, out decimal puntos) &&
                decimal.TryParse(tbPuntuacionMinima2.Text, out decimal puntuacionMinima) &&
                decimal.TryParse(tBoxPBL.Text, out decimal pbl))
            {
                // Buscar la oferta máxima de los licitadores
                decimal ofertaMaxima = 0;
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                    {
                        decimal oferta = Convert.ToDecimal(fila.Cells["Oferta"].Value);
                        if (oferta > ofertaMaxima)
                        {
                            ofertaMaxima = oferta;
                        }
                    }
                }

                // Calcular las puntuaciones para cada licitador
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    if (!fila.IsNewRow && fila.Cells["Oferta"].Value != null && fila.Cells["Oferta"].Value != DBNull.Value)
                    {
                        decimal ofertaLicitador = Convert.ToDecimal(fila.Cells["Oferta"].Value);

                        decimal puntuacion;
                        // If the highest offer equals PBL the divisor would be zero: everyone gets
                        // the minimum, as in the inverse formula when the highest baja is 0.
                        if (ofertaLicitador == pbl || ofertaMaxima == pbl)
                        {
                            puntuacion = puntuacionMinima;
                        }
                        else
                        {
                            // Linear from the minimum at PBL up to puntos at the highest offer.
                            // Example: minimum 10, puntos 60, PBL 100, highest 150 and offer 120
                            // give 10 + 50 × 20 / 50 = 30.
                            puntuacion = puntuacionMinima + (puntos - puntuacionMinima) * (ofertaLicitador - pbl) / (ofertaMaxima - pbl);
                        }
                        fila.Cells["Puntuación"].Value = puntuacion.ToString();
                    }
                }
            }
            else
            {
                MessageBox.Show("Introduce valores válidos en Puntos, Puntuación Mínima y PBL.");
            }
        }




        #endregion

        #region funciones generales

        /// <summary>
        /// The strings must match the combo items exactly, or the "select a formula" message is
        /// shown. The "mayor" branch offers only four of the formulas.
        /// </summary>
        private void EjecutarCalculoDePuntos()
        {
            var tipoInversa = comboBoxInversa.SelectedItem?.ToString();
            var tipoDirecta = comboBoxDirecta.SelectedItem?.ToString();

            // Verificar qué radioButton está seleccionado y qué fórmula está elegida en cada caso
            if (rBMenorMayor.Checked)
            {
                // Ruta para baja más baja
                if (tipoInversa == "Proporcional regla de tres simple")
                {
                    CalcularPuntosProporcionalInversaDirecta();
                    ActualizarTextoLabel();
                }
                else if (tipoInversa == "Proporcional puntuación mínima al tipo")
                {
                    CalcularPuntosPrecioProporcionalInversaMinCero();
                    ActualizarTextoLabel() ;
                }
                else if (tipoInversa == "Proporcional puntuación mínima determinada")
                {
                    CalcularPuntosPrecioProporcionalInversaMinX();
                    ActualizarTextoLabel();
                }
                else if (tipoInversa == "Proporcional reparto puntos")
                {
                    CalcularPuntosPrecioRepartirPuntosProporcionalmente();
                    ActualizarTextoLabel();
                }
                else if (tipoInversa == "Proporcional puntuación mínima 0 puntos")
                {
                    CalcularPuntosPrecioProporcionalInversaMin0();
                    ActualizarTextoLabel();
                }
                else if (tipoInversa == "Proporcional determinada por valor K")
                {
                    CalcularPuntosPrecioValorK();
                    ActualizarTextoLabel();
                    // Runs after scoring, so the K range label reflects the K typed by the user,
                    // not the capped value used for scoring.
                    ActualizarValorK();
                }
                else if (tipoInversa == "Fórmula proporcionada por usuario")
                {
                    CalcularPuntuacionFormulaUsuarioInversa();
                    ActualizarTextoLabel();
                }
                else
                {
                    MessageBox.Show("Seleccione una fórmula para el cálculo de puntos.");
                }
            }
            else if (rBMayorMayor.Checked)
            {
                // Ruta para baja más cara
                if (tipoDirecta == "Proporcional regla de tres simple")
                {
                    CalcularPuntosProporcionalDirecta();
                    ActualizarTextoLabel();
                }
                else if (tipoDirecta == "Proporcional puntuación mínima al tipo")
                {
                    CalcularPuntosPrecioProporcionalMinCero();
                    ActualizarTextoLabel();
                }
                else if (tipoDirecta == "Proporcional puntuación mínima determinada")
                {
                    CalcularPuntosPrecioProporcionalMinX();
                    ActualizarTextoLabel();
                }
                else if (tipoDirecta == "Fórmula proporcionada por usuario")
                {
                    CalcularPuntuacionFormulaUsuarioDirecta();
                    ActualizarTextoLabel();
                }
                else
                {
                    MessageBox.Show("Seleccione una fórmula para el cálculo de puntos.");
                }
            }
            else
            {
                MessageBox.Show("Debe seleccionar una tipología para el cálculo de puntos.");
            }
        }
        #endregion
        #endregion

        #region----------------------------FUNCIONALIDAD BOTON Y ELEMENTOS INTERFAZ-----------------------------------------------------------------------

        #region ---------------------------------BOTONES RADIOBUTTON--------------------------------------------------------
        /// <summary>
        /// CheckedChanged fires on both radio buttons when the choice switches, so each handler
        /// acts only when its own button is the checked one.
        /// </summary>
        private void rBMenorMayor_CheckedChanged(object sender, EventArgs e)
        {
            if (rBMenorMayor.Checked)
            {
                // Hacer visible el ComboBox para fórmulas inversas
                comboBoxInversa.Visible = true;

                // Hacer no visible el ComboBox para fórmulas directas
                comboBoxDirecta.Visible = false;

                // Ocultar el campo tbPuntuacionMinima2 cuando se selecciona Baja más Baja
                tbPuntuacionMinima2.Visible = false;

                // Hacer visible la etiqueta para fórmula inversa
                lblFormulaDirecta.Visible = false;
                lblFormulaInversa.Visible = true;

                btnFormulas.Visible = false;
                tBoxFormula2.Visible = false;

                // Verificar la selección en comboBoxInversa para mostrar campos adicionales
                var tipoSeleccionado = comboBoxInversa.SelectedItem?.ToString();

                if (tipoSeleccionado == "Proporcional determinada por valor K")
                {
                    tbPuntuacionMinima.Visible = true;
                    lblTextoK.Visible = true;
                }

                if (tipoSeleccionado == "Proporcional puntuación mínima determinada")
                {
                    tbPuntuacionMinima.Visible = true;
                }

                if (tipoSeleccionado == "Fórmula proporcionada por usuario")
                {
                    // Mostrar el botón y el campo de la fórmula personalizada
                    btnFormulas.Visible = true;
                    tBoxFormula1.Visible = true;

                    tbPuntuacionMinima.Visible = false;
                    lblTextoK.Visible = false;

                }

                // Llamar al método para calcular oferta más ventajosa (barata)
                ActualizarResultadoOfertaMasVentajosa();
            }
        }

        private void rBMayorMayor_CheckedChanged(object sender, EventArgs e)
        {
            if (rBMayorMayor.Checked)
            {
                // Hacer visible el ComboBox para fórmulas directas
                comboBoxDirecta.Visible = true;

                // Hacer no visible el ComboBox para fórmulas inversas
                comboBoxInversa.Visible = false;

                // Ocultar el campo tbPuntuacionMinima cuando se selecciona Baja más Cara
                tbPuntuacionMinima.Visible = false;

                // Hacer visible la etiqueta para fórmula directa
                lblFormulaDirecta.Visible = true;
                lblFormulaInversa.Visible = false;
                lblTextoK.Visible = false;
                lblTextoK.Visible = false;

                btnFormulas.Visible = false;
                tBoxFormula1.Visible = false;

                // Verificar la selección en comboBoxDirecta para mostrar tbPuntuacionMinima2 si es necesario
                var tipoSeleccionado = comboBoxDirecta.SelectedItem?.ToString();
                if (tipoSeleccionado == "Proporcional puntuación mínima determinada")
                {
                    tbPuntuacionMinima2.Visible = true;
                }

                if (tipoSeleccionado == "Fórmula proporcionada por usuario")
                {
                    // Mostrar el botón y el campo de la fórmula personalizada
                    btnFormulas.Visible = true;
                    tBoxFormula2.Visible = true;

                    tbPuntuacionMinima2.Visible = false;
                }

                // Llamar al método para calcular oferta más ventajosa (cara)
                ActualizarResultadoOfertaMasVentajosa();
            }

        }

        #endregion

        

        private void comboBoxInversa_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Obtener la opción seleccionada del ComboBox
            var tipoSeleccionado = comboBoxInversa.SelectedItem?.ToString();

            // Condición para mostrar u ocultar los campos adicionales
            if (tipoSeleccionado == "Proporcional puntuación mínima determinada")
            {
                tbPuntuacionMinima.Visible = true;  // Mostrar tbPuntuacionMinima
                lblTextoK.Visible = false;           // Ocultar lblTextoK
                btnFormulas.Visible = false;
                tBoxFormula1.Visible = false;
            }
            else if (tipoSeleccionado == "Proporcional determinada por valor K")
            {
                tbPuntuacionMinima.Visible = true;   // Mostrar tbPuntuacionMinima
                lblTextoK.Visible = true;            // Mostrar lblTextoK
                btnFormulas.Visible = false;
                tBoxFormula1.Visible = false;
            }
            else if (tipoSeleccionado == "Fórmula proporcionada por usuario")
            {
                // Mostrar el botón y el campo de la fórmula personalizada
                btnFormulas.Visible = true;
                tBoxFormula1.Visible = true;

                // Ocultar los campos adicionales cuando se selecciona otra opción
                tbPuntuacionMinima.Visible = false;  // Ocultar tbPuntuacionMinima
                lblTextoK.Visible = false;           // Ocultar lblTextoK
            }
            else
            {
                tbPuntuacionMinima.Visible = false;  // Ocultar tbPuntuacionMinima
                lblTextoK.Visible = false;           // Ocultar lblTextoK
                btnFormulas.Visible = false;
                tBoxFormula1.Visible = false;
            }
        }


        /// <summary>
        /// The inverse-only fields are hidden first, so no field from the other mode stays visible.
        /// </summary>
        private void comboBoxDirecta_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ocultar los campos de las fórmulas inversas
            tbPuntuacionMinima.Visible = false;  // Ocultar tbPuntuacionMinima
            lblTextoK.Visible = false;           // Ocultar lblTextoK
            btnFormulas.Visible = false;
            tBoxFormula1.Visible = false;

            var tipoSeleccionado = comboBoxDirecta.SelectedItem?.ToString();

            // Condición para mostrar u ocultar los campos adicionales
            if (tipoSeleccionado == "Proporcional puntuación mínima determinada")
            {
                tbPuntuacionMinima2.Visible = true;  // Mostrar tbPuntuacionMinima
                btnFormulas.Visible = false;
                tBoxFormula2.Visible = false;
            }
            else if (tipoSeleccionado == "Fórmula proporcionada por usuario")
            {
                // Mostrar el botón y el campo de la fórmula personalizada
                btnFormulas.Visible = true;
                tBoxFormula2.Visible = true;

                // Ocultar los campos adicionales cuando se selecciona otra opción
                tbPuntuacionMinima2.Visible = false;  // Ocultar tbPuntuacionMinima
            }
            else
            {
                tbPuntuacionMinima2.Visible = false;  // Ocultar tbPuntuacionMinima
                btnFormulas.Visible = false;
                tBoxFormula2.Visible = false;
            }
        }


        #region botones
        private void btnCalcularPuntos_Click(object sender, EventArgs e)
        {
            // Must run before scoring, because most formulas read the best offer that it
            // finds.
            ActualizarResultadoOfertaMasVentajosa();

            EjecutarCalculoDePuntos();

            // Llamamos a la función que calcula las bajas
            CalcularBajasAltas();

            // Obtener la cantidad de filas, y eliminar la fila vacía final
            int cantidadLicitadores = dataGridView2.Rows.Count-1;

            // Establecer el texto en el TextBox
            tBoxLicitadoresAdmitidos.Text = cantidadLicitadores.ToString();
        }



        private void tbPuntuacionMinima_Leave(object sender, EventArgs e)
        {
            if (decimal.TryParse(tbPuntuacionMinima.Text, out decimal valor))
            {
                // Muestra con el número de decimales configurado
                tbPuntuacionMinima.Text = valor.ToString("N"+decimales);
                
            }
        }

        private void tbPuntuacionMinima2_Leave(object sender, EventArgs e)
        {
            if (decimal.TryParse(tbPuntuacionMinima2.Text, out decimal valor))
            {
                // Muestra con el número de decimales configurado
                tbPuntuacionMinima2.Text = valor.ToString("N" + decimales);

            }
        }



        //Ordena los licitadores por puntos
        private void OrdenarPorPuntos()
        {
            try
            {
                // Obtener el DataTable asociado al DataGridView
                var dataSource = dataGridView2.DataSource as System.Data.DataTable;

                if (dataSource != null)
                {
                    // Leer las filas actuales del DataGridView en una lista para procesarlas
                    var filasActuales = dataSource.AsEnumerable()
                                                  .Select(row => row.ItemArray) // Obtiene un array de objetos por cada fila
                                                  .ToList();

                    // Ordenar los datos por puntuación en orden descendente
                    var filasOrdenadas = filasActuales
                        .OrderByDescending(row =>
                        {
                            // The grid column index is used to read the DataTable row. This
                            // assumes both have the same column order.
                            var puntuacion = row[dataGridView2.Columns["Puntuación"].Index];
                            // Scores are stored as text, so they are parsed to sort by number.
                            // Empty or non-numeric scores sort last. OrderByDescending is stable,
                            // so tied rows keep their order.
                            if (puntuacion == DBNull.Value || string.IsNullOrEmpty(puntuacion.ToString()))
                            {
                                return decimal.MinValue; // Colocar en la parte inferior si no tiene puntuación
                            }
                            return decimal.TryParse(puntuacion.ToString(), out var valor) ? valor : decimal.MinValue;
                        })
                        .ToList();

                    // Vaciar el DataTable y reinsertar las filas ordenadas
                    dataSource.Rows.Clear();
                    foreach (var fila in filasOrdenadas)
                    {
                        dataSource.Rows.Add(fila);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Ocurrió un error al ordenar: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void GenerarGraficoPuntos()
        {
            try
            {
                // Asegúrate de que el panel esté visible
                panelGraficoPuntos.Visible = true;
                chart2.Visible = true;

                // Limpiar cualquier serie previa del gráfico
                chart2.Series.Clear();

                // Crear una nueva serie
                var serie = new Series("Puntuación");
                serie.ChartType = SeriesChartType.Column;
                serie.XValueType = ChartValueType.String;
                serie.YValueType = ChartValueType.Double;

                // Añadir la serie al gráfico
                chart2.Series.Add(serie);

                // Establecer un intervalo de 1 en el eje X para mostrar todas las columnas
                chart2.ChartAreas[0].AxisX.Interval = 1; // Mostrar todas las columnas sin omitir

                // Transparente para la cuadrícula de X
                chart2.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.Transparent;
                // Transparente para la cuadrícula de Y
                chart2.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.Transparent;

                // Asignar el color al fondo del ChartArea y al fondo del Chart
                chart2.ChartAreas[0].BackColor = Color.FromArgb(216, 225, 250); // Fondo del área del gráfico
                chart2.BackColor = Color.FromArgb(216, 225, 250);

                // Personalizar el borde
                chart2.BorderlineDashStyle = ChartDashStyle.Solid; // Estilo de borde (sólido)
                chart2.BorderlineWidth = 1; // Grosor del borde
                chart2.BorderlineColor = Color.FromArgb(173, 187, 238); // Color del borde


                // Añadir datos al gráfico
                foreach (DataGridViewRow fila in dataGridView2.Rows)
                {
                    // Asegúrate de que 'Licitador' y 'Puntuación' no sean nulos
                    if (fila.Cells["Licitador"].Value != null && fila.Cells["Puntuación"].Value != null)
                    {
                        string licitador = fila.Cells["Licitador"].Value.ToString();

                        // Intenta convertir el valor de puntuación a un número decimal
                        if (double.TryParse(fila.Cells["Puntuación"].Value.ToString(), out double puntuacion))
                        {
                            // X values are licitador names as strings, so each row becomes its own
                            // column.
                            serie.Points.AddXY(licitador, puntuacion);
                        }
                    }
                }

                // Mostrar etiquetas con los valores de las columnas
                serie.IsValueShownAsLabel = true;
                serie.LabelForeColor = Color.Black;

                // Añadir título al gráfico
                chart2.Titles.Clear();
                chart2.Titles.Add("Puntuaciones Criterio Precio por Licitador");
                chart2.Titles[0].Font = new Font("Arial", 12, FontStyle.Bold);

                // Establecer la paleta como BrightPastel
                serie.Palette = ChartColorPalette.BrightPastel;

                // Ajustar el formato de las etiquetas de valores
                serie.LabelFormat = "0.00"; // Formato de dos decimales para mostrar los valores
                chart2.Legends.Clear();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error al mostrar el gráfico. Deberá rellenar el campo licitador, o existen varios licitadores con el mismo nombre {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }




        #endregion




        #region cálculo puntos DataGridView
        //Ordena los licitadores por puntos/CALCULO Y GRAFICO DE PUNTOS

        private void btnOrdenarPorPuntos_Click(object sender, EventArgs e)
        {
            OrdenarPorPuntos();
        }


        private void tBoxPuntosPrecio_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.') // Si se presiona un punto
            {
                // Decimal.TryParse uses the current culture. This swap lets the '.' key type the
                // ',' separator that such a culture expects.
                e.KeyChar = ',';  // Sustituir el punto por una coma
            }
        }

        private void tbPuntuacionMinima_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.') // Si se presiona un punto
            {
                e.KeyChar = ',';  // Sustituir el punto por una coma
            }
        }

        private void tbPuntuacionMinima2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.') // Si se presiona un punto
            {
                e.KeyChar = ',';  // Sustituir el punto por una coma
            }
        }





      
        private void btnGraficoPuntos_Click(object sender, EventArgs e)
        {
            // Generar y mostrar el gráfico
            GenerarGraficoPuntos();
        }




        #endregion






        #region  ------------------------------------BOTONES Y CAMPOS PDF---------------------------------------------------
        private void btnPdfPuntos_Click(object sender, EventArgs e)
        {

            // The report reads the current contents of these controls, so the points, chart and
            // sort must be done before exporting.
            DataPdfPuntos.GenerarPDF(pictureBoxEscudo, dataGridView2, chart2, tBoxExpediente, tBoxDescripcion, tBoxPBL, tBoxPuntosPrecio,
            tBoxLicitadoresAdmitidos, tbPuntuacionMinima, tbPuntuacionMinima2, lblNumLicitadores, lblOfertaMasVentajosa, lblTextosFormulas,
            lblTextosTipoFormula, rBMenorMayor, rBMayorMayor, lblMediaTodasOfertas, lblMediaBajas,
            lblMediaPorcienBajas, lblMediaOfertasIncluidas, lblImporteBajaTemeraria,
            tBoxMensaje, lblOrganismo);

        }


        #endregion









        #endregion



    }

    #endregion
}
