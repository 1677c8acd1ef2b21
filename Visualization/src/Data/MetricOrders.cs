/*
 * Names the powers of ten used as metric prefixes and maps each exponent to its prefix name and
 * symbol. Units list which of these exponents they accept, and the lookups here turn a chosen
 * exponent into the text shown beside a value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Visualization.Data
{
    public static class MetricOrder
    {
        /// <summary>
        /// Each value is the base-ten exponent of its prefix, so Kilo = 3 stands for 10^3.
        /// </summary>
        public const int Femto = -15;
        public const int Pico = -12;
        public const int Nano = -9;
        public const int Micro = -6;
        public const int Milli = -3;
        public const int Centi = -2;
        public const int Deci = -1;
        public const int None = 0;
        public const int Deka = 1;
        public const int Hecto = 2;
        public const int Kilo = 3;
        public const int Mega = 6;
        public const int Giga = 9;
        public const int Tera = 12;
        public const int Peta = 15;
    }

    public static class MetricOrders
    {
        /// <summary>
        /// Keyed by exponent, so an exponent without an entry, such as 4, makes Prefix and Symbol
        /// throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<int, (string, string)> MetricOrdersDict = new()
        {
            {MetricOrder.Femto, ("femto", "f")},
            {MetricOrder.Pico, ("pico", "p")},
            {MetricOrder.Nano, ("nano", "n")},
            {MetricOrder.Micro, ("micro", "μ")},
            {MetricOrder.Milli, ("milli", "m")},
            {MetricOrder.Centi, ("centi", "c")},
            {MetricOrder.Deci, ("deci", "d")},
            {MetricOrder.None, ("", "")},
            {MetricOrder.Deka, ("deka", "da")},
            {MetricOrder.Hecto, ("hecto", "h")},
            {MetricOrder.Kilo, ("kilo", "k")},
            {MetricOrder.Mega, ("mega", "M")},
            {MetricOrder.Giga, ("giga", "G")},
            {MetricOrder.Tera, ("tera", "T")},
            {MetricOrder.Peta, ("peta", "P")}
        };

        /// <summary>
        /// Returns the full prefix name; None gives an empty string, so a unit at order 0 shows no
        /// prefix.
        /// </summary>
        public static string Prefix(int orderOfMagnitude) => MetricOrdersDict[orderOfMagnitude].Item1;
        /// <summary>
        /// Returns the short symbol, so Symbol(-3) is "m" and Unit.UnitWithOrderString gives "ms"
        /// for seconds.
        /// </summary>
        public static string Symbol(int orderOfMagnitude) => MetricOrdersDict[orderOfMagnitude].Item2;

        /// <summary>
        /// No metric orders array, for units which don't support different metric orders (such as Decibel)
        /// This array only contains 0
        /// </summary>
        public static readonly int[] NoOrders = [MetricOrder.None];
        /// <summary>
        /// All possible metric orders
        /// </summary>
        public static readonly int[] AllOrders = MetricOrdersDict.Keys.ToArray();
        /// <summary>
        /// Major metric orders (the multiples of 3)
        /// </summary>
        public static readonly int[] MajorOrders = MetricOrdersDict.Keys.Where(order => order % 3 == 0).ToArray();
    }
}
