namespace Evrelin.Scale.Services
{
    public class Constants
    {
        public const string SellerCloudAppsApiBaseUri = "https://api.apps-portal.example/apps";
        public const string SellerHardwareCdnApiBaseUri = "https://api.device-cdn.example/cdn";
    }
}
