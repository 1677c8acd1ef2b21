using System;
using System.Collections.Generic;
using System.Linq;
using Visualization.Data;

namespace Visualization.Plot.Axes
{
    /// <summary>
    /// Axis scaling type
    /// </summary>
    public enum ScaleType
    {
        /// <summary>
        /// Linear axis
        /// </summary>
        Linear,

        /// <summary>
        /// Logarithmic axis, only positive values
        /// </summary>
        Logarithmic,
    };

    /// <summary>
    /// Axis orientation
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Horizontal axis
        /// </summary>
        Horizontal,

        /// <summary>
        /// Vertical axis
        /// </summary>
        Vertical
    }

    /// <summary>
    /// Holds the range, scale type and unit of one plot axis; Minimum and Maximum are not checked
    /// against each other or against the scale type.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// Scaling type of the axis
        /// </summary>
        public ScaleType ScaleType { get; set; }

        /// <summary>
        /// Orientation of the axis
        /// </summary>
        public Orientation Orientation { get; set; }

        /// <summary>
        /// Unit description for the axis. If no value is set, this wil fall back to a Quantity and Unit
        /// messaurement, for example "Time (s)"
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// An empty stored name falls back to "Quantity (Unit)", built from Unit.Name rather than
        /// the abbreviation.
        /// </summary>
        public string Name
        {
            get
            {
                if (_name != string.Empty) { return _name; }
                return Quantity.Name + " (" + Unit.Name + ")";
            }
            set
            {
                _name = value;
            }
        }

        public string Description { get; set; } = string.Empty;
        private Quantity _quantity = Quantities.Default;
        public Quantity Quantity
        {
            get => _quantity;
            // Setting a quantity also resets Unit to that quantity's base unit, so set Quantity
            // before Unit.
            set
            {
                _quantity = value;
                Unit = value.BaseUnit;
            }
        }

        public Unit Unit { get; set; } = Units.Default;

        /// <summary>
        /// When rendering the Axis, this will be the minimum the axis expands to. Otherwise, it
        /// is a magnitude of 0.1.
        /// </summary>
        public float Minimum { get; set; } = 0.1f;

        /// <summary>
        /// When rendering the Axis, this will be the maximum the axis expands to. Otherwise, it
        /// is a magnitude of 1.
        /// </summary>
        public float Maximum { get; set; } = 1.0f;

        /// <summary>
        /// Negative when Maximum is below Minimum; WaterfallPlot treats a zero range as a special
        /// case.
        /// </summary>
        public float RangeSize => Maximum - Minimum;

        public Axis()
        {
            ScaleType = ScaleType.Linear;
        }

        /// <summary>
        /// Normalize a value to a value between 0 and 1, where the Minimum becomes 0, and Maximum becomes 1.
        /// </summary>
        /// <param name="value">The value to normalize</param>
        /// <returns>A normalized value between 0 and 1</returns>
        public float Normalize(float value)
        {
            return ScaleType.Normalize(value, Minimum, Maximum);
        }

        /// <summary>
        /// Normalize a value that is already normalized back to a value between Minimum and Maximum, where
        /// 0 becomes Minimum, and 1 becomes Maximum.
        /// </summary>
        /// <param name="value">The value to denormalize</param>
        /// <returns>A value between Minimum and Maximum</returns>
        public float NormalizeInverse(float value)
        {
            return ScaleType.NormalizeInverse(value, Minimum, Maximum);
        }
    }

    public static class OrientationExtensions
    {
        /// <summary>
        /// Get the perpendicular orientation, horizontal returns vertical and vice versa
        /// </summary>
        /// <returns>The perpendicular orientation</returns>
        public static Orientation GetPerpendicular(this Orientation orientation)
        {
            if (orientation == Orientation.Horizontal) return Orientation.Vertical;
            return Orientation.Horizontal;
        }

        /// <summary>
        /// Returns whether an orientation is horizontal
        /// </summary>
        /// <param name="orientation"></param>
        /// <returns>True if the orientation is horizontal</returns>
        public static bool IsHorizontal(this Orientation orientation)
        {
            return orientation == Orientation.Horizontal;
        }

        /// <summary>
        /// Returns whether an orientation is vertical
        /// </summary>
        /// <param name="orientation"></param>
        /// <returns>True if the orientation is vertical</returns>
        public static bool IsVertical(this Orientation orientation)
        {
            return orientation == Orientation.Vertical;
        }
    }

    public static class ScaleTypeExtensions
    {
        /// <summary>
        /// Normalize a value to a value between 0 and 1, where the Minimum becomes 0, and Maximum becomes 1.
        /// </summary>
        /// <param name="value">The value to normalize</param>
        /// <param name="minimum">The minimum value of the axis</param>
        /// <param name="maximum">The maximum value of the axis</param>
        /// <returns>A normalized value between 0 and 1</returns>
        public static float Normalize(this ScaleType scaleType, float value, float minimum, float maximum)
        {
            // Linear divides by the range, so equal Minimum and Maximum give infinity or NaN
            // rather than an exception.
            switch (scaleType)
            {
                case ScaleType.Linear:
                    return (value - minimum) / (maximum - minimum);
                case ScaleType.Logarithmic:
                    // The logarithm is undefined at zero or below, so every argument must be
                    // positive. Example: value 10 on 1..100 gives ln 10 / ln 100 = 0.5.
                    if (value <= 0 || minimum <= 0 || maximum <= 0) throw new ArgumentException("Values of 0 or lower on a logarithmic scale are not allowed");
                    // ln(value / minimum) / ln(maximum / minimum)
                    return (float)(Math.Log(value / minimum) / Math.Log(maximum / minimum));
                default:
                    return (value - minimum) / (maximum - minimum);
            }
        }

        /// <summary>
        /// Normalize a value that is already normalized back to a value between Minimum and Maximum, where
        /// 0 becomes Minimum, and 1 becomes Maximum.
        /// </summary>
        /// <param name="value">The value to denormalize</param>
        /// <param name="minimum">The minimum value of the axis</param>
        /// <param name="maximum">The maximum value of the axis</param>
        /// <returns>A value between Minimum and Maximum</returns>
        public static float NormalizeInverse(this ScaleType scaleType, float value, float minimum, float maximum)
        {
            switch (scaleType)
            {
                case ScaleType.Linear:
                    return value * (maximum - minimum) + minimum;
                case ScaleType.Logarithmic:
                    // Inverse of the logarithmic case: value 0.5 on 1..100 gives exp(0.5 * ln 100)
                    // * 1 = 10. No positivity check is made here.
                    return (float)Math.Exp(value * Math.Log(maximum / minimum)) * minimum;
                default:
                    return value * (maximum - minimum) + minimum;
            }
        }

        /// <summary>
        /// Gets the default minimum axis value from a scaling type. The minimum values are:
        /// <para/><list type="bullet"><item>ScaleType.Linear: 0</item><item>ScaleType.Logarithmic: 0.1</item></list>
        /// </summary>
        /// <param name="scaleType"></param>
        /// <returns>A default minimum</returns>
        public static float DefaultMinimum(this ScaleType scaleType)
        {
            switch (scaleType)
            {
                case ScaleType.Linear:
                    return 0;
                case ScaleType.Logarithmic:
                    return 0.1f;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the default maximum axis value from a scaling type. The maximum values are:
        /// <para/><list type="bullet"><item>ScaleType.Linear: 1</item><item>ScaleType.Logarithmic: 100</item></list>
        /// </summary>
        /// <param name="scaleType"></param>
        /// <returns>A default maximum</returns>
        public static float DefaultMaximum(this ScaleType scaleType)
        {
            switch (scaleType)
            {
                case ScaleType.Linear:
                    return 1;
                case ScaleType.Logarithmic:
                    return 100;
                default:
                    return 1;
            }
        }
    }

    /// <summary>
    /// A grid step written as 10 / Divisor * 10^Exponent; with divisors 2, 4, 5 and 10 this gives
    /// steps of 5, 2.5, 2 and 1 times a power of ten.
    /// </summary>
    public struct Resolution
    {
        public static readonly int[] ReadableDivisors = [2, 4, 5, 10];
        /// <summary>
        /// Keyed by the current divisor; looking up a divisor outside ReadableDivisors throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<int, int[]> AllowedResolutionDivisors = new()
        {
            { 2, [2, 5] },
            { 4, [5] },
            { 5, [2, 4, 8] },
            { 10, [2, 4, 5] }
        };

        private static readonly Dictionary<int, int[]> AllowedResolutionMultipliers = new()
        {
            { 2, [2, 4, 5]},
            { 4, [4, 8]},
            { 5, [5]},
            { 10, [2, 5]}
        };

        public int Divisor;
        public int Exponent;

        /// <summary>
        /// Example: Divisor 4 and Exponent -1 give 10 / 4 * 0.1 = 0.25.
        /// </summary>
        public double Value => 10.0 / Divisor * Math.Pow(10.0, Exponent);

        public Resolution(int divisor, int exponent)
        {
            Divisor = divisor;
            Exponent = exponent;
        }

        public int[] AllowedDivisors => AllowedResolutionDivisors[Divisor];

        public int[] AllowedMultipliers => AllowedResolutionMultipliers[Divisor];

        /// <summary>
        /// Returns null for any value FromValue rejects, including zero, negatives and non-readable
        /// steps.
        /// </summary>
        public static Resolution? TryFromValue(double value)
        {
            try
            {
                return FromValue(value);
            }
            catch
            {
                return null;
            }
        }

        public static Resolution FromValue(double value)
        {
            var (divisor, exponent) = ToDivisorAndExponent(value);

            // The divisor must equal a readable divisor exactly as a double, so rounding error in
            // the float overloads can make a near-readable value fail.
            if (!ReadableDivisors.Select(d => (double)d).Contains(divisor)) throw new ArgumentException($"{value} is not a 'readable' resolution");

            return new Resolution((int)divisor, exponent);
        }

        public static Resolution FromValue(float value)
        {
            return FromValue(new decimal(value));
        }

        public static Resolution FromValue(decimal value)
        {
            return FromValue((double)value);
        }

        public static Resolution GetClosestReadableResolution(double value)
        {
            var lowerOrEqualResolution = GetClosestReadableOrLowerResolution(value);
            var greaterOrEqualResolution = GetClosestReadableOrHigherResolution(value);

            var lowerDifference = Math.Abs(lowerOrEqualResolution.Value - value);
            var higherDifference = Math.Abs(greaterOrEqualResolution.Value - value);

            // Ties go to the higher resolution.
            if (lowerDifference < higherDifference)
            {
                return lowerOrEqualResolution;
            }
            else
            {
                return greaterOrEqualResolution;
            }
        }

        public static Resolution GetClosestReadableOrLowerResolution(double value)
        {
            var (divisor, exponent) = ToDivisorAndExponent(value);

            // Divisors from 1 up to but not including 2 are below every readable one; the step
            // then becomes divisor 10 one exponent higher. Example: 6 gives divisor 1.67, so the
            // result is 10 / 10 * 10^1 = 10.
            if (divisor < ReadableDivisors.Min())
            {
                return new Resolution(ReadableDivisors.Max(), exponent + 1);
            }
            else
            {
                return new Resolution(ReadableDivisors.Where(d => d <= divisor).Max(), exponent);
            }
        }

        public static Resolution GetClosestReadableOrHigherResolution(double value)
        {
            var (divisor, exponent) = ToDivisorAndExponent(value);

            // Every divisor lies in 1..10 and 10 is readable, so the Where never comes back empty.
            return new Resolution(ReadableDivisors.Where(d => d >= divisor).Min(), exponent);
        }

        /// <summary>
        /// Splits a positive value into 10 / mantissa and its power of ten, with the mantissa in
        /// 1..10. Example: 250 gives exponent 2, mantissa 2.5 and divisor 4.
        /// </summary>
        private static (double, int) ToDivisorAndExponent(double value)
        {
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException($"The {nameof(value)} parameter cannot be lower or equal to 0");
            }

            var logTen = (int)Math.Floor(Math.Log10(value));
            var normalizedValue = value / Math.Pow(10.0, logTen);
            var divisor = 10.0 / normalizedValue;

            return (divisor, logTen);
        }
    }
}
