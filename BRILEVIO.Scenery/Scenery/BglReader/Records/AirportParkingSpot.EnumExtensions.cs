#pragma warning disable 1591
#nullable enable

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    using TaxiParkingTypeSpecifier = AirportParkingSpot.TaxiParkingTypeSpecifier;

    /// <summary>
    /// Extension methods for <see cref="TaxiParkingTypeSpecifier"/>.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("NetEscapades.EnumGenerators", "1.0.0-beta09")]
    public static class TaxiParkingTypeSpecifierExtensions
    {
        /// <summary>
        /// The number of defined members in the enum
        /// </summary>
        public const int Length = 16;
    
        /// <summary>
        /// Returns the string representation of the <see cref="TaxiParkingTypeSpecifier"/> value.
        /// </summary>
        /// <param name="value">The value to get the string representation for.</param>
        /// <returns>The string representation of the value.</returns>
        public static string ToStringFast(this TaxiParkingTypeSpecifier value)
            => value switch
            {
                TaxiParkingTypeSpecifier.NONE => nameof(TaxiParkingTypeSpecifier.NONE),
                TaxiParkingTypeSpecifier.RAMP_GA => nameof(TaxiParkingTypeSpecifier.RAMP_GA),
                TaxiParkingTypeSpecifier.RAMP_GA_SMALL => nameof(TaxiParkingTypeSpecifier.RAMP_GA_SMALL),
                TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM => nameof(TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM),
                TaxiParkingTypeSpecifier.RAMP_GA_LARGE => nameof(TaxiParkingTypeSpecifier.RAMP_GA_LARGE),
                TaxiParkingTypeSpecifier.RAMP_CARGO => nameof(TaxiParkingTypeSpecifier.RAMP_CARGO),
                TaxiParkingTypeSpecifier.RAMP_MIL_CARGO => nameof(TaxiParkingTypeSpecifier.RAMP_MIL_CARGO),
                TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT => nameof(TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT),
                TaxiParkingTypeSpecifier.GATE_SMALL => nameof(TaxiParkingTypeSpecifier.GATE_SMALL),
                TaxiParkingTypeSpecifier.GATE_MEDIUM => nameof(TaxiParkingTypeSpecifier.GATE_MEDIUM),
                TaxiParkingTypeSpecifier.GATE_HEAVY => nameof(TaxiParkingTypeSpecifier.GATE_HEAVY),
                TaxiParkingTypeSpecifier.DOCK_GA => nameof(TaxiParkingTypeSpecifier.DOCK_GA),
                TaxiParkingTypeSpecifier.FUEL => nameof(TaxiParkingTypeSpecifier.FUEL),
                TaxiParkingTypeSpecifier.VEHICLE => nameof(TaxiParkingTypeSpecifier.VEHICLE),
                TaxiParkingTypeSpecifier.RAMP_GA_EXTRA => nameof(TaxiParkingTypeSpecifier.RAMP_GA_EXTRA),
                TaxiParkingTypeSpecifier.GATE_EXTRA => nameof(TaxiParkingTypeSpecifier.GATE_EXTRA),
                _ => value.ToString(),
            };

        /// <summary>
        /// Determines whether the specified value is defined in the enum.
        ///
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns><c>true</c> if the specified value is defined in the enum; otherwise, <c>false</c>.</returns>
        public static bool IsDefined(TaxiParkingTypeSpecifier value)
            => value switch
            {
                TaxiParkingTypeSpecifier.NONE => true,
                TaxiParkingTypeSpecifier.RAMP_GA => true,
                TaxiParkingTypeSpecifier.RAMP_GA_SMALL => true,
                TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM => true,
                TaxiParkingTypeSpecifier.RAMP_GA_LARGE => true,
                TaxiParkingTypeSpecifier.RAMP_CARGO => true,
                TaxiParkingTypeSpecifier.RAMP_MIL_CARGO => true,
                TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT => true,
                TaxiParkingTypeSpecifier.GATE_SMALL => true,
                TaxiParkingTypeSpecifier.GATE_MEDIUM => true,
                TaxiParkingTypeSpecifier.GATE_HEAVY => true,
                TaxiParkingTypeSpecifier.DOCK_GA => true,
                TaxiParkingTypeSpecifier.FUEL => true,
                TaxiParkingTypeSpecifier.VEHICLE => true,
                TaxiParkingTypeSpecifier.RAMP_GA_EXTRA => true,
                TaxiParkingTypeSpecifier.GATE_EXTRA => true,
                _ => false,
            };
        /// <summary>
        /// Determines whether the specified name is defined in the enum.
        ///
        /// Names will only match defined names with the exact same casing.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns><c>true</c> if the name is defined in the enum; otherwise, <c>false</c>.</returns>
        public static bool IsDefined(string name) => IsDefined(name, allowMatchingMetadataAttribute: false);
        /// <summary>
        /// Determines whether the specified name is defined in the enum.
        ///
        /// Names will only match defined names with the exact same casing.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <param name="allowMatchingMetadataAttribute">
        /// Not used; names from <c>[Display]</c> or <c>[Description]</c> attributes are never matched.
        /// </param>
        /// <returns><c>true</c> if the name is defined in the enum; otherwise, <c>false</c>.</returns>
        public static bool IsDefined(string name, bool allowMatchingMetadataAttribute) => name switch
                {
                    "NONE" => true,
                    "RAMP_GA" => true,
                    "RAMP_GA_SMALL" => true,
                    "RAMP_GA_MEDIUM" => true,
                    "RAMP_GA_LARGE" => true,
                    "RAMP_CARGO" => true,
                    "RAMP_MIL_CARGO" => true,
                    "RAMP_MIL_COMBAT" => true,
                    "GATE_SMALL" => true,
                    "GATE_MEDIUM" => true,
                    "GATE_HEAVY" => true,
                    "DOCK_GA" => true,
                    "FUEL" => true,
                    "VEHICLE" => true,
                    "RAMP_GA_EXTRA" => true,
                    "GATE_EXTRA" => true,
            _ => false,
        };
        /// <summary>
        /// Determines whether the specified name is defined in the enum.
        ///
        /// Names will only match defined names with the exact same casing.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns><c>true</c> if the name is defined in the enum; otherwise, <c>false</c>.</returns>
        public static bool IsDefined(scoped in global::System.ReadOnlySpan<char> name) => IsDefined(name, allowMatchingMetadataAttribute: false);
        /// <summary>
        /// Determines whether the specified name is defined in the enum.
        ///
        /// Names will only match defined names with the exact same casing.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <param name="allowMatchingMetadataAttribute">
        /// Not used; names from <c>[Display]</c> or <c>[Description]</c> attributes are never matched.
        /// </param>
        /// <returns><c>true</c> if the name is defined in the enum; otherwise, <c>false</c>.</returns>
        public static bool IsDefined(scoped in global::System.ReadOnlySpan<char> name, bool allowMatchingMetadataAttribute)
        {
            var nameSpan = name;
            return nameSpan.Equals("NONE".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_GA".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_GA_SMALL".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_GA_MEDIUM".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_GA_LARGE".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_CARGO".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_MIL_CARGO".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_MIL_COMBAT".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("GATE_SMALL".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("GATE_MEDIUM".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("GATE_HEAVY".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("DOCK_GA".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("FUEL".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("VEHICLE".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("RAMP_GA_EXTRA".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : nameSpan.Equals("GATE_EXTRA".AsSpan(), global::System.StringComparison.Ordinal) ? true
                : false;
        }

        /// <summary>
        /// Retrieves an array of the values of the constants in a specified enum type.
        /// </summary>
        public static TaxiParkingTypeSpecifier[] GetValues()
            => new TaxiParkingTypeSpecifier[]
            {
                TaxiParkingTypeSpecifier.NONE,
                TaxiParkingTypeSpecifier.RAMP_GA,
                TaxiParkingTypeSpecifier.RAMP_GA_SMALL,
                TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM,
                TaxiParkingTypeSpecifier.RAMP_GA_LARGE,
                TaxiParkingTypeSpecifier.RAMP_CARGO,
                TaxiParkingTypeSpecifier.RAMP_MIL_CARGO,
                TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT,
                TaxiParkingTypeSpecifier.GATE_SMALL,
                TaxiParkingTypeSpecifier.GATE_MEDIUM,
                TaxiParkingTypeSpecifier.GATE_HEAVY,
                TaxiParkingTypeSpecifier.DOCK_GA,
                TaxiParkingTypeSpecifier.FUEL,
                TaxiParkingTypeSpecifier.VEHICLE,
                TaxiParkingTypeSpecifier.RAMP_GA_EXTRA,
                TaxiParkingTypeSpecifier.GATE_EXTRA,
            };
    
        /// <summary>
        /// Retrieves an array of the names of the constants in a specified enum type.
        /// </summary>
        public static string?[] GetNames()
            => new string?[]
            {
                nameof(TaxiParkingTypeSpecifier.NONE),
                nameof(TaxiParkingTypeSpecifier.RAMP_GA),
                nameof(TaxiParkingTypeSpecifier.RAMP_GA_SMALL),
                nameof(TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM),
                nameof(TaxiParkingTypeSpecifier.RAMP_GA_LARGE),
                nameof(TaxiParkingTypeSpecifier.RAMP_CARGO),
                nameof(TaxiParkingTypeSpecifier.RAMP_MIL_CARGO),
                nameof(TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT),
                nameof(TaxiParkingTypeSpecifier.GATE_SMALL),
                nameof(TaxiParkingTypeSpecifier.GATE_MEDIUM),
                nameof(TaxiParkingTypeSpecifier.GATE_HEAVY),
                nameof(TaxiParkingTypeSpecifier.DOCK_GA),
                nameof(TaxiParkingTypeSpecifier.FUEL),
                nameof(TaxiParkingTypeSpecifier.VEHICLE),
                nameof(TaxiParkingTypeSpecifier.RAMP_GA_EXTRA),
                nameof(TaxiParkingTypeSpecifier.GATE_EXTRA),
            };
    
        /// <summary>
        /// Parses the string name to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <returns>The corresponding enum value.</returns>
        /// <exception cref="global::System.ArgumentException">Thrown when the string is null or an invalid value.</exception>
        public static TaxiParkingTypeSpecifier Parse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] string? name)
            => !TryParse(name, out TaxiParkingTypeSpecifier result, ignoreCase: false, allowMatchingMetadataAttribute: false) ? ThrowValueNotFound(name) : result;
        /// <summary>
        /// Parses the string name to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="ignoreCase">If set to <c>true</c> the comparison ignores the case, otherwise an exact case match is performed.</param>
        /// <returns>The corresponding enum value.</returns>
        /// <exception cref="global::System.ArgumentException">Thrown when the string is null or an invalid value.</exception>
        public static TaxiParkingTypeSpecifier Parse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] string? name, bool ignoreCase)
            => !TryParse(name, out TaxiParkingTypeSpecifier result, ignoreCase, allowMatchingMetadataAttribute: false) ? ThrowValueNotFound(name) : result;
        /// <summary>
        /// Parses the string name to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="ignoreCase">If set to <c>true</c> the comparison ignores the case, otherwise an exact case match is performed.</param>
        /// <param name="allowMatchingMetadataAttribute">
        /// Not used; names from <c>[Display]</c> or <c>[Description]</c> attributes are never matched.
        /// </param>
        /// <returns>The corresponding enum value.</returns>
        /// <exception cref="global::System.ArgumentException">Thrown when the string is null or an invalid value.</exception>
        public static TaxiParkingTypeSpecifier Parse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] string? name, bool ignoreCase, bool allowMatchingMetadataAttribute)
            => !TryParse(name, out TaxiParkingTypeSpecifier result, ignoreCase, allowMatchingMetadataAttribute) ? ThrowValueNotFound(name) : result;
    
        [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
        private static TaxiParkingTypeSpecifier ThrowValueNotFound(string? name) => throw new global::System.ArgumentException($"Requested value '{name}' was not found.");
    
        /// <summary>
        /// Parses the string name to attempt to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="value">The corresponding enum value.</param>
        /// <returns><c>true</c> if the string has a matching <see cref="TaxiParkingTypeSpecifier"/> value; <c>false</c> otherwise.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] string? name, out TaxiParkingTypeSpecifier value)
            => TryParse(name, out value, ignoreCase: false, allowMatchingMetadataAttribute: false);
        /// <summary>
        /// Parses the string name to attempt to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="value">The corresponding enum value.</param>
        /// <param name="ignoreCase">
        /// If set to <c>true</c> the comparison ignores the case, otherwise an exact case match
        /// is performed.
        /// </param>
        /// <returns><c>true</c> if the string has a matching <see cref="TaxiParkingTypeSpecifier"/> value; <c>false</c> otherwise.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] string? name, out TaxiParkingTypeSpecifier value, bool ignoreCase)
            => TryParse(name, out value, ignoreCase, allowMatchingMetadataAttribute: false);
        /// <summary>
        /// Parses the string name to attempt to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="value">The corresponding enum value.</param>
        /// <param name="ignoreCase">
        /// If set to <c>true</c> the comparison ignores the case, otherwise an exact case match
        /// is performed.
        /// </param>
        /// <param name="allowMatchingMetadataAttribute">
        /// Not used; names from <c>[Display]</c> or <c>[Description]</c> attributes are never matched.
        /// </param>
        /// <returns><c>true</c> if the string has a matching <see cref="TaxiParkingTypeSpecifier"/> value; <c>false</c> otherwise.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] string? name, out TaxiParkingTypeSpecifier value, bool ignoreCase, bool allowMatchingMetadataAttribute)
        {
            if (ignoreCase)
            {
                return TryParseIgnoreCase(name, out value, allowMatchingMetadataAttribute);
              }
    
            return TryParseWithCase(name, out value, allowMatchingMetadataAttribute);
        }
    
        private static bool TryParseIgnoreCase([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] in string? name, out TaxiParkingTypeSpecifier value, bool allowMatchingMetadataAttribute)
        {
            switch (name)
            {
                case { } s when s.Equals("NONE", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.NONE;
                    return true;
                case { } s when s.Equals("RAMP_GA", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_GA;
                    return true;
                case { } s when s.Equals("RAMP_GA_SMALL", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_GA_SMALL;
                    return true;
                case { } s when s.Equals("RAMP_GA_MEDIUM", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM;
                    return true;
                case { } s when s.Equals("RAMP_GA_LARGE", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_GA_LARGE;
                    return true;
                case { } s when s.Equals("RAMP_CARGO", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_CARGO;
                    return true;
                case { } s when s.Equals("RAMP_MIL_CARGO", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_MIL_CARGO;
                    return true;
                case { } s when s.Equals("RAMP_MIL_COMBAT", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT;
                    return true;
                case { } s when s.Equals("GATE_SMALL", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.GATE_SMALL;
                    return true;
                case { } s when s.Equals("GATE_MEDIUM", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.GATE_MEDIUM;
                    return true;
                case { } s when s.Equals("GATE_HEAVY", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.GATE_HEAVY;
                    return true;
                case { } s when s.Equals("DOCK_GA", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.DOCK_GA;
                    return true;
                case { } s when s.Equals("FUEL", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.FUEL;
                    return true;
                case { } s when s.Equals("VEHICLE", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.VEHICLE;
                    return true;
                case { } s when s.Equals("RAMP_GA_EXTRA", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.RAMP_GA_EXTRA;
                    return true;
                case { } s when s.Equals("GATE_EXTRA", global::System.StringComparison.OrdinalIgnoreCase):
                    value = TaxiParkingTypeSpecifier.GATE_EXTRA;
                    return true;
                case { } s when global::System.Int32.TryParse(name, out var integerValue):
                    value = (TaxiParkingTypeSpecifier)integerValue;
                    return true;
                default:
                    value = TaxiParkingTypeSpecifier.NONE;
                    return false;
            }
        }

        private static bool TryParseWithCase([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] in string? name, out TaxiParkingTypeSpecifier value, bool allowMatchingMetadataAttribute)
        {
            switch (name)
            {
                case "NONE":
                    value = TaxiParkingTypeSpecifier.NONE;
                    return true;
                case "RAMP_GA":
                    value = TaxiParkingTypeSpecifier.RAMP_GA;
                    return true;
                case "RAMP_GA_SMALL":
                    value = TaxiParkingTypeSpecifier.RAMP_GA_SMALL;
                    return true;
                case "RAMP_GA_MEDIUM":
                    value = TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM;
                    return true;
                case "RAMP_GA_LARGE":
                    value = TaxiParkingTypeSpecifier.RAMP_GA_LARGE;
                    return true;
                case "RAMP_CARGO":
                    value = TaxiParkingTypeSpecifier.RAMP_CARGO;
                    return true;
                case "RAMP_MIL_CARGO":
                    value = TaxiParkingTypeSpecifier.RAMP_MIL_CARGO;
                    return true;
                case "RAMP_MIL_COMBAT":
                    value = TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT;
                    return true;
                case "GATE_SMALL":
                    value = TaxiParkingTypeSpecifier.GATE_SMALL;
                    return true;
                case "GATE_MEDIUM":
                    value = TaxiParkingTypeSpecifier.GATE_MEDIUM;
                    return true;
                case "GATE_HEAVY":
                    value = TaxiParkingTypeSpecifier.GATE_HEAVY;
                    return true;
                case "DOCK_GA":
                    value = TaxiParkingTypeSpecifier.DOCK_GA;
                    return true;
                case "FUEL":
                    value = TaxiParkingTypeSpecifier.FUEL;
                    return true;
                case "VEHICLE":
                    value = TaxiParkingTypeSpecifier.VEHICLE;
                    return true;
                case "RAMP_GA_EXTRA":
                    value = TaxiParkingTypeSpecifier.RAMP_GA_EXTRA;
                    return true;
                case "GATE_EXTRA":
                    value = TaxiParkingTypeSpecifier.GATE_EXTRA;
                    return true;
                case { } s when global::System.Int32.TryParse(name, out var integerValue):
                    value = (TaxiParkingTypeSpecifier)integerValue;
                    return true;
                default:
                    value = TaxiParkingTypeSpecifier.NONE;
                    return false;
            }
        }
        /// <summary>
        /// Parses the string name to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <returns>The corresponding enum value.</returns>
        /// <exception cref="global::System.ArgumentException">Thrown when the string is null or an invalid value.</exception>
        public static TaxiParkingTypeSpecifier Parse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name)
            => !TryParse(name, out TaxiParkingTypeSpecifier result, ignoreCase: false, allowMatchingMetadataAttribute: false) ? ThrowValueNotFound(name.ToString()) : result;
        /// <summary>
        /// Parses the string name to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="ignoreCase">If set to <c>true</c> the comparison ignores the case, otherwise an exact case match is performed.</param>
        /// <returns>The corresponding enum value.</returns>
        /// <exception cref="global::System.ArgumentException">Thrown when the string is null or an invalid value.</exception>
        public static TaxiParkingTypeSpecifier Parse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name, bool ignoreCase)
            => !TryParse(name, out TaxiParkingTypeSpecifier result, ignoreCase, allowMatchingMetadataAttribute: false) ? ThrowValueNotFound(name.ToString()) : result;
        /// <summary>
        /// Parses the string name to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="ignoreCase">If set to <c>true</c> the comparison ignores the case, otherwise an exact case match is performed.</param>
        /// <param name="allowMatchingMetadataAttribute">
        /// Not used; names from <c>[Display]</c> or <c>[Description]</c> attributes are never matched.
        /// </param>
        /// <returns>The corresponding enum value.</returns>
        /// <exception cref="global::System.ArgumentException">Thrown when the string is null or an invalid value.</exception>
        public static TaxiParkingTypeSpecifier Parse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name, bool ignoreCase, bool allowMatchingMetadataAttribute)
            => !TryParse(name, out TaxiParkingTypeSpecifier result, ignoreCase, allowMatchingMetadataAttribute) ? ThrowValueNotFound(name.ToString()) : result;
    
        /// <summary>
        /// Parses the string name to attempt to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="value">The corresponding enum value.</param>
        /// <returns><c>true</c> if the string has a matching <see cref="TaxiParkingTypeSpecifier"/> value; <c>false</c> otherwise.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name, out TaxiParkingTypeSpecifier value)
            => TryParse(name, out value, ignoreCase: false, allowMatchingMetadataAttribute: false);
        /// <summary>
        /// Parses the string name to attempt to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="value">The corresponding enum value.</param>
        /// <param name="ignoreCase">
        /// If set to <c>true</c> the comparison ignores the case, otherwise an exact case match
        /// is performed.
        /// </param>
        /// <returns><c>true</c> if the string has a matching <see cref="TaxiParkingTypeSpecifier"/> value; <c>false</c> otherwise.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name, out TaxiParkingTypeSpecifier value, bool ignoreCase)
            => TryParse(name, out value, ignoreCase, allowMatchingMetadataAttribute: false);
        /// <summary>
        /// Parses the string name to attempt to get the corresponding enum value.
        /// </summary>
        /// <param name="name">The name of the enum value.</param>
        /// <param name="result">The corresponding enum value.</param>
        /// <param name="ignoreCase">
        /// If set to <c>true</c> the comparison ignores the case, otherwise an exact case match
        /// is performed.
        /// </param>
        /// <param name="allowMatchingMetadataAttribute">
        /// Not used; names from <c>[Display]</c> or <c>[Description]</c> attributes are never matched.
        /// </param>
        /// <returns><c>true</c> if the string has a matching <see cref="TaxiParkingTypeSpecifier"/> value; <c>false</c> otherwise.</returns>
        public static bool TryParse([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name, out TaxiParkingTypeSpecifier result, bool ignoreCase, bool allowMatchingMetadataAttribute)
        {
            if (ignoreCase)
            {
                return TryParseIgnoreCase(name, out result, allowMatchingMetadataAttribute);
              }
    
            return TryParseWithCase(name, out result, allowMatchingMetadataAttribute);
        }
    
        private static bool TryParseIgnoreCase([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name, out TaxiParkingTypeSpecifier value, bool allowMatchingMetadataAttribute)
        {
            var nameSpan = name;
            if (nameSpan.Equals("NONE".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.NONE;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_SMALL".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_SMALL;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_MEDIUM".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_LARGE".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_LARGE;
                return true;
            }
            if (nameSpan.Equals("RAMP_CARGO".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_CARGO;
                return true;
            }
            if (nameSpan.Equals("RAMP_MIL_CARGO".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_MIL_CARGO;
                return true;
            }
            if (nameSpan.Equals("RAMP_MIL_COMBAT".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT;
                return true;
            }
            if (nameSpan.Equals("GATE_SMALL".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.GATE_SMALL;
                return true;
            }
            if (nameSpan.Equals("GATE_MEDIUM".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.GATE_MEDIUM;
                return true;
            }
            if (nameSpan.Equals("GATE_HEAVY".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.GATE_HEAVY;
                return true;
            }
            if (nameSpan.Equals("DOCK_GA".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.DOCK_GA;
                return true;
            }
            if (nameSpan.Equals("FUEL".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.FUEL;
                return true;
            }
            if (nameSpan.Equals("VEHICLE".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.VEHICLE;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_EXTRA".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_EXTRA;
                return true;
            }
            if (nameSpan.Equals("GATE_EXTRA".AsSpan(), global::System.StringComparison.OrdinalIgnoreCase))
            {
                value = TaxiParkingTypeSpecifier.GATE_EXTRA;
                return true;
            }
            if (global::System.Int32.TryParse(name, out var integerValue))
            {
                value = (TaxiParkingTypeSpecifier)integerValue;
                return true;
            }
            value = TaxiParkingTypeSpecifier.NONE;
            return false;
        }

        private static bool TryParseWithCase([global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] scoped in global::System.ReadOnlySpan<char> name, out TaxiParkingTypeSpecifier value, bool allowMatchingMetadataAttribute)
        {
            var nameSpan = name;
            if (nameSpan.Equals("NONE".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.NONE;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_SMALL".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_SMALL;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_MEDIUM".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_MEDIUM;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_LARGE".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_LARGE;
                return true;
            }
            if (nameSpan.Equals("RAMP_CARGO".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_CARGO;
                return true;
            }
            if (nameSpan.Equals("RAMP_MIL_CARGO".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_MIL_CARGO;
                return true;
            }
            if (nameSpan.Equals("RAMP_MIL_COMBAT".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_MIL_COMBAT;
                return true;
            }
            if (nameSpan.Equals("GATE_SMALL".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.GATE_SMALL;
                return true;
            }
            if (nameSpan.Equals("GATE_MEDIUM".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.GATE_MEDIUM;
                return true;
            }
            if (nameSpan.Equals("GATE_HEAVY".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.GATE_HEAVY;
                return true;
            }
            if (nameSpan.Equals("DOCK_GA".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.DOCK_GA;
                return true;
            }
            if (nameSpan.Equals("FUEL".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.FUEL;
                return true;
            }
            if (nameSpan.Equals("VEHICLE".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.VEHICLE;
                return true;
            }
            if (nameSpan.Equals("RAMP_GA_EXTRA".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.RAMP_GA_EXTRA;
                return true;
            }
            if (nameSpan.Equals("GATE_EXTRA".AsSpan(), global::System.StringComparison.Ordinal))
            {
                value = TaxiParkingTypeSpecifier.GATE_EXTRA;
                return true;
            }
            if (global::System.Int32.TryParse(name, out var integerValue))
            {
                value = (TaxiParkingTypeSpecifier)integerValue;
                return true;
            }
            value = TaxiParkingTypeSpecifier.NONE;
            return false;
        }
    }
}
