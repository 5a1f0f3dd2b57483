namespace BRILEVIO.Scenery.Errors;

/// <summary>
/// A scenery file a reader needs is missing (e.g. the MakeRwys output).
/// </summary>
public class SceneryFileMissingException(string message) : Exception(message);
