/*
 * Fails on the first PIREP field that is marked required and whose value is null or empty, and
 * puts its name in the message, for example "Field Cargo is required". Optional fields are never
 * checked.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Acars.Models.Client;

namespace Acars.Client.Windows.ViewModels.Controls.Validators;

public class ValidateFields : ValidationAttribute
{
	protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
	{
		if (value is null)
		{
			return new ValidationResult("Unknown value");
		}

		var fields = (Collection<PirepField>)value;
		foreach (var pirepField in fields)
		{
			if (pirepField.Required && string.IsNullOrEmpty(pirepField.Value))
			{
				return new ValidationResult("Field " + pirepField.Name + " is required");
			}
		}

		return ValidationResult.Success;
	}
}
