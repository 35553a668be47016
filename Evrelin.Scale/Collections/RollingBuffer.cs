/*
 * Fixed-size circular buffers that keep the newest values: one for reference types and one for
 * nullable structs. Writers lock the backing array and advance lastIndex modulo the capacity,
 * overwriting the oldest slot once the buffer is full. Readers take no lock and build a
 * newest-first view from one read of lastIndex, with empty slots left as null at the end.
 */
namespace Evrelin.Scale.Collections;

public class RollingBuffer<T> where T : class
{
    private readonly T[] values;
    /// <summary>
    /// Slot of the most recent write, or -1 when nothing is stored, so the first write lands in
    /// slot 0.
    /// </summary>
    private volatile int lastIndex;

    public RollingBuffer(int capacity)
    {
        values = new T[capacity];
        lastIndex = -1;
    }

    public int Capacity => values.Length;
    
    public void Clear()
    {
        lock(values)
        {
            for(var i = 0; i < values.Length; i++)
            {
                values[i] = null;
            }

            lastIndex = -1;
        }
    }

    public int Add(T value)
    {
        lock(values)
        {
            // With capacity 3, a write after slot 2 wraps to (2+1)%3 = 0 and overwrites the oldest
            // value; a capacity of 0 makes this modulo throw DivideByZeroException.
            var next = (lastIndex + 1) % values.Length;

            values[next] = value;
            lastIndex = next;

            return next;
        }
    }

    public void AddMany(IEnumerable<T> values)
    {
        // Holding the lock for the whole loop keeps the batch contiguous, and the lock inside Add
        // re-enters because Monitor locks are reentrant for the owning thread.
        lock(this.values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }
    }

    public T LastOrDefault()
    {
        var last = lastIndex;
        if(last < 0)
        {
            return default;
        }

        var value = values[last];
        return value ?? default;
    }

    public IEnumerable<T> AsEnumerable()
    {
        var last = lastIndex;
        var list = values.ToList();

        if(last < 0)
        {
            return list;
        }

        // With capacity 4 holding [e,b,c,d] and last 0, Skip(1) gives b,c,d and Take(1) gives e,
        // so reversing b,c,d,e yields e,d,c,b, newest first.
        var startingPortion = list.Skip(last + 1);
        var endingPortion = list.Take(last + 1);
        var concatenated = startingPortion.Concat(endingPortion);
        var backwards = Enumerable.Reverse(concatenated.ToList());

        return backwards.ToList();
    }

    public IEnumerable<T> Window(int count)
    {
        // Returns the newest count values; slots not yet written come back as null entries.
        return AsEnumerable().Take(count).ToList();
    }

    /// <summary>
    /// Counts non-null slots, so a null passed to Add is not counted.
    /// </summary>
    public int Stored() => values.Where(v => v != null).Count();
}


/// <summary>
/// Uses the same ring logic as RollingBuffer but stores T?, so empty slots read as null.
/// </summary>
public class RollingValueBuffer<T> where T : struct
{
    private readonly T?[] values;
    private volatile int lastIndex;

    public RollingValueBuffer(int capacity)
    {
        values = new T?[capacity];
        lastIndex = -1;
    }

    public int Capacity => values.Length;

    public void Clear()
    {
        lock (values)
        {
            for (var i = 0; i < values.Length; i++)
            {
                values[i] = default;
            }

            lastIndex = -1;
        }
    }

    public int Add(T value)
    {
        lock (values)
        {
            var next = (lastIndex + 1) % values.Length;

            values[next] = value;
            lastIndex = next;

            return next;
        }
    }

    public void AddMany(IEnumerable<T> values)
    {
        lock (this.values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }
    }

    public T? LastOrDefault()
    {
        var last = lastIndex;
        if (last < 0)
        {
            return default;
        }

        var value = values[last];
        return value;
    }

    public IEnumerable<T?> AsEnumerable()
    {
        var last = lastIndex;
        var list = values.ToList();

        if (last < 0)
        {
            return list;
        }

        var startingPortion = list.Skip(last + 1);
        var endingPortion = list.Take(last + 1);
        var concatenated = startingPortion.Concat(endingPortion);
        var backwards = Enumerable.Reverse(concatenated.ToList());

        return backwards.ToList();
    }

    public IEnumerable<T?> Window(int count)
    {
        return AsEnumerable().Take(count).ToList();
    }
}
