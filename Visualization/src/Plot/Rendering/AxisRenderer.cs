using SkiaSharp;
using Visualization.Data;
using Visualization.Extensions;
using Visualization.Plot.Axes;

namespace Visualization.Plot.Rendering;

public class AxisRenderer : IAxisRenderer
{
    IPlotRenderer _plotRenderer;
    public SKPaint MinorLinePaint { get; set; } = new()
    {
        Color = SKColors.LightGray,
        IsStroke = true,
        StrokeWidth = 2,
        IsAntialias = true,
    };
    public SKPaint MajorLinePaint { get; set; } = new()
    {
        Color = SKColors.DarkGray,
        IsStroke = true,
        StrokeWidth = 4,
        IsAntialias = true,
    };
    public SKPaint LabelPaint { get; set; } = new()
    {
        Color = SKColors.DarkGray,
        TextSize = 40,
        IsAntialias = true,
    };
    public SKPaint NamePaint { get; set; } = new()
    {
        Color = SKColors.DarkGray,
        TextSize = 40,
        IsAntialias = true,
    };
    /// <summary>
    /// Extend the line over the labeled gridbox
    /// </summary>
    public float LabeledGridLineExtension = 20;

    public bool ShowLabelUnit { get; set; } = false;
    public int LabelMetricOrder { get; set; } = MetricOrder.None;
    /// <summary>
    /// The unit suffix is added only when ShowLabelUnit is false, because the labels then show bare
    /// numbers.
    /// </summary>
    public string FullAxisName => _axis.Quantity.Name + (ShowLabelUnit ? "" : " (" + _axis.Unit.UnitWithOrderString(LabelMetricOrder) + ")");


    /// <summary>
    /// The minimum distance between gridlines
    /// </summary>
    float MinimumLineDistance = 20;
    /// <summary>
    /// The minimum distance between labeled gridlines
    /// </summary>
    public float MinimumLabeledLineDistance
    {
        get; set;
    } = 300;
    /// <summary>
    /// The maximum width of text labels drawn horizontally
    /// </summary>
    public float MaxHorizontalLabeledTextWidth
    {
        get;
        set;
    } = 60;

    public float MaxLabeledTextWidth
    {
        get
        {
            // Horizontal labels may be as wide as the spacing between labeled lines; vertical
            // labels use the fixed horizontal text width.
            return _axis.Orientation.IsHorizontal() ? MinimumLabeledLineDistance : MaxHorizontalLabeledTextWidth;
        }
    }
    public bool AdaptiveGridStep { get; set; } = true;
    public bool ShowLines { get; set; } = true;
    public bool ShowLabels { get; set; } = true;
    /// <summary>
    /// Draw the name of the axis
    /// </summary>
    public bool ShowName { get; set; } = true;
    /// <summary>
    /// The space this axis needs beside the plot area, which PlotRenderer uses as the view margin.
    /// </summary>
    public float RequiredCanvasSize
    {
        get
        {
            float size = 0;
            if (_axis.Orientation.IsHorizontal())
            {
                // Horizontal axes stack their labels and name vertically, so label height counts,
                // plus the line extension.
                size += ShowLabels ? LabelPaint.TextSize * 1.5f + LabeledGridLineExtension : 0;
                size += ShowName ? NamePaint.TextSize * 1.5f : 0;
            }
            else
            {
                size += ShowLabels ? MaxLabeledTextWidth + LabeledGridLineExtension : 0;
                size += ShowName ? NamePaint.TextSize * 1.5f : 0;
            }
            return size;
        }
    }

    Axis _axis;
    public void Draw(IPlotRenderer plotRenderer, Axis axis)
    {
        // This only stores the renderer and axis for the later calls; nothing is drawn here.
        _plotRenderer = plotRenderer;
        _axis = axis;
    }
    // Project and normalize the data value to the canvas
    private float DataToCanvas(float value)
    {
        return _plotRenderer.NormToCanvas.MapValue(_axis.Normalize(value), _axis.Orientation);
    }

    private float ViewToData(float value)
    {
        return _axis.NormalizeInverse(_plotRenderer.ViewToNorm.MapValue(value, _axis.Orientation));
    }
    /// <summary>
    /// Check if the data value / point is inside the visible area
    /// This only considers the _axis
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool InsideView(float value)
    {
        float v = _plotRenderer.NormToView.MapValue(_axis.Normalize(value), _axis.Orientation);
        // The view spans 0 to 1, and both ends count as inside.
        return v >= 0 && v <= 1;
    }
    /// <summary>
    /// Distance of two data points on the canvas (takes the axis orientation into account)
    /// </summary>
    /// <param name="dataValueA"></param>
    /// <param name="dataValueB"></param>
    /// <returns></returns>
    public float CanvasDistance(float dataValueA, float dataValueB)
    {
        return Math.Abs(DataToCanvas(dataValueB) - DataToCanvas(dataValueA));
    }

    private float MinDataValueInView
    {
        get => _axis.NormalizeInverse(_plotRenderer.ViewToNorm.MapValue(0, _axis.Orientation));
    }
    private float MaxDataValueInView
    {
        get => _axis.NormalizeInverse(_plotRenderer.ViewToNorm.MapValue(1, _axis.Orientation));
    }
    public string DataValueToString(float value)
    {
        if (!ShowLabelUnit)
            return (value / Math.Pow(10, LabelMetricOrder)).ToString("0.##");

        return _axis.Unit.ValueToString(value);
    }
    public List<GridLine> GetGridLineDataValues()
    {
        return _axis.ScaleType switch
        {
            ScaleType.Linear => GetGridLineDataValuesLinear(),
            ScaleType.Logarithmic => GetGridLineDataValuesLogarithmic(),
            _ => GetGridLineDataValuesLinear()
        };
    }

    private List<GridLine> GetGridLineDataValuesLinear()
    {
        List<GridLine> innerGridLines = new();

        // Calculate the smallest resolution that is readable with the space (canvas distance) left and right of the data value
        float sampleDataValue = ViewToData(0.75f);
        // The step is estimated at three quarters of the view, so on nonlinear scales the spacing
        // holds there but not everywhere.
        Resolution resolution = GetSmallestAllowedResolution(MinimumLabeledLineDistance, sampleDataValue);

        // Draw minor grid lines - calculate the maximum divisor of the resolution that is still readable
        int highestResolutionDivisor = GetHighestResolutionDivisor(resolution, MinimumLineDistance, sampleDataValue);
        double divisorDataValue = resolution.Value / highestResolutionDivisor;


        // For each multiple of the resolution
        for (float v = (float)(resolution.Value * Math.Floor(MinDataValueInView / resolution.Value)); v <= MaxDataValueInView; v += (float)resolution.Value)
        {
            // Only draw non-positive labeled lines on a linear scale, since 0 is undefined on other scales (e.g. log(0))
            if (_axis.ScaleType == ScaleType.Linear || v > 0)
                AddGridLineIfInView(innerGridLines, v, true);

            // Calculate the minor grid lines between the major grid lines
            for (int i = 1; i < highestResolutionDivisor; i++)
            {
                // Minor lines between major ones, such as 0.2, 0.4, 0.6 and 0.8 for a step of 1
                // with divisor 5.
                AddGridLineIfInView(innerGridLines, (float)(v + i * divisorDataValue), false);
            }
        }
        return innerGridLines;
    }
    private List<GridLine> GetGridLineDataValuesLogarithmic()
    {
        List<GridLine> gridLines = new();

        // If the value range spans at most half a decade, show linear grid lines instead
        if (Math.Log10(MaxDataValueInView) - Math.Log10(MinDataValueInView) <= 0.5)
            return GetGridLineDataValuesLinear();

        double minExponent = Math.Floor(Math.Log(MinDataValueInView, 10));
        double maxExponent = Math.Ceiling(Math.Log(MaxDataValueInView, 10));
        // Each decade from floor(log min) up to ceil(log max) adds its power and the multiples 2
        // to 9.
        for (double exp = minExponent; exp < maxExponent; exp++)
        {
            float power = (float)Math.Pow(10, exp);
            // Draw labeled grid lines in powers of ten
            AddGridLineIfInView(gridLines, power, true);
            // Draw minor grid lines in between (as multiples of the labeled lines, e.g. 200, 300 between 100 and 1000)
            for (int j = 2; j < 10; j++)
            {
                AddGridLineIfInView(gridLines, power * j, false);
            }
            // Draw a labeled grid line at 3 times the power if the canvas distance between two powers of ten is large enough
            float canvasDistance = CanvasDistance(power, power * 10);
            const float graylineCutoff = 1.5f;
            if (canvasDistance > graylineCutoff * MinimumLabeledLineDistance)
                gridLines.Add(new GridLine(power * 3, true));

            // Draw labeled grid lines at 2 and 6 times the power and additional subdivision lines if canvasDistance is > Min. Labeled Distance x 3
            const float grayAndGraylineCutoff = 3;
            if (canvasDistance > grayAndGraylineCutoff * MinimumLabeledLineDistance)
            {
                AddGridLineIfInView(gridLines, power * 2, true);
                AddGridLineIfInView(gridLines, power * 6, true);
                // The spacing is an eighth of 2×power, so the values run from 1.25 to 2.75 times
                // the power in steps of a quarter of the power.
                gridLines.AddRange(GetSubDivisionGridLines(power, power * 3, 8));
            }
        }
        return gridLines;
    }
    /// <summary>
    /// Gets the biggest divisor of the resolution we can reasonably choose while being readable
    /// </summary>
    /// <param name="resolution">The resolution which shall be divided</param>
    /// <param name="minCanvasDistance">The minimum distance between the resulting gridlines</param>
    /// <param name="dataValueToSampleResolutionAt">The data value where the resolution reading shall be sample or estimated</param>
    /// <param name="highestAllowedDivisor">The maximum divisor possible</param>
    /// <returns></returns>
    private int GetHighestResolutionDivisor(Resolution resolution, float minCanvasDistance, float dataValueToSampleResolutionAt = 0, int highestAllowedDivisor = 5)
    {
        // Divisor 1 is the fallback when no larger allowed divisor gives lines far enough apart.
        int allowed = 1;
        foreach (int divisor in resolution.AllowedDivisors)
        {
            if (divisor <= highestAllowedDivisor)
            {
                // The last divisor tried that passes wins, so this relies on AllowedDivisors being
                // in ascending order.
                double dataValueNextResolution = resolution.Value / divisor;
                if (IsDistanceAllowed(dataValueToSampleResolutionAt, (float)(dataValueToSampleResolutionAt + dataValueNextResolution), minCanvasDistance))
                    allowed = divisor;
            }
        }
        return allowed;
    }
    /// <summary>
    /// Gets the smallest resolution that is readable with the space (canvas distance) left and right of the data value
    /// </summary>
    /// <param name="minCanvasDistance"></param>
    /// <param name="dataValue"></param>
    /// <returns></returns>
    private Resolution GetSmallestAllowedResolution(float minCanvasDistance, float dataValue = 0)
    {
        // Canvas Y grows downward, so a vertical axis offsets by a negative amount to move up in
        // data.
        float dataValueCanvasLeft = DataToCanvas(dataValue) + (_axis.Orientation.IsHorizontal() ? minCanvasDistance : -minCanvasDistance); // Adjust for orientation
        // This converts the pixel offset back into a data span and rounds it to a readable
        // resolution.
        return Resolution.GetClosestReadableResolution(Math.Abs(_axis.NormalizeInverse(_plotRenderer.CanvasToNorm.MapValue(dataValueCanvasLeft, _axis.Orientation)) - dataValue));
    }

    private bool IsDistanceAllowed(float dataValueA, float dataValueB, float minDistance)
    {
        return Math.Abs(DataToCanvas(dataValueB) - DataToCanvas(dataValueA)) >= minDistance;
    }
    private List<GridLine> GetSubDivisionGridLines(float dataValue, float nextDataValue, int divisions)
    {
        List<GridLine> gridLines = new();
        float sampleDistance = nextDataValue - dataValue;
        for (int i = 1; i < divisions; i++)
        {
            float inbetweenValue = dataValue + (sampleDistance / divisions) * i;
            if (InsideView(inbetweenValue))
            {
                gridLines.Add(new GridLine(inbetweenValue, false));
            }
        }
        return gridLines;
    }
    /// <summary>
    /// Adds a grid line to the list if it is in view
    /// </summary>
    /// <param name="gridLines">The list to add the gridlines to</param>
    /// <param name="value">The data value of the gridline</param>
    /// <param name="isLabeled">Whether the graphline is labeled / major</param>
    protected bool AddGridLineIfInView(List<GridLine> gridLines, float value, bool isLabeled = false)
    {
        if (InsideView(value))
        {
            gridLines.Add(new GridLine(value, isLabeled));
            return true;
        }
        return false;
    }
    public void DrawGridLines(List<GridLine> dataValues, bool drawLabeled)
    {
        foreach (GridLine gridLine in dataValues)
        {
            // Calls with drawLabeled false draw only minor lines, and calls with true draw only
            // labeled lines and their text.
            if (gridLine.Labeled & drawLabeled) // Labeled gridlines
            {
                DrawGridLineData(gridLine.DataValue, MajorLinePaint, LabeledGridLineExtension);
                DrawLabelData(gridLine.DataValue);
            }
            else if (!gridLine.Labeled && !(drawLabeled))
                DrawGridLineData(gridLine.DataValue, MinorLinePaint);
        }
    }
    public void DrawGridLineData(float dataValue, SKPaint paint, float lineExtension = 0)
    {
        if (!InsideView(dataValue))
            return;

        float v = DataToCanvas(dataValue);
        float origin = _plotRenderer.ViewToCanvas.MapValue(0, _axis.Orientation.GetPerpendicular());
        float end = _plotRenderer.ViewToCanvas.MapValue(1, _axis.Orientation.GetPerpendicular());
        // Labeled lines start that many pixels beyond the plot edge, under the labels; for minor
        // lines the extension is 0.
        float extendedOrigin = origin + (_axis.Orientation.IsHorizontal() ? lineExtension : -lineExtension);

        if (_axis.Orientation.IsHorizontal())
            _plotRenderer.Canvas.DrawLine(new SKPoint(v, extendedOrigin), new SKPoint(v, end), paint);
        else
            _plotRenderer.Canvas.DrawLine(new SKPoint(extendedOrigin, v), new SKPoint(end, v), paint);

    }
    protected void DrawLabelData(float dataValue)
    {
        if (!InsideView(dataValue))
            return;

        string label = DataValueToString(dataValue);
        float v = DataToCanvas(dataValue);

        // If the label is too long for its maximum width, scale horizontally
        float usedScale = Math.Min(1f, MaxLabeledTextWidth / LabelPaint.MeasureText(label));
        // Using a clone keeps the shared LabelPaint unscaled for the next label.
        using var usedLabelPaint = LabelPaint.Clone();
        usedLabelPaint.TextScaleX = usedScale;

        if (_axis.Orientation.IsHorizontal())
        {
            var x = v - usedLabelPaint.MeasureText(label) / 2f;
            var y = _plotRenderer.ViewToCanvas.MapValue(0, Orientation.Vertical) + LabeledGridLineExtension + usedLabelPaint.TextSize;
            _plotRenderer.Canvas.DrawText(label, x, y, usedLabelPaint);
        }
        else
        {
            var x = _plotRenderer.ViewToCanvas.MapValue(0, Orientation.Horizontal) - LabeledGridLineExtension - 5 - usedLabelPaint.MeasureText(label);
            // Shifting down by 1/2.5 of the text size roughly centers the baseline text on the
            // line.
            var y = v + LabelPaint.TextSize / 2.5f;
            _plotRenderer.Canvas.DrawText(label, x, y, usedLabelPaint);
        }
    }
    public void DrawAxisName()
    {
        if (_axis.Orientation.IsHorizontal())
        {
            float distanceFromLabels = 10;
            var y = _plotRenderer.ViewToCanvas.MapValue(0, Orientation.Vertical) + LabeledGridLineExtension + LabelPaint.TextSize + NamePaint.TextSize + distanceFromLabels;
            _plotRenderer.Canvas.DrawText(this.FullAxisName, _plotRenderer.ViewToCanvas.MapValue(0.5f, Orientation.Horizontal) - NamePaint.MeasureText(this.FullAxisName) / 2f, y, NamePaint);
        }
        else
        {
            SKPath path = new SKPath();
            // The path runs bottom to top so the text reads rotated, centered on the view's
            // vertical midpoint.
            path.MoveTo(NamePaint.TextSize, _plotRenderer.ViewToCanvas.MapValue(0.5f, Orientation.Vertical) + NamePaint.MeasureText(FullAxisName) / 2f);
            path.RLineTo(0, -NamePaint.MeasureText(FullAxisName));
            path.Close();

            _plotRenderer.Canvas.DrawTextOnPath(FullAxisName, path, 0, NamePaint.TextSize / 2, NamePaint);
        }
    }
}
