/*
 * Parses device response frames from a stream until the stream ends or cancellation is seen,
 * turning each valid frame into a typed response event. Each frame passes through these steps in
 * order: header byte, address byte, register word checked against the request, payload word count,
 * payload words, and checksum byte. After that the frame is dispatched by register. The raw bytes
 * returned by each step feed the checksum, so the steps must keep this order. Any failure other
 * than end of stream goes to ErrorReceived, and scanning resumes at the next unread byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Enums;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Exceptions;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Extensions;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Factories;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;
using RT.KitchenSink.Streams;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Implementations;

public class JrtReader : IJrtReader
{
    public void ReadToEnd(byte[] request, Stream response, JrtRegisterEvents events, CancellationToken cancellationToken = default)
    {
        using var peekableStream = new PeekableStream(response);
        // leaveOpen is true, so disposing the reader leaves the peekable stream to its own using,
        // which disposes it last.
        using var binaryReader = new BinaryReader(peekableStream, Encoding.ASCII, true);

        // The token is checked only between frames; a read that blocks inside a frame is not
        // interrupted by it.
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // Bytes that are not a known header are dropped one at a time, which lets the loop
                // resynchronise after noise or a broken frame.
                if (HandleHeader(binaryReader) == JrtHeaderType.None)
                {
                    continue;
                }

                var rwAddress = HandleRWAddress(peekableStream);

                var register = HandleRegister(request, binaryReader, out var responseRegisterBytes);

                var payloadCount = HandlePayloadCount(binaryReader, out var payloadCountBytes);

                var payload = HandlePayload(binaryReader, payloadCount, out var payloadBytes);

                HandleChecksum(binaryReader, rwAddress, responseRegisterBytes, payloadCountBytes, payloadBytes);

                HandleResponse(register, payload, events);
            }
            catch (EndOfStreamException)
            {
                // ReadByte throws this at the end of the stream. A short two-byte read raises
                // InsufficientBytesReadException instead; that is reported, and the next header
                // read then ends the loop.
                break;
            }
            catch (Exception exception)
            {
                // Bytes already consumed from the failed frame are not re-read.
                events.ErrorReceived?.Invoke(exception);
            }
        }
    }

    private JrtHeaderType HandleHeader(BinaryReader binaryReader)
    {
        // A 0x00 byte also yields None. An error frame header is parsed exactly like a command
        // frame.
        var headerByte = binaryReader.ReadByte();

        return headerByte.IsEnum<JrtHeaderType>()
            ? headerByte.ToEnum<JrtHeaderType>()
            : JrtHeaderType.None;
    }

    private byte HandleRWAddress(PeekableStream peekableStream)
    {
        // The address byte is peeked first and skipped only after it passes the check below.
        using var peekStream = peekableStream.GetPeekStream();

        var rwAddressByte = peekStream.ReadByte();

        if (rwAddressByte == -1)
        {
            // A -1 from the peek means there is no more data, and it is mapped to the exception
            // that ends ReadToEnd.
            throw new EndOfStreamException();
        }

        var rwAddress = Convert.ToByte(rwAddressByte);
        // The top bit is masked off for the check: 0x80 gives address 0x00 and is accepted, while
        // 0x81 gives 0x01 and is rejected. The unmasked byte is returned for the checksum.
        var address = (byte)(rwAddress & 0x7F);

        if (address != 0x00)
        {
            throw new JrtUnrecognisedAddressException(address);
        }

        peekableStream.Skip(1);

        return rwAddress;
    }

    private JrtHardwareRegister HandleRegister(byte[] request, BinaryReader binaryReader, out byte[] responseRegisterBytes)
    {
        // A request shorter than four bytes makes ToUShort throw an index error.
        var requestRegisterBytes = request
            .AsEnumerable()
            .Skip(2)
            .Take(2)
            .ToArray();

        var requestRegister = requestRegisterBytes.ToUShort();
        // The response register is read before either validity check, so its two bytes are
        // consumed even when the request register is rejected.
        var responseRegister = binaryReader.ReadUShort(out responseRegisterBytes);

        if (!requestRegister.IsEnum<JrtHardwareRegister>())
        {
            throw new JrtInvalidRequestRegisterException(requestRegister);
        }

        if (!responseRegister.IsEnum<JrtHardwareRegister>())
        {
            throw new JrtInvalidResponseRegisterException(responseRegister);
        }

        var requestRegisterEnum = requestRegister.ToEnum<JrtHardwareRegister>();
        var responseRegisterEnum = responseRegister.ToEnum<JrtHardwareRegister>();

        var areRegistersMatching = requestRegisterEnum == responseRegisterEnum;
        // A StartReg request may be answered by a ResultReg or a StatusReg frame; any other
        // differing pair is a mismatch.
        var isResponseStart = requestRegisterEnum == JrtHardwareRegister.StartReg && responseRegisterEnum == JrtHardwareRegister.ResultReg;
        var isResponseStatus = requestRegisterEnum == JrtHardwareRegister.StartReg && responseRegisterEnum == JrtHardwareRegister.StatusReg;

        if (!areRegistersMatching && !isResponseStart && !isResponseStatus)
        {
            throw new JrtRegisterMismatchException(requestRegisterEnum, responseRegisterEnum);
        }

        // The response register, not the request's, selects the decoder in HandleResponse.
        return responseRegisterEnum;
    }

    private ushort HandlePayloadCount(BinaryReader binaryReader, out byte[] payloadCountBytes)
    {
        return binaryReader.ReadUShort(out payloadCountBytes);
    }

    private IEnumerable<ushort> HandlePayload(BinaryReader binaryReader, ushort payloadCount, out IEnumerable<byte> payloadBytes)
    {
        var readBytes = Array.Empty<byte>().AsEnumerable();
        // Reads payloadCount words in order. ToList forces the reads to happen here, before the
        // checksum byte. A count of 0 gives an empty payload and no bytes.
        var readPayload = Enumerable.Range(0, payloadCount)
            .Select(i =>
            {
                var payload = binaryReader.ReadUShort(out var bytes);
                readBytes = readBytes.Concat(bytes).ToList();
                return payload;
            })
            .ToList();
        payloadBytes = readBytes;
        return readPayload;
    }

    private void HandleChecksum(BinaryReader binaryReader, byte rwAddress, byte[] responseRegisterBytes, byte[] payloadCountBytes, IEnumerable<byte> payloadBytes)
    {
        var expectedChecksumByte = binaryReader.ReadByte();

        // The checksum is the low eight bits of the sum of every byte after the header. For
        // example, bytes summing to 0x1A3 give 0xA3.
        var actualChecksumByte = (byte)new List<byte>()
            .Append(rwAddress)
            .Concat(responseRegisterBytes)
            .Concat(payloadCountBytes)
            .Concat(payloadBytes)
            .Sum(b => b);

        if (expectedChecksumByte != actualChecksumByte)
        {
            throw new JrtChecksumMismatchException(actualChecksumByte, expectedChecksumByte);
        }
    }

    private void HandleResponse(JrtHardwareRegister register, IEnumerable<ushort> payload, JrtRegisterEvents events)
    {
        switch (register)
        {
            case JrtHardwareRegister.StatusReg:
                HandleStatusReg(payload, events);
                break;
            case JrtHardwareRegister.VoltageReg:
                HandleVoltageReg(payload, events);
                break;
            case JrtHardwareRegister.ModuleSerialNumber:
                HandleModuleSerialNumber(payload, events);
                break;
            case JrtHardwareRegister.LaserReg:
                HandleLaserReg(payload, events);
                break;
            case JrtHardwareRegister.ResultReg:
                HandleResultReg(payload, events);
                break;
            default:
                // Registers with no decoder, such as StartReg, AddrReg and OffsetReg, end up here
                // even when they matched the request.
                throw new JrtUnrecognisedRegisterException(register);
        }
    }

    private void HandleStatusReg(IEnumerable<ushort> payload, JrtRegisterEvents events)
    {
        // Single throws unless the payload is exactly one word, and the loop then reports that
        // through ErrorReceived.
        var status = JrtResponseFactory.Status(payload.Single().ToEnum<JrtStatusCode>());
        events.StatusReadingReceived?.Invoke(status);
    }

    private void HandleVoltageReg(IEnumerable<ushort> payload, JrtRegisterEvents events)
    {
        var voltageReadingRaw = payload.Single();
        var digits = 4;
        // Each nibble is a decimal digit, with the top nibble in units. For example, 0x1234 gives
        // 1 + 0.2 + 0.03 + 0.004 = 1.234.
        var voltageReadingAccumulator = Enumerable.Range(0, digits)
            .Select(i => ((voltageReadingRaw >> (4 * i)) & 0x0F) * Math.Pow(10, i - digits + 1))
            .Sum();
        var voltage = JrtResponseFactory.VoltageReading(voltageReadingAccumulator);
        events.VoltageReadingReceived?.Invoke(voltage);
    }

    private void HandleModuleSerialNumber(IEnumerable<ushort> payload, JrtRegisterEvents events)
    {
        // The payload words are passed on without decoding.
        var serialNumber = JrtResponseFactory.ModuleSerialNumber(payload);
        events.ModuleSerialNumberReadingReceived?.Invoke(serialNumber);
    }

    private void HandleLaserReg(IEnumerable<ushort> payload, JrtRegisterEvents events)
    {
        // Only the word 1 counts as powered on; any other value reads as off.
        var laser = JrtResponseFactory.LaserPower(payload.Single() == 1);
        events.LaserPowerReadingReceived?.Invoke(laser);
    }

    private void HandleResultReg(IEnumerable<ushort> payload, JrtRegisterEvents events)
    {
        // On a little-endian host the first word is the high half. The payload [0x0001, 0x86A0,
        // 0x0012] gives 100000 with noise 18. With exactly two words the second also serves as the
        // noise, and with one word ToInt throws.
        var measurementData = payload.Take(2).ToInt();
        var noiseData = payload.TakeLast(1).First();
        var measurement = JrtResponseFactory.Measurement(
            measurementData,
            noiseData);
        events.MeasurementReadingReceived?.Invoke(measurement);
    }
}
