namespace BRILEVIO.Utilities;

/// <summary>
/// Reads a stream line by line; <see cref="RewindLine"/> hands the last line back to the next <see cref="ReadLine"/>.
/// </summary>
public sealed class LineReader(Stream stream) : IDisposable
{
    private readonly StreamReader _reader = new(stream);
    private string? _lastLine;
    private bool _rewound;

    public bool EndOfStream => !_rewound && _reader.EndOfStream;

    public string? ReadLine()
    {
        if (_rewound)
        {
            _rewound = false;
            return _lastLine;
        }

        _lastLine = _reader.ReadLine();
        return _lastLine;
    }

    public void RewindLine()
    {
        _rewound = _lastLine != null;
    }

    public void Dispose()
    {
        _reader.Dispose();
    }
}
