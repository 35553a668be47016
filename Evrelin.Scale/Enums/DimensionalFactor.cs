/*
 * Dimensional weight factors by carrier and rate. Each member's Format attribute carries its label
 * from Constants, and NoFactor is 0 and therefore the default.
 */
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Enums
{
	public enum DimensionalFactor
	{
		[Format(Constants.NoFactor)]
		NoFactor,
		[Format(Constants.UpsDailyRateLb)]
		UpsDailyRateLb,
		[Format(Constants.UpsRetailRateLb)]
		UpsRetailRateLb,
		[Format(Constants.UpsKg)]
		UpsKg,
		[Format(Constants.UspsLb) ]
		UspsLb,
		[Format(Constants.FedExLb)]
		FedExLb,
		[Format(Constants.FedExKg)]
		FedExKg,
		[Format(Constants.DhlAirFreightKg)]
		DhlAirFreightKg,
		[Format(Constants.DhlOceanFreightKg)]
		DhlOceanFreightKg,
		[Format(Constants.DhlRailFreightKg)]
		DhlRailFreightKg
	}
}
