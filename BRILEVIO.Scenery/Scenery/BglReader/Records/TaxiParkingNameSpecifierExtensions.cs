/*
 * Converts between the parking-name enum and text by direct lookup tables, with no reflection.
 * ToStringFast maps each of the 38 members listed here to a display string, IsDefined checks a
 * value or a name, and Parse and TryParse turn a string or a character span back into a member.
 * Each name lookup has two tables that must stay in step: the member names such as GATE_A, and,
 * when allowMatchingMetadataAttribute is true, the display names such as "Gate A", which are tried
 * first. Parse overloads go through TryParse and throw via ThrowValueNotFound on failure, and any
 * unmatched text that reads as an Int32 is cast straight to the enum.
 */
namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TaxiParkingNameSpecifier = global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier;

/// <summary>
/// Extension methods for <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("NetEscapades.EnumGenerators", "1.0.0-beta09")]
public static class TaxiParkingNameSpecifierExtensions
{
	/// <summary>
	/// The number of defined entries
	/// </summary>
	public const int Length = 38;

	/// <summary>
	/// Derived from System.Enum.ToString() and System.Enum.IsDefined().
	/// Optimized for .NET 5 and greater.
	/// No type name lookup, and no allocations.
	/// 
	/// To get the .Name property, use System.Enum.ToString().
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string ToStringFast(this TaxiParkingNameSpecifier value)
		=> value switch
		{
			TaxiParkingNameSpecifier.NONE => "",
			TaxiParkingNameSpecifier.PARKING => "Parking",
			TaxiParkingNameSpecifier.N_PARKING => "North Parking",
			TaxiParkingNameSpecifier.NE_PARKING => "Northeast Parking",
			TaxiParkingNameSpecifier.E_PARKING => "East Parking",
			TaxiParkingNameSpecifier.SE_PARKING => "Southeast Parking",
			TaxiParkingNameSpecifier.S_PARKING => "South Parking",
			TaxiParkingNameSpecifier.SW_PARKING => "Southwest Parking",
			TaxiParkingNameSpecifier.W_PARKING => "West Parking",
			TaxiParkingNameSpecifier.NW_PARKING => "Northwest Parking",
			TaxiParkingNameSpecifier.GATE => "Gate",
			TaxiParkingNameSpecifier.DOCK => "Dock",
			TaxiParkingNameSpecifier.GATE_A => "Gate A",
			TaxiParkingNameSpecifier.GATE_B => "Gate B",
			TaxiParkingNameSpecifier.GATE_C => "Gate C",
			TaxiParkingNameSpecifier.GATE_D => "Gate D",
			TaxiParkingNameSpecifier.GATE_E => "Gate E",
			TaxiParkingNameSpecifier.GATE_F => "Gate F",
			TaxiParkingNameSpecifier.GATE_G => "Gate G",
			TaxiParkingNameSpecifier.GATE_H => "Gate H",
			TaxiParkingNameSpecifier.GATE_I => "Gate I",
			TaxiParkingNameSpecifier.GATE_J => "Gate J",
			TaxiParkingNameSpecifier.GATE_K => "Gate K",
			TaxiParkingNameSpecifier.GATE_L => "Gate L",
			TaxiParkingNameSpecifier.GATE_M => "Gate M",
			TaxiParkingNameSpecifier.GATE_N => "Gate N",
			TaxiParkingNameSpecifier.GATE_O => "Gate O",
			TaxiParkingNameSpecifier.GATE_P => "Gate P",
			TaxiParkingNameSpecifier.GATE_Q => "Gate Q",
			TaxiParkingNameSpecifier.GATE_R => "Gate R",
			TaxiParkingNameSpecifier.GATE_S => "Gate S",
			TaxiParkingNameSpecifier.GATE_T => "Gate T",
			TaxiParkingNameSpecifier.GATE_U => "Gate U",
			TaxiParkingNameSpecifier.GATE_V => "Gate V",
			TaxiParkingNameSpecifier.GATE_W => "Gate W",
			TaxiParkingNameSpecifier.GATE_X => "Gate X",
			TaxiParkingNameSpecifier.GATE_Y => "Gate Y",
			TaxiParkingNameSpecifier.GATE_Z => "Gate Z",
			_ => value.ToString(),
		};

	/// <summary>
	/// Determines whether the specified value is defined.
	/// This method is optimized for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.IsDefined(System.Type,object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsDefined(TaxiParkingNameSpecifier value)
		=> value switch
		{
			TaxiParkingNameSpecifier.NONE => true,
			TaxiParkingNameSpecifier.PARKING => true,
			TaxiParkingNameSpecifier.N_PARKING => true,
			TaxiParkingNameSpecifier.NE_PARKING => true,
			TaxiParkingNameSpecifier.E_PARKING => true,
			TaxiParkingNameSpecifier.SE_PARKING => true,
			TaxiParkingNameSpecifier.S_PARKING => true,
			TaxiParkingNameSpecifier.SW_PARKING => true,
			TaxiParkingNameSpecifier.W_PARKING => true,
			TaxiParkingNameSpecifier.NW_PARKING => true,
			TaxiParkingNameSpecifier.GATE => true,
			TaxiParkingNameSpecifier.DOCK => true,
			TaxiParkingNameSpecifier.GATE_A => true,
			TaxiParkingNameSpecifier.GATE_B => true,
			TaxiParkingNameSpecifier.GATE_C => true,
			TaxiParkingNameSpecifier.GATE_D => true,
			TaxiParkingNameSpecifier.GATE_E => true,
			TaxiParkingNameSpecifier.GATE_F => true,
			TaxiParkingNameSpecifier.GATE_G => true,
			TaxiParkingNameSpecifier.GATE_H => true,
			TaxiParkingNameSpecifier.GATE_I => true,
			TaxiParkingNameSpecifier.GATE_J => true,
			TaxiParkingNameSpecifier.GATE_K => true,
			TaxiParkingNameSpecifier.GATE_L => true,
			TaxiParkingNameSpecifier.GATE_M => true,
			TaxiParkingNameSpecifier.GATE_N => true,
			TaxiParkingNameSpecifier.GATE_O => true,
			TaxiParkingNameSpecifier.GATE_P => true,
			TaxiParkingNameSpecifier.GATE_Q => true,
			TaxiParkingNameSpecifier.GATE_R => true,
			TaxiParkingNameSpecifier.GATE_S => true,
			TaxiParkingNameSpecifier.GATE_T => true,
			TaxiParkingNameSpecifier.GATE_U => true,
			TaxiParkingNameSpecifier.GATE_V => true,
			TaxiParkingNameSpecifier.GATE_W => true,
			TaxiParkingNameSpecifier.GATE_X => true,
			TaxiParkingNameSpecifier.GATE_Y => true,
			TaxiParkingNameSpecifier.GATE_Z => true,
			_ => false,
		};

	/// <summary>
	/// Determines whether the specified name is a valid name of the <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.IsDefined(System.Type,object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsDefined(string name)
		=> IsDefined(name, false);

	/// <summary>
	/// Determines whether the specified name is a valid name of the <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.IsDefined(System.Type,object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsDefined(string name, bool allowMatchingMetadataAttribute)
	{
		// Starts false so that, when the caller leaves allowMatchingMetadataAttribute off, the
		// display-name table is skipped and only member names count. For example, IsDefined("Gate
		// A") returns false because "Gate A" is not a member identifier, while IsDefined("Gate A",
		// true) returns true. The one-argument IsDefined(string) overload always passes false, so
		// it never accepts display names.
		var __isDefinedInMetadata = false;
		// Display names are the same strings ToStringFast returns, so a caller who wants to check
		// text produced by ToStringFast must pass true here. Otherwise only upper-case identifiers
		// such as "GATE_A" pass.
		if (allowMatchingMetadataAttribute)
		{
			// The string switch compares by plain string equality, which is ordinal and
			// case-sensitive, so "gate a" does not match "Gate A". The table includes the empty
			// string, the display text of NONE, so with the flag on an empty name counts as
			// defined. A null name matches no constant and falls to the discard arm, giving false
			// without an exception.
			__isDefinedInMetadata = name switch
			{
				"" => true,
				"Parking" => true,
				"North Parking" => true,
				"Northeast Parking" => true,
				"East Parking" => true,
				"Southeast Parking" => true,
				"South Parking" => true,
				"Southwest Parking" => true,
				"West Parking" => true,
				"Northwest Parking" => true,
				"Gate" => true,
				"Dock" => true,
				"Gate A" => true,
				"Gate B" => true,
				"Gate C" => true,
				"Gate D" => true,
				"Gate E" => true,
				"Gate F" => true,
				"Gate G" => true,
				"Gate H" => true,
				"Gate I" => true,
				"Gate J" => true,
				"Gate K" => true,
				"Gate L" => true,
				"Gate M" => true,
				"Gate N" => true,
				"Gate O" => true,
				"Gate P" => true,
				"Gate Q" => true,
				"Gate R" => true,
				"Gate S" => true,
				"Gate T" => true,
				"Gate U" => true,
				"Gate V" => true,
				"Gate W" => true,
				"Gate X" => true,
				"Gate Y" => true,
				"Gate Z" => true,
				_ => false,
			};
		}
		// Returns as soon as a display name matched and skips the member-name table. No display
		// name equals a member name under exact comparison, because display names use spaces and
		// mixed case while identifiers use underscores and upper case, so the order of the two
		// tables does not change the result here.
		if (__isDefinedInMetadata) { return true; }
		// Member names must match the enum identifiers exactly, including case and underscores, so
		// "Gate_A" and "gate_a" both give false. Unlike TryParse, this check has no numeric
		// fallback: IsDefined("3") is false even though TryParse("3", out v) succeeds. Adding an
		// enum member means adding its name here and in every other table in this class, and
		// raising Length to match.
		return name switch
		{
			"NONE" => true,
			"PARKING" => true,
			"N_PARKING" => true,
			"NE_PARKING" => true,
			"E_PARKING" => true,
			"SE_PARKING" => true,
			"S_PARKING" => true,
			"SW_PARKING" => true,
			"W_PARKING" => true,
			"NW_PARKING" => true,
			"GATE" => true,
			"DOCK" => true,
			"GATE_A" => true,
			"GATE_B" => true,
			"GATE_C" => true,
			"GATE_D" => true,
			"GATE_E" => true,
			"GATE_F" => true,
			"GATE_G" => true,
			"GATE_H" => true,
			"GATE_I" => true,
			"GATE_J" => true,
			"GATE_K" => true,
			"GATE_L" => true,
			"GATE_M" => true,
			"GATE_N" => true,
			"GATE_O" => true,
			"GATE_P" => true,
			"GATE_Q" => true,
			"GATE_R" => true,
			"GATE_S" => true,
			"GATE_T" => true,
			"GATE_U" => true,
			"GATE_V" => true,
			"GATE_W" => true,
			"GATE_X" => true,
			"GATE_Y" => true,
			"GATE_Z" => true,
			_ => false,
		};
	}

	/// <summary>
	/// Determines whether the specified name is a valid name of the <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.IsDefined(System.Type,object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsDefined(in ReadOnlySpan<char> name)
		=> IsDefined(in name, allowMatchingMetadataAttribute: false);

	/// <summary>
	/// Determines whether the specified name is a valid name of the <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.IsDefined(System.Type,object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsDefined(in ReadOnlySpan<char> name, bool allowMatchingMetadataAttribute)
	{
		// This is the span version of the name check. It keeps the same two-table order as the
		// string overload but compares with MemoryExtensions.Equals, so the text can be a slice of
		// a larger buffer without building a string. A span made from a null string is empty, so
		// with the flag on it matches the empty display name and returns true, whereas the string
		// overload returns false for null.
		if (allowMatchingMetadataAttribute)
		{
			// Copying the span copies only its reference and length, not the characters, so this
			// costs the same for any input length.
			var __localValue = name;
			// An empty or default span passes this first test and returns true at once, before any
			// other display name is tried. This only happens while allowMatchingMetadataAttribute
			// is true. With the flag off, an empty span reaches the member-name list, matches
			// nothing and ends in false.
			if (__localValue.Equals("", global::System.StringComparison.Ordinal)) { return true; }
			// Each test compares the whole span against the literal, so "Parking" matches only a
			// seven-character span with exactly this casing. A span like "Parking " with a
			// trailing space fails here and in every later test.
			if (__localValue.Equals("Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("North Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Northeast Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("East Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Southeast Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("South Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Southwest Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("West Parking", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Northwest Parking", global::System.StringComparison.Ordinal)) { return true; }
			// "Gate" on its own stands for the GATE member. It does not match "Gate A" or any
			// longer text, because the equality test requires equal lengths, so the order of this
			// line relative to the lettered gates does not matter.
			if (__localValue.Equals("Gate", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Dock", global::System.StringComparison.Ordinal)) { return true; }
			// The lettered display names are "Gate", one space and a capital letter. Text with two
			// spaces, a tab, or a lower-case letter such as "Gate a" fails this ordinal test.
			if (__localValue.Equals("Gate A", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate B", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate C", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate D", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate E", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate F", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate G", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate H", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate I", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate J", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate K", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate L", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate M", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate N", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate O", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate P", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate Q", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate R", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate S", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate T", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate U", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate V", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate W", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate X", global::System.StringComparison.Ordinal)) { return true; }
			if (__localValue.Equals("Gate Y", global::System.StringComparison.Ordinal)) { return true; }
			// If none of the display names matched, control falls through to the member-name list
			// below even though the flag was true. With the flag on, a caller can still pass
			// "GATE_Z" as well as "Gate Z".
			if (__localValue.Equals("Gate Z", global::System.StringComparison.Ordinal)) { return true; }
		}
		// Uses a second local copy of the span for the member-name tests, which run whether or not
		// the display-name block above was entered.
		var __localValue2 = name;
		// Member names are matched ordinally, so "NONE" passes but "None" and "none" return false.
		// Case-insensitive matching exists only in the TryParse helpers, not in IsDefined.
		if (__localValue2.Equals("NONE", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("N_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("NE_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("E_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("SE_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("S_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("SW_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("W_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("NW_PARKING", global::System.StringComparison.Ordinal)) { return true; }
		// "GATE" is tested before the lettered gates, but a full-length comparison never treats
		// "GATE_A" as matching "GATE", so the order of these tests does not affect which input
		// returns true.
		if (__localValue2.Equals("GATE", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("DOCK", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_A", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_B", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_C", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_D", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_E", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_F", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_G", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_H", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_I", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_J", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_K", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_L", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_M", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_N", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_O", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_P", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_Q", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_R", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_S", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_T", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_U", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_V", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_W", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_X", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_Y", global::System.StringComparison.Ordinal)) { return true; }
		if (__localValue2.Equals("GATE_Z", global::System.StringComparison.Ordinal)) { return true; }
		// Reached only when no display name (if enabled) and no member name matched. There is no
		// attempt to read the span as a number, so "12" returns false here even though TryParse
		// would accept it.
		return false;
	}

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.Parse(System.Type,string)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TaxiParkingNameSpecifier Parse([NotNullWhen(true)] string name)
		=> TryParse(name, out TaxiParkingNameSpecifier value) ? value : ThrowValueNotFound(name);

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.Parse(System.Type,string)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TaxiParkingNameSpecifier Parse([NotNullWhen(true)] string name, bool ignoreCase)
		=> TryParse(name, out TaxiParkingNameSpecifier value, ignoreCase) ? value : ThrowValueNotFound(name);

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.Parse(System.Type,string)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TaxiParkingNameSpecifier Parse([NotNullWhen(true)] string name, bool ignoreCase, bool allowMatchingMetadataAttribute)
		=> TryParse(name, out TaxiParkingNameSpecifier value, ignoreCase, allowMatchingMetadataAttribute) ? value : ThrowValueNotFound(name);

	/// <summary>
	/// Raises the ArgumentException for every Parse overload whose TryParse call returned false.
	/// The message embeds the requested name, and a null name interpolates as empty text, so
	/// Parse(null) reports "Requested value '' was not found.". The TaxiParkingNameSpecifier return
	/// type lets the call appear as the false branch of the ?: in Parse, and DoesNotReturn tells
	/// flow analysis that control never comes back. The span Parse overloads call ToString on the
	/// span only on this failure path.
	/// </summary>
	[DoesNotReturn]
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static TaxiParkingNameSpecifier ThrowValueNotFound(string? name) => throw new ArgumentException($"Requested value '{name}' was not found.");
	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.TryParse(System.Type,string,out object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool TryParse([NotNullWhen(true)] string? name, out TaxiParkingNameSpecifier value)
		=> TryParse(name, out value, false);

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.TryParse(System.Type,string,out object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool TryParse([NotNullWhen(true)] string? name, out TaxiParkingNameSpecifier value, bool ignoreCase)
		=> TryParse(name, out value, ignoreCase, false);

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.TryParse(System.Type,string,out object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool TryParse([NotNullWhen(true)] string? name, out TaxiParkingNameSpecifier value, bool ignoreCase, bool allowMatchingMetadataAttribute)
	{
		// Every string TryParse overload ends here: the shorter ones pass ignoreCase false and
		// allowMatchingMetadataAttribute false. The flag value only picks which helper runs; both
		// helpers then apply the same order of display names (optional), member names, then Int32
		// fallback.
		if (!ignoreCase)
			return TryParseWithCase(name, out value, allowMatchingMetadataAttribute);
		else
			return TryParseIgnoreCase(name, out value, allowMatchingMetadataAttribute);
	}
	/// <summary>
	/// Tries display names when the flag is set, then member names, both with OrdinalIgnoreCase,
	/// and finally reads the text as an Int32. Each branch assigns value before returning true. On
	/// total failure value is NONE and the result is false, so callers must check the bool to tell
	/// a failed parse from a real NONE.
	/// </summary>
	private static bool TryParseIgnoreCase([NotNullWhen(true)] string? name, out TaxiParkingNameSpecifier value, bool allowMatchingMetadataAttribute)
	{
		// With the flag off, display texts such as "north parking" are not accepted even though
		// case is ignored. Only identifiers like "n_parking" can match.
		if (allowMatchingMetadataAttribute)
		{
			// A switch statement is used so each case can carry a guard clause. The guards call
			// name.Equals with a comparison mode, which a plain constant case label cannot
			// express.
			switch (name)
			{
				// The not null pattern runs before the guard, so name.Equals is never called on a
				// null reference, which would throw NullReferenceException. A null name skips
				// every case in both switches, fails Int32.TryParse and ends with false and NONE.
				// This first case matches only an empty string, mapping it to NONE.
				case not null when name.Equals("", global::System.StringComparison.OrdinalIgnoreCase):
					{
						// Assigning the out parameter before each return is required, and also
						// hands the caller the matched member.
						value = TaxiParkingNameSpecifier.NONE;
						return true;
					}
				// OrdinalIgnoreCase folds case without using the current culture, so "PARKING",
				// "parking" and "Parking" all reach this case and yield PARKING. If it missed,
				// "PARKING" would still match PARKING in the member-name switch, so both routes
				// agree.
				case not null when name.Equals("Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.PARKING;
						return true;
					}
				// Display names with a space are only reachable in this block. "north parking"
				// yields N_PARKING here when the flag is true, but with the flag off it fails,
				// because the member-name list only knows "N_PARKING".
				case not null when name.Equals("North Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.N_PARKING;
						return true;
					}
				case not null when name.Equals("Northeast Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.NE_PARKING;
						return true;
					}
				case not null when name.Equals("East Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.E_PARKING;
						return true;
					}
				case not null when name.Equals("Southeast Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.SE_PARKING;
						return true;
					}
				case not null when name.Equals("South Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.S_PARKING;
						return true;
					}
				case not null when name.Equals("Southwest Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.SW_PARKING;
						return true;
					}
				case not null when name.Equals("West Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.W_PARKING;
						return true;
					}
				case not null when name.Equals("Northwest Parking", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.NW_PARKING;
						return true;
					}
				// With case ignored, "GATE" matches this display entry before the member-name
				// switch is reached. That is harmless because both entries map to GATE, and the
				// same holds for "PARKING" and "DOCK". Every other display name differs from every
				// member name in more than case, so no input can reach two different members.
				case not null when name.Equals("Gate", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE;
						return true;
					}
				// "dock" and "DOCK" both resolve to DOCK here when the flag is on, and through the
				// member-name switch when it is off, so the flag does not change the result for
				// this word.
				case not null when name.Equals("Dock", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.DOCK;
						return true;
					}
				// Case is ignored, so "gate a" and "GATE A" yield GATE_A. The single space must
				// still be present: "GATEA" or "Gate-A" match neither this display name nor the
				// member name GATE_A.
				case not null when name.Equals("Gate A", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_A;
						return true;
					}
				case not null when name.Equals("Gate B", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_B;
						return true;
					}
				case not null when name.Equals("Gate C", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_C;
						return true;
					}
				case not null when name.Equals("Gate D", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_D;
						return true;
					}
				case not null when name.Equals("Gate E", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_E;
						return true;
					}
				case not null when name.Equals("Gate F", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_F;
						return true;
					}
				case not null when name.Equals("Gate G", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_G;
						return true;
					}
				case not null when name.Equals("Gate H", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_H;
						return true;
					}
				case not null when name.Equals("Gate I", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_I;
						return true;
					}
				case not null when name.Equals("Gate J", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_J;
						return true;
					}
				case not null when name.Equals("Gate K", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_K;
						return true;
					}
				case not null when name.Equals("Gate L", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_L;
						return true;
					}
				case not null when name.Equals("Gate M", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_M;
						return true;
					}
				case not null when name.Equals("Gate N", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_N;
						return true;
					}
				case not null when name.Equals("Gate O", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_O;
						return true;
					}
				case not null when name.Equals("Gate P", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_P;
						return true;
					}
				case not null when name.Equals("Gate Q", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_Q;
						return true;
					}
				case not null when name.Equals("Gate R", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_R;
						return true;
					}
				case not null when name.Equals("Gate S", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_S;
						return true;
					}
				case not null when name.Equals("Gate T", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_T;
						return true;
					}
				case not null when name.Equals("Gate U", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_U;
						return true;
					}
				case not null when name.Equals("Gate V", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_V;
						return true;
					}
				case not null when name.Equals("Gate W", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_W;
						return true;
					}
				case not null when name.Equals("Gate X", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_X;
						return true;
					}
				case not null when name.Equals("Gate Y", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_Y;
						return true;
					}
				// Last display entry. Input that matched none of these leaves the first switch
				// without assigning value and continues to the member-name switch, which is why
				// every later path must still assign value before returning.
				case not null when name.Equals("Gate Z", global::System.StringComparison.OrdinalIgnoreCase):
					{
						value = TaxiParkingNameSpecifier.GATE_Z;
						return true;
					}
			}
		}
		// Member names are compared ignoring case, so "gate_a", "Gate_A" and "GATE_A" all produce
		// GATE_A. This switch runs whether or not the flag was set, which means the flag only adds
		// accepted spellings and never removes any.
		switch (name)
		{
			// "none", "None" and "NONE" all give NONE with a true result, which a caller can only
			// tell apart from a failed parse (also NONE) by the returned bool.
			case not null when name.Equals("NONE", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.NONE;
					return true;
				}
			case not null when name.Equals("PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.PARKING;
					return true;
				}
			// The underscore is part of the required text: "n parking" fails this case and, unless
			// the flag is on and it matches the display name "North Parking" (it does not, since
			// "n" is not "North"), the whole parse fails.
			case not null when name.Equals("N_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.N_PARKING;
					return true;
				}
			case not null when name.Equals("NE_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.NE_PARKING;
					return true;
				}
			case not null when name.Equals("E_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.E_PARKING;
					return true;
				}
			case not null when name.Equals("SE_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.SE_PARKING;
					return true;
				}
			case not null when name.Equals("S_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.S_PARKING;
					return true;
				}
			case not null when name.Equals("SW_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.SW_PARKING;
					return true;
				}
			case not null when name.Equals("W_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.W_PARKING;
					return true;
				}
			case not null when name.Equals("NW_PARKING", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.NW_PARKING;
					return true;
				}
			// "gate" matches this case only as a whole string. "gate_b" does not stop here,
			// because equality compares full length, and reaches its own case further down.
			case not null when name.Equals("GATE", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE;
					return true;
				}
			case not null when name.Equals("DOCK", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.DOCK;
					return true;
				}
			// From here the 26 lettered gates follow in alphabetical order. Adding or renaming a
			// member requires a case here, one in the case-sensitive helper, one in each span
			// helper, and, if it has a display name, entries in all four display-name blocks.
			case not null when name.Equals("GATE_A", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_A;
					return true;
				}
			case not null when name.Equals("GATE_B", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_B;
					return true;
				}
			case not null when name.Equals("GATE_C", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_C;
					return true;
				}
			case not null when name.Equals("GATE_D", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_D;
					return true;
				}
			case not null when name.Equals("GATE_E", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_E;
					return true;
				}
			case not null when name.Equals("GATE_F", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_F;
					return true;
				}
			case not null when name.Equals("GATE_G", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_G;
					return true;
				}
			case not null when name.Equals("GATE_H", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_H;
					return true;
				}
			case not null when name.Equals("GATE_I", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_I;
					return true;
				}
			case not null when name.Equals("GATE_J", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_J;
					return true;
				}
			case not null when name.Equals("GATE_K", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_K;
					return true;
				}
			case not null when name.Equals("GATE_L", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_L;
					return true;
				}
			case not null when name.Equals("GATE_M", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_M;
					return true;
				}
			case not null when name.Equals("GATE_N", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_N;
					return true;
				}
			case not null when name.Equals("GATE_O", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_O;
					return true;
				}
			case not null when name.Equals("GATE_P", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_P;
					return true;
				}
			case not null when name.Equals("GATE_Q", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_Q;
					return true;
				}
			case not null when name.Equals("GATE_R", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_R;
					return true;
				}
			case not null when name.Equals("GATE_S", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_S;
					return true;
				}
			case not null when name.Equals("GATE_T", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_T;
					return true;
				}
			case not null when name.Equals("GATE_U", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_U;
					return true;
				}
			case not null when name.Equals("GATE_V", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_V;
					return true;
				}
			case not null when name.Equals("GATE_W", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_W;
					return true;
				}
			case not null when name.Equals("GATE_X", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_X;
					return true;
				}
			case not null when name.Equals("GATE_Y", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_Y;
					return true;
				}
			// Last member-name case. An input that passes no case leaves the switch with value
			// unassigned and falls to the numeric attempt below.
			case not null when name.Equals("GATE_Z", global::System.StringComparison.OrdinalIgnoreCase):
				{
					value = TaxiParkingNameSpecifier.GATE_Z;
					return true;
				}
		}
		// Text that matches no name is tried as a number. Int32.TryParse(string) uses the current
		// culture with integer style, so surrounding white space and a leading sign are accepted.
		// For example " 12 " parses as 12 and "-1" as -1. A null name fails here, and so does
		// "12.5" or a number beyond the Int32 range.
		if (global::System.Int32.TryParse(name, out var number))
		{
			// The number is cast without checking it against the member list, so "999" returns
			// true with a value that IsDefined(value) reports as false and that ToStringFast
			// renders through Enum.ToString rather than a display name.
			value = (TaxiParkingNameSpecifier)number;
			return true;
		}
		// NONE is the out value on every failure, to satisfy the out-parameter rule, not because
		// the input named NONE.
		value = TaxiParkingNameSpecifier.NONE;
		return false;
	}
	/// <summary>
	/// Matches exactly, with no case folding: the switch compares strings by ordinal equality. The
	/// order is the same as the case-insensitive helper, display names first when allowed, then
	/// member names, then the Int32 fallback in the default branch. For example, "gate_a" fails
	/// here but succeeds with ignoreCase true.
	/// </summary>
	private static bool TryParseWithCase([NotNullWhen(true)] string? name, out TaxiParkingNameSpecifier value, bool allowMatchingMetadataAttribute)
	{
		// Only the four-argument TryParse and Parse overloads can set this flag, and the shorter
		// overloads always pass false, so by default "Gate A", the text ToStringFast produces for
		// GATE_A, does not parse back. Round-tripping ToStringFast output needs this flag set.
		if (allowMatchingMetadataAttribute)
		{
			// Constant string case labels never match null, so a null name skips this switch
			// entirely and goes on to the member-name switch below.
			switch (name)
			{
				// The empty display name maps to NONE, so with the flag on, parsing the text
				// ToStringFast returns for NONE succeeds. Without the flag an empty string reaches
				// the numeric fallback, fails, and returns false, even though value is NONE in
				// both outcomes.
				case "":
					{
						value = TaxiParkingNameSpecifier.NONE;
						return true;
					}
				case "Parking":
					{
						value = TaxiParkingNameSpecifier.PARKING;
						return true;
					}
				case "North Parking":
					{
						value = TaxiParkingNameSpecifier.N_PARKING;
						return true;
					}
				case "Northeast Parking":
					{
						value = TaxiParkingNameSpecifier.NE_PARKING;
						return true;
					}
				case "East Parking":
					{
						value = TaxiParkingNameSpecifier.E_PARKING;
						return true;
					}
				case "Southeast Parking":
					{
						value = TaxiParkingNameSpecifier.SE_PARKING;
						return true;
					}
				case "South Parking":
					{
						value = TaxiParkingNameSpecifier.S_PARKING;
						return true;
					}
				case "Southwest Parking":
					{
						value = TaxiParkingNameSpecifier.SW_PARKING;
						return true;
					}
				case "West Parking":
					{
						value = TaxiParkingNameSpecifier.W_PARKING;
						return true;
					}
				case "Northwest Parking":
					{
						value = TaxiParkingNameSpecifier.NW_PARKING;
						return true;
					}
				// Only the exact text "Gate" reaches here. "GATE" misses this case and instead
				// matches the member name in the second switch, so it still yields GATE.
				case "Gate":
					{
						value = TaxiParkingNameSpecifier.GATE;
						return true;
					}
				case "Dock":
					{
						value = TaxiParkingNameSpecifier.DOCK;
						return true;
					}
				// A case-sensitive display name: "Gate A" yields GATE_A, while "Gate a" and "gate
				// A" fail this case and, having no match in the member-name switch, fail the whole
				// parse.
				case "Gate A":
					{
						value = TaxiParkingNameSpecifier.GATE_A;
						return true;
					}
				case "Gate B":
					{
						value = TaxiParkingNameSpecifier.GATE_B;
						return true;
					}
				case "Gate C":
					{
						value = TaxiParkingNameSpecifier.GATE_C;
						return true;
					}
				case "Gate D":
					{
						value = TaxiParkingNameSpecifier.GATE_D;
						return true;
					}
				case "Gate E":
					{
						value = TaxiParkingNameSpecifier.GATE_E;
						return true;
					}
				case "Gate F":
					{
						value = TaxiParkingNameSpecifier.GATE_F;
						return true;
					}
				case "Gate G":
					{
						value = TaxiParkingNameSpecifier.GATE_G;
						return true;
					}
				case "Gate H":
					{
						value = TaxiParkingNameSpecifier.GATE_H;
						return true;
					}
				case "Gate I":
					{
						value = TaxiParkingNameSpecifier.GATE_I;
						return true;
					}
				case "Gate J":
					{
						value = TaxiParkingNameSpecifier.GATE_J;
						return true;
					}
				case "Gate K":
					{
						value = TaxiParkingNameSpecifier.GATE_K;
						return true;
					}
				case "Gate L":
					{
						value = TaxiParkingNameSpecifier.GATE_L;
						return true;
					}
				case "Gate M":
					{
						value = TaxiParkingNameSpecifier.GATE_M;
						return true;
					}
				case "Gate N":
					{
						value = TaxiParkingNameSpecifier.GATE_N;
						return true;
					}
				case "Gate O":
					{
						value = TaxiParkingNameSpecifier.GATE_O;
						return true;
					}
				case "Gate P":
					{
						value = TaxiParkingNameSpecifier.GATE_P;
						return true;
					}
				case "Gate Q":
					{
						value = TaxiParkingNameSpecifier.GATE_Q;
						return true;
					}
				case "Gate R":
					{
						value = TaxiParkingNameSpecifier.GATE_R;
						return true;
					}
				case "Gate S":
					{
						value = TaxiParkingNameSpecifier.GATE_S;
						return true;
					}
				case "Gate T":
					{
						value = TaxiParkingNameSpecifier.GATE_T;
						return true;
					}
				case "Gate U":
					{
						value = TaxiParkingNameSpecifier.GATE_U;
						return true;
					}
				case "Gate V":
					{
						value = TaxiParkingNameSpecifier.GATE_V;
						return true;
					}
				case "Gate W":
					{
						value = TaxiParkingNameSpecifier.GATE_W;
						return true;
					}
				case "Gate X":
					{
						value = TaxiParkingNameSpecifier.GATE_X;
						return true;
					}
				case "Gate Y":
					{
						value = TaxiParkingNameSpecifier.GATE_Y;
						return true;
					}
				case "Gate Z":
					{
						value = TaxiParkingNameSpecifier.GATE_Z;
						return true;
					}
			}
		}
		// Unlike the case-insensitive helper, this second switch owns the numeric fallback in its
		// default branch, so the final failure lines below are reached only through the break.
		switch (name)
		{
			// Only the upper-case identifier matches. "None" fails every case, is not a number,
			// and the method returns false with value set to NONE.
			case "NONE":
				{
					value = TaxiParkingNameSpecifier.NONE;
					return true;
				}
			case "PARKING":
				{
					value = TaxiParkingNameSpecifier.PARKING;
					return true;
				}
			case "N_PARKING":
				{
					value = TaxiParkingNameSpecifier.N_PARKING;
					return true;
				}
			case "NE_PARKING":
				{
					value = TaxiParkingNameSpecifier.NE_PARKING;
					return true;
				}
			case "E_PARKING":
				{
					value = TaxiParkingNameSpecifier.E_PARKING;
					return true;
				}
			case "SE_PARKING":
				{
					value = TaxiParkingNameSpecifier.SE_PARKING;
					return true;
				}
			case "S_PARKING":
				{
					value = TaxiParkingNameSpecifier.S_PARKING;
					return true;
				}
			case "SW_PARKING":
				{
					value = TaxiParkingNameSpecifier.SW_PARKING;
					return true;
				}
			case "W_PARKING":
				{
					value = TaxiParkingNameSpecifier.W_PARKING;
					return true;
				}
			case "NW_PARKING":
				{
					value = TaxiParkingNameSpecifier.NW_PARKING;
					return true;
				}
			case "GATE":
				{
					value = TaxiParkingNameSpecifier.GATE;
					return true;
				}
			case "DOCK":
				{
					value = TaxiParkingNameSpecifier.DOCK;
					return true;
				}
			// Identifiers with letters keep the underscore: "GATE_A" matches, "GATEA" and "GATE A"
			// do not. "GATE A" also fails the display-name block, since that block wants "Gate A".
			case "GATE_A":
				{
					value = TaxiParkingNameSpecifier.GATE_A;
					return true;
				}
			case "GATE_B":
				{
					value = TaxiParkingNameSpecifier.GATE_B;
					return true;
				}
			case "GATE_C":
				{
					value = TaxiParkingNameSpecifier.GATE_C;
					return true;
				}
			case "GATE_D":
				{
					value = TaxiParkingNameSpecifier.GATE_D;
					return true;
				}
			case "GATE_E":
				{
					value = TaxiParkingNameSpecifier.GATE_E;
					return true;
				}
			case "GATE_F":
				{
					value = TaxiParkingNameSpecifier.GATE_F;
					return true;
				}
			case "GATE_G":
				{
					value = TaxiParkingNameSpecifier.GATE_G;
					return true;
				}
			case "GATE_H":
				{
					value = TaxiParkingNameSpecifier.GATE_H;
					return true;
				}
			case "GATE_I":
				{
					value = TaxiParkingNameSpecifier.GATE_I;
					return true;
				}
			case "GATE_J":
				{
					value = TaxiParkingNameSpecifier.GATE_J;
					return true;
				}
			case "GATE_K":
				{
					value = TaxiParkingNameSpecifier.GATE_K;
					return true;
				}
			case "GATE_L":
				{
					value = TaxiParkingNameSpecifier.GATE_L;
					return true;
				}
			case "GATE_M":
				{
					value = TaxiParkingNameSpecifier.GATE_M;
					return true;
				}
			case "GATE_N":
				{
					value = TaxiParkingNameSpecifier.GATE_N;
					return true;
				}
			case "GATE_O":
				{
					value = TaxiParkingNameSpecifier.GATE_O;
					return true;
				}
			case "GATE_P":
				{
					value = TaxiParkingNameSpecifier.GATE_P;
					return true;
				}
			case "GATE_Q":
				{
					value = TaxiParkingNameSpecifier.GATE_Q;
					return true;
				}
			case "GATE_R":
				{
					value = TaxiParkingNameSpecifier.GATE_R;
					return true;
				}
			case "GATE_S":
				{
					value = TaxiParkingNameSpecifier.GATE_S;
					return true;
				}
			case "GATE_T":
				{
					value = TaxiParkingNameSpecifier.GATE_T;
					return true;
				}
			case "GATE_U":
				{
					value = TaxiParkingNameSpecifier.GATE_U;
					return true;
				}
			case "GATE_V":
				{
					value = TaxiParkingNameSpecifier.GATE_V;
					return true;
				}
			case "GATE_W":
				{
					value = TaxiParkingNameSpecifier.GATE_W;
					return true;
				}
			case "GATE_X":
				{
					value = TaxiParkingNameSpecifier.GATE_X;
					return true;
				}
			case "GATE_Y":
				{
					value = TaxiParkingNameSpecifier.GATE_Y;
					return true;
				}
			case "GATE_Z":
				{
					value = TaxiParkingNameSpecifier.GATE_Z;
					return true;
				}
			// Every unmatched string lands here, including null, because a switch statement on a
			// null string selects the default label when no constant matches.
			default:
				{
					// Same numeric rule as the case-insensitive helper: current culture, integer
					// style, leading or trailing white space and a sign allowed, and null returns
					// false. So TryParse("7", out v) succeeds even though "7" is no member name.
					if (global::System.Int32.TryParse(name, out var number))
					{
						// The cast performs no membership check: any Int32 that parses becomes a
						// member value and the method reports success.
						value = (TaxiParkingNameSpecifier)number;
						return true;
					}
					// Leaving the switch without a return sends control to the shared failure
					// lines below, which assign the out parameter.
					break;
				}
		}
		// Failure result: value must be assigned before returning, and NONE is used for every
		// failed input, whether null, empty, misspelled or non-numeric.
		value = TaxiParkingNameSpecifier.NONE;
		return false;
	}

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.Parse(System.Type,string)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TaxiParkingNameSpecifier Parse([NotNullWhen(true)] in ReadOnlySpan<char> name)
		=> TryParse(in name, out TaxiParkingNameSpecifier value) ? value : ThrowValueNotFound(name.ToString());

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.Parse(System.Type,string)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TaxiParkingNameSpecifier Parse([NotNullWhen(true)] in ReadOnlySpan<char> name, bool ignoreCase)
		=> TryParse(in name, out TaxiParkingNameSpecifier value, ignoreCase) ? value : ThrowValueNotFound(name.ToString());

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.Parse(System.Type,string)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static TaxiParkingNameSpecifier Parse([NotNullWhen(true)] in ReadOnlySpan<char> name, bool ignoreCase, bool allowMatchingMetadataAttribute)
		=> TryParse(in name, out TaxiParkingNameSpecifier value, ignoreCase, allowMatchingMetadataAttribute) ? value : ThrowValueNotFound(name.ToString());

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.TryParse(System.Type,string,out object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool TryParse([NotNullWhen(true)] in ReadOnlySpan<char> name, out TaxiParkingNameSpecifier value)
		=> TryParse(in name, out value, false);

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.TryParse(System.Type,string,out object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool TryParse([NotNullWhen(true)] in ReadOnlySpan<char> name, out TaxiParkingNameSpecifier value, bool ignoreCase)
		=> TryParse(in name, out value, ignoreCase, false);

	/// <summary>
	/// Parses the span name as a <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// This method is optimized and allocation free for .NET 5 and greater.
	/// For other frameworks and targets, this falls back to <see cref="System.Enum.TryParse(System.Type,string,out object)"/>
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool TryParse([NotNullWhen(true)] in ReadOnlySpan<char> name, out TaxiParkingNameSpecifier result, bool ignoreCase, bool allowMatchingMetadataAttribute)
	{
		// All span TryParse overloads end here. The comparison order matches the string overloads,
		// but spans cannot be null, so neither helper needs a null guard, and none of the
		// comparisons creates a string.
		if (!ignoreCase)
			return TryParseWithCase(in name, out result, allowMatchingMetadataAttribute);
		else
			return TryParseIgnoreCase(in name, out result, allowMatchingMetadataAttribute);
	}

	/// <summary>
	/// Case-insensitive span lookup: optional display names, then member names, then the span
	/// overload of Int32.TryParse. Each matching test assigns result and returns, so the first
	/// match wins. Since the only strings that occur in both lists with different casing
	/// ("Parking", "Gate", "Dock") map to the same member, the result does not depend on which list
	/// matched.
	/// </summary>
	private static bool TryParseIgnoreCase([NotNullWhen(true)] in ReadOnlySpan<char> name, out TaxiParkingNameSpecifier result, bool allowMatchingMetadataAttribute)
	{
		if (allowMatchingMetadataAttribute)
		{
			// Copies only the span's reference and length into a local. The characters stay in the
			// caller's buffer.
			var __localValue = name;
			// An empty span, including one built from a null string, matches here and yields NONE
			// when the flag is true. With the flag off, the same empty input fails every name test
			// and the numeric parse, and returns false.
			if (__localValue.Equals("", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.NONE; return true; }
			// OrdinalIgnoreCase makes "PARKING" and "parking" stop here with PARKING. That is the
			// same member the member-name test further down would give them, so the early exit
			// does not change the outcome.
			if (__localValue.Equals("Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.PARKING; return true; }
			if (__localValue.Equals("North Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.N_PARKING; return true; }
			if (__localValue.Equals("Northeast Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.NE_PARKING; return true; }
			if (__localValue.Equals("East Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.E_PARKING; return true; }
			if (__localValue.Equals("Southeast Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.SE_PARKING; return true; }
			if (__localValue.Equals("South Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.S_PARKING; return true; }
			if (__localValue.Equals("Southwest Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.SW_PARKING; return true; }
			if (__localValue.Equals("West Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.W_PARKING; return true; }
			if (__localValue.Equals("Northwest Parking", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.NW_PARKING; return true; }
			// "GATE", "gate" and "Gate" all resolve to GATE at this test when the flag is on, and
			// through the member-name list when it is off.
			if (__localValue.Equals("Gate", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE; return true; }
			if (__localValue.Equals("Dock", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.DOCK; return true; }
			if (__localValue.Equals("Gate A", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_A; return true; }
			if (__localValue.Equals("Gate B", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_B; return true; }
			if (__localValue.Equals("Gate C", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_C; return true; }
			if (__localValue.Equals("Gate D", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_D; return true; }
			if (__localValue.Equals("Gate E", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_E; return true; }
			if (__localValue.Equals("Gate F", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_F; return true; }
			if (__localValue.Equals("Gate G", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_G; return true; }
			if (__localValue.Equals("Gate H", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_H; return true; }
			if (__localValue.Equals("Gate I", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_I; return true; }
			if (__localValue.Equals("Gate J", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_J; return true; }
			if (__localValue.Equals("Gate K", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_K; return true; }
			if (__localValue.Equals("Gate L", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_L; return true; }
			if (__localValue.Equals("Gate M", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_M; return true; }
			if (__localValue.Equals("Gate N", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_N; return true; }
			if (__localValue.Equals("Gate O", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_O; return true; }
			if (__localValue.Equals("Gate P", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_P; return true; }
			if (__localValue.Equals("Gate Q", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_Q; return true; }
			if (__localValue.Equals("Gate R", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_R; return true; }
			if (__localValue.Equals("Gate S", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_S; return true; }
			if (__localValue.Equals("Gate T", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_T; return true; }
			if (__localValue.Equals("Gate U", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_U; return true; }
			if (__localValue.Equals("Gate V", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_V; return true; }
			if (__localValue.Equals("Gate W", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_W; return true; }
			if (__localValue.Equals("Gate X", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_X; return true; }
			if (__localValue.Equals("Gate Y", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_Y; return true; }
			// If no display name matched, control continues to the member-name tests, which run
			// whatever the flag.
			if (__localValue.Equals("Gate Z", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_Z; return true; }
		}
		// A fresh local copy of the span for the member-name tests, which run for every input that
		// got this far.
		var __localValue2 = name;
		// "none", "None" and "NONE" all give NONE here. A caller cannot tell this from the failure
		// default except by the returned bool.
		if (__localValue2.Equals("NONE", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.NONE; return true; }
		if (__localValue2.Equals("PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.PARKING; return true; }
		if (__localValue2.Equals("N_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.N_PARKING; return true; }
		if (__localValue2.Equals("NE_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.NE_PARKING; return true; }
		if (__localValue2.Equals("E_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.E_PARKING; return true; }
		if (__localValue2.Equals("SE_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.SE_PARKING; return true; }
		if (__localValue2.Equals("S_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.S_PARKING; return true; }
		if (__localValue2.Equals("SW_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.SW_PARKING; return true; }
		if (__localValue2.Equals("W_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.W_PARKING; return true; }
		if (__localValue2.Equals("NW_PARKING", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.NW_PARKING; return true; }
		if (__localValue2.Equals("GATE", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE; return true; }
		if (__localValue2.Equals("DOCK", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.DOCK; return true; }
		// Full-length comparison ignoring case: "gate_a" yields GATE_A, while "gate_ab" fails
		// every test and continues to the numeric parse.
		if (__localValue2.Equals("GATE_A", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_A; return true; }
		if (__localValue2.Equals("GATE_B", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_B; return true; }
		if (__localValue2.Equals("GATE_C", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_C; return true; }
		if (__localValue2.Equals("GATE_D", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_D; return true; }
		if (__localValue2.Equals("GATE_E", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_E; return true; }
		if (__localValue2.Equals("GATE_F", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_F; return true; }
		if (__localValue2.Equals("GATE_G", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_G; return true; }
		if (__localValue2.Equals("GATE_H", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_H; return true; }
		if (__localValue2.Equals("GATE_I", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_I; return true; }
		if (__localValue2.Equals("GATE_J", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_J; return true; }
		if (__localValue2.Equals("GATE_K", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_K; return true; }
		if (__localValue2.Equals("GATE_L", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_L; return true; }
		if (__localValue2.Equals("GATE_M", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_M; return true; }
		if (__localValue2.Equals("GATE_N", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_N; return true; }
		if (__localValue2.Equals("GATE_O", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_O; return true; }
		if (__localValue2.Equals("GATE_P", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_P; return true; }
		if (__localValue2.Equals("GATE_Q", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_Q; return true; }
		if (__localValue2.Equals("GATE_R", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_R; return true; }
		if (__localValue2.Equals("GATE_S", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_S; return true; }
		if (__localValue2.Equals("GATE_T", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_T; return true; }
		if (__localValue2.Equals("GATE_U", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_U; return true; }
		if (__localValue2.Equals("GATE_V", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_V; return true; }
		if (__localValue2.Equals("GATE_W", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_W; return true; }
		if (__localValue2.Equals("GATE_X", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_X; return true; }
		if (__localValue2.Equals("GATE_Y", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_Y; return true; }
		if (__localValue2.Equals("GATE_Z", global::System.StringComparison.OrdinalIgnoreCase)) { result = TaxiParkingNameSpecifier.GATE_Z; return true; }
		// Reads the span as an Int32 with the same rules as the string overload (current culture,
		// integer style, white space and a leading sign allowed) without building a string. An
		// empty span fails here.
		if (global::System.Int32.TryParse(name, out var number))
		{
			// As in the string helpers, any parsed integer is cast and reported as success, even
			// one outside the listed members, so "999" yields true.
			result = (TaxiParkingNameSpecifier)number;
			return true;
		}
		// Every failed lookup ends with NONE and false. The out parameter has to be set, and NONE
		// is the value used for failure.
		result = TaxiParkingNameSpecifier.NONE;
		return false;
	}

	/// <summary>
	/// Exact-case span lookup with the same three stages as the other helpers. It differs from the
	/// string version only in using ordinal span comparisons rather than a switch, and in treating
	/// a span from a null string as empty rather than as null.
	/// </summary>
	private static bool TryParseWithCase([NotNullWhen(true)] in ReadOnlySpan<char> name, out TaxiParkingNameSpecifier result, bool allowMatchingMetadataAttribute)
	{
		// With the flag off, "North Parking" fails here even though it is exactly what
		// ToStringFast returns for N_PARKING. Only "N_PARKING" is accepted.
		if (allowMatchingMetadataAttribute)
		{
			var __localValue = name;
			// An empty span yields NONE only in this block. This is the one place where an empty
			// input succeeds in the case-sensitive span path.
			if (__localValue.Equals("", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.NONE; return true; }
			if (__localValue.Equals("Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.PARKING; return true; }
			if (__localValue.Equals("North Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.N_PARKING; return true; }
			if (__localValue.Equals("Northeast Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.NE_PARKING; return true; }
			if (__localValue.Equals("East Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.E_PARKING; return true; }
			if (__localValue.Equals("Southeast Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.SE_PARKING; return true; }
			if (__localValue.Equals("South Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.S_PARKING; return true; }
			if (__localValue.Equals("Southwest Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.SW_PARKING; return true; }
			if (__localValue.Equals("West Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.W_PARKING; return true; }
			if (__localValue.Equals("Northwest Parking", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.NW_PARKING; return true; }
			if (__localValue.Equals("Gate", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE; return true; }
			if (__localValue.Equals("Dock", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.DOCK; return true; }
			// Case-sensitive: "Gate A" yields GATE_A, but "GATE A" fails here, fails the
			// member-name tests (which need "GATE_A"), fails the number parse, and returns false.
			if (__localValue.Equals("Gate A", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_A; return true; }
			if (__localValue.Equals("Gate B", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_B; return true; }
			if (__localValue.Equals("Gate C", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_C; return true; }
			if (__localValue.Equals("Gate D", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_D; return true; }
			if (__localValue.Equals("Gate E", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_E; return true; }
			if (__localValue.Equals("Gate F", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_F; return true; }
			if (__localValue.Equals("Gate G", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_G; return true; }
			if (__localValue.Equals("Gate H", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_H; return true; }
			if (__localValue.Equals("Gate I", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_I; return true; }
			if (__localValue.Equals("Gate J", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_J; return true; }
			if (__localValue.Equals("Gate K", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_K; return true; }
			if (__localValue.Equals("Gate L", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_L; return true; }
			if (__localValue.Equals("Gate M", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_M; return true; }
			if (__localValue.Equals("Gate N", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_N; return true; }
			if (__localValue.Equals("Gate O", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_O; return true; }
			if (__localValue.Equals("Gate P", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_P; return true; }
			if (__localValue.Equals("Gate Q", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_Q; return true; }
			if (__localValue.Equals("Gate R", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_R; return true; }
			if (__localValue.Equals("Gate S", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_S; return true; }
			if (__localValue.Equals("Gate T", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_T; return true; }
			if (__localValue.Equals("Gate U", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_U; return true; }
			if (__localValue.Equals("Gate V", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_V; return true; }
			if (__localValue.Equals("Gate W", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_W; return true; }
			if (__localValue.Equals("Gate X", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_X; return true; }
			if (__localValue.Equals("Gate Y", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_Y; return true; }
			if (__localValue.Equals("Gate Z", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_Z; return true; }
		}
		// Member-name tests run whether or not the display block ran, so with the flag on both
		// "Gate B" and "GATE_B" yield GATE_B.
		var __localValue2 = name;
		// Ordinal comparison means only upper-case "NONE" matches. "None" continues through every
		// remaining test and the numeric parse, then fails.
		if (__localValue2.Equals("NONE", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.NONE; return true; }
		if (__localValue2.Equals("PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.PARKING; return true; }
		if (__localValue2.Equals("N_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.N_PARKING; return true; }
		if (__localValue2.Equals("NE_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.NE_PARKING; return true; }
		if (__localValue2.Equals("E_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.E_PARKING; return true; }
		if (__localValue2.Equals("SE_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.SE_PARKING; return true; }
		if (__localValue2.Equals("S_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.S_PARKING; return true; }
		if (__localValue2.Equals("SW_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.SW_PARKING; return true; }
		if (__localValue2.Equals("W_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.W_PARKING; return true; }
		if (__localValue2.Equals("NW_PARKING", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.NW_PARKING; return true; }
		// "GATE" matches only itself. It does not match "GATE_A" because lengths differ, so
		// testing it before the lettered gates is safe.
		if (__localValue2.Equals("GATE", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE; return true; }
		if (__localValue2.Equals("DOCK", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.DOCK; return true; }
		if (__localValue2.Equals("GATE_A", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_A; return true; }
		if (__localValue2.Equals("GATE_B", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_B; return true; }
		if (__localValue2.Equals("GATE_C", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_C; return true; }
		if (__localValue2.Equals("GATE_D", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_D; return true; }
		if (__localValue2.Equals("GATE_E", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_E; return true; }
		if (__localValue2.Equals("GATE_F", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_F; return true; }
		if (__localValue2.Equals("GATE_G", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_G; return true; }
		if (__localValue2.Equals("GATE_H", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_H; return true; }
		if (__localValue2.Equals("GATE_I", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_I; return true; }
		if (__localValue2.Equals("GATE_J", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_J; return true; }
		if (__localValue2.Equals("GATE_K", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_K; return true; }
		if (__localValue2.Equals("GATE_L", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_L; return true; }
		if (__localValue2.Equals("GATE_M", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_M; return true; }
		if (__localValue2.Equals("GATE_N", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_N; return true; }
		if (__localValue2.Equals("GATE_O", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_O; return true; }
		if (__localValue2.Equals("GATE_P", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_P; return true; }
		if (__localValue2.Equals("GATE_Q", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_Q; return true; }
		if (__localValue2.Equals("GATE_R", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_R; return true; }
		if (__localValue2.Equals("GATE_S", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_S; return true; }
		if (__localValue2.Equals("GATE_T", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_T; return true; }
		if (__localValue2.Equals("GATE_U", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_U; return true; }
		if (__localValue2.Equals("GATE_V", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_V; return true; }
		if (__localValue2.Equals("GATE_W", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_W; return true; }
		if (__localValue2.Equals("GATE_X", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_X; return true; }
		if (__localValue2.Equals("GATE_Y", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_Y; return true; }
		// Last name test in the case-sensitive span path. Unmatched input goes on to the numeric
		// attempt.
		if (__localValue2.Equals("GATE_Z", global::System.StringComparison.Ordinal)) { result = TaxiParkingNameSpecifier.GATE_Z; return true; }
		// Same Int32 rules as elsewhere in this class. For example "42" succeeds with the enum
		// value 42, whether or not 42 belongs to a listed member, and "4 2" fails because of the
		// inner space.
		if (global::System.Int32.TryParse(name, out var number))
		{
			result = (TaxiParkingNameSpecifier)number;
			return true;
		}
		// Failure exit shared by every unmatched span: result is NONE and the method returns
		// false, so Parse then throws through ThrowValueNotFound with the span's text in the
		// message.
		result = TaxiParkingNameSpecifier.NONE;
		return false;
	}

	/// <summary>
	/// Returns an array of the defined <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" /> values.
	/// </summary>
	/// <returns>
	/// An array of the defined <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" /> values.
	/// </returns>
	public static TaxiParkingNameSpecifier[] GetValues() => new TaxiParkingNameSpecifier[] { TaxiParkingNameSpecifier.NONE, TaxiParkingNameSpecifier.PARKING, TaxiParkingNameSpecifier.N_PARKING, TaxiParkingNameSpecifier.NE_PARKING, TaxiParkingNameSpecifier.E_PARKING, TaxiParkingNameSpecifier.SE_PARKING, TaxiParkingNameSpecifier.S_PARKING, TaxiParkingNameSpecifier.SW_PARKING, TaxiParkingNameSpecifier.W_PARKING, TaxiParkingNameSpecifier.NW_PARKING, TaxiParkingNameSpecifier.GATE, TaxiParkingNameSpecifier.DOCK, TaxiParkingNameSpecifier.GATE_A, TaxiParkingNameSpecifier.GATE_B, TaxiParkingNameSpecifier.GATE_C, TaxiParkingNameSpecifier.GATE_D, TaxiParkingNameSpecifier.GATE_E, TaxiParkingNameSpecifier.GATE_F, TaxiParkingNameSpecifier.GATE_G, TaxiParkingNameSpecifier.GATE_H, TaxiParkingNameSpecifier.GATE_I, TaxiParkingNameSpecifier.GATE_J, TaxiParkingNameSpecifier.GATE_K, TaxiParkingNameSpecifier.GATE_L, TaxiParkingNameSpecifier.GATE_M, TaxiParkingNameSpecifier.GATE_N, TaxiParkingNameSpecifier.GATE_O, TaxiParkingNameSpecifier.GATE_P, TaxiParkingNameSpecifier.GATE_Q, TaxiParkingNameSpecifier.GATE_R, TaxiParkingNameSpecifier.GATE_S, TaxiParkingNameSpecifier.GATE_T, TaxiParkingNameSpecifier.GATE_U, TaxiParkingNameSpecifier.GATE_V, TaxiParkingNameSpecifier.GATE_W, TaxiParkingNameSpecifier.GATE_X, TaxiParkingNameSpecifier.GATE_Y, TaxiParkingNameSpecifier.GATE_Z };

	/// <summary>
	/// Returns a string array of the names of the defined <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// </summary>
	/// <returns>
	/// An array of the names of the defined <see cref="global::BRILEVIO.Scenery.Scenery.BglReader.Records.AirportParkingSpot.TaxiParkingNameSpecifier" />.
	/// </returns>
	public static string[] GetNames() => new string[] { "NONE", "PARKING", "N_PARKING", "NE_PARKING", "E_PARKING", "SE_PARKING", "S_PARKING", "SW_PARKING", "W_PARKING", "NW_PARKING", "GATE", "DOCK", "GATE_A", "GATE_B", "GATE_C", "GATE_D", "GATE_E", "GATE_F", "GATE_G", "GATE_H", "GATE_I", "GATE_J", "GATE_K", "GATE_L", "GATE_M", "GATE_N", "GATE_O", "GATE_P", "GATE_Q", "GATE_R", "GATE_S", "GATE_T", "GATE_U", "GATE_V", "GATE_W", "GATE_X", "GATE_Y", "GATE_Z" };
}
