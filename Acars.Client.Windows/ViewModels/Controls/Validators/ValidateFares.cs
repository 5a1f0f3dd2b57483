/*
 * Checks a collection of fares, where int.MinValue marks a fare that was left blank.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Acars.Models.Client;

namespace Acars.Client.Windows.ViewModels.Controls.Validators;

public class ValidateFares : ValidationAttribute
{
	protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
	{
		if (value is null)
		{
			return new ValidationResult("Unknown value");
		}

		var fares = (Collection<Fare>)value;

		foreach (var fare in fares)
		{
			// A blank fare is skipped when the airline does not require fare entry and fails the
			// whole check when it does. Any entered value below zero fails, for example -5, while
			// 0 passes.
			if (!AppConfig.Instance.AirlineConfig.RequireFaresEntry)
			{
				if (fare.Value == int.MinValue)
				{
					continue;
				}
			}
			else if (fare.Value == int.MinValue)
			{
				return new ValidationResult("All fares must be entered");
			}

			if (fare.Value < 0)
			{
				return new ValidationResult("Fare cannot be a negative number");
			}
		}

		return ValidationResult.Success;
	}
}
