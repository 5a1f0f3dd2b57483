#nullable enable

using System.Windows;
using Acars.Client.Windows.ViewModels.Controls.Forms;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Acars.Client.Windows.ViewModels.Controls;

public partial class AcarsFormViewModel : ObservableValidator
{

}
