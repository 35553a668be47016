/*
 * Keeps a bounded rolling buffer of timestamped weight and dimension readings and judges whether
 * the device stayed still over a window. IsInactive takes a leading run of readings inside the
 * window and splits it into chunks of up to one minute. It reports inactive only if every chunk
 * has at least two readings and all four standard deviations are below Threshold.
 */
using LinqStatistics;
using Evrelin.Scale.Collections;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Services.Records;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelin.Scale.Services.Providers
{
    public class InactivityStatusProvider
    {
        private readonly RollingBuffer<DeviceActivityReading> inactivityReadingsBuffer;
        /// <summary>
        /// Exclusive bound applied separately to the weight, X, Y and Z standard deviations.
        /// </summary>
        private const double Threshold = 1.5;
        private readonly TimeSpan chunkSpan = TimeSpan.FromMinutes(minutes: 1);

        public InactivityStatusProvider(int bufferSize)
        {
            inactivityReadingsBuffer = new RollingBuffer<DeviceActivityReading>(capacity: bufferSize);
        }

        public void CollectReading(DateTime timestamp, Weight weight, Dimensions dimensions)
        {
            DeviceActivityReading reading = new DeviceActivityReading(Timestamp: timestamp, Weight: weight, Dimensions: dimensions);

            inactivityReadingsBuffer.Add(value: reading);
        }

        public void ClearReadings()
        {
            inactivityReadingsBuffer.Clear();
        }

        public (string message, bool isInactive) IsInactive(DateTime from, TimeSpan interval)
        {
            // The window is (to, from]; for example, from 12:10 with a 5-minute interval gives to
            // 12:05.
            DateTime to = from.Subtract(value: interval);

            // The buffer must hold a reading at or before the window start, so it covers the whole
            // interval; otherwise the result is active.
            if (!inactivityReadingsBuffer
                .AsEnumerable()
                .Where(r => r is not null)
                .Where(r => r.Timestamp.CompareTo(value: to) <= 0).Any())
            {
                return (message: $"No readings within {from.ToShortTimeString()} - {to.ToShortTimeString()}", isInactive: false);
            }

            // TakeWhile stops at the first reading outside the window, so only the leading run in
            // the buffer's order counts.
            IEnumerable<DeviceActivityReading> readings = inactivityReadingsBuffer
                .AsEnumerable()
                .Where(r => r is not null)
                .TakeWhile(reading => ReadingWithinInterval(readingTimestamp: reading.Timestamp, interval, target: to))
                .ToList();

            if (readings.Count() is int count && count <= 1)
            {
                return (message: $"Insufficient readings: {count}", isInactive: false);
            }

            IEnumerable<IEnumerable<DeviceActivityReading>> chunks = ChunkReadingsByInterval(readings);
            List<string> chunkStatuses = new List<string>();

            // ToList evaluates every chunk before All runs, so chunkStatuses is complete; All
            // alone would stop at the first active chunk.
            bool isInactive = chunks
                .Select((chunk, i) =>
                {
                    bool result = IsChunkInactive(chunk: chunk, status: out string status);
                    chunkStatuses.Add(item: $"{i}: {status}");
                    return result;
                })
                .ToList()
                .All(c => c);

            return
            (
                $"Last reading timestamp: {inactivityReadingsBuffer.AsEnumerable().FirstOrDefault()?.Timestamp.ToLongTimeString()}\r\n{string.Join("\r\n", chunkStatuses.TakeLast(10))}",
                isInactive
            );
        }

        private IEnumerable<IEnumerable<DeviceActivityReading>> ChunkReadingsByInterval(IEnumerable<DeviceActivityReading> readings)
        {
            IEnumerable<DeviceActivityReading> walker = readings;

            while (walker.Any())
            {
                // Each chunk covers (first − 1 min, first]. With the first reading at 12:05:00, a
                // reading at 12:04:30 joins the chunk and one at 12:04:00 starts the next. The
                // first reading always qualifies, so every pass consumes at least one reading.
                DateTime target = walker.First().Timestamp.Subtract(value: chunkSpan);

                IEnumerable<DeviceActivityReading> chunk = walker
                    .TakeWhile(reading => ReadingWithinInterval(readingTimestamp: reading.Timestamp, interval: chunkSpan, target: target))
                    .ToList();

                int count = chunk.Count();
                walker = walker.Skip(count: count);

                yield return chunk;
            }
        }

        private bool ReadingWithinInterval(DateTime readingTimestamp, TimeSpan interval, DateTime target)
        {
            TimeSpan diff = readingTimestamp.Subtract(value: target);

            // True only when target < readingTimestamp <= target + interval.
            return diff.CompareTo(value: interval) <= 0 && diff.TotalSeconds > 0;
        }

        private bool IsChunkInactive(IEnumerable<DeviceActivityReading> chunk, out string status)
        {
            // A single-reading chunk counts as active, which makes the whole result false.
            if (chunk.Count() is int count && count <= 1)
            {
                status = $"Insufficient chunk readings: {count}";

                return false;
            }

            IEnumerable<double> weightReadings = chunk.Select(r => r.Weight.Value).ToList();
            IEnumerable<double> widthReadings = chunk.Select(r => r.Dimensions.X).ToList();
            IEnumerable<double> lengthReadings = chunk.Select(r => r.Dimensions.Y).ToList();
            IEnumerable<double> heightReadings = chunk.Select(r => r.Dimensions.Z).ToList();

            string standardDeviations = $"{weightReadings.StandardDeviation():0.00}, {widthReadings.StandardDeviation():0.00}, {lengthReadings.StandardDeviation():0.00}, {heightReadings.StandardDeviation():0.00}";

            if (weightReadings.StandardDeviation() < InactivityStatusProvider.Threshold &&
                widthReadings.StandardDeviation() < InactivityStatusProvider.Threshold &&
                lengthReadings.StandardDeviation() < InactivityStatusProvider.Threshold &&
                heightReadings.StandardDeviation() < InactivityStatusProvider.Threshold)
            {
                status = $"Inactive: {standardDeviations}";
                return true;
            }

            status = $"Active: {standardDeviations}";
            return false;
        }
    }
}
