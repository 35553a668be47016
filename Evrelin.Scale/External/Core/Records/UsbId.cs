namespace Evrelin.Scale.External.Core.Records;

public sealed record UsbId(int VendorId, int ProductId)
{
    public override string ToString()
    {
        return $"{VendorId:X4}:{ProductId:X4}";
    }
}
