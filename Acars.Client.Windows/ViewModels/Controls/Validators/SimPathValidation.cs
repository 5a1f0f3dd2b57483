/*
 * Validation attribute for a simulator path setting on SettingsViewModel. It reads the selected
 * simulator from the model being validated. The value is checked only when that simulator equals
 * the one passed to the attribute and IsFlightSimulator() is false for it. For X-Plane a Custom
 * Scenery folder must exist under the path; for the other listed simulators a runways.xml file
 * must exist in it.
 */
using System.ComponentModel.DataAnnotations;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimClient.Extensions;
using Nuke.Common.IO;

namespace Acars.Client.Windows.ViewModels.Controls.Validators;

public sealed class SimPathValidation : ValidationAttribute
{
	private readonly SimType _simType;

	public SimPathValidation(SimType simType)
	{
		_simType = simType;
	}

	protected override ValidationResult
		IsValid(object? value, ValidationContext validationContext)
	{
		// The cast is direct, so the attribute only works on properties of SettingsViewModel; any
		// other instance throws InvalidCastException.
		var model = (SettingsViewModel)validationContext.ObjectInstance;
		var simType = model.SimType;

		if (simType == SimType.None || simType != _simType || simType.IsFlightSimulator())
		{
			return ValidationResult.Success;
		}

		var pathValue = Convert.ToString(value);

		return simType switch
		{
			SimType.XPlane => ValidateXPlanePath(pathValue),
			SimType.MsFs2020 => ValidateRunwaysXml(pathValue),
			SimType.MsFs2024 => ValidateRunwaysXml(pathValue),
			SimType.Fs9 => ValidateRunwaysXml(pathValue),
			SimType.Fsx => ValidateRunwaysXml(pathValue),
			SimType.Prepar3d => ValidateRunwaysXml(pathValue),
			_ => new ValidationResult("The current value is smaller than the other one")
		};
	}

	private ValidationResult? ValidateXPlanePath(string? path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return new ValidationResult("Path is empty");
		}

		// AbsolutePath's / operator joins the segment, for example D:\XP becomes D:\XP\Custom
		// Scenery.
		if (!((AbsolutePath)path / "Custom Scenery").DirectoryExists())
		{
			return new ValidationResult("X-Plane scenery path is not valid");
		}

		return ValidationResult.Success;
	}

	private ValidationResult? ValidateRunwaysXml(string? path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return new ValidationResult("Path is empty");
		}

		if (!((AbsolutePath)path / "runways.xml").FileExists())
		{
			return new ValidationResult("Runways.xml file is missing, please run MakeRwys");
		}

		return ValidationResult.Success;
	}
}
