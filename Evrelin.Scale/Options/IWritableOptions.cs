using Microsoft.Extensions.Options;

namespace Evrelin.Scale.Options;

public interface IWritableOptions<T> : IOptions<T> where T : class, new()
{
    void Update(Action<T> update);
}
