/*
 * Holds a grid line's data value and whether it is labeled.
 */
namespace Visualization.Plot.Rendering;

public struct GridLine
{
    public float DataValue;
    public bool Labeled;

    public GridLine(float dataValue, bool labeled = false)
    {
        DataValue = dataValue;
        Labeled = labeled;
    }
}
