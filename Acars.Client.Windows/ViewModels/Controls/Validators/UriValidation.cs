/*
 * Accepts a value only when its string form parses as an absolute URI. A null or empty value
 * fails, and so does a relative one such as phpvms/.
 */
using System.ComponentModel.DataAnnotations;

namespace Acars.Client.Windows.ViewModels.Controls.Validators;

public sealed class UriValidation : ValidationAttribute
{
	protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
	{
		var url = Convert.ToString(value);
		if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out _))
		{
			return new ValidationResult("A URL to your phpVMS install is required");
		}

		return ValidationResult.Success;
	}
}
