namespace Acars.ApiClient.Dto;

/// <summary>
/// The airline server's envelope around every answer: the object or list is under "data".
/// </summary>
public class DataContainer<T>
{
    public T? Data { get; set; }
}
