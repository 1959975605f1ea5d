/*
 * Builds a POST to /settings/update_sound_setting; the constructor adds no parameters, so this
 * class sets no sound values.
 */
using UnityEngine;


namespace Lorderix.API.Settings
{
    public sealed class UpdateSoundSettingRequest : ServerRequest
    {
        public UpdateSoundSettingRequest()
        {
        }

        public override string RequestPath
        {
            get
            {
                return "/settings/update_sound_setting";
            }
        }

        public override MethodType MethodType
        {
            get { return MethodType.POST; }
        }
    }
}
