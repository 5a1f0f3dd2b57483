#nullable enable

using System.ComponentModel.DataAnnotations;

using Acars.Client.Models;
using Acars.Client.Windows.ViewModels.Bindings;

using CommunityToolkit.Mvvm.ComponentModel;

namespace Acars.Client.Windows.ViewModels.Controls.Forms;

public partial class AcarsForm : Form
{
    public AcarsForm() {
        foreach (var field in FormDefaults) {
            Fields.Add(field);
        }

        foreach (var field in Fields) {
            _ = field.ResetValidation();
        }

        foreach (var field in Fields) {
            _ = field.Validate();
        }
    }

    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _aircraft;
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _airline;
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _arrivalIcao;
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _departureIcao;
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _fares;
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _flightNumber;
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _flightType;
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required]
    private Field? _pirepFields;

    public List<Field> FormDefaults
    {
        get => [
            Aircraft ?? new Field(
                value: null,
                name: "Aircraft",
                displayName: "Aircraft",
                type: FieldType.Text
            ),
            Airline ?? new Field(
                value: null,
                name: "Airline",
                displayName: "Airline",
                type: FieldType.Text
            ),
            ArrivalIcao ?? new Field(
                value: null,
                name: "ArrivalIcao",
                displayName: "Arrival ICAO",
                type: FieldType.Text
            ),
            DepartureIcao ?? new Field(
                value: null,
                name: "DepartureIcao",
                displayName: "Departure ICAO",
                type: FieldType.Text
            ),
            Fares ?? new Field(
                value: null,
                name: "Fares",
                displayName: "Fares",
                type: FieldType.Text
            ),
            FlightNumber ?? new Field(
                value: null,
                name: "FlightNumber",
                displayName: "Flight Number",
                type: FieldType.Text
            ),
            FlightType ?? new Field(
                value: null,
                name: "FlightType",
                displayName: "Flight Type",
                type: FieldType.Text
            ),
            PirepFields ?? new Field(
                value: null,
                name: "PirepFields",
                displayName: "Pirep Fields",
                type: FieldType.Text
            )
        ];
    }
}
