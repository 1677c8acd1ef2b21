namespace Visualization.Plot.Axes
{
}
