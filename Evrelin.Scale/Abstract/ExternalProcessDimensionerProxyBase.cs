/*
 * Runs an external executable as a child process and turns each line it writes to standard output
 * into a parsed reading, each line on standard error into an interruption, and its exit into a
 * final interruption, all raised as events. Start always calls Stop first. It can kill other
 * processes of the same executable, lets the subclass adjust the start settings, then begins
 * asynchronous line reading. Parsed readings are added to a rolling buffer that UseLastReading
 * reads and Stop clears. The process field is shared by Start, Stop and the exit handler, and the
 * exit handler acts only for the process that field still holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using global::Evrelin.Scale.Collections;
using global::Evrelin.Scale.Contracts;
using global::Evrelin.Scale.Core.Records;
using global::Evrelin.Scale.Enums;
using global::Evrelin.Scale.Extensions;
using global::Evrelin.Scale.Utils;

namespace Evrelin.Scale.Abstract;

public abstract class ExternalProcessDimensionerProxyBase : IDimensioner
{
    private readonly string appPath;
    private readonly bool stopOtherInstances;
    /// <summary>
    /// Readings from the current run only; capacity comes from
    /// Constants.DefaultRollingBufferCapacity and Stop empties it.
    /// </summary>
    private readonly RollingBuffer<Dimensions> rollingBuffer;
    /// <summary>
    /// Passed to WithoutOutliers for every axis in MovingAverage; set once, to 0.9, in the
    /// constructor.
    /// </summary>
    private readonly double outlierReadingsMiddlePercentage;
    private readonly int movingAverageStepsBack;

    /// <summary>
    /// Null whenever no child process is running; Stop clears it before killing, which is how
    /// OnProcessExited tells a requested stop from an unexpected exit.
    /// </summary>
    private Process? process;
    private bool disposed;

    protected ExternalProcessDimensionerProxyBase(
        string appPath,
        bool stopOtherInstances = true)
    {
        this.appPath = appPath;
        this.stopOtherInstances = stopOtherInstances;
        rollingBuffer = new RollingBuffer<Dimensions>(Constants.DefaultRollingBufferCapacity);
        outlierReadingsMiddlePercentage = 0.9;
        movingAverageStepsBack = 10;
    }

    public event EventHandler? Started;
    public event EventHandler? Stopped;
    public event EventHandler<Exception?>? Interrupted;
    public event EventHandler<Dimensions>? ReadingReceived;
    public event EventHandler<DimensionerAxis>? AxisReadingReceived;
    public event EventHandler<Exception?>? ReadingLost;
    public event EventHandler<DimensionerStatus>? StatusReceived;
    public event EventHandler<string?>? ErrorReceived;

    /// <summary>
    /// Runs after the defaults above are filled in and before the process starts, so a subclass can
    /// add arguments or override any of those defaults.
    /// </summary>
    protected abstract void ConfigureProcessStartInfo(ProcessStartInfo processStartInfo);

    /// <summary>
    /// Null when nothing has been parsed since the last Start, because Start calls Stop and Stop
    /// clears the buffer.
    /// </summary>
    public Dimensions? UseLastReading()
        => rollingBuffer.LastOrDefault();

    public void Start()
    {
        // Restarting never leaves the previous process running or its readings in the buffer.
        Stop();

        // Matches by executable name only, so it also kills copies not started by this object.
        if (stopOtherInstances)
            TryStopOtherInstances();

        // Redirecting both streams requires UseShellExecute to be false.
        var processStartInfo = new ProcessStartInfo
        {
            FileName = appPath,
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardError = true,
            RedirectStandardOutput = true
        };

        ConfigureProcessStartInfo(processStartInfo);

        // Without EnableRaisingEvents the Exited handler would never run.
        var newProcess = new Process
        {
            StartInfo = processStartInfo,
            EnableRaisingEvents = true
        };

        // Handlers are attached before Start so no early line or exit is missed; the
        // Begin…ReadLine calls are only valid after Start.
        newProcess.ErrorDataReceived += OnErrorDataReceived;
        newProcess.OutputDataReceived += OnOutputDataReceived;
        newProcess.Exited += OnProcessExited;

        newProcess.Start();
        newProcess.BeginErrorReadLine();
        newProcess.BeginOutputReadLine();

        // Assigned only after a successful start, so if the process exits before this line,
        // OnProcessExited sees a mismatch and ignores that exit.
        process = newProcess;

        Started?.Invoke(this, EventArgs.Empty);
    }

    public void Stop()
    {
        // Clearing the field before Kill makes the Exited event that Kill causes fail the check in
        // OnProcessExited, so a requested stop raises Stopped but not Interrupted.
        Process? prevProcess = process;
        process = null;

        if (prevProcess == null)
            return;

        // Kill throws if the process has already exited; that is ignored, and the buffer is still
        // cleared and Stopped still raised.
        try
        {
            prevProcess.Kill();
            prevProcess.Dispose();
        }
        catch (SystemException)
        {
        }

        rollingBuffer.Clear();

        Stopped?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the managed path does work, and the disposed flag makes a second Dispose do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
            return;

        if (!disposed)
        {
            disposed = true;
            Stop();
        }
    }

    private void TryStopOtherInstances()
    {
        try
        {
            // On Windows process names lack the extension, so "reader.exe" is looked up as
            // "reader"; elsewhere the full file name is used.
            foreach (var process in Process.GetProcessesByName(
                         RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                             ? Path.GetFileNameWithoutExtension(appPath)
                             : Path.GetFileName(appPath)))
                TryKillProcess(process);
        }
        catch
        {
            // Whatever
        }
    }

    private void TryKillProcess(Process process)
    {
        try
        {
            process.Kill();
        }
        catch
        {
            // Whatever
        }
        finally
        {
            // Disposed even when Kill fails, so every handle returned by GetProcessesByName is
            // released.
            process.Dispose();
        }
    }
    
    /// <summary>
    /// Averages each axis over the window that rollingBuffer.Window(size) returns, after
    /// WithoutOutliers filters that axis; for example, if X values 10, 11 and 10 all survive, X is
    /// about 10.33.
    /// </summary>
    private Dimensions? MovingAverage(int size)
    {
        var readings = rollingBuffer.Window(size).ToList();

        var xList = readings.Select(reading => reading?.X).WithoutOutliers(outlierReadingsMiddlePercentage).ToList();
        var yList = readings.Select(reading => reading?.Y).WithoutOutliers(outlierReadingsMiddlePercentage).ToList();
        var zList = readings.Select(reading => reading?.Z).WithoutOutliers(outlierReadingsMiddlePercentage).ToList();

        var x = xList.Any() ? xList.Average() : new double?();
        var y = yList.Any() ? yList.Average() : new double?();
        var z = zList.Any() ? zList.Average() : new double?();

        // The unit comes from the first reading in the window and is not compared with the others.
        var unit = readings
            .Select(reading => reading?.Unit)
            .FirstOrDefault();

#pragma warning disable format
        // Null as soon as any axis has no values left or no unit was found.
        if (!x.HasValue || !y.HasValue || !z.HasValue || !unit.HasValue)
            return null;
#pragma warning restore format

        return new Dimensions(unit.Value, x.Value, y.Value, z.Value);
    }

    /// <summary>
    /// Each non-null stderr line is raised as an ApplicationException through Interrupted, but the
    /// process keeps running.
    /// </summary>
    private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
    {
        string? data = e.Data;

        // Null data marks the end of the stream.
        if (data == null)
            return;

        var exception = new ApplicationException(data);

        Interrupted?.Invoke(this, exception);
    }

    private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
    {
        string? data = e.Data;

        if (data == null)
            return;

        // A line that fails to parse is reported through ErrorReceived, with the parser's message
        // or a fallback text, and is not buffered.
        if (!ParseUtils.TryParseDimensions(data, out var dimensions, out var exception) || dimensions == null)
        {
            ErrorReceived?.Invoke(this, exception?.Message ?? $"Could not parse reading '{data}'");
            return;
        }

        rollingBuffer.Add(dimensions);
        ReadingReceived?.Invoke(this, dimensions);
    }

    private void OnProcessExited(object? sender, EventArgs e)
    {
#pragma warning disable format
        if (sender is not Process exitedProcess || process != exitedProcess)
            return;
#pragma warning restore format

        process = null;

        // The exit may come before its last lines: they are read before the process is released
        exitedProcess.WaitForExit();
        exitedProcess.Dispose();

        // A null exception marks a process exit, unlike stderr interruptions, which carry an
        // exception.
        Interrupted?.Invoke(this, null);
    }
}
