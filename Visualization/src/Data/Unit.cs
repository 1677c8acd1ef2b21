using System;
using System.Linq;

namespace Visualization.Data
{
    public static class Units
    {
        public static readonly Unit Default = new("", "");
        /// <summary>
        /// Second scales down to femto but never above its own base, so larger values stay in
        /// seconds.
        /// </summary>
        public static readonly Unit Second = new("Second", "s", 1f, [MetricOrder.Femto, MetricOrder.Pico, MetricOrder.Nano, MetricOrder.Micro, MetricOrder.Milli, MetricOrder.None]);
        public static readonly Unit Minute = new("Minute", "m", conversionFactorToBaseUnit: 60f);
        public static readonly Unit Hour = new("Hour", "h", conversionFactorToBaseUnit: 60f * Minute.ConversionFactorToBaseUnit);
        public static readonly Unit Day = new("Day", "d", conversionFactorToBaseUnit: 24f * Hour.ConversionFactorToBaseUnit);
        public static readonly Unit Hertz = new("Hertz", "Hz", 1f, MetricOrders.MajorOrders);
        public static readonly Unit Bel = new("Bel", "B", conversionFactorToBaseUnit: 1f, [MetricOrder.Deci]);
        public static readonly Unit Decibel = new("Decibel", "dB", conversionFactorToBaseUnit: 0.1f);
    }

    public class Unit
    {
        public const string DefaultPreferredFormat = "0.##";

        public string Name { get; set; }
        public string Abbreviation { get; }
        public float ConversionFactorToBaseUnit { get; }
        public int[] SupportedMetricOrders { get; }
        public string PreferredFormat { get; } = DefaultPreferredFormat;

        public Unit(string name, string abbreviation, float conversionFactorToBaseUnit = 1f, int[] supportedMetricOrders = null, string preferredFormat = DefaultPreferredFormat)
        {
            Name = name;
            Abbreviation = abbreviation;
            ConversionFactorToBaseUnit = conversionFactorToBaseUnit;
            SupportedMetricOrders = supportedMetricOrders ?? MetricOrders.NoOrders;
            PreferredFormat = preferredFormat;
        }

        /// <summary>
        /// Tries to convert a value of this unit to another unit
        /// </summary>
        /// <param name="value">The value in this unit</param>
        /// <param name="targetUnit">The unit which the value is converted to</param>
        /// <returns>The value converted to the targeted unit</returns>
        /// <exception cref="ArgumentException">Thrown when either this unit, or the target unit has no quantified measurement</exception>
        public float ConvertValue(float value, Unit targetUnit)
        {
            var quantitiesTargetUnit = Quantities.FindQuantitiesForUnit(targetUnit);
            var myQuantityTypes = Quantities.FindQuantitiesForUnit(this);
            var first = quantitiesTargetUnit.Intersect(myQuantityTypes).FirstOrDefault();

            // targetUnit is already used above, so this null check comes too late to prevent that
            // earlier use.
            if (targetUnit == null || myQuantityTypes.Count == 0 || first == null)
            {
                throw new ArgumentException("Cannot find conversion to the specified unit");
            }

            return value * ConversionFactorToBaseUnit / targetUnit.ConversionFactorToBaseUnit;
        }

        public string ValueToString(float val, string format = null)
        {
            if (format == null) format = PreferredFormat;
            // The cast truncates toward zero, so 0.04 gives exponent -1 rather than -2; a negative
            // value takes the exponent of its magnitude, and zero yields a non-finite log.
            int exponent = (int)Math.Log10(Math.Abs(val));
            int optimalSupportedExponent = LowerOrEqualSupportedOrder(exponent);
            return (val / Math.Pow(10d, optimalSupportedExponent)).ToString(format) + " " + UnitWithOrderString(optimalSupportedExponent);
        }

        public string UnitWithOrderString(int order) => MetricOrders.Symbol(order) + Abbreviation;

        private int LowerOrEqualSupportedOrder(int order)
        {
            var availableOrders = SupportedMetricOrders.Where(o => o <= order);
            // Falls back to order 0 when no supported order is low enough, so the value is printed
            // unscaled.
            if (availableOrders.Count() == 0) return MetricOrder.None;
            return availableOrders.Max();
        }
    }
}
