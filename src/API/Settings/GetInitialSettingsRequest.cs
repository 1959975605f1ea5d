/*
 * Builds a GET to settings/get_initial_settings that reports the device model, memory size, OS
 * string and screen size.
 */
using UnityEngine;


namespace Lorderix.API.Settings
{
    public sealed class GetInitialSettingsRequest : ServerRequest
    {
        public GetInitialSettingsRequest()
        {
            this.RequestParameter.Set( "device_model", SystemInfo.deviceModel );
            this.RequestParameter.Set( "system_memory_size", SystemInfo.systemMemorySize );
            this.RequestParameter.Set( "os", SystemInfo.operatingSystem );
            // Screen dimensions are sampled once, when the request is constructed, so a later
            // resize or rotation does not change what is sent.
            this.RequestParameter.Set( "screen_height", Screen.height );
            this.RequestParameter.Set( "screen_width", Screen.width );
        }

        public override string RequestPath
        {
            get { return "settings/get_initial_settings"; }
        }

        public override MethodType MethodType
        {
            get { return MethodType.GET; }
        }
    }
}
