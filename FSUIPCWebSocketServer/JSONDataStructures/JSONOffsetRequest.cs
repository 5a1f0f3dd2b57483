namespace FSUIPCWebSocketServer.JSONDataStructures
{
    /// <summary>
    /// An offset request as interpreted from the message.
    /// </summary>
    public class JSONOffsetRequest : JSONIntervalRequest
    {
        public bool changesOnly;
        public OffsetDefinition[] offsets;
    }

    /// <summary>
    /// Defines an offset with the offset ID, the address number (in hex), the data type, the size and,
    /// for request, the value.
    /// </summary>
    public class OffsetDefinition
    {
        public string name;
        public int address;
        public string type;
        public int size;
        public object value;    // Since we need to carry all data types, the value must ne cast dynamically
    }

    /// <summary>
    /// Defines a bit and its bool value.
    /// </summary>
    public class BitValue
    {
        public int bit;
        public bool value;
    }
}
