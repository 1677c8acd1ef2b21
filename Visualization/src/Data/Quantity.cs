/*
 * Groups units into measured quantities and finds which quantities accept a given unit, which
 * Unit.ConvertValue uses to decide whether two units can be converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Visualization.Data
{
    public static class Quantities
    {
        public static List<Quantity> FindQuantitiesForUnit(Unit unit)
        {
            // Scans AllQuantities in list order; Contains matches units by reference, since Unit
            // defines no equality of its own.
            return AllQuantities.FindAll(x => x.SupportedUnits.Contains(unit));
        }

        public static readonly Quantity Default = new("", Units.Default);
        public static readonly Quantity Time = new("Time", Units.Second, new HashSet<Unit> { Units.Second, Units.Minute, Units.Hour, Units.Day });
        public static readonly Quantity Frequency = new("Frequency", Units.Hertz);
        public static readonly Quantity Level = new("Level", Units.Bel, new HashSet<Unit> { Units.Bel, Units.Decibel });

        public static readonly List<Quantity> AllQuantities =
        [
            Default,
            Time,
            Frequency,
            Level
        ];
    }

    public class Quantity
    {
        public string Name { get; set; }
        public Unit BaseUnit { get; }
        public ISet<Unit> SupportedUnits { get; } = new HashSet<Unit>();

        public Quantity(string name, Unit baseUnit, ISet<Unit> supportedUnits = null)
        {
            Name = name;
            BaseUnit = baseUnit;
            // The base unit is always supported, even when the given set leaves it out, and
            // UnionWith ignores duplicates.
            SupportedUnits.Add(baseUnit);

            if (supportedUnits is not null)
            {
                SupportedUnits.UnionWith(supportedUnits);
            }
        }
    }
}
