/*
 * Enumerates the test app's top-level actions and its external dimensioner brands.
 */
namespace Evrelin.Scale.TestApp;

public enum TestAppOption
{
    Calibrate,
    Demo
}

public enum ExternalDimensionerType
{
    DeWalt,
    JRT
}
