namespace Caldelor.Presentation.Mobile.Extensions;

public static class EnumerableExtensions
{
    /// <summary>
    /// The items shuffled; a new order on every call.
    /// </summary>
    public static IEnumerable<T> InRandomOrder<T>(this IEnumerable<T> source) => source.OrderBy(_ => Random.Shared.Next());
}
