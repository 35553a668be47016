/*
 * Production places; Bulgaria is 0 and therefore the default value.
 */
namespace Evrelin.Scale.Enums
{
    public enum ProductionPlace
    {
        Bulgaria,
        China
    }
}
