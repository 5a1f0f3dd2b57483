/*
 * Decodes one polyline record from the BGL stream. The record holds a point count, an
 * altitude-type byte, a point-encoding method byte, the encoded points and then the altitudes.
 * Read picks one of three encodings: raw 32-bit pairs, bit-packed fixed-width values
 * (decodeMethod2), or a start point and step whose changes are bit-plane coded (decodeMethod1 with
 * decodeMethod1_decompress and its two write helpers). Each decoder yields a flat list of
 * alternating longitude and latitude grid values, which convertToCoordinates scales into the
 * bounds from Qmid while widening Box. Qmid must be set before Read, and the reader must sit at
 * the start of the record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Serilog;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    public class VectorPolyLine : BglNode
    {
        /// <summary>
        /// Adaptive run-length state shared through ref by decodeMethod1_decompress and its
        /// helpers. SkipCount holds a decoded number of unflagged entries to pass, and RunLength
        /// the length of a full zero run. RunBitsInEighths holds the skip-field width in eighths of
        /// a bit, so 96 means 12 bits.
        /// </summary>
        private struct Method1InternalStruct
        {
            public uint SkipCount;

            public uint RunLength;

            public uint RunBitsInEighths;
        }

        /// <summary>
        /// How Read treats the block after the points: no altitudes, one float per point, or one
        /// float for the whole line; altitude bytes 0, 1 and 2 select them in that order.
        /// </summary>
        public enum PointsAltitudeTypeEnum
        {
            None,
            DifferentAltitudes,
            SameAltitude
        }
        /// <summary>
        /// Box starts inverted (left 180, right -180, lower 90, upper -90), so the first
        /// Math.Min/Math.Max in convertToCoordinates replaces every side. A line that yields no
        /// points keeps this box, which leaves a parent's Min/Max union unchanged.
        /// </summary>
        public VectorPolyLine(BglFile bglFile, BglNode parentNode) : base(bglFile)
        {
            ParentNode = parentNode;
            DisplayLabel = "PolyLine";
            Altitudes = [];
            Box = new() {LeftLongitude = 180, RightLongitude = -180, LowerLatitude = 90, UpperLatitude = -90};
        }
        /// <summary>
        /// Null until Read decodes at least one point; it stays null for an unknown altitude type,
        /// an unknown method or an empty decode.
        /// </summary>
        public List<Coordinates> Points { get; set; }
        public long PolylineOffset { get; set; }
        /// <summary>
        /// Supplies the bounds that convertToCoordinates scales grid values into; it is used there
        /// without a null check, so it has to be assigned before Read.
        /// </summary>
        public Qmid Qmid { get; set; }

        public int NbPoints { get; private set; }

        public PointsAltitudeTypeEnum PointsAltitudeType { get; private set; }

        public int MethodType { get; private set; }

        public List<double> Altitudes { get; set; }
        /// <summary>
        /// Byte size of the encoded point data: the width byte plus the packed bytes for method 2,
        /// or the 20-byte header plus the declared compressed length for method 1; method 0 leaves
        /// it at 0.
        /// </summary>
        public int DataSize { get; private set; }

        /// <summary>
        /// Set by setOutputValue on entries that already hold a value, so later bit planes refine
        /// them instead of run-length coding them; the final pass of decodeMethod1_decompress
        /// clears it.
        /// </summary>
        private const uint BIT30 = 1073741824u;

        /// <summary>
        /// Sign flag set by setOutputValue; the final pass of decodeMethod1_decompress turns
        /// flagged entries into their two's-complement negatives.
        /// </summary>
        private const uint BIT31 = 2147483648u;

        public VectorShape Parent { get; set; }
        public int UncompressedDataSize { get; set; }

        public BoundBox Box { get; set; }

        /// <summary>
        /// Reads in the bytes from the object.
        /// </summary>
        public override void Read()
        {
            BinaryReader fileReader = _bglFile.FileReader;

            // Without an open reader the record is only logged, and every property keeps its
            // constructor value.
            if (fileReader == null)
            {
                Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
                return;
            }

            // Remembers where this record starts in the stream.
            FilePosition = fileReader.BaseStream.Position;

            NbPoints = fileReader.ReadInt32();
            var altitudeType = fileReader.ReadByte();

            switch (altitudeType)
            {
                case 0:
                    PointsAltitudeType = PointsAltitudeTypeEnum.None;
                    break;

                case 1:
                    PointsAltitudeType = PointsAltitudeTypeEnum.DifferentAltitudes;
                    break;

                case 2:
                    PointsAltitudeType = PointsAltitudeTypeEnum.SameAltitude;
                    break;

                // An unrecognized altitude byte ends Read before the method byte is consumed, so
                // the stream stays just past this byte and Points remains null.
                default:
                    return;
            }

            // Only methods 0, 1 and 2 are decoded. Any other value reads no point bytes and leaves
            // Points null, yet the altitude block below is still read from the current position.
            MethodType = fileReader.ReadByte();

            switch (MethodType)
            {
                case 2:
                    var methodList = decodeMethod2(NbPoints, fileReader);
                    // An empty decode leaves Points null rather than an empty list.
                    if(methodList is {Count: > 0})
                        Points = convertToCoordinates(methodList);
                    break;

                case 0:
                    // Method 0 stores each point as two raw 32-bit grid values, longitude first,
                    // so it takes 8 * NbPoints bytes.
                    List<uint> rawPoint = [];
                    for (var i = 0; i < NbPoints; i++)
                    {
                        rawPoint.Add(fileReader.ReadUInt32());
                        rawPoint.Add(fileReader.ReadUInt32());
                    }

                    Points = convertToCoordinates(rawPoint);
                    break;

                case 1:
                    var linkedListOfPoints = decodeMethod1(NbPoints, fileReader);
                    if(linkedListOfPoints is {Count: > 0})
                        Points = convertToCoordinates(linkedListOfPoints);
                    break;
            }

            // Altitudes follow the point data, so they line up only if the chosen decoder has
            // consumed exactly its own bytes.
            switch (PointsAltitudeType)
            {
                case PointsAltitudeTypeEnum.None:
                    return;

                case PointsAltitudeTypeEnum.DifferentAltitudes:
                {
                    // Reads one float per point, using the header's NbPoints rather than
                    // Points.Count.
                    for (var i = 0; i < NbPoints; i++)
                    {
                        Altitudes.Add(fileReader.ReadSingle());
                    }

                    break;
                }
                case PointsAltitudeTypeEnum.SameAltitude:
                    Altitudes.Add(fileReader.ReadSingle());
                    break;
            }
        }

        /// <summary>
        /// Unpacks 2 * nbPoints values of maskBitCount bits each, longitude then latitude per
        /// point, low bits first, from little-endian 32-bit words. A value that straddles two words
        /// is built in two steps. Its low part comes from the top of the current word. Then
        /// bitOffset goes negative, and the next word, shifted left by that amount, supplies the
        /// high part, which is added to the stored low part.
        /// </summary>
        private List<uint> decodeMethod2(int nbPoints, BinaryReader fileReader)
        {
            if (nbPoints <= 0)
            {
                return [];
            }
            byte maskBitCount = fileReader.ReadByte();
            int coordinateIndex = 0;
            int pointIndex = 0;
            // Bytes needed for all values, rounded up: width 12 and 3 points give (72 + 7) / 8 = 9
            // bytes. The stream is checked for them before anything is read.
            long requiredBytes = ((long)maskBitCount * nbPoints * 2 + 7) / 8;
            if (requiredBytes > fileReader.BaseStream.Length - fileReader.BaseStream.Position)
            {
                throw new EndOfStreamException();
            }
            // Guards the 2 * nbPoints allocation below.
            if (nbPoints > Array.MaxLength / 2)
            {
                throw new InvalidDataException("Polyline point count exceeds the supported array size.");
            }
            int byteCount = (int)requiredBytes;
            int mask = (1 << maskBitCount) - 1;
            int bitOffset = 0;
            // Counts the width byte read above as part of the record.
            DataSize = byteCount + 1;
            if (byteCount <= 0)
            {
                return [];
            }
            uint[] decodedValues = new uint[2 * nbPoints];
            uint uintValue;
            int remainingBytes;
            // The first word is read whole when possible; a tail shorter than four bytes is handed
            // to Utility.ReadToUint with its exact length.
            if (byteCount >= 4)
            {
                uintValue = fileReader.ReadUInt32();
                remainingBytes = byteCount - 4;
            }
            else
            {
                uintValue = Utility.ReadToUint(fileReader, byteCount);
                remainingBytes = 0;
            }

            while (true)
            {
                // Trace with width 12: offsets 0 and 12 give whole values. At offset 24 the low 8
                // bits of the third value come from bits 24-31, 12 + 24 >= 32 loads the next word
                // and bitOffset becomes -8. Here that word, shifted left 8 and masked, adds its
                // low 4 bits as bits 8-11 of the same value.
                if (bitOffset < 0)
                {
                    uint combinedValue = (uint)((long)(ulong)(uintValue << -bitOffset) & (long)mask) + decodedValues[pointIndex * 2 + coordinateIndex];
                    decodedValues[pointIndex * 2 + coordinateIndex] = combinedValue;
                }
                else
                {
                    uint extractedValue = (uint)((long)(ulong)(uintValue >> bitOffset) & (long)mask);
                    decodedValues[pointIndex * 2 + coordinateIndex] = extractedValue;
                }
                // Crossing a word boundary loads the next word and moves bitOffset back by 32
                // without advancing coordinateIndex, so the same value is finished on the next
                // pass. An exact fit, such as width 8 at offset 24, gives -8, adds 0 and then
                // advances.
                if (maskBitCount + bitOffset >= 32)
                {
                    if (remainingBytes >= 4)
                    {
                        uintValue = fileReader.ReadUInt32();
                        remainingBytes -= 4;
                    }
                    else
                    {
                        uintValue = Utility.ReadToUint(fileReader, remainingBytes);
                        remainingBytes = 0;
                    }
                    bitOffset -= 32;
                }
                else
                {
                    bitOffset += maskBitCount;
                    coordinateIndex++;
                }
                // After the latitude the loop moves to the next point, and it ends once nbPoints
                // points are filled.
                if (coordinateIndex == 2)
                {
                    pointIndex++;
                    if (nbPoints <= pointIndex)
                    {
                        break;
                    }
                    coordinateIndex = 0;
                }
            }
            return [.. decodedValues];
        }

        /// <summary>
        /// Method 1 stores a 20-byte header (start X, start Y, first step X, first step Y,
        /// compressed length) followed by a compressed block of step changes. Point 0 is the start
        /// and point 1 adds the first step. Each later point adds the current step plus its decoded
        /// change, and that change is then folded into the step. Example for one coordinate: start
        /// 100, step 10 and changes 2 and -1 give 100, 110, 122 and 133. uint arithmetic wraps, so
        /// changes stored as two's complement subtract.
        /// </summary>
        private List<uint> decodeMethod1(int nbPoints, BinaryReader fileReader)
        {
            var startX = fileReader.ReadUInt32();
            var startY = fileReader.ReadUInt32();
            var deltaX = fileReader.ReadUInt32();
            var deltaY = fileReader.ReadUInt32();
            var count = fileReader.ReadInt32();
            DataSize = count + 20;
            // The compressed block is consumed even for fewer than two points, which keeps the
            // stream aligned for the altitudes; a truncated file gives a shorter buffer instead of
            // an exception.
            var remaining = fileReader.BaseStream.Length - fileReader.BaseStream.Position;
            var buffer = fileReader.ReadBytes((int)Math.Min(count, remaining));
            if (nbPoints < 2)
            {
                return nbPoints == 1 ? [startX, startY] : [];
            }
            if (nbPoints > Array.MaxLength / 2)
            {
                throw new InvalidDataException("Polyline point count exceeds the supported array size.");
            }
            // Only points 2 onward carry a change, two values each.
            var deltas = new uint[2 * (nbPoints - 2)];
            decodeMethod1_decompress(deltas, buffer);
            var result = new uint[2 * nbPoints];
            result[0] = startX;
            result[1] = startY;
            result[2] = result[0] + deltaX;
            result[3] = result[1] + deltaY;
            for (var i = 0; i < nbPoints - 2; i++)
            {
                result[2 * i + 4] = result[2 * i + 2] + deltaX + deltas[2 * i];
                result[2 * i + 5] = result[2 * i + 3] + deltaY + deltas[2 * i + 1];
                deltaY += deltas[2 * i + 1];
                deltaX += deltas[2 * i];
            }
            return [.. result];
        }

        /// <summary>
        /// Same layout and reconstruction as decodeMethod1, but taken from an in-memory array whose
        /// first 20 bytes are the header. The declared compressed length is checked against the
        /// bytes after the header before anything is copied.
        /// </summary>
        public static List<uint> decodeMethod1FromBytes(int nbPoints, byte[] listOfBytes)
        {
            var startX = BitConverter.ToUInt32(listOfBytes, 0);

            var startY = BitConverter.ToUInt32(listOfBytes, 4);

            var deltaX = BitConverter.ToUInt32(listOfBytes, 8);

            var deltaY = BitConverter.ToUInt32(listOfBytes, 12);

            var size = BitConverter.ToInt32(listOfBytes, 16);

            if (size < 0 || size > listOfBytes.Length - 20)
            {
                throw new ArgumentException("Compressed data size exceeds the available bytes.", nameof(listOfBytes));
            }
            if (nbPoints < 2)
            {
                return nbPoints == 1 ? [startX, startY] : [];
            }
            if (nbPoints > Array.MaxLength / 2)
            {
                throw new ArgumentOutOfRangeException(nameof(nbPoints));
            }

            var compressed = new byte[size];
            Array.Copy(listOfBytes, 20, compressed, 0, size);
            var deltas = new uint[2 * (nbPoints - 2)];
            decodeMethod1_decompress(deltas, compressed);
            var result = new uint[2 * nbPoints];
            result[0] = startX;
            result[1] = startY;
            result[2] = result[0] + deltaX;
            result[3] = result[1] + deltaY;
            for (var i = 0; i < nbPoints - 2; i++)
            {
                result[2 * i + 4] = result[2 * i + 2] + deltaX + deltas[2 * i];
                result[2 * i + 5] = result[2 * i + 3] + deltaY + deltas[2 * i + 1];
                deltaY += deltas[2 * i + 1];
                deltaX += deltas[2 * i];
            }
            return [.. result];
        }

        /// <summary>
        /// Decodes outputBuffer.Length signed values from a bit-plane stream. The first byte holds
        /// the plane count in its upper six bits and a header-field count in its low two bits.
        /// Planes run from the most significant bit down. In each plane, entries that already hold
        /// a value get one refinement bit, then the remaining entries are run-length coded with an
        /// adaptive skip width. A final pass strips the flag bits and applies the signs. Empty
        /// input returns before outputBuffer is cleared.
        /// </summary>
        private static void decodeMethod1_decompress(uint[] outputBuffer, byte[] inputBuffer)
        {
            // Entry n keeps the low n bits of the partly consumed input byte.
            var andMask = new uint[]
            {
        0u,
        1u,
        3u,
        7u,
        15u,
        31u,
        63u,
        127u
            };

            var state = default(Method1InternalStruct);
            var nbBytesReadSoFar = (uint)inputBuffer.Length;
            var nbRawDataWritten = (uint)outputBuffer.Length;

            if (inputBuffer.Length == 0)
            {
                return;
            }

            Array.Clear(outputBuffer, 0, outputBuffer.Length);
            var bytesRead = 1u;
            // Example: a first byte of 0x19 gives 6 planes (0x19 >> 2) and header bits 1 (0x19 &
            // 3).
            var bitPlaneCount = inputBuffer[0] >> 2;

            var inputIndex = 1u;
            var nbBitsRemainingToProcess = 0;

            var headerBits = inputBuffer[0] & 3u;
            var inputData = 0u;
            var headerData = 0u;
            // The header fields only advance inputIndex and bytesRead; none of their values reach
            // outputBuffer. The bit reader is reset afterwards, so the planes start on a byte
            // boundary.
            if (headerBits != 0u)
            {
                uint skipCount;
                if (bytesRead >= nbBytesReadSoFar)
                {
                    nbBytesReadSoFar = uint.MaxValue;
                    skipCount = nbBytesReadSoFar;
                }
                else
                {
                    headerData = (headerBits << 8) | inputBuffer[inputIndex];
                    nbBitsRemainingToProcess += 8;
                    inputIndex++;
                    bytesRead++;
                    skipCount = bytesRead;
                }

                if (nbBitsRemainingToProcess >= 4)
                {
                    nbBitsRemainingToProcess -= 4;
                    var shifted = headerData >> nbBitsRemainingToProcess;
                    inputData = headerData & andMask[nbBitsRemainingToProcess];
                    skipCount = shifted;
                    nbBytesReadSoFar = shifted;
                }

                if (headerBits < BIT31)
                {
                    var iterations = headerBits + 1u;
                    for (var i = 0; i < iterations; i++)
                    {
                        var remainderBits = skipCount;
                        if (skipCount >= 8u)
                        {
                            var byteSkips = skipCount >> 3;
                            remainderBits = skipCount % 8u;
                            do
                            {
                                if (bytesRead >= inputBuffer.Length)
                                {
                                    continue;
                                }

                                inputData = inputBuffer[inputIndex] & andMask[nbBitsRemainingToProcess];
                                inputIndex++;
                                skipCount = nbBytesReadSoFar;
                                bytesRead++;
                            } while (--byteSkips != 0u);
                        }

                        if (remainderBits == 0u)
                        {
                            continue;
                        }
                        if (nbBitsRemainingToProcess < remainderBits && bytesRead < inputBuffer.Length)
                        {
                            inputData = (inputData << 8) | inputBuffer[inputIndex];
                            inputIndex++;
                            bytesRead++;
                            nbBitsRemainingToProcess += 8;
                        }

                        if ((uint)nbBitsRemainingToProcess >= remainderBits)
                        {
                            nbBitsRemainingToProcess -= (int)remainderBits;
                            inputData &= andMask[nbBitsRemainingToProcess];
                        }
                    }
                }

                nbBitsRemainingToProcess = 0;
                inputData = 0u;
            }

            if (bitPlaneCount > 0)
            {
                for (var j = 0; j < bitPlaneCount; j++)
                {
                    // This is the plane's bit: with 6 planes, j = 0 gives 32 and j = 5 gives 1.
                    var bitValue = 1u << bitPlaneCount - 1 - j;
                    var k = 0u;
                    // Refinement pass, skipped on the first plane because no entry is flagged yet.
                    // Each flagged entry reads one bit and gains bitValue when the bit is 1, or
                    // when the next byte is missing.
                    if (j > 0 && nbRawDataWritten > 0u)
                    {
                        for (; k < nbRawDataWritten; k++)
                        {
                            if ((outputBuffer[k] & BIT30) == 0u)
                            {
                                continue;
                            }

                            var handled = false;
                            if (nbBitsRemainingToProcess == 0)
                            {
                                nbBitsRemainingToProcess = 8;
                                if (bytesRead >= inputBuffer.Length)
                                {
                                    outputBuffer[k] |= bitValue;
                                    handled = true;
                                }
                                else
                                {
                                    inputData = inputBuffer[inputIndex];
                                    inputIndex++;
                                    bytesRead++;
                                }
                            }

                            if (handled)
                            {
                                continue;
                            }
                            nbBitsRemainingToProcess--;
                            var bit = inputData >> nbBitsRemainingToProcess;
                            inputData &= andMask[nbBitsRemainingToProcess];
                            if (bit != 0u)
                            {
                                outputBuffer[k] |= bitValue;
                            }
                        }
                    }

                    // Significance pass over unflagged entries. RunBitsInEighths restarts at 8
                    // each plane, so the skip field starts 1 bit wide. It grows by 4 or 5 eighths
                    // after zero flags and shrinks by 3 or 6 after a new value, staying within 0
                    // to 96.
                    k = 0u;
                    state.SkipCount = 0u;
                    state.RunBitsInEighths = 8u;
                    for (; k < nbRawDataWritten; k++)
                    {
                        if ((outputBuffer[k] & BIT30) != 0u)
                        {
                            continue;
                        }
                        var nbBitsNeeded = (int)(state.RunBitsInEighths / 8u);
                        // Zero width means one flag bit per entry. writeOutputWithoutSkip returns
                        // true for a 0 flag, which widens the field, and false after it has set
                        // the entry.
                        if (nbBitsNeeded == 0)
                        {
                            if (!writeOutputWithoutSkip(ref nbBitsRemainingToProcess, ref bytesRead, ref inputData, inputBuffer, ref inputIndex, andMask, ref state, outputBuffer, k, ref bitValue))
                            {
                                continue;
                            }
                            state.RunBitsInEighths += 4u;
                            if (state.RunBitsInEighths <= 96)
                            {
                                continue;
                            }
                            state.RunBitsInEighths = 96u;
                            continue;
                        }

                        // With width w, a 0 flag passes a full run of 2^w unflagged entries; for
                        // example, w = 3 gives a run of 8. A 1 flag is followed by a sign bit and
                        // a w-bit count of unflagged entries to pass before the one that becomes
                        // significant.
                        state.RunLength = 1u << (nbBitsNeeded & 65535);
                        var success = true;
                        if (nbBitsRemainingToProcess == 0)
                        {
                            nbBitsRemainingToProcess = 8;
                            // When the flag byte cannot be read, the entry is handled like a 1
                            // flag through writeOutputWithSkip.
                            if (bytesRead >= inputBuffer.Length)
                            {
                                success = false;
                                if (writeOutputWithSkip(ref nbBitsRemainingToProcess, ref bytesRead, ref inputData, ref inputIndex, inputBuffer, andMask, nbBitsNeeded, nbRawDataWritten, ref state, ref k, outputBuffer, bitValue))
                                {
                                    break;
                                }
                                continue;
                            }
                            inputData = inputBuffer[inputIndex];
                            inputIndex++;
                            bytesRead++;
                        }

                        if (success)
                        {
                            nbBitsRemainingToProcess--;
                            var bit = inputData >> nbBitsRemainingToProcess;
                            inputData &= andMask[nbBitsRemainingToProcess];
                            if (bit != 0u)
                            {
                                // A true result means skipping ran past the end of outputBuffer,
                                // which ends this plane.
                                if (writeOutputWithSkip(ref nbBitsRemainingToProcess, ref bytesRead, ref inputData, ref inputIndex, inputBuffer, andMask, nbBitsNeeded, nbRawDataWritten, ref state, ref k, outputBuffer, bitValue))
                                {
                                    break;
                                }

                                continue;
                            }
                            // On a 0 flag, RunLength unflagged entries are passed; the k-- undoes
                            // the loop's k++, so the entry right after the run is examined next.
                            if (state.RunLength > 0u)
                            {
                                for (; k < nbRawDataWritten && state.RunLength > 0u; k++)
                                {
                                    if ((outputBuffer[k] & BIT30) == 0u)
                                    {
                                        state.RunLength--;
                                    }
                                }
                            }

                            k--;
                            // Widens by 5 eighths, capped at 96 (12 bits, runs of 4096).
                            state.RunBitsInEighths += 5u;
                            if (state.RunBitsInEighths > 96)
                            {
                                state.RunBitsInEighths = 96u;
                            }
                        }
                    }

                    // Each plane starts reading on a fresh byte.
                    nbBitsRemainingToProcess = 0;
                    inputData = 0u;
                }
            }

            // Final pass: bit 31 is the sign, bit 30 the significance flag, and the low 30 bits
            // the magnitude. Example: 0xC0000005 becomes 5 and then 0xFFFFFFFB, which the callers'
            // uint additions treat as -5.
            for (var l = 0; l < outputBuffer.Length; l++)
            {
                if (outputBuffer[l] != 0u)
                {
                    var negative = outputBuffer[l] > 2147483647u;
                    outputBuffer[l] &= 1073741823u;
                    if (negative)
                    {
                        outputBuffer[l] = ~outputBuffer[l] + 1u;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a sign bit and an nbBitsNeeded-bit skip count, and passes that many unflagged
        /// entries from outputIndex. It then sets the next unflagged entry through setOutputValue,
        /// narrowing the width by 6 eighths. outputIndex is advanced by ref, so the caller resumes
        /// after the new value. Returns true when skipping reaches outputBufferSize.
        /// </summary>
        private static bool writeOutputWithSkip(ref int nbBitsRemainingToProcess, ref uint nbBytesReadSoFar,
            ref uint inputData, ref uint inputIndex, byte[] inputBuffer, IList<uint> andMask,
            int nbBitsNeeded, uint outputBufferSize, ref Method1InternalStruct state, ref uint outputIndex, uint[] outputBuffer, uint valueToAdd)
        {
            var signBit = 0u;
            if (nbBitsRemainingToProcess == 0)
            {
                nbBitsRemainingToProcess = 8;
                if (nbBytesReadSoFar >= inputBuffer.Length)
                {
                    signBit = uint.MaxValue;
                }
                else
                {
                    inputData = inputBuffer[inputIndex];
                    inputIndex++;
                    nbBytesReadSoFar++;
                }
            }

            if (signBit != uint.MaxValue)
            {
                nbBitsRemainingToProcess--;
                signBit = inputData >> nbBitsRemainingToProcess;
                inputData &= andMask[nbBitsRemainingToProcess];
            }

            var skipCount = 0u;
            var shiftRemainder = nbBitsNeeded;
            if (nbBitsNeeded >= 8)
            {
                // Because the caller caps the width at 12 bits, at most one whole byte is taken
                // here. It is formed from the unread bits of inputData joined with the top bits of
                // the next byte, eight bits in all.
                var byteCount = nbBitsNeeded / 8;
                shiftRemainder = nbBitsNeeded - 8 * byteCount;
                uint readValue = uint.MaxValue;
                if (nbBytesReadSoFar < inputBuffer.Length)
                {
                    var nextByte = inputBuffer[inputIndex];
                    nbBytesReadSoFar++;
                    inputIndex++;
                    readValue = (inputData << 8 - nbBitsRemainingToProcess) + ((uint)nextByte >> nbBitsRemainingToProcess);
                    inputData = nextByte & andMask[nbBitsRemainingToProcess];
                }
                skipCount = readValue;
            }

            // The remaining width bits are appended below the byte part. Too little input gives
            // uint.MaxValue, so the skip loop runs to the end of outputBuffer.
            if (shiftRemainder != 0)
            {
                if (nbBitsRemainingToProcess < shiftRemainder && nbBytesReadSoFar >= inputBuffer.Length)
                {
                    skipCount = uint.MaxValue;
                }
                else
                {
                    if (nbBitsRemainingToProcess < shiftRemainder && nbBytesReadSoFar < inputBuffer.Length)
                    {
                        inputData = (inputData << 8) | inputBuffer[inputIndex];
                        inputIndex++;
                        nbBitsRemainingToProcess += 8;
                        nbBytesReadSoFar++;
                    }

                    nbBitsRemainingToProcess -= shiftRemainder;
                    skipCount = (skipCount << (shiftRemainder & 65535)) + (inputData >> nbBitsRemainingToProcess);
                    inputData &= andMask[nbBitsRemainingToProcess];
                }
            }

            state.SkipCount = skipCount;
            // Flagged entries are passed without counting, so the count covers unflagged entries
            // only.
            while (state.SkipCount > 0)
            {
                if (outputIndex >= outputBufferSize)
                {
                    return true;
                }
                if ((outputBuffer[outputIndex] & BIT30) == 0)
                {
                    state.SkipCount--;
                }
                outputIndex++;
            }

            if (outputIndex >= outputBufferSize)
            {
                return true;
            }

            // Moves onto the first unflagged entry, which receives the new value.
            while ((outputBuffer[outputIndex] & BIT30) != 0)
            {
                outputIndex++;
            }
            setOutputValue(outputBuffer, (int)outputIndex, valueToAdd, signBit != 0u, ref state, 6);
            return false;
        }

        /// <summary>
        /// Zero-width coding for one entry. A 0 flag bit returns true and leaves the entry alone.
        /// Otherwise a sign bit is read, the entry is set through setOutputValue with a decrement
        /// of 3, and the method returns false. outputIndex is passed by value because the caller's
        /// loop already visits each entry.
        /// </summary>
        private static bool writeOutputWithoutSkip(ref int nbBitsRemainingToProcess, ref uint nbBytesReadSoFar,
            ref uint inputData, IList<byte> inputBuffer, ref uint inputIndex, IList<uint> andMask,
            ref Method1InternalStruct state, IList<uint> outputBuffer, uint outputIndex, ref uint valueToAdd)
        {
            var bit = 0u;
            var hasInput = true;
            if (nbBitsRemainingToProcess == 0)
            {
                bit = nbBytesReadSoFar;
                nbBitsRemainingToProcess = 8;
                if (nbBytesReadSoFar >= inputBuffer.Count)
                {
                    hasInput = false;
                }
                else
                {
                    inputData = inputBuffer[(int)inputIndex];
                    inputIndex++;
                    nbBytesReadSoFar++;
                }
            }
            if (hasInput)
            {
                nbBitsRemainingToProcess--;
                bit = inputData >> nbBitsRemainingToProcess;
                inputData &= andMask[nbBitsRemainingToProcess];
                if (bit == 0)
                {
                    return true;
                }
            }
            if (nbBitsRemainingToProcess == 0)
            {
                nbBitsRemainingToProcess = 8;
                if (nbBytesReadSoFar >= inputBuffer.Count)
                {
                    bit = uint.MaxValue;
                }
                else
                {
                    inputData = inputBuffer[(int)inputIndex];
                    nbBytesReadSoFar++;
                    inputIndex++;
                    bit = nbBytesReadSoFar;
                }
            }
            if (nbBitsRemainingToProcess < 8 || bit != uint.MaxValue)
            {
                nbBitsRemainingToProcess--;
                bit = inputData >> nbBitsRemainingToProcess;
                inputData &= andMask[nbBitsRemainingToProcess];
            }
            setOutputValue(outputBuffer, (int)outputIndex, valueToAdd, (bit & 65535u) != 0u, ref state, 3);
            return false;
        }

        /// <summary>
        /// Marks the entry significant (BIT30), adds the sign flag when asked, ORs in the plane bit
        /// and narrows the skip width by runBitsDecrement eighths. A result below zero wraps above
        /// int.MaxValue and is clamped to 0, so 2 minus 3 gives 0, not 4294967295.
        /// </summary>
        private static void setOutputValue(IList<uint> outputBuffer, int outputIndex, uint valueToAdd, bool setBit31, ref Method1InternalStruct state, int runBitsDecrement)
        {
            outputBuffer[outputIndex] |= BIT30;
            if (setBit31)
            {
                outputBuffer[outputIndex] |= BIT31;
            }
            outputBuffer[outputIndex] = outputBuffer[outputIndex] | valueToAdd;
            state.RunBitsInEighths -= (uint)runBitsDecrement;
            if (state.RunBitsInEighths <= 2147483647u)
            {
                return;
            }
            state.RunBitsInEighths = 0u;
        }

        /// <summary>
        /// Turns alternating grid values into points: even indexes are longitudes and odd ones
        /// latitudes. Each is scaled into the Qmid bounds in steps of 1/32768 of the span; for
        /// example, a 1-degree longitude span and a value of 16384 give the left edge + 0.5. Every
        /// value widens the matching sides of Box, and a trailing longitude without a latitude
        /// widens Box but adds no point.
        /// </summary>
        private List<Coordinates> convertToCoordinates(IReadOnlyList<uint> data)
        {
            var list = new List<Coordinates>();
            var boundingCoordinates = Qmid.GetBoundingCoordinates();
            var longitudeStep = (boundingCoordinates.RightLongitude - boundingCoordinates.LeftLongitude) / 32768.0;
            var latitudeStep = (boundingCoordinates.UpperLatitude - boundingCoordinates.LowerLatitude) / 32768.0;
            Coordinates coordinates = null;
            for (var i = 0; i < data.Count; i++)
            {
                if (i % 2 == 0)
                {
                    coordinates = new Coordinates
                    {
                        LongitudeDeg = boundingCoordinates.LeftLongitude + (data[i] * longitudeStep)
                    };
                    Box.LeftLongitude = Math.Min(Box.LeftLongitude, coordinates.LongitudeDeg);
                    Box.RightLongitude = Math.Max(Box.RightLongitude, coordinates.LongitudeDeg);
                }
                else
                {
                    coordinates ??= new Coordinates();

                    coordinates.LatitudeDeg = boundingCoordinates.LowerLatitude + (data[i] * latitudeStep);
                    Box.LowerLatitude = Math.Min(Box.LowerLatitude, coordinates.LatitudeDeg);
                    Box.UpperLatitude = Math.Max(Box.UpperLatitude, coordinates.LatitudeDeg);
                    list.Add(coordinates);
                    coordinates = null;
                }
            }
            return list;
        }
    }
}
