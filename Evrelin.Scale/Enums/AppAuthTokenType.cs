/*
 * Names the two kinds of app authentication token, EvnoLiaRest and Melterex.
 */
namespace Evrelin.Scale.Enums
{
    public enum AppAuthTokenType
    {
        EvnoLiaRest,
        Melterex
    }
}
