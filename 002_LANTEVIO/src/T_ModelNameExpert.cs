using CommonLibrary;

namespace LANTEVIO
{
	internal static class T_ModelNameExpert
	{
		/// <summary>
		/// Maps the model code reported by a dongle to a model. Matching is exact and
		/// case-sensitive; null, empty or unlisted codes give UNKNOWN.
		/// </summary>
		internal static DongleModels GetModelName(string asciiModelName)
		{
			switch (asciiModelName)
			{
				case "A1": return DongleModels.A1;
				case "A2": return DongleModels.A2;
				case "D1": return DongleModels.D1;
				case "D1p": return DongleModels.D1p;
				// Both "D1p" and "D1P" map to the same model, while "D1e" and "D1pe" both map to
				// D1e.
				case "D1P": return DongleModels.D1p;
				case "D1e": return DongleModels.D1e;
				case "D1pe": return DongleModels.D1e;
				case "D2": return DongleModels.D2;
				case "ETH_D": return DongleModels.D1;
				case "ETHD": return DongleModels.D1;
				case "ETH_D1": return DongleModels.D1;
				case "ETH_D2": return DongleModels.D2;

				default: return DongleModels.UNKNOWN;
			}
		}



		/// <summary>
		/// Physical port count per model; UNKNOWN gives 0, so callers must handle a dongle with no
		/// ports.
		/// </summary>
		internal static ushort GetNumberofPorts(DongleModels modelName)
		{
			switch (modelName)
			{
				case DongleModels.D1: return 2;
				case DongleModels.D2: return 4;
				case DongleModels.A1: return 2;
				case DongleModels.A2: return 2;
				case DongleModels.D1e: return 2;
				case DongleModels.D1p: return 2;

				default: return 0;
			}
		}



		/// <summary>
		/// Ports shown to the user, which can be fewer than the physical count: D2 has 4 but
		/// shows 2, D1 has 2 but shows 1.
		/// </summary>
		internal static ushort NumberOfPortsToDisplay(DongleModels modelName)
		{
			switch (modelName)
			{
				case DongleModels.D1: return 1;
				case DongleModels.D2: return 2;
				case DongleModels.A1: return 1;
				case DongleModels.A2: return 2;
				case DongleModels.D1e: return 2;
				case DongleModels.D1p: return 1;

				default: return 0;
			}
		}

	}
}
