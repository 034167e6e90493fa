// Sustituto (stand-in) del control Chart de System.Windows.Forms.DataVisualization.
// Mono no implementa esa biblioteca y ningún paquete servido trae otra, así que LicitEval
// usa este control propio: sólo los miembros que llama el programa. Dibuja un gráfico de
// columnas (una por punto, escaladas al mayor valor, con el texto X debajo y el valor
// encima), el título, los fondos y el borde, en pantalla y en la imagen PNG de SaveImage.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control
    {
        public Chart()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Series = new SeriesCollection(this);
        }

        public SeriesCollection Series { get; }
        public Collection<ChartArea> ChartAreas { get; } = new Collection<ChartArea>();
        public TitleCollection Titles { get; } = new TitleCollection();
        public Collection<Legend> Legends { get; } = new Collection<Legend>();
        public Color BorderlineColor { get; set; } = Color.Black;
        public int BorderlineWidth { get; set; } = 1;
        public ChartDashStyle BorderlineDashStyle { get; set; } = ChartDashStyle.NotSet;

        /// <summary>
        /// The format argument is not read here: the stream always receives a PNG, whereas the
        /// library's Chart writes the format passed in.
        /// </summary>
        public void SaveImage(Stream imageStream, ChartImageFormat format)
        {
            using (Bitmap imagen = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1)))
            {
                using (Graphics g = Graphics.FromImage(imagen))
                {
                    Dibujar(g, new Rectangle(0, 0, imagen.Width, imagen.Height));
                }
                imagen.Save(imageStream, ImageFormat.Png);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Dibujar(e.Graphics, ClientRectangle);
        }

        private void Dibujar(Graphics g, Rectangle zona)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush fondo = new SolidBrush(BackColor))
            {
                g.FillRectangle(fondo, zona);
            }

            int y = zona.Top + 5;
            foreach (Title titulo in Titles)
            {
                Font fuente = titulo.Font ?? Font;
                SizeF tam = g.MeasureString(titulo.Text, fuente, zona.Width);
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center })
                {
                    g.DrawString(titulo.Text, fuente, Brushes.Black, new RectangleF(zona.Left, y, zona.Width, tam.Height), sf);
                }
                y += (int)tam.Height + 2;
            }

            Rectangle area = Rectangle.FromLTRB(zona.Left + 10, y + 5, zona.Right - 10, zona.Bottom - 10);
            ChartArea chartArea = ChartAreas.Count > 0 ? ChartAreas[0] : null;
            if (chartArea != null && area.Width > 0 && area.Height > 0)
            {
                using (Brush fondoArea = new SolidBrush(chartArea.BackColor))
                {
                    g.FillRectangle(fondoArea, area);
                }
                DibujarColumnas(g, area, chartArea);
            }

            if (BorderlineDashStyle != ChartDashStyle.NotSet && BorderlineWidth > 0)
            {
                using (Pen borde = new Pen(BorderlineColor, BorderlineWidth))
                {
                    borde.DashStyle = (DashStyle)(BorderlineDashStyle - 1);
                    g.DrawRectangle(borde, zona.Left, zona.Top, zona.Width - 1, zona.Height - 1);
                }
            }
        }

        private void DibujarColumnas(Graphics g, Rectangle area, ChartArea chartArea)
        {
            // The points of all series are laid out as one row of columns, in order. The library's
            // Chart instead places the columns of different series side by side at each X value.
            var puntos = Series.SelectMany(s => s.Points.Select(p => new { Serie = s, Punto = p })).ToList();
            if (puntos.Count == 0)
            {
                return;
            }

            // La escala va de 0 (o del menor valor negativo) al mayor valor.
            double maximo = Math.Max(0, puntos.Max(p => p.Punto.YValue));
            double minimo = Math.Min(0, puntos.Min(p => p.Punto.YValue));
            double rango = maximo - minimo > 0 ? maximo - minimo : 1;

            Font fuente = Font;
            int altoTexto = (int)Math.Ceiling(fuente.GetHeight(g));
            Rectangle trazado = Rectangle.FromLTRB(area.Left + 5, area.Top + altoTexto + 4, area.Right - 5, area.Bottom - 2 * altoTexto - 6);
            if (trazado.Height <= 0)
            {
                return;
            }

            float ancho = (float)trazado.Width / puntos.Count;
            float cero = trazado.Bottom - (float)(-minimo / rango * trazado.Height);

            // Líneas de la cuadrícula, en el color que tenga cada eje.
            using (Pen rejillaY = new Pen(chartArea.AxisY.MajorGrid.LineColor))
            {
                for (int i = 1; i <= 4; i++)
                {
                    float yRejilla = trazado.Bottom - trazado.Height * i / 4f;
                    g.DrawLine(rejillaY, trazado.Left, yRejilla, trazado.Right, yRejilla);
                }
            }

            int intervalo = chartArea.AxisX.Interval >= 1 ? (int)chartArea.AxisX.Interval : 1;
            using (StringFormat centrado = new StringFormat { Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            using (Pen rejillaX = new Pen(chartArea.AxisX.MajorGrid.LineColor))
            {
                for (int i = 0; i < puntos.Count; i++)
                {
                    Series serie = puntos[i].Serie;
                    DataPoint punto = puntos[i].Punto;
                    float x = trazado.Left + i * ancho;
                    float yValor = trazado.Bottom - (float)((punto.YValue - minimo) / rango * trazado.Height);
                    RectangleF columna = RectangleF.FromLTRB(x + ancho * 0.15f, Math.Min(yValor, cero), x + ancho * 0.85f, Math.Max(yValor, cero));

                    g.DrawLine(rejillaX, x + ancho / 2, trazado.Top, x + ancho / 2, trazado.Bottom);
                    using (Brush relleno = new SolidBrush(Paleta.ColorDelPunto(serie.Palette, i)))
                    {
                        g.FillRectangle(relleno, columna);
                    }

                    if (serie.IsValueShownAsLabel)
                    {
                        string etiqueta = punto.YValue.ToString(serie.LabelFormat ?? "");
                        float yEtiqueta = punto.YValue >= 0 ? columna.Top - altoTexto - 1 : columna.Bottom + 1;
                        using (Brush texto = new SolidBrush(serie.LabelForeColor))
                        {
                            g.DrawString(etiqueta, fuente, texto, new RectangleF(x, yEtiqueta, ancho, altoTexto), centrado);
                        }
                    }

                    if (i % intervalo == 0)
                    {
                        g.DrawString(punto.XLabel, fuente, Brushes.Black, new RectangleF(x, trazado.Bottom + 4, ancho, 2 * altoTexto), centrado);
                    }
                }
            }
            g.DrawLine(Pens.Black, trazado.Left, cero, trazado.Right, cero);
        }
    }

    /// <summary>Series del gráfico; el control se repinta cuando cambian.</summary>
    public class SeriesCollection : Collection<Series>
    {
        private readonly Chart chart;

        internal SeriesCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, Series item)
        {
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            chart.Invalidate();
        }
    }

    public class TitleCollection : Collection<Title>
    {
        public Title Add(string text)
        {
            Title titulo = new Title { Text = text };
            Add(titulo);
            return titulo;
        }
    }

    public class Title
    {
        public string Text { get; set; }
        public Font Font { get; set; }
    }

    /// <summary>Leyenda: este sustituto no la dibuja; el programa sólo vacía la colección.</summary>
    public class Legend
    {
    }

    public class ChartArea
    {
        public Color BackColor { get; set; } = Color.White;
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
    }

    public class Axis
    {
        public double Interval { get; set; }
        public Grid MajorGrid { get; } = new Grid();
    }

    public class Grid
    {
        public Color LineColor { get; set; } = Color.LightGray;
    }

    public class Series
    {
        public Series(string name)
        {
            Name = name;
        }

        public string Name { get; }
        /// <summary>
        /// ChartType is never read when drawing, so every series is drawn as columns, whereas the
        /// library's Chart draws each series in its own chart type.
        /// </summary>
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
        public bool IsValueShownAsLabel { get; set; }
        public Color LabelForeColor { get; set; } = Color.Black;
        public string LabelFormat { get; set; }
        public ChartColorPalette Palette { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        public int AddXY(object xValue, double yValue)
        {
            Add(new DataPoint { XLabel = Convert.ToString(xValue), YValue = yValue });
            return Count - 1;
        }
    }

    public class DataPoint
    {
        public string XLabel { get; set; }
        public double YValue { get; set; }
    }

    internal static class Paleta
    {
        // Colores claros propios para la paleta BrightPastel.
        private static readonly Color[] brightPastel =
        {
            Color.FromArgb(120, 160, 230), Color.FromArgb(245, 185, 110), Color.FromArgb(140, 205, 140),
            Color.FromArgb(230, 130, 130), Color.FromArgb(180, 150, 215), Color.FromArgb(120, 200, 210),
            Color.FromArgb(235, 215, 120), Color.FromArgb(200, 160, 140)
        };

        public static Color ColorDelPunto(ChartColorPalette palette, int indice)
        {
            return palette == ChartColorPalette.None ? brightPastel[0] : brightPastel[indice % brightPastel.Length];
        }
    }

    public enum SeriesChartType { Column }

    public enum ChartValueType { Auto, Double, String }

    // El orden sigue a System.Drawing.Drawing2D.DashStyle desplazado en uno (NotSet primero).
    public enum ChartDashStyle { NotSet, Solid, Dash, Dot, DashDot, DashDotDot }

    public enum ChartColorPalette { None, BrightPastel }

    public enum ChartImageFormat { Png }
}
