namespace Acars.Client.Windows.ViewModels.Controls;

/// <summary>
/// A simple view model for the briefing page in the flight plan view.
/// </summary>
public class BriefingViewModel
{
    #region Public properties

    /// <summary>
    ///     The briefing from SimBrief.
    /// </summary>
    public string Briefing { get; set; } = "";

    #endregion
}
