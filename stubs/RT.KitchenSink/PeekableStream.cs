// Stand-in for RT.KitchenSink (not served here): a read-only stream whose coming bytes can be looked at before they are read.
namespace RT.KitchenSink.Streams;

/// <summary>
/// Reads from an inner stream, first serving the bytes a peek stream already fetched into the look-ahead buffer.
/// The inner stream belongs to the caller and is left open on dispose.
/// </summary>
public sealed class PeekableStream : Stream
{
    private readonly Stream inner;
    private byte[] buffer = new byte[64];
    private int bufferStart;
    private int bufferCount;
    private long consumed;

    public PeekableStream(Stream inner)
    {
        ArgumentNullException.ThrowIfNull(inner);

        if (!inner.CanRead)
            throw new ArgumentException("The stream must be readable.", nameof(inner));

        this.inner = inner;
    }

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => false;
    public override bool CanTimeout => inner.CanTimeout;
    public override long Length => throw new NotSupportedException();

    public override long Position
    {
        get => throw new NotSupportedException();
        set => throw new NotSupportedException();
    }

    public override int ReadTimeout
    {
        get => inner.ReadTimeout;
        set => inner.ReadTimeout = value;
    }

    /// <summary>A stream that reads the bytes to come, starting at the current position, without consuming them.</summary>
    public Stream GetPeekStream() => new PeekStream(this, consumed);

    /// <summary>Consumes <paramref name="count"/> bytes; throws <see cref="EndOfStreamException"/> if the stream ends first.</summary>
    public void Skip(int count)
    {
        ArgumentOutOfRangeException.ThrowIfNegative(count);

        Span<byte> discard = stackalloc byte[256];

        while (count > 0)
        {
            var read = Read(discard[..Math.Min(count, discard.Length)]);

            if (read == 0)
                throw new EndOfStreamException();

            count -= read;
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        ValidateBufferArguments(buffer, offset, count);
        return Read(buffer.AsSpan(offset, count));
    }

    public override int Read(Span<byte> destination)
    {
        if (destination.IsEmpty)
            return 0;

        int read;

        if (bufferCount > 0)
        {
            read = Math.Min(bufferCount, destination.Length);
            buffer.AsSpan(bufferStart, read).CopyTo(destination);
            bufferStart += read;
            bufferCount -= read;

            if (bufferCount == 0)
                bufferStart = 0;
        }
        else
        {
            read = inner.Read(destination);
        }

        consumed += read;
        return read;
    }

    public override int ReadByte()
    {
        Span<byte> one = stackalloc byte[1];
        return Read(one) == 0 ? -1 : one[0];
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
    public override void SetLength(long value) => throw new NotSupportedException();
    public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

    // Copies look-ahead bytes from 'offset' bytes past the current position; fetches more from the inner stream
    // into the buffer when the buffer holds none there. Returns 0 only when the inner stream has ended.
    private int PeekAt(long offset, Span<byte> destination)
    {
        if (destination.IsEmpty)
            return 0;

        if (offset >= bufferCount)
        {
            var missing = offset - bufferCount + destination.Length;
            EnsureCapacity(bufferCount + (int)missing);

            var read = inner.Read(buffer.AsSpan(bufferStart + bufferCount, (int)missing));

            if (read == 0)
                return 0;

            bufferCount += read;

            if (offset >= bufferCount)
                return PeekAt(offset, destination);
        }

        var available = Math.Min(bufferCount - (int)offset, destination.Length);
        buffer.AsSpan(bufferStart + (int)offset, available).CopyTo(destination);
        return available;
    }

    private void EnsureCapacity(int needed)
    {
        if (bufferStart + needed <= buffer.Length)
            return;

        var target = needed <= buffer.Length ? buffer : new byte[Math.Max(needed, buffer.Length * 2)];
        Buffer.BlockCopy(buffer, bufferStart, target, 0, bufferCount);
        buffer = target;
        bufferStart = 0;
    }

    private sealed class PeekStream(PeekableStream owner, long position) : Stream
    {
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            ValidateBufferArguments(buffer, offset, count);
            return Read(buffer.AsSpan(offset, count));
        }

        public override int Read(Span<byte> destination)
        {
            // Bytes the owner has consumed since are no longer peekable: carry on from its position.
            position = Math.Max(position, owner.consumed);

            var read = owner.PeekAt(position - owner.consumed, destination);
            position += read;
            return read;
        }

        public override int ReadByte()
        {
            Span<byte> one = stackalloc byte[1];
            return Read(one) == 0 ? -1 : one[0];
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
