/*
 * Holds the text for units and dimensional weight factors. DimensionUnits and DimensionalFactor
 * attach these strings to their members through Format attributes, and attribute arguments must be
 * compile-time constants, which is why these are const. A const value is copied into the code that
 * uses it at build time, so changing one requires rebuilding dependents.
 */
namespace Evrelin.Scale.Enums
{
    public static class Constants
    {
        public const string Centimeters = "cm";
        public const string Inches = "in";
        public const string Kilograms = "kg";
        public const string Grams = "g";
        public const string Pounds = "lbs";
        public const string Ounces = "oz";
        

        /// <summary>
        /// Labels for the DimensionalFactor members, one per member; the text in parentheses shows
        /// the weight unit, lbs or kg.
        /// </summary>
        public const string NoFactor = "No dimensional weight";
        public const string UpsDailyRateLb = "UPS - Daily Rate (lbs)";
        public const string UpsRetailRateLb = "UPS - Retail Rate (lbs)";
        public const string UpsKg = "UPS (kg)";
        public const string UspsLb = "USPS (lbs)";
        public const string FedExLb = "FedEx (lbs)";
        public const string FedExKg = "FedEx (kg)";
        public const string DhlAirFreightKg = "DHL - Air Freight (kg)";
        public const string DhlOceanFreightKg = "DHL - Ocean Freight (kg)";
        public const string DhlRailFreightKg = "DHL - Rail Freight (kg)";
    }
}
