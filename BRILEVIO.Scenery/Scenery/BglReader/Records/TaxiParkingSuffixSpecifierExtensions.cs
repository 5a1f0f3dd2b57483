namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

using System.Runtime.CompilerServices;
using TaxiParkingSuffixSpecifier = global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingSuffixSpecifier;

/// <summary>
/// Extension methods for <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingSuffixSpecifier" />
/// </summary>
public static class TaxiParkingSuffixSpecifierExtensions
{
	/// <summary>
	/// The [Description] text of the value ("Gate A" ...), or its number when it is not defined.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string ToStringFast(this TaxiParkingSuffixSpecifier value)
		=> value switch
		{
			TaxiParkingSuffixSpecifier.NONE => "",
			TaxiParkingSuffixSpecifier.GATE_A => "Gate A",
			TaxiParkingSuffixSpecifier.GATE_B => "Gate B",
			TaxiParkingSuffixSpecifier.GATE_C => "Gate C",
			TaxiParkingSuffixSpecifier.GATE_D => "Gate D",
			TaxiParkingSuffixSpecifier.GATE_E => "Gate E",
			TaxiParkingSuffixSpecifier.GATE_F => "Gate F",
			TaxiParkingSuffixSpecifier.GATE_G => "Gate G",
			TaxiParkingSuffixSpecifier.GATE_H => "Gate H",
			TaxiParkingSuffixSpecifier.GATE_I => "Gate I",
			TaxiParkingSuffixSpecifier.GATE_J => "Gate J",
			TaxiParkingSuffixSpecifier.GATE_K => "Gate K",
			TaxiParkingSuffixSpecifier.GATE_L => "Gate L",
			TaxiParkingSuffixSpecifier.GATE_M => "Gate M",
			TaxiParkingSuffixSpecifier.GATE_N => "Gate N",
			TaxiParkingSuffixSpecifier.GATE_O => "Gate O",
			TaxiParkingSuffixSpecifier.GATE_P => "Gate P",
			TaxiParkingSuffixSpecifier.GATE_Q => "Gate Q",
			TaxiParkingSuffixSpecifier.GATE_R => "Gate R",
			TaxiParkingSuffixSpecifier.GATE_S => "Gate S",
			TaxiParkingSuffixSpecifier.GATE_T => "Gate T",
			TaxiParkingSuffixSpecifier.GATE_U => "Gate U",
			TaxiParkingSuffixSpecifier.GATE_V => "Gate V",
			TaxiParkingSuffixSpecifier.GATE_W => "Gate W",
			TaxiParkingSuffixSpecifier.GATE_X => "Gate X",
			TaxiParkingSuffixSpecifier.GATE_Y => "Gate Y",
			TaxiParkingSuffixSpecifier.GATE_Z => "Gate Z",
			_ => ((int)value).ToString(System.Globalization.CultureInfo.InvariantCulture),
		};
}
