/*
 * Requires an airport code to be entered. A null value, or one whose string form is empty, fails
 * with the same message, and any other text passes with no further check.
 */
using System.ComponentModel.DataAnnotations;
using Acars.Services.Interfaces;
using BRILEVIO.Utilities;

namespace Acars.Client.Windows.ViewModels.Controls.Validators;

public sealed class ValidateAirport : ValidationAttribute
{
	private IAirportService? _airportSvc;

	protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
	{
		_airportSvc ??= ContainerLocator.Get<IAirportService>();

		if (value is null)
		{
			return new ValidationResult("An ICAO must be entered");
		}

		if (string.IsNullOrEmpty(Convert.ToString(value)))
		{
			return new ValidationResult("An ICAO must be entered");
		}

		return ValidationResult.Success;
	}
}
