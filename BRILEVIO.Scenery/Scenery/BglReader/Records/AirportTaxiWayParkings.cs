/*
 * Reads a taxiway-parkings list: a 6-byte header followed by a 2-byte parking count. Each parking
 * spot is then read in turn as an AirportParkingSpot child, with every spot advancing the shared
 * stream on its own.
 */
using System.IO;
using Serilog;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AirportTaxiWayParkings : BglNode
{
    public AirportTaxiWayParkings(BglFile bglFile, BglNode parentNode) : base(bglFile)
    {
        ParentNode = parentNode;
        DisplayLabel = "TaxiWayParkings";
    }
    public ushort Id { get; set; }
    public int Size { get; set; }
    public int NbParkings { get; set; }

    public override void Read()
    {
        BinaryReader fileReader = _bglFile.FileReader;

        if (fileReader == null)
        {
            Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        FilePosition = fileReader.BaseStream.Position;
        Id = fileReader.ReadUInt16();
        NodeSize = Size = fileReader.ReadInt32();
        NbParkings = fileReader.ReadUInt16();

        // The reader must be positioned at the first spot when the loop starts, since each spot's
        // Read continues from where the previous one stopped.
        for (int i = 0; i < NbParkings; i++)
        {
            // Id does not change inside the loop. For ids 0x3D and 0xAD every iteration continues,
            // no spot bytes are read, and ChildNodes stays empty.
            switch (Id)
            {
                case 0x3D:
                case 0xAD:
                    continue;
            }

            var airportParkingSpot = new AirportParkingSpot(_bglFile, this);
            airportParkingSpot.Read();
            ChildNodes.Add(airportParkingSpot);
        }
    }
}
