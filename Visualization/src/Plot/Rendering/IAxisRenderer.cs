using SkiaSharp;
using System.Collections.Generic;
using System.Linq;
using Visualization.Plot.Axes;

namespace Visualization.Plot.Rendering
{
    public interface IAxisRenderer
    {
        /// <summary>
        /// Adaptive grid step sizes. When enabled, grid lines will be
        /// placed in a way that always fits the current viewpoint of the Axis.
        /// Otherwise, the Axis uses magnitude steps going up from 10^-15 to 10^15.
        /// </summary>
        bool AdaptiveGridStep { get; set; }

        /// <summary>
        /// Whether to show grid lines
        /// </summary>
        bool ShowLines { get; set; }

        /// <summary>
        /// Whether to show labels
        /// </summary>
        bool ShowLabels { get; set; }

        /// <summary>
        /// Whether to show a unit at the labels. Note that this unit will automatically adapt to the
        /// LabelMetricOrder (if set)
        /// </summary>
        bool ShowLabelUnit { get; set; }

        /// <summary>
        /// The metric order to draw the Labels in. If unset, the Labels will automatically have an optimal
        /// divisor. For example, 0.04 will turn into 40 m. When setting an order of -3, the Labels will
        /// be printed in magnitudes of 10^-3. This means 0.04 will turn into 40'000 m, or 40 km.
        /// </summary>
        int LabelMetricOrder { get; set; }
        bool ShowName { get; set; }

        SKPaint MinorLinePaint { get; set; }
        SKPaint MajorLinePaint { get; set; }
        SKPaint LabelPaint { get; set; }
        SKPaint NamePaint { get; set; }

        string FullAxisName { get; }

        /// <summary>
        /// A predefined maximum size for text width. This will only do something on a horizontal
        /// axis. This will force labels to stretch vertically, so lines will not overlap on
        /// pixels, which would otherwise occur due to long labels.
        /// </summary>
        float MaxHorizontalLabeledTextWidth { get; set; }

        /// <summary>
        /// The maximum width of text, if at least one grid line is labeled
        /// </summary>
        float MaxLabeledTextWidth { get; }

        /// <summary>
        /// The minimum line distance between grid lines, in order to draw a long line grid line. 
        /// </summary>
        float MinimumLabeledLineDistance { get; set; }

        /// <summary>
        /// After calling Draw, the amount of canvas pixels needed for the axis. For example,
        /// a horizontal axis will return the amount of vertical pixels actually needed to display
        /// the axis in full, including grid lines and axis labels.
        /// </summary>
        float RequiredCanvasSize { get; }

        /// <summary>
        /// Draw must run before RequiredCanvasSize reflects the axis.
        /// </summary>
        void Draw(IPlotRenderer plotRenderer, Axis axis);
        string DataValueToString(float value);
        List<GridLine> GetGridLineDataValues();
        void DrawGridLines(List<GridLine> dataValues, bool drawLabeled);
        void DrawAxisName();
        bool InsideView(float dataValue);
        float CanvasDistance(float dataValueA, float dataValueB);
    }
}
