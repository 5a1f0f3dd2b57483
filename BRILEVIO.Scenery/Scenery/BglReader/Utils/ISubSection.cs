namespace BRILEVIO.Scenery.Scenery.BglReader.Utils;

/// <summary>
/// A sub-section that holds records.
/// </summary>
public interface ISubSection;
